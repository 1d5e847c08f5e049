using TorlaNor.Abstractions.File;

namespace TorlaNor.Common.Maui.SystemServices;

/// <summary>
/// Files live in the user's local application data folder (created when missing); the cache is
/// the temporary folder, which on Android is the app's own cache folder.
/// </summary>
public class FileService : IFileService
{
    public string GetLocalDatabaseFilePath(string filename) => GetLocalApplicationDataPath(filename);

    public string GetLocalApplicationDataPath(string filename) =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), filename);

    public string GetLocalApplicationCachePath() => Path.GetTempPath();
}

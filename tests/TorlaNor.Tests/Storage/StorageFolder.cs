using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging.Abstractions;
using TorlaNor.Common.Maui.SystemServices;
using TorlaNor.Common.Session;
using TorlaNor.Data.Maui.LocalStorage;

namespace TorlaNor.Tests.Storage;

/// <summary>
/// Points the local application data folder (XDG_DATA_HOME) at a new temporary folder and builds
/// the storage classes there as MauiProgram's factories do. The storages share static
/// connections, so these tests run one at a time in one collection.
/// </summary>
sealed class StorageFolder : IDisposable
{
    public const string DatabaseName = "TuningProDb.db3";
    readonly string _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    public StorageFolder()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
    }

    public string Root { get; } = Directory.CreateTempSubdirectory("tn-storage-").FullName;
    public FileService FileService { get; } = new();
    public UserSession UserSession { get; } = new();
    public LocalizationService Localization { get; } = new("TorlaNor.Localization.TuningPro", NullLogger.Instance);
    public string DatabasePath => FileService.GetLocalDatabaseFilePath(DatabaseName);

    public CarProfilesStorage CarProfiles() => new(DatabasePath, UserSession, new WeakReferenceMessenger(), NullLogger.Instance);

    public TorlaNorSettingsFacade Settings() => new(DatabasePath, Localization);

    public void Dispose() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
}

[CollectionDefinition("LocalStorage", DisableParallelization = true)]
public class LocalStorageCollection { }

namespace TorlaNor.Abstractions.File
{
    public interface IFileService
    {
        /// <summary>
        /// Full path of the local database file with the given name.
        /// </summary>
        string GetLocalDatabaseFilePath(string filename);

        /// <summary>
        /// Full path of a file with the given name in the app's private data folder.
        /// </summary>
        string GetLocalApplicationDataPath(string filename);

        /// <summary>
        /// The app's cache folder.
        /// </summary>
        string GetLocalApplicationCachePath();
    }
}

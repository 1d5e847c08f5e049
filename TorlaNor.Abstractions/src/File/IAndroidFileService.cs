/*
 * Extends the file service with a path lookup for older local database files.
 */
namespace TorlaNor.Abstractions.File
{
    public interface IAndroidFileService : IFileService
    {
        string GetOldLocalDatabaseFilePath(string filename);
    }
}

namespace TorlaNor.Data.Abstractions.Data
{
    /// <summary>
    /// This service migrates all kind of data or database migrations that are needed.
    /// </summary>
    public interface IDatabaseMigrationService
    {
        /// <summary>
        /// Migrates the database file into the documents folder out of eased security issues with files and folders in Android.
        /// </summary>
        /// <returns>True, if migration has been successful or migration is not necessary.</returns>
        bool DatabaseLocationMigration();
    }
}

/*
 * Passes the file service and the database file name unchanged to the shared base upgrade service.
 */
using TorlaNor.Abstractions.File;
using TorlaNor.Common.Maui.Maintenance;

namespace TorlaNor.Bootstrapper.Services
{
    public class DatabaseUpgradeService : BaseDatabaseUpgradeService
    {
        public DatabaseUpgradeService(IFileService fileService, string databaseFilename) : base(fileService, databaseFilename)
        {
        }
    }
}

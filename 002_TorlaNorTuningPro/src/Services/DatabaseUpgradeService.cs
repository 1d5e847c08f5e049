using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.DeviceInformation;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Utils;
using TorlaNor.Common.XForms.Maintenance;
using TorlaNor.Data.XForms.LocalStorage.Exceptions;
using TorlaNor.Data.XForms.LocalStorage.Models;

namespace TorlaNor.TuningPro.Services
{
    /// <summary>
    /// Adds nothing to the base upgrade service; the file service and database file name pass
    /// straight through.
    /// </summary>
    public class DatabaseUpgradeService : BaseDatabaseUpgradeService
    {
        public DatabaseUpgradeService(IFileService fileService, string databaseFilename) : base(fileService, databaseFilename)
        {
        }
    }
}

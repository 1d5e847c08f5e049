/*
 * Gives the app a database upgrade service that passes its file service and database filename
 * unchanged to the shared base class.
 */
using TorlaNor.Abstractions.File;
using TorlaNor.Common.XForms.Maintenance;

namespace TorlaNor.Plus.Services
{
	public class DatabaseUpgradeService : BaseDatabaseUpgradeService
	{
		public DatabaseUpgradeService(IFileService fileService, string databaseFilename) : base(fileService, databaseFilename)
		{
		}
	}
}

/*
 * Serves as a base class for moving an Android database file from an old location to a new one
 * given by IAndroidFileService. Passing no file name or no file service turns TryUpgrading into a
 * no-op, and on other platforms it does nothing.
 */
using System;
using System.IO;
using Microsoft.AppCenter.Crashes;
using TorlaNor.Abstractions.File;
using TorlaNor.Abstractions.Maintenance;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Maintenance
{
    public abstract class BaseDatabaseUpgradeService : IDatabaseUpgradeService
    {
        private readonly IFileService _fileService;
        private readonly string _databaseFilename;

        public BaseDatabaseUpgradeService(IFileService fileService, string databaseFilename = null)
        {
            _fileService = fileService;
            _databaseFilename = databaseFilename;
        }

        public void TryUpgrading()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android && _fileService != null && _databaseFilename != null)
                {
                    if (_fileService is IAndroidFileService androidFileService)
                    {
                        var oldDatabasePath = androidFileService.GetOldLocalDatabaseFilePath(_databaseFilename);
                        var newDatabasePath = androidFileService.GetLocalDatabaseFilePath(_databaseFilename);

                        bool oldExists = File.Exists(oldDatabasePath);
                        bool newExists = File.Exists(newDatabasePath);

                        // If the new file already exists, it is kept and the old one is only
                        // deleted; otherwise the old file is copied first. A failing copy throws
                        // before the delete, so the old file then stays in place.
                        if (oldExists)
                        {
                            if (!newExists)
                            {
                                File.Copy(oldDatabasePath, newDatabasePath);
                            }

                            File.Delete(oldDatabasePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure is reported to App Center and swallowed, so startup continues
                // without an upgraded database.
                Crashes.TrackError(e);
            }
        }
    }
}

/*
 * Moves a database file from its old Android location to its current one. Work happens only on
 * Android, with a file service that implements IAndroidFileService and a filename given. If a file
 * exists at the old path, it is copied to the new path unless one is already there, and the old
 * file is then deleted either way. Any error is reported to App Center Crashes and swallowed, so
 * startup continues with whatever state remains.
 */
using TorlaNor.Abstractions.Maintenance;

namespace TorlaNor.Common.Maui.Maintenance;

using System;
using System.IO;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Devices;
using TorlaNor.Abstractions.File;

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
            if (DeviceInfo.Platform != DevicePlatform.Android || _fileService == null || _databaseFilename == null) return;

            if (_fileService is IAndroidFileService androidFileService)
            {
                var oldTorlaNorDatabaseFilePah = androidFileService.GetOldLocalDatabaseFilePath(_databaseFilename);
                var torlaNorDatabaseFilePah = androidFileService.GetLocalDatabaseFilePath(_databaseFilename);
                var doesOldDatabaseFileExist = File.Exists(oldTorlaNorDatabaseFilePah);
                var doesTorlaNorDatabaseFileExist = File.Exists(torlaNorDatabaseFilePah);
                            
                // When both files exist, the one at the new path is kept and the old one is
                // deleted without any merge.
                if (doesOldDatabaseFileExist)
                {
                    if (!doesTorlaNorDatabaseFileExist)
                    {
                        // If the copy throws, the delete below is skipped, so the old file remains
                        // for the next call.
                        File.Copy(oldTorlaNorDatabaseFilePah, torlaNorDatabaseFilePah);
                    }
                    File.Delete(oldTorlaNorDatabaseFilePah);
                }
            }
        }
        catch (Exception e)
        { 
            Crashes.TrackError(e);
        }
    }
}

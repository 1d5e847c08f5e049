/*
 * Moves a database file from the ".local/share" subfolder of the local app data folder to the path
 * the file service gives, and returns whether this finished without error. It acts only when the
 * app data path does not itself contain ".local/share" and the old file exists. Any exception,
 * including the one thrown for an empty or null file name, is logged and turns into false.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.File;
using TorlaNor.Data.Abstractions.Data;
using System;

namespace TorlaNor.Data.Maui.LocalStorage;
public class DatabaseMigrationService(string databaseFileName, IFileService fileService, ILogger logger) : IDatabaseMigrationService
{
  private string _databaseFileName = databaseFileName;
  private IFileService _fileService = fileService;
  private ILogger _logger = logger;
  public bool DatabaseLocationMigration()
  {
    try
    {
      if (string.IsNullOrEmpty(_databaseFileName))
        throw new Exception("Database filename must not be empty or null.");

      string AppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
      string NewFilePath = _fileService.GetLocalDatabaseFilePath(_databaseFileName);
      string OldFilePath = Path.Combine(AppDataPath, ".local/share", _databaseFileName);

      if (!AppDataPath.Contains(".local/share") && File.Exists(OldFilePath))
      {
        //Copy database file to new location
        File.Copy(OldFilePath, NewFilePath, false);

        //Move old database file to obsolete file
        if(File.Exists(OldFilePath))
          File.Move(OldFilePath, NewFilePath + ".old", true);
      }
    }
    catch(Exception ex)
    {
      _logger?.LogError(ex, "Error when checking and copying old database file (Xamarin) to new directory structure (MAUI).");
      return false;
    }

    return true;
  }
}

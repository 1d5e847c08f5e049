/*
 * Serializes objects to JSON text files under the local application data path that IFileService
 * supplies, and reads or deletes them by file name. Each operation catches and logs exceptions
 * instead of throwing. Reads then return the type's default, null for reference types, and writes
 * and deletes return false.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TorlaNor.Abstractions.File;
using TorlaNor.Data.Abstractions.FileStorage;
using System;
using System.IO;

namespace TorlaNor.Data.FileStorage;

public class ObjectStorageService : IObjectStorageService
{
    private IFileService _fileService;
    private ILogger<ObjectStorageService> _logger;

    public ObjectStorageService(IFileService fileService, ILogger<ObjectStorageService> logger)
    {
        _fileService = fileService;
        _logger = logger;
    }

    public T GetPersistedObject<T>(string filename)
    {
        try
        {
            var path = _fileService.GetLocalApplicationDataPath(filename);
            // A missing file makes File.ReadAllText throw, and the method then ends at the default
            // return.
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing GetPersistedObject");
        }

        return default;
    }

    public bool PersistObject(object objectToSerialize, string filename)
    {
        try
        {
            var path = _fileService.GetLocalApplicationDataPath(filename);
            // WriteAllText overwrites any existing file, so each call replaces the previous
            // contents entirely.
            File.WriteAllText(path, JsonConvert.SerializeObject(objectToSerialize));
            return true;

        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing PersistObject");
        }

        return false;
    }

    public bool DeletePersistStorage(string filename)
    {
        try
        {
            var path = _fileService.GetLocalApplicationDataPath(filename);
            // A missing file is not an error, so deleting twice still returns true.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing DeletePersistStorage");
        }

        return false;
    }
}

/*
 * Keeps a list of ConnectedDeviceInfo records in one JSON-backed file through
 * IObjectStorageService. Lookup and removal match on serial number, but storing checks for
 * duplicates by Bluetooth address. Every method reads the whole list again, and each write
 * replaces the whole list, so there is no in-memory copy to keep in sync. Each method logs and
 * swallows exceptions and returns false or null, so callers cannot tell a failure from an absent
 * device.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Data.Abstractions.FileStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorlaNor.Common.Constants;

namespace TorlaNor.Data.FileStorage;

public class ConnectingDevicePersistanceService : IConnectingDevicePersistanceService
{
    private IObjectStorageService _objectStorageService;
    private ILogger<ConnectingDevicePersistanceService> _logger;
    /// <summary>
    /// Name of the file passed to the storage service. It defaults to a shared cache file name
    /// constant, and callers can pass another name.
    /// </summary>
    private string _persistFileName;

    public ConnectingDevicePersistanceService(IObjectStorageService objectStorageService,
                                             ILogger<ConnectingDevicePersistanceService> logger,
                                             string persistFileName = CacheFileNames.ConnectingBluetoothDeviceInfoCacheFile)
    {
        _objectStorageService = objectStorageService;
        _logger = logger;
        _persistFileName = persistFileName;
    }

    public Task<bool> ContainsConnectedDeviceInfoAsync(string serialNumber)
    {
        try
        {
            var result = _objectStorageService.GetPersistedObject<List<ConnectedDeviceInfo>>(_persistFileName);
            // A null list means the storage service returned its default, because the file was
            // missing or unreadable, and it counts as not contained.
            return Task.FromResult(result?.Any(x => x.SerialNumber == serialNumber) == true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing ContainsConnectedDeviceInfoAsync");
        }

        return Task.FromResult(false);
    }

    public Task<ConnectedDeviceInfo> GetConnectedDeviceInfoAsync(string serialNumber)
    {
        try
        {
            var result = _objectStorageService.GetPersistedObject<List<ConnectedDeviceInfo>>(_persistFileName);
            // Returns the first match, so if several entries share a serial number, the later ones
            // are ignored.
            return Task.FromResult(result?.FirstOrDefault(x => x.SerialNumber == serialNumber));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing ContainsConnectedDeviceInfoAsync");
        }

        return Task.FromResult<ConnectedDeviceInfo>(null);
    }

    public async Task<bool> RemoveConnectedDeviceInfoAsync(string serialNumber)
    {
        try
        {
            var result = _objectStorageService.GetPersistedObject<List<ConnectedDeviceInfo>>(_persistFileName);
            // With no persisted list there is nothing to remove, and this is reported as false,
            // not as success.
            if (result is null)
                return false;

            // Drops every entry with this serial number, not only the first.
            result = result.Where(x => x.SerialNumber != serialNumber).ToList();
            _objectStorageService.PersistObject(result, _persistFileName);
            // Success is judged by reading the file back, not by PersistObject's return value, so
            // a failed write that leaves the entry in place yields false.
            return !await ContainsConnectedDeviceInfoAsync(serialNumber);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing RemoveConnectedDeviceInfoAsync");
        }

        return false;
    }

    public Task<bool> StoreConnectedDeviceInfoAsync(ConnectedDeviceInfo deviceInfo)
    {
        try
        {
            var result = _objectStorageService.GetPersistedObject<List<ConnectedDeviceInfo>>(_persistFileName);

            // already persited
            if (result?.Any(x => x.BluteoothAddress == deviceInfo.BluteoothAddress) == true)
            {
                // Duplicates are found by BluteoothAddress, not serial number. A record already
                // stored under the same address reports true without rewriting its other fields.
                return Task.FromResult(true);
            }

            // Copies into a new list, starting empty if nothing was persisted, appends the record
            // and rewrites the whole file. The result is PersistObject's success flag.
            var connectDeviceInfos = result?.ToList() ?? new List<ConnectedDeviceInfo>();
            connectDeviceInfos.Add(deviceInfo);
            return Task.FromResult(_objectStorageService.PersistObject(connectDeviceInfos, _persistFileName));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing StoreConnectedDeviceInfoAsync");
        }

        return Task.FromResult(false);
    }
}

/*
 * Holds the file names under which two JSON caches are saved and read back.
 */
namespace TorlaNor.Common.Constants;

public class CacheFileNames
{
	public const string Obd2FlowCacheFile = "obd-flow-cache.json";
	
	public const string ConnectingBluetoothDeviceInfoCacheFile = "connecting-ble-device-info-cache.json";
}

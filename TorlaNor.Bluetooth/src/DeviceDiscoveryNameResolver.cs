using System.Collections.Generic;
using TorlaNor.Bluetooth.Abstractions;

namespace TorlaNor.Bluetooth
{
    /// <summary>
    /// Holds the discovery names by which scans recognise tuning and XLR modules; the app fills
    /// them at start.
    /// </summary>
    public class DeviceDiscoveryNameResolver : IDeviceDiscoveryNameResolver
    {
        public IList<string> TuningDiscoveryNames { get; set; } = new List<string>();

        public IList<string> XlrDiscoveryNames { get; set; } = new List<string>();
    }
}

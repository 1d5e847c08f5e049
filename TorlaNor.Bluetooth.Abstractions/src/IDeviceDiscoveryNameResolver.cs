using System.Collections.Generic;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// resolves the chip module's behaviour for discovery names
    /// </summary>
    public interface IDeviceDiscoveryNameResolver
    {
        /// <summary>
        /// represents the list of tuning discovery names.
        /// </summary>
        IList<string> TuningDiscoveryNames { get; set; }

        /// <summary>
        /// represents the list of XLR discovery names.
        /// </summary>
        IList<string> XlrDiscoveryNames { get; set; }

    }
}

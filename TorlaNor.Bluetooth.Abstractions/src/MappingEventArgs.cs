using System;
using TorlaNor.Abstractions;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the mapping event arguments.
    /// </summary>
    public class MappingEventArgs : EventArgs
    {
        /// <summary>
        /// represents the mapping event arguments.
        /// </summary>
        public MappingEventArgs(DriveModeWithMapping driveModeWithMapping)
        {
            // Stored as passed with no null check, so handlers may receive a null mapping. The
            // public setter also lets any handler replace it for later handlers.
            DriveModeWithMapping = driveModeWithMapping;
        }

        /// <summary>
        /// represents the DriveModeWithMapping.
        /// </summary>
        public DriveModeWithMapping DriveModeWithMapping { get; set; }
    }
}

using System;
using System.Text.Json;


namespace TorlaNor.Data.Abstractions.FileStorage
{
    /// <summary>
    /// This class represents a data model for the connected device information about a discovered bluetooth device. 
    /// The aim is the persistent storage of SerialNumber and BluetoothAddress across different appstarts, 
    /// to discover always the same one, if it is possible. This means, even over all platforms.
    /// </summary>
    public record ConnectedDeviceInfo 
    {
        /// <summary>
        /// Both values are stored exactly as passed; the constructor neither checks nor trims them,
        /// so a null serial number or address reaches storage unchanged.
        /// </summary>
        public ConnectedDeviceInfo(String serialNumber, String bluteoothAddress)
        {
            SerialNumber = serialNumber;
            BluteoothAddress = bluteoothAddress;
        }

       
        public String SerialNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// The property name keeps its spelling because renaming it would change the key under
        /// which stored device files are written and read back.
        /// </summary>
        public String BluteoothAddress
        {
            get;
            private set;
        }

    }
}

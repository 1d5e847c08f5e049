namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents Bluetooth constants
    /// </summary>
    public static class BluetoothConstants
    {
        /// <summary>
        /// represents the scan timeout in milli seconds
        /// </summary>
        public const int ScanTimeoutMilliSecs = 20000;
    }
}

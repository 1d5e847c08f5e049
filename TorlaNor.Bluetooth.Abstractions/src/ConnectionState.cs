namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// descibes the chip module connection state.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// BLE device is disconnected.
        /// </summary>
        Disconnected = 0,

        /// <summary>
        /// BLE device is connecting.
        /// </summary>
        Connecting = 1,

        /// <summary>
        /// BLE device is connected.
        /// </summary>
        Connected = 2,

        /// <summary>
        /// BLE device is disconnecting.
        /// </summary>
        Disconnecting = 3
    }
}

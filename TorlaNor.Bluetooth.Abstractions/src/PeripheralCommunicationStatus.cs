namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// Статус периферийного устройства
    /// </summary>
    public enum PeripheralCommunicationStatus
    {
        /// <summary>
        /// Устройство отключено
        /// </summary>
        Disconnected = 0,

        /// <summary>
        /// Устройство подключено
        /// </summary>
        Connected = 1,

        // The name the callers use for a peripheral that is not connected.
        NotConnected = Disconnected,
    }
}

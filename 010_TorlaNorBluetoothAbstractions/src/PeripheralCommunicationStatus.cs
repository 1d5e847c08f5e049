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
    }
}

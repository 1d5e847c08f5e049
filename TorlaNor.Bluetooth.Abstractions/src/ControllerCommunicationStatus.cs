namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the controller communication status.
    /// </summary>
    public enum ControllerCommunicationStatus
    {
        /// <summary>
        /// common status for disconnected state.
        /// </summary>
        Disconnected = 0,

        /// <summary>
        /// common status for connected state.
        /// </summary>
        Connected = 1
    }
}

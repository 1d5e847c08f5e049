/*
 * Monitoring contract plus the two event payloads it raises: one carries the new confirmed OBD
 * error count, the other whether the OBD dongle link is up.
 */
using System;

namespace TorlaNor.Abstractions.DevicePeripheral
{
    /// <summary>
    /// Watches the tuning module's OBD dongle and its confirmed error count while monitoring.
    /// </summary>
    public interface IPeripheralsStatusMonitorService
    {
        event EventHandler<NoOfObdErrorsChangedEventArgs> OnNoOfOdbErrorsChanged;
        event EventHandler<PeripheralCommunicationStatusChangedEventArgs> OnObdDongleCommunicationStatusChanged;
        int NoOfErrors { get; }
        bool IsMonitoring { get; }
        void StartMonitoring();
        void StopMonitoring();
    }

    public class NoOfObdErrorsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike NoOfErrors, the payload count is nullable, so an event can carry no count at all.
        /// </summary>
        public NoOfObdErrorsChangedEventArgs(int? noOfObdErrors) => NoOfObdErrors = noOfObdErrors;

        public int? NoOfObdErrors { get; }
    }

    public class PeripheralCommunicationStatusChangedEventArgs : EventArgs
    {
        public PeripheralCommunicationStatusChangedEventArgs(bool isConnected) => IsConnected = isConnected;

        public bool IsConnected { get; }
    }
}

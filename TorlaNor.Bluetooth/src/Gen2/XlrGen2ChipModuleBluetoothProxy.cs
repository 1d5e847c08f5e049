/*
 * Implements IXlrChipApi for second-generation modules over the base proxy's byte channel. Only
 * the two key-exchange calls reach the device. One writes a fixed 16-byte block and expects no
 * reply; the other writes the client key and returns the raw reply. The controller status answers
 * with a constant, and the other feature calls throw NotImplementedException as soon as they are
 * called.
 */
using Plugin.BLE.Abstractions.Contracts;
using Microsoft.Extensions.Logging;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using OnOffStatusChangedEventHandler = TorlaNor.Bluetooth.Abstractions.OnOffStatusChangedEventHandler;

namespace TorlaNor.Bluetooth.Gen2;

public class XlrGen2ChipModuleBluetoothProxy : BaseGen2ChipModuleBluetoothProxy, IXlrChipApi, IXlrChipBluetoothProxy
{
    public XlrGen2ChipModuleBluetoothProxy(IDevice connectedDevice, ILogger logger) : base(connectedDevice,
        logger)
    {
    }

    public event OnOffStatusChangedEventHandler? ValetStatusChanged;

    public event OnOffStatusChangedEventHandler? LimiterStatusChanged;

    public event OnOffStatusChangedEventHandler? AntiTheftStatusChanged;

    /// <summary>
    /// Goes through SendBytesAsync, so no reply is awaited. Returning the Task&lt;int&gt; as a
    /// plain Task hides the write result from callers.
    /// </summary>
    public Task SendInitialDiffieHellmanASync()
    {
        // Sent as-is in a single 16-byte write.
        byte[] initialDiffieHellmanRequestCommand =
        {
            0x0D, 0x0D, 0x0D, 0x0D,
            0x0D, 0x0D, 0x0D, 0x0D,
            0x0D, 0x0D, 0x0D, 0x0D,
            0x0D, 0x0D, 0x0D, 0x0D
        };
        return SendBytesAsync(initialDiffieHellmanRequestCommand);
    }

    public Task<byte[]> GetGlobalKeyAsync(byte[] clientKey)
    {
        // Sends the key bytes raw, without the ASCII encoding or the three retries of
        // SendStringWithResponseAsync. The result is whatever the single request-reply send
        // returns, which can be null despite the non-nullable return type.
        return SendBytesWithResponseAsync(clientKey);
    }

    public Task<bool> ActivateMinLearningAsync(CancellationToken cancellationToken = new())
    {
        // As with the other throwing members, the exception comes from the call itself, not from
        // an awaited task.
        throw new NotImplementedException("ActivateMinLearningAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> ActivateMaxLearningAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("ActivateMaxLearningAsync function not implemented on Gen2 devices.");
    }

    public Task<bool?> IsLimiterEnabledAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("IsLimiterEnabledAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetLimiterModeAsync(bool limiterEnabled, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetLimiterModeAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> IsAntiTheftEnabledAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("IsAntiTheftEnabledAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetAntiTheftModeAsync(bool antiTheftEnabled, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetAntiTheftModeAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetValetModeAsync(bool valetEnabled, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetValetModeAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> IsValetEnabledAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("IsValetEnabledAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetControllerPeripheralNameAsync(string name = "remote",
        CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetControllerPeripheralNameAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> ClearBluetoothListAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("ClearBluetoothListAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SyncTimeWithControllerAsync(DateTime currentDateTime, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SyncTimeWithControllerAsync function not implemented on Gen2 devices.");
    }

    public Task<PeripheralCommunicationStatus> GetControllerPeripheralCommunicationStatusAsync(
        CancellationToken cancellationToken = new())
    {
        // Reports Connected without asking the module.
        return Task.FromResult(PeripheralCommunicationStatus.Connected);
    }

    public Task<bool> DisableControllerPeripheralAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("DisableControllerPeripheralAsync function not implemented on Gen2 devices.");
    }
}

/*
 * Runs a credit-based serial link over one GATT service. InitializeGattStructureAsync looks up
 * four characteristics, subscribes to notifications on the two TX ones and routes data
 * notifications to DataReceived. Each send first writes the payload length as ASCII hex to the
 * credits RX characteristic, then writes the payload to the data RX characteristic. The send
 * methods dereference the cached characteristics, so they need a successful initialization first.
 * Before that they throw, and the exception is caught and logged.
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using System.Text;
using Microsoft.Maui.ApplicationModel;

namespace TorlaNor.Bluetooth.Devices;

public abstract class TelitBluetoothDevice(
    IDevice connectedDevice, ILogger? logger)
    : BaseBluetoothDevice(connectedDevice, logger), ITelitBluetoothDevice
{
    /// <summary>
    /// All four stay null until InitializeGattStructureAsync fetches them.
    /// </summary>
    private ICharacteristic? _uartCreditsRxCharacteristic;
    private ICharacteristic? _uartCreditsTxCharacteristic;
    private ICharacteristic? _uartDataRxCharacteristic;
    private ICharacteristic? _uartDataTxCharacteristic;

    public override async Task<bool> InitializeGattStructureAsync(CancellationToken cancellationToken = default)
    {
        // The base-class Semaphore serializes initialization, and the finally block releases it on
        // every exit path, early returns included.
        await Semaphore.WaitAsync(cancellationToken);
        try
        {
            if (Device.State is not DeviceState.Connected)
            {
                // An early false return leaves IsGattStructureInitialized unchanged, because the
                // reset at the end of the method only runs after an exception.
                return false;
            }

            // If the service is missing, the exception goes to the catch below, is logged and
            // leaves the flag false.
            var service = await Device.GetServiceAsync(TelitGattIdentifiers.TerminalIoServiceId, cancellationToken)
                          ?? throw new BluetoothException("Terminal IO Gatt Service could not be initialize.");

            _uartDataTxCharacteristic = await service.GetCharacteristicAsync(TelitGattIdentifiers.UartDataTxId);
            _uartCreditsTxCharacteristic = await service.GetCharacteristicAsync(TelitGattIdentifiers.UartCreditsTxId);
            _uartDataRxCharacteristic = await service.GetCharacteristicAsync(TelitGattIdentifiers.UartDataRxId);
            _uartCreditsRxCharacteristic = await service.GetCharacteristicAsync(TelitGattIdentifiers.UartCreditsRxId);

            // Only the two TX characteristics are null-checked, because they are the ones
            // subscribed to.
            if (_uartCreditsTxCharacteristic is null)
            {
                return false;
            }

            var cts = new CancellationTokenSource();
            using (cts)
            {
                // Each stop and start call gets its own fresh five-second timeout. Stopping before
                // starting resets any earlier subscription.
                cts.CancelAfter(new TimeSpan(0, 0, 5));
                await _uartCreditsTxCharacteristic.StopUpdatesAsync(cts.Token);
            }
            using (cts = new CancellationTokenSource())
            {
                cts.CancelAfter(new TimeSpan(0, 0, 5));
                await _uartCreditsTxCharacteristic.StartUpdatesAsync(cts.Token);
            }

            if (_uartDataTxCharacteristic is null)
            {
                return false;
            }
            using (cts = new CancellationTokenSource())
            {
                cts.CancelAfter(new TimeSpan(0, 0, 5));
                await _uartDataTxCharacteristic.StopUpdatesAsync(cts.Token);
            }
            using (cts = new CancellationTokenSource())
            {
                cts.CancelAfter(new TimeSpan(0, 0, 5));
                await _uartDataTxCharacteristic.StartUpdatesAsync(cts.Token);
            }

            _uartDataTxCharacteristic.ValueUpdated += DataReceived;

            IsGattStructureInitialized = true;
            return true;
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Exception in InitializeGattStructureAsync");
        }
        finally
        {
            Semaphore.Release();
        }

        // Reached only after an exception.
        IsGattStructureInitialized = false;
        return false;
    }

    protected override async Task<int> SendBytesInternalAsync(byte[] bytes,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // Format "X" gives uppercase hex without padding, so a 20-byte payload sends "14" and
            // a 255-byte payload sends "FF".
            var creditRequest = bytes.Length.ToString("X"); //hex string

            await _uartCreditsRxCharacteristic!.WriteAsync(
                Encoding.ASCII.GetBytes(creditRequest),
                cancellationToken);

            // The result of the data write is returned, and any exception returns -1 instead.
            return await _uartDataRxCharacteristic!.WriteAsync(bytes, cancellationToken);
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Exception in SendBytesInternalAsync");
        }

        return -1;
    }
    
    protected override async Task<byte[]?> SendBytesWithResponseInternalAsync(byte[] bytes,
        CancellationToken cancellationToken = default)
    {
        // The subscribe, write and wait sequence runs on the MAUI main thread.
        return await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            var tcs = new TaskCompletionSource<byte[]?>(cancellationToken);
            EventHandler<Plugin.BLE.Abstractions.EventArgs.CharacteristicUpdatedEventArgs>? txDataCallback = null;
            byte[]? returnBytes = null;

            try
            {
                // The first notification completes the task, and later ones no longer change it.
                txDataCallback += (_, args) => tcs.TrySetResult(returnBytes = args.Characteristic.Value);
                // The handler subscribes before the writes, so a reply that arrives quickly is not
                // missed.
                _uartDataTxCharacteristic!.ValueUpdated += txDataCallback;

                var creditRequest = bytes.Length.ToString("X"); // Hex-Länge als String

                await _uartCreditsRxCharacteristic!
                    .WriteAsync(Encoding.ASCII.GetBytes(creditRequest));
                await _uartDataRxCharacteristic!
                    .WriteAsync(bytes);

                // Cancellation is registered only after both writes, so cancelling during a write
                // does not end the wait early. Without a caller token the wait is cut off after
                // 1000 ms.
                using var _ = cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken));

                // A timeout or cancellation throws here and is caught below, and the method then
                // returns returnBytes, which is null unless a notification arrived.
                return await (cancellationToken.CanBeCanceled ? tcs.Task : tcs.Task.WaitAsync(TimeSpan.FromMilliseconds(1000)));
            }
            catch (Plugin.BLE.Abstractions.Exceptions.CharacteristicReadException e)
            {
                logger?.LogError(e, "Exception in SendBytesWithResponseInternalAsync");
            }
            catch (Exception e)
            {
                logger?.LogError(e, "Exception in SendBytesWithResponseInternalAsync");
            }
            finally
            {
                // The handler is removed whether or not a reply arrived, so repeated calls do not
                // stack handlers.
                if (_uartDataTxCharacteristic != null)
                {
                    _uartDataTxCharacteristic.ValueUpdated -= txDataCallback;
                }
            }

            return returnBytes;
        });
    }
}

/*
 * Runs a request and reply link over one GATT service. Initialization looks up the service and its
 * Tx and Rx characteristics and turns on Rx notifications; the send methods depend on the
 * characteristics it stores, so it must succeed before they work. Plain sends write to Tx and
 * return the write result. Request-reply sends subscribe to Rx, write to Tx and wait for the first
 * notification. The base semaphore guards only initialization.
 */
using Microsoft.Maui.ApplicationModel;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Bluetooth.Devices;

/// <summary>
/// InitializeGattStructureAsync looks up these identifiers, so the device must expose a service and
/// characteristics with exactly these UUIDs.
/// </summary>
public static class RenesasGattIdentifiers
{
    public static Guid CommunicationServiceId = Guid.Parse("18424398-7cbc-11e9-8f9e-2a86e4085a59");

    public static Guid TxCharacteristicId = Guid.Parse("2d86686a-53dc-25b3-0c4a-f0e10c8dee20");

    public static Guid RxCharacteristicId = Guid.Parse("5a87b4ef-3bfa-76a8-e642-92933c31434f");
}

public class RenesasBluetoothDevice : BaseBluetoothDevice, IRenesasBluetoothDevice
{
    public RenesasBluetoothDevice(IDevice connectedDevice, ILogger logger) : base(connectedDevice, logger)
    {
        // The base keeps its logger private, so this class stores its own reference for its
        // logging.
        _logger = logger;
    }

    public override async Task<bool> InitializeGattStructureAsync(CancellationToken cancellationToken = new())
    {
        // The wait sits before the try, so a cancelled wait throws without reaching the finally,
        // which would otherwise release a slot that was never taken.
        await Semaphore.WaitAsync(cancellationToken);
        try
        {
            // Early returns still pass through the finally but skip the lines at the end, so
            // IsGattStructureInitialized keeps its previous value. Only an exception, such as the
            // missing-service one below, resets it to false.
            if (Device.State != DeviceState.Connected)
                return false;
            var service =
                await Device.GetServiceAsync(RenesasGattIdentifiers.CommunicationServiceId, cancellationToken);
            if (service == null)
                throw new BluetoothException("Renesas Communication BLE service could not be initialize.");
            _uartDataTxCharacteristic =
                await service.GetCharacteristicAsync(RenesasGattIdentifiers.TxCharacteristicId);
            _uartDataRxCharacteristic =
                await service.GetCharacteristicAsync(RenesasGattIdentifiers.RxCharacteristicId);

            if (_uartDataTxCharacteristic == null)
                return false;
            if (_uartDataRxCharacteristic == null)
                return false;
            // Stopping before starting means a repeat call restarts notifications instead of
            // depending on their earlier state.
            await _uartDataRxCharacteristic.StopUpdatesAsync(cancellationToken);
            await _uartDataRxCharacteristic.StartUpdatesAsync(cancellationToken);
            // DataReceived sees every Rx notification, including replies that
            // SendBytesWithResponseInternalAsync also consumes.
            _uartDataRxCharacteristic.ValueUpdated += DataReceived;

            IsGattStructureInitialized = true;
            return true;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error executing InitializeGattStructureAsync");
        }
        finally
        {
            Semaphore.Release();
        }

        IsGattStructureInitialized = false;
        return false;
    }

    protected override async Task<int> SendBytesInternalAsync(byte[] bytes,
        CancellationToken cancellationToken = new CancellationToken())
    {
        try
        {
            // If initialization has not stored Tx, the null dereference is caught and -1 is
            // returned; otherwise the method returns what WriteAsync reports.
            var result = await _uartDataTxCharacteristic!.WriteAsync(bytes, cancellationToken);
            _logger?.LogInformation($"SendBytesInternalAsync response: {result}");
            return result;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error executing SendBytesInternalAsync");
        }

        return -1;
    }

    protected override async Task<byte[]?> SendBytesWithResponseInternalAsync(byte[] bytes,
        CancellationToken cancellationToken = new CancellationToken())
    {
        // The whole exchange, the wait for the reply included, runs through the main-thread
        // dispatcher.
        return await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            var tcs = new TaskCompletionSource<byte[]?>(cancellationToken);
            byte[]? returnObject = null;
            EventHandler<CharacteristicUpdatedEventArgs>? txDataCallback = null;
            try
            {
                // The handler is attached before the write, so a reply that arrives right after it
                // is not missed. TrySetResult keeps the first reply as the task result, while
                // later notifications only overwrite returnObject.
                txDataCallback = (_, args) =>
                {
                    _logger?.LogInformation(
                        $"{nameof(SendBytesWithResponseInternalAsync)} got data (0x) " +
                        $"{args.Characteristic.Value!.ToHexString()}");
                    returnObject = args.Characteristic.Value;
                    tcs.TrySetResult(returnObject);
                };
                _uartDataRxCharacteristic!.ValueUpdated += txDataCallback;
                {
                    var sendBytesResult = await _uartDataTxCharacteristic!.WriteAsync(bytes, cancellationToken);
                    _logger?.LogInformation($"{nameof(SendBytesWithResponseInternalAsync)} => _uartDataTxCharacteristic write result {sendBytesResult}");
                }

                // Without a caller token the wait is cut off after 1000 ms. Cancellation or that
                // timeout makes the await throw, which is caught, and the method returns
                // returnObject, which is null if nothing arrived.
                using (cancellationToken.Register(() => { tcs.TrySetCanceled(cancellationToken); }))
                {
                    return await (cancellationToken.CanBeCanceled ? tcs.Task : tcs.Task.WaitAsync(TimeSpan.FromMilliseconds(1000)));
                }
            }
            catch (Exception exception)
            {
                _logger?.LogError(exception, "Error executing SendBytesWithResponseInternalAsync");
            }
            finally
            {
                // Detaching in finally stops one-shot handlers from piling up on Rx across calls.
                // If Rx was never set, the subscribe above threw and there is nothing to detach.
                if (_uartDataRxCharacteristic != null)
                    _uartDataRxCharacteristic.ValueUpdated -= txDataCallback;
            }

            return returnObject;
        });
    }
    private readonly ILogger? _logger;

    private ICharacteristic? _uartDataRxCharacteristic;

    private ICharacteristic? _uartDataTxCharacteristic;
    public ModuleGenerationVersion ModuleGenerationVersion { get; }
}

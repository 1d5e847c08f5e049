/*
 * Defines the shared send path for BLE devices: the public send methods forward to protected
 * virtual hooks that subclasses override with real GATT writes, while this class supplies
 * do-nothing defaults and a retrying ASCII string request. The semaphore and the DataReceived
 * handler are shared state that subclasses use during GATT setup.
 */
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Microsoft.Extensions.Logging;
using TorlaNor.Bluetooth.Abstractions.Devices;

namespace TorlaNor.Bluetooth.Devices;

public abstract class BaseBluetoothDevice : IBaseBluetoothDevice
{
    private readonly ILogger _logger;
    public bool IsGattStructureInitialized { get; set; } = false;
    public bool IsSecurityHandshakingInitialized { get; set; } = false;

    public IDevice Device { get; protected set; }

    /// <summary>
    /// Capacity 1, so only one caller holds it at a time; RenesasBluetoothDevice holds it for the
    /// whole of GATT initialization.
    /// </summary>
    internal readonly SemaphoreSlim Semaphore = new(1, 1);
    /// <summary>
    /// The delegate held here at the moment a subclass subscribes it is what gets attached, so
    /// assigning it later does not change that subscription, and a null value attaches nothing.
    /// </summary>
    protected EventHandler<CharacteristicUpdatedEventArgs>? DataReceived;

    protected BaseBluetoothDevice(IDevice connectedDevice, ILogger logger)
    {
        Device = connectedDevice;
        _logger = logger;
    }

    public virtual Task<bool> InitializeGattStructureAsync(CancellationToken cancellationToken = new())
    {
        return Task.FromResult(false);
    }

    protected virtual Task<int> SendBytesInternalAsync(byte[] bytes, CancellationToken cancellationToken = new())
    {
        return Task.FromResult(0);
    }

    public Task<int> SendBytesAsync(byte[] bytes, CancellationToken cancellationToken = new CancellationToken())
    {
        return SendBytesInternalAsync(bytes, cancellationToken);
    }

    public async Task<byte[]?> SendStringWithResponseAsync(string stringCommand,
        CancellationToken cancellationToken = new CancellationToken())
    {
        const int maxRetries = 3;
        // Encoding.ASCII turns any non-ASCII character into '?', so "Ø1" goes out as the bytes of
        // "?1".
        var bytes = System.Text.Encoding.ASCII.GetBytes(stringCommand);
        // Makes up to three attempts and returns the first non-null reply. A null reply or a
        // thrown exception moves on to the next attempt, and null comes back only after all three
        // fail.
        for (var i = 0; i < maxRetries; i++)
            try
            {
                _logger?.LogDebug("trying SendStringWithResponseAsync, time: " + i);
                var response = await SendBytesWithResponseInternalAsync(bytes, cancellationToken);
                if (response != null)
                    return response;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error executing SendStringWithResponseAsync");
            }

        return null;
    }

    public Task<byte[]?> SendBytesWithResponseAsync(byte[] bytes,
        CancellationToken cancellationToken = new CancellationToken())
    {
        return SendBytesWithResponseInternalAsync(bytes, cancellationToken);
    }

    protected virtual Task<byte[]?> SendBytesWithResponseInternalAsync(byte[] bytes,
        CancellationToken cancellationToken = new CancellationToken())
    {
        return Task.FromResult<byte[]?>(null);
    }
}

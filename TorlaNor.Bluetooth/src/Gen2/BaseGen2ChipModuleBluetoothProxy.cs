/*
 * Talks to a second-generation chip module over BLE using short text commands, implementing
 * ICommonChipApi on top of TelitBluetoothDevice. Each text command goes through
 * SendCommandGenericAsync. That method holds a one-slot semaphore so only one command and its
 * reply are in flight per instance, decodes the reply as trimmed UTF-8 and hands it to a
 * per-command parser. Notifications arriving through DataReceived that start with "mapping" become
 * MappingChanged events, except while GetDriveModeAsync is waiting for its own reply. Operations
 * the Gen2 protocol lacks throw NotImplementedException.
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Devices;
using TorlaNor.Common.Constants;
using System.Text;
using Plugin.BLE.Abstractions.EventArgs;
using TorlaNor.Bluetooth.Abstractions;

namespace TorlaNor.Bluetooth.Gen2;

public abstract class BaseGen2ChipModuleBluetoothProxy : TelitBluetoothDevice, ICommonChipApi
{
    /// <summary>
    /// Static, so one flag is shared by every instance of every subclass. GetDriveModeAsync sets it
    /// so the DataReceived handler skips the "mapping" reply that answers its own "getmap?"
    /// request.
    /// </summary>
    private static bool _mappingRequestExecuting;
    /// <summary>
    /// A count of 1 serialises SendCommandGenericAsync calls on this instance, keeping each text
    /// command paired with its reply.
    /// </summary>
    private readonly SemaphoreSlim _semaphore;

    public event MappingChangedEventHandler MappingChanged;

    protected BaseGen2ChipModuleBluetoothProxy(IDevice device, ILogger? logger) : base(device, logger)
    {
        _semaphore = new SemaphoreSlim(1, 1);
        DataReceived += (connection, args) =>
        {
            // Does nothing when there is no subscriber, or while GetDriveModeAsync has a request
            // outstanding.
            if (MappingChanged != null && !_mappingRequestExecuting)
            {
                var received = args.Characteristic.Value;
                var responseString = Encoding.UTF8.GetString(received, 0, received.Length).Trim();
                // Reads the single character after the 7-letter prefix. "Mapping3" gives 3, a bare
                // "mapping" gives null, and "mapping12" gives 1 because only one character is
                // read. A non-digit such as "mappingX" gives -1, since char.GetNumericValue
                // returns -1 for it.
                int? tuning = responseString.ToLower().StartsWith("mapping") && responseString.Length > 7
                    ? (int)char.GetNumericValue(responseString[7])
                    : null;
                if (tuning != null)
                {
                    // Notifications carry no drive mode, so it is always reported as Mode0.
                    MappingChanged.Invoke(this, new MappingEventArgs(new DriveModeWithMapping
                    {
                        DriveMode = DriveMode.Mode0,
                        Mapping = tuning
                    }));
                }
            }
        };
    }

    /// <summary>
    /// Converts a raw reply by the requested type. string gives the bytes decoded as UTF-8 with
    /// surrounding whitespace trimmed, byte[] gives the array itself, and any other T gives
    /// default(T).
    /// </summary>
    protected T PrepareReturnMessage<T>(byte[] responseBytes)
    {
        if (typeof(T) == typeof(string))
        {
            return (T)Convert.ChangeType(Encoding.UTF8.GetString(responseBytes, 0, responseBytes.Length).Trim(),
                typeof(T));
        }

        if (typeof(T) == typeof(byte[]))
        {
            return (T)Convert.ChangeType(responseBytes, typeof(T));
        }

        return default(T);
    }

    protected async Task<TK> SendCommandGenericAsync<TK>(string command,
        ResponseParsingDelegate<TK> responseParsingFunction, CancellationToken cancellationToken = default)
    {
        // The semaphore is held across send, reply, the spacing delay and parsing, so the next
        // command cannot start until this one's pause has elapsed.
        await _semaphore.WaitAsync();
        try
        {
            byte[] responseHex;
            // Without a caller token the reply is awaited for at most 1000 ms. A caller token
            // replaces that limit entirely.
            if (cancellationToken == CancellationToken.None)
            {
                using var cts = new CancellationTokenSource();
                cts.CancelAfter(1000);
                responseHex = await SendStringWithResponseAsync(command, cts.Token);
            }
            else
            {
                responseHex = await SendStringWithResponseAsync(command, cancellationToken);
            }
            var response = PrepareReturnMessage<string>(responseHex);
            await Task.Delay(TimeoutConstants.BetweenBleCommandsAwaitTimeout);
            return responseParsingFunction(response);
        }
        catch (Exception e)
        {
            // Awaiting the faulted task rethrows e to the caller, so failures surface as
            // exceptions rather than as a parsed value. The finally block still releases the
            // semaphore.
            return await Task.FromException<TK>(e);
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public Task SendInitialDiffieHellmanAsync(CancellationToken cancellationToken = default)
    {
        // A fixed 16-byte sequence, sent without waiting for a reply.
        var diffieHellmanStart = new byte[]
            { 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D, 0x0D };
        return SendBytesAsync(diffieHellmanStart);
    }
    public Task<bool> InitializeCommunicationAsync(CancellationToken cancellationToken = default)
    {
        // Gen2 needs no setup step here, so this always reports success.
        return Task.FromResult(true);
    }
    public Task<byte[]> GetGlobalKeyAsync(byte[] clientKey, CancellationToken cancellationToken = default)
    {
        // Sends the client key bytes raw and returns the reply bytes unparsed.
        return SendBytesWithResponseAsync(clientKey, cancellationToken);
    }
    public Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false,
        CancellationToken cancellationToken = default)
    {
        // For Mapping 2 this sends "setmap2!" and succeeds only if the trimmed reply is "ok" in
        // any letter case. DriveMode and isRx are not sent.
        return SendCommandGenericAsync<bool>($"setmap{driveModeWithMapping.Mapping}!",
            response => response.ToLower().Trim() == "ok", cancellationToken);
    }
    public async Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false,
        CancellationToken cancellationToken = default)
    {
        // Set before the request and cleared in finally, so the notification handler is muted only
        // while this call runs, even if it throws.
        _mappingRequestExecuting = true;
        int? tuning;
        try
        {
            tuning = await SendCommandGenericAsync<int?>("getmap?", response =>
            {
                // Same single-digit parse as the notification handler. A reply not starting with
                // "mapping" yields a null Mapping rather than an exception.
                return response.ToLower().StartsWith("mapping") && response.Length > 7
                    ? (int)char.GetNumericValue(response[7])
                    : null;
            }, cancellationToken);
        }
        finally
        {
            _mappingRequestExecuting = false;
        }
        return new DriveModeWithMapping
        {
            DriveMode = DriveMode.Mode0,
            Mapping = tuning
        };
    }
    public Task<bool> EnableChipAsync(CancellationToken cancellationToken = default)
    {
        // Succeeds only when the reply is "bypass-deactivated". It is the counterpart of
        // DisableChipAsync, which sends "bypass1!" and expects "bypass-activated".
        return SendCommandGenericAsync<bool>("bypass0!", response => response.ToLower().Trim() == "bypass-deactivated",
            cancellationToken);
    }
    public Task<bool> DisableChipAsync(CancellationToken cancellationToken = default)
    {
        return SendCommandGenericAsync<bool>("bypass1!", response => response.ToLower().Trim() == "bypass-activated",
            cancellationToken);
    }
    public Task<bool> ClearDeviceListAsync(CancellationToken cancellationToken = default)
    {
        return SendCommandGenericAsync<bool>("clearlist!", response => response.ToLower().Trim() == "ok",
            cancellationToken);
    }
    public Task<bool> SetSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default)
    {
        // This and the other peripheral, smart-feature and save operations below always throw on
        // Gen2. Callers holding an ICommonChipApi get a NotImplementedException from them.
        throw new NotImplementedException("SetSmartFeaturesAsync function not implemented on Gen2 devices.");
    }

    public Task<string> GetMacAddressOfPeripheral1Async(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("GetMacAddressOfPeripheral1Async function not implemented on Gen2 devices.");
    }

    public Task<bool> SetMacAddressOfPeripheral1Async(string macAddress,
        CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("SetMacAddressOfPeripheral1Async function not implemented on Gen2 devices.");
    }

    public Task<bool> ForceCommunicationToPeripheral1Async(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException(
            "ForceCommunicationToPeripheral1Async function not implemented on Gen2 devices.");
    }

    public Task<int> SendRawBytesAsync(byte[] data, CancellationToken cancellationToken = default)
    {
        // Returns whatever count SendBytesAsync reports; no reply is read.
        return SendBytesAsync(data, cancellationToken);
    }

    /// <summary>
    /// Virtual so a subclass can supply a config name; this version throws.
    /// </summary>
    public virtual Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException();
    }

    public Task<bool> ClearPeripheralBluetootListAsync(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException(
            "ClearPeripheralBluetootListAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException(
            "ForceCommunicationToPeripheralAsync function not implemented on Gen2 devices.");
    }
    public Task<bool> SetConfigModeAsync(CancellationToken cancellationToken = default)
    {
        // Succeeds only on the reply "config-in-progress".
        return SendCommandGenericAsync<bool>("config!", response => response.ToLower().Trim() == "config-in-progress",
            cancellationToken);
    }

    public Task<bool> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException("SaveSmartConfigurationAsync");
    }
    public Task<bool> ForceDisconnectFromPeripheralAsync(CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException(
            "ForceDisconnectFromPeripheralAsync function not implemented on Gen2 devices.");
    }

    /// <summary>
    /// Parser contract for SendCommandGenericAsync. It receives the reply already decoded and
    /// trimmed and maps it to the command's result.
    /// </summary>
    protected delegate TA ResponseParsingDelegate<out TA>(string x);
}

/*
 * Sends text commands for an ELM327-style OBD adapter over a BLE UART service and turns each reply
 * into a bool or a string. InitializeAsync looks up the send and receive characteristics on the
 * dongle held by the ICaristaBluetoothManager and turns on notifications. It must succeed before
 * any request, because every request writes to and listens on those characteristics. Each request
 * subscribes a handler to the receive characteristic, writes the command and gathers notification
 * chunks until one ends with the '>' prompt, then cleans and converts the text; a timeout or any
 * failure gives default(T).
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Obd2.Common;
using TorlaNor.Obd2.Common.Codes;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

namespace TorlaNor.Obd2.Bluetooth;

/// <summary>
/// Implementation of <see cref="IUartManager"/> for Bluetooth-Adapter from Carista. see https://carista.com for more details
/// 
/// This implementation ONLY uses BLE-Devices (if any BR/EDR Port - no Classic Bluetooth - will be implemented by Carista, we can add another Service)
/// </summary>
public class UartBluetoothManager : IUartManager
{
    private readonly ICaristaBluetoothManager _caristaBluetoothManager;
    private readonly ILogger _logger;
    private TimeSpan _defaultComandTimeout;
    private ICharacteristic? _sendCharacteristic;
    private ICharacteristic? _receiveCharacteristic;
    /// <summary>
    /// Guards the shared list of reply chunks, which notification callbacks append to.
    /// </summary>
    private readonly object _lockObject = new object();

    public UartBluetoothManager(ICaristaBluetoothManager caristaBluetoothManager, ILogger logger, TimeSpan? defaultComandTimeout = null)
    {
        _logger = logger;
        // Ten seconds unless a timeout is passed in; used by every wrapper that gives no timeout
        // of its own.
        _defaultComandTimeout = defaultComandTimeout == null ? TimeSpan.FromSeconds(10) : defaultComandTimeout.Value;
        _caristaBluetoothManager = caristaBluetoothManager;
    }

    #region private functions

    /// <summary>
    /// A reply can come in several notifications. Chunks are kept in responseLines, and only a
    /// chunk ending in '&gt;' completes tcs. The cancellation callback cancels tcs, the awaited
    /// task then throws, and the catch turns this into default(T): false for bool, null for string.
    /// The finally block removes the handler, so a late notification cannot reach a finished
    /// request.
    /// </summary>
    private async Task<T> GetObdDataInternalAsync<T>(string command, CancellationToken cancellationToken)
    {
        T return_value = default(T);
        var responseLines = new List<string>();

        TaskCompletionSource<T> tcs = new TaskCompletionSource<T>(cancellationToken);

        EventHandler<Plugin.BLE.Abstractions.EventArgs.CharacteristicUpdatedEventArgs> deviceResponsePublisher = null;
        try
        {
            // prepare Bluetooth-Event, that will receive response from device (which is an event of BLE-Lib)
            deviceResponsePublisher += (connection, args) =>
            {
                byte[] buffer = args.Characteristic.Value;
                string charString = "";

                lock (_lockObject)
                {
                    charString = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                    _logger?.LogDebug($"Received: {charString}");
                    responseLines.Add(charString);
                }


                // Only the last character of the current chunk is tested, so a '>' inside a chunk
                // does not end the reply.
                string lastChar = charString.Length > 0 ? charString.Substring(charString.Length - 1, 1) : "";
                if (lastChar == ">")
                {
                    var response = ProcessResponseBuffer(responseLines, command);

                    return_value = PrepareReturnMessage<T>(response);
                    tcs.TrySetResult(return_value);
                }
            };

            // The handler is attached before the write, so a reply that arrives right away is not
            // missed.
            _receiveCharacteristic.ValueUpdated += deviceResponsePublisher;

            // The command is sent as ASCII followed by CR LF; the reply is decoded as UTF-8.
            await _sendCharacteristic.WriteAsync(Encoding.ASCII.GetBytes(command + "\r\n"), default);

            _logger?.LogDebug($"Starting at: {DateTime.Now.ToLongTimeString()}");

            using (cancellationToken.Register(() =>
            {
                _logger?.LogDebug($"Timeout after: {DateTime.Now.ToLongTimeString()}");
                tcs.TrySetCanceled();
            }))
            {
                return await tcs.Task;
            }
        }
        catch
        {
            return_value = default(T);
        }
        finally
        {
            _receiveCharacteristic.ValueUpdated -= deviceResponsePublisher;
        }

        return return_value;
    }


    /// <summary>
    /// Entferne all diese sinnlose '\u003e' und mache die Antwzort schön
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="command"></param>
    /// <returns></returns>
    private string ProcessResponseBuffer(List<string> buffer, string command)
    {
        List<string> responseLines = new List<string>();

        foreach (string line in buffer)
        {
            string cleanLine = line;
            string lastChar = cleanLine.Length > 0?  cleanLine.Substring(cleanLine.Length - 1, 1) : "";
            if (lastChar == ">")
            {
                // Only one trailing '>' is removed per chunk, so "41 00 BE\r>"
                // becomes "41 00 BE\r".
                cleanLine = cleanLine.Remove(cleanLine.Length - 1);
            }

            responseLines.Add(cleanLine);
        }

        var finalResponse = string.Join(string.Empty, responseLines.ToArray()).Trim();
        if (finalResponse.StartsWith(command))
        {
            finalResponse = finalResponse.Remove(0, command.Length);
        }

        return finalResponse.Trim();
    }


    /// <summary>
    /// For bool, the result is true only when the whole cleaned reply equals "ok" in any case, so
    /// "OK" gives true and "?" or "NO DATA" give false. A string is returned as it is; any other T
    /// gives default.
    /// </summary>
    private T PrepareReturnMessage<T>(string cleanResponse)
    {
        if (typeof(T) == typeof(bool))
        {
            //all Elm-Commands that have an 'ok'-response!
            if (cleanResponse.ToLower() == "ok")
            {
                return (T)Convert.ChangeType(bool.TrueString, typeof(T));
            }
            else
            {
                return (T)Convert.ChangeType(bool.FalseString, typeof(T));
            }
        }
        else if (typeof(T) == typeof(string))
        {
            return (T)Convert.ChangeType(cleanResponse, typeof(T));
        }

        return default;
    }

    #endregion private functions



    /// <summary>
    /// establish the connection to a device and/or service depending on the implementation
    /// </summary>
    /// <returns></returns>
    public async Task<bool> InitializeAsync()
    {
        // A null dongle, a missing service or any library error is rethrown as the same
        // UartException, so the "Gatt service could not be created." message never reaches the
        // caller.
        try
        {
            var service = await _caristaBluetoothManager.CaristaBluetoothDongle.GetServiceAsync(CaristaGattIdentifiers.UartGattServiceId);
            if (service != null)
            {
                _sendCharacteristic = await service.GetCharacteristicAsync(CaristaGattIdentifiers.UartGattCharacteristicSendId);
                _receiveCharacteristic = await service.GetCharacteristicAsync(CaristaGattIdentifiers.UartGattCharacteristicReceiveId);

                if (_receiveCharacteristic != null)
                {
                    await _receiveCharacteristic.GetDescriptorsAsync();
                    // Enables notifications on the receive characteristic; without this,
                    // ValueUpdated never fires and every request ends in its timeout.
                    await _receiveCharacteristic.StartUpdatesAsync();

                    return true;
                }
                else
                {
                    // A missing receive characteristic returns false instead of throwing.
                    return false;
                }
            }
            else
            {
                throw new UartException("Gatt service could not be created.");
            }
        }
        catch
        {
            throw new UartException("Gatt client could not be initialized.");
        }
    }

    #region generic obd data request/respons

    /// <summary>
    /// get the response/value of the OBD-Dongle for the given command
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="command"></param>
    /// <returns></returns>
    public Task<T> GetObdDataAsync<T>(string command)
    {
        // Called with one argument, the wrappers below pick this overload, so they all use the
        // default timeout.
        return GetObdDataAsync<T>(command, _defaultComandTimeout);
    }

    /// <summary>
    /// same as <see cref="GetObdDataAsync{T}(string)"/>, but with a task timeout you can define
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="command"></param>
    /// <param name="timeOut"></param>
    /// <returns></returns>
    public async Task<T> GetObdDataAsync<T>(string command, TimeSpan? timeOut = null)
    {
        if (timeOut == null)
        {
            timeOut = _defaultComandTimeout;
        }

        // The token source is disposed only after the request has finished, so the cancellation
        // stays in place for the whole wait.
        using (var cancellationTokenSource = new CancellationTokenSource())
        {
            cancellationTokenSource.CancelAfter(timeOut.Value);
            return await GetObdDataInternalAsync<T>(command, cancellationTokenSource.Token);
        }
    }

    #endregion generic obd data request/respons

    #region ELM 327 without OBD-Codes

    /// <summary>
    /// Each bool wrapper is true only if the adapter answered "ok" before the timeout; the string
    /// wrappers return the cleaned reply text.
    /// </summary>
    public Task<bool> ElmSetDefaultsAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.SetDefaults);

    public Task<string> ElmResetAsync() => GetObdDataAsync<string>(ElmCommandBuilder.Reset);

    public Task<bool> ElmSetDefaultAdaptiveTimingModeAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.DefaultAdaptiveTimingMode);

    public Task<bool> ElmSetCustomAdaptiveTimingModeAsync(int timeOutInMilliSecs) => GetObdDataAsync<bool>(ElmCommandBuilder.SetTimeout(timeOutInMilliSecs));

    public Task<bool> ElmSetDefaultTimeoutAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.SetTimeout(62));

    public Task<bool> ElmSetCommunicationProtocolAsync(CommunicationProtocols protocol) => GetObdDataAsync<bool>(ElmCommandBuilder.SetCommunicationProtocol(protocol));

    public Task<bool> ElmSetAutomaticProtocolDetectionAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.SetCommunicationProtocol(CommunicationProtocols.AutomaticProtocolDetection));

    public Task<bool> ElmSetEchoOffAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.EchoOnOf(false));

    public Task<bool> ElmSetEchoOnAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.EchoOnOf(true));

    public Task<bool> ElmSwitchEchoOffOnAsync(bool on) => GetObdDataAsync<bool>(ElmCommandBuilder.EchoOnOf(on));
 
    public Task<bool> ElmSetLineFeedsOffAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.EnableLineFeeds(false));

    public Task<bool> ElmSetLineFeedsOnAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.EnableLineFeeds(true));

    public Task<bool> ElmSwitchLineFeedsOffOnAsync(bool on) => GetObdDataAsync<bool>(ElmCommandBuilder.EnableLineFeeds(on));

    public Task<bool> ElmSetDisplayHeaderOffAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.DisplayHeaders(false));

    public Task<bool> ElmSetSpacesOnAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.SpacesOnOf(true));
    
    public Task<bool> ElmSetSpacesOffAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.SpacesOnOf(false));
 
    public Task<bool> ElmSwitchSpacesOffOnAsync(bool on) => GetObdDataAsync<bool>(ElmCommandBuilder.SpacesOnOf(on));

    public Task<bool> ElmSetDisplayHeaderOnAsync() => GetObdDataAsync<bool>(ElmCommandBuilder.DisplayHeaders(true));
  
    public Task<bool> ElmSwitchDisplayHeaderOffOnAsync(bool on) => GetObdDataAsync<bool>(ElmCommandBuilder.DisplayHeaders(on));

    #endregion ELM 327 without OBD-Codes

    #region OBD DATA direct

    /// <summary>
    /// The mode and the PID are joined into one command string.
    /// </summary>
    public Task<string> Obd2GetSupportedPidsAsync() => GetObdDataAsync<string>(Obd2Modes.CurrentData + Obd2PidParameters.PidsSupported);

    public Task<string> Obd2GetMonitorStatusSinceDtcsClearedASync() => GetObdDataAsync<string>(Obd2Modes.CurrentData + Obd2PidParameters.MonitorStatusSinceDtcsCleared);

    public Task<string> Obd2ClearTroubleCodeAsync() => GetObdDataAsync<string>(Obd2Modes.ClearTroubleCode);

    public Task<string> Obd2ReadPendingDiagnosticTroubleCodesAsync() => GetObdDataAsync<string>(Obd2Modes.ShowPendingTroubleCodes);

    public Task<string> Obd2ReadPermanentDiagnosticTroubleCodesAsync() => GetObdDataAsync<string>(Obd2Modes.DiagnosticTroubleCodes);

    #endregion OBD DATA direct
}

/*
 * Exposes a tuning-type Gen3 module over Bluetooth. Most public methods first await
 * InitializeCommunicationAsync, then send one or two TorlaNorModuleApi requests and turn the reply
 * into a plain value. A reply counts only when its Message equals ResponseCodes.SuccessCode. On
 * any other reply, or on any exception including cancellation, the method logs and returns a
 * fallback such as null, false, 0, an empty string or NotConnected instead of throwing.
 * Unsolicited device frames arrive through DataReceived, and mapping frames among them become
 * MappingChanged events. GetWarmupTimerTypeAsync combines the OBD PID, temperature, threshold and
 * countdown readers to decide which warm-up condition is active.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Plugin.BLE.Abstractions.Contracts;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.ModuleApi.Common.Models;
using Plugin.BLE.Abstractions.EventArgs;
using TorlaNor.Common.Helpers;
using TorlaNor.Abstractions.Types;
using TorlaNor.Models;
using TorlaNor.ModuleApi.Common.Constants;

namespace TorlaNor.Bluetooth.Gen3
{
    /// <summary>
    /// Members used here but not declared in this file come from BaseGen3ChipModuleBluetoothProxy.
    /// These include InitializeCommunicationAsync, TorlaNorModuleApi, DataReceived,
    /// OnMappingChanged and IsSecurityHandshakingInitialized.
    /// </summary>
    public class TuningGen3ChipModuleBluetoothProxy: BaseGen3ChipModuleBluetoothProxy, ITuningChipBluetoothProxy
    {

        /// <summary>
        /// Holds the same logger instance that is passed to the base constructor, so the handler
        /// and methods in this class can log.
        /// </summary>
        private readonly ILogger _logger;

        public TuningGen3ChipModuleBluetoothProxy(IDevice connectedDevice, ILogger logger) : base(connectedDevice, logger)
        {
            _logger = logger;
            // Attached once per instance in the constructor, so every notification from the device
            // for the life of the proxy passes through this handler.
            DataReceived += (connection, args) =>
            {
                try
                {
                    _logger.LogDebug($"Tuning Gen3 received data fromm device = {args.Characteristic.Value.ToHexString()}");

                    var data = args.Characteristic.Value;

                    // The length test comes first so indexes 2 and 3 stay in range. For example, a
                    // frame of start tag, any byte, the GetMapping code and m yields mapping m,
                    // while a three-byte frame or one with another command code is ignored.
                    if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.GetMapping)
                    {
                        // Decoded with the same helper and arguments as the polled reply in
                        // GetDriveModeAsync, so pushed and polled mappings are interpreted alike.
                        var gen3mapping = Gen3MappingHelpers.GetGen3MappingFromDevice(data[3], ModuleTypes.Tuning, false);

                        OnMappingChanged(new MappingEventArgs(gen3mapping));
                    }
                }
                catch (Exception ex)
                {
                    // Catching here keeps a malformed frame from propagating into the code that
                    // raises DataReceived.
                    _logger.LogError(ex, "Error executing DataReceived");
                }
            };
        }

        /// <summary>
        /// Reads the software name from the module. An empty string, not null, is the failure
        /// value, so callers should test for empty.
        /// </summary>
        public async Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                // The token is checked after the awaited initialisation, so cancelling during that
                // step stops before the request is sent. The resulting OperationCanceledException
                // is caught below like any other error.
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetSoftwareNameAsync(cancellationToken);

                // Any other Message falls through to the empty string at the end.
                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "GetConfigNameAsync failed.");
            }

            return string.Empty;
        }


        /// <summary>
        /// Returns the module's list on success and null on a non-success reply or an exception, so
        /// null and an empty list mean different things to callers.
        /// </summary>
        public async Task<IEnumerable<string>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = default)
        {

            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetObdConfirmedErrorsAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "GetConfigNameAsync failed.");
            }

            return null;
        }

        /// <summary>
        /// Each call fetches a fresh OBD data block rather than reusing one, so oil, coolant and
        /// error-count readings taken in sequence come from separate requests.
        /// </summary>
        public async Task<int?> GetOilTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetObdDataAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    // The oil value sits at index 7 and 40 is subtracted: a raw 130 gives 90 and a
                    // raw 0 gives -40. A block shorter than eight entries makes ElementAt throw,
                    // which ends in null.
                    return response.Data.ElementAt(7) - 40;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "GetConfigNameAsync failed.");
            }

            return null;
        }

        public async Task<int?> GetCoolantTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetObdDataAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    // Same decoding as the oil reader but at index 8. For example, a raw 100 gives
                    // 60, and a block shorter than nine entries ends in null.
                    return response.Data.ElementAt(8) - 40;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetConfigNameAsync failed with {ex.Message} ");
            }

            return null;
        }


        public async Task<int?> GetCoolantSecondaryTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetObdDataAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    // The secondary coolant value is read from index 3 with the same 40 offset, so
                    // a raw 40 gives 0.
                    return response.Data.ElementAt(3) - 40;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetConfigNameAsync failed with {ex.Message} ");
            }

            return null;
        }

        public async Task<int?> GetOilThresholdTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetOilThresholdValueAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    // The threshold is returned as the module reports it, with no offset applied.
                    // GetWarmupTimerTypeAsync compares it directly against the offset-corrected
                    // oil temperature.
                    return response.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetOilThresholdTemperatureAsync failed with {ex.Message} ");
            }

            return null;
        }

        /// <summary>
        /// Uses a two-step write. The value is sent first, and SaveSmartConfigurationAsync is
        /// issued only if the module accepts it. The result is true only when both steps succeed,
        /// and a rejected set returns false without saving.
        /// </summary>
        public async Task<bool> SetOilThresholdTemperatureAsync(int threshold, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                // The cast keeps only the low eight bits in an unchecked context, so 300 is sent
                // as 44 and -1 as 255.
                var response = await TorlaNorModuleApi.SetOilThresholdValueAsync((byte)threshold, cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    var saveResponse = await TorlaNorModuleApi.SaveSmartConfigurationAsync(cancellationToken);

                    return saveResponse.Message == ResponseCodes.SuccessCode;
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"SetOilThresholdTemperatureAsync failed with {ex.Message} ");
            }

            return false;
        }

        public async Task<int?> GetCoolantThresholdTemperatureAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                var response = await TorlaNorModuleApi.GetCoolantThresholdValueAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetCoolantThresholdTemperatureAsync failed with {ex.Message} ");
            }

            return null;
        }

        /// <summary>
        /// Follows the same set-then-save sequence as SetOilThresholdTemperatureAsync, with the
        /// same byte truncation of temp.
        /// </summary>
        public async Task<bool> SetCoolantThresholdTemperatureAsync(int temp, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);

                var response = await TorlaNorModuleApi.SetCoolantThresholdValueAsync((byte)temp, cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    var saveResponse = await TorlaNorModuleApi.SaveSmartConfigurationAsync(cancellationToken);

                    return saveResponse.Message == ResponseCodes.SuccessCode;
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"SetCoolantThresholdTemperatureAsync failed with {ex.Message} ");
            }

            return false;
        }

        /// <summary>
        /// GetWarmupTimerTypeAsync uses this countdown to detect a time-based warm-up. Null means
        /// the value could not be read.
        /// </summary>
        public async Task<int?> GetWarmUpTimerCountdownAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.GetCountdownTimer(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetWarmUpTimerCountdownAsync failed with {ex.Message} ");

                return null;
            }

            return null;
        }

        /// <summary>
        /// The entries act as flags for GetWarmupTimerTypeAsync, where a 1 at index 4, 5 or 1
        /// selects oil, coolant or secondary coolant.
        /// </summary>
        public async Task<IEnumerable<int>> GetObdPidsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.GetObdPidsAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetObdPidsAsync failed with {ex.Message} ");
            }

            return null;
        }

        /// <summary>
        /// Returns 0 both on failure and when the module reports 0, so the value alone cannot tell
        /// the two apart.
        /// </summary>
        public async Task<int> GetWarmUpTimerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.GetTuningDelayAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetWarmUpTimerAsync failed with {ex.Message} ");

                return 0;
            }

            return 0;
        }


        /// <summary>
        /// Only sends the delay and does not persist it. Persisting is the separate
        /// SaveWarmUpTimerAsync call, so callers need Set then Save for the value to be stored.
        /// </summary>
        public async Task<bool> SetWarmUpTimerAsync(int timeout, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();


                // The ushort cast keeps the low 16 bits in an unchecked context, so 70000 is sent
                // as 4464.
                var response = await TorlaNorModuleApi.SetTuningDelayAsync((ushort)timeout, cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"SetWarmUpTimerAsync failed with {ex.Message} ");
            }

            return false;
        }

        /// <summary>
        /// Asks the module to store its current warm-up timer. Returns true only on a success
        /// reply.
        /// </summary>
        public async Task<bool> SaveWarmUpTimerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.SaveTuningWarmUpTimerAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"SaveWarmUpTimerAsync failed with {ex.Message} ");

            }

            return false;
        }

        /// <summary>
        /// Asks the module to skip the running warm-up timer. Returns true only on a success reply.
        /// </summary>
        public async Task<bool> CancelWarmUpTimerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.SkipTuningWarmUpTimerAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"SaveWarmUpTimerAsync failed with {ex.Message} ");
            }

            return false;
        }

        public Task<bool> SetWarmUpTimerTypeAsync(WarmupTimerType warmupTimerType)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Reads the count from index 1 of the same OBD data block the temperature readers use,
        /// with no offset. A raw 3 returns 3.
        /// </summary>
        public async Task<int?> GetNoOfObdConfirmedErrorsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();

                var response = await TorlaNorModuleApi.GetObdDataAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return response.Data.ElementAt(1);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"GetObdConfirmedErrorsAsync failed with {ex.Message} ");
            }
            return null;
        }


        /// <summary>
        /// Decodes the module's mapping byte as a tuning-module mapping. A non-success reply or an
        /// exception yields null rather than a default mode.
        /// </summary>
        public override async Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);

                var response = await TorlaNorModuleApi.GetMappingAsync(cancellationToken);

                if (response.Message == ResponseCodes.SuccessCode)
                {
                    return Gen3MappingHelpers.GetGen3MappingFromDevice(response.Data, ModuleTypes.Tuning, false);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error executing GetDriveModeAsync");
                return null;
            }
        }

        /// <summary>
        /// A null argument returns false before any communication starts. Otherwise the model is
        /// encoded by the counterpart of the decoding helper, and the result is true only on a
        /// success reply.
        /// </summary>
        public override async Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false, CancellationToken cancellationToken = default)
        {
             
            try
            {
                if(driveModeWithMapping is null)
                {
                    return false;
                }

                await InitializeCommunicationAsync(cancellationToken);

                var mapping = Gen3MappingHelpers.GetGen3MappingToDevice(driveModeWithMapping, ModuleTypes.Tuning, false);

                var response = await TorlaNorModuleApi.SetMappingAsync(mapping, cancellationToken);

                return response.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error executing SetDriveModeAsync");

                return false;
            }
        }

        /// <summary>
        /// Checks PID flags in a fixed priority: index 4 (oil), then index 5 (coolant), then index
        /// 1 (secondary coolant). The countdown timer is consulted only when the PID list is null
        /// or none of those flags is set.
        /// </summary>
        public async Task<Tuple<WarmupTimerType, int?,int?>> GetWarmupTimerTypeAsync(bool returnOnlyTimerType = false, CancellationToken cancellationToken = default)
        {
            try
            {

                // Each helper called below runs its own initialisation and request, so one call
                // here can make up to four module round trips.
                var obdPids = await GetObdPidsAsync(cancellationToken);

                if(obdPids != null)
                {
                    // The count guards keep ElementAt in range. For example, a list of four
                    // entries skips both the oil and coolant checks and can only match index 1.
                    if (obdPids.Count() >= 5 && obdPids.ElementAt(4) == 1)
                    {
                        // returnOnlyTimerType returns the type with both values null before any
                        // temperature or threshold is read.
                        if (returnOnlyTimerType)
                        {
                            return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Oil, null, null);
                        }

                        var oilTemp = await GetOilTemperatureAsync(cancellationToken);
                        var oilThreshold = await GetOilThresholdTemperatureAsync(cancellationToken);

                        // A tuple is returned only while the temperature is still below its
                        // threshold. Oil 60 with threshold 80 returns (Oil, 60, 80). Oil 85 with
                        // threshold 80, or any null reading, returns null without consulting the
                        // countdown timer.
                        if (oilTemp != null && oilThreshold != null)
                        {
                            _logger.LogDebug($"OIL TEM WUT Check, result {oilTemp.Value < oilThreshold.Value}");
                            if (oilTemp.Value < oilThreshold.Value)
                            {
                                return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Oil, oilTemp, oilThreshold);
                            }
                        }
                        _logger.LogDebug("OIL TEMP WUT Check, result is null");
                        return null;
                    }
                    else if (obdPids.Count() >= 6 && obdPids.ElementAt(5) == 1)
                    {
                        if (returnOnlyTimerType)
                        {
                            return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Coolant, null, null);
                        }

                        // In this branch both variables hold coolant readings: the primary coolant
                        // temperature and the coolant threshold.
                        var oilTemp = await GetCoolantTemperatureAsync(cancellationToken);
                        var oilThreshold = await GetCoolantThresholdTemperatureAsync(cancellationToken);

                        if (oilTemp != null && oilThreshold != null)
                        {
                            _logger.LogDebug($"COOLANT TEMP WUT Check, result {oilTemp.Value < oilThreshold.Value}");
                            if (oilTemp.Value < oilThreshold.Value)
                            {
                                return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Coolant, oilTemp, oilThreshold);
                            }
                        }
                        _logger.LogDebug("COOLANT TEMP WUT Check, result is null");
                        return null;
                    }
                    else if (obdPids.Count() >= 2 && obdPids.ElementAt(1) == 1)
                    {
                        if (returnOnlyTimerType)
                        {
                            return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Coolant2, null, null);
                        }

                        // The secondary coolant temperature is compared against the same coolant
                        // threshold as the primary coolant branch.
                        var oilTemp = await GetCoolantSecondaryTemperatureAsync(cancellationToken);
                        var oilThreshold = await GetCoolantThresholdTemperatureAsync(cancellationToken);

                        if (oilTemp != null && oilThreshold != null)
                        {
                            _logger.LogDebug($"COOLANT TEMP2 WUT Check, result {oilTemp.Value < oilThreshold.Value}");
                            if (oilTemp.Value < oilThreshold.Value)
                            {
                                return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Coolant2, oilTemp, oilThreshold);
                            }
                        }
                        _logger.LogDebug("COOLANT TEMP2 WUT Check, result is null");
                        return null;
                    }
                }

                // Reached only when the PID list is null or no flag at index 4, 5 or 1 equals 1.
                var countdownTimer = await GetWarmUpTimerCountdownAsync(cancellationToken);
                _logger.LogDebug($"COUNTDOWN TIMER IS {countdownTimer != null && countdownTimer.Value > 0}");

                // A positive countdown means a time-based warm-up, and the tuple carries the
                // remaining count with 0 as its threshold. A zero, negative or unreadable
                // countdown ends in null.
                if (countdownTimer != null && countdownTimer.Value > 0)
                {

                    if (returnOnlyTimerType)
                    {
                        return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.Time, null, null);
                    }
                    return new Tuple<WarmupTimerType, int?, int?>(
                        WarmupTimerType.Time, countdownTimer.Value, 0);
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error executing GetWarmupTimerTypeAsync");
            }

            // Null covers both no active warm-up condition and a failure, so callers cannot tell
            // these apart.
            return null;
        }

        public async Task<PeripheralCommunicationStatus> GetObdPeripheralCommunicationStatusAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);

                // Without the handshake reported by the base as initialised, no status request is
                // sent and the result is NotConnected.
                if(IsSecurityHandshakingInitialized)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var response = await TorlaNorModuleApi.GetPeripheralsCommunicationStatusAsync(cancellationToken);

                    _logger.LogDebug($"GetObdPeripheralCommunicationStatusAsync P2 connected status: {response?.Data?.Peripheral2 == CommunicationStatus.Connected}");

                    // Connected is returned only when Peripheral2 equals
                    // CommunicationStatus.Connected. The null-conditional accesses turn a missing
                    // response or missing data into NotConnected instead of an exception.
                    return response?.Data?.Peripheral2 == CommunicationStatus.Connected ? PeripheralCommunicationStatus.Connected : PeripheralCommunicationStatus.NotConnected;
                }

                return PeripheralCommunicationStatus.NotConnected;
            }
            catch (Exception ex)
            {
                // Logged at debug level, unlike most failures here. Every exception ends in
                // NotConnected below.
                _logger.LogDebug($"GetObdPeripheralCommunicationStatusAsync failed with {ex.Message} ");

            }
            _logger.LogDebug($"GetObdPeripheralCommunicationStatusAsync P2 returning false");
            return PeripheralCommunicationStatus.NotConnected;
        }

        /// <summary>
        /// Sends the given name for Bluetooth peripheral 2. Returns true only on a success reply,
        /// and false on any exception.
        /// </summary>
        public async Task<bool> SetObdDonglePeripheralNameAsync( string name = "Carista", CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);

                var response = await TorlaNorModuleApi.SetNameOfBluetoothPeripheral2Async(name, cancellationToken);

                return response.Message == ResponseCodes.SuccessCode;

            }
            catch (Exception ex) 
            {
                _logger.LogError(ex, "Error executing SetObdDonglePeripheralNameAsync");

                return false;
            }
        }

        /// <summary>
        /// Disables Bluetooth peripheral 2 on the module. Returns true only on a success reply, and
        /// false on any exception.
        /// </summary>
        public async Task<bool> DisableObdDonglePeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {

                await InitializeCommunicationAsync(cancellationToken);

                var response = await TorlaNorModuleApi.DisableBluetoothPeripheral2Async(cancellationToken);

                return response.Message == ResponseCodes.SuccessCode;
            }
            catch(Exception ex) {
                _logger.LogError(ex, "Error reporting");

                return false;
            }
        }

        public async Task<bool> SetIgnoredErrorsNumberAsync(int noOfErrors, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);

                // noOfErrors is truncated to a byte in an unchecked context, so 256 is sent as 0
                // and 257 as 1.
                var response = await TorlaNorModuleApi.SetIgnoredErrorsNumberAsync((byte)noOfErrors, cancellationToken);

                return response.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception ex) {
                _logger.LogDebug($"SetIgnoredErrorsNumberAsync failed with {ex.Message} ");

                return false;
            }
        }
    }
}

/*
 * Extends the Gen3 chip proxy with XLR features: limiter, anti-theft and valet modes, min/max
 * learning, time sync, the controller peripheral and XLR mapping conversion. Most methods call
 * InitializeCommunicationAsync, then send one TorlaNorModuleApi request. A reply counts as success
 * only when its Message equals ResponseCodes.SuccessCode. Every public method catches exceptions
 * and returns false, null or NotConnected instead, so callers see failure as a value, not an
 * exception. Binary frames pushed by the device are decoded in the constructor's DataReceived
 * handler and raised as mapping, limiter, anti-theft or valet events.
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Abstractions;
using TorlaNor.Models;
using TorlaNor.ModuleApi.Common.Models;
using TorlaNor.Common.Helpers;
using TorlaNor.ModuleApi.Common.Constants;

namespace TorlaNor.Bluetooth.Gen3
{
    public class XlrGen3ChipModuleBluetoothProxy : BaseGen3ChipModuleBluetoothProxy, IXlrChipBluetoothProxy
    {
        private readonly ILogger? _logger;

        /// <summary>
        /// These three events are raised only from the DataReceived handler, each with true when
        /// the frame's payload byte is non-zero.
        /// </summary>
        public event OnOffStatusChangedEventHandler ValetStatusChanged;

        public event OnOffStatusChangedEventHandler LimiterStatusChanged;

        public event OnOffStatusChangedEventHandler AntiTheftStatusChanged;

        public XlrGen3ChipModuleBluetoothProxy(IDevice connectedDevice, ILogger logger) : base(connectedDevice, logger)
        {
            _logger = logger;
            DataReceived += (connection, args) =>
            {
                try
                {
                    _logger?.LogDebug("Xlr received data fromm device = " + args.Characteristic.Value.ToHexString());
                    var data = args.Characteristic.Value;
                    // Frames must be at least 4 bytes. Byte 0 must be the data start tag, byte 2
                    // selects the command and byte 3 is its payload; byte 1 is not examined.
                    // Frames matching none of the four command codes are ignored.
                    if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.GetMapping)
                    {
                        if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.GetMapping)
                        {
                            // Notifications are always decoded as non-Rx XLR mappings and passed
                            // to the inherited OnMappingChanged.
                            var mapping = Gen3MappingHelpers.GetGen3MappingFromDevice(data[3], ModuleTypes.XLR, false);
                            OnMappingChanged(new MappingEventArgs(mapping));
                        }
                    }
                    else if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.XlrGetAntiTheftMode)
                    {
                        // Any non-zero payload byte means on. For example, 0x01 and 0xFF both give
                        // true, and 0x00 gives false.
                        AntiTheftStatusChanged?.Invoke(this, new OnOffEventArgs(data[3] != 0));
                    }
                    else if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.XlrGetLimiterMode)
                    {
                        LimiterStatusChanged?.Invoke(this, new OnOffEventArgs(data[3] != 0));
                    }
                    else if (data.Length >= 4 && data[0] == AadaModuleConstants.DataStartTag && data[2] == (byte)CommandCodes.XlrGetValetMode)
                    {
                        ValetStatusChanged?.Invoke(this, new OnOffEventArgs(data[3] != 0));
                    }
                }
                catch (Exception e)
                {
                    // Logged and swallowed, so a malformed frame or a throwing subscriber does not
                    // propagate out of the handler.
                    _logger?.LogError(e, "Error in DataReceived");
                }
            };
        }

        /// <summary>
        /// Returns null, not false, when the handshake is not established, the reply is not a
        /// success or anything throws. This lets callers tell "unknown" from "disabled".
        /// </summary>
        public async Task<bool?> IsLimiterEnabledAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                // Checked after initialisation, so when the handshake did not complete the method
                // stops here instead of sending the request.
                if (!IsSecurityHandshakingInitialized)
                {
                    return null;
                }
                // Checked after the setup awaits, so a cancellation during setup stops before the
                // module request is sent.
                cancellationToken.ThrowIfCancellationRequested();
                var limiter = await TorlaNorModuleApi.IsLimiterEnabledXlrAsync(cancellationToken);
                _logger?.LogDebug($"{nameof(IsLimiterEnabledAsync)} ResponseCodes is {limiter.Data} ");
                return limiter.Message == ResponseCodes.SuccessCode ? (bool?)limiter.Data : null;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, $"{nameof(IsLimiterEnabledAsync)} failed with {e.Message} ");
                return null;
            }
        }
        /// <summary>
        /// Returns false both when the handshake is not established and when the module reports a
        /// non-success code.
        /// </summary>
        public async Task<bool> SetLimiterModeAsync(bool limiterEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                if (!IsSecurityHandshakingInitialized)
                {
                    return false;
                }
                cancellationToken.ThrowIfCancellationRequested();
                var limiter = await TorlaNorModuleApi.SetLimiterModeXlrAsync(limiterEnabled, cancellationToken);
                _logger?.LogDebug("SetLimiterModeAsync ResponseCodes is " + limiter.Message + " ");
                return limiter.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "SetLimiterModeAsync failed with " + e.Message + " ");
                return false;
            }
        }
        /// <summary>
        /// Returns the reply's Data without looking at Message, and false on any exception without
        /// logging, so false also covers failure.
        /// </summary>
        public async Task<bool> IsAntiTheftEnabledAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var res = await TorlaNorModuleApi.IsAntiTheftEnabledXlrAsync(cancellationToken);
                return res.Data;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Exceptions give false without being logged.
        /// </summary>
        public async Task<bool> SetAntiTheftModeAsync(bool antiTheftEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var res = await TorlaNorModuleApi.SetAntiTheftModeXlrAsync(antiTheftEnabled, cancellationToken);
                return res.Message == ResponseCodes.SuccessCode;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Names peripheral 1, defaulting to "remote" when no name is given.
        /// </summary>
        public async Task<bool> SetControllerPeripheralNameAsync(string name = "remote",
            CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var result = await TorlaNorModuleApi.SetNameOfBluetoothPeripheral1Async(name, cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at SetControllerPeripheralNameAsync");
                return false;
            }
        }
        public async Task<bool> ClearBluetoothListAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var result = await TorlaNorModuleApi.ClearBluetoothListAsync(cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at ClearBluetoothListAsync");
                return false;
            }
        }
        public async Task<bool> SetValetModeAsync(bool valetEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var valetMode = await TorlaNorModuleApi.SetValetModeXlrAsync(valetEnabled, cancellationToken);
                _logger?.LogDebug("SetValetModeAsync " + valetMode.Message);
                return valetMode.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at SetValetModeAsync");
                return false;
            }
        }
        /// <summary>
        /// false covers a disabled valet mode, a non-success reply and any exception alike.
        /// </summary>
        public async Task<bool> IsValetEnabledAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var valetMode = await TorlaNorModuleApi.IsValetEnabledXlrAsync(cancellationToken);
                if (valetMode.Message == ResponseCodes.SuccessCode)
                {
                    return valetMode.Data;
                }
                return false;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at IsValetEnabledAsync");
                return false;
            }
        }
        /// <summary>
        /// true only on a SuccessCode reply; ActivateMaxLearningAsync below follows the same
        /// pattern with the max request.
        /// </summary>
        public async Task<bool> ActivateMinLearningAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var result = await TorlaNorModuleApi.ActivateMinLearningXlrAsync(cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at ActivateMinLearningAsync");
                return false;
            }
        }
        public async Task<bool> ActivateMaxLearningAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var result = await TorlaNorModuleApi.ActivateMaxLearningXlrAsync(cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at ActivateMaxLearningAsync");
                return false;
            }
        }

        /// <summary>
        /// A null argument returns false before anything is sent. Otherwise the drive mode and
        /// mapping are converted to the XLR device mapping value, with isRx passed to the
        /// conversion, and sent with SetMappingAsync.
        /// </summary>
        public override async Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false,
            CancellationToken cancellationToken = default)
        {
            try
            {
                if (driveModeWithMapping == null)
                {
                    return false;
                }
                var mapping = Gen3MappingHelpers.GetGen3MappingToDevice(driveModeWithMapping, ModuleTypes.XLR, isRx);

                var result = await TorlaNorModuleApi.SetMappingAsync(mapping, cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at SetDriveModeAsync");
                return false;
            }
        }

        /// <summary>
        /// Returns null on a non-success reply or an exception, so callers must handle null rather
        /// than expect a default mode. The mapping value is decoded with the same helper as the
        /// notification path, but here with the caller's isRx.
        /// </summary>
        public override async Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false,
            CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var mapping = await TorlaNorModuleApi.GetMappingAsync(cancellationToken);
                if (mapping.Message == ResponseCodes.SuccessCode)
                {
                    var driveModeWithMapping =
                        Gen3MappingHelpers.GetGen3MappingFromDevice(mapping.Data, ModuleTypes.XLR, isRx);
                    return driveModeWithMapping;
                }

                return null;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at GetDriveModeAsync");
                return null;
            }
        }

        /// <summary>
        /// Passes currentDateTime to SyncTimeAsync as given, so the caller chooses which clock and
        /// time zone the module receives.
        /// </summary>
        public async Task<bool> SyncTimeWithControllerAsync(DateTime currentDateTime,
            CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var syncTime = await TorlaNorModuleApi.SyncTimeAsync(currentDateTime, cancellationToken);
                return syncTime.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at SyncTimeWithControllerAsync");
                return false;
            }
        }
        /// <summary>
        /// Only Peripheral1 reporting Connected yields Connected. A missing handshake, a null reply
        /// or Data, any other status, or an exception all yield NotConnected.
        /// </summary>
        public async Task<PeripheralCommunicationStatus> GetControllerPeripheralCommunicationStatusAsync(
            CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                if (!IsSecurityHandshakingInitialized)
                {
                    return PeripheralCommunicationStatus.NotConnected;
                }
                cancellationToken.ThrowIfCancellationRequested();
                var status = await TorlaNorModuleApi.GetPeripheralsCommunicationStatusAsync(cancellationToken);
                return status?.Data?.Peripheral1 == CommunicationStatus.Connected
                    ? PeripheralCommunicationStatus.Connected
                    : PeripheralCommunicationStatus.NotConnected;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error at GetControllerPeripheralCommunicationStatusAsync");
                return PeripheralCommunicationStatus.NotConnected;
            }
        }
        /// <summary>
        /// Disables peripheral 1 through the module; true only on a SuccessCode reply.
        /// </summary>
        public async Task<bool> DisableControllerPeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                var result = await TorlaNorModuleApi.DisableBluetoothPeripheral1Async(cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Error reporting");
                return false;
            }
        }
    }
}

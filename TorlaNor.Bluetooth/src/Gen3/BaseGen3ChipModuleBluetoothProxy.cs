/*
 * Adapts a Bluetooth LE device for Gen3 chip modules to the common chip API. The constructor
 * builds a CommunicationManager over a BleCommunicator that sends through this same object, and
 * wraps it in TorlaNorModuleApi. Most command methods follow one shape: call
 * InitializeCommunicationAsync, check IsSecurityHandshakingInitialized, honour cancellation, send
 * through the module API, and report true only when the reply message equals
 * ResponseCodes.SuccessCode. Any exception in those methods, cancellation included, is logged and
 * turned into false. String commands with their own parsing go through SendCommandGenericAsync,
 * which runs one exchange at a time behind a single-slot semaphore.
 */
using Microsoft.Extensions.Logging;
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Security;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Bluetooth.Devices;
using TorlaNor.Common.Security;
using TorlaNor.ModuleApi.Common;
using TorlaNor.ModuleApi.Common.Abstraction;
using TorlaNor.ModuleApi.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Gen3
{
    public abstract class BaseGen3ChipModuleBluetoothProxy : RenesasBluetoothDevice, ICommonChipApi, IBaseBluetoothDevice
    {
        /// <summary>
        /// Turns the trimmed UTF-8 text of a device reply into the caller's result type;
        /// SendCommandGenericAsync invokes it while still holding the semaphore.
        /// </summary>
        protected delegate TA ResponseParsingDelegate<out TA>(string x);

        private readonly ILogger _logger;
        private static bool _mappingRequestExecuting = false;

        /// <summary>
        /// Single-slot gate, so only one SendCommandGenericAsync exchange per instance is in flight
        /// at a time; the module API commands do not take it.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;

        /// <summary>
        /// Built once in the constructor. The structured commands below go through it, and its
        /// transport ends in this proxy's own SendBytesWithResponseAsync via BleCommunicator.
        /// </summary>
        internal readonly TorlaNorModuleApi TorlaNorModuleApi;
     
        private readonly TorlaNorEncryptionEngineV2 _torlaNorEncryptionEngine;
        private readonly KeyManager _keyManager;

        public event MappingChangedEventHandler? MappingChanged;

        protected BaseGen3ChipModuleBluetoothProxy(IDevice device, ILogger logger) : base(device, logger)
        {
            _logger = logger;

            _semaphore = new SemaphoreSlim(1, 1);
            _keyManager = new KeyManager();
            // The same engine instance is handed to the CommunicationManager created below.
            _torlaNorEncryptionEngine = new TorlaNorEncryptionEngineV2(new TorlaNorAes());

            // communication
            var communicationManager = new CommunicationManager(new BleCommunicator(this), _torlaNorEncryptionEngine)
            {
                PreSendDataConversion = (sendRequest) =>
                {
                    // Each outgoing package is materialized into an array and passed through a
                    // hex-string round trip. The packages keep their original order in the list
                    // handed back to the communication manager.
                    var preSendDataConversionList = new List<IEnumerable<byte>>();
                    var sendRequestArray = sendRequest.ToArray();
                    foreach(var request in sendRequestArray)
                    {
                        var requestbytes = Common.Helpers.ByteHelpers.StringToByteArray(Common.Helpers.ByteHelpers.ToHexString(request.ToArray()));
                        preSendDataConversionList.Add(requestbytes);
                    }
            
                    return preSendDataConversionList;
                },
                PostSendDataConversion = (receiveData) =>
                {
                    // Replies get the same hex round trip before the communication manager
                    // processes them.
                    return Common.Helpers.ByteHelpers.StringToByteArray(Common.Helpers.ByteHelpers.ToHexString(receiveData.ToArray()));
                }
            };
            TorlaNorModuleApi = new TorlaNorModuleApi(communicationManager);
        }

        /// <summary>
        /// Raises MappingChanged with this proxy as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnMappingChanged(MappingEventArgs e)
        {
            MappingChanged?.Invoke(this, e);
        }

        public Task<byte[]> GetGlobalKeyAsync(byte[] clientKey, CancellationToken cancellationToken = default)
        {
            // Sends the client key as raw bytes through the base device, bypassing the module API,
            // and returns the device's reply bytes as they arrive.
            return this.SendBytesWithResponseAsync(clientKey, cancellationToken);
        }

        public virtual Task<bool> SetDriveModeAsync(DriveModeWithMapping driveModeWithMapping, bool isRx = false, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException("SetDriveModeAsync not implemented");
        }

        public virtual Task<DriveModeWithMapping> GetDriveModeAsync(bool isRx = false, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException("base SetDriveModeAsync not implemented");
        }

        public Task<bool> EnableChipAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public Task<bool> DisableChipAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> ClearPeripheralBluetootListAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // InitializeCommunicationAsync sets the handshake flag, so the check below returns
                // false only if that call hit an exception.
                await this.InitializeCommunicationAsync(cancellationToken);
                if (!this.IsSecurityHandshakingInitialized)
                {
                    return false;
                }

                // Cancellation is checked only after initialization. The resulting
                // OperationCanceledException is caught below and reported as false rather than
                // rethrown.
                cancellationToken.ThrowIfCancellationRequested();

                var res = await TorlaNorModuleApi.ClearBluetoothListAsync(cancellationToken);

                _logger.LogDebug($"ClearPeripheralBluetootListAsync ResponseCodes is {res.Message} ");
                // Only a Message equal to ResponseCodes.SuccessCode counts as success; any other
                // reply text gives false.
                return res.Message == ResponseCodes.SuccessCode;

            }
            catch (Exception e)
            {
                _logger.LogError(e, "ClearPeripheralBluetootListAsync failed.");
                return false;
            }
        }

        public async Task<bool> SetSmartFeaturesAsync(bool smartFeaturesEnabled, CancellationToken cancellationToken = default)
        {
            try
            {
                await InitializeCommunicationAsync(cancellationToken);
                if (!this.IsSecurityHandshakingInitialized)
                {
                    return false;
                }

                cancellationToken.ThrowIfCancellationRequested();

                var result = await TorlaNorModuleApi.SetXlrSmartFeaturesAsync(smartFeaturesEnabled, cancellationToken);
                _logger.LogDebug($"SetSmartFeaturesAsync ResponseCodes is {result.Message} ");
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "SetSmartFeaturesAsync failed.");
                return false;
            }
        }

        public async Task<bool> SaveSmartConfigurationAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Unlike its neighbours, this method does not check the handshake flag, so only
                // the module API reply decides the result.
                await InitializeCommunicationAsync(cancellationToken);

                cancellationToken.ThrowIfCancellationRequested();

                var result = await TorlaNorModuleApi.SaveSmartConfigurationAsync(cancellationToken);
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "SaveSmartConfigurationAsync failed.");
                return false;
            }
        }

        public Task<string> GetMacAddressOfPeripheral1Async(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public Task<bool> SetMacAddressOfPeripheral1Async(string macAddress, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> ForceCommunicationToPeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await this.InitializeCommunicationAsync(cancellationToken);
                if (!this.IsSecurityHandshakingInitialized)
                {
                    return false;
                }

                cancellationToken.ThrowIfCancellationRequested();

                var result = await TorlaNorModuleApi.ForceCommunicationToPeripheralAsync(cancellationToken);
                _logger.LogDebug($"ForceCommunicationToPeripheralAsync ResponseCodes is {result.Message} ");
                return result.Message == ResponseCodes.SuccessCode;

            }
            catch (Exception e)
            {
                _logger.LogError(e, "ForceCommunicationToPeripheralAsync failed.");
                return false;
            }
        }

        public async Task<bool> ForceDisconnectFromPeripheralAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await this.InitializeCommunicationAsync(cancellationToken);
                if (!this.IsSecurityHandshakingInitialized)
                {
                    return false;
                }
                cancellationToken.ThrowIfCancellationRequested();

                var result = await TorlaNorModuleApi.ForceDisconnectToPeripheralAsync(cancellationToken);
                _logger.LogDebug($"ForceDisconnectFromPeripheralAsync ResponseCodes is {result.Message} ");
                return result.Message == ResponseCodes.SuccessCode;

            }
            catch (Exception e)
            {
                _logger.LogError(e, "ForceDisconnectFromPeripheralAsync failed.");
                return false;
            }
        }

        public Task<bool> SetConfigModeAsync(CancellationToken cancellationToken = default)
        {
            // Reports success without contacting the device.
            return Task.FromResult(true);
        }

        public Task<int> SendRawBytesAsync(byte[] bytes, CancellationToken cancellationToken = default)
        {
            // Returns the count from SendBytesAsync unchanged, with no semaphore and no handshake
            // check.
            return SendBytesAsync(bytes, cancellationToken);
        }

        public Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException("GetConfigNameAsync");
        }

        public Task SendInitialDiffieHellmanAsync(CancellationToken cancellationToken = default)
        {
            var clienKeyData = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            return SendBytesAsync(clienKeyData, cancellationToken);
        }

        public async Task<bool> InitializeCommunicationAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Idempotent: once the flag is set, later calls return true at once.
                if (IsSecurityHandshakingInitialized)
                {
                    return true;
                }

                // The flag is set without any exchange with the device, which lets the commands
                // that gate on it proceed.
                IsSecurityHandshakingInitialized = true;
                return true;

            }
            catch (Exception e)
            {
                _logger.LogError(e, "InitializeCommunicationAsync failed.");
                // Clears the flag on failure, so the gated commands return false until a later
                // call succeeds.
                IsSecurityHandshakingInitialized = false;
                return false;
            }
        }

        protected T PrepareReturnMessage<T>(byte[] responseBytes)
        {
            // Decodes the reply as UTF-8 and trims surrounding whitespace. For example, the bytes
            // of "success\r\n" become "success".
            if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(Encoding.UTF8.GetString(responseBytes, 0, responseBytes.Length).Trim(), typeof(T));
            }
            else if (typeof(T) == typeof(byte[]))
            {
                // The reply bytes are handed back as T.
                return (T)Convert.ChangeType(responseBytes, typeof(T));
            }
            // Any other T yields its default: null for reference types and zero for value types.
            return default;
        }

        protected async Task<TK> SendCommandGenericAsync<TK>(string command, ResponseParsingDelegate<TK> responseParsingFunction, CancellationToken cancellationToken = default)
        {
            // WaitAsync is not given the cancellation token, so a caller queued behind another
            // command cannot cancel while waiting for the slot.
            await _semaphore.WaitAsync();
            try
            {
                var bytes = await SendStringWithResponseAsync(command, cancellationToken);
                var response = PrepareReturnMessage<string>(bytes);

                // The parser runs inside the try, so if it throws, the semaphore is still released
                // in finally before the exception reaches the caller.
                return responseParsingFunction(response);
            }
            catch(Exception e)
            {
                // Awaiting a faulted task rethrows e. Failures therefore propagate to the caller,
                // unlike the bool commands, which swallow them.
                return await Task.FromException<TK>(e);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task<bool> ClearDeviceListAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                await this.InitializeCommunicationAsync(cancellationToken);
                if (!this.IsSecurityHandshakingInitialized)
                {
                    return false;
                }
                cancellationToken.ThrowIfCancellationRequested();

                // Clears the bonded list, as opposed to ClearBluetoothListAsync, which
                // ClearPeripheralBluetootListAsync uses.
                var result = await TorlaNorModuleApi.ClearBluetoothBondedListAsync(cancellationToken);
                _logger.LogDebug($"ClearDeviceListAsync ResponseCodes is {result.Message} ");
                return result.Message == ResponseCodes.SuccessCode;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "ClearDeviceListAsync failed.");
                return false;
            }
        }


    }
}

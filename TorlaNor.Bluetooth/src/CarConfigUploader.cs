/*
 * Uploads an encrypted car configuration to a chip and reports whether the chip afterwards carries
 * the expected config name. It first reads the current name, and a match ends the upload early as
 * InSync. Otherwise it switches the chip to config mode and sends the Diffie-Hellman vector. It
 * then exchanges keys through the key manager, sets the resulting global key on the shared
 * encryption engine, and has the crypto manager encrypt the file into buffers. Finally it sends
 * each buffer, waits for flashing and reads the name again. Each chip call runs under its own
 * short timeout, while the caller's token is checked only between steps and in the delays that
 * take it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Security;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Common.Helpers;
using TorlaNor.Bluetooth.Abstractions.Api;
using Microsoft.Extensions.Logging;

namespace TorlaNor.Bluetooth
{
    /// <summary>
    /// Each upload writes the global key, the IVs and the raw file into the injected encryption
    /// engine and crypto manager, so these instances hold the settings of the most recent upload.
    /// </summary>
    public class CarConfigUploader : ICarConfigUploader
    {
        public CarConfigUploader(IKeyManager keyManager, IConfigFileCryptoManager configFileCryptoManager, ITorlaNorEncryptionEngine torlaNorEncryptionEngine, ILogger logger)
        {
            _keyManager = keyManager;
            _configFileCryptoManager = configFileCryptoManager;
            _torlaNorEncryptionEngine = torlaNorEncryptionEngine;
            _logger = logger;
        }

        private IKeyManager _keyManager;
        private IConfigFileCryptoManager _configFileCryptoManager;
        private ITorlaNorEncryptionEngine _torlaNorEncryptionEngine;
        private ILogger _logger;

        /// <summary>
        /// Uploads the encrypted car configuration to the chip and verifies the resulting config name
        /// </summary>
        /// <param name="configurableTorlaNorModuleProxy"></param>
        /// <param name="configFileContent"></param>
        /// <param name="verificationConfigName"></param>
        /// <param name="uploadProgress"></param>
        /// <param name="ignoreDevice"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<CarConfigUploadStatus> UploadCarConfiguration(ICommonChipApi configurableTorlaNorModuleProxy,
            string configFileContent, string verificationConfigName, IProgress<double> uploadProgress,
            bool ignoreDevice = false,
            CancellationToken cancellationToken = default)
        {
            _logger?.LogInformation("**********************     Upload started. **********************");

            _logger?.LogInformation($"Trying to get config name from device...");
            
            // Makes up to three tries, each with a 3-second timeout; null means none of them
            // produced a name.
            var deviceConfigName = await GetConfigNameWithRetry(configurableTorlaNorModuleProxy, 3);
            _logger?.LogInformation($"DeviceConfigName={deviceConfigName ?? "N/A"}, verificationConfigName={verificationConfigName}; config will start uploading.");
            
            // With ignoreDevice set, a chip that gave no name ends the upload without sending
            // anything. Without that flag, the upload goes on as it would for a mismatched name.
            if(deviceConfigName == null && ignoreDevice)
            {
                _logger?.LogInformation("deviceConfigName == null and ignoreDevice is true, returning from car config upload with status CarConfigUploadStatus.IgnoreConfigNameFromDevice.");
                return CarConfigUploadStatus.IgnoreConfigNameFromDevice;
            }
            // Names are compared ignoring case under the current culture, so "ABC1" on the device
            // matches "abc1".
            if (deviceConfigName != null && string.Equals(deviceConfigName, verificationConfigName, StringComparison.CurrentCultureIgnoreCase))
            {
                _logger?.LogInformation($"deviceConfigName={deviceConfigName} and verificationConfigName={verificationConfigName} in-sync; returning from car config upload.");
                return CarConfigUploadStatus.InSync;
            }

            // delay for future communications properly
            await Task.Delay(2000);

            // The 2-second wait above takes no token, so a cancellation during it is only seen
            // here.
            cancellationToken.ThrowIfCancellationRequested();
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(TimeSpan.FromMilliseconds(3000));
                // This call gets only the 3-second token, not the caller's. A refusal ends the
                // upload as NotInSync before any key is sent.
                var inConfigMode = await configurableTorlaNorModuleProxy.SetConfigModeAsync(cts.Token); 
                if(!inConfigMode)
                {
                    _logger?.LogDebug("inConfigMode is false, returning from UploadCarConfiguration with false");
                    return CarConfigUploadStatus.NotInSync;
                }
            }
            cancellationToken.ThrowIfCancellationRequested();
            using (var cts = new CancellationTokenSource())
            {
                // The Diffie-Hellman send returns nothing to check; only its 3-second timeout
                // bounds it.
                cts.CancelAfter(TimeSpan.FromMilliseconds(3000));
                // 3. Send Diffie-Hellman vector
                await configurableTorlaNorModuleProxy.SendInitialDiffieHellmanAsync(cts.Token);
            }

            cancellationToken.ThrowIfCancellationRequested();
            _logger?.LogInformation($"Waiting 1 sec after DiffieHellman vector sent...");
            
            // delay for future communications properly
            await Task.Delay(3000, cancellationToken);

            // 4. request master key
            byte[] clientKey = _keyManager.GetKey(out var randomPrimeNumber, out var pow);
            _logger?.LogInformation($"client key generated, len: {clientKey?.Length}");
            
            byte[] moduleKey;
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(TimeSpan.FromMilliseconds(5000));
                // The module gets 5 seconds to answer with its key, and the prime and exponent
                // from GetKey are kept for ParseKey.
                moduleKey = await configurableTorlaNorModuleProxy.GetGlobalKeyAsync(clientKey, cts.Token);
            }
            cancellationToken.ThrowIfCancellationRequested();

            // A 16-byte key or a null key passes this check; any other length, such as 32 bytes,
            // ends the upload as NotInSync.
            if(moduleKey != null && moduleKey.Length != 16) 
            {
                _logger?.LogInformation("Wrong module key length returned, " +
                                        $"len: {moduleKey.Length}" +
                                        ", returning");
                return CarConfigUploadStatus.NotInSync;
            }
            
            _logger?.LogInformation($"device key (moduleKey) received, len: {moduleKey?.Length}");

            // 5. generate global key
            var globalKey = _keyManager.ParseKey(moduleKey, pow, randomPrimeNumber);

            // One 16-byte array is given as both the decryption and the encryption IV. These
            // settings come before Process, which receives the engine they were written to.
            var iv = new byte[16];
            _logger?.LogInformation("globalKey key generated.");

            _torlaNorEncryptionEngine.TorlaNorAes.GlobalKey = globalKey;
            _torlaNorEncryptionEngine.TorlaNorAes.DecryptionIv = iv;
            _torlaNorEncryptionEngine.TorlaNorAes.EncryptionIv = iv;

            _configFileCryptoManager.RawConfigFile = configFileContent;
            _configFileCryptoManager.Process(_torlaNorEncryptionEngine);

            // counter starts at 1 so each progress report, made before its send, counts that
            // buffer. With 4 buffers the reports are 0.25, 0.5, 0.75 and 1.0, and the last comes
            // before the final send completes.
            double counter = 1;
            foreach (var cryptedBuffer in _configFileCryptoManager.CryptedBuffer)
            {
                uploadProgress.Report(counter/(_configFileCryptoManager.CryptedBuffer.Count));
                int sendResult = await configurableTorlaNorModuleProxy.SendRawBytesAsync(cryptedBuffer, cancellationToken);
                // Any result other than 0 counts as a failed send and stops the upload; buffers
                // already sent stay sent.
                if (sendResult != 0)
                {
                    _logger?.LogInformation($"Failed sending package: {ByteHelpers.ToHexString(cryptedBuffer)}, at iteration NO: {counter}");
                    return CarConfigUploadStatus.NotInSync;
                }
                counter++;
                // Pauses 100 ms between buffers; both the pause and the check after it honor the
                // caller's token.
                await Task.Delay(100, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
            }

            _logger?.LogInformation($"Finish sending packages (no of packages send: {counter-1}), awaiting 10 sec to flash device...");
            // The 10-second wait for flashing takes the caller's token, so cancelling during it
            // throws.
            await Task.Delay(10000, cancellationToken);
          
            _logger?.LogInformation($"Requesting config name from device...");  
            
            string configNameAfterUpload;
            using (var cts = new CancellationTokenSource())
            {
                cts.CancelAfter(TimeSpan.FromMilliseconds(5000));
                // GetConfigNameAsync turns a failing call into an empty string, so an empty name
                // means no answer.
                configNameAfterUpload = await GetConfigNameAsync(configurableTorlaNorModuleProxy, cts.Token);
            }
            
            // Only one more try follows, with its own 5-second timeout.
            if (string.IsNullOrEmpty(configNameAfterUpload))
            {
                _logger?.LogInformation($"First time config request failed, tying again...");
                using (var cts = new CancellationTokenSource())
                {
                    cts.CancelAfter(TimeSpan.FromMilliseconds(5000));
                    configNameAfterUpload = await GetConfigNameAsync(configurableTorlaNorModuleProxy, cts.Token);
                }
            }
            
            _logger?.LogWarning($"Config name after upload: {configNameAfterUpload}, name of uploading/verification config: {verificationConfigName} ");
            
            // The result rests only on the name read back. A second empty answer compares unequal
            // to any non-empty verification name and gives NotInSync.
            return string.Equals(configNameAfterUpload, verificationConfigName, StringComparison.CurrentCultureIgnoreCase) ? CarConfigUploadStatus.InSync : CarConfigUploadStatus.NotInSync;
        }

        /// <summary>
        /// Returns the first non-empty name. After each empty try it waits 500 ms, including after
        /// the last one, so three failed tries add 1.5 seconds beyond the calls themselves.
        /// </summary>
        private async Task<string> GetConfigNameWithRetry(ICommonChipApi configurableTorlaNorModuleProxy, int noOfRetries = 3)
        {
            for (int i = 1; i <= noOfRetries; i++)
            {
                _logger?.LogInformation($"executing GetConfigNameWithRetry with iteration {i}...");
                using (var cts = new CancellationTokenSource())
                {
                    cts.CancelAfter(TimeSpan.FromMilliseconds(3000));
                    var deviceConfigName = await GetConfigNameAsync(configurableTorlaNorModuleProxy, cts.Token);
                    if (!string.IsNullOrEmpty(deviceConfigName))
                    {
                        _logger?.LogInformation($"deviceConfigName requested in iteration {i}...");
                        return deviceConfigName;
                    }
                }

                // await some delay before trying again
                await Task.Delay(500);
            }
            // null, not an empty string, marks that every try failed; UploadCarConfiguration tests
            // for null.
            return null;
        }

        /// <summary>
        /// Catches any exception from the proxy, including one caused by a timed-out token, logs it
        /// and returns an empty string instead.
        /// </summary>
        private async Task<string> GetConfigNameAsync(ICommonChipApi configurableTorlaNorModuleProxy, CancellationToken cancellationToken = default)
        {
            try
            {
                var configNameAfterUpload = await configurableTorlaNorModuleProxy.GetConfigNameAsync(cancellationToken);
                return configNameAfterUpload;
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Exception in GetConfigNameAsync");
            }
            return string.Empty;
        }
    }
}

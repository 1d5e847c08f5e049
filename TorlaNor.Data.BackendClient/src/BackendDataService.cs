/*
 * Fetches car and software data from the backend over HTTP and turns the encrypted XML replies
 * into CarData and CarSoftwareData objects. Each fetch builds a GET URL from the configured root
 * URL, user ID, app key and the security service's public key. It then reads a reply whose
 * EncodedXml element holds ciphertext, decrypts that with the security service, strips unwanted
 * characters and passes the text to XmlSerializer, which calls the type's own ReadXml. Every
 * public method catches its own exceptions, reports them to App Center Crashes and the logger, and
 * returns null or false instead of throwing. CanDistributorSellComboTuningXlrAsync builds on
 * GetCarDataAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.Configuration;

namespace TorlaNor.Data.BackendClient
{
    public class BackendDataService : IBackendDataService
    {
        private const string EncodedXmlNodeName = "EncodedXml";
        private const string DefaultLocaleName = "en_GB";

        #region Private Members
        private readonly IBackendSecurityService _backendSecurityService;        
        private readonly IConfigurationService _configService;
        private readonly ILocalizationService _localizationService;
        private readonly ILogger _logger;
        private readonly string _userId;
        private readonly string _appKey;
        #endregion

        #region Constructor
        public BackendDataService(IConfigurationService configService
            , IBackendSecurityService backendSecurityService
            , ILocalizationService localizationService
            , ILogger logger)
        {
            _backendSecurityService = backendSecurityService;
            _localizationService = localizationService;
            _configService = configService;
            _logger = logger;

            // The user ID and app key are read once here and reused for every request, so this
            // instance does not see later configuration changes.
            _userId = _configService.TorlaNorBackendUserId;
            _appKey = _configService.TorlaNorBackendAppKey;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns null when the request fails or when any later step throws: parsing the envelope,
        /// decryption or deserialization. Callers cannot tell these cases apart.
        /// </summary>
        public async Task<ICarData?> GetCarDataAsync(string? serialNumber, CancellationToken cancellationToken = default)
        {
            // Declared outside the try so the catch block can attach whatever was decrypted so far
            // to the crash report and the log entry.
            string? decryptedContent = null;
            string? cleanedContent = null;

            try
            {
                var publicKeyInHex = _backendSecurityService.PublicKeyInHex;
                var currentLocaleWithDash = _localizationService.GetCurrentCultureInfo().Name;
                // The backend path uses underscores, so culture de-DE becomes de_DE. An empty
                // name, as for the invariant culture, falls back to en_GB.
                var currentLocaleWithUnderscore = string.IsNullOrEmpty(currentLocaleWithDash)
                    ? DefaultLocaleName
                    : currentLocaleWithDash.Replace("-", "_");
                // Values go into the path segments as they are, without escaping. A null serial
                // number leaves the SerNum segment empty.
                var uri = new Uri($"{_configService.TorlaNorBackendRootUrl}/getcardata/ver/2"
                    + $"/SerNum/{serialNumber}/Locale/{currentLocaleWithUnderscore}/UserID/{_userId}/AppKey/{_appKey}/PubKey/{publicKeyInHex}");

                var xmlContent = "";
                using (var httpClient = new HttpClient())
                {
                    // A non-success status is turned into an exception, so it takes the same
                    // reporting path in the catch block as parse errors.
                    var responseMessage = await httpClient.GetAsync(uri);
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        xmlContent = await responseMessage.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        throw new Exception(HttpHelpers.ToStringInfo(responseMessage,
                            $"Call from {nameof(GetCarDataAsync)}; " +
                            $"SN: {serialNumber ?? "n/a"}."));
                    }
                }

                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xmlContent);
                var nodes = xmlDocument.GetElementsByTagName(EncodedXmlNodeName);
                if (nodes != null)
                {
                    // Only the first EncodedXml element is used. An envelope without one throws
                    // here and ends in the catch with a null result.
                    var encodedXml = nodes[0].InnerText;
                    decryptedContent = _backendSecurityService.Decrypt(encodedXml);

                    // quick and dirty: remove all non-ASCII characters, to avoid deserialization errors in this version.
                    // may NOT remove this before _backendSecurityService.Decrypt() is called!
                    cleanedContent = Regex.Replace(decryptedContent, @"[^\r\n -~\t]", string.Empty);
                    // The regex keeps CR, LF, tab and the printable characters from space to tilde
                    // and drops every other character, including other control characters. The
                    // remaining text is then re-encoded as UTF-8 bytes for the serializer.
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(cleanedContent)))
                    {
                        // Deserialize hands the reader to CarData.ReadXml, which builds the object
                        // by hand rather than through attribute mapping.
                        var serializer = new XmlSerializer(typeof(CarData));
                        return (CarData)serializer.Deserialize(stream);
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                // Both the decrypted and the cleaned text go into the report, so the two can be
                // compared when deserialization fails. n/a marks a step that was not reached.
                var extraData = new Dictionary<string, string>()
                    {{"SN", serialNumber ?? "n/a"}, {"decryptedContent", decryptedContent ?? "n/a"}, {"cleanedContent", cleanedContent ?? "n/a"}};
                Crashes.TrackError(ex, extraData);
                _logger?.LogError(ex, $"Error executing GetCarDataAsync, data: {JsonSerializer.Serialize(extraData)}");
            }
            return null;
        }

        /// <summary>
        /// Follows the same request, decrypt and clean sequence as GetCarDataAsync, but against the
        /// software endpoint and with the car ID in the path. It also decodes the config file
        /// content from Base64.
        /// </summary>
        public async Task<ICarSoftwareData?> GetCarSoftwareDataAsync(string? serialNumber, string? carId, CancellationToken cancellationToken = default)
        {
            try
            {
                var publicKeyInHex = _backendSecurityService.PublicKeyInHex;
                var uri = new Uri($"{_configService.TorlaNorBackendRootUrl}/getsoftwaredata/ver/2"
                    + $"/SerNum/{serialNumber}/CarID/{carId}/UserID/{_userId}/AppKey/{_appKey}/PubKey/{publicKeyInHex}");

                var xmlContent = "";
                using (var httpClient = new HttpClient())
                {
                    var responseMessage = await httpClient.GetAsync(uri);
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        xmlContent = await responseMessage.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        throw new Exception(HttpHelpers.ToStringInfo(responseMessage,
                            $"Call from {nameof(GetCarSoftwareDataAsync)}; " +
                            $"SN: {serialNumber ?? "n/a"}, carId: {carId ?? "n/a"};"));
                    }
                }

                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xmlContent);
                var nodes = xmlDocument.GetElementsByTagName(EncodedXmlNodeName);
                if (nodes != null)
                {
                    var encodedXml = nodes[0].InnerText;
                    var decryptedContent = _backendSecurityService.Decrypt(encodedXml);

                    // quick and dirty: remove all non-ASCII characters, to avoid deserialization errors in this version.
                    // may NOT remove this before _backendSecurityService.Decrypt() is called!
                    decryptedContent = Regex.Replace(decryptedContent, @"[^\r\n -~\t]", string.Empty);

                    CarSoftwareData? carSoftwareData;
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(decryptedContent)))
                    {
                        var serializer = new XmlSerializer(typeof(CarSoftwareData));
                        carSoftwareData = (CarSoftwareData)serializer.Deserialize(stream);
                    }

                    // CarSoftwareData.ReadXml always assigns Software, so the null-forgiving
                    // operator holds after deserialization. The content arrives Base64-encoded, so
                    // aGk= decodes to the UTF-8 text hi. Invalid Base64 throws FormatException and
                    // ends in the catch, which returns null.
                    var base64EncodedBytes = System.Convert.FromBase64String(carSoftwareData.Software!.ConfigFileContent);
                    carSoftwareData.Software.ConfigFileContent = Encoding.UTF8.GetString(base64EncodedBytes);
                    return carSoftwareData;
                }

                return null;
            }
            catch (Exception ex)
            {
                // Unlike GetCarDataAsync, this reports only the identifiers and not the decrypted
                // text.
                var extraData = new Dictionary<string, string>()
                    {{"SN", serialNumber ?? "n/a"}, {"CarId", carId ?? "n/a"}};
                Crashes.TrackError(ex, extraData);
                _logger?.LogError(ex, $"Error executing GetCarSoftwareDataAsync, data: {JsonSerializer.Serialize(extraData)}");
            }

            return null;
        }

        /// <summary>
        /// GetCarDataAsync already catches its own errors and returns null, so a failed lookup
        /// yields false through the null-conditional chain. The catch here covers only what could
        /// be thrown outside that call.
        /// </summary>
        public async Task<bool> CanDistributorSellComboTuningXlrAsync(string serialNumber, CancellationToken cancellationToken = default)
        {
            try
            {
                var carData = await GetCarDataAsync(serialNumber!, cancellationToken);

                return carData?.DistributorInfo?.ComboTuningXlr ?? false;
            }
            catch (Exception ex)
            {
                var extraData = new Dictionary<string, string>() { { "SN", serialNumber ?? "n/a" } };
                Crashes.TrackError(ex, extraData);
                _logger?.LogError(ex, $"Error executing CanDistributorSellComboTuningXlrAsync, data: {JsonSerializer.Serialize(extraData)}");
            }
            return false;
        }

        #endregion
    }
}

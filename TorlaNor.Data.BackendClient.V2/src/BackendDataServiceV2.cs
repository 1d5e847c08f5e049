/*
 * Calls the backend V2 API over HTTP. Each request builds its own HttpClient, posts JSON to a path
 * under the configured root URL and reads a typed JSON reply. GetApiTokenAsync trades a serial
 * number for a token. The overloads that take only a serial number fetch that token first and then
 * call their token-taking counterpart. Several replies may carry a follow-up token in an
 * "Api-Token" header, which is returned next to the result. Every public method catches all
 * exceptions, cancellation included, reports them to AppCenter Crashes and the logger, and returns
 * null or false instead of throwing.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Data;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.BackendClientV2.Models;
using TorlaNor.Data.Abstractions.Configuration;

namespace TorlaNor.Data.BackendClient.V2;

public class BackendDataServiceV2 : IBackendDataServiceV2
{
    /// <summary>
    /// Only TorlaNorBackendRootV2Url is read from it, once per request, to build each endpoint URI.
    /// </summary>
    private readonly IConfigurationService m_config;
    /// <summary>
    /// Every call on it is null-conditional, so a null logger only skips logging; Crashes still
    /// records the error.
    /// </summary>
    private readonly ILogger m_logger;

    public BackendDataServiceV2(IConfigurationService configService, ILogger logger)
    {
        m_config = configService;
        m_logger = logger;
    }

    public async Task<ApiToken?> GetApiTokenAsync(string serialNumber, CancellationToken cancellationToken = default)
    {
        try
        {
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/api/external/api_token");
            // No Authorization header is set, because this request is the one that obtains the
            // bearer token the other calls need.
            using var httpClient   = new HttpClient();
            var httpResponse = await httpClient.PostAsJsonAsync(uri, new { serialNumber }, cancellationToken);
            // A non-success status throws here, and the catch turns it into a null result.
            httpResponse.EnsureSuccessStatusCode();

            var apiToken = await httpResponse.Content.ReadFromJsonAsync<ApiToken>(cancellationToken);
            return apiToken;
        }
        catch (Exception ex)
        {
            // A null serial number is recorded as "n/a", so the dictionary never holds a null
            // value.
            var data = new Dictionary<string, string>()
            {
                { "SN", serialNumber ?? "n/a" }
            };
            Crashes.TrackError(ex, data);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetApiTokenAsync)}, data: {JsonSerializer.Serialize(data)}");
        }
        return null;
    }

    public async Task<Tuple<CarData?, string>?> GetCarDataAsync(string serialNumber, string apiToken, CancellationToken cancellationToken = default)
    {
        try
        {
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/softwareInstallation/carData");
            using var httpClient = new HttpClient();
            // Accept is cleared before application/json is added, so the request asks for JSON
            // only.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var httpResponse = await httpClient.PostAsJsonAsync(uri, new { serialNumber }, cancellationToken);
            httpResponse.EnsureSuccessStatusCode();

            var carData = await httpResponse.Content.ReadFromJsonAsync<CarData>(cancellationToken);
            // Only the first value of the Api-Token header is used, and "" stands for its absence.
            // Callers can pass this token to the next token-taking call.
            var nextApiToken = httpResponse.Headers.Contains("Api-Token") ? httpResponse.Headers.GetValues("Api-Token").First() : "";

            return new Tuple<CarData?, string>(carData, nextApiToken);
        }
        catch (Exception ex)
        {
            var data = new Dictionary<string, string>()
            {
                { "SN", serialNumber ?? "n/a" }
            };
            Crashes.TrackError(ex, data);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetCarDataAsync)}, data: {JsonSerializer.Serialize(data)}");
        }
        return null;
    }

    public async Task<Tuple<CarData?, string>?> GetCarDataAsync(string serialNumber, CancellationToken cancellationToken = default)
    {
        try
        {
            // If the token request fails it returns null, and reading Token then throws into this
            // method's catch, so the result is null and the error is logged here as well.
            var apiToken = await GetApiTokenAsync(serialNumber, cancellationToken);
            var carData = await GetCarDataAsync(serialNumber, apiToken.Token, cancellationToken);
            return carData;
        }
        catch (Exception ex)
        {
            var data = new Dictionary<string, string>()
            {
                { "SN", serialNumber ?? "n/a" }
            };
            Crashes.TrackError(ex, data);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetCarDataAsync)}, data: {JsonSerializer.Serialize(data)}");
        }
        return null;
    }

    public async Task<ICarSoftwareData?> GetCarSoftwareDataAsync(string softwareFileName, string motorIdTorlaNor, string apiToken, CancellationToken cancellationToken = default)
    {
        try
        {
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/softwareInstallation/softwareFileContent");
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var httpResponse = await httpClient.PostAsJsonAsync(uri, new
            {
                motorIdTorlaNor,
                softwareFileName
            }, cancellationToken);

            httpResponse.EnsureSuccessStatusCode();
            var sfData = await httpResponse.Content.ReadFromJsonAsync<SoftwareFileData>(cancellationToken);
            // A reply without config content passes "" to the Base64 helper rather than null.
            var configFileContentText = ConvertHelpers.Base64ToString(sfData?.ConfigFileContent ?? "");
            return new CarSoftwareData()
            {
               Software = new SoftwareInfo() 
               { 
                   ConfigFileContent = configFileContentText,
                   ConfigFileName = Path.GetFileNameWithoutExtension(softwareFileName)
               }
            };
        }
        catch (Exception ex)
        {
            var data = new Dictionary<string, string>()
            {
                { "softwareFileName", softwareFileName ?? "n/a" },
                { "motorIdTorlaNor",  motorIdTorlaNor ?? "n/a" }
            };
            Crashes.TrackError(ex, data);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetCarSoftwareDataAsync)}, data: {JsonSerializer.Serialize(data)}");
        }
        return null;
    }

    public async Task<bool> SendSoftwareInstallationReportAsync(string serialNumber, ReportData reportData, CancellationToken cancellationToken = default)
    {
        try
        {
            var apiToken = await GetApiTokenAsync(serialNumber, cancellationToken);
            // This call has the same null-token behaviour as GetCarDataAsync, ending in false.
            return await SendSoftwareInstallationReportAsync(reportData, apiToken.Token, cancellationToken);
        }
        catch (Exception ex)
        {
            // Unlike the other methods, no serial number is attached to the error report here.
            Crashes.TrackError(ex);
            m_logger?.LogError(ex, @$"Error executing {nameof(SendSoftwareInstallationReportAsync)}");
        }
        return false;
    }

    public async Task<bool> SendSoftwareInstallationReportAsync(ReportData reportData, string apiToken, CancellationToken cancellationToken = default)
    {
        try
        {
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/softwareInstallation/report");
            using var httpClient = new HttpClient();
            // Accept is cleared but not set again, so the request sends no Accept header.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);

            // JsonSerializer.Serialize with default options keeps property names as declared,
            // whereas PostAsJsonAsync in the other calls uses web defaults with camelCase names.
            var content = new StringContent(JsonSerializer.Serialize(reportData), Encoding.UTF8, "application/json");
            var httpResponse = await httpClient.PostAsync(uri, content, cancellationToken);
            httpResponse.EnsureSuccessStatusCode();
            var reportResult = await httpResponse.Content.ReadFromJsonAsync<ReportResponse>(cancellationToken);

            // The result is true only when the reply parses and its Success is true; a null body
            // gives false.
            return reportResult?.Success ?? false;
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
            m_logger?.LogError(ex, @$"Error executing {nameof(SendSoftwareInstallationReportAsync)}");
        }
        return false;
    }

    public async Task<bool> CanDistributorSellComboTuningXlrAsync(string serialNumber, CancellationToken cancellationToken = default)
    {
        try
        {
            var apiToken = await GetApiTokenAsync(serialNumber, cancellationToken);
            var carData  = await GetCarDataAsync(serialNumber, apiToken.Token, cancellationToken);
            // A false result means the flag is off, the car data is missing, or any step failed,
            // and callers cannot tell these cases apart.
            return carData?.Item1?.Distributor?.ComboTuningXlr ?? false;
        }
        catch (Exception ex)
        {
            var data = new Dictionary<string, string>()
            {
                { "SN", serialNumber ?? "n/a" }
            };
            Crashes.TrackError(ex, data);
            m_logger?.LogError(ex, @$"Error executing {nameof(CanDistributorSellComboTuningXlrAsync)}, data: {JsonSerializer.Serialize(data)}");
        }
        return false;
    }

    public async Task<Tuple<int?, string>?> GetLatestObdCodesVersionAsync(string apiToken, string languageCode = "en", CancellationToken cancellationToken = default)
    {
        try
        {
            // This is the same endpoint and body as GetLatestObdCodesAsync, but only the version
            // is read from the reply.
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/OBDError/listAll");
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var httpResponse           = await httpClient.PostAsJsonAsync(uri, new { language = languageCode }, cancellationToken);
            httpResponse.EnsureSuccessStatusCode();

            var obdLanguageVersion      = await httpResponse.Content.ReadFromJsonAsync<ObdLanguageVersionResponse>(cancellationToken);
            var nextApiToken            = httpResponse.Headers.Contains("Api-Token") ? httpResponse.Headers.GetValues("Api-Token").First() : "";

            // When the backend reports failure, Item1 is null but the follow-up token is still
            // returned. A null body makes the Success read throw, which the catch turns into a
            // null result.
            return new Tuple<int?, string>(!obdLanguageVersion.Success ? null : obdLanguageVersion?.Version, nextApiToken);
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetLatestObdCodesVersionAsync)}");
        }
        return null;
    }

    public async Task<Tuple<ObdErrorList?, string>?> GetLatestObdCodesAsync(string apiToken, string languageCode = "en", CancellationToken cancellationToken = default)
    {
        try
        {
            var uri = new Uri($@"{m_config.TorlaNorBackendRootV2Url}/OBDError/listAll");
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            
            var httpResponse = await httpClient.PostAsJsonAsync(uri, new { language = languageCode }, cancellationToken);
            httpResponse.EnsureSuccessStatusCode();

            var obdErrorListResponse = await httpResponse.Content.ReadFromJsonAsync<ObdErrorListResponse>(cancellationToken);
            var nextApiToken         = httpResponse.Headers.Contains("Api-Token") ? httpResponse.Headers.GetValues("Api-Token").First() : "";

            // The response object itself is returned as the ObdErrorList, unless Success is false,
            // in which case null is returned with the token.
            return new Tuple<ObdErrorList?, string>(!obdErrorListResponse.Success ? null : obdErrorListResponse, nextApiToken);
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
            m_logger?.LogError(ex, @$"Error executing {nameof(GetLatestObdCodesAsync)}");
        }
        return null;
    }
}

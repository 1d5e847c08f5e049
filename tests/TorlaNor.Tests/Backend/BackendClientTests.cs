using System.Diagnostics;
using System.Globalization;
using Microsoft.Extensions.Logging.Abstractions;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.BackendClient;
using TorlaNor.Data.BackendClient.V2;

namespace TorlaNor.Tests.Backend;

/// <summary>Runs the backend stand-in (stubs/Backend) as its README command does, on a port Kestrel picks.</summary>
public sealed class BackendServer : IDisposable
{
    private readonly Process _process;
    public string Url { get; }

    public BackendServer()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "Backend.dll");
        // The host the app's settings (app.config) name for the backend.
        var host = new Uri(new TorlaNor.Data.Configuration.ConfigurationService(typeof(BackendServer).Assembly).TorlaNorBackendRootUrl).Host;
        // Port 0 lets Kestrel choose a free port, so the real URL is only known from the process
        // output. Without DOTNET_HOST_PATH, "dotnet" is looked up on the PATH.
        _process = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{dll}\" --urls http://{host}:0")
            { RedirectStandardOutput = true, UseShellExecute = false })!;
        string line;
        // Skips startup lines until the listening line. ReadLine gives null once the process
        // closes its output, which ends the loop.
        while ((line = _process.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on:")) { }
        Url = line?.Split("Now listening on:")[1].Trim() ?? throw new InvalidOperationException("backend stand-in did not start");
        // Keeps draining the redirected output in the background so the child never blocks writing
        // to a full pipe.
        _ = _process.StandardOutput.ReadToEndAsync();
    }

    public void Dispose()
    {
        // Kills the whole process tree, not only the dotnet host.
        _process.Kill(true);
        _process.Dispose();
    }
}

public class BackendClientTests : IClassFixture<BackendServer>
{
    private const string Gen1Serial = "6230000000001", Gen2Serial = "6280000000002";
    private readonly BackendDataService _v1;
    private readonly BackendDataServiceV2 _v2;

    public BackendClientTests(BackendServer server)
    {
        // Adds the /v1 and /v2 suffixes to the base URL, as AppStart.UseBackend does for the
        // running app.
        var config = new Config { TorlaNorBackendRootUrl = server.Url + "/v1", TorlaNorBackendRootV2Url = server.Url + "/v2", TorlaNorBackendUserId = "tuningpro", TorlaNorBackendAppKey = "local" };
        _v1 = new BackendDataService(config, new TorlaNor.Bootstrapper.Services.BackendSecurityService(), new Locale(), NullLogger.Instance);
        _v2 = new BackendDataServiceV2(config, NullLogger.Instance);
    }

    [Fact]
    public async Task CarDataAndDealerOpeningHoursForASerial()
    {
        var car = await _v1.GetCarDataAsync(Gen1Serial);

        Assert.Equal("4711", car.CarId);
        Assert.Equal("Golf VII", car.Model);
        Assert.Equal(false, car.IsGtin);
        Assert.Equal(1001, car.DistributorInfo.ResellerId);
        var week = car.DistributorInfo.OpeningTimes.Weekdays;
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, week[0].Days);
        // The second weekday entry holds the first opening span checked here.
        Assert.Equal(("09:00", "13:00"), (week[1].OpeningHours.Start, week[1].OpeningHours.End));
    }

    [Fact]
    public async Task LatestCarConfigForAGen1CarAndItsDownload()
    {
        var software = (await _v1.GetCarSoftwareDataAsync(Gen1Serial, "4711")).Software;

        Assert.Equal(("GTS_4711_V3", "3"), (software.ConfigFileName, software.ConfigFileVersion));
        Assert.StartsWith("0102030405060708090A0B0C0D0E0F10\n", software.ConfigFileContent);
        Assert.Null(await _v1.GetCarSoftwareDataAsync(Gen1Serial, "5822"));
    }

    [Fact]
    public async Task LatestCarConfigForAV2CarAsTheUpgradeFacadeFetchesIt()
    {
        // The v2 car lookup also returns a token, which the software request must reuse.
        var (carData, token) = await _v2.GetCarDataAsync(Gen2Serial);
        var car = carData.ToICarData();
        var software = (await _v2.GetCarSoftwareDataAsync(car.SoftwareFileName, car.MotorIdTorlaNor, token)).Software;

        Assert.Equal(3, car.ChipId);
        Assert.Equal("GTS_5822_V5", software.ConfigFileName);
        Assert.Equal("A1A2A3A4A5A6A7A8A9AAABACADAEAFB0\nB1B2B3B4B5B6B7B8", software.ConfigFileContent);
    }

    [Fact]
    public async Task LatestObdCodeTextsAsTheEngineCodesPageFetchesThem()
    {
        var token = await _v2.GetApiTokenAsync(Gen2Serial);
        // Each v2 call returns the token to pass to the next call.
        var (version, nextToken) = await _v2.GetLatestObdCodesVersionAsync(token.Token, "de");
        var (list, _) = await _v2.GetLatestObdCodesAsync(nextToken, "de");

        Assert.Equal(3, version);
        Assert.Equal("Luftmassenmesser Stromkreis Fehlfunktion", list.ObdErrors.Single(e => e.Id == "P0100").Description);
        // An unknown language gives a null list in the tuple.
        Assert.Null((await _v2.GetLatestObdCodesAsync(nextToken, "xx")).Item1);
    }

    [Fact]
    public async Task TokenRequestGivesATokenTheBackendAcceptsAndNoOther()
    {
        var token = await _v2.GetApiTokenAsync(Gen1Serial);

        Assert.Equal("4711", (await _v2.GetCarDataAsync(Gen1Serial, token.Token)).Item1.VehicleId);
        // A token changed by one character gives null, so the backend checks the token.
        Assert.Null(await _v2.GetCarDataAsync(Gen1Serial, token.Token + "x"));
    }

    [Fact]
    public async Task UnknownSerialEndsInTheClientsErrorResult()
    {
        Assert.Null(await _v1.GetCarDataAsync("6230000000999"));
        Assert.Null(await _v2.GetApiTokenAsync("6230000000999"));
        Assert.Null(await _v2.GetCarDataAsync("6230000000999"));
        Assert.False(await _v2.CanDistributorSellComboTuningXlrAsync("6230000000999"));
    }

    /// <summary>
    /// The constructor sets the URLs, user id and app key. The other members return fixed values.
    /// </summary>
    private class Config : IConfigurationService
    {
        public string AppCenterAndroidSecretKey => "";
        public string AppCenterIosSecretKey => "";
        public string TorlaNorBackendRootUrl { get; init; }
        public string TorlaNorBackendUserId { get; init; }
        public string TorlaNorBackendAppKey { get; init; }
        public string TorlaNorStlBackendRootUrl => "";
        public bool CanHaveXlr { get; set; }
        public string TorlaNorBackendRootV2Url { get; init; }
        public int OdbStatusServiceRefreshInMilliSeconds => 15000;
        public bool DisplayFullVersion => true;
    }

    private class Locale : ILocalizationService
    {
        /// <summary>
        /// Always reports the German culture, which matches the "de" texts the tests expect.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo() => new("de-DE");
        public void SetLocale(CultureInfo ci) { }
        public string LocalizationAssembly { get; set; }
    }
}

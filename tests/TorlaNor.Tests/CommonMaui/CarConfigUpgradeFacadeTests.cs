/*
 * Exercises the car-config upgrade flow against the BackendServer fixture. A facade is built from
 * Fake proxies around a real BackendDataService that points at the server's /v1 root, and the
 * module reports which config it holds. Each test reads the outcome from the returned status, the
 * recorded uploads, and the dialog and popup state. Dialog answers come from Pushed handlers that
 * dispatch DialogVm.Answer onto the main loop once a popup appears. All three tests end with an
 * empty popup stack.
 */
using System.Globalization;
using Microsoft.Extensions.Logging.Abstractions;
using Mopups.Services;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.CarConfigUpgrade;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bootstrapper.Services;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.BackendClient;
using TorlaNor.Tests.Backend;

namespace TorlaNor.Tests.CommonMaui;

/// <summary>
/// In the MauiMainLoop collection, which disables parallelization, so these tests never share the
/// one dispatcher with other tests at the same time.
/// </summary>
[Collection("MauiMainLoop")]
public class CarConfigUpgradeFacadeTests(BackendServer server) : IClassFixture<BackendServer>
{
    /// <summary>
    /// xUnit builds the class once per test, so each test gets a fresh popup stack, dialog view
    /// model and upload list; the facade's DialogService and the assertions share these instances.
    /// </summary>
    private readonly MopupService _popups = new();
    private readonly DialogVm _dialog = new();
    /// <summary>
    /// Filled by the uploader's Called hook: argument 1 becomes content and argument 2 becomes
    /// name, one entry per call.
    /// </summary>
    private readonly List<(string content, string name)> _uploads = new();

    /// <summary>A first-generation module of car 4711 (backend stand-in data) holding the given config; by default its upload succeeds.</summary>
    private CarConfigUpgradeFacade CreateFacade(string configOnModule, Func<object> upload = null)
    {
        // The profile's product reports this serial and car id; the Gen1 generation comes from the
        // validator fake below, not from the serial.
        var product = Fake<IRegisteredProduct>.With(new() { ["get_SerialNumber"] = () => "6230000000001", ["get_CarId"] = () => "4711" });
        var profile = Fake<ICarProfile>.With(new() { ["get_RegisteredTuningProduct"] = () => product });
        var module = Fake<ITuningChipBluetoothProxy>.With(new() { ["GetConfigNameAsync"] = () => Task.FromResult(configOnModule) });
        // Sends the facade's backend requests to the fixture's server under /v1 with these
        // credentials, so the offered config comes from the fixture.
        var config = Fake<IConfigurationService>.With(new() { ["get_TorlaNorBackendRootUrl"] = () => server.Url + "/v1", ["get_TorlaNorBackendUserId"] = () => "tuningpro", ["get_TorlaNorBackendAppKey"] = () => "local" });
        var backend = new BackendDataService(config, new BackendSecurityService(),
            Fake<ILocalizationService>.With(new() { ["GetCurrentCultureInfo"] = () => new CultureInfo("en-GB") }), NullLogger.Instance);
        // With no upload delegate the uploader answers Successful; a test can pass one that throws
        // instead, and the Called hook records the arguments of every call either way.
        var uploader = Fake<ICarConfigUploader>.With(new() { ["UploadCarConfiguration"] = upload ?? (() => Task.FromResult(CarConfigUploadStatus.Successful)) });
        ((Fake<ICarConfigUploader>)(object)uploader).Called = args => _uploads.Add(((string)args[1], (string)args[2]));
        return new CarConfigUpgradeFacade(
            Fake<IChipModuleManager>.With(new() { ["get_TuningBluetoothDevice"] = () => module }),
            Fake<ICarProfilesRepository>.With(new() { ["GetActiveCarProfileAsync"] = () => Task.FromResult(profile) }),
            backend, Fake<IBackendDataServiceV2>.With(new()), DialogVm.CreateDialogService(_dialog, _popups), uploader,
            Fake<ISerialNumberValidatorService>.With(new() { ["CheckDeviceGenerationFromSerialNumber"] = () => ModuleGenerationVersion.Gen1 }),
            NullLogger.Instance);
    }

    [Fact]
    public void NewerConfigFromTheBackendIsUploadedOnceTheUserAgrees() => MainLoop.Run(async () =>
    {
        _popups.Pushed += (_, e) =>
        {
            // Only GeneralPage, the question page, gets an answer. Dispatch posts the answer after
            // the push, once the facade waits in GetResponseAsync. An Answer given before then
            // finds no open question and is lost.
            if (e.Page is GeneralPage) Dispatcher.GetForCurrentThread()!.Dispatch(() => _dialog.Answer(true));
        };

        // The module holds V2, so the backend's V3 counts as newer and the user is asked to upload
        // it.
        var status = await CreateFacade("GTS_4711_V2").CarConfigUpgradeAsync();

        Assert.Equal(CarConfigUpgradeStatus.CarConfigSuccessfullyDownloaded, status);
        // Exactly one upload, so the facade did not retry or upload twice.
        var upload = Assert.Single(_uploads);
        Assert.Equal("GTS_4711_V3", upload.name);
        // The uploaded content begins with the data the fixture serves for this car, written as
        // hex.
        Assert.StartsWith("0102030405060708090A0B0C0D0E0F10", upload.content);
        Assert.Empty(_popups.PopupStack);
    });

    [Fact]
    public void UploadThatThrowsEndsInAnErrorMessage_NotTheUploadQuestionAgain() => MainLoop.Run(async () =>
    {
        var messages = new List<string>();
        _popups.Pushed += (_, e) =>
        {
            if (e.Page is not GeneralPage) return;
            // Records what each question says before answering yes.
            messages.Add(_dialog.Message);
            Dispatcher.GetForCurrentThread()!.Dispatch(() => _dialog.Answer(true));
        };

        // The upload fails with a TimeoutException instead of returning a status.
        var status = await CreateFacade("GTS_4711_V2", () => Task.FromException<CarConfigUploadStatus>(new TimeoutException())).CarConfigUpgradeAsync();

        Assert.Equal(CarConfigUpgradeStatus.CarConfigDownloadFailure, status);
        // Two GeneralPage dialogs appear: the upload question, then the message about the failure.
        Assert.Equal(2, messages.Count);
        // Different texts show that the second dialog is not the upload question asked again.
        Assert.NotEqual(messages[0], messages[1]);
        Assert.Empty(_popups.PopupStack);
    });

    [Fact]
    public void ModuleWithTheBackendsConfigIsLeftAsItIs() => MainLoop.Run(async () =>
    {
        // The module already holds V3, the config the backend offers.
        var status = await CreateFacade("GTS_4711_V3").CarConfigUpgradeAsync();

        Assert.Equal(CarConfigUpgradeStatus.NoUpdatesForYourCar, status);
        Assert.Empty(_uploads);
        // A null title shows that no dialog was ever filled in, let alone shown.
        Assert.Null(_dialog.Title);
        Assert.Empty(_popups.PopupStack);
    });
}

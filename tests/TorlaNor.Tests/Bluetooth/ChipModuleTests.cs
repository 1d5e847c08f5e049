/*
 * Exercises the chip module managers against a temporary car-profile store. The demo manager's
 * tuning and XLR devices accept drive-mode, chip and warm-up timer changes and read them back. A
 * config upload to the demo device ends not in sync. The real manager finds and connects to
 * nothing when no module is in range. SilentModule stands in for a connected BLE peripheral that
 * answers every GATT lookup with itself but never reports a value, and ModuleLinkTests uses it to
 * show that a command waiting for a response to such a module yields null.
 */
using Android.OS;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Maui.Dispatching;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using TorlaNor.Abstractions;
using TorlaNor.Bluetooth;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bluetooth.Managers;
using TorlaNor.Bluetooth.Devices;
using TorlaNor.Bootstrapper.Services;
using TorlaNor.Common.Security;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.Tests.Storage;

namespace TorlaNor.Tests.Bluetooth;

/// <summary>
/// Sharing the LocalStorage collection stops these tests from running at the same time as other
/// tests that use a storage folder, because xUnit runs the tests of one collection one at a time.
/// </summary>
[Collection("LocalStorage")]
public class ChipModuleTests
{
    [Fact]
    public async Task DemoMode_DriveModeOnOffFineTuneAndWarmupTimer()
    {
        using var folder = new StorageFolder();
        var storage = folder.CarProfiles();
        await storage.InitAsync();
        // Demo mode is switched on in the session before the manager initializes, and the later
        // profile lookup reads the demo active profile from the same store.
        folder.UserSession.IsInDemoMode = true;
        IDemoChipModuleManager demo = new DemoTorlaNorChipModuleManager(storage);
        await demo.InitAsync();
        var tuning = demo.TuningBluetoothDevice;

        // Read at once after InitAsync, the mode already holds the demo profile's sport mapping.
        var mode = await tuning.GetDriveModeAsync();
        var profile = await storage.GetDemoActiveCarProfileAsync();
        Assert.Equal(DriveMode.Sport, mode.DriveMode);
        Assert.Equal((int?)profile.RegisteredTuningProduct.SportMapping, mode.Mapping);

        // A mapping written in sport mode is read straight back. Disabling the chip then reports
        // eco, and the chip is enabled again before the timer checks.
        Assert.True(await tuning.SetDriveModeAsync(new DriveModeWithMapping { DriveMode = DriveMode.Sport, Mapping = 4 }));
        Assert.Equal(4, (await tuning.GetDriveModeAsync()).Mapping);
        Assert.True(await tuning.DisableChipAsync());
        Assert.Equal(DriveMode.Eco, (await tuning.GetDriveModeAsync()).DriveMode);
        Assert.True(await tuning.EnableChipAsync());

        // The timer value is both set and saved before it is read back as 120, and the timer type
        // for argument false is expected to be null on the demo device.
        Assert.True(await tuning.SetWarmUpTimerAsync(120) && await tuning.SaveWarmUpTimerAsync());
        Assert.Equal(120, await tuning.GetWarmUpTimerAsync());
        Assert.Null(await tuning.GetWarmupTimerTypeAsync(false));

        // The XLR device is checked on its own: race written to it is read back from it.
        Assert.True(await demo.XlrBluetoothDevice.SetDriveModeAsync(new DriveModeWithMapping { DriveMode = DriveMode.Race, Mapping = 3 }));
        Assert.Equal(DriveMode.Race, (await demo.XlrBluetoothDevice.GetDriveModeAsync()).DriveMode);
    }

    [Fact]
    public async Task DemoModule_TakesNoCarConfig_UploadEndsNotInSync()
    {
        using var folder = new StorageFolder();
        var demo = new DemoTorlaNorChipModuleManager(folder.CarProfiles());
        // The uploader is built from real key, file-crypto and encryption objects, so only the
        // target device is the demo one.
        ICarConfigUploader uploader = new CarConfigUploader(new KeyManager(), new ConfigFileCryptoManager(),
            new TorlaNorEncryptionEngine(new TorlaNorAes()), NullLogger.Instance);

        var status = await uploader.UploadCarConfiguration(demo.TuningBluetoothDevice, "config", "CFG-1", new Progress<double>());

        Assert.Equal(CarConfigUploadStatus.NotInSync, status);
    }

    [Fact]
    public async Task RealManager_ScanForTuningPro_FindsNoDeviceOnTheRadio()
    {
        // A MainLoopDispatcher is installed only when the current thread has none, so a dispatcher
        // set up elsewhere is kept.
        if (Dispatcher.GetForCurrentThread() is null)
            DispatcherProvider.SetCurrent(new MainLoopDispatcher());
        using var folder = new StorageFolder();
        IChipModuleManager chip = new TorlaNorChipModuleManager(folder.CarProfiles(), null, NullLogger.Instance, new BluetoothAddressResolveService());
        var names = new DeviceDiscoveryNameResolver { TuningDiscoveryNames = new List<string> { "tuning pro" } };

        // With no module advertising "tuning pro" in range, the scan returns an empty list and the
        // later connect attempt reports false.
        var found = await chip.StartScanningForTuningDevicesByDiscoveryNameAsync(names.TuningDiscoveryNames);

        Assert.Empty(found);
        Assert.False(await chip.ConnectToTuningDeviceAsync());
    }
}

/// <summary>A connected module that offers every GATT service and characteristic asked for, and never answers a write.</summary>
internal class SilentModule : IDevice, IService, ICharacteristic
{
    /// <summary>
    /// Handlers are discarded, so no characteristic update ever reaches a caller waiting for a
    /// reply.
    /// </summary>
    public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated { add { } remove { } }
    public Guid Id => Guid.Empty;
    public string Name => "silent";
    public object NativeDevice => null;
    public DeviceState State => DeviceState.Connected;
    public IReadOnlyList<AdvertisementRecord> AdvertisementRecords => [];
    public byte[] Value => null;
    /// <summary>
    /// Service and characteristic lookups return this same object for any id, so GATT discovery
    /// finds whatever it asks for; descriptor lists come back empty.
    /// </summary>
    public Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default) => Task.FromResult<IReadOnlyList<IService>>([this]);
    public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult<IService>(this);
    public Task<ICharacteristic> GetCharacteristicAsync(Guid id) => Task.FromResult<ICharacteristic>(this);
    /// <summary>
    /// Writes complete at once with 0 and nothing is ever sent back.
    /// </summary>
    public Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default) => Task.FromResult(0);
    public Task StartUpdatesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
    public Task StopUpdatesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
    public Task<IReadOnlyList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default) => Task.FromResult<IReadOnlyList<IDescriptor>>([]);
    public void Dispose() { }
}

/// <summary>
/// The MauiMainLoop collection keeps tests that run their bodies through MainLoop.Run from
/// overlapping.
/// </summary>
[Collection("MauiMainLoop")]
public class ModuleLinkTests
{
    [Fact]
    public void CommandSentWithoutATokenToASilentModule_EndsInNullAfterItsRetries() => MainLoop.Run(async () =>
    {
        var device = new RenesasBluetoothDevice(new SilentModule(), NullLogger.Instance);
        // Setting up the structure succeeds because SilentModule supplies every service and
        // characteristic the device asks for.
        Assert.True(await device.InitializeGattStructureAsync());

        // The write goes through, but no ValueUpdated event can arrive, so waiting for the
        // response ends with null.
        Assert.Null(await device.SendStringWithResponseAsync("getmap"));
    });
}

/*
 * Checks PeripheralsStatusMonitorService's first check: it reads the OBD dongle status and, while
 * the dongle is connected, the confirmed errors less the ignored codes. FirstCheckAsync starts
 * monitoring, waits for the first dongle event, gives the error event a short time to follow, and
 * then stops. Test fields set the dongle status and the error source before CreateMonitor captures
 * them in lambdas.
 */
using Microsoft.Extensions.Logging.Abstractions;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Bootstrapper.Services;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.Tests.CommonMaui;

[Collection("MauiMainLoop")]
public class PeripheralsStatusMonitorServiceTests
{
    /// <summary>
    /// Read through the lambda on each call, so a test can change it before creating the monitor.
    /// </summary>
    private PeripheralCommunicationStatus _dongle = PeripheralCommunicationStatus.Connected;
    /// <summary>
    /// Four codes with P0101 twice; P0300 is ignored below. Removing P0300 leaves P0101, P0420,
    /// P0101, and counting distinct codes gives the 2 that the first test expects.
    /// </summary>
    private Func<IEnumerable<string>> _confirmedErrors = () => ["P0101", "P0420", "P0101", "P0300"];

    private PeripheralsStatusMonitorService CreateMonitor()
    {
        var module = Fake<ITuningChipBluetoothProxy>.With(new()
        {
            ["GetObdPeripheralCommunicationStatusAsync"] = () => Task.FromResult(_dongle),
            ["GetObdConfirmedErrorsAsync"] = () => Task.FromResult(_confirmedErrors())
        });
        return new PeripheralsStatusMonitorService(
            Fake<IChipModuleManager>.With(new() { ["get_TuningBluetoothDevice"] = () => module }),
            Fake<IConfigurationService>.With(new() { ["get_OdbStatusServiceRefreshInMilliSeconds"] = () => 60000 }),
            Fake<ITorlaNorSettingsFacade>.With(new() { ["GetIgnoreObdCodeSettingAsync"] = () => Task.FromResult<IList<string>>(["P0300"]) }),
            NullLogger.Instance);
    }

    private static async Task<(bool? dongle, int? errors)> FirstCheckAsync(PeripheralsStatusMonitorService monitor)
    {
        var dongle = new TaskCompletionSource<bool>();
        var errors = new TaskCompletionSource<int?>();
        // TrySetResult keeps only the first value each event brings.
        monitor.OnObdDongleCommunicationStatusChanged += (_, e) => dongle.TrySetResult(e.IsConnected);
        monitor.OnNoOfOdbErrorsChanged += (_, e) => errors.TrySetResult(e.NoOfObdErrors);
        monitor.StartMonitoring();
        // Fails the test if no dongle status arrives within 5 s.
        var connected = await dongle.Task.WaitAsync(TimeSpan.FromSeconds(5));
        // The error count may follow the dongle event, so it gets 200 ms to arrive.
        await Task.Delay(200);
        monitor.StopMonitoring();
        // A null count means no error event came at all.
        return (connected, errors.Task.IsCompleted ? errors.Task.Result : null);
    }

    [Fact]
    public void CountsConfirmedErrorsLessIgnoredOnesWhileTheDongleIsConnected() => MainLoop.Run(async () =>
    {
        var monitor = CreateMonitor();

        Assert.Equal((true, 2), await FirstCheckAsync(monitor));
        // After StopMonitoring the count and connection status stay, and IsMonitoring is false.
        Assert.Equal((2, true, false), (monitor.NoOfErrors, monitor.OdbConnectionStatus, monitor.IsMonitoring));
    });

    [Fact]
    public void ErrorsAreNotReadWhileTheDongleIsAway() => MainLoop.Run(async () =>
    {
        _dongle = PeripheralCommunicationStatus.Disconnected;
        // Reading would throw, and a failed read reports 0, as the last test shows, so a null
        // count proves the errors were not read.
        _confirmedErrors = () => throw new InvalidOperationException("not to be read");

        Assert.Equal((false, null), await FirstCheckAsync(CreateMonitor()));
    });

    [Fact]
    public void AFailedReadCountsAsNoErrors() => MainLoop.Run(async () =>
    {
        // A timed-out read gives a count of 0 rather than an error.
        _confirmedErrors = () => throw new TimeoutException();

        Assert.Equal((true, 0), await FirstCheckAsync(CreateMonitor()));
    });
}

/*
 * Polls the tuning Bluetooth device on a timer for OBD dongle connectivity and confirmed fault
 * codes, and publishes the results through properties and events. StartMonitoring runs one check
 * at once and then starts the timer. Each tick stops the timer, runs a check, and restarts the
 * timer only while monitoring is still on, so slow checks do not pile up. Each check runs on the
 * main thread with a 1.5-second cancellation budget. It reads the connection status first and
 * counts fault codes only when the dongle is connected. Failures are logged and become false or
 * zero rather than reaching the caller.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Data.Abstractions.Data;
using System.Timers;

namespace TorlaNor.Bootstrapper.Services;

public class PeripheralsStatusMonitorService : IPeripheralsStatusMonitorService
{
    private readonly IChipModuleManager _chipModuleManager;
    private readonly IConfigurationService _configurationService;
    private readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;
    private readonly ILogger _logger;
    private readonly System.Timers.Timer _timer;
    private bool _isMonitoring;

    public event EventHandler<NoOfObdErrorsChangedEventArgs>? OnNoOfOdbErrorsChanged;
    public event EventHandler<PeripheralCommunicationStatusChangedEventArgs>? OnControllerCommunicationStatusChanged;
    public event EventHandler<PeripheralCommunicationStatusChangedEventArgs>? OnObdDongleCommunicationStatusChanged;

    public PeripheralsStatusMonitorService(IChipModuleManager chipModuleManager,
        IConfigurationService configurationService,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        ILogger logger)
    {
        _chipModuleManager = chipModuleManager;
        _configurationService = configurationService;
        _torlaNorSettingsFacade = torlaNorSettingsFacade;
        _logger = logger;
        // The interval comes from configuration. Elapsed fires on a thread-pool thread, so
        // ExecuteCheckAsync marshals each check onto the main thread.
        _timer = new System.Timers.Timer(_configurationService.OdbStatusServiceRefreshInMilliSeconds);
        _timer.Elapsed += TimerExecuted;
    }

    public int NoOfErrors { get; private set; }
    public bool OdbConnectionStatus { get; private set; }
    public bool ControllerConnectionStatus { get; private set; }
    public bool IsMonitoring => _isMonitoring;

    public async void StartMonitoring()
    {
        // The first check is awaited before the timer starts, so the properties hold fresh values
        // as soon as monitoring begins.
        await ExecuteCheckAsync();
        _timer.Start();
        _isMonitoring = true;
    }

    public void StopMonitoring()
    {
        // Stopping does not cancel a check that is already running. Because _isMonitoring is false
        // by the time that check finishes, TimerExecuted does not restart the timer.
        _timer.Stop();
        _isMonitoring = false;
    }

    private Task ExecuteCheckAsync()
    {
        return MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                _logger?.LogDebug("PeripheralsStatusMonitorService paused, processing...");

                // tasks should not take longer than 1,5 sec!
                using var cancellationTokenSource = new CancellationTokenSource();
                // One budget covers the whole check, both the connection read and the fault-code
                // read, because the same token is passed to both device calls.
                cancellationTokenSource.CancelAfter(1500);

                _logger?.LogDebug("Executing CheckForObdConnectionAsync");
                await CheckForObdConnectionAsync(cancellationTokenSource.Token);
                // If the connection read used up the 1.5 seconds, this throws into the outer
                // catch, which logs the error and skips the fault-code read.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                // Fault codes are only read while the dongle reports Connected, so NoOfErrors keeps its
                // last value while disconnected.
                if (OdbConnectionStatus == true)
                {
                    _logger?.LogDebug("Executing ExecuteCheckAsync");
                    await CheckForOdbErrorsAsync(cancellationTokenSource.Token);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "ExecuteCheckAsync failed.");
            }
        });
    }

    private async void TimerExecuted(object sender, ElapsedEventArgs e)
    {
        try
        {
            if (_timer.Enabled)
            {
                // Pausing keeps the timer from firing again while a slow check is still running.
                _timer.Stop();//avoid too large processing loop
            }

            await ExecuteCheckAsync();
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "TimerExecuted failed.");
        }
        finally
        {
            // The timer restarts only if StopMonitoring was not called during the check.
            if (_isMonitoring)
            {
                _timer.Start();
                _logger?.LogDebug("PeripheralsStatusMonitorService un-paused");
            }
        }
    }

    private async Task CheckForObdConnectionAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // With no tuning device the status counts as Disconnected and so becomes false rather than
            // throwing.
            PeripheralCommunicationStatus obdDongleStatus = await (_chipModuleManager.TuningBluetoothDevice?.GetObdPeripheralCommunicationStatusAsync(cancellationToken) ?? Task.FromResult(PeripheralCommunicationStatus.Disconnected));
            // Any status other than Connected gives false. The event is raised on every check, not
            // only when the value changes.
            this.OdbConnectionStatus = (obdDongleStatus == PeripheralCommunicationStatus.Connected);
            this.OnObdDongleCommunicationStatusChanged?.Invoke(this, new PeripheralCommunicationStatusChangedEventArgs(this.OdbConnectionStatus));
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "CheckForObdConnectionAsync failed.");
            this.OdbConnectionStatus = false;
            this.OnObdDongleCommunicationStatusChanged?.Invoke(this, new PeripheralCommunicationStatusChangedEventArgs(this.OdbConnectionStatus));
        }
    }

    private async Task CheckForOdbErrorsAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            IEnumerable<string>? errorsEnumerable = await (_chipModuleManager.TuningBluetoothDevice?.GetObdConfirmedErrorsAsync(cancellationToken));
            IEnumerable<string> errors = errorsEnumerable ?? new List<string>();
            IList<string> ignoredErrors = await _torlaNorSettingsFacade.GetIgnoreObdCodeSettingAsync();
            ignoredErrors = ignoredErrors ?? new List<string>();
            // Except is set-based, so it removes both ignored codes and duplicates. For example,
            // confirmed codes P0420, P0420 and P0171 with P0171 ignored count as 1.
            int calculatedErrors = errors.Except(ignoredErrors).Count();

            // The event fires only on a change. A count of 2 followed by 2 raises nothing, while 2
            // followed by 3 raises it once.
            bool errorCountChanged = calculatedErrors != this.NoOfErrors;
            if (errorCountChanged)
            {
                this.NoOfErrors = calculatedErrors;
                this.OnNoOfOdbErrorsChanged?.Invoke(this, new NoOfObdErrorsChangedEventArgs(this.NoOfErrors));
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "CheckForOdbErrorsAsync failed.");
            // On any failure the count resets to 0, and the event is raised even if the count was
            // already 0.
            this.NoOfErrors = 0;
            this.OnNoOfOdbErrorsChanged?.Invoke(this, new NoOfObdErrorsChangedEventArgs(this.NoOfErrors));
        }
    }
}

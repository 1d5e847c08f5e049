/*
 * Polls a caller-supplied async function on a repeating timer and publishes each result through
 * OnWarmUpTimerValueUpdated. Callers set WarmupTimerExecuteTaskAsync and TimerIntervalInSeconds,
 * then call StartAsync. Each tick stops the timer and runs the function on the main thread with a
 * 950 ms cancellation token. It then raises the event with the value, which is null if the
 * function throws, and restarts the timer only while IsStarted is true. The interval is therefore
 * counted from the end of each run, not from its start.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.ModuleManagement;
namespace TorlaNor.Common.Maui.Services;

public class WarmupTimerService : IWarmupTimerService
{
    private readonly ILogger _logger;
    private System.Timers.Timer _timer;

    public event EventHandler<WarmupTimerValueEventArgs> OnWarmUpTimerValueUpdated;

    public WarmupTimerService(ILogger logger)
    {
        _logger = logger;
        // Until TimerIntervalInSeconds is set, the timer keeps its default 100 ms interval.
        _timer = new System.Timers.Timer();
        _timer.Elapsed += TimerExecuted;
    }

    private async Task ExecuteTimerActionAsync()
    {
        try
        {
            _timer.Stop();
            _logger?.LogInformation($"Warmup timer paused, processing...");
            var data = await GetWarmupTimerValueInsideOneSecondAsync();
            _logger?.LogInformation($"Warmup timer action executed ok.");
            OnWarmUpTimerValueUpdated?.Invoke(this, new (data));
        }
        catch (Exception e)
        {
            _logger?.LogError(e, "Warmup timer action failed with error");
        }
        finally
        {
            // Checking IsStarted keeps a StopAsync made during the run from being undone by this
            // restart.
            if(IsStarted) _timer.Start();
            _logger?.LogInformation($"Warmup timer un-paused.");
        }
    }

    private async void TimerExecuted(object sender, System.Timers.ElapsedEventArgs e)
    {
        await ExecuteTimerActionAsync();
    }

    private Task<int?> GetWarmupTimerValueInsideOneSecondAsync()
    {
        return MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource();

                // The token is cancelled after 950 ms, which keeps each call inside one second
                // only if the supplied function observes it. A null WarmupTimerExecuteTaskAsync
                // throws here and the run yields null.
                cancellationTokenSource.CancelAfter(950);
            
                return await WarmupTimerExecuteTaskAsync.Invoke(cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Exception happen inside pulling wut data...");
            }

            return null;
        });
    }

    public bool IsStarted { get; private set; }

    public int TimerIntervalInSeconds
    {
        // Integer division truncates, so 1500 ms reads back as 1. Setting 0 or less makes the
        // timer throw ArgumentException, so the value must be at least 1.
        get => (int)(_timer.Interval / 1000);
        set
        {
            _timer.Interval = value * 1000;
        }
    }

    public Func<CancellationToken, Task<int?>> WarmupTimerExecuteTaskAsync { get; set; }

    public async Task StartAsync(bool initialInvoke = false)
    {
        _timer.Start();

        IsStarted = true;
        
        // With initialInvoke, the first value is fetched at once instead of after a full interval.
        // That run stops and then restarts the timer.
        if (initialInvoke) await ExecuteTimerActionAsync();
    }

    public Task StopAsync()
    {
        _timer.Stop();
        IsStarted = false;
        return Task.CompletedTask;
    }
}

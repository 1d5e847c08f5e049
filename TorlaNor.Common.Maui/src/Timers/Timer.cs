/*
 * A repeating timer on MAUI's Device.StartTimer that runs an async callback each interval, skips
 * it while paused, and ends the current run on Stop.
 */
namespace TorlaNor.Common.Maui.Timers;

public class Timer
{
    readonly TimeSpan _timespan;
    readonly Func<Task> _callback;
    CancellationTokenSource _cancellation;
    bool _pause;

    public Timer(TimeSpan timespan, Func<Task> callback)
    {
        _timespan = timespan;
        _callback = callback;
        _cancellation = new CancellationTokenSource();
    }

    public void Start()
    {
        // Each Start captures the token source current at that moment. Stop swaps in a fresh
        // source and cancels the old one, so the running loop returns false and ends, while a
        // later Start runs again.
        var cts = _cancellation;
        Device.StartTimer(_timespan,
            () =>
            {
                if (cts.IsCancellationRequested) return false;

                // The callback's task is not awaited, so calls can overlap when a callback runs
                // longer than the interval. Pausing skips the callbacks but keeps the ticks going.
                if (!_pause) _ = _callback.Invoke();
                return true;
            });
    }

    public void Stop()
    {
        var cts = Interlocked.Exchange(ref _cancellation, new CancellationTokenSource());
        cts.Cancel();
    }

    public void Pause() => _pause = true;

    public void UnPause() => _pause = false;

    public void Dispose()
    {
    }
}

/*
 * Runs an async callback at a fixed interval on Xamarin.Forms' Device.StartTimer, with pause and
 * cancel controls. Each Start begins a loop tied to the current CancellationTokenSource; Stop
 * swaps in a fresh source and cancels the old one, which ends that loop on its next tick.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Timers
{
public class Timer
{
    private readonly TimeSpan _timespan;
    private readonly Func<Task> _callback;
    private CancellationTokenSource _cancellation;
    private bool _pause;

    public Timer(TimeSpan timespan, Func<Task> callback)
    {
        _timespan = timespan;
        _callback = callback;
        _cancellation = new CancellationTokenSource();
    }

    public void Start()
    {
        // The loop keeps the source current at Start time, so a Start after Stop gets the new
        // source while the old loop still sees its own cancelled one.
        CancellationTokenSource cts = _cancellation; // safe copy
        Device.StartTimer(_timespan, () =>
        {
            if (cts.IsCancellationRequested)
            {
                // Returning false tells Device.StartTimer to stop repeating.
                return false;
            }

            if (!_pause)
            {
                // The callback is started without awaiting it, so a slow callback can overlap the
                // next tick unless it pauses the timer itself.
                _ = _callback.Invoke();
            }

			return true;
        });
    }

    public void Stop()
    {
        // Exchange puts in the new source before the old one is cancelled, so a later Start never
        // picks up a cancelled source.
        Interlocked.Exchange(ref _cancellation, new CancellationTokenSource()).Cancel();
    }

    public void Pause() => _pause = true;

    public void UnPause() => _pause = false;

    public void Dispose()
    { }
}
}

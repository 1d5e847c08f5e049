/*
 * Checks that WarmupTimerService calls its read delegate on each interval and raises
 * OnWarmUpTimerValueUpdated with the result until it is stopped, and that a failed read is
 * reported as no value.
 */
using Microsoft.Extensions.Logging.Abstractions;
using TorlaNor.Common.Maui.Services;

namespace TorlaNor.Tests.CommonMaui;

[Collection("MauiMainLoop")]
public class WarmupTimerServiceTests
{
    [Fact]
    public void CountdownIsReadEachIntervalAndReportedUntilStopped() => MainLoop.Run(async () =>
    {
        // Each read returns the current value and then decrements it, so the reads give 3, 2, 1.
        var remaining = 3;
        var timer = new WarmupTimerService(NullLogger.Instance)
        {
            TimerIntervalInSeconds = 1,
            WarmupTimerExecuteTaskAsync = _ => Task.FromResult<int?>(remaining--)
        };
        var reported = new List<int?>();
        var done = new TaskCompletionSource();
        timer.OnWarmUpTimerValueUpdated += (_, e) =>
        {
            reported.Add(e.WarmupTimerValue);
            if (reported.Count == 3) done.TrySetResult();
        };

        await timer.StartAsync(initialInvoke: true);
        // With initialInvoke the first read is reported before StartAsync returns.
        Assert.Equal(new int?[] { 3 }, reported);
        // The next two values come at the 1 s interval; the test gives them up to 10 s.
        await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await timer.StopAsync();

        Assert.Equal(new int?[] { 3, 2, 1 }, reported);
        // Stopping clears IsStarted.
        Assert.False(timer.IsStarted);
    });

    [Fact]
    public void FailedReadIsReportedAsNoValue() => MainLoop.Run(async () =>
    {
        var timer = new WarmupTimerService(NullLogger.Instance) { WarmupTimerExecuteTaskAsync = _ => throw new TimeoutException() };
        // Starts at -1, so a null proves an event arrived with no value.
        int? reported = -1;
        timer.OnWarmUpTimerValueUpdated += (_, e) => reported = e.WarmupTimerValue;

        await timer.StartAsync(initialInvoke: true);
        await timer.StopAsync();

        Assert.Null(reported);
    });
}

/*
 * Runs an async delegate on the UI thread and returns a task that ends when the delegate ends, or
 * faults with its exception.
 */
namespace TorlaNor.Common.Maui.Helpers;

public static class MainThreadHelpers
{
    public static Task BeginInvokeOnMainThreadAsync(Func<Task> task)
    {
        var tcs = new TaskCompletionSource<bool>();

        // BeginInvokeOnMainThread returns at once, so the TaskCompletionSource is what lets
        // callers await the delegate itself.
        Device.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                await task();
                tcs.SetResult(true);
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
        });

        return tcs.Task;
    }
}

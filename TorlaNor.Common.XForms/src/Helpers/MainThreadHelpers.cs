/*
 * Queues an async action on the UI thread and hands the caller a Task that completes when that
 * action has finished.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace TorlaNor.Common.XForms.Helpers
{
    public static class MainThreadHelpers
    {
        public static Task BeginInvokeOnMainThreadAsync(Func<Task> action)
        {
            var tcs = new TaskCompletionSource<bool>();
            // BeginInvokeOnMainThread returns at once, so the TaskCompletionSource is what lets
            // callers await the queued work and see its exception.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await action();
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
}

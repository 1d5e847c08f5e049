using Android.OS;

namespace TorlaNor.Tests.CommonMaui;

/// <summary>
/// MAUI's dispatcher and Essentials, as the Android stand-in installs them once for these tests;
/// Run drives a test body on its main loop.
/// </summary>
[CollectionDefinition("MauiMainLoop", DisableParallelization = true)]
public class MainLoop
{
    private static readonly Lazy<MainLoopDispatcher> Loop = new(() =>
        AndroidSystem.Install(Directory.CreateTempSubdirectory("maui-tests").FullName, typeof(MainLoop).Assembly));

    /// <summary>
    /// Runs the loop a while, so that what a previous test's app left running on it (a page's
    /// processing that closes every popup when it ends) finishes before the next app starts.
    /// </summary>
    public static void Settle() => Loop.Value.RunUntil(() => false, TimeSpan.FromSeconds(2));

    public static void Run(Func<Task> body)
    {
        var loop = Loop.Value;
        Task task = null;
        loop.Dispatch(() => task = body());
        Assert.True(loop.RunUntil(() => task?.IsCompleted == true, TimeSpan.FromSeconds(20)), "timed out");
        task.GetAwaiter().GetResult();
    }
}

// Stand-in for Android as the TuningPro app's host: it starts the app as the phone does and no more.
// Installs the main loop and the Essentials services, creates MainApplication (which calls
// CreateMauiApp), creates the launcher activity (its window: App.OnStart runs), resumes it, runs
// the main loop and prints the route and title of each page the shell navigates to. Ctrl+C or the
// end of input pauses and stops the activity and ends the program. As Android gives each app its own
// data folder, the local application data folder (XDG_DATA_HOME) is the app's files folder.
// Usage: dotnet run --project stubs/Host [app data folder]
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using TorlaNor.TuningPro;

string dataFolder = args.Length > 0
    ? args[0]
    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorlaNor.TuningPro");
MainLoopDispatcher mainLoop = AndroidSystem.Install(dataFolder, typeof(MainApplication).Assembly);
Environment.SetEnvironmentVariable("XDG_DATA_HOME", FileSystem.AppDataDirectory);

var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
application.OnCreate();

var activity = new MainActivity();
activity.PerformCreate(null);
if ((activity.GetWindow() as Window)?.Page is Shell shell)
{
    void Print() => Console.WriteLine($"page {shell.CurrentState?.Location} \"{shell.CurrentPage?.Title}\"");
    shell.Navigated += (_, _) => Print();
    Print();
}
activity.PerformPostCreate(null);
activity.PerformResume();

using var stop = new CancellationTokenSource();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stop.Cancel();
};
new Thread(() =>
{
    while (Console.In.ReadLine() != null)
    {
    }
    stop.Cancel();
}) { IsBackground = true }.Start();
mainLoop.Run(stop.Token);

activity.PerformPause();
activity.PerformStop();

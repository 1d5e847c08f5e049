// Stand-ins for the Essentials platform services an Android phone provides (Microsoft.Maui.Essentials'
// Android implementations): they use this machine's folders, report the network as always on,
// and record and print what would leave the app (opened links, mails, calls, the flashlight).
// AndroidSystem.Install puts them in place through Essentials' own SetDefault/SetCurrent hooks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Android.OS
{
    /// <summary>Keeps what a stand-in was asked to do, and prints it.</summary>
    public abstract class RecordingStandIn
    {
        public List<string> Requests { get; } = new();

        protected void Record(string request)
        {
            lock (Requests)
            {
                Requests.Add(request);
            }
            Console.WriteLine($"[{GetType().Name}] {request}");
        }
    }

    public sealed class PreferencesStandIn : IPreferences
    {
        /// <summary>
        /// Values live only in this object's memory and are lost when the process ends, unlike
        /// Android's Preferences, which keep them in SharedPreferences; Set also takes any type,
        /// where MAUI throws NotSupportedException for types it does not support.
        /// </summary>
        private readonly Dictionary<string, object> _values = new();

        private static string Key(string key, string sharedName) => $"{sharedName}\0{key}";

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (_values) return _values.ContainsKey(Key(key, sharedName));
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (_values) _values.Remove(Key(key, sharedName));
        }

        public void Clear(string sharedName = null)
        {
            lock (_values) _values.Keys.Where(k => k.StartsWith($"{sharedName}\0")).ToList().ForEach(k => _values.Remove(k));
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (_values) _values[Key(key, sharedName)] = value;
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (_values)
            {
                return _values.TryGetValue(Key(key, sharedName), out var value) && value != null
                    ? value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
            }
        }
    }

    /// <summary>App data and cache live under one folder; package files are read from the program's folder.</summary>
    public sealed class FileSystemStandIn(string root) : IFileSystem
    {
        public string AppDataDirectory { get; } = Directory.CreateDirectory(Path.Combine(root, "files")).FullName;

        public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(root, "cache")).FullName;

        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    public sealed class LauncherStandIn : RecordingStandIn, ILauncher, IBrowser
    {
        /// <summary>
        /// Always true, unlike Android, which answers whether some app can handle the URI; nothing
        /// is launched, and OpenAsync and TryOpenAsync always report success.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            Record($"open {uri}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            Record($"open file {request.File?.FullPath}");
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri);
    }

    public sealed class EmailStandIn : RecordingStandIn, IEmail
    {
        /// <summary>
        /// Always true; on Android this depends on an app that handles mail being present.
        /// </summary>
        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message)
        {
            Record($"mail to {string.Join(", ", message?.To ?? new List<string>())}: {message?.Subject}");
            return Task.CompletedTask;
        }
    }

    public sealed class PhoneDialerStandIn : RecordingStandIn, IPhoneDialer
    {
        public bool IsSupported => true;

        /// <summary>
        /// The number is recorded without the empty-number check that MAUI's dialer makes.
        /// </summary>
        public void Open(string number) => Record($"call {number}");
    }

    /// <summary>The user picks PhotoToPick when set; otherwise the picker is cancelled (null). There is no camera.</summary>
    public sealed class MediaPickerStandIn : RecordingStandIn, IMediaPicker
    {
        public string PhotoToPick { get; set; }

        public bool IsCaptureSupported => false;

        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            Record($"pick photo: {PhotoToPick ?? "cancelled"}");
            return Task.FromResult(PhotoToPick == null ? null : new FileResult(PhotoToPick));
        }

        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) =>
            await PickPhotoAsync(options) is { } photo ? new List<FileResult> { photo } : new List<FileResult>();

        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException();

        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);

        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult>());

        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException();
    }

    /// <summary>Name and version are the app assembly's.</summary>
    public sealed class AppInfoStandIn(Assembly appAssembly) : RecordingStandIn, IAppInfo
    {
        public string PackageName => appAssembly.GetName().Name.ToLowerInvariant();
        public string Name => appAssembly.GetName().Name;
        public Version Version => appAssembly.GetName().Version ?? new Version(1, 0, 0, 0);
        public string VersionString => Version.ToString(3);
        public string BuildString => Math.Max(Version.Revision, 0).ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Fixed to Light, where Android reports the system's current theme; ShowSettingsUI below
        /// only records, and no settings screen opens.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        public void ShowSettingsUI() => Record("show app settings");
    }

    /// <summary>A physical Android 14 phone named after this machine.</summary>
    public sealed class DeviceInfoStandIn : IDeviceInfo
    {
        public string Model => "Android stand-in";
        public string Manufacturer => "Android stand-in";
        public string Name => Environment.MachineName;
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>A 1080x2400 portrait phone screen.</summary>
    public sealed class DeviceDisplayStandIn : IDeviceDisplay
    {
        /// <summary>
        /// Only stored: the screen is not kept on, and MainDisplayInfoChanged below never fires.
        /// </summary>
        public bool KeepScreenOn { get; set; }

        public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
    }

    public sealed class FlashlightStandIn : RecordingStandIn, IFlashlight
    {
        public bool IsOn { get; private set; }

        public Task<bool> IsSupportedAsync() => Task.FromResult(true);

        public Task TurnOnAsync()
        {
            IsOn = true;
            Record("on");
            return Task.CompletedTask;
        }

        public Task TurnOffAsync()
        {
            IsOn = false;
            Record("off");
            return Task.CompletedTask;
        }
    }

    /// <summary>Always Internet over WiFi, whatever this machine's network; it never changes.</summary>
    public sealed class ConnectivityStandIn : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

        public NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }
}

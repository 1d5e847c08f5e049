// Stand-in for what Android sets up before a MAUI app runs: the main looper as MAUI's dispatcher
// and the Essentials platform services. On plain net10.0 Essentials throws
// NotImplementedInReferenceAssemblyException until its internal SetDefault/SetCurrent hooks get an
// implementation; Install calls them by reflection. Permissions has no such hook.
using System;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Android.OS
{
    public static class AndroidSystem
    {
        /// <summary>
        /// Makes the calling thread the main thread and installs fresh stand-ins. App data and cache
        /// go under dataFolder; the app's name and version are appAssembly's.
        /// </summary>
        public static MainLoopDispatcher Install(string dataFolder, Assembly appAssembly)
        {
            var dispatcher = new MainLoopDispatcher();
            DispatcherProvider.SetCurrent(dispatcher);
            // MainThread asks the looper whether it runs on the main thread and posts work to it.
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, new object[] { (Func<bool>)(() => !dispatcher.IsDispatchRequired), (Action<Action>)(action => dispatcher.Dispatch(action)) });
            var launcher = new LauncherStandIn();
            Set(typeof(Preferences), "SetDefault", new PreferencesStandIn());
            Set(typeof(FileSystem), "SetCurrent", new FileSystemStandIn(dataFolder));
            Set(typeof(Launcher), "SetDefault", launcher);
            Set(typeof(Browser), "SetDefault", launcher);
            Set(typeof(Email), "SetDefault", new EmailStandIn());
            Set(typeof(PhoneDialer), "SetDefault", new PhoneDialerStandIn());
            Set(typeof(MediaPicker), "SetDefault", new MediaPickerStandIn());
            Set(typeof(AppInfo), "SetCurrent", new AppInfoStandIn(appAssembly));
            Set(typeof(DeviceInfo), "SetCurrent", new DeviceInfoStandIn());
            Set(typeof(DeviceDisplay), "SetCurrent", new DeviceDisplayStandIn());
            Set(typeof(Flashlight), "SetDefault", new FlashlightStandIn());
            Set(typeof(Connectivity), "SetCurrent", new ConnectivityStandIn());
            // VersionTracking's own implementation reads the preferences and app info above; null
            // makes it start again on them.
            Set(typeof(VersionTracking), "SetDefault", null);
#pragma warning disable CS0612, CS0618 // named font sizes are obsolete in MAUI, but the styles still use them
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontNamedSizeStandIn());
            return dispatcher;
        }

        /// <summary>Android's sizes, in device-independent units, of the named font sizes.</summary>
        private sealed class FontNamedSizeStandIn : IFontNamedSizeService
        {
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Subtitle => 16,
                NamedSize.Title => 24,
                NamedSize.Header => 96,
                _ => 14
            };
        }
#pragma warning restore CS0612, CS0618

        private static void Set(Type api, string hook, object implementation) =>
            api.GetMethod(hook, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, new[] { implementation });
    }
}

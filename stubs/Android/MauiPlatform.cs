// Stand-in for MAUI's Android head (Microsoft.Maui on net10.0-android): MauiApplication,
// MauiAppCompatActivity and the AddAndroid lifecycle hooks. The hooks go into MAUI's real
// lifecycle builder (ILifecycleBuilder.AddEvent), and the activity raises them through
// ILifecycleEventService, as MAUI does on a phone; the activity also drives its IWindow the way
// MAUI's Android lifecycle does (post-create → Created, resume → Activated, pause → Deactivated,
// stop → Stopped).
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
            Current = this;
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; private set; }

        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Builds the MAUI app, creates its IApplication and gives it a handler and context.</summary>
        public override void OnCreate()
        {
            // No application lifecycle events are raised here, unlike MAUI, whose OnCreate raises
            // OnApplicationCreating and OnApplicationCreate to the AddAndroid hooks.
            IPlatformApplication.Current = this;
            MauiApp mauiApp = CreateMauiApp();
            var context = new MauiContext(mauiApp.Services);
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            var handler = new PlatformApplicationHandler(this);
            handler.SetMauiContext(context);
            Application.Handler = handler;
            if (handler.VirtualView != Application)
            {
                handler.SetVirtualView(Application);
            }
            base.OnCreate();
        }

        private sealed class PlatformApplicationHandler(MauiApplication platformApplication) : ApplicationHandler
        {
            protected override object CreatePlatformElement() => platformApplication;
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        internal IWindow MauiWindow { get; private set; }

        private static void Raise<TDelegate>(string eventName, Action<TDelegate> action) where TDelegate : Delegate =>
            IPlatformApplication.Current?.Services?.GetService<ILifecycleEventService>()?.InvokeEvents(eventName, action);

        /// <summary>Raises OnCreate, then creates the app's window for this activity.</summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Raise<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
            IPlatformApplication platformApplication = IPlatformApplication.Current;
            var context = new MauiContext(platformApplication.Services);
            MauiWindow = platformApplication.Application.CreateWindow(new ActivationState(context));
            // The activity is the window's platform view; its context serves the pages' services.
            var windowHandler = new PlatformWindowHandler(this);
            windowHandler.SetMauiContext(context);
            MauiWindow.Handler = windowHandler;
            if (MauiWindow.Content is { } page)
            {
                var pageHandler = new PlatformPageHandler();
                pageHandler.SetMauiContext(context);
                page.Handler = pageHandler;
            }
            if ((MauiWindow as Window)?.Page is Shell shell)
            {
                ShowCurrentContent(shell);
                shell.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName is nameof(Shell.CurrentItem) or nameof(Shell.CurrentState))
                        ShowCurrentContent(shell);
                };
            }
        }

        /// <summary>
        /// Android's shell renderer creates the page of the shell content it shows from its template.
        /// </summary>
        private static void ShowCurrentContent(Shell shell) =>
            (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();

        private sealed class PlatformWindowHandler(Activity activity) : WindowHandler
        {
            protected override object CreatePlatformElement() => activity;
        }

        /// <summary>The view that shows the window's page; nothing is drawn.</summary>
        private sealed class PlatformPageHandler() : ViewHandler<IView, object>(ViewMapper)
        {
            protected override object CreatePlatformView() => new object();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Only the window is told; MAUI also raises an OnPostCreate lifecycle event here.
            MauiWindow?.Created();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Raise<AndroidLifecycle.OnResume>(nameof(AndroidLifecycle.OnResume), del => del(this));
            MauiWindow?.Activated();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Raise<AndroidLifecycle.OnPause>(nameof(AndroidLifecycle.OnPause), del => del(this));
            MauiWindow?.Deactivated();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // No OnStop event is raised, unlike MAUI; with no OnDestroy override, the window's
            // Destroying is never called either.
            MauiWindow?.Stopped();
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ActivityExtensions
    {
        /// <summary>The MAUI window an activity shows, or null.</summary>
        public static IWindow GetWindow(this Activity activity) => (activity as MauiAppCompatActivity)?.MauiWindow;
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        /// <summary>
        /// Only three of MAUI's Android lifecycle delegates exist here, so hooks such as OnStart,
        /// OnStop or OnDestroy cannot be registered.
        /// </summary>
        public delegate void OnCreate(Activity activity, Bundle savedInstanceState);
        public delegate void OnResume(Activity activity);
        public delegate void OnPause(Activity activity);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate?.Invoke(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del) => Add(lifecycle, nameof(AndroidLifecycle.OnCreate), del);

        public static IAndroidLifecycleBuilder OnResume(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnResume del) => Add(lifecycle, nameof(AndroidLifecycle.OnResume), del);

        public static IAndroidLifecycleBuilder OnPause(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnPause del) => Add(lifecycle, nameof(AndroidLifecycle.OnPause), del);

        private static IAndroidLifecycleBuilder Add<TDelegate>(IAndroidLifecycleBuilder lifecycle, string eventName, TDelegate del) where TDelegate : Delegate
        {
            lifecycle.AddEvent(eventName, del);
            return lifecycle;
        }

        private sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
        }
    }
}

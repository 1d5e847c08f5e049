// Stand-in for Mopups' popup navigation (IPopupNavigation, MopupService.Instance, ConfigureMopups):
// one stack of popup pages over the app. Pushing puts a page on top, joins it to the app's window
// (so its resources resolve and it can appear) and sends it Appearing; popping takes it off,
// sends it Disappearing and detaches it.
using Mopups.Events;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushed;

        event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>The open popups, bottom first; the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Events
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page) => Page = page;

        public PopupPage Page { get; }
    }
}

namespace Mopups.Services
{
    public class MopupService : IPopupNavigation
    {
        private static readonly Lazy<MopupService> _instance = new(() => new MopupService());
        private readonly List<PopupPage> _stack = new();

        public static IPopupNavigation Instance => _instance.Value;

        public event EventHandler<PopupNavigationEventArgs> Pushed;

        public event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>A copy, so callers may walk it while popups close.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (_stack) _stack.Add(page);
            if (page.Parent == null)
            {
                var host = (Element)Application.Current?.Windows.FirstOrDefault() ?? Application.Current;
                host?.AddLogicalChild(page);
            }
            page.SendAppearing();
            Pushed?.Invoke(this, new PopupNavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (_stack) top = _stack.Count > 0 ? _stack[^1] : null;
            if (top == null) throw new InvalidOperationException("No popup on the popup stack.");
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Count > 0)
            {
                await PopAsync(animate);
            }
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (!_stack.Remove(page)) throw new InvalidOperationException("The page is not on the popup stack.");
            }
            page.SendDisappearing();
            if (page.Parent is Window or Application) page.Parent.RemoveLogicalChild(page);
            Popped?.Invoke(this, new PopupNavigationEventArgs(page));
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Hosting
{
    public static class MopupsHostingExtensions
    {
        /// <summary>The popup stack needs no platform set-up here.</summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}

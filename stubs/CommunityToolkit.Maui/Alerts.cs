// Stand-in for the MAUI Community Toolkit's toast: no screen here, so a shown toast is written to
// the console and kept in Toast.Shown.
namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        private static readonly List<string> _shown = new();

        private Toast(string text) => Text = text;

        /// <summary>The texts of the toasts shown so far, oldest first.</summary>
        public static IReadOnlyList<string> Shown
        {
            get { lock (_shown) return _shown.ToArray(); }
        }

        public string Text { get; }

        public static Toast Make(string message) => new(message);

        public Task Show(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            lock (_shown) _shown.Add(Text);
            Console.WriteLine($"[Toast] {Text}");
            return Task.CompletedTask;
        }
    }
}

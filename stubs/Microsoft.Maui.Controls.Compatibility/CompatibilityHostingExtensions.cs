// Stand-in for Microsoft.Maui.Controls.Compatibility's UseMauiCompatibility: the app uses no
// Xamarin.Forms renderers, so there is nothing to register.
namespace Microsoft.Maui.Controls.Compatibility.Hosting
{
    public static class CompatibilityHostingExtensions
    {
        public static MauiAppBuilder UseMauiCompatibility(this MauiAppBuilder builder) => builder;
    }
}

// Stand-in for Microsoft.Maui.Controls.Compatibility's UseMauiCompatibility: the app uses no
// Xamarin.Forms renderers, so there is nothing to register; it only switches on the compatibility
// layouts that Controls keeps (Compatibility.RelativeLayout, which the drive-mode views use) through
// Controls' internal CompatibilityCheck.UseCompatibility.
namespace Microsoft.Maui.Controls.Compatibility.Hosting
{
    public static class CompatibilityHostingExtensions
    {
        public static MauiAppBuilder UseMauiCompatibility(this MauiAppBuilder builder)
        {
            typeof(Microsoft.Maui.Controls.Application).Assembly.GetType("Microsoft.Maui.Controls.Hosting.CompatibilityCheck")!
                .GetMethod("UseCompatibility", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)!
                .Invoke(null, null);
            return builder;
        }
    }
}

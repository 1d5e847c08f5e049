// Stand-in for the MAUI Community Toolkit's set-up call and XAML namespace: the app's XAML names
// the toolkit's converters and behaviors under http://schemas.microsoft.com/dotnet/2022/maui/toolkit.
using CommunityToolkit.Maui;

[assembly: XmlnsDefinition(ToolkitXmlns.Uri, "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition(ToolkitXmlns.Uri, "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui
{
    internal static class ToolkitXmlns
    {
        public const string Uri = "http://schemas.microsoft.com/dotnet/2022/maui/toolkit";
    }

    public static class AppBuilderExtensions
    {
        /// <summary>Nothing platform-side to set up here: the toolkit's types work as they are.</summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

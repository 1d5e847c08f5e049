// Stand-in for the MAUI Community Toolkit's collection extensions (CommunityToolkit.Maui.Core.Extensions):
// the app calls none, a file only names the namespace (using), so it holds one empty type.
namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
    }
}

// Stand-in for the MAUI Community Toolkit's collection extension (CommunityToolkit.Maui.Core.Extensions).
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
    }
}

using System.Diagnostics.CodeAnalysis;

namespace TorlaNor.Plus.Style
{
    [SuppressMessage ("ReSharper", "RedundantExtendsListEntry")]
    public partial class Style : Xamarin.Forms.ResourceDictionary
    {
    }
}

using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Plus.Style
{
    [SuppressMessage ("ReSharper", "RedundantExtendsListEntry")]
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Style : Xamarin.Forms.ResourceDictionary
    {
        public Style()
        {
            // Fills this dictionary with the styles defined in markup; without it, the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}

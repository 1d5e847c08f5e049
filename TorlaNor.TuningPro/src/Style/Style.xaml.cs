/*
 * Backs a XAML resource dictionary, compiled at build time, whose constructor loads its markup
 * resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.TuningPro.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Style : ResourceDictionary
    {
        public Style()
        {
            // Fills this dictionary with the resources declared in the paired XAML.
            InitializeComponent();
        }
    }
}

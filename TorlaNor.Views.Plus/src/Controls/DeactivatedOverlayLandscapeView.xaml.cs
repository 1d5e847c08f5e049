/*
 * Code-behind for a MAUI view whose layout is compiled from XAML and built at construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayLandscapeView
    {
        public DeactivatedOverlayLandscapeView()
        {
            // Builds the XAML-defined element tree; named child elements are unusable before this
            // call.
            InitializeComponent();
        }
    }
}

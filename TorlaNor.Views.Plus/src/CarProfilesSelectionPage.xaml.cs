/*
 * Code-behind for a page derived from BaseContentPage; its XAML is compiled at build time, and it
 * adds no logic.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesSelectionPage : BaseContentPage
    {
        public CarProfilesSelectionPage()
        {
            // Builds the controls from the paired XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}

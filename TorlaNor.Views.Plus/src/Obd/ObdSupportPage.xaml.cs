/*
 * Page code-behind whose XAML is compiled at build time; the constructor only loads that markup.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObdSupportPage : BaseContentPage
    {
        public ObdSupportPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

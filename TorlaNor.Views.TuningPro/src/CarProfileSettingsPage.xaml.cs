/*
 * Code-behind for a XAML page compiled at build time, whose constructor only loads its markup.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfileSettingsPage : BaseContentPage
    {
        #region Methods

        public CarProfileSettingsPage()
        {
            // Controls declared in the XAML do not exist until this generated call runs.
            this.InitializeComponent();
        }
        #endregion
    }
}

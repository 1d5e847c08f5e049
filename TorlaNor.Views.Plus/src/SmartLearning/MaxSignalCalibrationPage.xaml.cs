/*
 * A popup page, built on the Mopups PopupPage, whose layout comes from build-time compiled XAML.
 */
namespace TorlaNor.Views.Plus.SmartLearning
{
    using Microsoft.Maui.Controls.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaxSignalCalibrationPage : global::Mopups.Pages.PopupPage
    {
        public MaxSignalCalibrationPage()
        {
            // Creates the controls declared in the XAML markup for this page.
            InitializeComponent();
        }
    }
}

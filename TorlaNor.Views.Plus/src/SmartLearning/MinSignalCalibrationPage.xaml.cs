/*
 * A popup page built on the Mopups library, with its layout defined in compiled XAML.
 */
using Mopups.Pages;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.SmartLearning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinSignalCalibrationPage : PopupPage
    {
        public MinSignalCalibrationPage()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }
    }
}

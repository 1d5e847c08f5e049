/*
 * Code-behind for a Mopups popup page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

using Mopups.Pages;

namespace TorlaNor.Views.Plus.SmartLearning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThrottleCalibrationPage : PopupPage
    {
        public ThrottleCalibrationPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

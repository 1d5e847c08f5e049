/*
 * Code-behind for a MAUI page whose only job is loading its compiled XAML layout.
 */
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmartCarProfileSettingsPage : BaseContentPage
    {
        public SmartCarProfileSettingsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception)
            {
                // Rethrows the exception unchanged, keeping its original stack trace for the
                // caller.
                throw;
            }
        }
    }
}

/*
 * A view deriving from BaseOverlayView with compiled XAML; its constructor loads the markup and
 * prints any load failure to the console before rethrowing it.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;
using System;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeView : BaseOverlayView
    {
        public DrivingModeView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // A bare throw keeps the original stack trace, and construction still fails.
                throw;
            }
        }
    }
}

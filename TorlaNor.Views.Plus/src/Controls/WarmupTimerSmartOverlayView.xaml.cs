/*
 * Builds a compiled XAML overlay derived from BaseOverlayView, logging any markup-loading failure
 * before rethrowing it.
 */
using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarmupTimerSmartOverlayView : BaseOverlayView
    {
        public WarmupTimerSmartOverlayView()
        {
            try
            {
                InitializeComponent();
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e);
                // A bare throw keeps the original stack trace and still makes construction fail.
                throw;
            }
        } 
    }
}

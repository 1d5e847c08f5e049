/*
 * Code-behind for an overlay view whose constructor loads its XAML markup, which is compiled at
 * build time.
 */
using TorlaNor.Abstractions;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDrivingModeView : BaseOverlayView
    {
        public RxDrivingModeView()
        {
            // Builds the elements declared in the XAML, and named element fields stay null until
            // this runs.
            InitializeComponent();
        }
    }
}

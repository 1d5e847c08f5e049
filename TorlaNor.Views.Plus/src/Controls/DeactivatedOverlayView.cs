/*
 * A XAML-compiled overlay view derived from BaseOverlayView that adds no logic beyond loading its
 * markup.
 */
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels;
using Xamarin.Essentials;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivatedOverlayView : BaseOverlayView
    {
        public DeactivatedOverlayView()
        {
            // Builds the elements declared in the paired XAML, so named elements are usable only
            // after this call.
            InitializeComponent();
        }
    }
}

/*
 * Defines a popup page whose content comes from its build-time compiled XAML, loaded in the
 * constructor.
 */
using TorlaNor.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public MessagePage()
        {
            // Builds the XAML-declared controls; they exist only after this call.
            InitializeComponent();
        }
    }
}

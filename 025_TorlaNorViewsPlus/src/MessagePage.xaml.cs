using TorlaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public MessagePage()
        {
            // Compiled bindings expect the BindingContext to be a MessagePageViewModel.
            InitializeComponent();
        }
    }
}

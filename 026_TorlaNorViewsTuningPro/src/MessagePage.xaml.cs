using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : PopupPage
    {
        public MessagePage()
        {
            // Builds the XAML layout; its bindings show nothing until BindingContext is set.
            InitializeComponent();
        }
    }
}

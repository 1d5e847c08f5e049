using TorlaNor.Common.XForms.Gui;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialNumberInfoPage : PopupPage
    {
        #region Constructors

        public SerialNumberInfoPage()
        {
            // Loads the XAML layout; the close button's GoBackCommand comes from the
            // BindingContext.
            InitializeComponent();
        }

        #endregion
    }
}

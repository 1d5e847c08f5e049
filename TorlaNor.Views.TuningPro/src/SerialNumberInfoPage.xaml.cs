using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels.TuningPro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialNumberInfoPage : SimpleBasePopupPage
    {
        public SerialNumberInfoPage(SerialNumberInfoPageViewModel serialNumberInfoPageViewModel)
        {
            // Builds the XAML layout; its CloseCommand and CanHaveXlr bindings need an external
            // BindingContext.
            InitializeComponent();
            BindingContext = serialNumberInfoPageViewModel;
        }
    }
}

/*
 * A MAUI page that loads its compiled XAML layout and binds it to the view model it receives when
 * constructed.
 */
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterSerialPage : BaseContentPage
    {
        #region constructors
        public EnterSerialPage(EnterSerialPageViewModel enterSerialPageViewModel)
        {
            InitializeComponent();
            // The markup's bindings resolve against this view model instance.
            BindingContext = enterSerialPageViewModel;
        }
        #endregion
    }
}

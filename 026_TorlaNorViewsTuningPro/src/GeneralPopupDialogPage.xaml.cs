using System;
using System.Threading.Tasks;
using Prism.Mvvm;
using TorlaNor.Abstractions.Gui;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralPopupDialogPage : PopupPage, IGeneralPopupDialogView
    {
        public GeneralPopupDialogPage(IGeneralPopupDialogViewModel generalPopupDialogViewModel)
        {
            InitializeComponent();
            BindingContext = generalPopupDialogViewModel;
        }

        public IGeneralPopupDialogViewModel ViewModel {
            get {
                // Throws InvalidCastException if BindingContext holds another type; a null context
                // yields null.
                return (IGeneralPopupDialogViewModel)BindingContext;
            }
            set {
                BindingContext = value;
            }
        }

        public async Task<bool> WaitForUserConfirmation()
        {
            // Completes when the view model's GetResponseAsync completes, and returns its answer
            // unchanged.
            return await Task.FromResult(await ViewModel.GetResponseAsync());
        }
    }
}

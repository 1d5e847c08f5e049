/*
 * Popup page whose binding context holds the dialog view model, and which reports the user's
 * confirmation by awaiting that view model's response.
 */
using System;
using System.Threading.Tasks;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralPopupDialogPage : SimpleBasePopupPage, IGeneralPopupDialogView
    {
        public GeneralPopupDialogPage(IGeneralPopupDialogViewModel generalPopupDialogViewModel)
        {
            InitializeComponent();
            // ViewModel reads and writes this same property, so replacing BindingContext elsewhere
            // changes the view model that gets awaited.
            BindingContext = generalPopupDialogViewModel;
        }

        public IGeneralPopupDialogViewModel ViewModel {
            get {
                return (IGeneralPopupDialogViewModel)BindingContext;
            }
            set {
                BindingContext = value;
            }
        }

        public async Task<bool> WaitForUserConfirmation()
        {
            // Completes only when GetResponseAsync completes, returning its bool unchanged.
            return await Task.FromResult(await ViewModel.GetResponseAsync());
        }
    }
}

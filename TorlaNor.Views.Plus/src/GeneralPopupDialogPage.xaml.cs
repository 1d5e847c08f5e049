/*
 * A popup page whose binding context is the dialog view model it is given, and which reports that
 * view model's answer as the user's confirmation.
 */
using System;
using Mopups.Pages;
using TorlaNor.Abstractions.Gui;
using System.Threading.Tasks;
using TorlaNor.ViewModels;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralPopupDialogPage : PopupPage, IGeneralPopupDialogView
    {
        public GeneralPopupDialogPage(IGeneralPopupDialogViewModel generalPopupDialogViewModel)
        {
            InitializeComponent();
            BindingContext = generalPopupDialogViewModel;
        }

        public IGeneralPopupDialogViewModel ViewModel
        {
            // A binding context that is not this view model type makes the cast throw.
            get => (IGeneralPopupDialogViewModel)BindingContext;
            set => BindingContext = value;
        }

        public async Task<bool> WaitForUserConfirmation()
        {
            // Finishes only when the view model's response task finishes, so a caller waits until
            // the user answers.
            return await Task.FromResult(await ViewModel.GetResponseAsync());
        }
    }
}

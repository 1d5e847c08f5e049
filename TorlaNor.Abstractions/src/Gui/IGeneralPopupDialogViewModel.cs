using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.Abstractions.Gui
{
    public interface IGeneralPopupDialogViewModel
    {
        string Title { get; set; }
        string Message { get; set; }
        string Button { get; set; }
        bool CloseButtonEnabled { get; set; }
        bool ConfirmationButtonsEnabled { get; set; }
        IRelayCommand ClosePopUpCommand { get; }

        /// <summary>
        /// Completes with the user's answer: true on confirm, false on close.
        /// </summary>
        Task<bool> GetResponseAsync();
    }
}

/*
 * A general popup view with a settable view model and a confirmation wait that completes with a
 * bool.
 */
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.Gui
{
    public interface IGeneralPopupDialogView
    {
        IGeneralPopupDialogViewModel ViewModel { get; set; }

        Task<bool> WaitForUserConfirmation();
    }
}

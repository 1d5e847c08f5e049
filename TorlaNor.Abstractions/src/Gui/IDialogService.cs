/*
 * Popup dialog contract that also inherits the progress dialog members, so one service shows
 * messages, confirmations, loading and progress popups, and reports through IsPopupOpen whether
 * one is shown.
 */
using System;
using System.Threading.Tasks;

namespace TorlaNor.Abstractions.Gui
{
    /// <summary>
    /// Messages, confirmations, loading and progress dialogs shown as popups.
    /// </summary>
    public interface IDialogService : IProgressDialogService
    {
        bool IsPopupOpen { get; }
        Task DisplayMessage(string title, string message, string button = "OK", bool forceDisplay = false);
        Task DisplayInfoMessage(string title, string message, bool forceDisplay = false);
        Task DisplayCustomMessage(string viewId, string title, string message, string button, bool forceDisplay = false);
        /// <summary>
        /// Unlike DisplayCustomMessage, it takes no button text but a timeout after which the popup
        /// closes by itself.
        /// </summary>
        Task DisplayAutoCloseCustomMessage(string viewId, string title, string message, TimeSpan closeTimeout, bool forceDisplay = false);
        Task<bool> DisplayConfirmationMessage(string title, string message, bool enforceCleaningPopupStack = true, bool forceDisplay = false);
        Task<bool> DisplayCustomConfirmationMessage(string viewId, string title, string message, string button = "OK", bool enforceCleaningPopupStack = true, bool forceDisplay = false);
        /// <summary>
        /// Overload taking a prepared view instead of a view id, title, message and button.
        /// </summary>
        Task<bool> DisplayCustomConfirmationMessage(ICustomPopupDialogView view, bool enforceCleaningPopupStack = true, bool forceDisplay = false);
        Task ShowLoadingDialog(bool animate = true, bool forceDisplay = false);
        Task CloseLoadingDialog();
        void CloseActiveDialogs();
    }
}

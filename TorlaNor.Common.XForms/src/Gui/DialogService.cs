/*
 * Shows dialogs on the popup navigation stack and waits for the user. Each dialog method fills in
 * a view model, usually removes the open popups from the top down, pushes the dialog with
 * animation, waits for the view's confirmation task or a fixed delay, then pops the top popup. The
 * general dialog is one shared view whose view model is resolved from the Unity container on first
 * use. Custom dialogs are resolved by registration name. Errors go to App Center Crashes, and the
 * confirmation methods then return false.
 */
using Microsoft.AppCenter.Crashes;
using TorlaNor.Abstractions.Gui;
using Rg.Plugins.Popup.Contracts;
using System;
using System.Threading.Tasks;
using Unity;

namespace TorlaNor.Common.XForms.Gui
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// One injected view is reused by every general dialog call, so its view model holds the
        /// title, message and flags of the latest call.
        /// </summary>
        private readonly IGeneralPopupDialogView _generalPopupDialogView;
        private readonly IUnityContainer _unityContainer;
        private readonly IPopupNavigation _popupNavigationService;

        public DialogService(IGeneralPopupDialogView generalPopupDialogView, IUnityContainer unityContainer, IPopupNavigation popupNavigationService)
        {
            _generalPopupDialogView = generalPopupDialogView;
            _unityContainer = unityContainer;
            _popupNavigationService = popupNavigationService;
        }

        /// <summary>
        /// True while any popup is on the stack, a loading dialog included.
        /// </summary>
        public bool IsPopupOpen => _popupNavigationService.PopupStack.Count > 0;

        public async Task DisplayMessage(string title, string message, string button, bool preserveNavigationStack = false)
        {
            try
            {
                // The view model is resolved the first time it is needed and then stays on the
                // shared view for later calls.
                if (_generalPopupDialogView.ViewModel == null)
                {
                    var viewModel = _unityContainer.Resolve<IGeneralPopupDialogViewModel>();
                    _generalPopupDialogView.ViewModel = viewModel;
                }
                _generalPopupDialogView.ViewModel.Title = title;
                _generalPopupDialogView.ViewModel.Message = message;
                _generalPopupDialogView.ViewModel.Button = button;
                // Message mode shows only the close button and no confirmation buttons.
                _generalPopupDialogView.ViewModel.ConfirmationButtonsEnabled = false;
                _generalPopupDialogView.ViewModel.CloseButtonEnabled = true;
                if (!preserveNavigationStack)
                {
                    // Removing from the highest index down keeps the remaining indices valid after
                    // each removal. Here removal is not animated, and preserveNavigationStack true
                    // skips it so the dialog stacks over the popups already open.
                    for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                    {
                        await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], false);
                    }
                }
                // The order is push, then wait until the view reports the user's answer, then
                // PopAsync, which removes the top popup.
                await _popupNavigationService.PushAsync(_generalPopupDialogView, true);
                await _generalPopupDialogView.WaitForUserConfirmation();
                await _popupNavigationService.PopAsync();
            }
            catch (Exception ex)
            {
                // Errors are recorded and not rethrown, so the caller's task completes normally.
                Crashes.TrackError(ex);
            }
        }

        public async Task DisplayCustomMessage(string viewId, string title, string message, string button)
        {
            try
            {
                // The registration name selects which custom dialog view Unity builds. An unknown
                // name makes Resolve throw, and the catch below handles it.
                var customPopupView = _unityContainer.Resolve<ICustomPopupDialogView>(viewId);
                if (_generalPopupDialogView.ViewModel == null)
                {
                    var viewModel = _unityContainer.Resolve<IGeneralPopupDialogViewModel>();
                    _generalPopupDialogView.ViewModel = viewModel;
                }
                customPopupView.ViewModel.Title = title;
                customPopupView.ViewModel.Message = message;
                customPopupView.ViewModel.Button = button;
                customPopupView.ViewModel.ConfirmationButtonsEnabled = false;
                customPopupView.ViewModel.CloseButtonEnabled = true;
                // In this method the open popups are always cleared, each removal animated.
                for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                {
                    await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                }
                await _popupNavigationService.PushAsync(customPopupView, true);
                await customPopupView.WaitForUserConfirmation();
                await _popupNavigationService.PopAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task DisplayAutoCloseCustomMessage(string viewId, string title, string message, TimeSpan closeTimeout)
        {
            try
            {
                var customPopupView = _unityContainer.Resolve<ICustomPopupDialogView>(viewId);
                if (_generalPopupDialogView.ViewModel == null)
                {
                    var viewModel = _unityContainer.Resolve<IGeneralPopupDialogViewModel>();
                    _generalPopupDialogView.ViewModel = viewModel;
                }
                customPopupView.ViewModel.Title = title;
                customPopupView.ViewModel.Message = message;
                customPopupView.ViewModel.ConfirmationButtonsEnabled = false;
                // With neither close nor confirmation buttons, this dialog ends only when
                // closeTimeout has elapsed.
                customPopupView.ViewModel.CloseButtonEnabled = false;
                for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                {
                    await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                }
                await _popupNavigationService.PushAsync(customPopupView, true);
                // A fixed wait. For example, a TimeSpan of 2 seconds keeps the popup up for about
                // 2 s after the push completes, and then it is popped.
                await Task.Delay(closeTimeout);
                await _popupNavigationService.PopAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task<bool> DisplayConfirmationMessage(string title, string message, bool enforceCleaningPopupStack = true)
        {
            try
            {
                if (_generalPopupDialogView.ViewModel == null)
                {
                    var viewModel = _unityContainer.Resolve<IGeneralPopupDialogViewModel>();
                    _generalPopupDialogView.ViewModel = viewModel;
                }
                _generalPopupDialogView.ViewModel.Title = title;
                _generalPopupDialogView.ViewModel.Message = message;
                // Confirmation mode turns on the confirmation buttons and hides the close button.
                // The answer comes from the view model's response.
                _generalPopupDialogView.ViewModel.ConfirmationButtonsEnabled = true;
                _generalPopupDialogView.ViewModel.CloseButtonEnabled = false;
                if (enforceCleaningPopupStack)
                {
                    for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                    {
                        await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                    }
                }
                await _popupNavigationService.PushAsync(_generalPopupDialogView, true);
                // The answer is captured before the pop and returned once the dialog is off the
                // stack.
                var response = await _generalPopupDialogView.WaitForUserConfirmation();
                await _popupNavigationService.PopAsync();
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Reached only after an exception, so a failure looks the same as a negative answer.
            return false;
        }
        /// <summary>
        /// Custom-view version of the confirmation dialog. The button text defaults to "OK" and is
        /// written to the view model's Button.
        /// </summary>
        public async Task<bool> DisplayCustomConfirmationMessage(string viewId, string title, string message, string button = "OK", bool enforceCleaningPopupStack = true)
        {
            try
            {
                var customPopupView = _unityContainer.Resolve<ICustomPopupDialogView>(viewId);
                if (_generalPopupDialogView.ViewModel == null)
                {
                    var viewModel = _unityContainer.Resolve<IGeneralPopupDialogViewModel>();
                    _generalPopupDialogView.ViewModel = viewModel;
                }
                customPopupView.ViewModel.Title = title;
                customPopupView.ViewModel.Message = message;
                customPopupView.ViewModel.Button = button;
                customPopupView.ViewModel.ConfirmationButtonsEnabled = true;
                customPopupView.ViewModel.CloseButtonEnabled = false;

                if (enforceCleaningPopupStack)
                {
                    for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                    {
                        await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                    }
                }
                await _popupNavigationService.PushAsync(customPopupView, true);
                var response = await customPopupView.WaitForUserConfirmation();
                await _popupNavigationService.PopAsync();
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Overload for a view the caller has already built: nothing is resolved or filled in, and
        /// the view and its view model are used as given.
        /// </summary>
        public async Task<bool> DisplayCustomConfirmationMessage(ICustomPopupDialogView view, bool enforceCleaningPopupStack = true)
        {
            try
            {
                if (enforceCleaningPopupStack)
                {
                    for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                    {
                        await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                    }
                }
                await _popupNavigationService.PushAsync(view, true);
                var response = await view.WaitForUserConfirmation();
                await _popupNavigationService.PopAsync();
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return false;
        }

        public async Task ShowLoadingDialog(bool animate = true)
        {
            try
            {
                // We already used dialog
                if (_popupNavigationService.PopupStack.Count > 0)
                {
                    // When any popup is open, the loading dialog is not pushed, so it does not
                    // stack on top of another dialog.
                    return;
                }

                var loadingViewView = _unityContainer.Resolve<ILoadingDialogView>();
                // If Resolve yields null, nothing is pushed.
                if (loadingViewView != null)
                {
                    await _popupNavigationService.PushAsync(loadingViewView, true);
                }
            }
            catch
            {
                // ignored
            }
        }

        public async Task CloseLoadingDialog()
        {
            try
            {
                // Scans from the top down and removes only popups that are loading dialogs,
                // leaving other dialogs open. Going downward keeps the lower indices valid after
                // each removal.
                for (var i = _popupNavigationService.PopupStack.Count - 1; i >= 0; i--)
                {
                    if (_popupNavigationService.PopupStack[i] is ILoadingDialogView loadingDialogView)
                    {
                        await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i], true);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}

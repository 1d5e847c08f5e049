/*
 * Shows modal popups (message, info, custom, auto-closing, confirmation, loading and progress) by
 * pushing views onto the Mopups popup stack, awaiting the view's WaitForUserConfirmation and then
 * popping. That stack is the shared state: IsProgressDialogOpen checks whether the top page is a
 * progress dialog, and most methods return early while one is shown unless forceDisplay is set.
 * The general and message views are single injected instances whose view models are resolved from
 * the service provider on first use, while custom views are resolved by key on each call. The
 * progress dialog's view model is kept in a field so that Progress, LoaderMessage and SubMessage
 * can update it after ShowProgressDialogAsync. The Display and loading methods catch exceptions
 * and log them, and the Display methods also report them to AppCenter Crashes.
 */
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Interfaces;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Gui;
using Mopups.Pages;

namespace TorlaNor.Common.Maui.Gui;

public class DialogService : IDialogService, IProgressDialogService
{
    /// <summary>
    /// One view instance reused by DisplayMessage and DisplayConfirmationMessage; its view model is
    /// overwritten on every call, so overlapping calls share the same view.
    /// </summary>
    private readonly IGeneralPopupDialogView _generalPopupDialogView;
    /// <summary>
    /// Reused by DisplayInfoMessage in the same way.
    /// </summary>
    private readonly IMessagePageView _messagePageView;
    /// <summary>
    /// Resolves view models, keyed custom views, and the loading and progress views on demand.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;
    private readonly IPopupNavigation _popupNavigationService;
    private readonly ILogger _logger;


    public DialogService(IGeneralPopupDialogView generalPopupDialogView, IMessagePageView messagePageView, IServiceProvider serviceProvider, IPopupNavigation popupNavigationService, ILogger logger)
    {
        _generalPopupDialogView = generalPopupDialogView;
        _messagePageView = messagePageView;
        _serviceProvider = serviceProvider;
        _popupNavigationService = popupNavigationService;
        _logger = logger;
    }

    /// <summary>
    /// True for any popup, unlike IsProgressDialogOpen, which looks only at the top page.
    /// </summary>
    public bool IsPopupOpen => _popupNavigationService.PopupStack.Count > 0;
    public async Task DisplayMessage(string title, string message, string button, bool forceDisplay = false)
    {
        try
        {
            // While a progress dialog is on top, the message is dropped without notice unless
            // forceDisplay is set.
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return;
            }
            // The view model is resolved only on first use; if none is registered, GetService
            // returns null, the property sets below throw, and the catch block logs the error.
            if (_generalPopupDialogView.ViewModel == null)
            {
                _generalPopupDialogView.ViewModel = _serviceProvider.GetService<IGeneralPopupDialogViewModel>();
            }
            _generalPopupDialogView.ViewModel.Title = title;
            _generalPopupDialogView.ViewModel.Message = message;
            _generalPopupDialogView.ViewModel.Button = button;
            _generalPopupDialogView.ViewModel.ConfirmationButtonsEnabled = false;
            _generalPopupDialogView.ViewModel.CloseButtonEnabled = true;

            // With forceDisplay, the existing stack, including any progress dialog, is kept and
            // this popup goes on top; otherwise all popups are cleared first.
            if (!forceDisplay)
            {
                await _popupNavigationService.PopAllAsync(true);
            }
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)_generalPopupDialogView);
            // Waits until the user closes the popup; PopAsync then removes whatever page is on top
            // at that moment.
            await _generalPopupDialogView.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayMessage");
        }
    }

    public async Task DisplayInfoMessage(string title, string message, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return;
            }

            // Same lazy view-model resolution as in DisplayMessage.
            if (_messagePageView.ViewModel == null)
            {
                _messagePageView.ViewModel = _serviceProvider.GetService<IMessagePageViewModel>();
            }

            _messagePageView.ViewModel.Title = title;
            _messagePageView.ViewModel.Message = message;

            if (!forceDisplay)
            {
                await _popupNavigationService.PopAllAsync(true);
            }

            await _popupNavigationService.PushAsync((SimpleBasePopupPage)_messagePageView);
            await _messagePageView.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayInfoMessage");
        }
    }

    public async Task DisplayCustomMessage(string viewId, string title, string message, string button, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return;
            }

            // Keyed lookup by viewId; an unregistered key yields null, and the property sets below
            // throw into the catch block.
            var customPopupView = _serviceProvider.GetKeyedService<ICustomPopupDialogView>(viewId);

            if (_generalPopupDialogView.ViewModel == null)
            {
                _generalPopupDialogView.ViewModel = _serviceProvider.GetService<IGeneralPopupDialogViewModel>();
            }
            customPopupView.ViewModel.Title = title;
            customPopupView.ViewModel.Message = message;
            customPopupView.ViewModel.Button = button;
            customPopupView.ViewModel.ConfirmationButtonsEnabled = false;
            customPopupView.ViewModel.CloseButtonEnabled = true;

            // Here the stack is cleared without animation and regardless of forceDisplay.
            await _popupNavigationService.PopAllAsync(false);
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)customPopupView);

            await customPopupView.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayCustomMessage");
        }
    }

    public async Task DisplayAutoCloseCustomMessage(string viewId, string title, string message, TimeSpan closeTimeout, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return;
            }

            var customPopupView = _serviceProvider.GetKeyedService<ICustomPopupDialogView>(viewId);

            if (_generalPopupDialogView.ViewModel == null)
            {
                _generalPopupDialogView.ViewModel = _serviceProvider.GetService<IGeneralPopupDialogViewModel>();
            }
            customPopupView.ViewModel.Title = title;
            customPopupView.ViewModel.Message = message;
            customPopupView.ViewModel.ConfirmationButtonsEnabled = false;
            // With the close button and the confirmation buttons both disabled, the popup leaves
            // only through the timeout or through another call that removes it.
            customPopupView.ViewModel.CloseButtonEnabled = false;

            await _popupNavigationService.PopAllAsync(true);
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)customPopupView);

            // Waits the full closeTimeout, then removes this popup if it is still on the stack.
            await Task.Delay(closeTimeout);
            // During the delay, the popup may already have been removed by PopAllAsync or
            // CloseActiveDialogs, hence the Contains check. RemovePageAsync targets this page even
            // if others were pushed above it. Example: with a timeout of 3 seconds and a loading
            // dialog pushed after 1 second, this page is still removed at 3 seconds and the
            // loading dialog stays.
            if (_popupNavigationService.PopupStack.Contains((SimpleBasePopupPage)customPopupView))
            {
                await _popupNavigationService.RemovePageAsync((SimpleBasePopupPage)customPopupView);
            }
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayAutoCloseCustomMessage");
        }
    }

    public async Task<bool> DisplayConfirmationMessage(string title, string message, bool enforceCleaningPopupStack = true, bool forceDisplay = false)
    {
        try
        {
            // Returns false, the same value as a declined confirmation, so callers cannot tell a
            // suppressed dialog from a "no".
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return false;
            }
            if (_generalPopupDialogView.ViewModel == null)
            {
                _generalPopupDialogView.ViewModel = _serviceProvider.GetService<IGeneralPopupDialogViewModel>();
            }
            _generalPopupDialogView.ViewModel.Title = title;
            _generalPopupDialogView.ViewModel.Message = message;
            _generalPopupDialogView.ViewModel.ConfirmationButtonsEnabled = true;
            _generalPopupDialogView.ViewModel.CloseButtonEnabled = false;

            // Clearing the stack is controlled separately from forceDisplay, so both flags can be
            // combined freely.
            if (enforceCleaningPopupStack)
            {
                await _popupNavigationService.PopAllAsync(true);
            }
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)_generalPopupDialogView);
            // The view's own result (true for confirm, false for decline) is passed back after the
            // popup is popped.
            var response = await _generalPopupDialogView.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
            return response;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayConfirmationMessage");
        }

        // Reached only after an exception has been caught.
        return false;
    }

    public async Task<bool> DisplayCustomConfirmationMessage(string viewId, string title, string message, string button = "OK", bool enforceCleaningPopupStack = true, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return false;
            }
            var customPopupView = _serviceProvider.GetKeyedService<ICustomPopupDialogView>(viewId);
            if (_generalPopupDialogView.ViewModel == null)
            {
                _generalPopupDialogView.ViewModel = _serviceProvider.GetService<IGeneralPopupDialogViewModel>();
            }
            customPopupView.ViewModel.Title = title;
            customPopupView.ViewModel.Message = message;
            customPopupView.ViewModel.Button = button;
            customPopupView.ViewModel.ConfirmationButtonsEnabled = true;
            customPopupView.ViewModel.CloseButtonEnabled = false;

            if (enforceCleaningPopupStack)
            {
                await _popupNavigationService.PopAllAsync(true);
            }
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)customPopupView);
            var response = await customPopupView.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
            return response;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayCustomConfirmationMessage");
        }

        return false;
    }
    
    /// <summary>
    /// The caller supplies a fully configured view; no view model is resolved or set here.
    /// </summary>
    public async Task<bool> DisplayCustomConfirmationMessage(ICustomPopupDialogView view, bool enforceCleaningPopupStack = true, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return false;
            }
            
            if (enforceCleaningPopupStack)
            {
                await _popupNavigationService.PopAllAsync(true);
            }
            await _popupNavigationService.PushAsync((SimpleBasePopupPage)view);
            var response = await view.WaitForUserConfirmation();
            await _popupNavigationService.PopAsync(true);
            return response;
        }
        catch (Exception e)
        {
            Crashes.TrackError(e);
            _logger.LogError(e, "Error at DisplayCustomConfirmationMessage");
        }

        return false;
    }

    public async Task ShowLoadingDialog(bool animate = true, bool forceDisplay = false)
    {
        try
        {
            if (IsProgressDialogOpen && !forceDisplay)
            {
                return;
            }
            // The loading dialog appears only on an empty stack; any open popup suppresses it.
            if (_popupNavigationService.PopupStack.Count > 0)
            {
                return;
            }

            // If no loading view is registered, nothing is shown.
            var loadingPopUp = _serviceProvider.GetService<ILoadingDialogView>();
            if (loadingPopUp != null)
            {
                await _popupNavigationService.PushAsync((SimpleBasePopupPage)loadingPopUp);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error at ShowLoadingDialog");
        }
    }

    public async Task CloseLoadingDialog()
    {
        try
        {
            // While a progress dialog is on top, nothing is closed, including any loading dialog
            // beneath it.
            if (IsProgressDialogOpen)
            {
                return;
            }

            // Lets the known dialog types run their own close commands first; PopAllAsync then
            // removes every page still on the stack.
            CloseActiveDialogs();
            await _popupNavigationService?.PopAllAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error at CloseLoadingDialog");
        }
    }

    public void CloseActiveDialogs()
    {
        if (IsProgressDialogOpen)
        {
            return;
        }
        // A null stack is treated as empty. Pages matching none of the three interfaces, such as
        // the loading view, are skipped. Only the first matching case runs, so each page gets at
        // most one Execute.
        foreach (var page in _popupNavigationService?.PopupStack ?? new List<PopupPage>())
        {
            switch (page)
            {
                case IGeneralPopupDialogView popDialogPage:
                    popDialogPage.ViewModel.ClosePopUpCommand.Execute(null);
                    break;
                case IMessagePageView msgPage:
                    msgPage.ViewModel.ClosePopUpCommand.Execute(null);
                    break;
                case ICustomPopupDialogView customPage:
                    customPage.ViewModel.ClosePopUpCommand.Execute(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the top page counts. Example: for the stack [progress, message] the result is false, so
    /// new dialogs are not suppressed.
    /// </summary>
    public bool IsProgressDialogOpen => _popupNavigationService.PopupStack.Count > 0 && _popupNavigationService.PopupStack[^1] is IProgressDialogView;

    /// <summary>
    /// Holds the view model of the most recently shown progress dialog. CloseProgressDialogAsync
    /// does not clear it, so the properties below keep reading and writing it after the dialog is
    /// gone.
    /// </summary>
    private IProgressDialogViewModel _progressDialogView;

    public async Task ShowProgressDialogAsync(double startProgress = 0, string loaderMessage = "", string subMessage =  "", bool useDarkBackground = false)
    {
        // This method has no try/catch, so resolution or push failures propagate to the caller,
        // unlike in the Display methods.
        var popUpPage = _serviceProvider.GetService<IProgressDialogView>();
        _progressDialogView = popUpPage.ViewModel;
        if (_progressDialogView != null)
        {
            _progressDialogView.LoaderMessage = loaderMessage;
            _progressDialogView.SubMessage = subMessage;
            _progressDialogView.Progress = startProgress;
            _progressDialogView.UseBlackTheme = useDarkBackground;
        }

        // Pushed without clearing the stack, so it becomes the top page and IsProgressDialogOpen
        // turns true.
        await _popupNavigationService?.PushAsync((SimpleBasePopupPage)popUpPage);
    }

    public double Progress
    {
        // Returns 0 when no progress dialog has been shown; the setters are no-ops in that case.
        get => _progressDialogView?.Progress ?? 0;
        set
        {
            if (_progressDialogView != null)
            {
                _progressDialogView.Progress = value;
            }
        }
    }

    public string LoaderMessage
    {
        get => _progressDialogView?.LoaderMessage ?? string.Empty;
        set
        {
            if (_progressDialogView != null)
            {
                _progressDialogView.LoaderMessage = value;
            }
        }
    }

    public string SubMessage
    {
        get => _progressDialogView?.SubMessage ?? string.Empty;
        set
        {
            if (_progressDialogView != null)
            {
                _progressDialogView.SubMessage = value;
            }
        }
    }

    public async Task CloseProgressDialogAsync(bool animate = true)
    {
        // Walks from top to bottom so that indices below i stay valid after a removal, and removes
        // every progress dialog, not only the top one. Example: for the stack [A, P, B, P] with
        // count 4, i=3 removes P, i=2 skips B, i=1 removes P and i=0 skips A.
        for (var i = (_popupNavigationService.PopupStack?.Count ?? 0) - 1; i >= 0; i--)
        {
            var popup = _popupNavigationService.PopupStack[i];
            if (popup is IProgressDialogView)
            {
                await _popupNavigationService.RemovePageAsync(_popupNavigationService.PopupStack[i]);
            }
        }
    }
}

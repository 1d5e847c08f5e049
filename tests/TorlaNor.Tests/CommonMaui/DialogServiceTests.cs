/*
 * Checks how DialogService puts its pages on a Mopups popup stack and turns the user's input into
 * results. One DialogVm implements every dialog view model interface, so a test can read what a
 * dialog shows and answer it. CreateDialogService passes GeneralPage and MessagePage directly, and
 * supplies the view models, a ProgressPage and a keyed CustomPage through a service provider.
 * Every page waits through GetResponseAsync, which opens a new TaskCompletionSource that Answer or
 * ClosePopUpCommand then completes.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Mopups.Services;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Tests.CommonMaui;

[Collection("MauiMainLoop")]
public class DialogServiceTests
{
    private readonly MopupService _popups = new();
    private readonly DialogVm _vm = new();
    /// <summary>
    /// Built in the constructor from the same view model and popup stack that the assertions read.
    /// </summary>
    private readonly DialogService _dialogs;

    public DialogServiceTests() => _dialogs = DialogVm.CreateDialogService(_vm, _popups);

    [Fact]
    public void ConfirmationIsShownOnThePopupStackAndReturnsTheUsersAnswer() => MainLoop.Run(async () =>
    {
        // Not awaited yet, so the popup can be inspected while the question is still open.
        var answer = _dialogs.DisplayConfirmationMessage("Delete", "Sure?");

        var shown = Assert.IsType<GeneralPage>(Assert.Single(_popups.PopupStack));
        Assert.Same(_vm, shown.ViewModel);
        // A confirmation shows the title and message with yes/no buttons and no close button.
        Assert.Equal(("Delete", "Sure?", true, false), (_vm.Title, _vm.Message, _vm.ConfirmationButtonsEnabled, _vm.CloseButtonEnabled));
        // Answered synchronously, which only works because DisplayConfirmationMessage already
        // called GetResponseAsync before it handed back its pending task.
        _vm.Answer(true);

        Assert.True(await answer);
        // Answering also removes the page from the stack.
        Assert.Empty(_popups.PopupStack);
    });

    [Fact]
    public void MessageReplacesOpenPopupsAndClosesWithTheUser() => MainLoop.Run(async () =>
    {
        // Puts another popup on the stack first.
        await _popups.PushAsync(new GeneralPage());
        var shown = _dialogs.DisplayInfoMessage("Info", "Done");

        // DisplayInfoMessage replaced the open popup, so only MessagePage remains.
        Assert.IsType<MessagePage>(Assert.Single(_popups.PopupStack));
        // The close command answers false, which ends the message.
        _vm.ClosePopUpCommand.Execute(null);

        await shown;
        Assert.Empty(_popups.PopupStack);
    });

    [Fact]
    public void ProgressDialogHoldsBackOtherDialogsUntilClosed() => MainLoop.Run(async () =>
    {
        // Starts at 0.2 with a loader text.
        await _dialogs.ShowProgressDialogAsync(0.2, "Uploading");
        // The service's Progress reaches the view model: 0.2 + 0.3 gives 0.5.
        _dialogs.Progress += 0.3;
        Assert.Equal((0.5, "Uploading"), (_vm.Progress, _vm.LoaderMessage));

        // While the progress dialog is open, the message returns without pushing a page, and the
        // confirmation returns false without asking.
        await _dialogs.DisplayMessage("Error", "Ignored", "OK");
        Assert.False(await _dialogs.DisplayConfirmationMessage("Sure?", "Ignored"));
        // Only ProgressPage is on the stack, so neither call pushed anything.
        Assert.IsType<ProgressPage>(Assert.Single(_popups.PopupStack));

        // Closing the progress dialog is the only step that empties the stack here.
        await _dialogs.CloseProgressDialogAsync();
        Assert.Empty(_popups.PopupStack);
    });

    [Fact]
    public void AutoClosingMessageClosesItself_AndLeavesAPopupPushedMeanwhile() => MainLoop.Run(async () =>
    {
        // "CheckPopup" resolves the keyed CustomPage registered in CreateDialogService; the page
        // should close itself after 300 ms.
        var shown = _dialogs.DisplayAutoCloseCustomMessage("CheckPopup", "No errors", "Redirecting", TimeSpan.FromMilliseconds(300));
        Assert.IsType<CustomPage>(Assert.Single(_popups.PopupStack));
        var pushed = new GeneralPage();
        // A popup pushed while the custom message is still open.
        await _popups.PushAsync(pushed);

        await shown;
        // The auto-close removed only its own page; the popup pushed later stays.
        Assert.Same(pushed, Assert.Single(_popups.PopupStack));
    });
}

/// <summary>
/// One object serves as every view model the pages and the service ask for, so tests read and
/// answer every dialog in one place.
/// </summary>
internal class DialogVm : ICustomPopupDialogViewModel, IMessagePageViewModel, IProgressDialogViewModel
{
    /// <summary>
    /// Replaced on each GetResponseAsync; earlier tasks are left as they are, so only the latest
    /// question can still be answered.
    /// </summary>
    private TaskCompletionSource<bool> _answer;

    /// <summary>A DialogService showing these test dialogs on the given popup stack.</summary>
    public static DialogService CreateDialogService(DialogVm vm, MopupService popups) => new(new GeneralPage(), new MessagePage(),
        new ServiceCollection().AddSingleton<IGeneralPopupDialogViewModel>(vm).AddSingleton<IMessagePageViewModel>(vm)
            .AddSingleton<IProgressDialogView>(new ProgressPage(vm)).AddKeyedSingleton<ICustomPopupDialogView>("CheckPopup", new CustomPage { ViewModel = vm })
            .BuildServiceProvider(), popups, NullLogger.Instance);

    /// <summary>
    /// The close button answers false, like a "no".
    /// </summary>
    public DialogVm() => ClosePopUpCommand = new RelayCommand(() => Answer(false));

    public string Title { get; set; }
    public string Message { get; set; }
    public string Button { get; set; }
    public bool CloseButtonEnabled { get; set; }
    public bool ConfirmationButtonsEnabled { get; set; }
    public IRelayCommand ClosePopUpCommand { get; }
    public double Progress { get; set; }
    public string LoaderMessage { get; set; }
    public string SubMessage { get; set; }
    public bool UseBlackTheme { get; set; }

    /// <summary>The user's tap; like the app's dialogs, only a shown dialog's question is answered.</summary>
    public void Answer(bool yes) => _answer?.TrySetResult(yes);

    /// <summary>
    /// Each call opens a new question. An Answer before the first call does nothing, and an Answer
    /// between questions goes to the already finished one.
    /// </summary>
    public Task<bool> GetResponseAsync() => (_answer = new TaskCompletionSource<bool>()).Task;
}

/// <summary>
/// Like CustomPage and MessagePage, it waits for confirmation by asking its view model's
/// GetResponseAsync.
/// </summary>
internal class GeneralPage : SimpleBasePopupPage, IGeneralPopupDialogView
{
    public IGeneralPopupDialogViewModel ViewModel { get; set; }
    public Task<bool> WaitForUserConfirmation() => ViewModel.GetResponseAsync();
}

internal class CustomPage : SimpleBasePopupPage, ICustomPopupDialogView
{
    public ICustomPopupDialogViewModel ViewModel { get; set; }
    public Task<bool> WaitForUserConfirmation() => ViewModel.GetResponseAsync();
}

internal class MessagePage : SimpleBasePopupPage, IMessagePageView
{
    public IMessagePageViewModel ViewModel { get; set; }
    public Task<bool> WaitForUserConfirmation() => ViewModel.GetResponseAsync();
}

/// <summary>
/// Has no WaitForUserConfirmation; it leaves the stack only through CloseProgressDialogAsync.
/// </summary>
internal class ProgressPage(IProgressDialogViewModel viewModel) : SimpleBasePopupPage, IProgressDialogView
{
    public IProgressDialogViewModel ViewModel => viewModel;
}

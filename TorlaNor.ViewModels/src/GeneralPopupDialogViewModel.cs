/*
 * Holds the text, title, button label and two button flags for a general popup. Callers await
 * GetResponseAsync, and the close or confirm command completes that task with false or true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.ViewModels;

public partial class GeneralPopupDialogViewModel : ObservableObject, IGeneralPopupDialogViewModel {

    TaskCompletionSource<bool>? _tcs;

    [ObservableProperty]
    string _message;

    [ObservableProperty]
    string _title;

    [ObservableProperty]
    string _button;

    [ObservableProperty]
    bool _closeButtonEnabled;

    [ObservableProperty]
    bool _confirmationButtonsEnabled;


    [RelayCommand]
    void ClosePopUp() {
        _tcs?.TrySetResult(false);
    }

    [RelayCommand]
    void Confirm() {
        _tcs?.TrySetResult(true);
    }

    public Task<bool> GetResponseAsync() {
        // Each call replaces the pending source, so a task handed out earlier is no longer
        // completed by either command. Before the first call, both commands do nothing.
        _tcs = new TaskCompletionSource<bool>();
        return _tcs.Task;
    }
}

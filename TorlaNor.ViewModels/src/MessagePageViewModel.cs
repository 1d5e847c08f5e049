/*
 * Message popup with a title and text. Its close command completes the task from the latest
 * GetResponseAsync call with true, and closing before any call does nothing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.ViewModels;

public partial class MessagePageViewModel : ObservableObject, IMessagePageViewModel {

    TaskCompletionSource<bool>? _tcs;

    [ObservableProperty]
    string? _message;

    [ObservableProperty]
    string? _title;


    [RelayCommand]
    void ClosePopUp() {
        _tcs?.TrySetResult(true);
    }

    public Task<bool> GetResponseAsync() {
        _tcs = new TaskCompletionSource<bool>();
        return _tcs.Task;
    }
}

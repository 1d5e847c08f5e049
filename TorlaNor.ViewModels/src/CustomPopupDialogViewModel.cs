/*
 * Lets a caller await the user's answer to a popup: GetResponseAsync hands out a task, and the
 * Confirm or ClosePopUp command completes it with true or false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.ViewModels;

public partial class CustomPopupDialogViewModel : BaseViewModel, ICustomPopupDialogViewModel
{
    private TaskCompletionSource<bool> _tcs = null!;

    [ObservableProperty]
    private string _message = null!;

    [ObservableProperty]
    private string _title = null!;

    [ObservableProperty]
    private string _button = null!;

    [ObservableProperty]
    private bool _closeButtonEnabled;

    [ObservableProperty]
    private bool _confirmationButtonsEnabled;


    public CustomPopupDialogViewModel(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }


    [RelayCommand]
    private void ClosePopUp()
    {
        // The null check covers a click before any GetResponseAsync call; TrySetResult ignores
        // repeat clicks once answered.
        _tcs?.TrySetResult(false);
    }

    [RelayCommand]
    private void Confirm()
    {
        _tcs?.TrySetResult(true);
    }


    public Task<bool> GetResponseAsync()
    {
        // A new source per call means commands only complete the latest caller's task.
        _tcs = new();
        return _tcs.Task;
    }
}

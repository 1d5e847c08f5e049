using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Abstractions;
using TorlaNor.Common.Constants;

namespace TorlaNor.ViewModels;

/// <summary>
/// Camera page for a serial number: a scanned code's text becomes the entered serial number and
/// the user goes on to the serial entry page, which reads it from the session and checks it there.
/// </summary>
public partial class ScanBarCodePageViewModel : BaseViewModel
{
    [ObservableProperty]
    private bool _isScanning = true;

    [ObservableProperty]
    private bool _isAnalyzing = true;

    public ScanBarCodePageViewModel(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }

    /// <summary>
    /// Takes the scanner's BarcodeScanResult; anything else, or an empty text, is no detection.
    /// </summary>
    [RelayCommand]
    private async Task ScanResult(object scanResult)
    {
        if (scanResult is not BarcodeScanResult { Text.Length: > 0 } result || !IsAnalyzing)
            return;

        // Analysis stops at the first code, so one scan sends the user on once.
        IsAnalyzing = false;
        // A MAC address belongs to the serial it was entered with, as on the serial entry page.
        UserSession.EnteredSerialNumber = result.Text;
        UserSession.EnteredMacAddress = string.Empty;
        await GoToEnterSerialNumber();
        IsAnalyzing = true;
    }

    [RelayCommand]
    private Task GoToEnterSerialNumber()
        => ExecuteAsBusy(() => NavigationService.NavigateToAsync(NavigationRootRoutes.EnterSerialNumberRoute));

    [RelayCommand]
    private Task GoBack() => ExecuteAsBusy(() => NavigationService.GoBackAsync());
}

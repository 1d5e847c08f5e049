/*
 * Extends the shared custom popup base with a manual link and an enable flag, and opens that link
 * in the external browser inside the base's ExecuteAsBusy.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;

namespace TorlaNor.ViewModels;

public partial class InstallationReadyPageViewModel : CustomPopupDialogViewModel, IInstallationReadyPageViewModel {

    readonly ILogger? logger;

    public InstallationReadyPageViewModel(
        ILogger logger,
        IServiceProvider serviceProvider
        ) : base(serviceProvider) {
        this.logger = logger;
    }


    [ObservableProperty]
    string? _torlaNorManualUrl = null;

    [ObservableProperty]
    bool _manualDownloadEnabled;


    [RelayCommand]
    private async Task DownloadInstallationGuide() {
        await ExecuteAsBusy(async () => {
            try {
                // A null link ends the command without opening anything. Errors from the browser
                // are logged and do not propagate out of the command.
                if (TorlaNorManualUrl is not null)
                    await Browser.OpenAsync(TorlaNorManualUrl, BrowserLaunchMode.External);
            } catch (Exception ex) {
                logger?.LogError(ex, "Error reporting");
            }
        });
    }
}

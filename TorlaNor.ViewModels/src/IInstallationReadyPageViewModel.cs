/*
 * Gives the installation-ready page a manual URL, a download-enabled flag and an async
 * guide-download command.
 */
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.ViewModels;

public interface IInstallationReadyPageViewModel
{
    string TorlaNorManualUrl { get; set; }

    bool ManualDownloadEnabled { get; set; }

    IAsyncRelayCommand DownloadInstallationGuideCommand { get; }
}

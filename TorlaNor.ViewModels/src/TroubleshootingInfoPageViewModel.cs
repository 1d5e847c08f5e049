/*
 * Provides a troubleshooting information modal with two commands: one closes the modal, and one
 * opens an email to support with a subject and body taken from localized resources.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel.Communication;
using TorlaNor.Localization.TuningPro.LocalizationResources;
namespace TorlaNor.ViewModels;
public partial class TroubleshootingInfoPageViewModel : BaseViewModel
{
    public TroubleshootingInfoPageViewModel(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }
    [RelayCommand]
    private async Task Close()
    {
        await ExecuteAsBusy(async delegate
        {
            await NavigationService.CloseModalAsync(true);
        });
    }
    [RelayCommand]
    private async Task Support()
    {
        await ExecuteAsBusy(async delegate
        {
            // Unlike the support page, this device check runs inside ExecuteAsBusy, so it happens
            // within the busy wrapper. On devices that are not physical the command does nothing.
            if (Microsoft.Maui.Devices.DeviceInfo.DeviceType != Microsoft.Maui.Devices.DeviceType.Physical)
            {
                return;
            }
            try
            {
                EmailMessage emailMessage = new EmailMessage();
                emailMessage.To = new List<string>(1) { AppResources.MailLabel };
                emailMessage.Subject = AppResources.TroubleshootingEmailSubject;
                emailMessage.Body = AppResources.TroubleshootingEmailBody;
                // Exceptions from the composer are swallowed, so a device that cannot send mail
                // leaves the user on the modal.
                await Email.ComposeAsync(emailMessage);
            }
            catch
            {
            }
        });
    }
}

/*
 * Lets the user contact OBD support by phone or by email. The number, address, subject and body
 * template all come from the localized resources. Each command does nothing when the device lacks
 * the capability, and logs any exception instead of rethrowing it, so a failure never breaks the
 * page.
 */
namespace TorlaNor.ViewModels.Obd;

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Common.Maui.Services;
using TorlaNor.Localization.TuningPro.LocalizationResources;
using System;

/// <summary>
/// Obd support viewmodel class
/// </summary>
public partial class ObdSupportPageViewModel : BaseViewModel
{
    /// <summary>
    /// Logger
    /// </summary>
    private ILogger _logger;

    public ObdSupportPageViewModel(IServiceProvider serviceProvider, ILogger logger)
        : base(serviceProvider)
    {
        _logger = logger;
    }

    [RelayCommand]
    private Task GoBack() => ExecuteAsBusy(() => NavigationService.GoBackAsync());

    /// <summary>
    /// Initiate a call to the Obd support
    /// </summary>
    [RelayCommand]
    private void CallSupport()
    {
        try
        {
            // The number is read from the localized resources, so it can differ per language.
            var phoneNumber = AppResources.ObdSupportPhoneCallNumber;
            // On a device without a dialer, nothing happens and no message is shown.
            if (PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open(phoneNumber);
            }
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, $"Failed executing {nameof(CallSupport)}");
        }
    }

    /// <summary>
    /// Initiates sending of a mail to the Obd support team with the serial number
    /// </summary>
    [RelayCommand]
    private async Task SendMail()
    {
        try
        {
            EmailMessage message = new()
            {
                Subject = AppResources.ObdSupportEmailSubject,
                Body = String.Format(AppResources.ObdSupportEmailBody, UserSession.EnteredSerialNumber),
                To = new List<string>() { AppResources.ObdSupportEmailAddress }
            };

            // When mail composition is unsupported, the message is built but never shown.
            if (Email.Default.IsComposeSupported)
            {
                await Email.Default.ComposeAsync(message);
            }
        }        
        catch(Exception ex)
        {
            _logger.LogError(ex, $"Failed executing {nameof(SendMail)}");
        }
    }
}

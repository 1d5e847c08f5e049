/*
 * Fills the support screen with contact details from localized resources and a version string,
 * rebuilt each time the page is shown. Its commands open the web page, the phone dialer or an
 * email composer through MAUI launchers, and each one swallows launcher failures. Analytics events
 * record page visits and web navigation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using TorlaNor.Abstractions.System;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.Data.Abstractions.Configuration;
using TorlaNor.Localization.TuningPro.LocalizationResources;
namespace TorlaNor.ViewModels;
public partial class SupportPageViewModel : BaseViewModel, INavigationAware
{
    private readonly IAppInfoService _appInfoService;
    private readonly IConfigurationService _configurationService;
    /// <summary>
    /// These backing fields produce observable properties that the commands read back, so the
    /// values the view shows are the ones used for the URI and the recipient.
    /// </summary>
    [ObservableProperty]
    private string _distributor;
    [ObservableProperty]
    private string _phone;
    [ObservableProperty]
    private string _mail;
    [ObservableProperty]
    private string _address;
    [ObservableProperty]
    private string _city;
    [ObservableProperty]
    private string _country;
    [ObservableProperty]
    private string _url;
    [ObservableProperty]
    private string _versionNumber;
    public SupportPageViewModel(IAppInfoService appInfoService, IConfigurationService configurationService, IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _appInfoService = appInfoService;
        _configurationService = configurationService;
    }
    /// <summary>
    /// Virtual, so a subclass can supply other contact data. Every field is overwritten on each
    /// call.
    /// </summary>
    public virtual void BindData()
    {
        Distributor = AppResources.CompanyName;
        Phone = AppResources.CallingNumber;
        Mail = AppResources.MailLabel;
        Address = AppResources.AddressLabel;
        City = AppResources.CityLabel;
        Country = AppResources.CountryLabel;
        Url = AppResources.WebPage;
        // The build number is appended only when configuration asks for it. For example, version V
        // and build B give "V (B)" when DisplayFullVersion is true, and just "V" when it is false.
        VersionNumber = _appInfoService.AppVersion + (_configurationService.DisplayFullVersion ? " (" + _appInfoService.AppBuild + ")" : "");
    }
    [RelayCommand]
    private async Task OpenWeb()
    {
        await ExecuteAsBusy(async delegate
        {
            Analytics.TrackEvent(TrackEventNames.NavigatedToShop);
            try
            {
                // The scheme is prefixed here, so Url holds a bare host. A null Url falls back to
                // a fixed host.
                _ = await Launcher.OpenAsync(new Uri("http://" + (Url ?? "www.torlanor.com")));
            }
            catch
            {
            }
        });
    }
    [RelayCommand]
    private async Task CallCenter()
    {
        await ExecuteAsBusy(async delegate
        {
            try
            {
                // The phone number is placed after "tel:" without any reformatting.
                _ = await Launcher.OpenAsync(new Uri("tel:" + Phone));
            }
            catch
            {
            }
        });
    }
    [RelayCommand]
    private async Task SendMail()
    {
        // On emulators and simulators this returns before ExecuteAsBusy, so the busy state is
        // never touched.
        if (Microsoft.Maui.Devices.DeviceInfo.DeviceType != Microsoft.Maui.Devices.DeviceType.Physical)
        {
            return;
        }
        await ExecuteAsBusy(async delegate
        {
            try
            {
                EmailMessage emailMessage = new EmailMessage();
                emailMessage.To = new List<string>(1) { Mail };
                await Email.ComposeAsync(emailMessage);
            }
            catch
            {
            }
        });
    }
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
    }
    public void OnNavigatedFrom(Microsoft.Maui.Controls.NavigatedFromEventArgs parameters)
    {
    }
    /// <summary>
    /// Records the visit and then rebinds, so resource values follow any change of language between
    /// visits.
    /// </summary>
    public void OnNavigatedTo(Microsoft.Maui.Controls.NavigatedToEventArgs parameters)
    {
        Analytics.TrackEvent(TrackEventNames.SupportPageNavigation);
        BindData();
    }
}

/*
 * Extends the shared drive settings model with branding and an info dialog. On each navigation to
 * the page it runs the base handler first, then loads the active car profile with its products to
 * set the logo image, the reseller identifier and the car description. The info command shows a
 * translated message that includes the reseller identifier when one is set. Warm-up timer info is
 * read from the tuning device only after its timer type has been set to deactivated.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using TorlaNor.Abstractions.Types;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.Maui.Navigation;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.TuningPro;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.DevicePeripheral;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Data.Abstractions.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.ViewModels.TuningPro;

public partial class DriveSettingsPageViewModel : global::TorlaNor.ViewModels.DriveSettingsPageViewModel, INavigationAware
{
    private readonly ILogger _logger;
    private IAsyncRelayCommand _infoCommand;
    /// <summary>
    /// Created on first access and then cached; it replaces the base InfoCommand for callers that
    /// use this type.
    /// </summary>
    public new IAsyncRelayCommand InfoCommand => _infoCommand ??= new AsyncRelayCommand(Info);

    [ObservableProperty]
    string _logoImageIdentifier;
    
    [ObservableProperty]
    string _resellerIdentifier;

    public DriveSettingsPageViewModel(
        ICarProfilesRepository carProfilesRepository,
        ISystemBluetoothService systemBluetoothService,
        ISerialNumberValidatorService serialNumberValidatorService,
        IChipModuleManager chipModuleManager,
        IDemoChipModuleManager demoChipModuleManager,
        IWarmupTimerService warmupTimerService,
        IPinContainer pinContainer,
        ITorlaNorSettingsFacade torlaNorSettingsFacade,
        IPeripheralsStatusMonitorService peripheralsStatusMonitorService,
        ILogger logger,
        IServiceProvider serviceProvider,
        IBluetoothAddressResolveService bluetoothAddressResolveService)
        : base(carProfilesRepository, systemBluetoothService, serialNumberValidatorService, chipModuleManager,
            demoChipModuleManager, warmupTimerService, pinContainer, torlaNorSettingsFacade,
            peripheralsStatusMonitorService, logger, serviceProvider, bluetoothAddressResolveService)
    {
        _logger = logger;
    }
    
    Task Info()
    {
        try
        {
            // IsBusy is reset in the finally block as soon as the dialog task is returned, not
            // when the dialog closes, because the method does not await that task.
            IsBusy = true;
            string textMessage = string.IsNullOrEmpty(ResellerIdentifier)
                ? TranslateManager.TranslateKey("DriveSettingsInfo")
                : TranslateManager.TranslateKey("DriveSettingsInfo", ResellerIdentifier);
        
            return DialogService.DisplayInfoMessage(TranslateManager.TranslateKey("DriveSettingsMenuItem"), textMessage);
        } finally {
            IsBusy = false;
        }
    }

    private async Task TryBindingBrandingInfoAsync()
    {
        try
        {
            var activeCarProfile = await CarProfilesRepository.GetActiveCarProfileAsync(loadProducts: true);
            LogoImageIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(UserSession, activeCarProfile);
            // Passing true as the third argument selects a different result, which is stored as
            // the reseller identifier and later used by Info.
            ResellerIdentifier = ViewModelUtils.TryGettingTitleImageIdentifier(UserSession, activeCarProfile, true);
            CarDescription = activeCarProfile.ProfileName;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failing executing TryBindingBrandingInfoAsync...");
        }
    }
    
    protected override async Task<Tuple<WarmupTimerType, int, int>> GetWarmupTimerInfoAsync()
    {
        using var cancellationTokenSource = new CancellationTokenSource();
        // Only the read below gets this 5 second timeout; the deactivate call before it is given
        // no token.
        cancellationTokenSource.CancelAfter(5000);

        await _activeChipModuleManager.TuningBluetoothDevice.SetWarmUpTimerTypeAsync(WarmupTimerType.Deactivated);

        var currentThermoStartInfo = await _activeChipModuleManager.TuningBluetoothDevice.GetWarmupTimerTypeAsync(returnOnlyTimerType: false, cancellationTokenSource.Token);
        
        // A result is returned only when both Item2 and Item3 have values. For example, a type
        // with 10 and 20 becomes a Tuple holding 10 and 20 unwrapped, while a missing value makes
        // the method return null.
        if (currentThermoStartInfo is { Item2: not null, Item3: not null })
            return new Tuple<WarmupTimerType, int, int>(currentThermoStartInfo.Item1,
                currentThermoStartInfo.Item2.Value, currentThermoStartInfo.Item3.Value);

        return null;
    }

    /// <summary>
    /// Uses async void as an event-style handler. The base handler runs first, and exceptions from
    /// the branding load are caught inside TryBindingBrandingInfoAsync.
    /// </summary>
    public async void OnNavigatedTo(NavigatedToEventArgs parameters)
    {
        base.OnNavigatedTo(parameters);
        await TryBindingBrandingInfoAsync();
    }
}

/*
 * Drives a warm-up timer overlay that waits until the engine reaches a temperature threshold or a
 * timed countdown ends. LoadAsync records the timer type, the starting value and the saved
 * threshold. ViewLoadAsync then reads the unit and limiter settings, sets the threshold bounds and
 * subscribes to the timer service. Each service update either refreshes WarmUpTimerValue or leads
 * to CloseWarmupTimerOverlay, which unsubscribes, stops the service, hides the overlay and raises
 * OnWarmupTimerEnd. Threshold edits are sent to the device in Celsius according to the selected
 * type.
 */
#nullable disable

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.ModuleManagement;
using TorlaNor.Abstractions.Types;
using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Managers;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.Data;

namespace TorlaNor.ViewModels.Controls
{
    public partial class SmartWarmupTimerViewModel : ObservableObject, IWarmupTimerViewModel
    {
        /// <summary>
        /// Raised last in CloseWarmupTimerOverlay, after the overlay has already been hidden
        /// through UnloadAsync.
        /// </summary>
        public event Action OnWarmupTimerEnd;

        public IWarmupTimerService WarmupTimerService { get; set; }
        public IChipModuleManager ChipModuleManager { get; set; }
        
        private readonly ITorlaNorSettingsFacade _torlaNorSettingsFacade;
        private readonly ILogger _logger;
        private bool _secondaryCoolantTemp;
        /// <summary>
        /// Counts consecutive temperature updates equal to the stored WarmUpTimerValue. Once it
        /// passes 3, the callback asks the device whether the timer type is still active.
        /// </summary>
        private int _requestsWithSameTemperatureCounter;
        
        /// <summary>
        /// Both values come from LoadAsync and are applied again on every ViewLoadAsync. The
        /// threshold is treated as Celsius and converted when the unit is Fahrenheit.
        /// </summary>
        private int? _initialWarmupTimerThreshold;
        private int? _initialWarmupValue;

        [ObservableProperty] private bool _limiterEnabled;

        private int _warmupTimerTemperatureThreshold;
        public int WarmupTimerTemperatureThreshold
        {
            get => _warmupTimerTemperatureThreshold;
            set
            {
                // Values outside the current [Min, Max] range are silently dropped and raise no
                // change notification, so the bounds must be set before the threshold.
                if (value >= WarmupTimerTemperatureMin && value <= WarmupTimerTemperatureMax)
                    SetProperty(ref _warmupTimerTemperatureThreshold, value);
            }
        }
        private int _warmupTimerTemperatureMin;
        public int WarmupTimerTemperatureMin
        {
            get => _warmupTimerTemperatureMin;
            set
            {
                // Min must stay strictly below Max, and Max strictly above Min. With both at 0,
                // setting Min to 60 first is rejected, which is why Max is always assigned before
                // Min.
                if (value < WarmupTimerTemperatureMax)
                    SetProperty(ref _warmupTimerTemperatureMin, value);
            }
        }
        private int _warmupTimerTemperatureMax;
        public int WarmupTimerTemperatureMax
        {
            get => _warmupTimerTemperatureMax;
            set
            {
                if (value > WarmupTimerTemperatureMin)
                    SetProperty(ref _warmupTimerTemperatureMax, value);
            }
        }
        
        [ObservableProperty] private TemperatureUnit _temperatureUnit;
        [ObservableProperty] private WarmupTimerType? _selectedWarmupTimerType;
        /// <summary>
        /// Set true when the overlay starts closing and reset to false on each load.
        /// </summary>
        [ObservableProperty] private bool _warmupCriteriaReached;
        [ObservableProperty] private int? _warmUpTimerValue;

        [ObservableProperty] private bool _isVisible;

        public SmartWarmupTimerViewModel(IWarmupTimerService warmupTimerService, IChipModuleManager chipModuleManager, ITorlaNorSettingsFacade torlaNorSettingsFacade, ILogger logger)
        {
            _logger = logger;
            
            // Max goes first while Min is still 0. Threshold 70 then falls inside 0..90, and Min
            // 60 is accepted because it is below 90.
            WarmupTimerTemperatureMax = 90;
            WarmupTimerTemperatureThreshold = 70;
            WarmupTimerTemperatureMin = 60;
            
            WarmupTimerService = warmupTimerService;
            
            ChipModuleManager = chipModuleManager;

            _torlaNorSettingsFacade = torlaNorSettingsFacade;

            PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == nameof(IsVisible))
                {
                    var _ = IsVisible;
                }
            };
        }

        private async Task InitWarmupTimerServiceAsync()
        {
            WarmupTimerService.OnWarmUpTimerValueUpdated += WarmupTimerServiceCallbackDelegate;
        }
        
        private async void WarmupTimerServiceCallbackDelegate(object timer, WarmupTimerValueEventArgs timerValueCallback)
        {
            _logger?.LogError($"OnWarmUp TimerValueUpdated {timerValueCallback?.WarmupTimerValue.ToString() ?? "null"}");
            
            // A null value skips both branches and only reaches the service-start check at the
            // end.
            if (timerValueCallback?.WarmupTimerValue != null)
            {
                if (SelectedWarmupTimerType == WarmupTimerType.Oil || SelectedWarmupTimerType == WarmupTimerType.Coolant || SelectedWarmupTimerType == WarmupTimerType.SecondaryCoolant)
                {
                    // Example: with the stored value 50, four more updates of 50 raise the counter
                    // to 4. The fourth one triggers the device check.
                    if (WarmUpTimerValue == timerValueCallback.WarmupTimerValue.Value)
                        _requestsWithSameTemperatureCounter += 1;
                    else
                        _requestsWithSameTemperatureCounter = 0;

                    if (_requestsWithSameTemperatureCounter > 3)
                    {
                        // Returns before WarmUpTimerValue is updated and before the service-start
                        // check. The overlay closes if the device reports a different type or the
                        // check fails; otherwise counting starts again.
                        if(!await IsCurrentWarmupTimerTypeStillActiveAsync())
                            await CloseWarmupTimerOverlay();
                        else
                            _requestsWithSameTemperatureCounter = 0;
                        return;
                    }

                    WarmUpTimerValue = timerValueCallback.WarmupTimerValue.Value;

                    // The threshold is converted to Celsius before the comparison, so the reported
                    // value is treated as Celsius. Example: a 158 °F threshold is compared as 70,
                    // and a reading of 70 closes the overlay.
                    var compareTemperature = TemperatureUnit == TemperatureUnit.Fahrenheit ? 
                        TemperatureHelpers.FahrenheitToCelsius(WarmupTimerTemperatureThreshold) : 
                        WarmupTimerTemperatureThreshold;

                    if (compareTemperature <= WarmUpTimerValue)
                    {
                        await CloseWarmupTimerOverlay();
                        return;
                    }
                }
                else if (SelectedWarmupTimerType == WarmupTimerType.Timed)
                {
                    WarmUpTimerValue = timerValueCallback.WarmupTimerValue.Value;
                    
                    // A timed countdown closes the overlay once it reaches 0 or goes negative.
                    if (0 >= WarmUpTimerValue)
                    {
                        await CloseWarmupTimerOverlay();
                        return;
                    }
                }
            }
            
            // Runs for null values, other types and readings still below the threshold.
            if (!WarmupTimerService.IsStarted)
                await WarmupTimerService.StartAsync(false);
        }

        private async Task<bool> IsCurrentWarmupTimerTypeStillActiveAsync()
        {
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource();
                // An 800 ms limit on the device query. A timeout lands in the catch and yields
                // false, which the callback treats as the type no longer being active.
                cancellationTokenSource.CancelAfter(800);
                var warmupTimerTypeResult = await ChipModuleManager.TuningBluetoothDevice.GetWarmupTimerTypeAsync(true, cancellationTokenSource.Token);

                // Returns true only for a non-null result whose type matches the selection; a null
                // result returns false.
                if (warmupTimerTypeResult != null && warmupTimerTypeResult.Item1 == SelectedWarmupTimerType)
                    return true;
            }
            catch(Exception exception)
            {
                _logger?.LogError($"{nameof(IsCurrentWarmupTimerTypeStillActiveAsync)} failed with  {exception}");
            }

            return false;
        }

        private Task<bool> UpdateWarmupTemperatureThresholdAsync(int? value, CancellationToken cancellationToken = default)
        {
            if (value == null)
                return Task.FromResult(false);
            
            // The int cast truncates the Celsius value, since the device setters receive whole
            // Celsius degrees.
            var temperature = TemperatureUnit == TemperatureUnit.Fahrenheit ? (int)TemperatureHelpers.FahrenheitToCelsius(value.Value) : value.Value;

            try
            {
                // Oil and both coolant types each map to a device setter. Timed or a null type
                // falls through and returns false.
                if (SelectedWarmupTimerType == WarmupTimerType.Oil)
                    return ChipModuleManager.TuningBluetoothDevice.SetOilThresholdTemperatureAsync(temperature, cancellationToken);

                // The task is returned without awaiting, so a failure inside the device call
                // surfaces at the caller's await rather than in this catch.
                if (SelectedWarmupTimerType == WarmupTimerType.Coolant || SelectedWarmupTimerType == WarmupTimerType.SecondaryCoolant)
                    return  ChipModuleManager.TuningBluetoothDevice.SetCoolantThresholdTemperatureAsync(temperature, cancellationToken);
            }
            catch(Exception exception)
            {
                _logger?.LogError($"UpdateWarmupTemperatureThresholdAsync failed with " + exception.Message);
            }

            return Task.FromResult(false);
        }
        
        private async Task CloseWarmupTimerOverlay()
        {
            _logger?.LogError("Close Timer");
            
            // Unsubscribing first stops further updates from re-entering the callback while the
            // close sequence runs.
            WarmupTimerService.OnWarmUpTimerValueUpdated -= WarmupTimerServiceCallbackDelegate;
            
            await WarmupTimerService?.StopAsync();
            
            WarmupCriteriaReached = true;

            // Keeps the overlay visible for one second with WarmupCriteriaReached set before it is
            // hidden.
            await Task.Delay(1000);
            
            await UnloadAsync();
            
            OnWarmupTimerEnd?.Invoke();
        }
        
        private async Task<int?> CountDownOnTimerActionExecutedAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // With a known value, the device is queried on multiples of 5; otherwise the value
                // is decremented locally and floored at 0. Examples: 12 gives 11, 0 gives 0, and
                // 10 asks the device and falls back to 9 if the answer is null.
                if (WarmUpTimerValue != null)
                {
                    // Ping Device during warmup time every 5 second to prevent device from going to sleep
                    if (WarmUpTimerValue % 5 == 0)
                    {
                        _logger?.LogError("CountDown ping device");
                        var countDownTime = await ChipModuleManager.TuningBluetoothDevice.GetWarmUpTimerCountdownAsync();
                        return countDownTime ?? (WarmUpTimerValue > 0 ? WarmUpTimerValue - 1 : 0);
                    }
                    else
                    {
                        return WarmUpTimerValue > 0 ? WarmUpTimerValue - 1 : 0;
                    }
                }
                else
                {
                    // Without a known value, only the device answer is returned, and a null answer
                    // yields null.
                    _logger?.LogError("CountDown ping device");
                    var countDownTime = await ChipModuleManager.TuningBluetoothDevice.GetWarmUpTimerCountdownAsync(cancellationToken);
                    if (countDownTime != null)
                        return countDownTime;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the method returns null.
                _logger?.LogError(e, nameof(CountDownOnTimerActionExecutedAsync) +  " failed with {error}", e.Message);
            }
            
            return null;
        }
        
        private async Task ViewLoadAsync()
        {
            try
            {
                WarmupCriteriaReached = false;
                // Restores the starting value from LoadAsync and clears the repeat counter, so a
                // reload begins from the same state.
                WarmUpTimerValue = _initialWarmupValue;
                _requestsWithSameTemperatureCounter = 0;
                
                var temperatureUnit = await _torlaNorSettingsFacade.GetTemperatureUnitSettingAsync();
                TemperatureUnit = temperatureUnit;
                // Same ordering rule as in the constructor, with min first put back to 0. In
                // Fahrenheit the bounds become 194, 158 and 140, converted from 90, 70 and 60 °C.
                _warmupTimerTemperatureMin = 0;
                WarmupTimerTemperatureMax = TemperatureUnit == TemperatureUnit.Celsius ? 90 : (int)TemperatureHelpers.CelsiusToFahrenheit(90);
                WarmupTimerTemperatureThreshold = TemperatureUnit == TemperatureUnit.Celsius ? 70 : (int)TemperatureHelpers.CelsiusToFahrenheit(70);
                WarmupTimerTemperatureMin = TemperatureUnit == TemperatureUnit.Celsius ? 60 : (int)TemperatureHelpers.CelsiusToFahrenheit(60);

                // Only the temperature types clamp the saved threshold; the timed type keeps the
                // unit default. Celsius examples: a saved 95 becomes 90, 50 becomes 60, and a
                // missing value becomes 70.
                if (SelectedWarmupTimerType == WarmupTimerType.Oil ||
                    SelectedWarmupTimerType == WarmupTimerType.Coolant ||
                    SelectedWarmupTimerType == WarmupTimerType.SecondaryCoolant)
                {
                    var targetValue = TemperatureUnit == TemperatureUnit.Celsius ?
                        _initialWarmupTimerThreshold ?? 70 :
                        (int)TemperatureHelpers.CelsiusToFahrenheit(_initialWarmupTimerThreshold ?? 70);
                    
                    if (targetValue > WarmupTimerTemperatureMax)
                        WarmupTimerTemperatureThreshold = WarmupTimerTemperatureMax;
                    else if (targetValue < WarmupTimerTemperatureMin)
                        WarmupTimerTemperatureThreshold = WarmupTimerTemperatureMin;
                    else
                        WarmupTimerTemperatureThreshold = targetValue;
                }

                var enableLimiter = await _torlaNorSettingsFacade.GetEnableLimiterDuringSmartWarmupTimerSettingAsync();
                LimiterEnabled = enableLimiter ?? false;
                
                await InitWarmupTimerServiceAsync();
            }
            catch(Exception exception)
            {
                _logger?.LogError($"ViewLoadAsync failed with " + exception.Message);

                // Clearing the type makes later callbacks match neither branch. Subscription may
                // never have happened if the failure came earlier.
                SelectedWarmupTimerType = null;
            }
        }

        private async Task ViewUnloadAsync()
        {
            try
            {
                WarmupTimerService.OnWarmUpTimerValueUpdated -= WarmupTimerServiceCallbackDelegate;
                // Errors from unsubscribing or stopping are logged and swallowed, so UnloadAsync
                // still hides the overlay.
                await WarmupTimerService?.StopAsync();
            }
            catch(Exception exception)
            {
                _logger?.LogError($"ViewUnloadAsync failed with " + exception.Message);
            }
        }

        public async Task UnloadAsync()
        {
            await ViewUnloadAsync();
            
            IsVisible = false;
        }
        
        public async Task LoadAsync(Tuple<WarmupTimerType, int, int> initialData)
        {
            // A null tuple leaves the type and both initial values null, so loading uses the unit
            // defaults and skips clamping.
            SelectedWarmupTimerType = initialData?.Item1;
            _initialWarmupValue = initialData?.Item2;
            _initialWarmupTimerThreshold = initialData?.Item3;
            await ViewLoadAsync();
            
            // Set after ViewLoadAsync even when it failed, because that method catches its own
            // exceptions.
            IsVisible = true;
        }

        public IAsyncRelayCommand OpenMenuCommand { get; set; }
        public IAsyncRelayCommand InfoCommand { get; set; }
        
        [RelayCommand]
        private async Task CancelWarmupTimer()
        {
            var result = false;
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource();
            
                // The device gets two seconds to confirm the cancel. Only a true result closes the
                // overlay; a failure, timeout or false answer leaves it open.
                cancellationTokenSource.CancelAfter(2000);
                result = await ChipModuleManager.TuningBluetoothDevice.CancelWarmUpTimerAsync(cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                _logger?.LogError("CancelWarmupTimerCommand failed with: " + e.Message);
            }
            
            if (result)
                await CloseWarmupTimerOverlay();
        }
        
        [RelayCommand]
        private async Task DisableLimiter()
        {
        }
        
        [RelayCommand]
        private async Task WarmupTemperatureThresholdChanged()
        {
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource();
            
                // The boolean from the device is not checked. Failures within the two-second
                // limit, including faults from the returned task, are logged here.
                cancellationTokenSource.CancelAfter(2000);
                await UpdateWarmupTemperatureThresholdAsync(WarmupTimerTemperatureThreshold, cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                _logger?.LogError("WarmupTemperatureThresholdChangedCommand failed with " + e.Message);
            }
        }
    }
}

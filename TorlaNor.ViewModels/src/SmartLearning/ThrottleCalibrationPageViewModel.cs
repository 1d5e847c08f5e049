/*
 * Starts smart calibration: the generated StartCalibrationCommand opens the minimum-signal
 * calibration page modally, with no parameters.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common.Constants;

namespace TorlaNor.ViewModels.SmartLearning;

public partial class ThrottleCalibrationPageViewModel : BaseViewModel
{
    public ThrottleCalibrationPageViewModel(IServiceProvider serviceProvider) : base(serviceProvider) { }

    [RelayCommand]
    private async Task StartCalibration()
    {
        await NavigationService.NavigateToAsync(ModalNavigationRoutes.MinSignalCalibrationRoute, null, true);
    }
}

/*
 * Holds the screen shown after minimum-signal calibration. Its only command moves on to the
 * maximum-signal calibration route, which continues the learning sequence.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common.Constants;
namespace TorlaNor.ViewModels.SmartLearning;
public partial class MinSignalCalibratedPageViewModel
    : BaseViewModel
{
    public MinSignalCalibratedPageViewModel(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }
    [RelayCommand]
    private async Task CalibrateMaximum()
    {
        await NavigationService.NavigateToAsync(ModalNavigationRoutes.MaxSignalCalibrationRoute);
    }
}

/*
 * Holds the confirmation screen shown after the maximum signal has been calibrated. Its one
 * command hands the style manager, the car profile repository and the navigation service to a
 * shared helper that moves on to the connecting-to-controller step.
 */
using CommunityToolkit.Mvvm.Input;
using TorlaNor.Common.Constants;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Data.Abstractions.Data;
namespace TorlaNor.ViewModels.SmartLearning;
public partial class MaxSignalCalibratedPageViewModel
    : BaseViewModel
{
    private readonly IStyleManager _styleManager;
    private readonly ICarProfilesRepository _carProfilesRepository;
    public MaxSignalCalibratedPageViewModel(IStyleManager styleManager, ICarProfilesRepository carProfilesRepository, IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
        _styleManager = styleManager;
        _carProfilesRepository = carProfilesRepository;
    }
    [RelayCommand]
    private async Task FinishCalibration()
    {
        // This is the same helper the calibration page calls on its second failed attempt, so
        // success and final failure both lead to the same next screen.
        await NavigationHelpers.NavigateToConnectingToControllerAsync(_styleManager, _carProfilesRepository, NavigationService);
    }
}

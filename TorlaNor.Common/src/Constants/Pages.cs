/*
 * Lists page identifiers as string constants whose values come from nameof, so each value equals
 * its own field name; FineTunePage, for example, holds "FineTunePage". Because they are const, the
 * text is copied into each caller at build time, and renaming a field also changes the string it
 * yields.
 */
namespace TorlaNor.Common.Constants;

public class Pages
{
    public const string LoadingPage = nameof(LoadingPage);
    public const string LoadingDialogPage = nameof(LoadingDialogPage);

    public const string DriveSettingsPage = nameof(DriveSettingsPage);
    public const string AddFirstProductPage = nameof(AddFirstProductPage);
    public const string EnterSerialPage = nameof(EnterSerialPage);
    public const string FineTunePage = nameof(FineTunePage);
    public const string ScanBarCodePage = nameof(ScanBarCodePage);
    public const string SerialNumberInfoPage = nameof(SerialNumberInfoPage);
    public const string TroubleshootingInfoPage = nameof(TroubleshootingInfoPage);
    public const string MessagePage = nameof(MessagePage);
    public const string SupportPage = nameof(SupportPage);
    public const string SettingsPage = nameof(SettingsPage);
    public const string AutomaticCarConfigUpgradePage = nameof(AutomaticCarConfigUpgradePage);
    public const string SmartSettingsPage = nameof(SmartSettingsPage);
    public const string EngineCodesPage = nameof(EngineCodesPage);
    public const string ConnectionReadyPage = nameof(ConnectionReadyPage);
    public const string InstallationReadyPage = nameof(InstallationReadyPage);
    /// <summary>
    /// SmartCarProfileSettingsPage and RxCarProfileSettingsPage are also the strings behind the
    /// NavigationRoutes entries of the same name.
    /// </summary>
    public const string SmartCarProfileSettingsPage = nameof(SmartCarProfileSettingsPage);
    public const string RxCarProfileSettingsPage = nameof(RxCarProfileSettingsPage);
    public const string CarProfileSettingsPage = nameof(CarProfileSettingsPage);
    public const string CarProfilesSelectionPage = nameof(CarProfilesSelectionPage);
    public const string CarProfilesPage = nameof(CarProfilesPage);
    /// <summary>
    /// Named Popup rather than Page; ModalNavigationRoutes builds CarProfileNewProductRoute from
    /// this same text.
    /// </summary>
    public const string CarProfilesNewProductPopup = nameof(CarProfilesNewProductPopup);
    public const string RxDriveSettingsPage = nameof(RxDriveSettingsPage);
    /// <summary>
    /// The five calibration names from here down repeat those in SmartLearningPages; nameof makes
    /// both sets produce identical strings.
    /// </summary>
    public const string ThrottleCalibrationPage = nameof(ThrottleCalibrationPage);
    public const string MinSignalCalibrationPage = nameof(MinSignalCalibrationPage);
    public const string MinSignalCalibratedPage = nameof(MinSignalCalibratedPage);
    public const string MaxSignalCalibrationPage = nameof(MaxSignalCalibrationPage);
    public const string MaxSignalCalibratedPage = nameof(MaxSignalCalibratedPage);
    public const string ConnectControllerToXlrPage = nameof(ConnectControllerToXlrPage);
}

namespace TorlaNor.Localization.TuningPro.LocalizationResources {
    /// <summary>
    ///  Base strongly typed class for app resources.
    ///  Note that this class is created automatically by StronglyTypedResourceBuilder of Visual Studio when you add or remove any resources from AppResources.resx file.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }

        /// <summary>
        ///  Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorlaNor.Localization.TuningPro.LocalizationResources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  Overrides the current thread's CurrentUICulture property for all
        ///  resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string _AppStoreDiscription {
            get {
                return ResourceManager.GetString("_AppStoreDiscription", resourceCulture);
            }
        }
        
        public static string _AppStoreShortDiscription {
            get {
                return ResourceManager.GetString("_AppStoreShortDiscription", resourceCulture);
            }
        }
        
        public static string _NSBluetoothAlwaysUsageDescription {
            get {
                return ResourceManager.GetString("_NSBluetoothAlwaysUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSBluetoothPeripheralUsageDescription {
            get {
                return ResourceManager.GetString("_NSBluetoothPeripheralUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSCalendarsUsageDescription {
            get {
                return ResourceManager.GetString("_NSCalendarsUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSCameraUsageDescription {
            get {
                return ResourceManager.GetString("_NSCameraUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSLocationAlwaysUsageDescription {
            get {
                return ResourceManager.GetString("_NSLocationAlwaysUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSLocationWhenInUseUsageDescription {
            get {
                return ResourceManager.GetString("_NSLocationWhenInUseUsageDescription", resourceCulture);
            }
        }
        
        public static string _NSPhotoLibraryUsageDescription {
            get {
                return ResourceManager.GetString("_NSPhotoLibraryUsageDescription", resourceCulture);
            }
        }
        
        public static string ActivateAntiTheft {
            get {
                return ResourceManager.GetString("ActivateAntiTheft", resourceCulture);
            }
        }
        
        public static string ActivateSmartFeatures {
            get {
                return ResourceManager.GetString("ActivateSmartFeatures", resourceCulture);
            }
        }
        
        public static string ActiveLimiter {
            get {
                return ResourceManager.GetString("ActiveLimiter", resourceCulture);
            }
        }
        
        public static string ActiveValet {
            get {
                return ResourceManager.GetString("ActiveValet", resourceCulture);
            }
        }
        
        public static string AddNewProduct {
            get {
                return ResourceManager.GetString("AddNewProduct", resourceCulture);
            }
        }
        
        public static string AddProduct {
            get {
                return ResourceManager.GetString("AddProduct", resourceCulture);
            }
        }
        
        public static string AddProductButton {
            get {
                return ResourceManager.GetString("AddProductButton", resourceCulture);
            }
        }
        
        public static string AddProductDescription {
            get {
                return ResourceManager.GetString("AddProductDescription", resourceCulture);
            }
        }
        
        public static string AddProductTitle {
            get {
                return ResourceManager.GetString("AddProductTitle", resourceCulture);
            }
        }
        
        public static string AddressLabel {
            get {
                return ResourceManager.GetString("AddressLabel", resourceCulture);
            }
        }
        
        public static string AddToExistingProfile {
            get {
                return ResourceManager.GetString("AddToExistingProfile", resourceCulture);
            }
        }
        
        public static string AddToNewProfile {
            get {
                return ResourceManager.GetString("AddToNewProfile", resourceCulture);
            }
        }
        
        public static string AppAvailableForLatestVersionsMessage {
            get {
                return ResourceManager.GetString("AppAvailableForLatestVersionsMessage", resourceCulture);
            }
        }
        
        public static string AppleStoreAppLink {
            get {
                return ResourceManager.GetString("AppleStoreAppLink", resourceCulture);
            }
        }
        
        public static string ApplicationSettingsInfo {
            get {
                return ResourceManager.GetString("ApplicationSettingsInfo", resourceCulture);
            }
        }
        
        public static string ApplicationSettingsTitle {
            get {
                return ResourceManager.GetString("ApplicationSettingsTitle", resourceCulture);
            }
        }
        
        public static string AutomaticUpdateLabel {
            get {
                return ResourceManager.GetString("AutomaticUpdateLabel", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string BluetoothEnabled {
            get {
                return ResourceManager.GetString("BluetoothEnabled", resourceCulture);
            }
        }
        
        public static string BluetoothEnabling {
            get {
                return ResourceManager.GetString("BluetoothEnabling", resourceCulture);
            }
        }
        
        public static string BluetoothEnablingTitle {
            get {
                return ResourceManager.GetString("BluetoothEnablingTitle", resourceCulture);
            }
        }
        
        public static string BluetoothPermissionRequiredMessage {
            get {
                return ResourceManager.GetString("BluetoothPermissionRequiredMessage", resourceCulture);
            }
        }
        
        public static string BluetoothPermissionRequiredTitle {
            get {
                return ResourceManager.GetString("BluetoothPermissionRequiredTitle", resourceCulture);
            }
        }
        
        public static string BluetoothTitle {
            get {
                return ResourceManager.GetString("BluetoothTitle", resourceCulture);
            }
        }
        
        public static string CallingNumber {
            get {
                return ResourceManager.GetString("CallingNumber", resourceCulture);
            }
        }
        
        public static string CameraGrantedError {
            get {
                return ResourceManager.GetString("CameraGrantedError", resourceCulture);
            }
        }
        
        public static string CameraMustGranted {
            get {
                return ResourceManager.GetString("CameraMustGranted", resourceCulture);
            }
        }
        
        public static string CarConfigFileNA {
            get {
                return ResourceManager.GetString("CarConfigFileNA", resourceCulture);
            }
        }
        
        public static string CarDataNotStored {
            get {
                return ResourceManager.GetString("CarDataNotStored", resourceCulture);
            }
        }
        
        public static string CarMappingDataNA {
            get {
                return ResourceManager.GetString("CarMappingDataNA", resourceCulture);
            }
        }
        
        public static string CarProfileProductDeleteConfirmation {
            get {
                return ResourceManager.GetString("CarProfileProductDeleteConfirmation", resourceCulture);
            }
        }
        
        public static string CheckingBluetooth {
            get {
                return ResourceManager.GetString("CheckingBluetooth", resourceCulture);
            }
        }
        
        public static string CheckingConfigName {
            get {
                return ResourceManager.GetString("CheckingConfigName", resourceCulture);
            }
        }
        
        public static string CheckingNetwork {
            get {
                return ResourceManager.GetString("CheckingNetwork", resourceCulture);
            }
        }
        
        public static string CheckingPermissions {
            get {
                return ResourceManager.GetString("CheckingPermissions", resourceCulture);
            }
        }
        
        public static string ChipSerialNumber {
            get {
                return ResourceManager.GetString("ChipSerialNumber", resourceCulture);
            }
        }
        
        public static string ChipTuningDeactivatedMessage {
            get {
                return ResourceManager.GetString("ChipTuningDeactivatedMessage", resourceCulture);
            }
        }
        
        public static string ChipTuningDeactivatedTitle {
            get {
                return ResourceManager.GetString("ChipTuningDeactivatedTitle", resourceCulture);
            }
        }
        
        public static string ChipTuningManualModeDeactivatedMessage {
            get {
                return ResourceManager.GetString("ChipTuningManualModeDeactivatedMessage", resourceCulture);
            }
        }
        
        public static string CityLabel {
            get {
                return ResourceManager.GetString("CityLabel", resourceCulture);
            }
        }
        
        public static string ClearButton {
            get {
                return ResourceManager.GetString("ClearButton", resourceCulture);
            }
        }
        
        public static string ClearDevice {
            get {
                return ResourceManager.GetString("ClearDevice", resourceCulture);
            }
        }
        
        public static string ClearDeviceListLabel {
            get {
                return ResourceManager.GetString("ClearDeviceListLabel", resourceCulture);
            }
        }
        
        public static string ClearListError {
            get {
                return ResourceManager.GetString("ClearListError", resourceCulture);
            }
        }
        
        public static string ClearListTitle {
            get {
                return ResourceManager.GetString("ClearListTitle", resourceCulture);
            }
        }
        
        public static string CloseButton {
            get {
                return ResourceManager.GetString("CloseButton", resourceCulture);
            }
        }
        
        public static string CompanyName {
            get {
                return ResourceManager.GetString("CompanyName", resourceCulture);
            }
        }
        
        public static string ConfigUpgradeSuccessful {
            get {
                return ResourceManager.GetString("ConfigUpgradeSuccessful", resourceCulture);
            }
        }
        
        public static string ConfigUploadConfirmation {
            get {
                return ResourceManager.GetString("ConfigUploadConfirmation", resourceCulture);
            }
        }
        
        public static string ConfigUploadFailed {
            get {
                return ResourceManager.GetString("ConfigUploadFailed", resourceCulture);
            }
        }
        
        public static string ConfigUploadStartedWait {
            get {
                return ResourceManager.GetString("ConfigUploadStartedWait", resourceCulture);
            }
        }
        
        public static string ConfigUploadSucceded {
            get {
                return ResourceManager.GetString("ConfigUploadSucceded", resourceCulture);
            }
        }
        
        public static string ConfigUploadTitle {
            get {
                return ResourceManager.GetString("ConfigUploadTitle", resourceCulture);
            }
        }
        
        public static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }
        
        public static string ConnectButton {
            get {
                return ResourceManager.GetString("ConnectButton", resourceCulture);
            }
        }
        
        public static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        public static string ConnectionErrorTitle {
            get {
                return ResourceManager.GetString("ConnectionErrorTitle", resourceCulture);
            }
        }
        
        public static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }
        
        public static string ConnectWithController {
            get {
                return ResourceManager.GetString("ConnectWithController", resourceCulture);
            }
        }
        
        public static string ConnectWithObdDongle {
            get {
                return ResourceManager.GetString("ConnectWithObdDongle", resourceCulture);
            }
        }
        
        public static string CountDownSlideToSkip {
            get {
                return ResourceManager.GetString("CountDownSlideToSkip", resourceCulture);
            }
        }
        
        public static string CountDownWarmupTimerLabel {
            get {
                return ResourceManager.GetString("CountDownWarmupTimerLabel", resourceCulture);
            }
        }
        
        public static string CountryLabel {
            get {
                return ResourceManager.GetString("CountryLabel", resourceCulture);
            }
        }
        
        public static string CustomerLabel {
            get {
                return ResourceManager.GetString("CustomerLabel", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationText {
            get {
                return ResourceManager.GetString("DeleteConfirmationText", resourceCulture);
            }
        }
        
        public static string DeleteProduct {
            get {
                return ResourceManager.GetString("DeleteProduct", resourceCulture);
            }
        }
        
        public static string DeleteProfileConfirmation {
            get {
                return ResourceManager.GetString("DeleteProfileConfirmation", resourceCulture);
            }
        }
        
        public static string DemoMenuItem {
            get {
                return ResourceManager.GetString("DemoMenuItem", resourceCulture);
            }
        }
        
        public static string DeviceEnteringBarCodeDescription {
            get {
                return ResourceManager.GetString("DeviceEnteringBarCodeDescription", resourceCulture);
            }
        }
        
        public static string DeviceHasNoBluetooth {
            get {
                return ResourceManager.GetString("DeviceHasNoBluetooth", resourceCulture);
            }
        }
        
        public static string DevicePairingFailed {
            get {
                return ResourceManager.GetString("DevicePairingFailed", resourceCulture);
            }
        }
        
        public static string DownloadButton {
            get {
                return ResourceManager.GetString("DownloadButton", resourceCulture);
            }
        }
        
        public static string DriveModeTitle {
            get {
                return ResourceManager.GetString("DriveModeTitle", resourceCulture);
            }
        }
        
        public static string DriveSettingsInfo {
            get {
                return ResourceManager.GetString("DriveSettingsInfo", resourceCulture);
            }
        }
        
        public static string DriveSettingsInfo_134760 {
            get {
                return ResourceManager.GetString("DriveSettingsInfo_134760", resourceCulture);
            }
        }
        
        public static string DriveSettingsMenuItem {
            get {
                return ResourceManager.GetString("DriveSettingsMenuItem", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EnterLabel {
            get {
                return ResourceManager.GetString("EnterLabel", resourceCulture);
            }
        }
        
        public static string ErrorAddingNewProduct {
            get {
                return ResourceManager.GetString("ErrorAddingNewProduct", resourceCulture);
            }
        }
        
        public static string ErrorCheck {
            get {
                return ResourceManager.GetString("ErrorCheck", resourceCulture);
            }
        }
        
        public static string ErrorClearingDevice {
            get {
                return ResourceManager.GetString("ErrorClearingDevice", resourceCulture);
            }
        }
        
        public static string ErrorDisTuning {
            get {
                return ResourceManager.GetString("ErrorDisTuning", resourceCulture);
            }
        }
        
        public static string ErrorLoadingCarProfiles {
            get {
                return ResourceManager.GetString("ErrorLoadingCarProfiles", resourceCulture);
            }
        }
        
        public static string ErrorLoadingRegisteredProducts {
            get {
                return ResourceManager.GetString("ErrorLoadingRegisteredProducts", resourceCulture);
            }
        }
        
        public static string ErrorLocPermissionGranted {
            get {
                return ResourceManager.GetString("ErrorLocPermissionGranted", resourceCulture);
            }
        }
        
        public static string ErrorNavigationBack {
            get {
                return ResourceManager.GetString("ErrorNavigationBack", resourceCulture);
            }
        }
        
        public static string ErrorPermissionNearByDevicesGranted {
            get {
                return ResourceManager.GetString("ErrorPermissionNearByDevicesGranted", resourceCulture);
            }
        }
        
        public static string ErrorSavingWarmupTimer {
            get {
                return ResourceManager.GetString("ErrorSavingWarmupTimer", resourceCulture);
            }
        }
        
        public static string ErrorSettingDriveMode {
            get {
                return ResourceManager.GetString("ErrorSettingDriveMode", resourceCulture);
            }
        }
        
        public static string ErrorSettingWarmupTimer {
            get {
                return ResourceManager.GetString("ErrorSettingWarmupTimer", resourceCulture);
            }
        }
        
        public static string ErrorSystemLocPermissionEnableQuestion {
            get {
                return ResourceManager.GetString("ErrorSystemLocPermissionEnableQuestion", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        public static string FineTuningButton {
            get {
                return ResourceManager.GetString("FineTuningButton", resourceCulture);
            }
        }
        
        public static string FineTuningInfo {
            get {
                return ResourceManager.GetString("FineTuningInfo", resourceCulture);
            }
        }
        
        public static string FineTuningInfoXlr {
            get {
                return ResourceManager.GetString("FineTuningInfoXlr", resourceCulture);
            }
        }
        
        public static string FineTuningTitle {
            get {
                return ResourceManager.GetString("FineTuningTitle", resourceCulture);
            }
        }
        
        public static string FinishedWithErrors {
            get {
                return ResourceManager.GetString("FinishedWithErrors", resourceCulture);
            }
        }
        
        public static string Finishing {
            get {
                return ResourceManager.GetString("Finishing", resourceCulture);
            }
        }
        
        public static string GeneralSaveError {
            get {
                return ResourceManager.GetString("GeneralSaveError", resourceCulture);
            }
        }
        
        public static string GettingCarData {
            get {
                return ResourceManager.GetString("GettingCarData", resourceCulture);
            }
        }
        
        public static string GetYoursTodayLabel {
            get {
                return ResourceManager.GetString("GetYoursTodayLabel", resourceCulture);
            }
        }
        
        public static string GooglePlayAppLink {
            get {
                return ResourceManager.GetString("GooglePlayAppLink", resourceCulture);
            }
        }
        
        public static string GoToCarista {
            get {
                return ResourceManager.GetString("GoToCarista", resourceCulture);
            }
        }
        
        public static string Gts5ReadingBarCodeLabel {
            get {
                return ResourceManager.GetString("Gts5ReadingBarCodeLabel", resourceCulture);
            }
        }
        
        public static string GtsReadingBarCodeLabel {
            get {
                return ResourceManager.GetString("GtsReadingBarCodeLabel", resourceCulture);
            }
        }
        
        public static string InfoPageTitle {
            get {
                return ResourceManager.GetString("InfoPageTitle", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LocPermissionGranted {
            get {
                return ResourceManager.GetString("LocPermissionGranted", resourceCulture);
            }
        }
        
        public static string Mail {
            get {
                return ResourceManager.GetString("Mail", resourceCulture);
            }
        }
        
        public static string MailLabel {
            get {
                return ResourceManager.GetString("MailLabel", resourceCulture);
            }
        }
        
        public static string ManageSerialInfo {
            get {
                return ResourceManager.GetString("ManageSerialInfo", resourceCulture);
            }
        }
        
        public static string ManageSerialMenuItem {
            get {
                return ResourceManager.GetString("ManageSerialMenuItem", resourceCulture);
            }
        }
        
        public static string ManaulModeAboutLabel {
            get {
                return ResourceManager.GetString("ManaulModeAboutLabel", resourceCulture);
            }
        }
        
        public static string ManaulModeAboutTitle {
            get {
                return ResourceManager.GetString("ManaulModeAboutTitle", resourceCulture);
            }
        }
        
        public static string ManualModeMenuItem {
            get {
                return ResourceManager.GetString("ManualModeMenuItem", resourceCulture);
            }
        }
        
        public static string MappingDataNotStored {
            get {
                return ResourceManager.GetString("MappingDataNotStored", resourceCulture);
            }
        }
        
        public static string MaybeLater {
            get {
                return ResourceManager.GetString("MaybeLater", resourceCulture);
            }
        }
        
        public static string NetworkInfo {
            get {
                return ResourceManager.GetString("NetworkInfo", resourceCulture);
            }
        }
        
        public static string NetworkRequired {
            get {
                return ResourceManager.GetString("NetworkRequired", resourceCulture);
            }
        }
        
        public static string NextButton {
            get {
                return ResourceManager.GetString("NextButton", resourceCulture);
            }
        }
        
        public static string NoButton {
            get {
                return ResourceManager.GetString("NoButton", resourceCulture);
            }
        }
        
        public static string NoCarInRCSystem {
            get {
                return ResourceManager.GetString("NoCarInRCSystem", resourceCulture);
            }
        }
        
        public static string NoModules {
            get {
                return ResourceManager.GetString("NoModules", resourceCulture);
            }
        }
        
        public static string NoModulesFound {
            get {
                return ResourceManager.GetString("NoModulesFound", resourceCulture);
            }
        }
        
        public static string NoProductYetTitle {
            get {
                return ResourceManager.GetString("NoProductYetTitle", resourceCulture);
            }
        }
        
        public static string NotSupportedInDemoMode {
            get {
                return ResourceManager.GetString("NotSupportedInDemoMode", resourceCulture);
            }
        }
        
        public static string NoUpdatesForYourCar {
            get {
                return ResourceManager.GetString("NoUpdatesForYourCar", resourceCulture);
            }
        }
        
        public static string OfflineMode {
            get {
                return ResourceManager.GetString("OfflineMode", resourceCulture);
            }
        }
        
        public static string OkMessage {
            get {
                return ResourceManager.GetString("OkMessage", resourceCulture);
            }
        }
        
        public static string OrLabel {
            get {
                return ResourceManager.GetString("OrLabel", resourceCulture);
            }
        }
        
        public static string PairDeviceTitle {
            get {
                return ResourceManager.GetString("PairDeviceTitle", resourceCulture);
            }
        }
        
        public static string PairDeviceTuningMessage {
            get {
                return ResourceManager.GetString("PairDeviceTuningMessage", resourceCulture);
            }
        }
        
        public static string PermissionNearByDevicesMessage {
            get {
                return ResourceManager.GetString("PermissionNearByDevicesMessage", resourceCulture);
            }
        }
        
        public static string PhoneLabel {
            get {
                return ResourceManager.GetString("PhoneLabel", resourceCulture);
            }
        }
        
        public static string Pin {
            get {
                return ResourceManager.GetString("Pin", resourceCulture);
            }
        }
        
        public static string ProductAlreadyRegistered {
            get {
                return ResourceManager.GetString("ProductAlreadyRegistered", resourceCulture);
            }
        }
        
        public static string ProfileList {
            get {
                return ResourceManager.GetString("ProfileList", resourceCulture);
            }
        }
        
        public static string ProfileSelection {
            get {
                return ResourceManager.GetString("ProfileSelection", resourceCulture);
            }
        }
        
        public static string ProfilesMenuItem {
            get {
                return ResourceManager.GetString("ProfilesMenuItem", resourceCulture);
            }
        }
        
        public static string TorlaNorAndXLRDescription {
            get {
                return ResourceManager.GetString("TorlaNorAndXLRDescription", resourceCulture);
            }
        }
        
        public static string TorlaNorAndXLRTitle {
            get {
                return ResourceManager.GetString("TorlaNorAndXLRTitle", resourceCulture);
            }
        }
        
        public static string ReadyForConnectionDescription {
            get {
                return ResourceManager.GetString("ReadyForConnectionDescription", resourceCulture);
            }
        }
        
        public static string ReadyForConnectionIgnitionDescription {
            get {
                return ResourceManager.GetString("ReadyForConnectionIgnitionDescription", resourceCulture);
            }
        }
        
        public static string ReadyForConnectionProceedDescription {
            get {
                return ResourceManager.GetString("ReadyForConnectionProceedDescription", resourceCulture);
            }
        }
        
        public static string ReadyForConnectionTitle {
            get {
                return ResourceManager.GetString("ReadyForConnectionTitle", resourceCulture);
            }
        }
        
        public static string ReadyForInstallationDescription {
            get {
                return ResourceManager.GetString("ReadyForInstallationDescription", resourceCulture);
            }
        }
        
        public static string ReadyForInstallationSubDescription {
            get {
                return ResourceManager.GetString("ReadyForInstallationSubDescription", resourceCulture);
            }
        }
        
        public static string ReadyForInstallationTitle {
            get {
                return ResourceManager.GetString("ReadyForInstallationTitle", resourceCulture);
            }
        }
        
        public static string RxSerialNumber {
            get {
                return ResourceManager.GetString("RxSerialNumber", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string ScanBottomMessage {
            get {
                return ResourceManager.GetString("ScanBottomMessage", resourceCulture);
            }
        }
        
        public static string ScanLabel {
            get {
                return ResourceManager.GetString("ScanLabel", resourceCulture);
            }
        }
        
        public static string ScannerButton {
            get {
                return ResourceManager.GetString("ScannerButton", resourceCulture);
            }
        }
        
        public static string ScanTopMessage {
            get {
                return ResourceManager.GetString("ScanTopMessage", resourceCulture);
            }
        }
        
        public static string ScanTopTitle {
            get {
                return ResourceManager.GetString("ScanTopTitle", resourceCulture);
            }
        }
        
        public static string SearchButton {
            get {
                return ResourceManager.GetString("SearchButton", resourceCulture);
            }
        }
        
        public static string SearchForUpdatesNowLabel {
            get {
                return ResourceManager.GetString("SearchForUpdatesNowLabel", resourceCulture);
            }
        }
        
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        public static string SerialNumberChecking {
            get {
                return ResourceManager.GetString("SerialNumberChecking", resourceCulture);
            }
        }
        
        public static string SerialNumberLocationTitle {
            get {
                return ResourceManager.GetString("SerialNumberLocationTitle", resourceCulture);
            }
        }
        
        public static string SerialNumberMandatoryLabel {
            get {
                return ResourceManager.GetString("SerialNumberMandatoryLabel", resourceCulture);
            }
        }
        
        public static string SerialNumberValidationTitle {
            get {
                return ResourceManager.GetString("SerialNumberValidationTitle", resourceCulture);
            }
        }
        
        public static string SettingInitialSportMode {
            get {
                return ResourceManager.GetString("SettingInitialSportMode", resourceCulture);
            }
        }
        
        public static string SettingInitialSportModeFailed {
            get {
                return ResourceManager.GetString("SettingInitialSportModeFailed", resourceCulture);
            }
        }
        
        public static string SettingsMenuItem {
            get {
                return ResourceManager.GetString("SettingsMenuItem", resourceCulture);
            }
        }
        
        public static string ShopNowButton {
            get {
                return ResourceManager.GetString("ShopNowButton", resourceCulture);
            }
        }
        
        public static string SkipButton {
            get {
                return ResourceManager.GetString("SkipButton", resourceCulture);
            }
        }
        
        public static string SlideToSkip {
            get {
                return ResourceManager.GetString("SlideToSkip", resourceCulture);
            }
        }
        
        public static string StartCheckingForNewUpdates {
            get {
                return ResourceManager.GetString("StartCheckingForNewUpdates", resourceCulture);
            }
        }
        
        public static string StartingCarConfigUpload {
            get {
                return ResourceManager.GetString("StartingCarConfigUpload", resourceCulture);
            }
        }
        
        public static string StartInLabel {
            get {
                return ResourceManager.GetString("StartInLabel", resourceCulture);
            }
        }
        
        public static string StartRegisteringProduct {
            get {
                return ResourceManager.GetString("StartRegisteringProduct", resourceCulture);
            }
        }
        
        public static string StartScanning {
            get {
                return ResourceManager.GetString("StartScanning", resourceCulture);
            }
        }
        
        public static string StopDemoMenuItem {
            get {
                return ResourceManager.GetString("StopDemoMenuItem", resourceCulture);
            }
        }
        
        public static string StoringCarData {
            get {
                return ResourceManager.GetString("StoringCarData", resourceCulture);
            }
        }
        
        public static string StoringMappingPresets {
            get {
                return ResourceManager.GetString("StoringMappingPresets", resourceCulture);
            }
        }
        
        public static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        public static string SupportMenuItem {
            get {
                return ResourceManager.GetString("SupportMenuItem", resourceCulture);
            }
        }
        
        public static string SwitchCar {
            get {
                return ResourceManager.GetString("SwitchCar", resourceCulture);
            }
        }
        
        public static string SwitchToLabel {
            get {
                return ResourceManager.GetString("SwitchToLabel", resourceCulture);
            }
        }
        
        public static string SyncClockWithController {
            get {
                return ResourceManager.GetString("SyncClockWithController", resourceCulture);
            }
        }
        
        public static string SyncTime {
            get {
                return ResourceManager.GetString("SyncTime", resourceCulture);
            }
        }
        
        public static string TemperatureValue {
            get {
                return ResourceManager.GetString("TemperatureValue", resourceCulture);
            }
        }
        
        public static string ThrottleCalibration {
            get {
                return ResourceManager.GetString("ThrottleCalibration", resourceCulture);
            }
        }
        
        public static string TitlePermission {
            get {
                return ResourceManager.GetString("TitlePermission", resourceCulture);
            }
        }
        
        public static string TitlePermissions {
            get {
                return ResourceManager.GetString("TitlePermissions", resourceCulture);
            }
        }
        
        public static string ToUseRCApp {
            get {
                return ResourceManager.GetString("ToUseRCApp", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubsection1 {
            get {
                return ResourceManager.GetString("TroubleshootingSubsection1", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubsection2 {
            get {
                return ResourceManager.GetString("TroubleshootingSubsection2", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubsection3 {
            get {
                return ResourceManager.GetString("TroubleshootingSubsection3", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubsection4 {
            get {
                return ResourceManager.GetString("TroubleshootingSubsection4", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubtitle1 {
            get {
                return ResourceManager.GetString("TroubleshootingSubtitle1", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubtitle2 {
            get {
                return ResourceManager.GetString("TroubleshootingSubtitle2", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubtitle3 {
            get {
                return ResourceManager.GetString("TroubleshootingSubtitle3", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubtitle4 {
            get {
                return ResourceManager.GetString("TroubleshootingSubtitle4", resourceCulture);
            }
        }
        
        public static string TroubleshootingTitle {
            get {
                return ResourceManager.GetString("TroubleshootingTitle", resourceCulture);
            }
        }
        
        public static string TryAgainButton {
            get {
                return ResourceManager.GetString("TryAgainButton", resourceCulture);
            }
        }
        
        public static string TuningAlreadyInSelectedProfile {
            get {
                return ResourceManager.GetString("TuningAlreadyInSelectedProfile", resourceCulture);
            }
        }
        
        public static string TuningOfflineText {
            get {
                return ResourceManager.GetString("TuningOfflineText", resourceCulture);
            }
        }
        
        public static string TuningOnlineText {
            get {
                return ResourceManager.GetString("TuningOnlineText", resourceCulture);
            }
        }
        
        public static string UploadingNewConfigFile {
            get {
                return ResourceManager.GetString("UploadingNewConfigFile", resourceCulture);
            }
        }
        
        public static string UseAppThemeLightDark {
            get {
                return ResourceManager.GetString("UseAppThemeLightDark", resourceCulture);
            }
        }
        
        public static string UseSystemTheme {
            get {
                return ResourceManager.GetString("UseSystemTheme", resourceCulture);
            }
        }
        
        public static string ValidatingAndChecking {
            get {
                return ResourceManager.GetString("ValidatingAndChecking", resourceCulture);
            }
        }
        
        public static string WarmupTimerCancellationFailed {
            get {
                return ResourceManager.GetString("WarmupTimerCancellationFailed", resourceCulture);
            }
        }
        
        public static string WarmupTimerLabel {
            get {
                return ResourceManager.GetString("WarmupTimerLabel", resourceCulture);
            }
        }
        
        public static string WarmupTimerLoadingText {
            get {
                return ResourceManager.GetString("WarmupTimerLoadingText", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string WebPage {
            get {
                return ResourceManager.GetString("WebPage", resourceCulture);
            }
        }
        
        public static string WrongSerialNumberDescription {
            get {
                return ResourceManager.GetString("WrongSerialNumberDescription", resourceCulture);
            }
        }
        
        public static string WrongSerialNumberTitle {
            get {
                return ResourceManager.GetString("WrongSerialNumberTitle", resourceCulture);
            }
        }
        
        public static string Xlr5ReadingBarCodeLabel {
            get {
                return ResourceManager.GetString("Xlr5ReadingBarCodeLabel", resourceCulture);
            }
        }
        
        public static string XlrAlreadyInSelectedProfile {
            get {
                return ResourceManager.GetString("XlrAlreadyInSelectedProfile", resourceCulture);
            }
        }
        
        public static string XlrOfflineText {
            get {
                return ResourceManager.GetString("XlrOfflineText", resourceCulture);
            }
        }
        
        public static string XlrOnlineText {
            get {
                return ResourceManager.GetString("XlrOnlineText", resourceCulture);
            }
        }
        
        public static string XlrReadingBarCodeLabel {
            get {
                return ResourceManager.GetString("XlrReadingBarCodeLabel", resourceCulture);
            }
        }
        
        public static string XlrSerialNumber {
            get {
                return ResourceManager.GetString("XlrSerialNumber", resourceCulture);
            }
        }
        
        public static string YesButton {
            get {
                return ResourceManager.GetString("YesButton", resourceCulture);
            }
        }
        
        public static string YourCar {
            get {
                return ResourceManager.GetString("YourCar", resourceCulture);
            }
        }
        
        public static string YourCurrentDriveModeDoesNotMatchAnyOfPresetProfiles {
            get {
                return ResourceManager.GetString("YourCurrentDriveModeDoesNotMatchAnyOfPresetProfiles", resourceCulture);
            }
        }
        
        public static string YourProducts {
            get {
                return ResourceManager.GetString("YourProducts", resourceCulture);
            }
        }
        
        public static string AddNewControllerFailedMessage {
            get {
                return ResourceManager.GetString("AddNewControllerFailedMessage", resourceCulture);
            }
        }
        
        public static string AddNewControllerSendReportFailedMessage {
            get {
                return ResourceManager.GetString("AddNewControllerSendReportFailedMessage", resourceCulture);
            }
        }
        
        public static string AddNewObdDongleFailedMessage {
            get {
                return ResourceManager.GetString("AddNewObdDongleFailedMessage", resourceCulture);
            }
        }
        
        public static string AddNewObdDongleSendReportFailedMessage {
            get {
                return ResourceManager.GetString("AddNewObdDongleSendReportFailedMessage", resourceCulture);
            }
        }
        
        public static string AddOBDorControllerWarning {
            get {
                return ResourceManager.GetString("AddOBDorControllerWarning", resourceCulture);
            }
        }
        
        public static string AutomaticRedirectionToDrivingModeMessage {
            get {
                return ResourceManager.GetString("AutomaticRedirectionToDrivingModeMessage", resourceCulture);
            }
        }
        
        public static string CarProfileMustBeSelected {
            get {
                return ResourceManager.GetString("CarProfileMustBeSelected", resourceCulture);
            }
        }
        
        public static string CommunicationFailWithObdMessage {
            get {
                return ResourceManager.GetString("CommunicationFailWithObdMessage", resourceCulture);
            }
        }
        
        public static string CommunicationFailWithObdTitle {
            get {
                return ResourceManager.GetString("CommunicationFailWithObdTitle", resourceCulture);
            }
        }
        
        public static string ConnectToControllerFailed {
            get {
                return ResourceManager.GetString("ConnectToControllerFailed", resourceCulture);
            }
        }
        
        public static string ConnectToControllerFailedText {
            get {
                return ResourceManager.GetString("ConnectToControllerFailedText", resourceCulture);
            }
        }
        
        public static string ConnectToControllerFailedTextRepeatText {
            get {
                return ResourceManager.GetString("ConnectToControllerFailedTextRepeatText", resourceCulture);
            }
        }
        
        public static string ConnectToObdFailed {
            get {
                return ResourceManager.GetString("ConnectToObdFailed", resourceCulture);
            }
        }
        
        public static string ConnectingToObdDongleFailedText {
            get {
                return ResourceManager.GetString("ConnectingToObdDongleFailedText", resourceCulture);
            }
        }
        
        public static string ConnectingToObdDongleFailedTitle {
            get {
                return ResourceManager.GetString("ConnectingToObdDongleFailedTitle", resourceCulture);
            }
        }
        
        public static string ControllerConnectionInfoMessage {
            get {
                return ResourceManager.GetString("ControllerConnectionInfoMessage", resourceCulture);
            }
        }
        
        public static string ControllerConnectionInfoTitle {
            get {
                return ResourceManager.GetString("ControllerConnectionInfoTitle", resourceCulture);
            }
        }
        
        public static string ControllerSerialNumberValidMessage {
            get {
                return ResourceManager.GetString("ControllerSerialNumberValidMessage", resourceCulture);
            }
        }
        
        public static string DeleteOdbDongleConfirmation {
            get {
                return ResourceManager.GetString("DeleteOdbDongleConfirmation", resourceCulture);
            }
        }
        
        public static string EnableSmartFeaturesMessage {
            get {
                return ResourceManager.GetString("EnableSmartFeaturesMessage", resourceCulture);
            }
        }
        
        public static string EnableSmartFeaturesTitle {
            get {
                return ResourceManager.GetString("EnableSmartFeaturesTitle", resourceCulture);
            }
        }
        
        public static string ErrorLoadingFineTuningData {
            get {
                return ResourceManager.GetString("ErrorLoadingFineTuningData", resourceCulture);
            }
        }
        
        public static string ErrorNotificationsMenuItem {
            get {
                return ResourceManager.GetString("ErrorNotificationsMenuItem", resourceCulture);
            }
        }
        
        public static string FirstCheckDoneMessage {
            get {
                return ResourceManager.GetString("FirstCheckDoneMessage", resourceCulture);
            }
        }
        
        public static string FirstCheckDoneWithErrorsMessage {
            get {
                return ResourceManager.GetString("FirstCheckDoneWithErrorsMessage", resourceCulture);
            }
        }
        
        public static string LearningFailedRepeatText {
            get {
                return ResourceManager.GetString("LearningFailedRepeatText", resourceCulture);
            }
        }
        
        public static string LearningFailedText {
            get {
                return ResourceManager.GetString("LearningFailedText", resourceCulture);
            }
        }
        
        public static string LearningFailedTitle {
            get {
                return ResourceManager.GetString("LearningFailedTitle", resourceCulture);
            }
        }
        
        public static string NoOdbErrorDetectedTitle {
            get {
                return ResourceManager.GetString("NoOdbErrorDetectedTitle", resourceCulture);
            }
        }
        
        public static string ObdConnectionInfoMessage {
            get {
                return ResourceManager.GetString("ObdConnectionInfoMessage", resourceCulture);
            }
        }
        
        public static string ObdConnectionInfoTitle {
            get {
                return ResourceManager.GetString("ObdConnectionInfoTitle", resourceCulture);
            }
        }
        
        public static string ObdDescriptionNotAvailable {
            get {
                return ResourceManager.GetString("ObdDescriptionNotAvailable", resourceCulture);
            }
        }
        
        public static string ObdDongleSerialNumberValidMessage {
            get {
                return ResourceManager.GetString("ObdDongleSerialNumberValidMessage", resourceCulture);
            }
        }
        
        public static string ObdSearchForObdDevice {
            get {
                return ResourceManager.GetString("ObdSearchForObdDevice", resourceCulture);
            }
        }
        
        public static string ObdSupportEmailAddress {
            get {
                return ResourceManager.GetString("ObdSupportEmailAddress", resourceCulture);
            }
        }
        
        public static string ObdSupportEmailBody {
            get {
                return ResourceManager.GetString("ObdSupportEmailBody", resourceCulture);
            }
        }
        
        public static string ObdSupportEmailSubject {
            get {
                return ResourceManager.GetString("ObdSupportEmailSubject", resourceCulture);
            }
        }
        
        public static string ObdSupportPhoneCallNumber {
            get {
                return ResourceManager.GetString("ObdSupportPhoneCallNumber", resourceCulture);
            }
        }
        
        public static string PairDeviceRxMessage {
            get {
                return ResourceManager.GetString("PairDeviceRxMessage", resourceCulture);
            }
        }
        
        public static string PairDeviceXlrMessage {
            get {
                return ResourceManager.GetString("PairDeviceXlrMessage", resourceCulture);
            }
        }
        
        public static string ReadingOdb2ErrorsMessage {
            get {
                return ResourceManager.GetString("ReadingOdb2ErrorsMessage", resourceCulture);
            }
        }
        
        public static string RemoveControllerFailedMessage {
            get {
                return ResourceManager.GetString("RemoveControllerFailedMessage", resourceCulture);
            }
        }
        
        public static string RemoveControllerSendReportFailedMessage {
            get {
                return ResourceManager.GetString("RemoveControllerSendReportFailedMessage", resourceCulture);
            }
        }
        
        public static string RemoveObdDongleFailedMessage {
            get {
                return ResourceManager.GetString("RemoveObdDongleFailedMessage", resourceCulture);
            }
        }
        
        public static string RemoveObdDongleSendReportFailedMessage {
            get {
                return ResourceManager.GetString("RemoveObdDongleSendReportFailedMessage", resourceCulture);
            }
        }
        
        public static string RxDriveSettingsInfo {
            get {
                return ResourceManager.GetString("RxDriveSettingsInfo", resourceCulture);
            }
        }
        
        public static string RxDriveSettingsMenuItem {
            get {
                return ResourceManager.GetString("RxDriveSettingsMenuItem", resourceCulture);
            }
        }
        
        public static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        public static string SkipObdConfigurationQuestion {
            get {
                return ResourceManager.GetString("SkipObdConfigurationQuestion", resourceCulture);
            }
        }
        
        public static string SuccessfullyConnectedToObdMessage {
            get {
                return ResourceManager.GetString("SuccessfullyConnectedToObdMessage", resourceCulture);
            }
        }
        
        public static string SyncTimeWithControllerFailed {
            get {
                return ResourceManager.GetString("SyncTimeWithControllerFailed", resourceCulture);
            }
        }
        
        public static string TroubleshootingEmailBody {
            get {
                return ResourceManager.GetString("TroubleshootingEmailBody", resourceCulture);
            }
        }
        
        public static string TroubleshootingEmailSubject {
            get {
                return ResourceManager.GetString("TroubleshootingEmailSubject", resourceCulture);
            }
        }
    }
}

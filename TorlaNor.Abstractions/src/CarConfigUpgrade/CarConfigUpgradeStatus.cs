/*
 * Reports a car config upgrade result as one of five values, 0 to 4. The alias names share those
 * values, so CarConfigDownloadFailure and Failed are both 2 and compare equal, and ToString may
 * return either name.
 */
namespace TorlaNor.Abstractions.CarConfigUpgrade
{
    public enum CarConfigUpgradeStatus
    {
        UnknownError = 0,
        NoUpgradesAvailable,
        Failed,
        Success,
        SkipUpgrade,

        // The names the callers use for the same outcomes.
        Undefined = UnknownError,
        NoUpdatesForYourCar = NoUpgradesAvailable,
        NoUpgradeAvailable = NoUpgradesAvailable,
        AlreadyAvailable = NoUpgradesAvailable,
        CarConfigDownloadFailure = Failed,
        CarConfigSuccessfullyDownloaded = Success,
        BlockUpgradeSuccess = Success,
        NoCarConfigDownloadNeeded = SkipUpgrade,
        UpgradeAlreadyPerformed = SkipUpgrade,
        NoActionNeeded = SkipUpgrade
    }
}

namespace TorlaNor.Abstractions.CarConfigUpgrade
{
    public enum CarConfigUpgradeStatus
    {
        /// <summary>
        /// Zero is UnknownError, so a default status reports an error, not success.
        /// </summary>
        UnknownError = 0,
        NoUpgradesAvailable,
        Failed,
        Success,
        SkipUpgrade
    }
}

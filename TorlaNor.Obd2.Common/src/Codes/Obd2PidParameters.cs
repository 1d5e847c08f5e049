namespace TorlaNor.Obd2.Common.Codes
{
    /// <summary>
    /// Service 01 parameter ids as hex text.
    /// </summary>
    public static class Obd2PidParameters
    {
        public const string PidsSupported = "00";
        public const string MonitorStatusSinceDtcsCleared = "01";
    }
}

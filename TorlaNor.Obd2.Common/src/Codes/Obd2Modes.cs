namespace TorlaNor.Obd2.Common.Codes
{
    /// <summary>
    /// OBD-II service (mode) numbers as hex text; replies come back as 0x40 + mode (41, 43, 44, 47).
    /// </summary>
    public static class Obd2Modes
    {
        public const string CurrentData = "01";
        public const string DiagnosticTroubleCodes = "03";
        public const string ClearTroubleCode = "04";
        public const string ShowPendingTroubleCodes = "07";
    }
}

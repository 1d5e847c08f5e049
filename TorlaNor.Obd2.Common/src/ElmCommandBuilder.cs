namespace TorlaNor.Obd2.Common
{
    // Commands, cts, from http://elmelectronics.com/DSheets/ELM327DS.pdf
    public class ElmCommandBuilder
    {
        public static string DeviceIdentification = "AT I";
        public static string Reset = "AT Z";
        public static string WarmStart = "AT WS";
        public static string EnableLineFeeds(bool on) { return "AT L " + (on ? 1 : 0); }
        public static string EchoOnOf(bool on) { return "AT E " + (on ? 1 : 0); }
        public static string SpacesOnOf(bool on) { return "AT S " + (on ? 1 : 0); }
        public static string DisplayHeaders(bool on) { return "AT H " + (on ? 1 : 0); }  // Display Headers Command 
        /// <summary>
        /// The adapter multiplies the value by 4 ms, so 25 gives a 100 ms timeout.
        /// </summary>
        public static string SetTimeout(int timeoutX4) { return $"AT ST {timeoutX4}"; } // Set Timeout Command Sets the value of the response timeout parameter to [hh] × 4 m sec
        /// <summary>
        /// The A makes the given protocol a starting guess, and automatic search still runs if it
        /// fails.
        /// </summary>
        public static string SetCommunicationProtocol(CommunicationProtocols protocol) { return $"AT SP A {(int)protocol}"; }   // Set Communication Protocol Command
        public static string TryCommunicationProtocol(CommunicationProtocols protocol) { return $"AT TP {(int)protocol}"; }    // Try Communication Protocol Command
        public static string ProtocolClose = "AT PC"; // Protocol Close Command
        /// <summary>
        /// Adaptive timing mode 1 lets the adapter shorten waits based on measured response times.
        /// </summary>
        public static string DefaultAdaptiveTimingMode = "AT AT 1";   // Adaptive Timing Command, should use One

        public static string SetDefaults = "AT D";
        public static string DisplayCommunicationProtocol = "AT DP"; // Display Communication Protocol Command

    }
}

/*
 * Declares the ELM327 command set as async calls. The AT setup commands report success as a bool,
 * while the reset and the OBD-II requests return the adapter's raw reply text for the caller to
 * parse.
 */
using System.Threading.Tasks;

namespace TorlaNor.Obd2.Common
{
    /// <summary>
    /// Serial link to an ELM327 adapter: each call sends one command and returns the adapter's reply.
    /// </summary>
    public interface IUartManager
    {
        Task<bool> InitializeAsync();

        Task<bool> ElmSetDefaultsAsync();
        Task<string> ElmResetAsync();
        Task<bool> ElmSetDefaultAdaptiveTimingModeAsync();
        Task<bool> ElmSetDefaultTimeoutAsync();
        Task<bool> ElmSetAutomaticProtocolDetectionAsync();
        Task<bool> ElmSetEchoOffAsync();
        Task<bool> ElmSetLineFeedsOffAsync();
        Task<bool> ElmSetSpacesOffAsync();
        Task<bool> ElmSetDisplayHeaderOnAsync();
        /// <summary>
        /// The enum's numeric value is the protocol number sent to the adapter.
        /// </summary>
        Task<bool> ElmSetCommunicationProtocolAsync(CommunicationProtocols protocol);

        /// <summary>
        /// This is the service 01, PID 00 request; its reply lists the PIDs the car supports.
        /// </summary>
        Task<string> Obd2GetSupportedPidsAsync();
        Task<string> Obd2GetMonitorStatusSinceDtcsClearedASync();
        Task<string> Obd2ClearTroubleCodeAsync();
        Task<string> Obd2ReadPendingDiagnosticTroubleCodesAsync();
        Task<string> Obd2ReadPermanentDiagnosticTroubleCodesAsync();
    }
}

/*
 * Brings an ELM327 adapter into a known state before OBD-II requests and reports which setup steps
 * failed. Ten adapter commands are awaited strictly one after another, and each one runs even if
 * an earlier one failed. Nine of them return a bool; the reset returns the adapter's
 * identification text, which must equal elm327 v1.5 ignoring case. The result pairs overall
 * success with either a single OK entry or one message per failed step, in call order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorlaNor.Obd2.Common
{
    public static class InitialConnectionFacade
    {
        /// <summary>
        /// Compared as a whole string, so any extra text in the reset reply, even surrounding
        /// spaces, counts as a failure.
        /// </summary>
        private const string ElmModuleVersionString = "elm327 v1.5";

        /// <summary>
        /// From http://www.elmelectronics.com/DSheets/ELM327DSH.pdf
        /// </summary>        
        public static async Task<KeyValuePair<bool, IList<string>>> ExecuteInitialCommandAsync(IUartManager uartManager)
        {
            // The steps below turn echo, line feeds and spaces off and headers on, giving the
            // compact, header-prefixed hex text that Obd2ResponseMessageParser searches by header
            // and reads at fixed offsets.
            var elmSetDefaultsResult = await uartManager.ElmSetDefaultsAsync();
            var elmResetResult = await uartManager.ElmResetAsync();
            var setDefaultAdaptiveTimingModeResult = await uartManager.ElmSetDefaultAdaptiveTimingModeAsync();
            var setDefaultTimout = await uartManager.ElmSetDefaultTimeoutAsync();
            var elmSetAutomaticProtocolDetectionResult = await uartManager.ElmSetAutomaticProtocolDetectionAsync();
            var elmSetEchoOffResult = await uartManager.ElmSetEchoOffAsync();
            var elmSetLineFeedsOffResult = await uartManager.ElmSetLineFeedsOffAsync();
            var elmSetSpacesOffResult = await uartManager.ElmSetSpacesOffAsync();
            var elmSetDisplayHeaderOn = await uartManager.ElmSetDisplayHeaderOnAsync();
            var elmSetCommunicationProtocolAsync = await uartManager.ElmSetCommunicationProtocolAsync(CommunicationProtocols.P6_Iso_15765_4_CAN_11bit_500kb);


            if (elmSetDefaultsResult && elmResetResult.ToLower() == ElmModuleVersionString.ToLower() && setDefaultAdaptiveTimingModeResult && 
                setDefaultTimout && elmSetAutomaticProtocolDetectionResult && elmSetEchoOffResult && elmSetLineFeedsOffResult && elmSetSpacesOffResult &&
                elmSetDisplayHeaderOn && elmSetCommunicationProtocolAsync)
            {
                return new KeyValuePair<bool, IList<string>>(true, new List<string> { "OK" });
            }

            var errors = new List<string>();
            if (!elmSetDefaultsResult) { errors.Add("Elm Set Defaults fail"); }
            if (elmResetResult.ToLower() != ElmModuleVersionString.ToLower()) { errors.Add("Elm Reset fail"); }
            if (!setDefaultAdaptiveTimingModeResult) { errors.Add("Elm Setting Default Adaptive Timing Mode fail"); }
            if (!setDefaultTimout) { errors.Add("Elm Set Default Timeout fail"); }
            if (!elmSetAutomaticProtocolDetectionResult) { errors.Add("Elm Set Automatic Protocol Detection fail"); }
            if (!elmSetEchoOffResult) { errors.Add("Elm Set Echo Off fail"); }
            if (!elmSetLineFeedsOffResult) { errors.Add("Elm Set Line Feeds Off fail"); }
            if (!elmSetSpacesOffResult) { errors.Add("Elm Set Spaces Off fail"); }
            if (!elmSetDisplayHeaderOn) { errors.Add("Elm Set Display Header On fail"); }
            if (!elmSetCommunicationProtocolAsync) { errors.Add("Elm Set Communication Protocol to 6 fail"); }


            return new KeyValuePair<bool, IList<string>>(false, errors);

        }
    }
}

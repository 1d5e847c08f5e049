/*
 * Runs single OBD-II requests through an IUartManager and turns the adapter's text replies into
 * results. Each method awaits one raw reply and removes line breaks and the SEARCHING... notice.
 * It then turns known adapter error texts into UartException, and only after that hands the
 * flattened string to Obd2ResponseMessageParser. The checks differ per request: 0101 and 07 also
 * reject NO DATA, 04 rejects DATA ERROR but lets NO DATA reach its parser, and 03 checks only
 * UNABLE TO CONNECT. The two trouble-code methods can rewrite each code's first character through
 * the interpreter helper.
 */
using TorlaNor.Obd2.Common.Helpers;
using System.Threading.Tasks;

namespace TorlaNor.Obd2.Common
{
    public static class CommandManager
    {
        public static async Task<bool> ExecuteObd2Command0100Async(IUartManager uartManager)
        {
            var response = await uartManager
                .Obd2GetSupportedPidsAsync()
                ; 
            // Cleaning runs before the checks so the parser gets one continuous string in which
            // every frame header can be found by plain text search.
            response = response                
                .CleanNewLines()
                .CleanSearching()
                .CheckUnableToConnectException()
                ;

            return Obd2ResponseMessageParser.ParseResponseFor0100(response);
        }

        public static async Task<int> ExecuteObd2Command0101Async(IUartManager uartManager)
        {
            var response = await uartManager
                .Obd2GetMonitorStatusSinceDtcsClearedASync()
                ;

            response = response                
                .CleanNewLines()
                .CleanSearching()
                .CheckNoDataException()
                .CheckUnableToConnectException()
                ;

            return Obd2ResponseMessageParser.ParseResponseFor0101(response);
        }

        public static async Task<bool> ExecuteObd2Command04Async(IUartManager uartManager)
        {
            var response = await uartManager
                .Obd2ClearTroubleCodeAsync()
                ;

            // NO DATA is not rejected here because ParseResponseFor04 treats a reply that is
            // exactly NO DATA as a successful clear.
            response = response
                .CleanNewLines()
                .CleanSearching()
                .CheckUnableToConnectException()
                .CheckDataErrorException()
                ;

            return Obd2ResponseMessageParser.ParseResponseFor04(response);
        }

        public static async Task<System.Collections.Generic.IList<string>> ExecuteObd2Command07Async(IUartManager uartManager, bool interpretCodes = false)
        {
            var response = await uartManager
                .Obd2ReadPendingDiagnosticTroubleCodesAsync()
                ;

            response = response                
                .CleanNewLines()
                .CleanSearching()
                .CheckUnableToConnectException()
                .CheckNoDataException()
                ;

            System.Collections.Generic.IList<string> errorCodes = Obd2ResponseMessageParser.ParseResponseForTroubleCode(response);

            // Interpretation edits the parsed list in place; without it each code stays as the
            // four characters cut from the reply, such as 0143.
            if (interpretCodes)
            {
                errorCodes = errorCodes.InerptretErrorCodes();
            }

            return errorCodes;
        }

        public static async Task<System.Collections.Generic.IList<string>> ExecuteObd2Command03Async(IUartManager uartManager, bool interpretCodes = false)
        {
            var response = await uartManager
                .Obd2ReadPermanentDiagnosticTroubleCodesAsync()
                ;

            response = response
                .CleanNewLines()
                .CleanSearching()
                .CheckUnableToConnectException()
                ;

            System.Collections.Generic.IList<string> errorCodes = Obd2ResponseMessageParser.ParseResponseForTroubleCode(response);

            if (interpretCodes)
            {
                errorCodes = errorCodes.InerptretErrorCodes();
            }

            return errorCodes;
        }


    }
}

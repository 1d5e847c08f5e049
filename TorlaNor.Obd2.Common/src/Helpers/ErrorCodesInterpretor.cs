/*
 * Rewrites parsed trouble codes in place by swapping each code's first character for its entry in
 * Obd2ErrorCodes.DigitToCodeMap. Empty codes, and codes whose first character has no entry, stay
 * unchanged. The same list object is returned, so it must be writable.
 */
using TorlaNor.Obd2.Common.Codes;
using System.Collections.Generic;

namespace TorlaNor.Obd2.Common.Helpers
{
    public static class ErrorCodesInterpretor
    {
        public static IList<string> InerptretErrorCodes(this IList<string> errorCodes)
        {            
            for (int i = 0; i < errorCodes.Count; i++)
            {
                if (errorCodes[i].Length >= 1)
                {
                    var figure = errorCodes[i].Substring(0, 1);

                    if (Obd2ErrorCodes.DigitToCodeMap.ContainsKey(figure))
                    {
                        errorCodes[i] = Obd2ErrorCodes.DigitToCodeMap[figure] + errorCodes[i].Substring(1);                        
                    }
                }
            }

            return errorCodes;
        }
    }
}

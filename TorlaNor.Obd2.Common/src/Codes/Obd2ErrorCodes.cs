using System.Collections.Generic;

namespace TorlaNor.Obd2.Common.Codes
{
    /// <summary>
    /// First hex digit of a raw DTC to its letter and first digit (SAE J2012): 0-3 P, 4-7 C, 8-B B, C-F U.
    /// </summary>
    public static class Obd2ErrorCodes
    {
        public static readonly Dictionary<string, string> DigitToCodeMap = new Dictionary<string, string>
        {
            { "0", "P0" }, { "1", "P1" }, { "2", "P2" }, { "3", "P3" },
            { "4", "C0" }, { "5", "C1" }, { "6", "C2" }, { "7", "C3" },
            { "8", "B0" }, { "9", "B1" }, { "A", "B2" }, { "B", "B3" },
            { "C", "U0" }, { "D", "U1" }, { "E", "U2" }, { "F", "U3" }
        };
    }
}

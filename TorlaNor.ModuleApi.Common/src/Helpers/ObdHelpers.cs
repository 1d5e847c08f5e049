/*
 * Maps a 4-bit value to an OBD DTC prefix: the upper two bits pick P, C, B or U and the lower two
 * bits give the digit, so 6 (binary 0110) yields C2.
 */
namespace TorlaNor.ModuleApi.Common.Helpers;

public static class ObdHelpers
{
    /// <summary>
    /// Returns the OBD DTC code prefix corresponding to a given one of 16 possible digits
    /// </summary>
    public static string GetObdPrefixCode(int codeDigit)
    {
        // Values outside 0-15 throw ArgumentException before the switch runs.
        if (codeDigit is < 0 or > 15)
        {
            throw new ArgumentException("codeDigit not in correct format");
        }

        return codeDigit switch
        {
            0 => $"P0",
            1 => $"P1",
            2 => $"P2",
            3 => $"P3",
            4 => $"C0",
            5 => $"C1",
            6 => $"C2",
            7 => $"C3",
            8 => $"B0",
            9 => $"B1",
            10 => $"B2",
            11 => $"B3",
            12 => $"U0",
            13 => $"U1",
            14 => $"U2",
            15 => $"U3",
            _ => throw new ArgumentException("codeDigit not in correct format")
        };
    }
}

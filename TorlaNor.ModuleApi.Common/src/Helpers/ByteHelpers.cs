/*
 * Extension methods that convert between hex text and byte arrays, two characters per byte.
 */
namespace TorlaNor.ModuleApi.Common.Helpers;

public static class ByteHelpers
{
    public static byte[] HexToBytes(this string hex)
    {
        var bytes = new byte[hex.Length / 2];
        // Indexed by the uppercased character minus 0x30, so '0'..'9' land at 0..9 and 'A'..'F' at
        // 17..22; for example 'B' is 0x42, which gives index 18 and value 0x0B.
        var hexValue = new[]
        {
            0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
        };

        int j = 0;
        // Input must be an even-length string of hex digits, because each step also reads hex[i +
        // 1].
        for (int i = 0; i < hex.Length; i += 2, j++)
        {
            bytes[j] = (byte)((hexValue[char.ToUpper(hex[i]) - 0x30] << 4) |
                              hexValue[char.ToUpper(hex[i + 1]) - 0x30]);
        }

        return bytes;
    }

    public static string ToHexString(this byte[] bytes)
    {
        var c = new char[bytes.Length * 2];
        int tempInt;

        int k = 0;
        for (int j = 0; j < bytes.Length; j++, k++)
        {
            tempInt = bytes[j] >> 4;
            // Adding 0x37 + 0x20 yields lowercase letters: nibble 10 gives 0x61 'a', so byte 0xAB
            // becomes "ab"; an empty array gives an empty string.
            c[k] = (char)(tempInt > 0x0009 ? tempInt + 0x37 + 0x20 : tempInt + 0x30);
            tempInt = bytes[j] & 0x0f;
            c[++k] = (char)(tempInt > 0x0009 ? tempInt + 0x37 + 0x20 : tempInt + 0x30);
        }
        return new string(c);
    }
}

/*
 * Converts between hex text, encoded strings and byte arrays, and joins or cuts byte arrays.
 * StringToByteArray parses hex through Convert, HexToBytes parses it through a character lookup
 * table, and ToHexString writes lower-case hex back.
 */
using System;
using System.Linq;
using System.Text;

namespace TorlaNor.Common.Helpers
{
    public static class ByteHelpers
    {
        /// <summary>
        /// Reads two characters at each even index, so "0aFF" gives {0x0A, 0xFF}. An odd length
        /// makes the last Substring call throw ArgumentOutOfRangeException.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }

        public static string BytesToUtf8String(this byte[] bytes) =>
            Encoding.UTF8.GetString(bytes);
        

        /// <summary>
        /// With the ASCII encoding, bytes above 0x7F decode to '?'.
        /// </summary>
        public static string BytesToAsciiString(this byte[] bytes) =>
            Encoding.ASCII.GetString(bytes);

        public static byte[] Utf8ToBytes(this string utf8String) =>
            Encoding.UTF8.GetBytes(utf8String);

        public static byte[] AsciiToBytes(this string asciiString) => 
            Encoding.ASCII.GetBytes(asciiString);

        public static byte[] Concat(this byte[] a, byte[] b)
        {
            var result = new byte[a.Length + b.Length];
            for (int i = 0; i < a.Length; i++)
            {
                result[i] = a[i];
            }

            for (int i = 0; i < b.Length; i++)
            {
                result[a.Length + i] = b[i];
            }

            return result;
        }

        /// <summary>
        /// Returns a new array holding the first val bytes of a. A val larger than a.Length throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static byte[] TrimStart(this byte[] a, int val)
        {
            var result = new byte[val];
            for (int i = 0; i < val; i++)
            {
                result[i] = a[i];
            }

            return result;
        }

        public static byte[] HexToBytes(this string hex)
        {
            var arr = new byte[hex.Length / 2];

            // Indexed by the upper-cased character minus '0'. Digits land on indexes 0 to 9 and
            // 'A' to 'F' on 17 to 22, so "1F" gives (1 << 4) | 15 = 0x1F.
            var _lookup = new int[]
            {
                0,1,2,3,4,5,6,7,8,9,0,0,0,0,0,0,0,10,11,12,13,14,15
            };

            var hexLen = hex.Length;
            int pos = 0;
            // An odd-length string makes hex[i + 1] read past the end and throw
            // IndexOutOfRangeException.
            for (int i = 0; i < hexLen; i = i + 2)
            {
                //Insert lookup digitizer for each 2 nibbles
                arr[pos] = Convert.ToByte((_lookup[Char.ToUpper(hex[i]) - '0'] << 4) | _lookup[Char.ToUpper(hex[i + 1]) - '0']);
                pos++;
            }
            return arr;
        }

        /// <summary>
        /// Emits two lower-case hex digits per byte, high nibble first, so {0xAB, 0x05} gives
        /// "ab05".
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            char[] hex = new char[bytes.Length * 2];
            int i = 0;
            int j = 0;

            while (i < bytes.Length)
            {
                byte b = (byte)(bytes[i] >> 4);
                hex[j] = (char)(b > 9 ? b - 10 + 'a' : b + '0');
                b = (byte)(bytes[i] & 0x0F);
                hex[++j] = (char)(b > 9 ? b - 10 + 'a' : b + '0');
                i++;
                j++;
            }

            return new string(hex);
        }
    }
}

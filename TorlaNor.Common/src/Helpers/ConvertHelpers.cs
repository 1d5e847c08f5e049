/*
 * Converts strings to other types through Convert.ChangeType, decodes Base64 text as UTF-8, and
 * reads an int's decimal digits as hex.
 */
using System;
using System.Globalization;
using System.Text;

namespace TorlaNor.Common.Helpers
{
    public static class ConvertHelpers
    {
        public static T ConvertValue<T>(string value)
        {
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public static bool TryConvertValue<T>(string value, out T output)
        {
            try
            {
                Type inputType = typeof(T);
                // ChangeType can't target Nullable<T> directly, so the underlying type is
                // converted and the result is then cast to T.
                inputType = Nullable.GetUnderlyingType(inputType) ?? inputType;
                output = (T)Convert.ChangeType(value, inputType);
                return true;
            }
            catch
            {
                output = default;
                return false;
            }
        }

        public static string Base64ToString(this string base64EncodedString)
        {
            var bytes = Convert.FromBase64String(base64EncodedString);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Reads the decimal digits as hex: 10 becomes "10" and then 16. A negative number throws
        /// FormatException, because HexNumber allows no sign.
        /// </summary>
        public static int HexNumberToInt(this int hexNumber) =>
            int.Parse(hexNumber.ToString(), NumberStyles.HexNumber);
    }
}

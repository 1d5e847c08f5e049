/*
 * Parses a string into an enum, matching case exactly. Text that doesn't parse gives default(T),
 * the enum's zero value, instead of throwing.
 */
using System;

namespace TorlaNor.Common.Helpers
{
    public static class EnumHelpers
    {
        public static T StringToEnum<T>(this string stringInput) where T : struct, Enum
        {
            try
            {
                T parsedEnumValue;
                Enum.TryParse(stringInput, out parsedEnumValue);

                return parsedEnumValue;
            }
            catch
            {
                return default;
            }
        }
    }
}

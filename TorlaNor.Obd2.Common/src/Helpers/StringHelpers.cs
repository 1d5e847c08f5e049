/*
 * Text helpers: one cuts everything before a marker, and the other normalizes line endings to the
 * platform newline.
 */
using System;
using System.Linq;

namespace TorlaNor.Obd2.Common.Helpers
{
    public static class StringHelpers
    {
        public static string TrimPrefix(this string input, string text)
        {
            if (input.Contains(text))
            {
                // The marker itself is kept, so XX7E806 with text 7E8 gives 7E806; input without
                // the marker comes back whole.
                return input.Substring(input.IndexOf(text), input.Length - input.IndexOf(text));
            }

            return input;
        }

        public static string FormatNewLines(this string inputString)
        {
            const string Flag = "|";

            // \r\n is replaced first so it becomes one break rather than two; any | already in the
            // input also becomes a line break.
            return inputString.Replace("\r\n", Flag)
                .Replace("\n", Flag)
                .Replace("\r", Flag)
                .Replace(Flag, Environment.NewLine);
        }
    }
}

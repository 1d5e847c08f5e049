/*
 * String extensions that CommandManager chains over a raw adapter reply. Two cleaners strip line
 * breaks, tabs and the SEARCHING... notice. Three checks return the text unchanged, or throw
 * UartException when a known adapter error phrase appears anywhere in it, matched
 * case-insensitively through ToUpper.
 */
using System;
using System.Collections.Generic;

namespace TorlaNor.Obd2.Common.Helpers
{
    public static class Obd2ResponseHelpers
    {
        public static string CleanNewLines(this string response)
        {
            response = response.Replace("\n", string.Empty);
            response = response.Replace("\r", string.Empty);
            response = response.Replace("\t", string.Empty);

            return response;
        }

        public static string CleanSearching(this string response)
        {
            if (response.ToUpper().Contains("SEARCHING..."))
            {
                // Only the first occurrence is removed, then surrounding whitespace is trimmed, so
                // for SEARCHING...7E8064100 the result is 7E8064100.
                return response.Remove(response.IndexOf("SEARCHING..."), "SEARCHING...".Length).Trim();
            }

            return response;
        }

        public static string CheckUnableToConnectException(this string response)
        {
            if (response.ToUpper().Contains("UNABLE TO CONNECT"))
            {
                throw new UartException("Couldn not connect");
            }

            return response;
        }

        public static string CheckNoDataException(this string response)    
        {
            // Matches NO DATA anywhere in the reply, so it must not run before a parser that reads
            // NO DATA itself.
            if (response.ToUpper().Contains("NO DATA"))
            {
                throw new UartException("Connection error");
            }

            return response;
        }

        public static string CheckDataErrorException(this string response)
        {
            if (response.ToUpper().Contains("DATA ERROR"))
            {
                throw new UartException("Connection error");
            }

            return response;
        }
    }
}

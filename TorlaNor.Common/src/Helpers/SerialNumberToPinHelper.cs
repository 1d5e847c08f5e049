using System;

namespace TorlaNor.Common.Helpers
{
    /// <summary>
    /// Helper extension method for serial number to pin logic.
    /// </summary>
    public static class SerialNumberToPinHelper
    {
        /// <summary>
        /// Convert given serial number to pin value.
        /// </summary>
        public static string SerialNumberToPin(this string serialNumber)
        {
            try
            {
				// Returns null instead of throwing for anything that is not a 13-character number.
				if (string.IsNullOrWhiteSpace(serialNumber)
				   || serialNumber.Length != 13
				   || !float.TryParse(serialNumber, out _))
				{
					return null;
				}

				// The PIN is the last six characters. For example, 1234567890123 gives 890123.
				return serialNumber.Substring(serialNumber.Length - 6);
			}
            catch
            {
                return null;
            }
        }
    }
}

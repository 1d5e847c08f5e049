/*
 * Picks a tuning module type from the first digit of a 13-character numeric serial number: 4 gives
 * Ecu, 6 gives Jtd and 7 gives Petrol. Any other digit gives Unknown, as does a serial that fails
 * the length or numeric check.
 */
using System.Linq;
using TorlaNor.Models;

namespace TorlaNor.Common.Helpers;

public static class Gen2TypeResolver
{
    public static TuningModuleType GetGtsModuleTypeFromSerialNumber(this string serialNumber)  
    {
        if (string.IsNullOrWhiteSpace(serialNumber)
            || serialNumber.Length != 13
            || !float.TryParse(serialNumber, out _))
        {
			return TuningModuleType.Unknown;
        }

		var moduleTypeNumber = serialNumber.Select(o => int.Parse(o.ToString())).ToArray()[0];

		return moduleTypeNumber switch
		{
			4 => TuningModuleType.Ecu,
			6 => TuningModuleType.Jtd,
			7 => TuningModuleType.Petrol,
			_ => TuningModuleType.Unknown
		};
    }
}

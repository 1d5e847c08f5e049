/*
 * Translates between a drive mode with a mapping number and the single byte a device uses for it.
 * The high nibble chooses the mode and the rest holds the mapping. Toward the device, 0x10, 0x20
 * or 0x30 is added to Mapping for Performance, Off_Road or Comfort. For example, Comfort with
 * Mapping 2 gives 0x32, and reading 0x32 back gives Comfort with 2.
 */
using System;
using TorlaNor.Abstractions;
using TorlaNor.Models;

namespace TorlaNor.Common.Helpers;

public static class Gen3MappingHelpers
{
	public static byte GetGen3MappingToDevice(DriveModeWithMapping driveModeWithMapping,
		ModuleTypes moduleType = ModuleTypes.StageZero, bool isRx = false)
	{
		// Eco and EcoPlus share one code per stage, 0 or 2, and come back from
		// GetGen3MappingFromDevice as EcoPlus. With any other module type they fall through to the
		// final switch and throw.
		if ((driveModeWithMapping.DriveMode == DriveMode.EcoPlus ||
		     driveModeWithMapping.DriveMode == DriveMode.Eco) &&
		    moduleType == ModuleTypes.StageZero)
		{
			return Convert.ToByte(0);
		}

		if ((driveModeWithMapping.DriveMode == DriveMode.EcoPlus ||
		     driveModeWithMapping.DriveMode == DriveMode.Eco) &&
		    moduleType == ModuleTypes.StageOne)
		{
			return Convert.ToByte(2);
		}

		// With isRx set, these three modes get fixed codes and Mapping is ignored.
		if (isRx)
		{
			switch (driveModeWithMapping.DriveMode)
			{
				case DriveMode.Performance:
					return Convert.ToByte(0x10);
				case DriveMode.Off_Road:
					return Convert.ToByte(0x21);
				case DriveMode.Comfort:
					return Convert.ToByte(0x33);
			}
		}

		return driveModeWithMapping.DriveMode switch
		{
			DriveMode.Performance => Convert.ToByte(0x10 + driveModeWithMapping.Mapping),
			DriveMode.Off_Road => Convert.ToByte(0x20 + driveModeWithMapping.Mapping),
			DriveMode.Comfort => Convert.ToByte(0x30 + driveModeWithMapping.Mapping),
			_ => throw new Exception("GetGen3Mapping failed")
		};
	} 

	public static DriveModeWithMapping GetGen3MappingFromDevice(byte mappingFromDevice,
		ModuleTypes moduleType = ModuleTypes.StageZero, bool isRx = false)
	{
		// Any byte of 0x30 or above reads as Comfort, so 0x45 gives Comfort with Mapping 0x15.
		if (mappingFromDevice >= 0x30)
		{
			return new DriveModeWithMapping()
			{
				DriveMode = DriveMode.Comfort,
				Mapping = mappingFromDevice - 0x30
			};
		}
		else if (mappingFromDevice >= 0x20)
		{
			return new DriveModeWithMapping()
			{
				DriveMode = DriveMode.Off_Road,
				Mapping = mappingFromDevice - 0x20
			};
		}
		else if (mappingFromDevice >= 0x10)
		{
			return new DriveModeWithMapping()
			{
				DriveMode = DriveMode.Performance,
				Mapping = mappingFromDevice - 0x10
			};
		}

		return new DriveModeWithMapping()
		{
			DriveMode = DriveMode.EcoPlus,
			Mapping = moduleType == ModuleTypes.StageOne ? 2 : 0
		};
	}
}

/*
 * Converts between drive modes and numeric mapping values for a car profile's registered tuning,
 * XLR or RX product. The two Adjust methods start from a value whose mode is still Default and
 * infer the mode by comparing its mapping with a disable constant and the product's eco, sport and
 * race mappings. The three Get methods go the other way and build a mode-and-mapping pair from a
 * chosen mode. Each method catches any exception, logs it and returns a fallback instead of
 * throwing.
 */
using TorlaNor.Abstractions;
using TorlaNor.Data.Abstractions.Data;
using Microsoft.Extensions.Logging;
using TorlaNor.Common.Constants;

namespace TorlaNor.ViewModels;

public static class DrivingModeHelper
{
	/// <summary>
	/// Changes the passed object in place and returns that same instance. Nothing changes unless
	/// its mode is Default and the profile has a registered tuning product.
	/// </summary>
	public static DriveModeWithMapping AdjustTuningDrivingMode(
			DriveModeWithMapping defaultDriveModeWithMapping,
			ICarProfile activeCarProfile,
			ILogger logger)
	{
		try
		{
			if (activeCarProfile != null
				&& defaultDriveModeWithMapping != null
				&& defaultDriveModeWithMapping.DriveMode is Abstractions.DriveMode.Default
				&& activeCarProfile.RegisteredTuningProduct is IRegisteredProduct activeTuningProduct)
			{
				// Arms are tested top to bottom and the first equal one wins, so if EcoMapping and
				// SportMapping hold the same value, the mode becomes Eco. A mapping that matches
				// nothing keeps Default.
				defaultDriveModeWithMapping.DriveMode = defaultDriveModeWithMapping.Mapping switch
				{
					_ when defaultDriveModeWithMapping.Mapping == TuningConstants.DisableTuningValue => DriveMode.Off,
					_ when defaultDriveModeWithMapping.Mapping == activeTuningProduct.EcoMapping => DriveMode.Eco,
					_ when defaultDriveModeWithMapping.Mapping == activeTuningProduct.SportMapping => DriveMode.Sport,
					_ when defaultDriveModeWithMapping.Mapping == activeTuningProduct.RaceMapping => DriveMode.Race,
					_ => defaultDriveModeWithMapping.DriveMode
				};
			}

			return defaultDriveModeWithMapping;
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error reporting");
		}

		return defaultDriveModeWithMapping;
	}

	public static DriveModeWithMapping AdjustXlrRxDrivingMode(
			DriveModeWithMapping defaultDriveModeWithMapping,
			ICarProfile activeCarProfile,
			ILogger logger)
	{
		try
		{
			// HasRx selects the RX product over the XLR product. Both share DisableXlrValue as the
			// Off marker.
			if (activeCarProfile != null
				&& defaultDriveModeWithMapping != null
				&& defaultDriveModeWithMapping.DriveMode is Abstractions.DriveMode.Default
				&& (activeCarProfile.HasRx ? activeCarProfile.RegisteredRxProduct : activeCarProfile.RegisteredXlrProduct) is IRegisteredProduct activeXlrRxProduct)
			{
				defaultDriveModeWithMapping.DriveMode = defaultDriveModeWithMapping.Mapping switch
				{
					_ when defaultDriveModeWithMapping.Mapping == TuningConstants.DisableXlrValue => DriveMode.Off,
					_ when defaultDriveModeWithMapping.Mapping == activeXlrRxProduct.EcoMapping => DriveMode.Eco,
					_ when defaultDriveModeWithMapping.Mapping == activeXlrRxProduct.SportMapping => DriveMode.Sport,
					_ when defaultDriveModeWithMapping.Mapping == activeXlrRxProduct.RaceMapping => DriveMode.Race,
					_ => defaultDriveModeWithMapping.DriveMode
				};
			}

			return defaultDriveModeWithMapping;
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error reporting");
		}

		return defaultDriveModeWithMapping;
	}

	public static DriveModeWithMapping? GetTuningPresetValueFromDrivingMode(
			DriveMode drivingMode,
			ICarProfile activeCarProfile,
			ILogger logger)
	{
		try
		{
			// A null profile throws here; the catch logs it and the method returns null.
			if (activeCarProfile.RegisteredTuningProduct is IRegisteredProduct activeTuningProduct)
			{
				// Example: Race gives RaceMapping and Default gives a null mapping. Any mode not
				// listed falls back to the sport mapping while keeping its own mode.
				var mapping = drivingMode switch
				{
					DriveMode.Off => TuningConstants.DisableTuningValue,
					DriveMode.Eco => activeTuningProduct.EcoMapping,
					DriveMode.Sport => activeTuningProduct.SportMapping,
					DriveMode.Race => activeTuningProduct.RaceMapping,
					DriveMode.Default => default(int?)!,
					_ => activeTuningProduct.SportMapping
				};

				return new() { DriveMode = drivingMode, Mapping = mapping };
			}
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error reporting");
		}

		// Reached when no tuning product is registered or after a logged exception. The XLR and RX
		// variants return a Default pair with a null mapping here instead of null.
		return null;
	}

	public static DriveModeWithMapping? GetXlrPresetValueFromDrivingMode(
			DriveMode drivingMode,
			ICarProfile activeCarProfile,
			ILogger logger)
	{
		try
		{
			if (activeCarProfile.RegisteredXlrProduct is IRegisteredProduct activeTuningProduct)
			{
				var mapping = drivingMode switch
				{
					DriveMode.Off => TuningConstants.DisableXlrValue,
					DriveMode.Eco => activeTuningProduct.EcoMapping,
					DriveMode.Sport => activeTuningProduct.SportMapping,
					DriveMode.Race => activeTuningProduct.RaceMapping,
					DriveMode.Default => default(int?)!,
					_ => activeTuningProduct.SportMapping
				};

				return new() { DriveMode = drivingMode, Mapping = mapping };
			}
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error reporting");
		}

		return new() { DriveMode = DriveMode.Default, Mapping = default(int?)! };
	}

	public static DriveModeWithMapping? GetRxPresetValueFromDrivingMode(
			DriveMode drivingMode,
			ICarProfile activeCarProfile,
			ILogger logger)
	{
		try
		{
			// Off maps to DisableXlrValue, the same disable value the XLR variant uses.
			if (activeCarProfile.RegisteredRxProduct is IRegisteredProduct activeTuningProduct)
			{
				var mapping = drivingMode switch
				{
					DriveMode.Off => TuningConstants.DisableXlrValue,
					DriveMode.Eco => activeTuningProduct.EcoMapping,
					DriveMode.Sport => activeTuningProduct.SportMapping,
					DriveMode.Race => activeTuningProduct.RaceMapping,
					DriveMode.Default => default(int?)!,
					_ => activeTuningProduct.SportMapping
				};

				return new() { DriveMode = drivingMode, Mapping = mapping };
			}
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error reporting");
		}

		return new() { DriveMode = DriveMode.Default, Mapping = default(int?)! };
	}
}

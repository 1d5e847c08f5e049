/*
 * Helpers for view models that decide combo tuning XLR eligibility from a serial number and find a
 * title image identifier for a car profile. The identifier is the reseller id taken from
 * distributor data. That data is parsed from XML stored on the profile's registered product,
 * checked in the order tuning, XLR, RX. Demo mode short-circuits to a fixed value. Errors are
 * logged and turned into false or null rather than thrown.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Session;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Data.Abstractions.BackendClient;
using TorlaNor.Data.Abstractions.BackendClientV2;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.BackendClient.Helpers;

namespace TorlaNor.ViewModels.TuningPro;

internal static class ViewModelUtils
{
	/// <summary>
	/// The module generation decoded from the serial number chooses the backend, V1 for 2019plus
	/// and V2 for 2023plus. Any other generation, or any exception during validation or the call,
	/// yields false.
	/// </summary>
	public static async Task<bool> IsComboTuningXlrAsync(ISerialNumberValidatorService serialNumberValidatorService, IBackendDataService backendDataService, IBackendDataServiceV2 backendDataServiceV2, string SerialNumber, ILogger logger)
	{
		try
		{
			switch (serialNumberValidatorService.CheckTorlaNorSerialNumber(SerialNumber).ModuleGeneration)
			{
			case ModuleGenerationVersion.Module_2019plus:
				return await backendDataService.CanDistributorSellComboTuningXlrAsync(SerialNumber);
			case ModuleGenerationVersion.Module_2023plus:
				return await backendDataServiceV2.CanDistributorSellComboTuningXlrAsync(SerialNumber);
			default:
				return false;
			}
		}
		catch (Exception exception)
		{
			logger?.LogError(exception, "Error reporting", Array.Empty<object>());
		}
		return false;
	}

	/// <summary>
	/// Only the first registered product in the order tuning, XLR, RX is consulted. If that product
	/// has no distributor XML, the result is null without trying the next product. A null profile,
	/// or one with nothing registered, also returns null.
	/// </summary>
	public static IDistributorInfoData GetDistributorInfoDataByCarProfile(ICarProfile carProfile, ILogger logger)
	{
		try
		{
			if (carProfile != null && carProfile.IsTuningRegistered())
			{
				string tuningInfo = carProfile?.RegisteredTuningProduct?.DistributorInfoData;
				if (tuningInfo != null)
				{
					return XmlHelpers.XmlToDistributorInfo(tuningInfo, logger);
				}
				return null;
			}
			if (carProfile != null && carProfile.IsXlrRegistered())
			{
				string xlrInfo = carProfile?.RegisteredXlrProduct?.DistributorInfoData;
				if (xlrInfo != null)
				{
					return XmlHelpers.XmlToDistributorInfo(xlrInfo, logger);
				}
				return null;
			}
			if (carProfile != null && carProfile.IsRxRegistered())
			{
				string rxInfo = carProfile?.RegisteredRxProduct?.DistributorInfoData;
				if (rxInfo != null)
				{
					return XmlHelpers.XmlToDistributorInfo(rxInfo, logger);
				}
				return null;
			}
		}
		catch (Exception exception)
		{
			logger?.LogError(exception, "Failing executing GetDistributorInfoDataByCarProfile...", Array.Empty<object>());
		}
		return null;
	}

	/// <summary>
	/// With ignoreDemoMode set, a demo session still gets the real reseller id. Otherwise demo mode
	/// returns "demo" before any profile lookup.
	/// </summary>
	public static string TryGettingTitleImageIdentifier(IUserSession userSession, ICarProfile carProfile, bool ignoreDemoMode = false, ILogger? logger = null)
	{
		if (!ignoreDemoMode && userSession.IsInDemoMode)
		{
			return "demo";
		}
		try
		{
			IDistributorInfoData distributorInfo = GetDistributorInfoDataByCarProfile(carProfile, logger);
			// Null when there is no distributor data or no reseller id, so callers must handle a
			// missing identifier.
			return distributorInfo?.ResellerId?.ToString();
		}
		catch (Exception exception)
		{
			logger?.LogError(exception, "Failing executing TryGettingTitleImageIdentifier...", Array.Empty<object>());
		}
		return null;
	}
}

/*
 * Builds the link to a vehicle's product manual from a car id, the device serial number and an
 * optional group id. When no car id is given, or any lookup throws, it falls back to a fixed
 * support page. The serial number supplies the product id and decides whether the query key is
 * model_id (generation 1) or car_id. The language parameter comes from the current culture.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Utils;

namespace TorlaNor.Bootstrapper.Services;

public class TorlaNorManualUrlService : ITorlaNorManualUrlService
{
    private ILocalizationService _localizationService = null;
    private ISerialNumberValidatorService _serialNumberValidatorService = null;
    private ILogger _logger = null;

    public TorlaNorManualUrlService(ILocalizationService localizationService, ISerialNumberValidatorService serialNumberValidatorService, ILogger logger)
    {
        this._localizationService = localizationService;
        this._serialNumberValidatorService = serialNumberValidatorService;
        this._logger = logger;
    }

    public string GetManualUrl(ICarData carData, string serialNumber)
    {
        return GetManualUrl(carData.CarId, serialNumber, carData.GpGroupId);
    }

    public string GetManualUrl(string carId, string serialNumber, string gpGroupId = null)
    {
        string url = "https://www.chip-vendor.example/service-support/customer-support.html";

        if (string.IsNullOrEmpty(carId))
        {
            return url;
        }

        try
        {
            ProductTypeInfo productTypeInfo = _serialNumberValidatorService.ProductTypeIdFromSerialNumber(serialNumber);
            ModuleGenerationVersion moduleGenerationVersion = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(serialNumber);
            // Product 21 is treated as product 22 when the group id starts with "erc" in any
            // letter case, for example "ERC-5".
            if (productTypeInfo.Id == 21 && !string.IsNullOrEmpty(gpGroupId) && gpGroupId.ToLower().StartsWith("erc"))
            {
                productTypeInfo = new ProductTypeInfo()
                {
                    Id = 22,
                    Name = "TorlaNor RX2",
                };
            }
            if (productTypeInfo != null)
            {
                // For example, a generation 2 device with carId 123, product 22 and a German
                // culture gives get_manual?car_id=123&product_id=22&lang=de.
                url = $"https://manuals.chip-vendor.example/get_manual?{(moduleGenerationVersion == ModuleGenerationVersion.Generation1 ? "model_id" : "car_id")}={carId}&product_id={productTypeInfo.Id}&lang={GetCurrentLanguageCode()}";
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Failed at GetManualUrl");
        }

        return url;
    }

    private string GetCurrentLanguageCode()
    {
        try
        {
            string current = _localizationService.GetCurrentCultureInfo().TwoLetterISOLanguageName.ToLower();
            // Only en, de, fr and it are passed through as they are. Any other language, or an
            // exception while reading the culture, falls back to en.
            if (new string[4] { "en", "de", "fr", "it" }.Any(current.Contains))
            {
                return current;
            }

            return "en";
        }
        catch (Exception exception)
        {
            _logger?.LogError(exception, "Failed at GetCurrentLanguageCode");
            return "en";
        }
    }
}

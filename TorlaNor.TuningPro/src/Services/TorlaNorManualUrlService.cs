/*
 * Builds the link to a product manual for a car and a module serial. The serial goes through the
 * serial number validator for its product type and generation, an XLR5 in an ERC group is treated
 * as the RX2 product, and the current UI language is added as a query parameter. A fixed
 * customer-support page is returned when no car id is given or when building the link throws.
 */
using System;
using System.Linq;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Utils;

namespace TorlaNor.TuningPro.Services
{
    public class TorlaNorManualUrlService : ITorlaNorManualUrlService
    {
        private readonly ILocalizationService _localizationService;
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;

        public TorlaNorManualUrlService(ILocalizationService localizationService, ISerialNumberValidatorService serialNumberValidatorService)
        {
            _localizationService = localizationService;
            _serialNumberValidatorService = serialNumberValidatorService;
        }

        public string GetManualUrl(ICarData carData, string serialNumber)
        {
            // Uses the car's id and GP group id from the car data.
            return GetManualUrl(carData.CarId, serialNumber, carData.GpGroupId);
        }

        /// <summary>
        /// Returns the manual url
        /// </summary>
        /// <param name="carId">Car Id</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <param name="gpGroupId">Gp Group Id</param>
        /// <returns>Manul url</returns>
        public string GetManualUrl(string carId, string serialNumber, string gpGroupId = null)
        {
            var manualUrl = "https://www.vendor.example/service-support/customer-support.html";
            if (string.IsNullOrEmpty(carId))
            {
                return manualUrl;
            }
            try
            {
                var productTypeInfo = _serialNumberValidatorService.ProductTypeIdFromSerialNumber(serialNumber);

                // The generation chooses the query key below: model_id for first generation,
                // car_id for anything else.
                var generationVersion = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(serialNumber);

                // Convert XLR5 to RX2 if gpgroupid starts with ERC
                if (productTypeInfo.Id == 21 && !string.IsNullOrEmpty(gpGroupId) && gpGroupId.ToLower().StartsWith("erc"))
                {
                    // The ERC prefix is compared after ToLower, so "erc" and "ERC" both match.
                    productTypeInfo = new ProductTypeInfo()
                    {
                        Id = 22,
                        Name = "TorlaNor RX2",
                    };
                }


                if (productTypeInfo != null)
                {
                    // For example, car id "119939" with a first-generation XLR serial and a German
                    // UI gives the query model_id=119939&product_id=7&lang=de.
                    manualUrl = "https://manuals.vendor.example/get_manual?" + (generationVersion == ModuleGenerationVersion.First ? "model_id" : "car_id") + "=" + carId +
                                $"&product_id={productTypeInfo.Id}&lang={GetCurrentLanguageCode()}";
                }
            }
            catch (Exception)
            {
            }

            return manualUrl;
        }

        private string GetCurrentLanguageCode()
        {
            try
            {
                var cultureInfo = _localizationService.GetCurrentCultureInfo();
                var culture = cultureInfo.TwoLetterISOLanguageName.ToLower();
                string[] allowedCultures = { "en", "de", "fr", "it" };
                // Keeps the code only if it contains one of the four supported codes. For example,
                // "fr" stays "fr" while "es" becomes "en".
                return allowedCultures.Any(culture.Contains) ? culture : "en";
            }
            catch (Exception)
            {
                // Any failure reading the culture also yields English.
                return "en";
            }
        }
    }
}

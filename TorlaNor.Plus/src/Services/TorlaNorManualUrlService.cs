/*
 * Builds the manual URL for a car and a device serial, falling back to a fixed support-page URL.
 * The serial validator supplies the product type id and the generation. The current culture
 * supplies the language parameter.
 */
using System;
using System.Linq;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Localization;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Abstractions.Utils;

namespace TorlaNor.Plus.Services
{
    public class TorlaNorManualUrlService : ITorlaNorManualUrlService
    {
        private readonly ILocalizationService _localizationService;
        private readonly ISerialNumberValidatorService _serialNumberValidatorService;

        public TorlaNorManualUrlService(
            ILocalizationService localizationService,
            ISerialNumberValidatorService serialNumberValidatorService)
        {
            _localizationService = localizationService;
            _serialNumberValidatorService = serialNumberValidatorService;
        }

        public string GetManualUrl(ICarData carData, string serialNumber)
        {
            return GetManualUrl(carData.CarId, serialNumber, carData.GpGroupId);
        }

        public string GetManualUrl(string carId, string serialNumber, string gpGroupId = null)
        {
            // This default is returned when carId is empty or when anything in the try block
            // throws.
            string manualUrl = "https://www.tuningvendor.example/service-support/customer-support.html";
            if (string.IsNullOrEmpty(carId))
                return manualUrl;
            try
            {
                ProductTypeInfo modelProductTypeId = _serialNumberValidatorService.ProductTypeIdFromSerialNumber(serialNumber);

                var generationVersionFromSerial = _serialNumberValidatorService.CheckDeviceGenerationFromSerialNumber(serialNumber);
                // A null product type throws on .Id here, so unrecognised serials reach the catch
                // and return the support URL.
                if (modelProductTypeId.Id == (int)ModelProductType.XLR5V2
                    && !string.IsNullOrEmpty(gpGroupId)
                    && gpGroupId.ToLower().StartsWith("erc"))
                {
                    // An XLR5 V2 serial whose group id starts with "erc", in any letter case, is
                    // sent to the RX2 manual instead.
                    modelProductTypeId = new ProductTypeInfo() { Id = (int)ModelProductType.RX2, Name = "TorlaNor RX2" };
                }

                if (modelProductTypeId is not null)
                {
                    // A V1 serial queries by model_id, any other generation by car_id. For
                    // example, V1 with carId "123" and German gives
                    // "...get_manual?model_id=123&product_id=<id>&lang=de".
                    string manualLinkQuery = generationVersionFromSerial == ModuleGenerationVersion.V1 ? "model_id" : "car_id";
                    manualUrl = $"https://manuals.tuningvendor.example/get_manual?" + manualLinkQuery + "=" + carId + $"&product_id={modelProductTypeId.Id}" + $"&lang={GetCurrentLanguageCode()}";
                }
            }
            catch (Exception ex)
            {

            }
            return manualUrl;
        }

        private string GetCurrentLanguageCode()
        {
            try
            {
                var languageCode = _localizationService.GetCurrentCultureInfo().TwoLetterISOLanguageName.ToLower();
                // The code matching uses Contains, and any code outside the four listed falls back
                // to English, so "es" gives "en".
                return (new[] { "en", "de", "fr", "it" }.Any(x => languageCode.Contains(x))) ? languageCode : "en";
            }
            catch(Exception ex)
            {
                // A failing culture lookup also falls back to English.
                return "en";
            }
        }
    }
}

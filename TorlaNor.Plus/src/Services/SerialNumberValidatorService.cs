/*
 * Decodes 13-character serial numbers into a product family, a Bluetooth flag and a module
 * generation, and maps those to product type ids. CheckTorlaNorSerialNumber does the digit
 * decoding, and the generation and product-type methods both build on its result.
 * ProductTypeIdFromSerialNumber checks a "91" controller prefix before decoding. It returns null
 * whenever no mapping matches or an exception occurs.
 */
using System;
using System.Linq;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Models;

namespace TorlaNor.Plus.Services
{
    public class SerialNumberValidatorService : ISerialNumberValidatorService
    {
        public ISerialNumberValidatorResult CheckTorlaNorSerialNumber(string serialNumber)
        {
            // The serial must be exactly 13 characters and pass the float check before each
            // character is parsed as a single digit.
            if (string.IsNullOrWhiteSpace(serialNumber)
                || serialNumber.Length != 13
                || !float.TryParse(serialNumber, out float _))
            {
                // Empty, wrong-length or non-numeric input gets the default result rather than an
                // exception.
                return new SerialNumberValidatorResult();
            }

            // The array keeps character order, so digits[0] is the leading family digit.
            var digits = serialNumber.Select((o) => Int32.Parse(o.ToString())).ToArray();

            // A leading 1 or 2 marks an XLR serial, and only a leading 1 sets HasBluetooth.
            if (digits[0] == 1 || digits[0] == 2)
            {
                // A digit of 7 or 8 at index 4 means pre-2019. A 9 defers to the next two digits,
                // and any other value means not pre-2019.
                bool isPre2019Model;
                //DigitGroup 1
                if (digits[4] == 7 || digits[4] == 8)
                {
                    isPre2019Model = true;
                }
                else if (digits[4] == 9)
                {
                    var isPre2019Residual = digits.Skip(5).Take(2);
                    // Digits 5 and 6 read as one number, so "26" gives 26 and counts as pre-2019,
                    // while "27" does not.
                    isPre2019Model = (Int32.Parse(string.Join("", isPre2019Residual)) <= 26);
                }
                else
                {
                    isPre2019Model = false;
                }

                // Function 2: Reception mode
                var receptionModeDigits = digits.Skip(2).Take(2);
                // Digits 2 and 3 form a two-digit number: 51 or more gives V2, so "50" gives V1
                // and "51" gives V2.
                var receptionModeNumber = Int32.Parse(string.Join("", receptionModeDigits));
                var moduleGeneration = receptionModeNumber > 50 ? ModuleGenerationVersion.V2 : ModuleGenerationVersion.V1;

                return new XlrSerialNumberValidationResult()
                {
                    IsValid = true,
                    HasBluetooth = digits[0] == 1,
                    IsPre2019Model = isPre2019Model,
                    ModuleGeneration = moduleGeneration
                };
            }
            else if (digits[0] == 4 || digits[0] == 6 || digits[0] == 7)
            {
                // For tuning serials, a third digit of 0–1 gives Unknown, 2–6 gives V1 and 7–9
                // gives V2. A second digit of 2, 4, 6 or 8 means Bluetooth, and the leading 4, 6
                // or 7 picks RSPlus, GtsPlus or GtsBlackPlus.
                var moduleGenerationDigit = digits[2];
                return new TuningSerialNumberValidationResult()
                {
                    IsValid = true,
                    ModuleGeneration = moduleGenerationDigit <= 1 ? ModuleGenerationVersion.Unknown : (moduleGenerationDigit >= 7 ? ModuleGenerationVersion.V2 : ModuleGenerationVersion.V1),
                    HasBluetooth = digits[1] == 2 || digits[1] == 4 || digits[1] == 6 || digits[1] == 8,
                    TuningModuleType = digits[0] == 4 ? TuningModuleType.RSPlus : digits[0] == 6 ? TuningModuleType.GtsPlus : digits[0] == 7 ? TuningModuleType.GtsBlackPlus : TuningModuleType.Unknown
                };
            }
            // Leading digits 0, 3, 5, 8 and 9 fall through to the default result.
            return new SerialNumberValidatorResult();
        }

        public ModuleGenerationVersion CheckDeviceGenerationFromSerialNumber(string serialNumber)
        {
            // Runs the full decode and keeps only its generation field.
            return CheckTorlaNorSerialNumber(serialNumber).ModuleGeneration;
        }

        /// <summary>
        /// No product type here is an OBD dongle, so no serial is one.
        /// </summary>
        public bool IsValidObdDongleSerialNumber(string serialNumber) => false;

        /// <summary>
        /// A null product type compares unequal, so unrecognised serials give false.
        /// </summary>
        public bool IsValidControllerSerialNumber(string serialNumber) =>
            ProductTypeIdFromSerialNumber(serialNumber)?.Id == (int)ModelProductType.Controller;

        public ProductTypeInfo ProductTypeIdFromSerialNumber(string serialNumber)
        {
            try
            {
                // The prefix test runs before decoding, so a controller serial need not meet the
                // 13-digit rule. A null serial throws here and ends in the catch.
                if (serialNumber.StartsWith("91"))
                {
                    return new ProductTypeInfo() { Id = (int)ModelProductType.Controller, Name = nameof(ModelProductType.Controller) };
                }
                var result = CheckTorlaNorSerialNumber(serialNumber);
                if (result.IsValid)
                {
                    // Tuning results map by module type, and XLR results map by generation, V1 to
                    // the XLR app and V2 to XLR5.
                    if (result is TuningSerialNumberValidationResult tuningResult)
                    {
                        if (tuningResult.TuningModuleType == TuningModuleType.GtsBlackPlus)
                            return new ProductTypeInfo() { Id = (int)ModelProductType.RsGtsBlackPlusApp, Name = "TorlaNor GTS Black + App" };
                        else if (tuningResult.TuningModuleType == TuningModuleType.GtsPlus)
                            return new ProductTypeInfo() { Id = (int)ModelProductType.RsGtsPlusApp, Name = "TorlaNor GTS + App" };
                        else if (tuningResult.TuningModuleType == TuningModuleType.RSPlus)
                            return new ProductTypeInfo() { Id = (int)ModelProductType.RsPlusApp, Name = "TorlaNor RS + App" };
                    }
                    else if (result is XlrSerialNumberValidationResult xlrResult)
                    {
                        if (xlrResult.ModuleGeneration == ModuleGenerationVersion.V1)
                            return new ProductTypeInfo() { Id = (int)ModelProductType.XlrV1App, Name = "TorlaNor XLR + App" };
                        else if (xlrResult.ModuleGeneration == ModuleGenerationVersion.V2)
                            return new ProductTypeInfo() { Id = (int)ModelProductType.XLR5V2, Name = "TorlaNor XLR5" };
                    }

                }
            }
            catch (Exception ex)
            {

            }
            // Reached for invalid serials, unmapped types and any caught exception.
            return null;
        }
    }

}

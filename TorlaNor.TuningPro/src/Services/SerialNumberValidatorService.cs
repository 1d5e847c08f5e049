/*
 * Reads product facts from TorlaNor serial numbers. CheckTorlaNorSerialNumber accepts only
 * 13-character numeric serials, splits them into digits and chooses by the first digit between an
 * XLR result (1 or 2) and a tuning-module result (4, 6 or 7). ProductTypeIdFromSerialNumber maps
 * serials to product type ids on top of it, with a shortcut for controller serials. The generation
 * and controller checks reuse these two methods.
 */
using System;
using System.Linq;
using TorlaNor.Abstractions;
using TorlaNor.Abstractions.SerialNumberValidation;
using TorlaNor.Models;
using TorlaNor.TuningPro.Models;

namespace TorlaNor.TuningPro.Services
{
    public class SerialNumberValidatorService : ISerialNumberValidatorService
    {
        public ISerialNumberValidatorResult CheckTorlaNorSerialNumber(string serialNumber)
        {
            // Empty, wrong-length or non-numeric input returns a bare
            // TuningProSerialNumberValidationResult with none of the fields set here.
            if (string.IsNullOrWhiteSpace(serialNumber) || serialNumber.Length != 13 || !float.TryParse(serialNumber, out _))
            {
                return new TuningProSerialNumberValidationResult();
            }

            // One int per character, e.g. "1230750000000" becomes 1,2,3,0,7,5,0 and so on.
            var serialNumberParsed = serialNumber.Select(o => int.Parse(o.ToString())).ToArray();

            if (serialNumberParsed[0] == 1 || serialNumberParsed[0] == 2) // XLR5/XLR
            {
                // A digit 4 of 7 or 8 marks a pre-2019 model. For 9, digits 5 and 6 decide: "25"
                // gives 25 <= 26, so true. Any other digit gives false.
                var isPre2019Model = serialNumberParsed[4] == 7 || serialNumberParsed[4] == 8;
                if (serialNumberParsed[4] == 9)
                {
                    var year = string.Join("", serialNumberParsed.Skip(5).Take(2));
                    isPre2019Model = int.Parse(year) <= 26;
                }
                // Digits 2 and 3 form the module type: above 50 means second generation, otherwise
                // first. For example, "30" gives First.
                var moduleTypeP = string.Join("", serialNumberParsed.Skip(2).Take(2));
                var moduleType = int.Parse(moduleTypeP);


                // Bluetooth is set only for first digit 1, so a serial starting with 2 is an XLR
                // without it.
                var result = new XlrSerialNumberValidationResult
                {
                    IsValid = true,
                    HasBluetooth = serialNumberParsed[0] == 1,
                    IsPre2019Model = isPre2019Model,
                    ModuleGeneration = moduleType > 50 ? ModuleGenerationVersion.Second : ModuleGenerationVersion.First,
                };
                return result;
            }

            if (serialNumberParsed[0] == 4 || serialNumberParsed[0] == 6 || serialNumberParsed[0] == 7) // GTS
            {
                // The generation comes from digit 2: 0 or 1 gives Pre, 2 to 6 First, 7 to 9
                // Second. Bluetooth is set when digit 1 is 2, 4, 6 or 8, and the type is RS, GTS
                // or GTS_Black for 4, 6 or 7. For example, "6420000000000" is a first-generation
                // GTS with Bluetooth.
                return new TuningSerialNumberValidationResult()
                {
                    IsValid = true,
                    ModuleGeneration = serialNumberParsed[2] > 1 ? serialNumberParsed[2] < 7 ? ModuleGenerationVersion.First : ModuleGenerationVersion.Second : ModuleGenerationVersion.Pre,
                    HasBluetooth = serialNumberParsed[1] == 2 || serialNumberParsed[1] == 4 || serialNumberParsed[1] == 6 || serialNumberParsed[1] == 8,
                    TuningModuleType = serialNumberParsed[0] == 4 ? TuningModuleType.RS : serialNumberParsed[0] == 6 ? TuningModuleType.GTS : serialNumberParsed[0] == 7 ? TuningModuleType.GTS_Black : TuningModuleType.Undefined,
                };
            }
            // Any other first digit, such as 3 or 5, yields a bare result.
            return new TuningProSerialNumberValidationResult();
        }

        public ModuleGenerationVersion CheckDeviceGenerationFromSerialNumber(string serialNumber)
        {
            // Returns whichever ModuleGeneration the chosen result holds, including the bare
            // result's value for unmatched serials.
            return CheckTorlaNorSerialNumber(serialNumber).ModuleGeneration;
        }

        /// <summary>
        /// TuningPro knows no OBD dongle among its product types, so no serial is one.
        /// </summary>
        public bool IsValidObdDongleSerialNumber(string serialNumber) => false;

        /// <summary>
        /// A controller is the product type 23 that ProductTypeIdFromSerialNumber gives.
        /// </summary>
        public bool IsValidControllerSerialNumber(string serialNumber) => ProductTypeIdFromSerialNumber(serialNumber)?.Id == 23;

        /// <summary>
        /// Maps a serial to a product type id and name. It returns null when no rule matches or
        /// anything throws, including for a null serial.
        /// </summary>
        public ProductTypeInfo ProductTypeIdFromSerialNumber(string serialNumber)
        {
            try
            {
                // Checked before validation, so controller serials starting with "91" need not
                // pass the 13-digit rules.
                if (serialNumber.StartsWith("91"))  // TProController
                {
                    return new ProductTypeInfo()
                    {
                        Id = 23,
                        Name = "Controller"
                    };
                }

                var validationResults = CheckTorlaNorSerialNumber(serialNumber);

                if (validationResults.IsValid)
                {
                    if (validationResults is TuningSerialNumberValidationResult tuning)
                    {
                        // Tuning modules map to GTS_Black 9, GTS 11 and RS 13.
                        if (tuning.TuningModuleType == TuningModuleType.GTS_Black) // GTS Black
                        {
                            return new ProductTypeInfo()
                            {
                                Id = 9,
                                Name = "TorlaNor GTS Black + App"
                            };
                        }

                        if (tuning.TuningModuleType == TuningModuleType.GTS) // GTS
                        {
                            return new ProductTypeInfo()
                            {
                                Id = 11,
                                Name= "TorlaNor GTS + App"
                            };
                        }

                        if (tuning.TuningModuleType == TuningModuleType.RS) // RS
                        {
                            return new ProductTypeInfo()
                            {
                                Id = 13,
                                Name = "TorlaNor RS + App"
                            };
                        }
                    }
                    else if (validationResults is XlrSerialNumberValidationResult xlr)
                    {
                        // A first-generation XLR maps to 7 and a second-generation one to 21.
                        if (xlr.ModuleGeneration == ModuleGenerationVersion.First) // XLR
                        {
                            return new ProductTypeInfo()
                            {
                                Id = 7,
                                Name = "TorlaNor XLR + App"
                            };
                        }

                        if (xlr.ModuleGeneration == ModuleGenerationVersion.Second) // XLR5
                        {
                            return new ProductTypeInfo()
                            {
                                Id = 21,
                                Name = "TorlaNor XLR5"
                            };
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached for invalid serials, unmapped types or a swallowed exception.
            return null;
        }
    }
}

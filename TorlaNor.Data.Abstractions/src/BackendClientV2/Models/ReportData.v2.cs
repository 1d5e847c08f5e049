/*
 * Models the software installation report sent to the backend, serialized with System.Text.Json.
 * It holds the user, timestamp, car, motor id, cable, software and firmware names, a programming
 * success flag and error text, plus a nested TuningChip that describes the module involved.
 */
using System;
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    public class ReportData
    {
        [JsonPropertyName("mId")]
        public int MId { get; set; }

        [JsonPropertyName("user")]
        public string User { get; set; }

        /// <summary>
        /// System.Text.Json writes DateTime as ISO 8601 and adds a Z or an offset only when Kind is
        /// Utc or Local, so the Kind set here decides what the backend receives.
        /// </summary>
        [JsonPropertyName("timestamp")]
        public DateTime TimeStamp { get; set; }

        [JsonPropertyName("car")]
        public Car Car { get; set; }

        [JsonPropertyName("motId")]
        public string MotId { get; set; }

        [JsonPropertyName("cable")]
        public string Cable { get; set; }

        [JsonPropertyName("softwareFileName")]
        public string SoftwareFileName { get; set; }

        [JsonPropertyName("tuningChip")]
        public TuningChip TuningChip { get; set; }

        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }
        
        [JsonPropertyName("firmwareName")]
        public string FirmwareName { get; set; }

        [JsonPropertyName("programmingSuccessful")]
        public bool ProgrammingSuccessful { get; set; }
    }

    public class TuningChip
    {
        [JsonPropertyName("torlaNorModuleType")]
        public string TorlaNorModuleType { get; set; }

        [JsonPropertyName("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonPropertyName("productType")]
        public string ProductType { get; set; }

        [JsonPropertyName("chipType")]
        public int ChipType { get; set; }

        /// <summary>
        /// These wire names start with an upper-case letter, unlike the rest; name matching is
        /// case-sensitive by default, so each spelling must match the backend's exactly.
        /// </summary>
        [JsonPropertyName("VehicleID")]
        public string VehicleId { get; set; }

        [JsonPropertyName("gtin")]
        public string Gtin { get; set; }

        [JsonPropertyName("isOBD")]
        public bool IsObd { get; set; }

        [JsonPropertyName("DongleNumber")]
        public string DongleNumber { get; set; }

        [JsonPropertyName("isController")]
        public bool IsController { get; set; }

        [JsonPropertyName("ControllerNumber")]
        public string ControllerNumber { get; set; }

        [JsonPropertyName("ProductionNumber")]
        public string ProductionNumber { get; set; }
    }
}

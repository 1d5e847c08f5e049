/*
 * Models the vehicle record returned by the V2 backend. System.Text.Json maps each property
 * through JsonPropertyName, so C# names can differ from wire names such as performance_kw. Besides
 * the vehicle fields, the record carries its own Success flag and ErrorMessage, plus nested
 * distributor and chip objects.
 */
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    public class CarData
    {
        [JsonPropertyName("vehicleId")]
        public string VehicleId { get; set; }

        [JsonPropertyName("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonPropertyName("model")]
        public string Model { get; set; }

        [JsonPropertyName("engine")]
        public string Engine { get; set; }

        /// <summary>
        /// Torque and both performance figures are strings, so the backend must send them as JSON
        /// strings; by default System.Text.Json rejects a JSON number for a string property.
        /// </summary>
        [JsonPropertyName("torque")]
        public string Torque { get; set; }

        [JsonPropertyName("performance_kw")]
        public string PerformanceKw { get; set; }

        [JsonPropertyName("performance_ps")]
        public string PerformancePs { get; set; }

        [JsonPropertyName("motorIdTorlaNor")]
        public string MotorIdTorlaNor { get; set; }

        [JsonPropertyName("gpGroupId")]
        public string GpGroupId { get; set; }

        [JsonPropertyName("gtin")]
        public string Gtin { get; set; }

        [JsonPropertyName("isOBD")]
        public bool IsObd { get; set; }

        [JsonPropertyName("isController")]
        public bool IsController { get; set; }

        [JsonPropertyName("softwareFileName")]
        public string SoftwareFileName { get; set; }
        
        [JsonPropertyName("distributor")]
        public Distributor Distributor { get; set; }

        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonPropertyName("success")]
        public bool Success { get; set; }
        
        [JsonPropertyName("chip")]
        public Chip Chip { get; set; }
    }
}

/*
 * Models the chip object nested in the backend's car data: an integer id plus its name, type,
 * usage, status, family and configuration, all kept as free-form strings. ChipId stays 0 when the
 * field is missing from the JSON.
 */
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{

    public class Chip
    {
        [JsonPropertyName("chipId")]
        public int ChipId { get; set; }

        [JsonPropertyName("chipName")]
        public string ChipName { get; set; }

        [JsonPropertyName("chipType")]
        public string ChipType { get; set; }

        [JsonPropertyName("chipUsage")]
        public string ChipUsage { get; set; }

        [JsonPropertyName("chipStatus")]
        public string ChipStatus { get; set; }

        [JsonPropertyName("chipFamily")]
        public string ChipFamily { get; set; }

        [JsonPropertyName("chipConfiguration")]
        public string ChipConfiguration { get; set; }
    }
}

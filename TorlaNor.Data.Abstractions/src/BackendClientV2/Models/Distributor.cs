/*
 * Maps one distributor record from the backend's JSON. Each property is read from the camelCase
 * field that its attribute names. Every field is text except the ComboTuningXlr flag.
 */
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    /// <summary>
    /// ResellerId arrives as text; BackendClientV2Converters parses it into an int.
    /// </summary>
    public class Distributor
    {
        [JsonPropertyName("resellerId")]
        public string ResellerId { get; set; }

        [JsonPropertyName("company")]
        public string Company { get; set; }

        [JsonPropertyName("address")]
        public string Address { get; set; }

        [JsonPropertyName("zipCode")]
        public string ZipCode { get; set; }

        [JsonPropertyName("city")]
        public string City { get; set; }

        [JsonPropertyName("country")]
        public string Country { get; set; }

        [JsonPropertyName("website")]
        public string Website { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("phone")]
        public string Phone { get; set; }

        [JsonPropertyName("module")]
        public string Module { get; set; }

        /// <summary>
        /// Unlike the other fields, this one must arrive as a JSON boolean, because
        /// System.Text.Json by default rejects a quoted value for a bool.
        /// </summary>
        [JsonPropertyName("comboTuningXlr")]
        public bool ComboTuningXlr { get; set; }
    }
}

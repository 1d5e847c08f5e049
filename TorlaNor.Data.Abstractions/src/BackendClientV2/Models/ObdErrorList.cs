using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    /// <summary>
    /// One OBD code with its text in the requested language.
    /// </summary>
    public class ObdError
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }

        /// <summary>Whether the code stands in the ignore list; the engine codes page ticks its box.</summary>
        [JsonIgnore]
        public bool Ignored { get; set; }
    }

    public class ObdErrorList
    {
        [JsonPropertyName("obdErrors")]
        public List<ObdError> ObdErrors { get; set; }
    }
}

/*
 * Holds the token that the backend returns in its JSON "token" field.
 */
using System.Text.Json.Serialization;

namespace TorlaNor.Data.Abstractions.BackendClientV2.Models
{
    public class ApiToken
    {
        [JsonPropertyName("token")]
        public string Token { get; set; }
    }
}

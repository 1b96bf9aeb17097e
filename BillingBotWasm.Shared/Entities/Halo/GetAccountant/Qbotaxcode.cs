/*
 * Holds one tax value–label pair; value is a string here, so the JSON must send it quoted.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class Qbotaxcode
    {
        [JsonPropertyName("value")]
        public string? value { get; set; }

        [JsonPropertyName("label")]
        public string? label { get; set; }

    }
}

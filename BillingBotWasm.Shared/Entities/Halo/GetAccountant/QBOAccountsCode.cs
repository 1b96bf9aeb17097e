/*
 * Holds one account value–label pair, with value parsed as an integer and label as text.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class QBOAccountsCode
    {
        [JsonPropertyName("value")]
        public int? value { get; set; }

        [JsonPropertyName("label")]
        public string? label { get; set; }

    }
}

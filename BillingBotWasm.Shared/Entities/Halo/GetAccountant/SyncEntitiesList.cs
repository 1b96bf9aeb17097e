/*
 * One value–label option used in the QuickBooksDetails and XeroDetails sync lists; a missing key
 * leaves either string null.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class SyncEntitiesList
    {
        [JsonPropertyName("value")]
        public string value { get; set; }

        [JsonPropertyName("label")]
        public string label { get; set; }
    }
}

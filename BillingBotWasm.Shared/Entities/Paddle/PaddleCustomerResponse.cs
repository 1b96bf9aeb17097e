/*
 * Shapes a Paddle customer API response for System.Text.Json: the root holds one Data record and a
 * Meta carrying the request id. With no JsonPropertyName attributes, each property binds to the
 * JSON key spelled exactly as its name, so renaming a property changes which key it reads.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Paddle
{
    public class PaddleCustomerResponse
    {
        public Data data { get; set; }
        public Meta meta { get; set; }
    }

    public class Data
    {
        public string id { get; set; }
        public string status { get; set; }
        public CustomData custom_data { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Non-nullable bool, so a missing key leaves false and a JSON null makes deserialization
        /// throw.
        /// </summary>
        public bool marketing_consent { get; set; }
        public string locale { get; set; }
        /// <summary>
        /// Timestamps stay raw strings, so no date parsing happens here and callers must parse
        /// them.
        /// </summary>
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public ImportMeta import_meta { get; set; }
    }

    public class CustomData
    {
        public string customer_reference_id { get; set; }
    }

    public class ImportMeta
    {
        public string external_id { get; set; }
        public string imported_from { get; set; }
    }

    public class Meta
    {
        public string request_id { get; set; }
    }
}

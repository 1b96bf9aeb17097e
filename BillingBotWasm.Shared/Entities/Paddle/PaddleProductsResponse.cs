/*
 * Describes a paged Paddle product listing: a list of products, each with optional custom data
 * holding feature flags and suggested add-ons, plus meta carrying the request id and pagination
 * values. No attributes are used, so each property binds only to the JSON key that matches its own
 * name exactly.
 */
using System.Collections.Generic;

namespace BillingBotWasm.Shared.Entities.Paddle
{
    public class PaddleProductsResponse
    {
        /// <summary>
        /// Nullable list: when the key is absent the property stays null rather than becoming an
        /// empty list, so check it before iterating.
        /// </summary>
        public List<DataProduct>? dataProduct { get; set; }

        public MetaProduct? metaProduct { get; set; }
    }

    public class DataProduct
    {
        public string id { get; set; }

        public string name { get; set; }

        public string tax_category { get; set; }

        public string description { get; set; }

        public string image_url { get; set; }

        public CustomDataProduct custom_data { get; set; }

        public string? status { get; set; }

        public string? type { get; set; }

        public string? created_at { get; set; }

        /// <summary>
        /// Typed as object, so System.Text.Json fills it with a JsonElement holding whatever JSON
        /// arrives, or null for a JSON null.
        /// </summary>
        public object? import_meta { get; set; }
    }

    public class CustomDataProduct
    {
        public string crm_id { get; set; }

        public Features features { get; set; }

        public List<string> suggested_addons { get; set; }

        public string upgrade_description { get; set; }
    }

    public class Features
    {
        public bool crm { get; set; }

        public bool data_retention { get; set; }

        public bool reports { get; set; }
    }

    public class Pagination
    {
        public int per_page { get; set; }

        public string next { get; set; }

        public bool has_more { get; set; }

        public int estimated_total { get; set; }
    }

    public class MetaProduct
    {
        public string request_id { get; set; }

        public Pagination pagination { get; set; }
    }
}

/*
 * Types for a subscription API response: items with price, billing cycle and unit price, plus
 * billing period, management links and pagination metadata. Dates and amounts are strings, so
 * nothing is parsed during deserialization and callers must convert them.
 */
namespace BillingBotWasm.Shared.Entities.Paddle;
public class CurrentBillingPeriod
{
    public string starts_at { get; set; }
    public string ends_at { get; set; }
}

public class BillingCycle
{
    public int frequency { get; set; }
    public string interval { get; set; }
}

public class Item
{
    public string status { get; set; }
    public int quantity { get; set; }
    public bool recurring { get; set; }
    public string created_at { get; set; }
    public string updated_at { get; set; }
    public string previously_billed_at { get; set; }
    public string next_billed_at { get; set; }
    public object trial_dates { get; set; }
    public Price price { get; set; }
}

public class Price
{
    public string id { get; set; }
    public string product_id { get; set; }
    public string description { get; set; }
    public string tax_mode { get; set; }
    public BillingCycle billing_cycle { get; set; }
    public object trial_period { get; set; }
    public UnitPrice unit_price { get; set; }
}

public class UnitPrice
{
    /// <summary>
    /// Arrives as a string, so arithmetic needs an explicit parse. Parsing with InvariantCulture
    /// keeps the decimal separator from depending on the machine's culture.
    /// </summary>
    public string amount { get; set; }
    public string currency_code { get; set; }
}

public class ManagementUrls
{
    public string update_payment_method { get; set; }
    public string cancel { get; set; }
}
public class MetaPaddle
{
    public string request_id { get; set; }
    public Pagination pagination { get; set; }
}

public class PaginationPaddle
{
    public int per_page { get; set; }
    public string next { get; set; }
    public bool has_more { get; set; }
    public int estimated_total { get; set; }
}

/// <summary>
/// Pairs the subscription data with the customer response so both travel in one object.
/// </summary>
public class PaddleSubscriptionResponse
{
    public PaddleSubscriptionDataResponse PaddleSubscriptionsDataResponse { get; set; }
    public PaddleCustomerResponse PaddleCustomerResponse { get; set; }
}

// Stand-in for the outside services (Halo PSA, Pax8, Ingram Micro, Twilio): their records are
// loaded from sampledata.json at start and changed in memory by what the program sends them.
// Readers and writers take Lock. Keys are checked against the sample accounts (CheckKeys).
using System.Text.Json;
using System.Text.Json.Serialization;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;
using BillingBotWasm.Shared.Entities.Pax8;
using BillingBotWasm.Shared.Entities.Twilio;

namespace ApiServer;

public partial class SampleData
{
    public readonly object Lock = new();
    /// <summary>The authorisation codes that pax8/authorize has granted.</summary>
    public readonly HashSet<string> Pax8Codes = new();
    public HaloSample Halo { get; }
    public Pax8Sample Pax8 { get; }
    public TwilioSample Twilio { get; }
    public IngramSample IngramMicro { get; }

    static readonly JsonSerializerOptions Read = new()
    {
        PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    };

    public SampleData()
    {
        var file = JsonSerializer.Deserialize<SampleFile>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sampledata.json")), Read)!;
        (Halo, Pax8, Twilio, IngramMicro) = (file.Halo, file.Pax8, file.Twilio, file.IngramMicro);
        foreach (var line in Pax8.InvoiceItems.Values.SelectMany(l => l))
        {
            line.SubTotal = Math.Round((line.Quantity ?? 0) * (line.Price ?? 0), 2);
            line.CostTotal = Math.Round((line.Quantity ?? 0) * (line.Cost ?? 0), 2);
            line.Total = line.SubTotal;
            line.AmountDue = line.CostTotal;
            line.CurrencyCode ??= "USD";
            line.OfferedBy ??= "Pax8";
        }
        foreach (var invoice in Pax8.Invoices)
        {
            invoice.Total = Math.Round(Pax8.ItemsOf(invoice.Id).Sum(l => l.CostTotal ?? 0), 2);
            invoice.Balance ??= invoice.Total;
            invoice.PartnerName ??= Pax8.PartnerName;
        }
    }

    /// <summary>A deep copy through JSON, also between look-alike types (an invoice line of one
    /// Halo shape into another): fields with the same JSON name are carried, nulls are left out.</summary>
    public static T Copy<T>(object value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, value.GetType(), Read), Read)!;

    /// <summary>Null when the keys are those of the sample account of that service ("halo", "pax8",
    /// "twilio": account SID + auth token, "ingram"), else why the service refuses them.</summary>
    public string? CheckKeys(string? code, string? clientId, string? secret, string? baseUrl = null) => code?.ToLowerInvariant() switch
    {
        "halo" when !string.Equals(baseUrl?.Trim().TrimEnd('/'), Halo.BaseUrl, StringComparison.OrdinalIgnoreCase) => $"Halo PSA: no instance answers at '{baseUrl}'",
        "halo" => clientId == Halo.ClientId && secret == Halo.ClientSecret ? null : "Halo PSA: invalid client id or secret",
        "pax8" => clientId == Pax8.ClientId && secret == Pax8.ClientSecret ? null : "Pax8: invalid client id or secret",
        "twilio" => clientId == Twilio.AccountSid && secret == Twilio.AuthToken ? null : "Twilio: invalid account SID or auth token",
        "ingram" => clientId == IngramMicro.ClientId && secret == IngramMicro.ClientSecret ? null : "Ingram Micro: invalid client id or secret",
        _ => $"No outside service '{code}'",
    };

    /// <summary>What the service answers to a credential test: tokens, or Error when refused.</summary>
    public ValidateCredentialResponse Validate(ValidateCredentialRequest r) =>
        CheckKeys(r.IntegrationCode, r.ClientId, r.ClientSecret, r.BaseUrl) != null ? new() { Error = true }
        : new() { AccessToken = NewToken(r.IntegrationCode), AccessTokenOAuth2 = NewToken(r.IntegrationCode), RefreshToken = NewToken("refresh"), Expires_In = 3600 };

    /// <summary>The tokens Pax8 gives the partner's OAuth2 app (for a granted code or a refresh).</summary>
    public ValidateCredentialResponse Pax8Tokens() => Validate(new() { IntegrationCode = "pax8", ClientId = Pax8.ClientId, ClientSecret = Pax8.ClientSecret, BaseUrl = "" });

    public static string NewToken(string? service) => $"{service}.{Guid.NewGuid():N}";
}

/// <summary>The shape of sampledata.json.</summary>
public class SampleFile
{
    public HaloSample Halo { get; set; } = new();
    public Pax8Sample Pax8 { get; set; } = new();
    public TwilioSample Twilio { get; set; } = new();
    public IngramSample IngramMicro { get; set; } = new();
}

public class HaloSample
{
    public string BaseUrl { get; set; } = "";
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
    public List<HaloCustomer> Clients { get; set; } = new();
    public List<HaloItem> Items { get; set; } = new();
    public List<HaloTaxCode> TaxCodes { get; set; } = new();
    public List<HaloAccountsCode> AccountsCodes { get; set; } = new();
    public List<XeroDetails> XeroDetails { get; set; } = new();
    public List<QuickBooksDetails> QuickBooksDetails { get; set; } = new();
    public List<QBOAccountsCode> QBOIncomeAccountsCodes { get; set; } = new();
    public List<QBOAccountsCode> QBOExpenseAccountsCodes { get; set; } = new();
    public List<HaloInvoiceItems> Invoices { get; set; } = new();
    public List<HaloRecurringInvoice> RecurringInvoices { get; set; } = new();
}

public class Pax8Sample
{
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
    public string PartnerName { get; set; } = "";
    public List<Pax8ClientRecord> Companies { get; set; } = new();
    public List<Pax8Product> Products { get; set; } = new();
    public List<Pax8Subscription> Subscriptions { get; set; } = new();
    public List<Pax8InvoiceSummaryItem> Invoices { get; set; } = new();
    /// <summary>Invoice lines by invoice id.</summary>
    public Dictionary<string, List<Pax8InvoiceLine>> InvoiceItems { get; set; } = new();
    public List<Pax8InvoiceLine> ItemsOf(Guid invoiceId) => InvoiceItems.GetValueOrDefault(invoiceId.ToString()) ?? new();
}

public class TwilioSample
{
    public string AccountSid { get; set; } = "";
    public string AuthToken { get; set; } = "";
    /// <summary>The sub-accounts of the main account, one per customer.</summary>
    public List<TwilioAccount> Accounts { get; set; } = new();
    public List<UsageRecord> Usage { get; set; } = new();
}

public class IngramSample
{
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
    public string CustomerNumber { get; set; } = "";
    public string AccountName { get; set; } = "";
    /// <summary>Orders as Ingram Micro lists them (no ids, tenant or mapping yet).</summary>
    public List<OrderIngramMicro> Orders { get; set; } = new();
}

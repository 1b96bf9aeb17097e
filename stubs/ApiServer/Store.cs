// Stand-in store for the client's server: the program's own records (tenants, companies,
// integrations, ...) kept in memory for the life of the server, per tenant. No database.
// Every reader and writer takes Lock. The billing stand-in's only way to mark a tenant paid is
// MarkPaid, called in process by a test through the host's services.
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;

namespace ApiServer;

public partial class Store
{
    public readonly object Lock = new();

    public readonly List<Tenant> Tenants = new();
    public readonly List<TenantsPaddle> Subscriptions = new();
    public readonly List<Integration> Integrations = new();
    public readonly List<CompaniesIntegration> Companies = new();
    public readonly List<ProductsIntegration> Products = new();
    public readonly List<IntegrationCSV> IntegrationsCsv = new();
    public readonly List<ProcessedLine> ProcessedLines = new();
    public readonly List<HaloProcessedLine> HaloProcessedLines = new();
    public readonly List<HaloInvoiceBackups> HaloInvoiceBackups = new();
    public readonly List<AssignmentCharge> AssignmentCharges = new();
    /// <summary>Ingram Micro orders; each order holds its lines in OrderLinesIngramMicro.</summary>
    public readonly List<OrderIngramMicro> OrdersIngramMicro = new();
    public readonly List<LogError> LogErrors = new();
    public readonly List<SupportRequestDTO> SupportRequests = new();
    /// <summary>Tenants whose records are at version 2.0 (new tenants start there).</summary>
    public readonly HashSet<Guid> Version20 = new();

    /// <summary>The tenant a request speaks for: by TenantId, else by the signed-in email, else by the
    /// sign-in's subject id (UserId, what a page opened by its address knows).</summary>
    public Tenant? TenantOf(UserData? u)
    {
        if (u == null) return null;
        if (Guid.TryParse(u.TenantId, out var id) && Tenants.FirstOrDefault(t => t.Id == id) is { } byId) return byId;
        return TenantByEmail(u.PrimaryUserEmail) ?? Tenants.FirstOrDefault(t => u.UserId != null && u.UserId == SignIn.Sub(t.PrimaryUserEmail ?? ""));
    }

    public Tenant? TenantByEmail(string? email) => string.IsNullOrWhiteSpace(email) ? null
        : Tenants.FirstOrDefault(t => string.Equals(t.PrimaryUserEmail, email.Trim(), StringComparison.OrdinalIgnoreCase));

    public TenantsPaddle? SubscriptionOf(Tenant t) =>
        Subscriptions.FirstOrDefault(p => p.TenantId == t.Id)
        ?? Subscriptions.FirstOrDefault(p => string.Equals(p.PaddleEmail, t.PrimaryUserEmail, StringComparison.OrdinalIgnoreCase));

    public Integration? IntegrationOf(Guid tenantId, UserData u) =>
        Guid.TryParse(u.IntegrationId, out var id) && Integrations.FirstOrDefault(i => i.Id == id && i.TenantId == tenantId) is { } byId ? byId
        : Integrations.FirstOrDefault(i => i.TenantId == tenantId && i.CodeIntegration == u.CodeIntegration);

    /// <summary>The integration a sync step runs for; a step that names none (the setup wizard's) runs for the tenant's Pax8 integration.</summary>
    public Integration? SyncIntegrationOf(Guid tenantId, UserData u) => IntegrationOf(tenantId, u)
        ?? (string.IsNullOrEmpty(u.IntegrationId) && string.IsNullOrEmpty(u.CodeIntegration) ? Integrations.FirstOrDefault(i => i.TenantId == tenantId && i.CodeIntegration == "pax8") : null);

    /// <summary>
    /// Billing stand-in, for tests only (in process, through the host's services): marks the
    /// tenant given by email or id as paid, with a Paddle customer and subscription id and the
    /// given status ("active", or "trialing" for a trial). Returns false when no tenant matches.
    /// </summary>
    public bool MarkPaid(string tenantEmailOrId, string status = "active")
    {
        lock (Lock)
        {
            var t = Guid.TryParse(tenantEmailOrId, out var id) ? Tenants.FirstOrDefault(x => x.Id == id) : TenantByEmail(tenantEmailOrId);
            if (t == null) return false;
            var p = SubscriptionOf(t) ?? NewSubscription(t);
            p.PaddleId = "ctm_" + t.Id.ToString("N")[..20];
            p.PaddleSubscriptionId = "sub_" + t.Id.ToString("N")[12..];
            p.PaddleStatus = status;
            p.PaddleSubscriptionStatus = status;
            p.PaddleSubscriptionStart = DateTime.UtcNow;
            p.PaddleSubscriptionNextBill = DateTime.UtcNow.AddMonths(1);
            p.PaddleUpdatedDate = DateTime.UtcNow;
            return true;
        }
    }

    /// <summary>A new tenant's subscription record: no PaddleId, so the tenant is unpaid.</summary>
    public TenantsPaddle NewSubscription(Tenant t)
    {
        var p = new TenantsPaddle
        {
            PaddleEmail = t.PrimaryUserEmail ?? "", TenantId = t.Id, UserId = t.UserId,
            PaddleStatus = "unpaid", PaddleCreatedDate = DateTime.UtcNow, PaddleUpdatedDate = DateTime.UtcNow,
        };
        Subscriptions.Add(p);
        return p;
    }
}

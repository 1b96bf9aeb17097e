// Stand-in for the outside services (Halo PSA, Pax8, Twilio) as the server answers for them: the
// api/Halo, api/Pax8 and api/Twilio URLs that a page reaches, answered from SampleData. A refused
// key or a missing record answers an error status with a plain-text body (what the page shows).
// No page reaches an api/IngramMicro URL: Ingram Micro's orders come in through the server's own
// api/OrdersIngramMicro URLs (SampleData.IngramOrders), its keys are checked by CheckKeys.
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.SignalR;

namespace ApiServer;

public static partial class OutsideServices
{
    static IResult Refused(string message) => Results.Text(message, statusCode: StatusCodes.Status401Unauthorized);
    static IResult NotFound(string message) => Results.Text(message, statusCode: StatusCodes.Status404NotFound);

    public static void MapOutsideServicesApi(this WebApplication app)
    {
        // The public-IP lookup the create-tenant page makes: the caller's own address.
        app.MapGet("ip", (HttpContext c) => c.Connection.RemoteIpAddress?.ToString() ?? "");
        // Pax8's authorisation page: grants a code at once and goes back to the client's redirect_uri.
        app.MapGet("pax8/authorize", (string redirect_uri, string? state, SampleData data) =>
        {
            var code = SampleData.NewToken("pax8code");
            lock (data.Lock) data.Pax8Codes.Add(code);
            return Results.Redirect($"{redirect_uri}?code={Uri.EscapeDataString(code)}&state={Uri.EscapeDataString(state ?? "")}");
        });
        var halo = app.MapGroup("api/Halo");
        // The token of the tenant's Halo PSA: its keys (tenant record, else its "halo" integration) against the sample.
        halo.MapPost("tokenhalo", (TenantDTO tenant, SampleData data, Store store) =>
        {
            string? id, secret, url;
            lock (store.Lock)
            {
                var t = store.Tenants.FirstOrDefault(x => x.Id == tenant.Id);
                if (t == null) return NotFound($"Tenant {tenant.Id} not found");
                var i = store.Integrations.FirstOrDefault(x => x.TenantId == t.Id && x.CodeIntegration == "halo");
                (id, secret, url) = t.ClientId_Halo != null ? (t.ClientId_Halo, t.ClientSecret_Halo, t.BaseUrl_Halo) : (i?.ClientId, i?.ClientSecret, i?.agentURL ?? t.BaseUrl_Halo);
            }
            var refused = data.CheckKeys("halo", id, secret, url);
            return refused != null ? Refused(refused)
                : Results.Ok(new BaseResponse<object> { Entry = new { access_token = SampleData.NewToken("halo") }, Message = "Login Halo PSA" });
        });
        // Halo's lists: the tenant's Halo instance (userData.BaseUrlHalo, when given) must be the sample one.
        void Lists(string name, Func<SampleData, object> read) => halo.MapPost(name, (UserData u, SampleData data) =>
            HaloInstance(u, data) ?? Read(data, read));
        Lists("ListCustomersHalo", d => d.Halo.Clients);
        Lists("ListItemsHalo", d => new HaloItemTable { items = d.Halo.Items, record_count = d.Halo.Items.Count });
        Lists("ListHaloTaxCodes", d => d.Halo.TaxCodes);
        Lists("ListHaloAccountsCodes", d => d.Halo.AccountsCodes);
        Lists("ListXeroDetails", d => d.Halo.XeroDetails);
        Lists("ListQuickBooksDetails", d => d.Halo.QuickBooksDetails);
        Lists("QBOIncomeAccountsCodes", d => d.Halo.QBOIncomeAccountsCodes);
        Lists("QBOExpenseAccountsCodes", d => d.Halo.QBOExpenseAccountsCodes);
        halo.MapPost("ListInvoicesByClientIdHalo/{clientId:int}", (int clientId, UserData u, SampleData data) =>
            HaloInstance(u, data) ?? Read(data, d => d.InvoicesOf(clientId)));
        halo.MapPost("ListRecurringInvoicesByClientIdHalo/{clientId:int}", (int clientId, UserData u, SampleData data) =>
            HaloInstance(u, data) ?? Read(data, d => d.RecurringOf(clientId)));
        IResult ById(int id, UserData u, SampleData data)
        {
            lock (data.Lock) return HaloInstance(u, data) ?? (data.InvoiceById(id) is { } i ? Results.Ok(i) : NotFound($"Halo PSA: invoice {id} not found"));
        }
        halo.MapPost("GetInvoiceByIdHalo/{id:int}", ById);
        halo.MapPost("GetRecurringInvoiceByIdHalo/{id:int}", ById);

        // Sends the queued Halo lines: added to their invoice (its state before kept as a backup), or to a new one.
        halo.MapPost("UpdateHaloInvoiceAsync", (HaloPostInvoiceRequest r, SampleData data, Store store) =>
        {
            if (r.haloProcessedLines is not { Count: > 0 }) return Results.Text("No Halo lines to send", statusCode: 400);
            if (HaloInstance(r.userData, data) is { } wrong) return wrong;
            lock (store.Lock) lock (data.Lock)
            {
                var tenantId = store.TenantOf(r.userData)?.Id ?? r.haloProcessedLines[0].TenantId;
                var groups = r.haloProcessedLines.GroupBy(l => (l.HaloInvoiceId, l.HaloCompanyId)).ToList();
                if (groups.FirstOrDefault(g => g.Key.HaloInvoiceId != 0 && data.InvoiceById(g.Key.HaloInvoiceId) == null) is { } missing)
                    return NotFound($"Halo PSA: invoice {missing.Key.HaloInvoiceId} not found");
                var sent = new List<HaloInvoiceItems>();
                foreach (var g in groups)
                {
                    var first = g.First();
                    var (invoice, backup) = data.AddLines(g.Key.HaloInvoiceId, g.Key.HaloCompanyId, first.HaloCompanyName, g.Select(data.LineFrom).ToList(), tenantId, first.Package)!.Value;
                    if (backup != null) store.HaloInvoiceBackups.Add(backup);
                    var ids = g.Select(l => l.Id).ToHashSet();
                    foreach (var l in store.HaloProcessedLines.Where(l => ids.Contains(l.Id))) (l.StateLine, l.HaloInvoiceId) = ("Send_Halo", invoice.id ?? 0);
                    foreach (var l in store.ProcessedLines.Where(l => l.HaloProcessedLineId is { } h && ids.Contains(h))) (l.StateLine, l.HaloInvoiceId) = (Store.Invoiced, invoice.id ?? 0);
                    foreach (var l in store.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro ?? new()).Where(l => l.HaloProcessedLineId is { } h && ids.Contains(h)))
                        (l.StateLine, l.HaloInvoiceId) = (Store.Invoiced, invoice.id ?? 0);
                    sent.Add(invoice);
                }
                return Results.Ok(sent);
            }
        });
        // Puts a backup back on its Halo invoice: the stored backup of that id, else the one sent.
        halo.MapPost("ReverseHaloInvoiceAsync", (HaloPostInvoiceRequest r, SampleData data, Store store) =>
        {
            if (r.haloInvoiceBackups == null) return Results.Text("No invoice backup to restore", statusCode: 400);
            lock (store.Lock) lock (data.Lock)
            {
                var backup = store.HaloInvoiceBackups.FirstOrDefault(b => b.InvoiceId == r.haloInvoiceBackups.InvoiceId) ?? r.haloInvoiceBackups;
                return Results.Ok(new List<HaloInvoiceItems> { data.RestoreBackup(backup) });
            }
        });
        // Each company's last Halo invoice becomes its working invoice.
        halo.MapPost("UpdateHaloAssignLastInvoice", (HaloPostAssignLastInvoiceRequest r, SampleData data, Store store) =>
        {
            var lines = (r.LinesSumary ?? new()).Concat((r.OrdersSumary ?? new()).Select(o => new LineSumary
            {
                SourceCompanyName = o.SourceCompanyName, HaloCompanyId = o.HaloCompanyId, HaloCompanyName = o.HaloCompanyName,
                CompanyId = o.CompanyId, CountCompany = o.CountCompany, WithoutHalo = o.WithoutHalo, ExcludeFromInvoice = o.ExcludeFromInvoice,
            })).ToList();
            lock (store.Lock) lock (data.Lock)
                foreach (var line in lines)
                {
                    line.InvoiceIdAssing = (data.LastInvoiceId(line.HaloCompanyId) ?? 0).ToString();
                    if (store.Companies.FirstOrDefault(c => c.Id == line.CompanyId) is { } company) company.WorkingInvoice = line.InvoiceIdAssing;
                }
            return Results.Ok(lines);
        });

        var pax8 = app.MapGroup("api/Pax8");
        pax8.MapPost("tokenpax8OAuth2", (UserData u, SampleData data, Store store) => Pax8Token(u, data, store, refresh: false));
        pax8.MapPost("tokenpax8refreshOAuth2", (UserData u, SampleData data, Store store) => Pax8Token(u, data, store, refresh: true));
        // The dashboard of a tenant with a Pax8 integration, from the Pax8 invoices.
        pax8.MapPost("loaddasboard", (UserData u, SampleData data, Store store) =>
        {
            lock (store.Lock)
                if (store.TenantOf(u) is not { } t) return NotFound("Tenant not found");
                else if (!store.Integrations.Any(i => i.TenantId == t.Id && i.CodeIntegration == "pax8")) return Results.Ok(new BillingBotWasm.Shared.Models.Dashboard.Dashboard { Load = true });
            lock (data.Lock) return Results.Ok(data.Pax8Dashboard());
        });

        var twilio = app.MapGroup("api/Twilio");
        twilio.MapPost("TwilioAccounts", (UserData u, SampleData data, Store store) =>
        {
            if (TwilioRefused(u, data, store) is { } refused) return refused;
            lock (data.Lock)
                return Results.Ok(data.Twilio.Accounts.Select(a => new TwilioAccountDTO
                {
                    accountSid = a.owner_account_sid, sid = a.sid, accountFriendlyName = a.friendly_name, userId = u.UserId!, tenantId = u.TenantId!, Service = u.Service!,
                }).ToList());
        });
        // Loads the period's Twilio usage as processed lines of the tenant's Twilio integration.
        twilio.MapPost("UpdateProcessedInvoiceLinesTenant", async (UserData u, SampleData data, Store store, IHubContext<BillingBotHub> hub) =>
        {
            if (string.IsNullOrEmpty(u.ProcessPeriod)) return Results.Text("No Period selected", statusCode: 400);
            if (TwilioRefused(u, data, store) is { } refused) return refused;
            Tenant? tenant; Integration? integration;
            lock (store.Lock) { tenant = store.TenantOf(u); integration = tenant == null ? null : Find(store, tenant.Id, u, "twilio"); }
            if (integration == null) return NotFound("The tenant has no Twilio integration");
            List<ProcessedLine> lines;
            lock (data.Lock) lines = data.TwilioLines(u.ProcessPeriod, tenant!.Id, integration.Id);
            foreach (var account in lines.GroupBy(l => l.SourceCompanyName).Select((g, n) => $"Twilio: {g.Key} ({n + 1}/{lines.Select(l => l.SourceCompanyId).Distinct().Count()})"))
                await hub.Progress(account);
            lock (store.Lock) return Results.Ok(store.SaveLines(tenant.Id, integration, u.ProcessPeriod, lines));
        });
    }

    static IResult Read(SampleData data, Func<SampleData, object> read)
    {
        lock (data.Lock) return Results.Ok(read(data));
    }

    static IResult? HaloInstance(UserData? u, SampleData data) =>
        string.IsNullOrWhiteSpace(u?.BaseUrlHalo) ? null
        : data.CheckKeys("halo", data.Halo.ClientId, data.Halo.ClientSecret, u.BaseUrlHalo) is { } refused ? Refused(refused) : null;

    static Integration? Find(Store store, Guid tenantId, UserData u, string code) =>
        store.IntegrationOf(tenantId, u) is { } i && i.CodeIntegration == code ? i : store.Integrations.FirstOrDefault(i => i.TenantId == tenantId && i.CodeIntegration == code);

    /// <summary>Twilio's keys: those sent (userData), else those of the tenant's Twilio integration.</summary>
    static IResult? TwilioRefused(UserData u, SampleData data, Store store)
    {
        var (sid, token) = (u.SIDTwilio, u.AuthTwilio);
        if (string.IsNullOrEmpty(sid))
            lock (store.Lock)
                if (store.TenantOf(u) is { } t && Find(store, t.Id, u, "twilio") is { } i) (sid, token) = (i.ClientId, i.ClientSecret);
        return data.CheckKeys("twilio", sid, token) is { } refused ? Refused(refused) : null;
    }

    /// <summary>Pax8's OAuth2 token for the tenant's Pax8 integration: with an authorization code, or
    /// renewed with a refresh token that Pax8 issued.</summary>
    static IResult Pax8Token(UserData u, SampleData data, Store store, bool refresh)
    {
        Integration? i;
        lock (store.Lock) i = store.TenantOf(u) is { } t ? Find(store, t.Id, u, "pax8") : null;
        if (i == null) return NotFound("The tenant has no Pax8 integration");
        // Keys are checked while the integration has them; once migrated to OAuth2 the code or refresh token is what counts.
        if (i.ClientId != null && data.CheckKeys("pax8", i.ClientId, i.ClientSecret) is { } refused) return Refused(refused);
        if (!refresh && string.IsNullOrEmpty(u.AuthorizationCodePax8 ?? i.AuthorizationCode)) return Results.Text("Pax8: no authorization code", statusCode: 400);
        lock (data.Lock)
            if (!refresh && !data.Pax8Codes.Contains(u.AuthorizationCodePax8 ?? i.AuthorizationCode!)) return Refused("Pax8: authorization code not recognised");
        if (refresh && i.RefreshTokenOAuth2?.StartsWith("refresh.") != true) return Refused("Pax8: refresh token not recognised");
        var token = data.Pax8Tokens();
        return Results.Ok(new BaseResponse<ValidateCredentialResponse> { Entry = token, Message = refresh ? "Refresh token Pax8" : "Token Pax8" });
    }
}

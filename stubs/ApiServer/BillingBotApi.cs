// Stand-in for the client's server: the api/... URLs that the client's DataProcessingBillingBot
// and DataProcessingPaddle call from its pages, over the records in Store (per tenant) and the
// outside services' SampleData. Replies have the shapes those classes read; a failure is an
// error status with a plain-text body (the client shows it as the message). This file: config,
// tenants, the billing stand-in (Paddle), integrations, companies, product maps, CSV
// integrations, error logs, support requests and the version update. Lines: BillingBotApi.Lines.cs.
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Paddle;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.SignalR;

namespace ApiServer;

public static partial class BillingBotApi
{
    static IResult Fail(int status, string message) => Results.Text(message, "text/plain", statusCode: status);
    static IResult NoTenant => Fail(404, "Tenant not found");
    /// <summary>A JSON null: the client reads it as "nothing there" without an error.</summary>
    static IResult Nothing => Results.Text("null", "application/json");
    static bool Is(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public static void MapBillingBotApi(this WebApplication app)
    {
        var api = app.MapGroup("/api");
        MapTenants(api);
        MapIntegrations(api);
        MapCompaniesAndProducts(api);
        MapLines(api);
        MapIngramMicro(api);
    }

    static void MapTenants(RouteGroupBuilder api)
    {
        api.MapGet("/Config/AuthenticationMethod", () => new BaseResponse<string> { Entry = "auth0", Message = "AuthenticationMethod" });

        // Pax8's OAuth2 app of the partner (sample data) and the client's callback page.
        api.MapGet("/Config/AuthorizationPax8OAuth2", (HttpContext c, SampleData sd) => new BaseResponse<AuthorizationPax8OAuth2>
        {
            Entry = new() { client_id = sd.Pax8.ClientId, redirect_uri = $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}/logincallback" },
        });

        // Always 200: the client reads the envelope even on failure. A user without a tenant gets
        // an empty entry (no BaseUrl_Halo), which the client turns into "NO TENANT".
        api.MapPost("/Tenants/GetTenant", (UserData u, Store s) =>
        {
            if (string.IsNullOrWhiteSpace(u.PrimaryUserEmail) && string.IsNullOrWhiteSpace(u.TenantId) && string.IsNullOrWhiteSpace(u.UserId))
                return new BaseResponse<TenantDTO> { IsError = true, Message = "No user email in the request" };
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                return t == null ? new BaseResponse<TenantDTO> { Entry = new TenantDTO { PrimaryUserEmail = u.PrimaryUserEmail }, Message = "NO TENANT" }
                    : new BaseResponse<TenantDTO> { Entry = Store.Copy(t, new TenantDTO()), Message = "OK" };
            }
        });

        api.MapPost("/Tenants/CreateTenant", (TenantViewModel vm, Store s, SampleData sd) =>
        {
            if (string.IsNullOrWhiteSpace(vm.PrimaryUserEmail)) return Fail(400, "The primary user email is required");
            if (vm.TermsOfUse != "Approved") return Fail(400, "The terms of use must be approved");
            string? refused;
            lock (sd.Lock) refused = sd.CheckKeys("halo", vm.ClientId_Halo, vm.ClientSecret_Halo, vm.BaseUrl_Halo);
            if (refused != null) return Fail(400, refused);
            lock (s.Lock)
            {
                if (s.TenantByEmail(vm.PrimaryUserEmail) != null) return Fail(409, $"A tenant already exists for {vm.PrimaryUserEmail}");
                var t = Store.Copy(vm, new Tenant(), "Id");
                t.Id = vm.Id != Guid.Empty && s.Tenants.All(x => x.Id != vm.Id) ? vm.Id : Guid.NewGuid();
                (t.PrimaryUserEmail, t.BaseUrl_Halo) = (vm.PrimaryUserEmail.Trim(), vm.BaseUrl_Halo.Trim().TrimEnd('/'));
                (t.AgreedToTOS, t.AgreedToPrivacy, t.AgreeDate) = (true, true, DateTime.UtcNow);
                s.Tenants.Add(t);
                s.NewSubscription(t);
                s.Version20.Add(t.Id);
                return Results.Ok(new TenantResponseDto
                {
                    Id = t.Id, TokenHalo = SampleData.NewToken("halo"), BaseUrlHalo = t.BaseUrl_Halo,
                    PrimaryUserEmail = t.PrimaryUserEmail, AccountingIntegration = t.AccountingIntegration,
                });
            }
        });

        api.MapPost("/Tenants/UpdateTenant", (TenantDTO dto, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.Tenants.FirstOrDefault(x => x.Id == dto.Id);
                if (t == null) return NoTenant;
                Store.Copy(dto, t, nameof(Tenant.Id), nameof(Tenant.UserId), nameof(Tenant.PrimaryUserEmail), nameof(Tenant.BaseUrl_Halo));
                return Results.Ok(Store.Copy(t, new TenantDTO()));
            }
        });

        // The code Pax8's sign-in handed to the client's /logincallback page.
        api.MapPost("/Tenants/UpdateAuthorizationCodePax8", (UserData u, Store s) =>
        {
            if (string.IsNullOrEmpty(u.AuthorizationCodePax8)) return Fail(400, "No Pax8 authorization code");
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                t.Authorization_Code_Pax8 = u.AuthorizationCodePax8;
                if (s.Integrations.FirstOrDefault(i => i.TenantId == t.Id && i.CodeIntegration == "pax8") is { } pax8) pax8.AuthorizationCode = u.AuthorizationCodePax8;
                return Results.Ok(new BaseResponse<string> { Entry = "OK", Message = "Pax8 authorization code saved" });
            }
        });

        api.MapPost("/Tenants/UpdateHaloPSAKeys", (HaloPSACredentialDTO k, Store s, SampleData sd) =>
        {
            string? refused;
            lock (sd.Lock) refused = sd.CheckKeys("halo", k.ClientID, k.ClientSecret, k.AgentURL);
            if (refused != null) return Fail(400, refused);
            lock (s.Lock)
            {
                var t = Guid.TryParse(k.TenantID, out var id) ? s.Tenants.FirstOrDefault(x => x.Id == id) : null;
                if (t == null) return NoTenant;
                (t.ClientId_Halo, t.ClientSecret_Halo, t.BaseUrl_Halo) = (k.ClientID, k.ClientSecret, k.AgentURL!.Trim().TrimEnd('/'));
                return Results.Ok(new BaseResponse<string> { Entry = "OK", Message = "HaloPSA keys updated" });
            }
        });

        api.MapPost("/Tenants/SendSupportRequest", (SupportRequestDTO r, Store s) =>
        {
            lock (s.Lock) s.SupportRequests.Add(r);
            return new BaseResponse<string> { Entry = "Received", Message = "Support request received" };
        });

        api.MapPost("/Logerrors/CreateLogError", (LogError e, Store s) =>
        {
            if (e.Id == Guid.Empty) e.Id = Guid.NewGuid();
            if (e.DateTimeError == default) e.DateTimeError = DateTime.UtcNow;
            e.Tenant = null!;
            lock (s.Lock) s.LogErrors.Add(e);
            return e;
        });

        // Moves a tenant's records to version 2.0 once: Pax8 keys kept on the tenant (version
        // 1) become a pax8 integration. Service is set only when something was migrated.
        api.MapPost("/UpdateVersions/UpdateVersion20", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var reply = new UserDataDto { TenantId = t.Id.ToString(), BaseUrlHalo = t.BaseUrl_Halo, TokenScopes = u.TokenScopes };
                if (!s.Version20.Add(t.Id)) return Results.Ok(reply);
                if (!string.IsNullOrEmpty(t.Client_Id_Pax8) && !s.Integrations.Any(i => i.TenantId == t.Id && i.CodeIntegration == "pax8"))
                    s.Integrations.Add(Store.Copy(t, new Integration
                    {
                        Id = Guid.NewGuid(), TenantId = t.Id, CodeIntegration = "pax8", NameIntegration = "Pax8", ClientId = t.Client_Id_Pax8,
                        ClientSecret = t.Client_Secret_Pax8!, AuthorizationCode = t.Authorization_Code_Pax8!, ConfiguredIntegration = true, integrationAvailable = true,
                    }, nameof(Tenant.Id)));
                reply.Service = "UpdateVersion20";
                return Results.Ok(reply);
            }
        });

        // Billing stand-in: the tenant's subscription record. A new record has no PaddleId
        // (unpaid); only Store.MarkPaid, called by a test in process, gives it one.
        api.MapPost("/TenantsPaddle/GetTenantPaddle", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var p = s.TenantOf(u) is { } t ? s.SubscriptionOf(t) : null;
                return p == null ? Fail(404, "No subscription record for this tenant") : Results.Ok(Store.Copy(p, new PaddleSubscriptionDTO()));
            }
        });

        api.MapPost("/Paddle/PostActivePaddleSubscriptionAsync", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var p = s.TenantOf(u) is { } t ? s.SubscriptionOf(t) : null;
                if (p == null) return Fail(404, "No subscription record for this tenant");
                if (p.PaddleId == null || p.PaddleSubscriptionId == null) return Fail(402, "Subscription not active: no payment has been recorded for this tenant");
                return Results.Ok(new PaddleSubscriptionDataResponse
                {
                    data = new()
                    {
                        new DataPaddle
                        {
                            // In this stub the subscription always comes back with an empty items
                            // list and collection_mode set to automatic, whatever the tenant. A
                            // Paddle subscription, whose shape this reply mirrors, lists the items
                            // it bills and can use manual collection.
                            id = p.PaddleSubscriptionId, status = p.PaddleSubscriptionStatus!, customer_id = p.PaddleId, currency_code = p.PaddleCurrencyCode ?? "USD",
                            started_at = p.PaddleSubscriptionStart?.ToString("O")!, next_billed_at = p.PaddleSubscriptionNextBill?.ToString("O")!,
                            created_at = p.PaddleCreatedDate?.ToString("O")!, updated_at = p.PaddleUpdatedDate?.ToString("O")!, collection_mode = "automatic", items = new(),
                        },
                    },
                    meta = new MetaPaddle { request_id = Guid.NewGuid().ToString() },
                });
            }
        });
    }

    static IntegrationDto Dto(Store s, Integration i)
    {
        var dto = Store.Copy(i, new IntegrationDto(), nameof(Integration.Tenant), nameof(Integration.Companies));
        dto.Companies = s.Companies.Where(c => c.IntegrationId == i.Id).ToList();
        return dto;
    }

    static void MapIntegrations(RouteGroupBuilder api)
    {
        api.MapPost("/Integrations/ListIntegrationsTenant", (UserData u, Store s) =>
        {
            lock (s.Lock) return s.TenantOf(u) is { } t ? Results.Ok(s.Integrations.Where(i => i.TenantId == t.Id).Select(i => Dto(s, i)).ToList()) : NoTenant;
        });

        api.MapPost("/Integrations/GetIntegrationByCode", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.Integrations.FirstOrDefault(x => x.TenantId == t.Id && Is(x.CodeIntegration, u.CodeIntegration));
                return i == null ? Fail(404, $"Integration '{u.CodeIntegration}' is not configured") : Results.Ok(Dto(s, i));
            }
        });

        // The tenant's tokens for the session: the Pax8 OAuth2 token and the seconds left before it
        // falls due (0 without one), when the client's layout refreshes it.
        api.MapPost("/Integrations/LoadTokensIntegrationsTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var pax8 = s.Integrations.FirstOrDefault(i => i.TenantId == t.Id && i.CodeIntegration == "pax8" && !string.IsNullOrEmpty(i.AccessTokenOAuth2));
                return Results.Ok(new UserDataDto
                {
                    TenantId = t.Id.ToString(), BaseUrlHalo = t.BaseUrl_Halo, TokenPax8 = pax8?.AccessTokenOAuth2,
                    TimeExpirationTokenPax8 = pax8 == null ? 0 : Math.Max(0, (pax8.TimeExpirationTokenPax8OAuth2 - DateTime.UtcNow).TotalSeconds),
                });
            }
        });

        // A credential test against the outside service's sample account; in Pax8's OAuth2 mode,
        // against the authorisation code the tenant was granted (api/Tenants/UpdateAuthorizationCodePax8).
        api.MapPost("/Integrations/ValidateIntegration", (ValidateCredentialRequest r, Store s, SampleData sd) =>
        {
            ValidateCredentialResponse reply;
            var oauth2 = r.EnabledPax8OAuth2 && r.IntegrationCode == "pax8";
            string? code = null;
            if (oauth2) lock (s.Lock) code = r.Authorization_Code_Pax8 ?? s.TenantOf(new UserData { TenantId = r.TenantId! })?.Authorization_Code_Pax8;
            lock (sd.Lock) reply = !oauth2 ? sd.Validate(r) : sd.Pax8Codes.Contains(code ?? "") ? sd.Pax8Tokens() : new() { Error = true };
            if (!reply.Error) reply.LiveTokenId = Guid.NewGuid().ToString();
            return reply;
        });

        api.MapPost("/Integrations/CreateIntegration", (SaveIntegrationDto d, Store s, SampleData sd) =>
        {
            var i = d.integration;
            if (i == null || string.IsNullOrEmpty(i.CodeIntegration)) return Fail(400, "No integration in the request");
            if (KeysRefused(sd, i) is { } refused) return Fail(400, refused);
            lock (s.Lock)
            {
                var t = s.TenantOf(d.userData) ?? s.Tenants.FirstOrDefault(x => x.Id == i.TenantId);
                if (t == null) return NoTenant;
                if (s.Integrations.Any(x => x.TenantId == t.Id && Is(x.CodeIntegration, i.CodeIntegration))) return Fail(409, $"Integration '{i.CodeIntegration}' already exists");
                (i.Id, i.TenantId, i.Tenant, i.Companies, i.ConfiguredIntegration) = (Guid.NewGuid(), t.Id, null!, new List<CompaniesIntegration>(), true);
                if (i.CodeIntegration == "ingram" && string.IsNullOrEmpty(i.CustomerNumberIngram)) i.CustomerNumberIngram = d.userData?.CustomerNumberIngramMicro!;
                // Pax8 without keys (OAuth2): the tenant's granted authorisation code and the tokens Pax8 gives for it.
                if (i.CodeIntegration == "pax8" && string.IsNullOrEmpty(i.ClientId))
                {
                    ValidateCredentialResponse tokens;
                    lock (sd.Lock)
                        if (!sd.Pax8Codes.Contains(t.Authorization_Code_Pax8 ?? "")) return Fail(400, "Pax8: the tenant has not authorised access");
                        else tokens = sd.Pax8Tokens();
                    (i.AuthorizationCode, i.AccessTokenOAuth2, i.RefreshTokenOAuth2, i.TimeExpirationTokenPax8OAuth2) =
                        (t.Authorization_Code_Pax8!, tokens.AccessTokenOAuth2!, tokens.RefreshToken!, DateTime.UtcNow.AddSeconds(tokens.Expires_In));
                }
                s.Integrations.Add(i);
                return Results.Ok(new IntegrationResponseDto { Id = i.Id, CodeIntegration = i.CodeIntegration, NameIntegration = i.NameIntegration });
            }
        });

        api.MapPost("/Integrations/UpdateIntegration", (SaveIntegrationDto d, Store s, SampleData sd) =>
        {
            var src = d.integration;
            if (src == null) return Fail(400, "No integration in the request");
            if (d.ModifyCredentialsIntegration && KeysRefused(sd, src) is { } refused) return Fail(400, refused);
            lock (s.Lock)
            {
                var id = Guid.TryParse(d.userData?.IntegrationId, out var uid) && uid != Guid.Empty ? uid : src.Id;
                var i = s.Integrations.FirstOrDefault(x => x.Id == id);
                if (i == null) return Fail(404, "Integration not found");
                Store.Copy(src, i, nameof(Integration.Id), nameof(Integration.TenantId), nameof(Integration.Tenant), nameof(Integration.Companies), nameof(Integration.CodeIntegration),
                    nameof(Integration.ClientId), nameof(Integration.ClientSecret), nameof(Integration.AuthorizationCode), nameof(Integration.AccessTokenOAuth2),
                    nameof(Integration.RefreshTokenOAuth2), nameof(Integration.TimeExpirationTokenPax8OAuth2), nameof(Integration.ConfiguredIntegration));
                if (d.ModifyCredentialsIntegration) (i.ClientId, i.ClientSecret) = (src.ClientId, src.ClientSecret);
                // OAuth2 tokens replace the client keys (the pages send them cleared): the integration is migrated.
                if (!string.IsNullOrEmpty(src.AccessTokenOAuth2))
                    (i.AccessTokenOAuth2, i.RefreshTokenOAuth2, i.TimeExpirationTokenPax8OAuth2, i.ClientId, i.ClientSecret) = (src.AccessTokenOAuth2, src.RefreshTokenOAuth2, src.TimeExpirationTokenPax8OAuth2, src.ClientId, src.ClientSecret);
                return Results.Ok(new IntegrationResponseDto { Id = i.Id, CodeIntegration = i.CodeIntegration, NameIntegration = i.NameIntegration });
            }
        });

        api.MapDelete("/Integrations/DeleteIntegration/{id:guid}", (Guid id, Store s) =>
        {
            lock (s.Lock)
            {
                if (s.Integrations.RemoveAll(i => i.Id == id) == 0) return Fail(404, "Integration not found");
                s.Companies.RemoveAll(c => c.IntegrationId == id);
                s.Products.RemoveAll(p => p.IntegrationId == id);
                s.ProcessedLines.RemoveAll(l => l.IntegrationId == id && l.StateLine == Store.Pending);
                return Results.Ok();
            }
        });

        // The integration's companies, and the outside service's companies no row is mapped to yet.
        api.MapPost("/Integrations/ListCompaniesAndUnassignedByIntegration", (UserData u, Store s, SampleData sd) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                if (i == null) return Fail(404, "Integration not found");
                var mine = s.Companies.Where(c => c.IntegrationId == i.Id).ToList();
                var unassigned = SourceCompanies(s, sd, i).Where(x => mine.All(c => c.IntegrationCompanyId != x.IdCompany)).ToList();
                return Results.Ok(new CompaniesAndUnassignedDto { companiesIntegration = mine, companiesUnassigned = unassigned });
            }
        });

        // One row per Halo client for the integration (new clients added, names refreshed, matched by name).
        api.MapPost("/Integrations/UpdateCompaniesbyIntegration", async (UserData u, Store s, SampleData sd, IHubContext<BillingBotHub> hub) =>
        {
            await hub.Progress("Loading clients from Halo...");
            List<HaloCustomerRow> clients;
            lock (sd.Lock) clients = sd.Halo.Clients.Where(c => !c.inactive).Select(c => new HaloCustomerRow(c.id, c.name)).ToList();
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.SyncIntegrationOf(t.Id, u);
                if (i == null) return Fail(404, "Integration not found");
                foreach (var c in clients)
                {
                    var rows = s.Companies.Where(x => x.IntegrationId == i.Id && x.HaloCompanyId == c.Id).ToList();
                    rows.ForEach(r => r.HaloCompanyName = c.Name);
                    if (rows.Count == 0)
                        s.Companies.Add(Store.Copy(i, new CompaniesIntegration
                        {
                            Id = Guid.NewGuid(), IntegrationId = i.Id, TenantId = t.Id, HaloCompanyId = c.Id, HaloCompanyName = c.Name, GlobalSetting = true,
                        }, nameof(Integration.Id), nameof(Integration.TenantId)));
                }
                // A Halo client's row with no source company takes the one of the same name (case aside) that no other row holds.
                var (mine, source) = (s.Companies.Where(x => x.IntegrationId == i.Id).ToList(), SourceCompanies(s, sd, i));
                foreach (var r in mine.Where(r => r.HaloCompanyId != 0 && string.IsNullOrEmpty(r.IntegrationCompanyId)))
                    if (source.FirstOrDefault(x => string.Equals(x.NameCompany, r.HaloCompanyName, StringComparison.OrdinalIgnoreCase)
                        && mine.All(m => m.IntegrationCompanyId != x.IdCompany)) is { } match)
                        (r.IntegrationCompanyId, r.IntegrationCompanyName) = (match.IdCompany, match.NameCompany);
                return Results.Ok(mine);
            }
        });

        // One map row per product of the outside service; a Halo item with the same part code maps it.
        api.MapPost("/Integrations/UpdateProductsbyIntegration", async (UserData u, Store s, SampleData sd, IHubContext<BillingBotHub> hub) =>
        {
            await hub.Progress("Loading products...");
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.SyncIntegrationOf(t.Id, u);
                if (i == null) return Fail(404, "Integration not found");
                lock (sd.Lock)
                {
                    foreach (var p in SourceProducts(s, sd, i).Where(p => s.ProductFor(t.Id, i.Id, p.SourceProductId) == null))
                    {
                        var item = sd.Halo.Items.FirstOrDefault(h => Is(h.supplier_part_code, p.SourceSku));
                        if (item == null && i.AssignDefaultProduct) item = sd.Halo.Items.FirstOrDefault(h => h.id.ToString() == i.DefaultItemCode);
                        (p.Id, p.TenantId, p.IntegrationId, p.Update) = (Guid.NewGuid(), t.Id, i.Id, DateTime.UtcNow.ToString("yyyy-MM-dd"));
                        if (item != null) (p.IdHalo, p.NameHalo, p.DescriptionHalo, p.SkuHalo) = (item.id, item.name, item.description, item.supplier_part_code);
                        s.Products.Add(p);
                    }
                }
                return Results.Ok(s.Products.Where(p => p.IntegrationId == i.Id).ToList());
            }
        });

        api.MapPost("/IntegrationsCSV/ListInterationsCSVTenant", (UserData u, Store s) =>
        {
            lock (s.Lock) return s.TenantOf(u) is { } t ? Results.Ok(s.IntegrationsCsv.Where(x => x.TenantId == t.Id).ToList()) : NoTenant;
        });

        api.MapPost("/IntegrationsCSV/CreateIntegrationCsv", (IntegrationCSV c, Store s) =>
        {
            if (string.IsNullOrWhiteSpace(c.NameIntegration)) return Fail(400, "The CSV integration needs a name");
            lock (s.Lock)
            {
                if (s.Tenants.All(t => t.Id != c.TenantId)) return NoTenant;
                (c.Id, c.Tenant) = (c.Id == Guid.Empty ? Guid.NewGuid() : c.Id, null!);
                s.IntegrationsCsv.RemoveAll(x => x.Id == c.Id);
                s.IntegrationsCsv.Add(c);
                return Results.Ok(c);
            }
        });

        api.MapPost("/IntegrationsCSV/DeleteIntegrationCsv", (IntegrationCSV c, Store s) =>
        {
            lock (s.Lock)
            {
                if (s.IntegrationsCsv.RemoveAll(x => x.Id == c.Id) == 0) return Fail(404, "CSV integration not found");
                s.ProcessedLines.RemoveAll(l => l.IntegrationCSVId == c.Id && l.StateLine == Store.Pending);
                return Results.Ok();
            }
        });
    }

    record HaloCustomerRow(int Id, string Name);

    static string? KeysRefused(SampleData sd, Integration i)
    {
        if (i.CodeIntegration is not ("pax8" or "twilio" or "ingram") || string.IsNullOrEmpty(i.ClientId)) return null;
        lock (sd.Lock) return sd.CheckKeys(i.CodeIntegration, i.ClientId, i.ClientSecret, i.agentURL);
    }

    /// <summary>The companies the outside service behind an integration knows.</summary>
    static List<CompaniesUnassigned> SourceCompanies(Store s, SampleData sd, Integration i)
    {
        lock (sd.Lock)
            return (i.CodeIntegration switch
            {
                "pax8" => sd.Pax8.Companies.Select(c => (c.Id, c.Name)),
                "twilio" => sd.Twilio.Accounts.Select(a => (Id: (string?)a.sid, Name: (string?)a.friendly_name)),
                "ingram" => sd.IngramMicro.Orders.Select(o => (Id: (string?)o.SourceCompanyName, Name: (string?)o.SourceCompanyName)),
                _ => s.ProcessedLines.Where(l => l.TenantId == i.TenantId && l.IntegrationCSVId != null).Select(l => (Id: (string?)l.SourceCompanyId, Name: (string?)l.SourceCompanyName)),
            }).Distinct().Select(x => new CompaniesUnassigned { IdCompany = x.Id!, NameCompany = x.Name! }).ToList();
    }

    /// <summary>The products the outside service behind an integration sells (caller holds both locks).</summary>
    static List<ProductsIntegration> SourceProducts(Store s, SampleData sd, Integration i) => (i.CodeIntegration switch
    {
        "pax8" => sd.Pax8.Products.Select(p => new ProductsIntegration
        {
            SourceProductId = p.id, SourceProductName = p.name, SourceSku = p.sku,
            StatusPax8 = sd.Pax8.Subscriptions.Any(x => x.ProductId == p.id && x.Status == "Active") ? "Active" : "Inactive",
            BillingStartPax8 = sd.Pax8.Subscriptions.Where(x => x.ProductId == p.id).Select(x => DateTime.TryParse(x.BillingStart, out var d) ? d : default).DefaultIfEmpty().Min(),
        }),
        "twilio" => sd.Twilio.Usage.Select(x => new ProductsIntegration { SourceProductId = x.category, SourceProductName = x.description, SourceSku = x.category }),
        "ingram" => sd.IngramMicro.Orders.SelectMany(o => o.OrderLinesIngramMicro ?? new())
            .Select(l => new ProductsIntegration { SourceProductId = l.IngramPartNumber, SourceProductName = l.PartDescription, SourceSku = l.IngramPartNumber }),
        _ => s.ProcessedLines.Where(l => l.TenantId == i.TenantId && l.IntegrationCSVId != null)
            .Select(l => new ProductsIntegration { SourceProductId = l.SourceProductId, SourceProductName = l.SourceProductName, SourceSku = l.SourceProductId, IntegrationCSVId = l.IntegrationCSVId }),
    }).GroupBy(p => p.SourceProductId).Select(g => g.First()).ToList();

    static void MapCompaniesAndProducts(RouteGroupBuilder api)
    {
        api.MapPost("/Companies/ListCompaniesTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = Guid.TryParse(u.IntegrationId, out var iid) ? iid : (Guid?)null;
                return Results.Ok(s.Companies.Where(c => c.TenantId == t.Id && (i == null || c.IntegrationId == i)).ToList());
            }
        });

        api.MapPost("/Companies/GetCompany/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock) return s.Companies.FirstOrDefault(c => c.Id == id) is { } c ? Results.Ok(c) : Fail(404, "Company not found");
        });

        // The integration's row for a Halo client, preferring one not yet mapped; JSON null when none.
        api.MapPost("/Companies/GetCompanyByHaloCompanyId/{id:int}", (int id, UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                var rows = s.Companies.Where(c => c.TenantId == t.Id && c.HaloCompanyId == id && (i == null || c.IntegrationId == i.Id)).ToList();
                return (rows.FirstOrDefault(c => string.IsNullOrEmpty(c.IntegrationCompanyId)) ?? rows.FirstOrDefault()) is { } c ? Results.Ok(c) : Nothing;
            }
        });

        api.MapPost("/Companies/CreateCompany", (CompaniesIntegration c, Store s) =>
        {
            lock (s.Lock)
            {
                if (s.Tenants.All(t => t.Id != c.TenantId)) return NoTenant;
                if (s.Integrations.All(i => i.Id != c.IntegrationId)) return Fail(400, "The company needs an integration");
                (c.Id, c.Integration) = (c.Id == Guid.Empty || s.Companies.Any(x => x.Id == c.Id) ? Guid.NewGuid() : c.Id, null);
                s.Companies.Add(c);
                return Results.Ok(c);
            }
        });

        api.MapPut("/Companies/UpdateCompany", (CompaniesIntegration c, Store s) =>
        {
            lock (s.Lock)
            {
                var old = s.Companies.FirstOrDefault(x => x.Id == c.Id);
                if (old == null) return Fail(404, "Company not found");
                Store.Copy(c, old, nameof(c.Id), nameof(c.TenantId), nameof(c.IntegrationId), nameof(c.Integration));
                return Results.Ok(old);
            }
        });

        api.MapPost("/MapProducts/ListMapProductsTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = Guid.TryParse(u.IntegrationId, out var iid) ? iid : (Guid?)null;
                return Results.Ok(s.Products.Where(p => p.TenantId == t.Id && (i == null || p.IntegrationId == i)).ToList());
            }
        });

        api.MapPost("/MapProducts/GetMapProduct/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock) return s.Products.FirstOrDefault(p => p.Id == id) is { } p ? Results.Ok(p) : Fail(404, "Product map not found");
        });

        // 404 means "no map for this product", which the client takes as an empty success.
        IResult BySource(string id, UserData u, Store s)
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                var p = s.Products.FirstOrDefault(p => p.TenantId == t.Id && (i == null || p.IntegrationId == i.Id) && (p.SourceProductId == id || p.SourceSku == id));
                return p != null ? Results.Ok(p) : Fail(404, $"No product map for '{id}'");
            }
        }
        api.MapPost("/MapProducts/GetMapProductByPax8Product/{id}", BySource);
        api.MapPost("/MapProducts/GetMapProductBySourceProduct/{id}", BySource);

        api.MapPost("/MapProducts/CreateMapProduct", (ProductsIntegration p, Store s) =>
        {
            lock (s.Lock)
            {
                if (s.Tenants.All(t => t.Id != p.TenantId)) return NoTenant;
                if (s.Products.Any(x => x.TenantId == p.TenantId && x.IntegrationId == p.IntegrationId && x.SourceProductId == p.SourceProductId))
                    return Fail(409, $"Product '{p.SourceProductId}' is already mapped");
                (p.Id, p.Integration, p.Update) = (p.Id == Guid.Empty ? Guid.NewGuid() : p.Id, null!, DateTime.UtcNow.ToString("yyyy-MM-dd"));
                s.Products.Add(p);
                return Results.Ok(p);
            }
        });

        api.MapPut("/MapProducts/UpdateMapProduct", (ProductsIntegration p, Store s) =>
        {
            lock (s.Lock)
            {
                var old = s.Products.FirstOrDefault(x => x.Id == p.Id);
                if (old == null) return Fail(404, "Product map not found");
                Store.Copy(p, old, nameof(p.Id), nameof(p.TenantId), nameof(p.IntegrationId), nameof(p.Integration));
                old.Update = DateTime.UtcNow.ToString("yyyy-MM-dd");
                return Results.Ok(old);
            }
        });
    }
}

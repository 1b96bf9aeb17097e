/*
 * Tests the Pax8 authorisation flow and the setup wizard against the test server. Pax8Tenant
 * creates a tenant and attaches a Pax8 integration that holds only client keys; each test then
 * signs in and renders a page with a cascading UserData. CompleteMigration renders the OAuth2
 * update page and clicks its button, which exchanges the integration's stored authorization code
 * for tokens. A code must first be stored by AuthorisePax8 or CallBack, or the exchange is
 * refused. The setup tests check what the wizard writes back: the period and tenant id on the
 * user, and companies, products and processed lines in the store.
 */
using BillingBotWasm.Client.Pages.Pax8;
using BillingBotWasm.Client.Pages.SetupWizard;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>The setup wizard and Pax8's OAuth2 authorisation.</summary>
public class SetupPax8Tests : ServerPageTest
{
    /// <summary>A tenant with a Pax8 integration on its old client keys, made through the stand-in's URLs.</summary>
    internal static async Task<Guid> Pax8Tenant(ApiServerHost server, string email)
    {
        // NewTenant returns the tenant id as a string on its UserData, so it is parsed here to set
        // the integration's TenantId.
        var id = Guid.Parse((await server.NewTenant(email)).TenantId!);
        var pax8 = server.Sample.Pax8;
        await server.AddIntegration(new UserData { TenantId = id.ToString() },
            new Integration { CodeIntegration = "pax8", NameIntegration = "Pax8", ClientId = pax8.ClientId, ClientSecret = pax8.ClientSecret, TenantId = id });
        return id;
    }

    /// <summary>
    /// Single throws when the tenant has no pax8 integration or more than one.
    /// </summary>
    Integration Pax8Of(Guid tenant) => Server.Store.Integrations.Single(i => i.TenantId == tenant && i.CodeIntegration == "pax8");

    IRenderedComponent<UpdatePax8Oauth2> CompleteMigration(Guid tenant)
    {
        // The integration is chosen by the cascaded user's tenant id and CodeIntegration. Clicking
        // the first button starts the exchange, and callers wait for its outcome.
        var page = RenderComponent<UpdatePax8Oauth2>(p => p.AddCascadingValue(new UserData { TenantId = tenant.ToString(), CodeIntegration = "pax8" }));
        page.Find("button").Click();
        return page;
    }

    [Fact]
    public async Task Pax8_grants_a_code_that_the_migration_turns_into_saved_tokens()
    {
        var tenant = await Pax8Tenant(Server, "oauth@example.com");
        await SignInAs("oauth@example.com", "Tenant");
        var nav = Services.GetRequiredService<NavigationManager>();

        await AuthorisePax8(tenant.ToString());
        var code = Pax8Of(tenant).AuthorizationCode;
        // Authorising stores the granted code on the integration before any token exists.
        Assert.StartsWith("pax8code.", code);

        CompleteMigration(tenant).WaitForAssertion(() => Assert.EndsWith("/readytoinvoice", nav.Uri), TimeSpan.FromSeconds(10));
        var pax8 = Pax8Of(tenant);
        Assert.StartsWith("pax8.", pax8.AccessTokenOAuth2);
        Assert.StartsWith("refresh.", pax8.RefreshTokenOAuth2);
        // A completed migration holds tokens in place of the client keys, with ClientId left null.
        Assert.Null(pax8.ClientId);
    }

    [Fact]
    public async Task Completing_without_a_code_or_with_one_Pax8_never_granted_shows_the_error_and_saves_nothing()
    {
        var tenant = await Pax8Tenant(Server, "typo@example.com");
        await SignInAs("typo@example.com", "Tenant");

        // With no stored code, the token call fails with 400. CallBack then stores a code Pax8
        // never issued, and the second attempt fails with 401.
        CompleteMigration(tenant).WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("tokenpax8OAuth2 400")), TimeSpan.FromSeconds(10));
        CallBack("http://localhost/logincallback?code=pax8code.typo&state=billingbot", tenant.ToString());
        CompleteMigration(tenant).WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("tokenpax8OAuth2 401")), TimeSpan.FromSeconds(10));

        // Neither failure saves a token or reaches the ready-to-invoice page.
        Assert.Null(Pax8Of(tenant).AccessTokenOAuth2);
        Assert.DoesNotContain("readytoinvoice", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Setup_opened_in_the_sign_in_session_that_made_the_tenant_syncs_its_Pax8_clients_products_and_charges()
    {
        var tenant = Guid.Empty;
        // The tenant is created inside the callback given to SignInThenRenew, so it exists within
        // the sign-in session the page later sees; the callback also fills in tenant.
        await SignInThenRenew("setup@example.com", async () => tenant = await Pax8Tenant(Server, "setup@example.com"));
        var user = new UserData(); // opened by its address: the page knows only the signed-in user

        var page = Route("/Setup", user);
        page.WaitForAssertion(() => Assert.Contains("Finish Setup", page.Markup), TimeSpan.FromSeconds(15));

        // Up to the 6th the previous month is still being processed.
        var period = (DateTime.Now.Day > 6 ? DateTime.Now : DateTime.Now.AddMonths(-1)).ToString("yyyy-MM");
        // The wizard writes the processing period and the tenant id into the cascaded user object
        // it was given.
        Assert.Equal(period, user.ProcessPeriod);
        Assert.Equal(tenant.ToString(), user.TenantId);
        var pax8 = Pax8Of(tenant);
        // Maps each company's Halo name to its Pax8 name. ToDictionary throws on a repeated Halo
        // name, and the count must equal the number of Halo clients not marked inactive.
        var clients = Server.Store.Companies.Where(c => c.IntegrationId == pax8.Id).ToDictionary(c => c.HaloCompanyName!, c => c.IntegrationCompanyName);
        Assert.Equal(Server.Sample.Halo.Clients.Count(c => !c.inactive), clients.Count);
        // A null Pax8 name marks a Halo client with no matching Pax8 company.
        Assert.Equal(("Harborview Dental Group", "Cedar Ridge Logistics", null), (clients["Harborview Dental Group"], clients["Cedar Ridge Logistics"], clients["Maple Street Bakery"]));
        var lines = Server.Store.ProcessedLines.Where(l => l.IntegrationId == pax8.Id).ToList();
        // Comparing two booleans means a line lacks a CompanyId exactly when it comes from the one
        // named source company.
        Assert.All(lines, l => Assert.Equal(l.SourceCompanyName == "Juniper Lane Architects", l.CompanyId == null)); // Harborview's and Cedar Ridge's lines arrive matched
        Assert.Contains(Server.Store.Products, p => p.IntegrationId == pax8.Id);
        // Every processed line of the tenant carries the period computed above.
        Assert.All(Server.Store.ProcessedLines.Where(l => l.TenantId == tenant), l => Assert.Equal(period, l.MonthProcess));
    }

    [Fact]
    public async Task Setup_shows_a_refused_Halo_key_in_its_toast()
    {
        var tenant = await Pax8Tenant(Server, "rotated@example.com");
        // Replacing the stored Halo secret makes Halo refuse the key; the wizard still reaches its
        // completion text but shows the error in its toast.
        Server.Store.Tenants.Single(t => t.Id == tenant).ClientSecret_Halo = "hs-old-secret";
        await SignInAs("rotated@example.com", "NewTenant");

        // Only the email is given, so the wizard has to find the tenant from it.
        var page = RenderComponent<Setup>(p => p.AddCascadingValue(new UserData { PrimaryUserEmail = "rotated@example.com", CodeIntegration = "pax8" }));
        page.WaitForAssertion(() => Assert.Contains("Setup Complete", page.Markup), TimeSpan.FromSeconds(15));
        Assert.Contains("Error!", page.Markup);
        Assert.Contains("ERROR in", page.Markup);
    }

    [Fact]
    public async Task Setup_sends_a_user_without_a_tenant_to_create_one_and_syncs_nothing()
    {
        await SignInAs("newcomer@example.com", "NewTenant");

        var page = RenderComponent<Setup>(p => p.AddCascadingValue(new UserData { PrimaryUserEmail = "newcomer@example.com", CodeIntegration = "pax8" }));
        var nav = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.EndsWith("/CreateTenant", nav.Uri), TimeSpan.FromSeconds(10));
        // Nothing is synced: the status never leaves its first line.
        Assert.ThrowsAny<Exception>(() => page.WaitForAssertion(() => Assert.DoesNotContain("Initializing setup...", page.Markup), TimeSpan.FromSeconds(2)));
    }
}

/*
 * Drives the CreateTenant page as a newly signed-in user who holds only the NewTenant role. Open
 * signs in, starts a loopback HTTP host and writes its /ip address into the IpLookupUrl
 * configuration. It then renders the page with a UserData and an authentication state as cascading
 * values, and waits for the loading spinner to go. TestKeys fills the Halo credential fields and
 * presses Test Credentials, and Agree ticks both policy boxes. The first test chains these steps
 * into a successful submit; the second uses them to show a refused key and a blank URL. After
 * submit, the same UserData and principal are read back to check what the page wrote into them.
 */
using AngleSharp.Dom;
using BillingBotWasm.Client.Pages.Tenants;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Testing;
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using IndexPage = BillingBotWasm.Client.Pages.Index;

namespace BillingBotWasm.Tests;

public class CreateTenantTests : ServerPageTest
{
    // The page looks up the caller's IP at IpLookupUrl with an HttpClient of its own, so the
    // stand-in that answers /ip listens on a real loopback port here.
    readonly ApiServerHost ipHost = new();
    /// <summary>
    /// Cascaded to the page and kept here, so the tenant id and process period that the page sets
    /// after creating the tenant can be asserted afterwards.
    /// </summary>
    readonly UserData user = new();
    /// <summary>
    /// Assigned in Open and kept, so the first test can check the Tenant role that the page gives
    /// the caller after creation.
    /// </summary>
    ClaimsPrincipal signedIn;

    async Task<IRenderedComponent<CreateTenant>> Open(string email)
    {
        await SignInAs(email, "NewTenant");
        // The host must be started before its base address is read on the configuration line
        // below.
        ipHost.UseKestrel(0);
        ipHost.StartServer();
        // Written into the shared configuration before the page renders, so the page's IP lookup
        // reaches this host's /ip endpoint.
        Services.GetRequiredService<IConfiguration>()["IpLookupUrl"] = ipHost.ClientOptions.BaseAddress + "ip";
        // Signed in as the program signs in: roles read from the "role" claim (Program.cs).
        signedIn = new(new ClaimsIdentity([new Claim("sub", "auth0|" + email), new Claim("role", "NewTenant")], "auth0", "name", "role"));
        var page = RenderComponent<CreateTenant>(p => p.AddCascadingValue(user).AddCascadingValue(Task.FromResult(new AuthenticationState(signedIn))));
        // The page shows a spinner while it loads. Waiting up to 10 s for no spinner to remain
        // means the form is ready before the tests fill it.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".spinner-border")), TimeSpan.FromSeconds(10));
        return page;
    }

    /// <summary>
    /// Takes the first button whose text contains the given words, and throws if none is rendered;
    /// a shorter text can therefore match an earlier button.
    /// </summary>
    static IElement Button(IRenderedFragment page, string text) => page.FindAll("button").First(b => b.TextContent.Contains(text));
    static Task Click(IRenderedFragment page, string text) => Button(page, text).ClickAsync(new MouseEventArgs());

    async Task TestKeys(IRenderedComponent<CreateTenant> page, string secret)
    {
        await Set(page.Find("input[placeholder='HaloPSA Agent URL']"), Server.Sample.Halo.BaseUrl);
        await Set(page.Find("input[placeholder='HaloPSA Client ID']"), Server.Sample.Halo.ClientId);
        await Set(page.Find("input[placeholder='HaloPSA Client Secret']"), secret);
        await Click(page, "Test Credentials");
    }

    async Task Agree(IRenderedComponent<CreateTenant> page)
    {
        // The Terms of Use button opens the agreement. The assert between the two ticks shows that
        // Agree stays disabled until both boxes are ticked.
        await Click(page, "Terms of Use");
        await Set(Box(page, "Privacy Policy"), true);
        Assert.True(Button(page, "Agree").HasAttribute("disabled"));
        await Set(Box(page, "Terms of Use"), true);
        await Click(page, "Agree");
    }

    [Fact]
    public async Task A_new_user_creates_the_tenant_with_the_chosen_defaults_and_signs_in_again_as_a_tenant()
    {
        var page = await Open("maria@example.com");
        await TestKeys(page, Server.Sample.Halo.ClientSecret);
        await Pick(page, 0, "Services Income");
        await Pick(page, 2, "Tax Exempt");
        await Pick(page, 3, "Voice and SMS Usage");
        await Set(Box(page, "Drop Azure Lines"), true);
        await Set(Box(page, "Recurring Invoices"), true);
        await Set(page.Find(".e-switch input"), true);
        await Set(Box(page, "Create items in HaloPSA"), true);
        // Even with every field filled, the submit button is disabled until the terms are agreed.
        Assert.True(Button(page, "Create Tenant").HasAttribute("disabled"));
        await Agree(page);
        await page.Find("form").SubmitAsync();

        var nav = Services.GetRequiredService<NavigationManager>();
        // SpinUntil polls for up to 10 000 ms. The redirect to /Integrations marks the end of a
        // successful create.
        Assert.True(SpinWait.SpinUntil(() => nav.Uri.EndsWith("/Integrations"), 10000));
        var t = Server.Store.TenantByEmail("maria@example.com")!;
        // Compares the four stored defaults in one tuple; the codes are those the test server's
        // sample data holds for the names picked above.
        Assert.Equal(("80", "Services Income", "2", "103"), (t.DefaultAccountsCode, t.DefaultIncomeAccountsName, t.DefaultTaxCode, t.DefaultItemCode));
        Assert.True(t.DropAzureLines && t.AssignRecurringInvoice && t.ManageProduct && t.CreateProductAutomatically);
        Assert.Equal(t.Id.ToString(), user.TenantId);
        var now = DateTime.Now;
        // On day 7 or later the expected period is the current month, otherwise the previous one.
        // For example, day 6 gives last month's yyyy-MM and day 7 gives this month's.
        Assert.Equal((now.Day > 6 ? now : now.AddMonths(-1)).ToString("yyyy-MM"), user.ProcessPeriod);
        Assert.True(signedIn.IsInRole("Tenant"));

        // Rendering Index with a fresh UserData shows where a user who now owns a tenant is sent:
        // the Subscription page.
        RenderComponent<IndexPage>(p => p.AddCascadingValue(new UserData()));
        Assert.True(SpinWait.SpinUntil(() => nav.Uri.EndsWith("/Subscription"), 10000));
    }

    [Fact]
    public async Task A_wrong_key_is_refused_and_a_missing_url_stops_the_save()
    {
        var page = await Open("pedro@example.com");
        await TestKeys(page, "not-the-secret");
        // A refused key shows the error alert and renders no selects, so the default pickers only
        // appear after a successful test.
        Assert.Contains(Alerts(), a => a.Contains("!Error. Invalid Data"));
        Assert.Empty(page.FindAll("select"));

        await TestKeys(page, Server.Sample.Halo.ClientSecret);
        await Agree(page);
        // The URL is cleared after a successful test, so the submit itself must check the field,
        // and no tenant may be stored.
        await Set(page.Find("input[placeholder='HaloPSA Agent URL']"), "");
        await page.Find("form").SubmitAsync();
        Assert.Contains("Enter Base Url Halo", page.Markup);
        Assert.Null(Server.Store.TenantByEmail("pedro@example.com"));
    }

    protected override void Dispose(bool disposing)
    {
        // The loopback host is disposed together with the test class, so its port is released.
        if (disposing) ipHost.Dispose();
        base.Dispose(disposing);
    }
}

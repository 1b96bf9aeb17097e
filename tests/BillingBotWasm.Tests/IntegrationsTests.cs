/*
 * PaidTenantTest signs a user in with the Tenant role and creates a tenant with set income-account
 * defaults; IntegrationsTests drives the Integrations page for that tenant. The tests address grid
 * rows by index: 0 is HaloPSA, 1 is Pax8, 2 is Twilio and 3 is Ingram Micro, and commands are
 * found by their button titles. Each test checks credentials, saves settings, and then checks both
 * the alerts and the records saved in the store. Act and WaitForAssertion poll, because the page
 * updates only after its calls to the server return. IntegrationsCsvTests imports Act statically.
 */
using BillingBotWasm.Client.Pages.Integrations;
using BillingBotWasm.Shared.Services;
using Bunit;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>A page test on a tenant made through the stand-in and marked paid, as the subscription check needs.</summary>
public abstract class PaidTenantTest : ServerPageTest
{
    /// <summary>Signs in, creates the tenant with the sample Halo keys and marks it paid.</summary>
    protected async Task<UserData> PaidTenant(string email)
    {
        await SignInAs(email, "Tenant");
        // The defaults set here are the ones the Halo edit test later replaces with another
        // account.
        var user = await Server.NewTenant(email, also: t => { t.DefaultAccountsCode = "4000"; t.DefaultIncomeAccountsName = "4000 Sales - Services"; });
        // Set on the UserData that the pages receive as a cascading value.
        user.EnabledPax8OAuth2 = true;
        return user;
    }
}

public class IntegrationsTests : PaidTenantTest
{
    private async Task<IRenderedComponent<Integrations>> OpenPage(string email)
    {
        var user = await PaidTenant(email);
        var page = RenderComponent<Integrations>(p => p.AddCascadingValue(user));
        // The Add buttons appear once the integration grid has loaded.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("button[title='Add']")), TimeSpan.FromSeconds(10));
        return page;
    }

    /// <summary>Acts on the page once what it needs has rendered (tries again for up to 10 s).</summary>
    internal static void Act(Action act)
    {
        // Retries any exception up to 50 times, sleeping 200 ms each time (about 10 s in all), and
        // throws the 51st failure.
        for (var tries = 0; ; tries++)
            try { act(); return; }
            catch (Exception) when (tries < 50) { Thread.Sleep(200); }
    }

    private static void Click(IRenderedComponent<Integrations> page, string title, int row) =>
        Act(() => page.FindAll($"button[title='{title}']")[row].Click());

    private static void Press(IRenderedComponent<Integrations> page, string text) =>
        Act(() => page.FindAll("button").First(b => b.TextContent == text).Click());

    private static void Type(IRenderedComponent<Integrations> page, string placeholder, string value) =>
        Act(() => page.Find($"input[placeholder='{placeholder}']").Change(value));

    private static void Pick(IRenderedComponent<Integrations> page, int select, string value) =>
        Act(() => page.FindAll("select")[select].Change(value));

    /// <summary>Waits until the page is back from its save with the row configured: the grid shows again, with the row's Edit and Remove commands.</summary>
    private static void WaitConfigured(IRenderedComponent<Integrations> page, int row) =>
        page.WaitForAssertion(() => Assert.DoesNotContain("e-removeEditcommand", page.FindAll("#GridIntegration tr.e-row")[row].ClassName), TimeSpan.FromSeconds(10));

    [Fact]
    public async Task A_twilio_integration_is_tested_saved_listed_and_removed()
    {
        var page = await OpenPage("int@example.com");
        var twilio = Server.Sample.Twilio;

        // Index 2 is the Twilio row.
        Click(page, "Add", 2);
        Type(page, "Client ID", twilio.AccountSid);
        Type(page, "Client Secret", "wrong-token");
        Press(page, "Test Connection");
        // A wrong token shows the error alert, and the same form is then tested again with the
        // right token.
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("!Error. Invalid Data")), TimeSpan.FromSeconds(10));

        Type(page, "Client Secret", twilio.AuthToken);
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("test successful!")), TimeSpan.FromSeconds(10));
        Pick(page, 2, "1"); // Tax Exempt
        // Chooses the Assign Last Invoice mode, which the grid then shows as "Invoice Mode: Assign
        // Last Invoice" once the save is done.
        Act(() => page.Find("input[type=radio][value=AssignLastInvoice]").Change(true));
        Press(page, "Save Settings");

        page.WaitForAssertion(() => Assert.Contains("Invoice Mode: Assign Last Invoice", page.Markup), TimeSpan.FromSeconds(10));
        var saved = Assert.Single(Server.Store.Integrations, i => i.CodeIntegration == "twilio");
        Assert.Equal("Tax Exempt", saved.DefaultTaxAccountsName);

        Click(page, "Remove Integration", 2);
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Integration removed!")), TimeSpan.FromSeconds(10));
        // The record is gone from the store, and the next wait checks that the grid no longer
        // shows its mode.
        Assert.DoesNotContain(Server.Store.Integrations, i => i.CodeIntegration == "twilio");
        page.WaitForAssertion(() => Assert.DoesNotContain("Invoice Mode: Assign Last Invoice", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Pax8_is_added_with_the_authorisation_its_tab_grants()
    {
        var page = await OpenPage("p8@example.com");

        Click(page, "Add", 1);
        // Adding Pax8 opens a new tab through JS interop. The connection test then fails until
        // AuthorisePax8 has run for this tenant.
        page.WaitForAssertion(() => JSInterop.VerifyInvoke("openNewTab"), TimeSpan.FromSeconds(10));
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("!Error. Invalid Data")), TimeSpan.FromSeconds(10));

        await AuthorisePax8(Server.Store.Tenants.Single().Id.ToString());
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("test successful!")), TimeSpan.FromSeconds(10));
        Press(page, "Save Settings");

        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Settings have been updated.")), TimeSpan.FromSeconds(10));
        var pax8 = Assert.Single(Server.Store.Integrations);
        // The saved integration takes its authorization code from the tenant record and gets a
        // refresh token.
        Assert.Equal(Server.Store.Tenants.Single().Authorization_Code_Pax8, pax8.AuthorizationCode);
        Assert.StartsWith("refresh.", pax8.RefreshTokenOAuth2);
        // Waits until the row is configured; adding it again must then be refused.
        WaitConfigured(page, 1);
        Click(page, "Add", 1);
        page.WaitForAssertion(() => Assert.Contains("Integration has already been configured!", Alerts().Last()), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Ingram_Micro_is_not_saved_without_its_customer_number_which_stays_editable()
    {
        var page = await OpenPage("ingram@example.com");
        var ingram = Server.Sample.IngramMicro;

        Click(page, "Add", 3);
        Type(page, "Client ID", ingram.ClientId);
        Type(page, "Client Secret", ingram.ClientSecret);
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("test successful!")), TimeSpan.FromSeconds(10));
        Press(page, "Save Settings");
        // Saving without a customer number is refused even after a successful test, and the field
        // stays enabled so the number can be typed.
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Customer number is necessary!!")), TimeSpan.FromSeconds(10));

        Assert.False(page.Find("input[placeholder='Customer Number']").HasAttribute("disabled"));
        Type(page, "Customer Number", ingram.CustomerNumber);
        Press(page, "Save Settings");
        WaitConfigured(page, 3);
        Assert.Equal(ingram.CustomerNumber, Assert.Single(Server.Store.Integrations).CustomerNumberIngram);

        Click(page, "Edit Integration", 3);
        Act(() => Assert.Equal(ingram.CustomerNumber, page.Find("input[placeholder='Customer Number']").GetAttribute("value")));
        Act(() => page.Find("input[type=radio][value=AssignRecurringInvoice]").Change(true));
        // Only alerts raised after this point are checked, so exactly one new alert must be the
        // update message.
        var shown = Alerts().Count();
        Press(page, "Save Settings");
        page.WaitForAssertion(() => Assert.Contains("Settings have been updated.", Alerts().Skip(shown).Single()), TimeSpan.FromSeconds(10));
        var saved = Assert.Single(Server.Store.Integrations);
        Assert.True(saved.AssignRecurringInvoice);
        Assert.Equal(ingram.CustomerNumber, saved.CustomerNumberIngram);
    }

    [Fact]
    public async Task Commands_on_the_wrong_kind_of_row_are_refused()
    {
        var page = await OpenPage("rows@example.com");

        var commands = new[] { ("Add", 0), ("Remove Integration", 1), ("Edit Integration", 2) }; // HaloPSA is always configured, Pax8 and Twilio are not
        // Each command must add exactly one alert. Add on the configured row is refused as already
        // configured, and the other two as not configured; nothing is stored.
        foreach (var (title, row) in commands)
        {
            var shown = Alerts().Count();
            Click(page, title, row);
            page.WaitForAssertion(() => Assert.Equal(shown + 1, Alerts().Count()), TimeSpan.FromSeconds(10));
        }
        Assert.Contains("Integration has already been configured!", Alerts().First());
        Assert.All(Alerts().Skip(1), a => Assert.Contains("Integration not configured!", a));
        Assert.Empty(Server.Store.Integrations);
    }

    [Fact]
    public async Task Editing_halo_checks_the_new_keys_and_saves_the_defaults_on_the_tenant()
    {
        var page = await OpenPage("halo@example.com");
        var halo = Server.Sample.Halo;

        Click(page, "Edit Integration", 0);
        Press(page, "Modify Credentials");
        Type(page, "Client ID", halo.ClientId);
        Type(page, "Client Secret", "not-the-secret");
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("!Error. Invalid Data")), TimeSpan.FromSeconds(10));
        // After a failed test no Save Settings button is rendered.
        Act(() => Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent == "Save Settings"));

        Type(page, "Client Secret", halo.ClientSecret);
        Press(page, "Test Connection");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("test successful!")), TimeSpan.FromSeconds(10));
        // Picks option value 1 in the first select, the income account that is later expected as
        // the tenant's new default.
        Pick(page, 0, "1");
        Press(page, "Save Settings");

        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Settings have been updated.")), TimeSpan.FromSeconds(10));
        var tenant = Assert.Single(Server.Store.Tenants);
        // The Halo defaults are read back from the tenant record.
        Assert.Equal("4100 Sales - Hardware", tenant.DefaultIncomeAccountsName);
        page.WaitForAssertion(() => Assert.Contains("4100 Sales - Hardware", page.Markup), TimeSpan.FromSeconds(10));
    }
}

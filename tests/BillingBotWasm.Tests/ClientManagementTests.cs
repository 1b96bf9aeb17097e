/*
 * bUnit tests of the clients page and its Halo assignment dialog. TenantPageTest signs in, makes a
 * tenant through the server with pax8 and twilio integrations, and offers helpers that find a grid
 * row by text, click a titled button in it and read a company from the store by Halo name. Most
 * tests render CompaniesView with the user as a cascading value and pick an integration. They then
 * work its dialogs and check the store and the reloaded rows. The last one renders
 * AsignCompanyHalo alone.
 */
using BillingBotWasm.Client.Pages.Companies;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>A signed-in tenant made through the program's own calls, with Pax8 and Twilio integrations.</summary>
public abstract class TenantPageTest : ServerPageTest
{
    protected DataProcessingBillingBot Bot => Services.GetRequiredService<DataProcessingBillingBot>();

    /// <summary>
    /// Signs in before the tenant is made, then adds the two integrations. Only the pax8 one has
    /// AssignRecurringInvoice set.
    /// </summary>
    protected async Task<UserData> Tenant(string email, bool paid = true)
    {
        await SignInAs(email, "Tenant");
        var user = await Server.NewTenant(email, paid);
        await Server.AddIntegration(user, new Integration
            { CodeIntegration = "pax8", NameIntegration = "Pax8", ClientId = "p8-demo-client-4Kd9Qx2Lm7Tb", ClientSecret = "p8-demo-secret-Vb3Nz8Rt1Yw6Hs5J", AssignRecurringInvoice = true });
        await Server.AddIntegration(user, new Integration
            { CodeIntegration = "twilio", NameIntegration = "Twilio", ClientId = "AC6f5cc6304a63e502fa8c74d074fe5924", ClientSecret = "7cf7d04fde1809c172e346aba491bc28" });
        return user;
    }

    /// <summary>
    /// Runs the click on the renderer's dispatcher and blocks until it ends. It throws if no row
    /// holds the text or the row has no button with that title.
    /// </summary>
    protected static void Click(IRenderedFragment page, string rowText, string title) => page.InvokeAsync(() =>
        Row(page, rowText).QuerySelector($"button[title='{title}']")!.Click()).Wait();

    /// <summary>
    /// Takes the first tr, header or body, whose text contains rowText, so part of a name is
    /// enough.
    /// </summary>
    protected static AngleSharp.Dom.IElement Row(IRenderedFragment page, string rowText) => page.FindAll("tr").First(r => r.TextContent.Contains(rowText));

    /// <summary>
    /// Single throws unless exactly one stored company has that Halo name.
    /// </summary>
    protected CompaniesIntegration Company(string haloName) => Server.Store.Companies.Single(c => c.HaloCompanyName == haloName);
}

public class ClientManagementTests : TenantPageTest
{
    private IRenderedComponent<CompaniesView> Open(UserData user) => RenderComponent<CompaniesView>(p => p.AddCascadingValue(user));

    private static void Choose(IRenderedComponent<CompaniesView> page, string integration, bool refresh = true)
    {
        // Option value 0 stands for Pax8 and 1 for any other name. The spinner must hide before
        // the refresh, and the last wait retries until the client list has loaded.
        page.WaitForElement("select").Change(integration == "Pax8" ? "0" : "1");
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".e-spin-show")), TimeSpan.FromSeconds(10));
        if (refresh) page.Find("button:contains('Refresh Clients')").Click();
        page.WaitForAssertion(() => Assert.Contains("Maple Street Bakery", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Clients_are_listed_assigned_edited_and_given_an_invoice()
    {
        var user = await Tenant("clients@example.com");
        user.ProcessPeriod = "2026-12";
        await Bot.UpdateProcessedInvoiceLines(new UserData { TenantId = user.TenantId, CodeIntegration = "pax8", ProcessPeriod = "2026-12" });
        var page = Open(user);
        Choose(page, "Pax8");

        Click(page, "Maple Street Bakery", "Assign Company"); // the Pax8 company no Halo client's name matched
        page.FindAll(".e-dialog tr").First(r => r.TextContent.Contains("Juniper Lane")).QuerySelector("button[title='Assign']")!.Click();
        page.WaitForAssertion(() => Assert.All(Server.Store.ProcessedLines.Where(l => l.SourceCompanyName == "Juniper Lane Architects"),
            l => Assert.Equal(Company("Maple Street Bakery").Id, l.CompanyId)));
        Assert.Equal("c3e6a9b2-3333-4d4c-9e5f-7a8b9c0d1e23", Company("Maple Street Bakery").IntegrationCompanyId);
        page.WaitForAssertion(() => Assert.Contains("Juniper Lane", Row(page, "Maple Street Bakery").TextContent)); // the page is back from the assignment

        Click(page, "Harborview Dental Group", "Edit");
        // Ticks the dialog's Do Not Invoice box. The store check and the row's last checkbox are
        // retried until the save and the reload are done.
        page.Find(".e-dialog label:contains('Do Not Invoice') input").Change(true);
        page.Find(".e-dialog button:contains('Save')").Click();
        page.WaitForAssertion(() => Assert.True(Company("Harborview Dental Group").ExcludeFromInvoice));
        page.WaitForAssertion(() => Assert.True(Row(page, "Harborview Dental Group").QuerySelectorAll("input[type=checkbox]").Last().HasAttribute("checked"))); // its Exclude box, reloaded

        Click(page, "Cedar Ridge Logistics", "Assign Invoice");
        // The click sits inside WaitForAssertion so the Find is retried, for up to five seconds,
        // until the invoice dialog's rows have loaded.
        page.WaitForAssertion(() => page.Find(".e-dialog tr.e-row button[title='Assign']").Click(), TimeSpan.FromSeconds(5));
        page.WaitForAssertion(() => Assert.Equal("302", Company("Cedar Ridge Logistics").RecurringInvoice));
        page.WaitForAssertion(() => Assert.Contains("302", Row(page, "Cedar Ridge").TextContent));
    }

    [Fact]
    public async Task A_company_without_the_global_setting_picks_from_its_Halo_invoices()
    {
        var user = await Tenant("invoices@example.com");
        await Bot.UpdateCompaniesByIntegration(new UserData { TenantId = user.TenantId, CodeIntegration = "pax8" });
        var harborview = Company("Harborview Dental Group");
        (harborview.CancelGlobalInvoiceAssignment, harborview.AssignRecurringInvoice) = (true, false);
        var page = Open(user);
        Choose(page, "Pax8", refresh: false);

        Click(page, "Harborview Dental Group", "Assign Invoice");
        page.WaitForAssertion(() => Assert.Contains("INV-5003", page.Find(".e-dialog").TextContent), TimeSpan.FromSeconds(5));
        page.FindAll(".e-dialog tr.e-row").First(r => r.TextContent.Contains("INV-5001")).QuerySelector("button")!.Click();
        // The row's first button assigns it. The store keeps the invoice number without its INV-
        // prefix.
        page.WaitForAssertion(() => Assert.Equal("5001", Company("Harborview Dental Group").WorkingInvoice));
    }

    [Fact]
    public async Task Refreshing_before_choosing_an_integration_without_Pax8_is_refused_and_an_unassigned_row_has_nothing_to_delete()
    {
        var user = await Tenant("mistake@example.com");
        var page = Open(user);
        // Waits until both integrations are offered as options with a value. It then removes pax8
        // from the store under its lock, so the refresh, clicked before any choice, is refused.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("select option[value]").Count(o => o.GetAttribute("value") != "")), TimeSpan.FromSeconds(10));
        lock (Server.Store.Lock) Server.Store.Integrations.RemoveAll(i => i.CodeIntegration == "pax8");
        page.WaitForElement("button:contains('Refresh Clients')").Click();
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Integration not found")));

        Choose(page, "Twilio");
        Click(page, "Maple Street Bakery", "Delete Assignment");
        // The delete on a row with nothing assigned leaves every company without an
        // IntegrationCompanyId and adds no alert. The single alert is the one from the refused
        // refresh.
        Assert.DoesNotContain(Server.Store.Companies, c => !string.IsNullOrEmpty(c.IntegrationCompanyId));
        Assert.Single(Alerts());
    }

    [Fact]
    public async Task An_unpaid_tenant_is_sent_to_the_subscription_page()
    {
        var page = Open(await Tenant("unpaid@example.com", paid: false));
        var nav = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.EndsWith("/Subscription", nav.Uri));
    }

    [Fact]
    public async Task A_Halo_client_is_given_its_free_company_or_else_a_new_one()
    {
        var user = await Tenant("halo@example.com");
        user.CodeIntegration = "pax8";
        // Imports the companies first, so the first assignment can find a stored company with the
        // Halo client's name.
        await Bot.UpdateCompaniesByIntegration(user);
        var result = new List<ResponseUpdateCompanyDto>();
        // Renders the dialog alone with one Halo client of the given id and a new company for
        // sourceId. The close callback records each response, and the wait retries until the click
        // has added one.
        void Assign(string sourceId, int haloId)
        {
            var dialog = RenderComponent<AsignCompanyHalo>(p => p.AddCascadingValue(user)
                .Add(d => d.GridData, new List<HaloCustomer> { new() { id = haloId, name = "Maple Street Bakery" } })
                .Add(d => d.Company, new CompaniesIntegration { Id = Guid.NewGuid(), TenantId = Guid.Parse(user.TenantId!), IntegrationId = Server.Store.Integrations[0].Id,
                    IntegrationCompanyId = sourceId, IntegrationCompanyName = sourceId })
                .Add(d => d.CloseAsignCompanyHalo, r => { result.Add(r); return Task.FromResult(false); })
                .Add(d => d.AsignCompanyHaloVisible, true));
            var count = result.Count;
            dialog.Find("button[title='Assign To Halo']").Click();
            dialog.WaitForAssertion(() => Assert.Equal(count + 1, result.Count));
        }

        Assign("src-1", 21); // Maple Street Bakery: no Pax8 company of its name
        Assert.Equal(Company("Maple Street Bakery").Id.ToString(), result[0].CompanyId);
        Assert.Equal("src-1", Company("Maple Street Bakery").IntegrationCompanyId);

        // Same Halo id again. The company from the first call already holds src-1, so a second
        // company with Halo id 21 is made and returned for src-2.
        Assign("src-2", 21);
        var rows = Server.Store.Companies.Where(c => c.HaloCompanyId == 21).ToList();
        Assert.Equal(2, rows.Count);
        Assert.Equal("src-2", rows.Single(c => c.Id.ToString() == result[1].CompanyId).IntegrationCompanyId);
    }
}

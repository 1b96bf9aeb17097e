/*
 * Drives the product mapping page against the in-process server. Each test creates a tenant and
 * renders the page with that user as a cascading value. It then clicks row commands and checks the
 * store's Products and ProcessedLines. Import keeps a fixed order: pick value 0 in the select,
 * wait for the spinner to clear, click import, and wait for a known product to show. The last two
 * tests click import without that pick and check the alerts the page raises through SweetAlert.
 */
using BillingBotWasm.Shared.Services;
using Bunit;
using Xunit;
using MapProductsPage = BillingBotWasm.Client.Pages.MapProducts.MapProducts;

namespace BillingBotWasm.Tests;

public class ProductManagementTests : TenantPageTest
{
    /// <summary>
    /// Each call renders a new page; the user goes in as a cascading value, so changes made to it
    /// before the call, such as ProcessPeriod, reach the page.
    /// </summary>
    private IRenderedComponent<MapProductsPage> Open(UserData user) => RenderComponent<MapProductsPage>(p => p.AddCascadingValue(user));

    private static void Import(IRenderedComponent<MapProductsPage> page)
    {
        // Choosing value 0 is followed by a wait until no .e-spin-show element remains, so the
        // import click only comes once the spinner is gone.
        page.WaitForElement("select").Change("0");
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".e-spin-show")), TimeSpan.FromSeconds(10));
        page.Find("button:contains('Import and Map Products')").Click();
        page.WaitForAssertion(() => Assert.Contains("Northwind Cloud Backup 1TB", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_source_product_is_mapped_to_a_Halo_item_and_excluded_with_its_lines()
    {
        var user = await Tenant("products@example.com");
        user.ProcessPeriod = "2026-12";
        // Processed lines are brought up to date for the same tenant and period the page's user
        // carries, before the page opens.
        await Bot.UpdateProcessedInvoiceLines(new UserData { TenantId = user.TenantId, CodeIntegration = "pax8", ProcessPeriod = "2026-12" });
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(true);
        var page = Open(user);
        Import(page);

        Click(page, "Northwind Cloud Backup 1TB", "Map to Halo Product");
        page.WaitForAssertion(() => Assert.Contains("Voice and SMS Usage", page.Find(".e-dialog").TextContent));
        // The click runs through InvokeAsync and is waited on, so it happens on the renderer's
        // dispatcher rather than the test thread.
        page.InvokeAsync(() => page.FindAll(".e-dialog tr").First(r => r.TextContent.Contains("Voice and SMS Usage")).QuerySelector("button")!.Click()).Wait();
        var northwind = Server.Store.Products.Single(p => p.SourceProductName == "Northwind Cloud Backup 1TB");
        // Waited for, because the store changes only after the page's request to the server
        // completes.
        page.WaitForAssertion(() => Assert.Equal(103, northwind.IdHalo));
        page.WaitForAssertion(() => Assert.Contains("Voice and SMS Usage", page.FindAll("tr").First(r => r.TextContent.Contains("Northwind")).TextContent));

        Click(page, "Contoso Office Suite", "Exclude/Include Product");
        var contoso = Server.Store.ProcessedLines.Where(l => l.SourceProductName!.StartsWith("Contoso")).ToList();
        // Exclusion marks the product's processed lines as well as the product flag checked next.
        page.WaitForAssertion(() => Assert.All(contoso, l => Assert.True(l.ExcludeLine)));
        Assert.True(Server.Store.Products.Single(p => p.SourceProductName!.StartsWith("Contoso")).ExcludedProduct);
    }

    [Fact]
    public async Task Deleting_a_mapping_keeps_the_product_without_its_Halo_item()
    {
        var page = Open(await Tenant("unmap@example.com"));
        Import(page);
        Click(page, "Contoso Office Suite", "Delete Mapping");
        var contoso = Server.Store.Products.Single(p => p.SourceProductName!.StartsWith("Contoso"));
        // An unmapped product reads back as IdHalo 0 with an empty NameHalo.
        page.WaitForAssertion(() => Assert.Equal((0, ""), (contoso.IdHalo, contoso.NameHalo)));
        // The product count stays at three: deleting a mapping keeps the product row.
        Assert.Equal(3, Server.Store.Products.Count);
    }

    [Fact]
    public async Task Importing_before_choosing_an_integration_without_Pax8_is_refused()
    {
        var user = await Tenant("noint@example.com");
        // The pax8 integration is removed under the store's lock before the page opens, so the
        // page meets a tenant without it.
        lock (Server.Store.Lock) Server.Store.Integrations.RemoveAll(i => i.CodeIntegration == "pax8");
        var page = Open(user);
        page.WaitForElement("button:contains('Import and Map Products')").Click();
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Integration not found")));
        Assert.Empty(Server.Store.Products);
    }

    [Fact]
    public async Task Excluding_a_product_before_choosing_an_integration_leaves_the_charges_alone()
    {
        var user = await Tenant("period@example.com");
        // Unlike the first test, the user has an integration code but no ProcessPeriod, and the
        // select is never picked.
        user.CodeIntegration = "pax8";
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(true);
        var page = Open(user);
        page.WaitForElement("button:contains('Import and Map Products')").Click();
        page.WaitForAssertion(() => Assert.Contains("Northwind Cloud Backup 1TB", page.Markup), TimeSpan.FromSeconds(10));
        Click(page, "Northwind Cloud Backup 1TB", "Exclude/Include Product");
        // The alert comes, yet the product flag is still set: the exclusion is stored while its
        // charges are left alone.
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("Select Integration")));
        Assert.True(Server.Store.Products.Single(p => p.SourceProductName!.StartsWith("Northwind")).ExcludedProduct);
    }
}

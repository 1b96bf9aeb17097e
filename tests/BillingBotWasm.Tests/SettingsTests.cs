/*
 * Drives the Settings page against the test server. Open signs in, creates a paid tenant through
 * the same service call the create-tenant page uses, and renders the page with a cascading
 * UserData for that tenant. Tests change the page's selects, checkboxes and switch and submit the
 * form through Save, which expects the ready-to-invoice page and a confirmation alert. Results are
 * then checked in the server's store and again on a fresh Reopen.
 */
using AngleSharp.Dom;
using BillingBotWasm.Client.Pages.Settings;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

public class SettingsTests : ServerPageTest
{
    /// <summary>
    /// One address serves as the sign-in name, the tenant's primary user and the key for MarkPaid
    /// and TenantByEmail, so each step of a test reaches the same tenant.
    /// </summary>
    const string Email = "lucia@example.com";

    /// <summary>A paid tenant made as the create-tenant page makes it, and the page opened for it.</summary>
    async Task<IRenderedComponent<Settings>> Open(bool manageProduct = false)
    {
        await SignInAs(Email, "Tenant");
        var halo = Server.Sample.Halo;
        // The Halo connection comes from the server's sample data. manageProduct sets both
        // ManageProduct and AssignDefaultProduct. AssignNewInvoice starts true, and the first test
        // later sees it turned off.
        var made = await Services.GetRequiredService<DataProcessingBillingBot>().CreateTenant(new TenantViewModel
        {
            Id = Guid.NewGuid(), PrimaryUserEmail = Email, TermsOfUse = "Approved", BaseUrl_Halo = halo.BaseUrl, ClientId_Halo = halo.ClientId,
            ClientSecret_Halo = halo.ClientSecret, DefaultTaxCode = "2", ManageProduct = manageProduct, AssignDefaultProduct = manageProduct, AssignNewInvoice = true,
        });
        // The tenant is marked paid by email only after creation, so the page opens for a tenant
        // the store already holds as paid.
        Server.Store.MarkPaid(Email);
        return Reopen(new UserData { TenantId = made.Entry.Id.ToString(), PrimaryUserEmail = Email, BaseUrlHalo = halo.BaseUrl });
    }

    IRenderedComponent<Settings> Reopen(UserData user)
    {
        // The page reads its tenant from the cascading UserData. Once the submit button appears,
        // the form has rendered; WaitForAssertion throws if that has not happened within 10
        // seconds.
        var page = RenderComponent<Settings>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => page.Find("button[type=submit]"), TimeSpan.FromSeconds(10));
        return page;
    }

    /// <summary>
    /// Counts selects in document order and returns the text of the option that carries the
    /// selected attribute, or null when no option has it.
    /// </summary>
    static string Chosen(IRenderedFragment page, int select) => page.FindAll("select")[select].QuerySelector("option[selected]")?.TextContent;

    async Task Save(IRenderedFragment page)
    {
        var nav = Services.GetRequiredService<NavigationManager>();
        await page.Find("form").SubmitAsync();
        Assert.EndsWith("/readytoinvoice", nav.Uri);
        Assert.Contains(Alerts(), a => a.Contains("Settings have been updated."));
    }

    [Fact]
    public async Task Saved_defaults_and_options_show_again_when_the_page_is_reopened()
    {
        var page = await Open();
        // The tax code "2" given at creation shows as the third select's choice before anything is
        // picked.
        Assert.Equal("Tax Exempt", Chosen(page, 2));
        await Pick(page, 0, "Services Income");
        await Pick(page, 1, "Software Subscriptions");
        await Pick(page, 2, "Sales Tax 8.25%");
        await Pick(page, 3, "Fabrikam Endpoint Protection");
        await Set(Box(page, "Collapse Azure Lines"), true);
        await Set(Box(page, "Latest Invoices"), true);
        await Set(page.Find(".e-switch input"), true);
        await Set(Box(page, "Create items in HaloPSA"), true);
        await Save(page);

        var t = Server.Store.TenantByEmail(Email)!;
        Assert.Equal(("80", "82", "1", "102"), (t.DefaultAccountsCode, t.DefaultExpenseCode, t.DefaultTaxCode, t.DefaultItemCode));
        Assert.Equal(("Services Income", "Software Subscriptions", "Sales Tax 8.25%"), (t.DefaultIncomeAccountsName, t.DefaultExpenseAccountsName, t.DefaultTaxAccountsName));
        // Choosing Latest Invoices sets AssignLastInvoice and clears AssignNewInvoice, which was
        // true at creation.
        Assert.True(t.CollapseAzureLines && t.AssignLastInvoice && !t.AssignNewInvoice && t.CreateProductAutomatically);

        // A fresh render built from the stored tenant shows that the values come back from the
        // server, not from the previous page's state.
        page = Reopen(new UserData { TenantId = t.Id.ToString(), PrimaryUserEmail = Email, BaseUrlHalo = t.BaseUrl_Halo });
        Assert.Equal(("Services Income", "Software Subscriptions", "Fabrikam Endpoint Protection"), (Chosen(page, 0), Chosen(page, 1), Chosen(page, 3)));
        Assert.True(Box(page, "Collapse Azure Lines").HasAttribute("checked") && Box(page, "Latest Invoices").HasAttribute("checked"));
        Assert.True(Box(page, "Create items in HaloPSA").HasAttribute("checked"));

        // Picking the placeholder option clears the default, leaving the code null or empty and
        // the name null.
        await Pick(page, 0, "Select Default Income Account");
        await Save(page);
        t = Server.Store.TenantByEmail(Email)!;
        Assert.True(string.IsNullOrEmpty(t.DefaultAccountsCode) && t.DefaultIncomeAccountsName == null);
    }

    [Fact]
    public async Task Turning_lifecycles_off_drops_the_product_option_and_turning_on_restores_the_stored_one()
    {
        var page = await Open(manageProduct: true);
        Assert.True(Box(page, "Automatically use the default item").HasAttribute("checked"));
        await Set(page.Find(".e-switch input"), false);
        // With the switch off, the AssignDefaultProduct input is not rendered at all.
        Assert.Empty(page.FindAll("input[value=AssignDefaultProduct]"));
        await Set(page.Find(".e-switch input"), true);
        // Turning the switch back on without saving shows the stored choice again.
        Assert.True(Box(page, "Automatically use the default item").HasAttribute("checked"));
        await Set(page.Find(".e-switch input"), false);
        // Saving with the switch off stores both flags as false, even though the tenant was
        // created with them true.
        await Save(page);
        var t = Server.Store.TenantByEmail(Email)!;
        Assert.False(t.ManageProduct || t.AssignDefaultProduct);
    }

    [Fact]
    public async Task A_tenant_that_cannot_be_loaded_gets_the_message_and_no_form()
    {
        await SignInAs(Email, "Tenant");
        // An empty UserData carries no tenant or email, so loading fails and the page shows only
        // the alert.
        var page = RenderComponent<Settings>(p => p.AddCascadingValue(new UserData()));
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("No user email in the request")), TimeSpan.FromSeconds(10));
        Assert.Empty(page.FindAll("form"));
    }
}

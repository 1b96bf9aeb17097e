/*
 * Renders DashboardView for a Pax8 tenant and checks its figures against the test server's invoice
 * records, then again after the latest month's invoices are removed. Each render passes the email
 * in a fresh UserData with an empty Dashboard model, so nothing carries over between renders. A
 * second test gives the tenant a different Halo secret, and checks that an alert is shown while
 * the dashboard still loads. A third test shows that a user without a tenant is redirected to
 * CreateTenant.
 */
using BillingBotWasm.Client.Pages.Dashboards;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using DashboardModel = BillingBotWasm.Shared.Models.Dashboard.Dashboard;

namespace BillingBotWasm.Tests;

/// <summary>The dashboard, computed by the stand-in from its Pax8 records.</summary>
public class DashboardTests : ServerPageTest
{
    IRenderedComponent<DashboardView> Open(string email) =>
        RenderComponent<DashboardView>(p => p.AddCascadingValue(new UserData { PrimaryUserEmail = email }).AddCascadingValue(new DashboardModel()));

    [Fact]
    public async Task The_dashboard_shows_the_figures_of_the_Pax8_invoices_and_follows_them()
    {
        await SetupPax8Tests.Pax8Tenant(Server, "dash@example.com");
        await SignInAs("dash@example.com", "Tenant");

        var page = Open("dash@example.com");
        page.WaitForAssertion(() => Assert.Contains("Cedar Ridge Logistics", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("2026-12", page.Markup);
        // Four difference cards are expected while an earlier month exists to compare with.
        Assert.Equal(4, page.FindComponents<CardOfDifferences>().Count);

        // Without December's invoice, November is the latest month and has none before it.
        Server.Sample.Pax8.Invoices.RemoveAll(i => i.InvoiceDate!.StartsWith("2026-12"));
        // Rendered a second time after the records change, so the figures are computed again from
        // the reduced list.
        var after = Open("dash@example.com");
        after.WaitForAssertion(() => Assert.Contains("2026-11", after.Markup), TimeSpan.FromSeconds(10));
        Assert.DoesNotContain("2026-12", after.Markup);
        // No percentage text appears once there is no earlier month to compare with.
        Assert.DoesNotContain(" %", after.Markup);
    }

    [Fact]
    public async Task A_refused_Halo_key_is_shown_and_the_dashboard_still_loads()
    {
        var tenant = await SetupPax8Tests.Pax8Tenant(Server, "rotated@example.com");
        // Changing the stored secret after the tenant is made causes the page's Halo call to be
        // refused.
        Server.Store.Tenants.Single(t => t.Id == tenant).ClientSecret_Halo = "hs-old-secret";
        await SignInAs("rotated@example.com", "Tenant");

        var page = Open("rotated@example.com");
        page.WaitForAssertion(() => Assert.Contains("2026-12", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains(Alerts(), a => a.Contains("ERROR in"));
    }

    [Fact]
    public async Task A_user_without_a_tenant_is_sent_to_create_one()
    {
        // No role is passed and no tenant is created for this email before the dashboard opens.
        await SignInAs("nobody@example.com");
        var page = Open("nobody@example.com");

        var nav = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.EndsWith("/CreateTenant", nav.Uri), TimeSpan.FromSeconds(10));
    }
}

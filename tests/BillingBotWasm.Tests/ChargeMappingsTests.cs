/*
 * bUnit tests of the charge mappings page, run against the test server. TenantWithCharges makes a
 * paid tenant, imports its twilio lines, posts an ExcludeLine mapping for the first line's product
 * and an ExcludeCompany mapping for its company, and signs in. Each test renders
 * AssignmentChargesView with the user as a cascading value, then checks the grid rows, the
 * server's store or the navigation.
 */
using System.Net.Http.Json;
using BillingBotWasm.Client.Pages.AssignmentCharges;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

public class ChargeMappingsTests : ServerPageTest
{
    /// <summary>
    /// The longest that each retried check on the page or the store may wait for asynchronous loads
    /// and deletes.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>A paid tenant with two charges as ready to invoice makes them, the first used by a processed line.</summary>
    async Task<(UserData User, AssignmentCharge Used, AssignmentCharge Other)> TenantWithCharges(string email)
    {
        var user = await PaidTenant.Create(Server, email);
        var http = Server.CreateClient();
        await http.PostAsJsonAsync("api/ProcessedLines/UpdateProcessedInvoiceLinesTenant",
            new UserData { PrimaryUserEmail = email, CodeIntegration = "twilio", ProcessPeriod = "2026-12" });
        var line = Server.Store.ProcessedLines.First();
        // Builds a mapping for the line's integration and company. With a product name it also
        // takes the line's product id. Without one, both product fields stay null.
        AssignmentCharge Charge(string type, string? product) => new()
        {
            Id = Guid.NewGuid(), TenantId = Guid.Parse(user.TenantId), Integration = "twilio", IntegrationId = line.IntegrationId,
            SourceCompanyId = line.SourceCompanyId, SourceCompanyName = line.SourceCompanyName, SourceProductName = product,
            SourceProductId = product == null ? null : line.SourceProductId, TypeAssignment = type,
        };
        var (used, other) = (Charge("ExcludeLine", line.SourceProductName), Charge("ExcludeCompany", null));
        foreach (var a in new[] { used, other }) await http.PostAsJsonAsync("api/AssignmentCharges/CreateAssignmentCharge", a);
        // Links the line to the used mapping directly in the store, so a delete can be seen to
        // clear the link.
        line.AssignmentChargesId = used.Id;
        await SignInAs(email, "Tenant");
        return (user, used, other);
    }

    [Fact]
    public async Task Deleting_a_charge_mapping_removes_it_and_the_line_no_longer_shows_it()
    {
        var (user, used, _) = await TenantWithCharges("cm@example.com");
        var page = RenderComponent<AssignmentChargesView>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tr.e-row").Count), Wait);

        // Picks the row by its mapping type, so the right Delete Assignment button is clicked
        // whatever the grid's order.
        page.FindAll("tr.e-row").Single(r => r.TextContent.Contains("ExcludeLine")).QuerySelector("button[title='Delete Assignment']")!.Click();

        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")), Wait);
        Assert.Contains("ExcludeCompany", page.Find("tr.e-row").TextContent);
        Assert.DoesNotContain(Server.Store.AssignmentCharges, a => a.Id == used.Id);
        Assert.DoesNotContain(Server.Store.ProcessedLines, l => l.AssignmentChargesId == used.Id);
    }

    [Fact]
    public async Task A_mapping_applies_to_each_import_of_its_lines_until_it_is_deleted()
    {
        var (user, used, other) = await TenantWithCharges("cm-import@example.com");
        // Drops the company mapping under the store's lock, so only the line mapping can affect
        // the re-imports and the grid shows one row.
        lock (Server.Store.Lock) Server.Store.AssignmentCharges.Remove(Server.Store.AssignmentCharges.Single(a => a.Id == other.Id));
        var import = new UserData { PrimaryUserEmail = "cm-import@example.com", CodeIntegration = "twilio", ProcessPeriod = "2026-12" };
        ProcessedLine Line() => Server.Store.ProcessedLines.Single(l => l.SourceCompanyId == used.SourceCompanyId && l.SourceProductId == used.SourceProductId);
        await Server.CreateClient().PostAsJsonAsync("api/ProcessedLines/UpdateProcessedInvoiceLinesTenant", import);
        // The re-import sets ExcludeLine on the mapped line. Once the mapping is deleted through
        // the page, the same import clears it.
        Assert.True(Line().ExcludeLine);

        var page = RenderComponent<AssignmentChargesView>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")), Wait);
        page.Find("button[title='Delete Assignment']").Click();
        page.WaitForAssertion(() => Assert.Empty(Server.Store.AssignmentCharges), Wait);
        await Server.CreateClient().PostAsJsonAsync("api/ProcessedLines/UpdateProcessedInvoiceLinesTenant", import);
        Assert.False(Line().ExcludeLine);
    }

    [Fact]
    public async Task An_unpaid_tenant_is_sent_to_the_subscription_page()
    {
        var (user, _, _) = await TenantWithCharges("cm-unpaid@example.com");
        // Clearing every subscription's PaddleId makes the tenant unpaid. SpinUntil polls the Uri
        // for up to Wait.
        Server.Store.Subscriptions.ForEach(p => p.PaddleId = null);

        RenderComponent<AssignmentChargesView>(p => p.AddCascadingValue(user));

        var nav = Services.GetRequiredService<NavigationManager>();
        Assert.True(SpinWait.SpinUntil(() => nav.Uri.EndsWith("/Subscription"), Wait));
    }
}

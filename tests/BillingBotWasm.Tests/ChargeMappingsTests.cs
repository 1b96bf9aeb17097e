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
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>A paid tenant with two charges as ready to invoice makes them, the first used by a processed line.</summary>
    async Task<(UserData User, AssignmentCharge Used, AssignmentCharge Other)> TenantWithCharges(string email)
    {
        var user = await PaidTenant.Create(Server, email);
        var http = Server.CreateClient();
        await http.PostAsJsonAsync("api/ProcessedLines/UpdateProcessedInvoiceLinesTenant",
            new UserData { PrimaryUserEmail = email, CodeIntegration = "twilio", ProcessPeriod = "2026-12" });
        var line = Server.Store.ProcessedLines.First();
        AssignmentCharge Charge(string type, string? product) => new()
        {
            Id = Guid.NewGuid(), TenantId = Guid.Parse(user.TenantId), Integration = "twilio", IntegrationId = line.IntegrationId,
            SourceCompanyId = line.SourceCompanyId, SourceCompanyName = line.SourceCompanyName, SourceProductName = product, TypeAssignment = type,
        };
        var (used, other) = (Charge("ExcludeLine", line.SourceProductName), Charge("ExcludeCompany", null));
        foreach (var a in new[] { used, other }) await http.PostAsJsonAsync("api/AssignmentCharges/CreateAssignmentCharge", a);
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

        page.FindAll("tr.e-row").Single(r => r.TextContent.Contains("ExcludeLine")).QuerySelector("button[title='Delete Assignment']")!.Click();

        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")), Wait);
        Assert.Contains("ExcludeCompany", page.Find("tr.e-row").TextContent);
        Assert.DoesNotContain(Server.Store.AssignmentCharges, a => a.Id == used.Id);
        Assert.DoesNotContain(Server.Store.ProcessedLines, l => l.AssignmentChargesId == used.Id);
    }

    [Fact]
    public async Task A_charge_already_deleted_elsewhere_is_reported_and_stays_listed_until_reload()
    {
        var (user, used, _) = await TenantWithCharges("cm-gone@example.com");
        var page = RenderComponent<AssignmentChargesView>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tr.e-row").Count), Wait);
        lock (Server.Store.Lock) Server.Store.AssignmentCharges.RemoveAll(a => a.Id == used.Id);

        page.FindAll("tr.e-row").Single(r => r.TextContent.Contains("ExcludeLine")).QuerySelector("button[title='Delete Assignment']")!.Click();

        Assert.True(SpinWait.SpinUntil(() => Alerts().Any(a => a.Contains("Assignment charge not found")), Wait));
        Assert.Equal(2, page.FindAll("tr.e-row").Count);
    }

    [Fact]
    public async Task An_unpaid_tenant_is_sent_to_the_subscription_page()
    {
        var (user, _, _) = await TenantWithCharges("cm-unpaid@example.com");
        Server.Store.Subscriptions.ForEach(p => p.PaddleId = null);

        RenderComponent<AssignmentChargesView>(p => p.AddCascadingValue(user));

        var nav = Services.GetRequiredService<NavigationManager>();
        Assert.True(SpinWait.SpinUntil(() => nav.Uri.EndsWith("/Subscription"), Wait));
    }
}

/*
 * Tests the ready-to-invoice page end to end. A paid tenant gets a Twilio integration through the
 * server's HTTP API, the user signs in, and the page renders with that user cascaded. The period
 * 2026-12 is chosen and the Twilio charges are imported. Because the page opens a SignalR hub
 * connection, the constructor starts a second server instance on a real Kestrel socket and
 * registers a NavigationManager whose base is that address. Tests click toolbar items and row
 * buttons through helpers that find elements again right before each click. They then check the
 * rendered grids, the server's Store and its sample invoices.
 */
using System.Net.Http.Json;
using AngleSharp.Dom;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Client.Pages.ReadyToInvoices;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>A paid tenant with a Twilio integration, made through the server's URLs as the program makes them.</summary>
public static class PaidTenant
{
    public static async Task<UserData> Create(ApiServerHost server, string email)
    {
        var user = await server.NewTenant(email);
        // The integration uses the sample Twilio account's keys, and its Id as a string becomes
        // the user's ready-to-invoice integration.
        var twilio = await server.AddIntegration(user, new Integration { CodeIntegration = "twilio", NameIntegration = "Twilio", ClientId = server.Sample.Twilio.AccountSid, ClientSecret = server.Sample.Twilio.AuthToken });
        user.IntegrationIdReadToInvoice = twilio.Id.ToString();
        return user;
    }
}

/// <summary>
/// Ready to invoice connects a SignalR HubConnection to /billingbothub, which needs a real socket:
/// a second stand-in on loopback Kestrel serves the hub, and the page's NavigationManager has its base.
/// </summary>
public class ReadyToInvoiceTests : ServerPageTest
{
    /// <summary>
    /// Initialize sets both the base and the current URI to the hub server's address.
    /// NavigateToCore only rewrites Uri to its absolute form, so a navigation changes the reported
    /// address and nothing else.
    /// </summary>
    sealed class HubNavigation : NavigationManager
    {
        public HubNavigation(string baseUri) => Initialize(baseUri, baseUri);
        protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
    }

    /// <summary>
    /// A second instance of the server, bound to a socket in the constructor and disposed with the
    /// test.
    /// </summary>
    readonly ApiServerHost hubHost = new();

    public ReadyToInvoiceTests()
    {
        // Port 0 lets the operating system choose a free port; the address actually bound is read
        // back from IServerAddressesFeature once StartServer has run.
        hubHost.UseKestrel(0);
        hubHost.StartServer();
        var address = hubHost.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Services.AddSingleton<NavigationManager>(new HubNavigation(address + "/"));
    }

    protected override void Dispose(bool disposing)
    {
        // The hub host is disposed first, then the base class disposes Server and the test
        // context.
        if (disposing) hubHost.Dispose();
        base.Dispose(disposing);
    }

    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>Signs in, renders the page on period 2026-12 and imports the Twilio charges.</summary>
    async Task<IRenderedComponent<ReadToInvoice>> PageWithTwilioCharges(string email)
    {
        var user = await PaidTenant.Create(Server, email);
        await SignInAs(email, "Tenant");
        var page = RenderComponent<ReadToInvoice>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.Contains("Ready to Invoice", page.Markup), Wait);
        // The second select is the period; its value is taken from the option whose text is
        // 2026-12.
        var months = page.FindAll("select")[1];
        months.Change(months.QuerySelectorAll("option").First(o => o.TextContent == "2026-12").GetAttribute("value"));
        Action(page, "Import Twilio Charges");
        // Three rows mention Voice Minutes or SMS Outbound once the import has read the sample
        // account.
        page.WaitForAssertion(() => Assert.Equal(3, Rows(page, "Voice Minutes", "SMS Outbound").Count), Wait);
        return page;
    }

    /// <summary>
    /// Matches toolbar items by exact text; Click waits up to ten seconds for the item to exist.
    /// </summary>
    static void Action(IRenderedComponent<ReadToInvoice> page, string item) =>
        Click(page, () => page.FindAll("button.e-item").FirstOrDefault(b => b.TextContent == item));

    /// <summary>
    /// A row counts if it contains any of the given texts, so one call can gather rows of several
    /// products.
    /// </summary>
    static List<IElement> Rows(IRenderedComponent<ReadToInvoice> page, params string[] texts) =>
        page.FindAll("tr.e-row").Where(r => texts.Any(r.TextContent.Contains)).ToList();

    /// <summary>
    /// Takes the last row holding both the text and a button with that title. The lookup runs again
    /// inside Click, so a render between the wait and the click cannot leave a stale element.
    /// </summary>
    static void Command(IRenderedComponent<ReadToInvoice> page, string rowText, string title) =>
        Click(page, () => page.FindAll("tr.e-row").LastOrDefault(r => r.TextContent.Contains(rowText) && r.QuerySelector($"button[title='{title}']") != null)
            ?.QuerySelector($"button[title='{title}']"));

    [Fact]
    public async Task Importing_twilio_charges_lists_the_lines_grouped_by_client()
    {
        var page = await PageWithTwilioCharges("rti@example.com");

        var summary = page.FindAll("#GridSummary tr.e-row").Select(r => r.TextContent).ToList();
        Assert.Equal(2, summary.Count);
        // The summary has two rows, with two lines for one client and one for the other, adding up
        // to the three imported lines; the counts are matched as characters in the row text.
        Assert.Contains(summary, s => s.Contains("Harborview Dental - Front Desk") && s.Contains('2'));
        Assert.Contains(summary, s => s.Contains("Cedar Ridge Logistics - Dispatch") && s.Contains('1'));
        Assert.Equal(2, page.FindAll("#GridSummary tr.e-row span.tw-bg-red-100").Count); // neither has a Halo client yet
    }

    [Fact]
    public async Task Queuing_a_client_with_no_halo_company_is_refused_and_the_page_stays_usable()
    {
        var page = await PageWithTwilioCharges("rti-unmatched@example.com");

        Action(page, "Queue Charges for HaloPSA");
        // Queuing with nothing selected only raises an alert.
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("No records selected")), Wait);

        // Queuing the selected client with no Halo company must be refused, leave no spinner
        // showing and store no Halo processed lines.
        Click(page, () => Rows(page, "Cedar Ridge Logistics - Dispatch").LastOrDefault());
        Action(page, "Queue Charges for HaloPSA");
        page.WaitForAssertion(() => Assert.Contains(Alerts(), a => a.Contains("do not have a company assigned")), Wait);
        Assert.DoesNotContain("e-spin-show", page.Find("#spinnercontainer").InnerHtml);
        Assert.Empty(Server.Store.HaloProcessedLines);
    }

    [Fact]
    public async Task Excluding_a_line_keeps_a_charge_and_including_it_again_removes_it()
    {
        var page = await PageWithTwilioCharges("rti-exclude@example.com");

        Command(page, "Cedar Ridge Logistics", "Exclude/Include Line");
        // Excluding a line is stored as a single AssignmentCharge of type ExcludeLine, and the row
        // then renders the e-attr-assignmentcharge marker.
        page.WaitForAssertion(() => Assert.Single(Server.Store.AssignmentCharges), Wait);
        Assert.Equal("ExcludeLine", Server.Store.AssignmentCharges[0].TypeAssignment);
        page.WaitForAssertion(() => Assert.Contains("e-attr-assignmentcharge", Rows(page, "Cedar Ridge").Last().InnerHtml), Wait);

        Command(page, "Cedar Ridge Logistics", "Exclude/Include Line");
        // The second click removes that charge instead of adding another, and no "not found" alert
        // follows.
        page.WaitForAssertion(() => Assert.Empty(Server.Store.AssignmentCharges), Wait);
        Assert.DoesNotContain(Alerts(), a => a.Contains("not found"));
        Assert.All(Server.Store.ProcessedLines, l => Assert.False(l.ExcludeLine));
    }

    [Fact]
    public async Task An_excluded_client_with_no_halo_match_reads_back_excluded_and_is_included_again()
    {
        var page = await PageWithTwilioCharges("rti-exclude-company@example.com");
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(true);
        page.Find("input[type=checkbox]").Change(false); // Summary View off: the client commands show
        Command(page, "Cedar Ridge Logistics - Dispatch", "Exclude-Include Company");
        // Assert.Single inside the wait keeps failing while there are zero or several charges.
        page.WaitForAssertion(() => Assert.Equal("ExcludeCompany", Assert.Single(Server.Store.AssignmentCharges).TypeAssignment), Wait);

        string Summary() => page.Find("#GridSummary").TextContent;
        page.WaitForAssertion(() => Assert.DoesNotContain("Cedar Ridge", Summary()), Wait);
        // The excluded client drops from the summary until the lines are read again, which brings
        // it back so the same command can include it.
        Action(page, "Import Twilio Charges"); // the lines read again list it (unmatched)
        page.WaitForAssertion(() => Assert.Contains("Cedar Ridge", Summary()), Wait);
        Command(page, "Cedar Ridge Logistics - Dispatch", "Exclude-Include Company");
        page.WaitForAssertion(() => Assert.Empty(Server.Store.AssignmentCharges), Wait);
        // Replacing "deactivate" with "-" turns that word into "- this company", so the check
        // passes only if the prompt says "activate this company". This shows the second click was
        // taken as an include.
        Assert.Contains("activate this company", JSInterop.Invocations["customConfirm"].Last().Arguments[1]!.ToString()!.Replace("deactivate", "-"));
        Assert.All(Server.Store.ProcessedLines, l => Assert.False(l.ExcludeCompany));
    }

    [Fact]
    public async Task A_mapped_client_is_sent_to_halo_and_the_invoice_is_read_back()
    {
        var page = await PageWithTwilioCharges("rti-send@example.com");

        page.Find("input[type=checkbox]").Change(false); // Summary View off: the client commands show
        Command(page, "Harborview Dental - Front Desk", "Map Halo Company");
        Command(page, "Harborview Dental Group", "Assign To Halo");
        // Waited on the store, since the mapping is saved through the server before the lines
        // change.
        page.WaitForAssertion(() => Assert.Contains(Server.Store.ProcessedLines, l => l.HaloCompanyId == 12), Wait);
        page.WaitForAssertion(() => Assert.Contains("Harborview Dental Group", page.Find("#GridSummary").TextContent), Wait); // the page is back from the mapping
        page.Find("input[type=checkbox]").Change(true);
        foreach (var product in new[] { "Voice Minutes Inbound", "SMS Outbound" })
        {
            // Row text is the cells' text joined with no separator, so the client and product are
            // matched as one run.
            Command(page, "Harborview Dental - Front Desk" + product, "Assign Halo Product");
            Command(page, "Voice and SMS Usage", "Assign");
            page.WaitForAssertion(() => Assert.Contains("Yes", Rows(page, "Harborview Dental - Front Desk" + product).Last().TextContent), Wait);
        }
        // Edited to 2400 at 0.010 (the cost stays), with a tax code from Halo's list; the quantity
        // is typed after Unit Price has lost focus, and the saved total still counts it.
        Command(page, "Harborview Dental - Front DeskVoice Minutes Inbound", "Edit");
        page.WaitForAssertion(() => Assert.Contains("Sales Tax 8.25%", page.Find(".e-dialog").TextContent), Wait);
        page.Find(".e-dialog input[placeholder='Unit Price']").Change("0.01");
        page.Find(".e-dialog input[placeholder='Unit Price']").Blur();
        page.Find(".e-dialog input[placeholder='Qty Order']").Change("2400");
        // The third select in the edit dialog holds the tax codes read from Halo.
        IElement TaxCodes() => page.FindAll(".e-dialog select")[2];
        TaxCodes().Change(TaxCodes().QuerySelectorAll("option").First(o => o.TextContent == "Sales Tax 8.25%").GetAttribute("value"));
        page.Find(".e-dialog form").Submit();
        // Worked number: 2400 × 0.01 = 24, so a TotalPrice of 24 shows that the quantity typed
        // after Unit Price lost focus was counted.
        page.WaitForAssertion(() => Assert.Contains(Server.Store.ProcessedLines, l => l.QtyOrder == 2400 && l.TotalPrice == 24 && l.ItemTaxCode == "1"), Wait);
        page.WaitForAssertion(() => Assert.Contains("2,400.00", Rows(page, "Harborview Dental - Front DeskVoice Minutes Inbound").Last().TextContent), Wait); // the line read again
        Command(page, "Harborview Dental - Front DeskVoice Minutes Inbound", "Edit"); // shows the chosen tax code again
        // On reopening, the saved tax code comes back as the option carrying the selected
        // attribute.
        page.WaitForAssertion(() => Assert.Equal("Sales Tax 8.25%", TaxCodes().QuerySelector("option[selected]")?.TextContent), Wait);
        Click(page, () => page.FindAll(".e-dialog button").FirstOrDefault(b => b.TextContent == "Cancel"));
        // Clicking both product rows selects them for queuing.
        foreach (var product in new[] { "Voice Minutes Inbound", "SMS Outbound" }) Click(page, () => Rows(page, "Harborview Dental - Front Desk" + product).LastOrDefault());
        Action(page, "Queue Charges for HaloPSA");
        page.WaitForAssertion(() => Assert.Contains("Send Charges to HaloPSA", page.Markup), Wait);

        // Picks the first row whose text contains a date in 2026-12, then sends.
        Click(page, () => page.FindAll("tr.e-row").FirstOrDefault(r => r.TextContent.Contains("2026-12-")));
        Click(page, () => page.FindAll("button").FirstOrDefault(b => b.TextContent.Contains("Send Charges to HaloPSA")));
        page.WaitForAssertion(() => Assert.Contains("Sending result to Halo", page.Markup), Wait);
        // The invoice id is read back from a store line of the mapped company, then looked for in
        // the page's rows.
        var invoice = Server.Store.ProcessedLines.First(l => l.HaloCompanyId == 12).HaloInvoiceId;
        Assert.Contains(Rows(page, "Harborview Dental Group"), r => r.TextContent.Contains(invoice.ToString()));

        Command(page, invoice.ToString(), "Show Invoice");
        page.WaitForAssertion(() => Assert.Contains("Halo Invoice View", page.Markup), Wait);
        Assert.Single(Rows(page, "Voice and SMS Usage"), r => r.TextContent.Contains("EX")); // the invoice's lines, with their tax codes
        Assert.All(Server.Store.ProcessedLines.Where(l => l.HaloCompanyId == 12), l => Assert.Equal("Invoiced", l.StateLine));
        var edited = Server.Sample.InvoiceById(invoice)!.lines.Single(l => l.qty_order == 2400);
        // Worked number: 24 × 8.25% = 1.98 for tax_amount; unit_price 0.01 matches the edited
        // price.
        Assert.Equal((24, 0.01, "TX", 1.98), (edited.total_price, edited.unit_price, edited.tax_code, edited.tax_amount)); // billed at the price, not the cost, with the chosen tax
    }

    [Fact]
    public async Task Each_CSV_layout_picked_shows_only_its_own_lines()
    {
        const string email = "rti-csv@example.com";
        // Two CSV layouts are posted through the API, with three and two customer lines. Picking
        // each layout must show that many summary rows.
        var user = await Server.NewTenant(email);
        await Server.AddIntegration(user, new Integration { CodeIntegration = "csv", NameIntegration = "Imports CSV" });
        var http = Server.CreateClient();
        foreach (var (name, customers) in new[] { ("Backup vendor", new[] { "Acme Corp", "Globex", "Initech" }), ("Mail vendor", new[] { "Umbrella", "Hooli" }) })
        {
            var layout = new IntegrationCSV { Id = Guid.NewGuid(), TenantId = Guid.Parse(user.TenantId), NameIntegration = name };
            (await http.PostAsJsonAsync("api/IntegrationsCSV/CreateIntegrationCsv", layout)).EnsureSuccessStatusCode();
            // Each line is tied to its layout through IntegrationCSVId, which is what separates
            // the two sets.
            var lines = customers.Select(c => new ProcessedLine { SourceCompanyId = c, SourceCompanyName = c, SourceProductId = "SEAT", QtyOrder = 1, TotalPrice = 10, IntegrationCSVId = layout.Id }).ToList();
            (await http.PostAsJsonAsync("api/ProcessedLines/UpdateProcessedLinesFromCSVByTenant", new ProcessedLineRequest
                { userData = new UserData { TenantId = user.TenantId, ProcessPeriod = "2026-12", IntegrationCSVId = layout.Id.ToString() }, LinesProcessed = lines })).EnsureSuccessStatusCode();
        }
        await SignInAs(email, "Tenant");
        user.BNotMatchReadToinvoice = true; // Show Unmatched Companies
        var page = RenderComponent<ReadToInvoice>(p => p.AddCascadingValue(user));
        page.WaitForAssertion(() => Assert.Contains("Ready to Invoice", page.Markup), Wait);
        // Pick sets the value to the option's index minus one; the period (select 1) is picked
        // before the integration (select 0).
        await Pick(page, 1, "2026-12");
        await Pick(page, 0, "Imports CSV");
        // Index of the layout select, found by its Mail vendor option; it is -1 until the
        // integration pick has rendered that select.
        int Layouts() => page.FindAll("select").ToList().FindIndex(s => s.QuerySelectorAll("option").Any(o => o.TextContent == "Mail vendor"));
        page.WaitForAssertion(() => Assert.NotEqual(-1, Layouts()), Wait);

        foreach (var (layout, customers) in new[] { ("Backup vendor", 3), ("Mail vendor", 2) })
        {
            await Pick(page, Layouts(), layout);
            page.WaitForAssertion(() => Assert.Equal(customers, page.FindAll("#GridSummary tr.e-row").Count), Wait);
            // The picked layout must stay shown as selected.
            Assert.Equal(layout, page.FindAll("select")[Layouts()].QuerySelector("option[selected]")?.TextContent);
        }
    }
}

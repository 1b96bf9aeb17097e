/*
 * Exercises the CSV import page for a paid tenant. OpenPage saves a csv integration, and
 * optionally a CSV layout, through the server's API, then reaches IntegrationsCSV through the
 * NavMenu link and the router. Every interaction is wrapped in Act, which retries until the
 * rendered page allows it. Upload feeds text to the InputFile component and then presses Send
 * Data. The tests map and save a layout from an uploaded header, load charges into processed lines
 * and delete the layout. They also check that an incomplete mapping, a declined delete and charge
 * files lacking the mapped columns leave the store unchanged.
 */
using System.Net.Http.Json;
using BillingBotWasm.Client.Pages.ImportsCSV;
using BillingBotWasm.Client.Shared;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Xunit;
using static BillingBotWasm.Tests.IntegrationsTests;

namespace BillingBotWasm.Tests;

public class IntegrationsCsvTests : PaidTenantTest
{
    /// <summary>
    /// Two semicolon-separated data rows. The first row has currency symbols in Cost and Amount and
    /// the second has none; the first row's total is expected to be stored as 30.
    /// </summary>
    const string Charges = "CustomerId;Customer;Sku;Product;Qty;Cost;Amount\nC-100;Acme Corp;SKU-1;Backup Seat;3;$10.00;$30.00\nC-200;Globex;SKU-2;Mail Box;2;5.50;11.00\n";

    /// <summary>A paid tenant with its "csv" integration, as the Integrations page saves it, and optionally one CSV layout.</summary>
    private async Task<(IRenderedComponent<IntegrationsCSV> Page, UserData User)> OpenPage(string email, IntegrationCSV? layout = null)
    {
        // PaidTenant signs in and creates the tenant, and the returned UserData carries the
        // TenantId that both posts below use.
        var user = await PaidTenant(email);
        var http = Server.CreateClient();
        (await http.PostAsJsonAsync("api/Integrations/CreateIntegration", new SaveIntegrationDto
        {
            integration = new Integration { CodeIntegration = "csv", NameIntegration = "Imports CSV", TenantId = Guid.Parse(user.TenantId) }, userData = user,
        })).EnsureSuccessStatusCode();
        if (layout != null)
        {
            // The layout gets this tenant's id before it is posted, so it belongs to this tenant.
            layout.TenantId = Guid.Parse(user.TenantId);
            (await http.PostAsJsonAsync("api/IntegrationsCSV/CreateIntegrationCsv", layout)).EnsureSuccessStatusCode();
        }
        // Reached as a user reaches it: the menu's "Imports CSV" entry, then the page the router shows there.
        var menu = RenderComponent<NavMenu>(p => p.Add(m => m.UserData, user));
        // Route follows the menu link's href, so changing that link or the page's route breaks
        // this step; Single requires exactly one menu link with that text.
        var page = Route(menu.FindAll("a").Single(a => a.TextContent.Contains("Imports CSV")).GetAttribute("href")!, user).FindComponent<IntegrationsCSV>();
        // Returns once the New Integration button is rendered, which shows that the page has
        // finished loading.
        Act(() => page.FindAll("button").First(b => b.TextContent == "New Integration"));
        return (page, user);
    }

    private static void Press(IRenderedComponent<IntegrationsCSV> page, string text) =>
        Act(() => page.FindAll("button").First(b => b.TextContent == text || b.GetAttribute("title") == text).Click());

    private static void Box(IRenderedComponent<IntegrationsCSV> page, string label, string value) =>
        Act(() => page.FindAll("label").First(l => l.TextContent == label).NextElementSibling!.Change(value));

    private static void Upload(IRenderedComponent<IntegrationsCSV> page, string text)
    {
        Act(() => page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(text, "charges.csv")));
        Press(page, "Send Data");
    }

    private static IntegrationCSV Layout() => new()
    {
        Id = Guid.NewGuid(), NameIntegration = "Backup vendor", DelimiterField = ";", SourceCompanyId = "CustomerId", SourceCompanyName = "Customer",
        SourceProductId = "Sku", SourceProductName = "Product", Quantity = "Qty", UnitCost = "Cost", Total = "Amount",
    };

    [Fact]
    public async Task A_csv_layout_is_mapped_saved_listed_loaded_into_lines_and_deleted()
    {
        var (page, _) = await OpenPage("csv@example.com");

        Press(page, "New Integration");
        Box(page, "Name Integration", "Backup vendor");
        Box(page, "DelimiterField", ";");
        Press(page, "Load CSV");
        Upload(page, Charges);
        // Select 0 is skipped; selects 1 to 7 get the column indexes 0 to 6, from CustomerId
        // through Amount in the Charges header. Act runs the lambda before the loop moves on, so
        // field is read at its current value.
        for (var field = 0; field < 7; field++) // the mapped fields follow the file's columns in order
            Act(() => page.FindAll("select")[1 + field].Change(field.ToString()));
        Press(page, "Create Integration");

        Act(() => Assert.Contains("Backup vendor", page.Find("#Grid").TextContent));
        var layout = Assert.Single(Server.Store.IntegrationsCsv);
        Assert.Equal(("CustomerId", "Amount"), (layout.SourceCompanyId, layout.Total));

        Press(page, "Load charges");
        Upload(page, Charges);
        Press(page, "Save charges");
        // Act retries for up to 10 s until both rows are saved.
        Act(() => Assert.Equal(2, Server.Store.ProcessedLines.Count));
        Assert.All(Server.Store.ProcessedLines, l => Assert.Equal(layout.Id, l.IntegrationCSVId));
        Assert.Equal(["Acme Corp", "Globex"], Server.Store.ProcessedLines.Select(l => l.SourceCompanyName).Order());
        // The file's $30.00 is stored as 30.
        Assert.Equal(30, Server.Store.ProcessedLines.First(l => l.SourceCompanyName == "Acme Corp").TotalPrice);

        // The page asks customConfirm before deleting, and here the mock answers true.
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(true);
        Press(page, "Delete");
        Act(() => Assert.Empty(Server.Store.IntegrationsCsv));
        Act(() => Assert.DoesNotContain("Backup vendor", page.Find("#Grid").TextContent));
    }

    [Fact]
    public async Task An_incomplete_mapping_is_refused_and_a_declined_delete_keeps_the_layout()
    {
        var (page, _) = await OpenPage("map@example.com", Layout());

        Press(page, "New Integration");
        Box(page, "Name Integration", "Second vendor");
        Box(page, "DelimiterField", ";");
        Press(page, "Load CSV");
        // An empty file gives no columns to map, so Create Integration is refused with the
        // company-id alert.
        Upload(page, "");
        Press(page, "Create Integration");
        Act(() => Assert.Contains(Alerts(), a => a.Contains("Error! Incomplete company id data")));
        Press(page, "Cancel Integration");

        // This time the confirm answers false, so the delete must stop after exactly one prompt
        // and keep the stored layout.
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(false);
        Press(page, "Delete");
        Act(() => Assert.Single(JSInterop.Invocations["customConfirm"]));
        Assert.Single(Server.Store.IntegrationsCsv);
    }

    [Fact]
    public async Task Charges_from_a_file_without_the_mapped_columns_or_an_empty_file_are_refused()
    {
        var (page, user) = await OpenPage("cols@example.com", Layout());

        foreach (var file in new[] { "Foo;Bar\n1;2\n", "" })
        {
            // Alerts are counted before each file, so exactly one new alert is expected per
            // attempt.
            var shown = Alerts().Count();
            // Each file gets a fresh render, so the second attempt does not start from the first
            // one's state.
            page = RenderComponent<IntegrationsCSV>(p => p.AddCascadingValue(user));
            Press(page, "Load charges");
            Upload(page, file);
            Press(page, "Save charges");
            Act(() => Assert.Equal(shown + 1, Alerts().Count()));
            Assert.Contains("the file lacks the mapped columns", Alerts().Last());
        }
        // Neither file stores any line: the first has other headers and the second is empty.
        Assert.Empty(Server.Store.ProcessedLines);
    }
}

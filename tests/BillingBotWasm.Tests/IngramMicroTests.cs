/*
 * PaidIngramTenantTest builds a signed-in paid tenant with an Ingram Micro integration and
 * supplies the UI steps that the Ingram page tests share; IngramMicroTests chains these steps.
 * OrdersWithHarborviewMapped imports orders, switches to the detailed view and maps the Harborview
 * customer to a Halo company. It can also automap that customer's invoice, and it selects the
 * customer's order so the lines grid fills. QueueAndSend then moves one line from Pending through
 * In Queue to Invoiced. Each step waits with Until, which prints the alerts and stored error logs
 * when a wait times out, and Command retries clicks that land while a grid is rebuilding.
 */
using AngleSharp.Dom;
using BillingBotWasm.Client.Pages.IngramMicro;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>A paid tenant with an Ingram Micro integration, made through the server's URLs as the program makes them.</summary>
public abstract class PaidIngramTenantTest : ServerPageTest
{
    /// <summary>
    /// Set by PaidTenantWithIngram and cascaded to every page opened with Open, so
    /// PaidTenantWithIngram must run first.
    /// </summary>
    protected UserData User = null!;
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    protected async Task PaidTenantWithIngram(string email)
    {
        await SignInAs(email, "Tenant");
        // As Index leaves it after sign-in.
        User = await Server.NewTenant(email);
        User.BNotMatchReadToinvoice = true;
        var ingram = Server.Sample.IngramMicro;
        await Server.AddIntegration(User, new Integration { CodeIntegration = "ingram", NameIntegration = "Ingram Micro", ClientId = ingram.ClientId, ClientSecret = ingram.ClientSecret, CustomerNumberIngram = "20-482913", AssignNewInvoice = true });
    }

    protected IRenderedComponent<T> Open<T>() where T : IComponent => RenderComponent<T>(p => p.AddCascadingValue(User));

    protected static void Click(IRenderedFragment page, string selector, string text) =>
        Click(page, () => page.FindAll(selector).FirstOrDefault(e => e.TextContent.Contains(text)));

    protected void Until(IRenderedFragment page, Action assertion)
    {
        // On a timeout, the alerts and logged errors are printed and the original exception is
        // rethrown unchanged, so a failure shows what the page reported.
        try { page.WaitForAssertion(assertion, Wait); }
        catch { Console.WriteLine("ALERTS: " + string.Join(" / ", Alerts()) + " LOGS: " + string.Join(" / ", Server.Store.LogErrors.Select(e => e.MessageError))); throw; }
    }

    /// <summary>
    /// Single throws unless exactly one line across all stored orders has this part number, so each
    /// part number used must be unique in the imported data.
    /// </summary>
    protected OrderLineIngramMicro Line(string part) => Server.Store.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro).Single(l => l.IngramPartNumber == part);

    /// <summary>The Ingram page after Import Orders, in the detailed summary view, Harborview's company mapped and its order chosen.</summary>
    protected IRenderedComponent<IngramMicroView> OrdersWithHarborviewMapped(bool automapInvoice = false)
    {
        var page = Open<IngramMicroView>();
        Click(page, "button.e-item", "Import Orders");
        Until(page, () => Assert.Contains("Harborview Dental Group", page.Find("#GridSummary").TextContent));
        // Unticking Summary View switches the summary grid to the detailed rows, whose command
        // buttons the next step clicks.
        page.FindAll("label.e-checkbox").First(l => l.TextContent.Contains("Summary View")).QuerySelector("input")!.Change(false);
        Command(page, "#GridSummary", "Harborview", "Map Halo Company");
        Until(page, () => Assert.Contains("Match Companies", page.Markup));
        // Clicks the button in the first dialog row for the matching Halo company. The wait that
        // follows confirms the mapping by the order getting a CompanyId.
        page.FindAll(".e-dialog tbody tr").First(r => r.TextContent.Contains("Harborview")).QuerySelector("button")!.Click();
        Until(page, () => Assert.Contains(Server.Store.OrdersIngramMicro, o => o.OrderNumber == "40-81234" && o.CompanyId != null));
        // These local functions query again on each call, so every wait sees the latest store and
        // markup rather than an element from before a re-render.
        CompaniesIntegration Harborview() => Server.Store.Companies.Single(c => c.HaloCompanyName == "Harborview Dental Group");
        IElement Summary() => page.FindAll("#GridSummary tbody tr").First(r => r.TextContent.Contains("Harborview"));
        Until(page, () => Assert.Contains(Harborview().Id.ToString(), Summary().TextContent)); // the page is back from the mapping
        if (automapInvoice)
        {
            Click(page, "#GridSummary tbody tr", "Harborview");
            Click(page, "button.e-item", "Automap Invoices");
            // Waits for WorkingInvoice to differ from "0", which shows that automap has stored an
            // invoice. The next wait checks that the grid shows the new value.
            Until(page, () => Assert.NotEqual("0", Harborview().WorkingInvoice));
            Until(page, () => Assert.Contains(Summary().QuerySelectorAll("td"), td => td.TextContent == Harborview().WorkingInvoice)); // and from the automap
        }
        // Selecting the order fills the lines grid, and the dock part appearing shows that the
        // lines have loaded.
        Click(page, "#GridOrdenIngram tbody tr", "Harborview");
        Until(page, () => Assert.Contains("LW-DOCK-USBC", page.Find("#GridOrdenIngramLines").TextContent));
        return page;
    }

    /// <summary>Queues the line for Halo from the Ingram page, then sends its package from the queue view.</summary>
    protected void QueueAndSend(IRenderedComponent<IngramMicroView> page, string part)
    {
        Click(page, "#GridOrdenIngramLines tbody tr", part);
        Click(page, "button.e-item", "Queue Charges for HaloPSA");
        Until(page, () => Assert.Contains("Send Charges to HaloPSA", page.Markup));
        // The store is checked as soon as the queue view appears.
        Assert.Equal("In Queue", Line(part).StateLine);
        // Clicks the queue view's row that holds this line's package, which selects that package
        // for sending.
        Click(page, "tbody tr", Line(part).Package);
        // Matched on the whole button text, unlike Click, which matches with Contains.
        page.FindAll("button").First(b => b.TextContent == "Send Charges to HaloPSA").Click();
        Until(page, () => Assert.Equal("Invoiced", Line(part).StateLine));
    }

    /// <summary>Clicks a row's command button once the grid shows it.</summary>
    protected static void Command(IRenderedFragment page, string grid, string rowText, string title)
    {
        // Makes up to 21 attempts. An UnknownEventHandlerIdException on attempts 0 to 19 sleeps 50
        // ms and finds the button again, and one on the 21st attempt is thrown. Any other
        // exception, including a timeout from WaitForElements, is thrown at once.
        for (var i = 0; ; i++)
            try { page.WaitForElements($"{grid} tbody tr button[title='{title}']", Wait).First(b => b.Closest("tr")!.TextContent.Contains(rowText)).Click(); return; }
            catch (Bunit.Rendering.UnknownEventHandlerIdException) when (i < 20) { Thread.Sleep(50); } // the grid was rebuilding
    }
}

public class IngramMicroTests : PaidIngramTenantTest
{
    [Fact]
    public async Task Imported_orders_get_a_Halo_client_and_a_queued_line_is_invoiced_to_Halo()
    {
        await PaidTenantWithIngram("im@example.com");
        var page = OrdersWithHarborviewMapped();
        // A customer with no Halo client wears the red unmatched badge.
        Assert.NotNull(page.FindAll("#GridSummary tbody tr").First(r => !r.TextContent.Contains("Harborview")).QuerySelector("span.tw-bg-red-100"));
        // The orders grid's CSV export gives the orders shown.
        page.Find("#GridOrdenIngram_csvexport").Click();
        // The export goes through the saveAsFile JS call. Its second argument holds the file as
        // base64, which is decoded below as UTF-8 text.
        Until(page, () => Assert.Single(JSInterop.Invocations["saveAsFile"]));
        var csv = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)JSInterop.Invocations["saveAsFile"][0].Arguments[1]!));
        Assert.Contains("40-81234", csv);

        QueueAndSend(page, "LW14-16-512");
        // The line's HaloInvoiceId is used to look the invoice up in the test server's Halo data,
        // which must hold the mapped client's name and the sent line with a quantity of 2.
        var invoice = Server.Sample.InvoiceById(Line("LW14-16-512").HaloInvoiceId);
        Assert.Equal("Harborview Dental Group", invoice!.name);
        Assert.Contains(invoice.lines, l => l.item_code == "LW14-16-512" && l.qty_order == 2);
        // The other line was never queued, so it stays Pending.
        Assert.Equal("Pending", Line("LW-DOCK-USBC").StateLine);

    }

    [Fact]
    public async Task The_page_stops_harmless_mistakes_with_a_message()
    {
        await PaidTenantWithIngram("im2@example.com");
        var page = OrdersWithHarborviewMapped();

        // Each of the next four steps is refused with an alert: queuing with nothing selected,
        // editing a line without a Halo product, mapping an already mapped client and automapping
        // with no company chosen.
        Click(page, "button.e-item", "Queue Charges for HaloPSA");
        Until(page, () => Assert.Contains(Alerts(), a => a.Contains("No records selected")));
        Command(page, "#GridOrdenIngramLines", "LW-DOCK-USBC", "Edit");
        Until(page, () => Assert.Contains(Alerts(), a => a.Contains("Halo product is not assigned!")));
        Command(page, "#GridSummary", "Harborview", "Map Halo Company");
        Until(page, () => Assert.Contains(Alerts(), a => a.Contains("Client is already assigned!")));
        Click(page, "button.e-item", "Automap Invoices");
        Until(page, () => Assert.Contains(Alerts(), a => a.Contains("No companies selected!")));
        // The refused steps store no processed Halo lines and leave only the one mapped company.
        Assert.Empty(Server.Store.HaloProcessedLines);
        Assert.Single(Server.Store.Companies);

        // A month with no orders imports none, and the page comes back from its spinner.
        var months = page.Find("select");
        // Selects the value of the last option; importing that month must leave no rows and log no
        // error.
        months.Change(months.QuerySelectorAll("option").Last().GetAttribute("value"));
        Click(page, "button.e-item", "Import Orders");
        Until(page, () => Assert.Empty(page.FindAll(".spinner-border")));
        Assert.Empty(page.FindAll("#GridSummary tbody tr.e-row"));
        Assert.Empty(Server.Store.LogErrors);
    }

    [Fact]
    public async Task A_line_is_edited_mapped_to_a_Halo_product_and_excluded_or_included_with_its_charge()
    {
        await PaidTenantWithIngram("im3@example.com");
        var page = OrdersWithHarborviewMapped();
        // Reads the row text again on each call, because the grid re-renders after every command.
        string DockRow() => page.FindAll("#GridOrdenIngramLines tbody tr").First(r => r.TextContent.Contains("LW-DOCK-USBC")).TextContent;

        Command(page, "#GridOrdenIngramLines", "LW14-16-512", "Edit");
        Until(page, () => Assert.Contains("Edit Line Order Ingram Micro", page.Markup));
        page.Find("input[placeholder='Ingram Notes']").Change("Front desk");
        page.Find("form").Submit();
        Until(page, () => Assert.Contains("Front desk", page.Find("#GridOrdenIngramLines").TextContent));
        Assert.Equal("Front desk", Line("LW14-16-512").LineNotes);

        Command(page, "#GridOrdenIngramLines", "LW-DOCK-USBC", "Assign Halo Product");
        Until(page, () => Assert.Contains("Fabrikam Endpoint Protection", page.Find(".e-dialog").TextContent));
        page.FindAll(".e-dialog tbody tr").First(r => r.TextContent.Contains("Fabrikam Endpoint Protection")).QuerySelector("button[title=Assign]")!.Click();
        // The assigned product's Halo id in the test server's sample data is expected on the line.
        Until(page, () => Assert.Equal(102, Line("LW-DOCK-USBC").ProductIdHalo));

        // Imported unmapped, the line starts excluded with no charge behind it.
        Command(page, "#GridOrdenIngramLines", "LW-DOCK-USBC", "Exclude/Include Line");
        // Matched against the row's joined cell text, in which the state and the exclude flag run
        // together with no separator.
        Until(page, () => Assert.Contains("Pending0False", DockRow()));
        Assert.False(Line("LW-DOCK-USBC").ExcludeLine);
        Command(page, "#GridOrdenIngramLines", "LW-DOCK-USBC", "Exclude/Include Line");
        Until(page, () => Assert.Contains("Pending0True", DockRow()));
        // The second toggle excludes the line and creates exactly one assignment charge, whose id
        // the line keeps. The third toggle removes that charge and clears the id.
        Assert.Equal(Line("LW-DOCK-USBC").AssignmentChargesId, Assert.Single(Server.Store.AssignmentCharges).Id);
        Assert.True(Line("LW-DOCK-USBC").ExcludeLine);
        Command(page, "#GridOrdenIngramLines", "LW-DOCK-USBC", "Exclude/Include Line");
        Until(page, () => Assert.Empty(Server.Store.AssignmentCharges));
        Assert.Null(Line("LW-DOCK-USBC").AssignmentChargesId);
        Assert.Empty(Alerts());
    }
}

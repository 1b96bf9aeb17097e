/*
 * Covers the invoice history page for invoices that received lines from the Ingram page. Each test
 * has a paid tenant queue and send a line to the client's last Halo invoice, then opens the
 * history page and works through its summary grid, invoice dialog and backups dialog. Restoring a
 * backup is checked both when confirmed and when refused through the customConfirm JS call. Each
 * check compares the invoice's line count in the sample data, and the store's processed lines,
 * before and after. The third test sends two lines to one invoice, so two backups exist, and
 * checks how selecting and deselecting a backup row drives the lines grid.
 */
using BillingBotWasm.Client.Pages.HaloProcessedLines;
using BillingBotWasm.Client.Pages.IngramMicro;
using Bunit;
using Xunit;

namespace BillingBotWasm.Tests;

public class InvoiceHistoryTests : PaidIngramTenantTest
{
    /// <summary>An Ingram Micro line sent to Harborview's last Halo invoice (Automap Invoices) from the Ingram page.</summary>
    async Task<int> LineSentToLastInvoice(string email)
    {
        await PaidTenantWithIngram(email);
        var ingram = OrdersWithHarborviewMapped(automapInvoice: true);
        QueueAndSend(ingram, "LW14-16-512");
        // The line's HaloInvoiceId is set by the send, and the tests find the grids' rows by this
        // id.
        return Line("LW14-16-512").HaloInvoiceId;
    }

    /// <summary>
    /// Reads the invoice from the sample data the server serves; the null-forgiving operator means
    /// a missing id throws a NullReferenceException here rather than giving a count.
    /// </summary>
    int HaloLines(int invoiceId) => Server.Sample.InvoiceById(invoiceId)!.lines.Count;

    [Fact]
    public async Task An_invoice_sent_to_Halo_is_listed_shown_and_reversed_from_its_backup()
    {
        var invoiceId = await LineSentToLastInvoice("hist@example.com");
        // The backup holds the invoice as it was before the send, so the invoice now has exactly
        // one line more; this count is what the restore must bring it back to.
        var before = Server.Store.HaloInvoiceBackups.Single(b => b.id == invoiceId).Lines!.Count;
        Assert.Equal(before + 1, HaloLines(invoiceId));

        var page = Open<HaloProcessedInvoiceView>();
        Until(page, () => Assert.Contains("Harborview Dental Group", page.Find("#GridSummary").TextContent));
        Command(page, "#GridSummary", invoiceId.ToString(), "Show Invoice");
        Until(page, () => Assert.Contains("Halo Invoice View", page.Markup));
        Assert.Contains("LW14-16-512", page.Find(".e-dialog #Grid").TextContent);

        Command(page, "#GridSummary", invoiceId.ToString(), "Show Backups");
        Until(page, () => Assert.Contains("Invoice Backups", page.Markup));
        // customConfirm answers true whatever its arguments, so the restore goes ahead without a
        // prompt.
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(true);
        Command(page, ".e-dialog #GridSummary", invoiceId.ToString(), "Restore Backup");
        Until(page, () => Assert.Contains(Alerts(), a => a.Contains("Backup restored successfully")));

        // After the restore, the invoice is back at the backup's line count, the store keeps no
        // processed lines, and the line is Pending again. The invoice also drops out of the
        // summary grid.
        Assert.Equal(before, HaloLines(invoiceId));
        Assert.Empty(Server.Store.HaloProcessedLines);
        Assert.Equal("Pending", Line("LW14-16-512").StateLine);
        Until(page, () => Assert.DoesNotContain(invoiceId.ToString(), page.Find("#GridSummary").TextContent));
    }

    [Fact]
    public async Task A_restore_not_confirmed_leaves_the_invoice_and_its_history()
    {
        var invoiceId = await LineSentToLastInvoice("hist2@example.com");
        var lines = HaloLines(invoiceId);

        var page = Open<HaloProcessedInvoiceView>();
        Command(page, "#GridSummary", invoiceId.ToString(), "Show Backups");
        Until(page, () => Assert.Contains("Invoice Backups", page.Markup));
        // Same call, answering false: the page asks once and must then change nothing.
        JSInterop.Setup<bool>("customConfirm", _ => true).SetResult(false);
        Command(page, ".e-dialog #GridSummary", invoiceId.ToString(), "Restore Backup");

        // Waiting for the single confirm call shows the page has handled the click, so the
        // unchanged counts below are not read before the page had its chance to act.
        Until(page, () => Assert.Single(JSInterop.Invocations["customConfirm"]));
        Assert.Equal(lines, HaloLines(invoiceId));
        Assert.Single(Server.Store.HaloProcessedLines);
        Assert.DoesNotContain(Alerts(), a => a.Contains("restored"));
    }

    [Fact]
    public async Task Each_backup_of_an_invoice_shows_its_own_lines_and_none_once_deselected()
    {
        await PaidTenantWithIngram("hist3@example.com");
        var ingram = OrdersWithHarborviewMapped(automapInvoice: true);
        QueueAndSend(ingram, "LW14-16-512");
        ingram = Open<IngramMicroView>();
        Click(ingram, "button.e-item", "Import Orders");
        Until(ingram, () => Assert.Contains("Harborview Dental Group", ingram.Find("#GridSummary").TextContent));
        // The Summary View box is unchecked through its input's change event, as the browser would
        // report it.
        ingram.FindAll("label.e-checkbox").First(l => l.TextContent.Contains("Summary View")).QuerySelector("input")!.Change(false);
        Click(ingram, "#GridOrdenIngram tbody tr", "Harborview");
        // Edited under Store.Lock, like the other direct store edits in these tests, and before
        // the line is queued so the send carries the new values.
        lock (Server.Store.Lock) (Line("LW-DOCK-USBC").ExcludeLine, Line("LW-DOCK-USBC").ProductIdHalo) = (false, 104); // a second line with a Halo item
        QueueAndSend(ingram, "LW-DOCK-USBC");
        var invoiceId = Line("LW14-16-512").HaloInvoiceId;
        // Both sends went to the same invoice, so its backups dialog has one row per send.
        Assert.Equal(invoiceId, Line("LW-DOCK-USBC").HaloInvoiceId);

        var page = Open<HaloProcessedInvoiceView>();
        Command(page, "#GridSummary", invoiceId.ToString(), "Show Backups");
        // A function rather than a list: each call queries again, because a render replaces the
        // rows and older element references go stale.
        var backups = () => page.FindAll(".e-dialog #GridSummary tbody tr");
        Until(page, () => Assert.Equal(2, backups().Count));
        backups()[1].Click(); // the state after the first line was sent
        Until(page, () => Assert.Contains("LW14-16-512", page.Find(".e-dialog #GridHaloProcessedLines").TextContent));
        // Clicking the selected backup again deselects it, and the lines grid empties.
        backups()[1].Click();
        Until(page, () => Assert.Contains("No records to display", page.Find(".e-dialog #GridHaloProcessedLines").TextContent));
        backups()[0].Click();
        Until(page, () => Assert.DoesNotContain("LW14-16-512", page.Find(".e-dialog #GridHaloProcessedLines").TextContent));
        // Only the row clicked last stays selected.
        Assert.Single(page.FindAll(".e-dialog #GridSummary tr[aria-selected=true]"));
    }
}

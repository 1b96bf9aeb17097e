// Stand-in for Halo PSA: its invoices and recurring invoices in memory, as the program reads and
// changes them. Ids as the program uses them: an invoice id > 0, a recurring invoice -id, 0 = new.
// Callers hold Lock.
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;

namespace ApiServer;

public partial class SampleData
{
    /// <summary>The client's invoices as Halo lists them.</summary>
    public List<HaloInvoice> InvoicesOf(int clientId) => Halo.Invoices.Where(i => i.client_id == clientId).OrderBy(i => i.id)
        .Select(i => new HaloInvoice
        {
            Id = i.id ?? 0, ClientId = clientId, Name = i.name!, InvoiceNumber = $"INV-{i.id}", Currency = "USD",
            InvoiceDate = i.invoice_date?.ToString("yyyy-MM-dd")!, InvoiceValue = Math.Round(i.lines.Sum(l => l.net_amount), 2),
            AmountDue = Math.Round(i.lines.Sum(l => l.net_amount + l.tax_amount), 2),
        }).ToList();

    public List<HaloRecurringInvoice> RecurringOf(int clientId) =>
        Halo.RecurringInvoices.Where(r => r.client_id == clientId).Select(Copy<HaloRecurringInvoice>).ToList();

    /// <summary>A copy of the invoice (id > 0) or recurring invoice (-id) with its lines; null if none.</summary>
    public HaloInvoiceItems? InvoiceById(int id)
    {
        HaloInvoiceItems? found = id > 0 ? Halo.Invoices.FirstOrDefault(i => i.id == id) is { } i ? Copy<HaloInvoiceItems>(i) : null
            : Halo.RecurringInvoices.FirstOrDefault(r => r.id == -id) is { } r
                ? new() { id = id, client_id = r.client_id, name = r.client_name, invoice_date = r.nextcreationdate, lines = Copy<List<HaloLineInvoice>>(r.lines ?? new()) }
                : null;
        if (found != null) found.linescount = found.lines.Count;
        return found;
    }

    public int? LastInvoiceId(int clientId) =>
        Halo.Invoices.Where(i => i.client_id == clientId).OrderBy(i => i.invoice_date).ThenBy(i => i.id).LastOrDefault()?.id;

    /// <summary>Adds lines to invoice <paramref name="id"/> (0: a new invoice for the client). Gives
    /// the invoice after, and a backup of it before (for a new one: its empty state, so reversing it
    /// empties it); null if no such invoice.</summary>
    public (HaloInvoiceItems Invoice, HaloInvoiceBackups? Backup)? AddLines(int id, int clientId, string? clientName, List<HaloLineInvoice> lines, Guid tenantId, string? package)
    {
        var before = id == 0 ? null : InvoiceById(id);
        if (id != 0 && before == null) return null;
        if (id == 0) id = Halo.Invoices.Select(i => i.id ?? 0).DefaultIfEmpty(5000).Max() + 1;
        var old = before ?? new HaloInvoiceItems { id = id, client_id = clientId, name = clientName!, invoice_date = DateTime.Today, lines = new() };
        HaloInvoiceBackups backup = new() { InvoiceId = Guid.NewGuid(), TenantId = tenantId, id = old.id, client_id = old.client_id, name = old.name!, invoice_date = old.invoice_date, Package = package! };
        backup.Lines = Copy<List<HaloInvoiceBackupLines>>(old.lines);
        backup.Lines.ForEach(l => (l.LineId, l.InvoiceId, l.TenantId) = (Guid.NewGuid(), backup.InvoiceId, tenantId));
        var all = before?.lines ?? new();
        foreach (var line in lines) { line.id = all.Select(l => l.id).DefaultIfEmpty().Max() + 1; all.Add(line); }
        SetLines(id, clientId, clientName, before?.invoice_date ?? DateTime.Today, all);
        return (InvoiceById(id)!, backup);
    }

    /// <summary>Puts the backup's lines back on its invoice (making it again if it is gone).</summary>
    public HaloInvoiceItems RestoreBackup(HaloInvoiceBackups b)
    {
        SetLines(b.id ?? 0, b.client_id ?? 0, b.name, b.invoice_date, Copy<List<HaloLineInvoice>>(b.Lines ?? new()));
        return InvoiceById(b.id ?? 0)!;
    }

    void SetLines(int id, int clientId, string? name, DateTime? date, List<HaloLineInvoice> lines)
    {
        lines.ForEach(l => l.ihid = Math.Abs(id));
        if (id > 0)
        {
            var invoice = Halo.Invoices.FirstOrDefault(i => i.id == id);
            if (invoice == null) Halo.Invoices.Add(invoice = new() { id = id, client_id = clientId, name = name, invoice_date = date });
            invoice.lines = lines;
            return;
        }
        var recurring = Halo.RecurringInvoices.FirstOrDefault(r => r.id == -id);
        if (recurring == null) Halo.RecurringInvoices.Add(recurring = new() { id = -id, client_id = clientId, client_name = name!, nextcreationdate = date, is_recurring_invoice = true });
        recurring.lines = Copy<List<HaloRecurringInvoiceLine>>(lines);
    }

    /// <summary>The Halo invoice line for one line the program sends.</summary>
    public HaloLineInvoice LineFrom(HaloProcessedLine p)
    {
        // The line's tax code, else the default one of the Halo item.
        var tax = Halo.TaxCodes.FirstOrDefault(t => t.id.ToString() == p.ItemTaxCode || t.id.ToString() == p.TaxCode || (t.code != null && t.code == p.TaxCode))
            ?? Halo.TaxCodes.FirstOrDefault(t => t.id == Halo.Items.FirstOrDefault(i => i.id == p.ProductIdHalo)?.taxcode);
        // Billed at the line's price (its total price); the cost stays the unit cost.
        var net = Math.Round(p.TotalPrice != 0 ? p.TotalPrice : p.QtyOrder * p.UnitPrice, 2);
        var taxAmount = Math.Round(net * (tax?.value ?? 0) / 100, 2);
        return new()
        {
            item_code = p.SkuHalo, item_shortdescription = p.NameHalo, item_longdescription = p.SourceProductName, _itemid = p.ProductIdHalo,
            qty_order = p.QtyOrder, unit_price = p.UnitPrice, unit_cost = p.UnitCost, net_amount = net, total_price = net, total_net_total = net,
            tax_code = tax?.code ?? p.TaxCode, item_tax_code = tax?.id ?? 0, tax_rate = tax?.value ?? 0, tax_amount = taxAmount, total_tax = taxAmount,
            lineactiondate = DateTime.UtcNow, comment_1 = p.Package,
        };
    }
}

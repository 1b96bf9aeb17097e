// Stand-in for Pax8, Twilio and Ingram Micro: what each bills for a period (YYYY-MM), turned into
// the program's own records (processed lines, Ingram Micro orders) before they are mapped to Halo,
// and the Pax8 dashboard figures. Callers hold Lock.
using System.Globalization;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Models.Dashboard;
using Pax8Line = BillingBotWasm.Shared.Entities.Pax8.Pax8InvoiceLine;

namespace ApiServer;

public partial class SampleData
{
    /// <summary>The lines of Pax8's invoice for the period, as unmapped processed lines.</summary>
    public List<ProcessedLine> Pax8Lines(string? period, Guid tenantId, Guid integrationId) =>
        Pax8.Invoices.Where(i => i.InvoiceDate?.StartsWith(period ?? "-") == true)
            .SelectMany(i => Pax8.ItemsOf(i.Id).Select(l => new ProcessedLine
            {
                Id = Guid.NewGuid(), TenantId = tenantId, IntegrationId = integrationId, IntegrationName = "pax8", MonthProcess = period!,
                InvoiceDate = DateTime.Parse(i.InvoiceDate!, CultureInfo.InvariantCulture), Pax8InvoiceId = i.Id.ToString(),
                SourceCompanyId = l.CompanyId!, SourceCompanyName = l.CompanyName!, SourceProductId = l.ProductId!, SourceProductName = l.ProductName!,
                SourceSku = l.Sku!, QtyOrder = l.Quantity ?? 0, UnitPrice = l.Price ?? 0, UnitCost = l.Cost ?? 0, NetAmount = l.SubTotal ?? 0,
                TotalPrice = l.SubTotal ?? 0, DescriptionPax8 = $"{l.Description} {l.StartPeriod} - {l.EndPeriod}", StateLine = "Pending",
            })).ToList();

    /// <summary>Twilio usage with a charge in the period, one processed line per sub-account and category.</summary>
    public List<ProcessedLine> TwilioLines(string? period, Guid tenantId, Guid integrationId) =>
        Twilio.Usage.Where(u => u.start_date?.StartsWith(period ?? "-") == true && Num(u.price) > 0)
            .Select(u => (Usage: u, Account: Twilio.Accounts.FirstOrDefault(a => a.sid == u.account_sid)))
            .Where(x => x.Account != null)
            .Select(x => new ProcessedLine
            {
                Id = Guid.NewGuid(), TenantId = tenantId, IntegrationId = integrationId, IntegrationName = "twilio", MonthProcess = period!,
                InvoiceDate = DateTime.Parse(x.Usage.end_date, CultureInfo.InvariantCulture),
                SourceCompanyId = x.Account!.sid, SourceCompanyName = x.Account.friendly_name, SourceProductId = x.Usage.category,
                SourceProductName = x.Usage.description, SourceSku = x.Usage.category, QtyOrder = Num(x.Usage.usage),
                UnitCost = Math.Round(Num(x.Usage.price) / Math.Max(Num(x.Usage.usage), 1), 4), UnitPrice = Math.Round(Num(x.Usage.price) / Math.Max(Num(x.Usage.usage), 1), 4),
                NetAmount = Num(x.Usage.price), TotalPrice = Num(x.Usage.price), StateLine = "Pending",
                DescriptionPax8 = $"{x.Usage.description}: {x.Usage.usage} {x.Usage.usage_unit} {x.Usage.start_date} - {x.Usage.end_date}",
            }).ToList();

    /// <summary>Ingram Micro's orders of the period with their lines, as the program's records (not yet mapped).</summary>
    public List<OrderIngramMicro> IngramOrders(string? period, Guid tenantId, Guid integrationId) =>
        IngramMicro.Orders.Where(o => o.OrderDate?.StartsWith(period ?? "-") == true).Select(o =>
        {
            var order = Copy<OrderIngramMicro>(o);
            (order.Id, order.TenantId, order.IntegrationId, order.MonthProcess) = (Guid.NewGuid(), tenantId, integrationId, period!);
            order.OrderLinesIngramMicro ??= new();
            var n = 0;
            foreach (var l in order.OrderLinesIngramMicro)
            {
                (l.Id, l.OrderIngramMicroId, l.OrderNumber, l.TenantId, l.IntegrationId) = (Guid.NewGuid(), order.Id, order.OrderNumber, tenantId, integrationId);
                (l.LinePackage, l.StateLine, l.ExcludeLine) = (++n, "Pending", true);
            }
            // The order totals are worked out here from the sample lines, rounded to cents,
            // instead of being taken from Ingram Micro's own order record.
            order.OrderSubTotal = Math.Round(order.OrderLinesIngramMicro.Sum(l => l.TotalPrice), 2);
            order.OrderTotalTax = Math.Round(order.OrderLinesIngramMicro.Sum(l => l.TaxAmount), 2);
            order.OrderTotal = Math.Round(order.OrderSubTotal + order.OrderTotalTax + order.OrderTotalFees, 2);
            return order;
        }).ToList();

    /// <summary>The dashboard from the Pax8 invoices: the latest against the one before.</summary>
    public Dashboard Pax8Dashboard()
    {
        var months = Pax8.Invoices.OrderBy(i => i.InvoiceDate).Select(i => (Month: i.InvoiceDate![..7], Lines: Pax8.ItemsOf(i.Id))).ToList();
        var d = new Dashboard { Load = true };
        if (months.Count == 0) return d;
        static double Billable(IEnumerable<Pax8Line> l) => l.Sum(x => x.SubTotal ?? 0);
        static double Profit(IEnumerable<Pax8Line> l) => l.Sum(x => (x.SubTotal ?? 0) - (x.CostTotal ?? 0));
        static double Average(List<Pax8Line> l) => l.Count == 0 ? 0 : Billable(l) / l.Select(x => x.CompanyId).Distinct().Count();
        var last = months[^1].Lines;
        var prev = months.Count > 1 ? months[^2].Lines : null;
        d.MTMTrend = months.Select(m => new ChartData { X = m.Month, Y = R(Billable(m.Lines)), Y2 = R(Profit(m.Lines)) }).ToList();
        d.modelAverageInvoiceAmount = Card(Average(last), prev == null ? null : Average(prev));
        d.modelMonthlyProfit = Card(Profit(last), prev == null ? null : Profit(prev));
        d.modelReadToInvoice = Card(last.Count, prev?.Count);
        if (last.Count == 0) return d;
        var best = last.GroupBy(l => l.CompanyName).OrderByDescending(Profit).First();
        d.modelMostProfitableClientOfTheMonth = Card(Profit(best), prev == null ? null : Profit(prev.Where(l => l.CompanyName == best.Key)), best.Key);
        var total = Profit(last);
        d.profitBreakdownByCompanies = last.GroupBy(l => l.CompanyName).Select(g => new ChartDataModel { Value = g.Key ?? "", Count = R(total == 0 ? 0 : 100 * Profit(g) / total) }).ToList();
        d.profitPerSKU = last.GroupBy(l => l.Sku).Select(g => new SKUChartDataModel { Value = g.Key ?? "", Sum = R(Profit(g)) }).ToList();
        return d;
    }

    static CardOfDifferencesModel Card(double value, double? before, string? name = null) => new()
    {
        Value = R(value), Name = name, Positive = before == null || value >= before,
        Difference = before > 0 ? R(100 * (value - before.Value) / before.Value) : null,
    };

    static double R(double v) => Math.Round(v, 2);
    static double Num(string? s) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
}

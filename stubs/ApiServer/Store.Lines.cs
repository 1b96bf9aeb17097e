// Stand-in store for the client's server: how lines that come in from outside (Pax8, Twilio,
// Ingram Micro, CSV rows) are mapped to the tenant's companies and products and kept, and the
// summaries the pages read. Callers hold Lock.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;

namespace ApiServer;

public partial class Store
{
    public const string Pending = "Pending", InQueue = "In Queue", Invoiced = "Invoiced";

    /// <summary>The same id each time for the same source record, so a reload finds what it made.</summary>
    public static Guid StableId(params object?[] parts) =>
        new(MD5.HashData(Encoding.UTF8.GetBytes(string.Join("|", parts))));

    public CompaniesIntegration? CompanyFor(Guid tenantId, Guid integrationId, string? sourceId, string? sourceName = null) =>
        Companies.FirstOrDefault(c => c.TenantId == tenantId && c.IntegrationId == integrationId && !string.IsNullOrEmpty(c.IntegrationCompanyId)
            && (c.IntegrationCompanyId == sourceId || (sourceName != null && c.IntegrationCompanyName == sourceName)));

    public ProductsIntegration? ProductFor(Guid tenantId, Guid integrationId, string? sourceId, string? sku = null) =>
        Products.FirstOrDefault(p => p.TenantId == tenantId && p.IntegrationId == integrationId && (p.SourceProductId == sourceId || (sku != null && p.SourceSku == sku)));

    /// <summary>Fills the Halo company and product of a line from the tenant's mappings.</summary>
    public void Map(ProcessedLine l, Integration? integ)
    {
        var c = CompanyFor(l.TenantId, l.IntegrationId, l.SourceCompanyId, l.SourceCompanyName);
        (l.CompanyId, l.HaloCompanyId, l.HaloCompanyName) = (c?.Id, c?.HaloCompanyId ?? 0, c?.HaloCompanyName!);
        l.ExcludeCompany = c != null && c.ExcludeFromInvoice;
        var p = ProductFor(l.TenantId, l.IntegrationId, l.SourceProductId, l.SourceSku);
        var mapped = p != null && p.IdHalo > 0;
        (l.ProductIdHalo, l.NameHalo, l.DescriptionHalo, l.SkuHalo) = mapped ? (p!.IdHalo, p.NameHalo!, p.DescriptionHalo!, p.SkuHalo!) : (0, null!, null!, null!);
        var dropZero = integ?.DropZeroDollarLines == true && l.TotalPrice == 0;
        l.ExcludeLine = p?.ExcludedProduct == true || dropZero;
        l.ResultLine = dropZero || p?.ExcludedProduct == true ? "Excluded" : "Including";
        foreach (var a in ChargesFor(l.TenantId, l.IntegrationId, l.IntegrationName, l.SourceCompanyId, l.SourceProductId)) Apply(a, l);
    }

    /// <summary>The tenant's standing charge mappings (assignment charges) that fit a line coming in.</summary>
    public List<AssignmentCharge> ChargesFor(Guid tenantId, Guid integrationId, string? integrationName, string? sourceCompanyId, string? sourceProductId) =>
        AssignmentCharges.Where(a => a.TenantId == tenantId && (a.IntegrationId == integrationId || a.Integration == integrationName) && a.SourceCompanyId == sourceCompanyId
            && (a.TypeAssignment is "ChangeCompany" or "ExcludeCompany" || a.SourceProductId == sourceProductId)).ToList();

    /// <summary>A mapping made on ready to invoice, applied again as the page applied it: another company, or the line or company excluded.</summary>
    void Apply(AssignmentCharge a, ProcessedLine l)
    {
        l.AssignmentChargesId = a.Id;
        if (a.TypeAssignment is "ExcludeLine") (l.ExcludeLine, l.ResultLine) = (true, "Excluded");
        else if (a.TypeAssignment is "ExcludeCompany") l.ExcludeCompany = true;
        else if (Companies.FirstOrDefault(c => c.Id == a.CompanyId) is { } c)
            (l.CompanyId, l.HaloCompanyId, l.HaloCompanyName, l.SourceCompanyId, l.SourceCompanyName, l.ExcludeCompany) =
                (c.Id, c.HaloCompanyId, c.HaloCompanyName, c.IntegrationCompanyId, c.IntegrationCompanyName, c.ExcludeFromInvoice);
    }

    /// <summary>
    /// Keeps fresh lines from a source for one tenant, integration and period: pending lines of
    /// that scope are replaced (mapped anew), lines already queued for or sent to Halo stay.
    /// </summary>
    public ProcessedLineResponse SaveLines(Guid tenantId, Integration? integ, string period, List<ProcessedLine> fresh, Guid? csvId = null)
    {
        bool InScope(ProcessedLine l) => l.TenantId == tenantId && l.MonthProcess == period
            && (csvId != null ? l.IntegrationCSVId == csvId : l.IntegrationId == integ?.Id && l.IntegrationCSVId == null);
        var kept = ProcessedLines.Where(l => InScope(l) && l.StateLine != Pending).Select(l => l.Id).ToHashSet();
        ProcessedLines.RemoveAll(l => InScope(l) && l.StateLine == Pending);
        foreach (var (l, i) in fresh.Select((l, i) => (l, i)))
        {
            l.Id = StableId(tenantId, csvId ?? integ?.Id, period, i, l.Pax8InvoiceId, l.SourceCompanyId, l.SourceProductId, l.SourceSku, l.QtyOrder, l.TotalPrice);
            if (kept.Contains(l.Id)) continue;
            (l.TenantId, l.MonthProcess, l.IntegrationCSVId, l.StateLine) = (tenantId, period, csvId, Pending);
            if (integ != null) (l.IntegrationId, l.IntegrationName) = (integ.Id, integ.CodeIntegration);
            Map(l, integ);
            ProcessedLines.Add(l);
        }
        return LinesResponse(ProcessedLines.Where(InScope));
    }

    public ProcessedLineResponse LinesResponse(IEnumerable<ProcessedLine> lines)
    {
        var list = lines.OrderBy(l => l.SourceCompanyName).ThenBy(l => l.SourceProductName).ToList();
        return new ProcessedLineResponse
        {
            LinesProcessed = list,
            LinesSumary = list.GroupBy(l => (l.SourceCompanyId, l.SourceCompanyName)).Select(g =>
            {
                var c = g.First().CompanyId is { } id ? Companies.FirstOrDefault(x => x.Id == id) : null;
                return new LineSumary
                {
                    SourceCompanyId = g.Key.SourceCompanyId, SourceCompanyName = g.Key.SourceCompanyName, CompanyId = c?.Id,
                    HaloCompanyId = c?.HaloCompanyId ?? 0, HaloCompanyName = c?.HaloCompanyName!, InvoiceIdAssing = c?.WorkingInvoice!,
                    CountCompany = g.Count(), WithoutHalo = c == null ? "U" : c.ExcludeFromInvoice ? "X" : "", ExcludeFromInvoice = c?.ExcludeFromInvoice ?? g.Any(l => l.ExcludeCompany), // an unmatched client: its lines' ExcludeCompany charge
                };
            }).ToList(),
        };
    }

    /// <summary>Keeps Ingram Micro orders of a period: orders still all pending are replaced and mapped anew.</summary>
    public OrdersIngramMicroResponse SaveOrders(Guid tenantId, Integration integ, string period, List<OrderIngramMicro> fresh)
    {
        foreach (var o in fresh)
        {
            var id = StableId(tenantId, integ.Id, o.OrderNumber);
            var old = OrdersIngramMicro.FirstOrDefault(x => x.Id == id);
            if (old != null && old.OrderLinesIngramMicro.Any(l => l.StateLine != Pending)) continue;
            if (old != null) OrdersIngramMicro.Remove(old);
            (o.Id, o.TenantId, o.IntegrationId, o.MonthProcess) = (id, tenantId, integ.Id, period);
            var c = CompanyFor(tenantId, integ.Id, o.SourceCompanyName, o.SourceCompanyName);
            // Excluded: the company's own flag, or for an unmapped company its "ExcludeCompany" charge.
            (o.CompanyId, o.HaloCompanyId, o.HaloCompanyName, o.ExcludeCompany) = (c?.Id, c?.HaloCompanyId ?? 0, c?.HaloCompanyName!, c?.ExcludeFromInvoice
                ?? AssignmentCharges.Any(a => a.TenantId == tenantId && a.TypeAssignment == "ExcludeCompany" && a.SourceCompanyName == o.SourceCompanyName));
            foreach (var l in o.OrderLinesIngramMicro)
            {
                (l.Id, l.OrderIngramMicroId, l.TenantId, l.IntegrationId, l.StateLine) = (StableId(id, l.IngramOrderLineNumber), id, tenantId, integ.Id, Pending);
                var p = ProductFor(tenantId, integ.Id, l.IngramPartNumber, l.IngramPartNumber);
                var mapped = p != null && p.IdHalo > 0;
                (l.ProductIdHalo, l.NameHalo, l.DescriptionHalo, l.SkuHalo) = mapped ? (p!.IdHalo, p.NameHalo!, p.DescriptionHalo!, p.SkuHalo!) : (0, null!, null!, null!);
                l.ExcludeLine = !mapped || p!.ExcludedProduct;
                if (ChargesFor(tenantId, integ.Id, "IngramMicro", o.SourceCompanyName, l.IngramPartNumber).FirstOrDefault(a => a.TypeAssignment == "ExcludeLine") is { } a)
                    (l.ExcludeLine, l.AssignmentChargesId) = (true, a.Id);
            }
            OrdersIngramMicro.Add(o);
        }
        return OrdersResponse(OrdersIngramMicro.Where(o => o.TenantId == tenantId && o.IntegrationId == integ.Id && o.MonthProcess == period));
    }

    public OrdersIngramMicroResponse OrdersResponse(IEnumerable<OrderIngramMicro> orders)
    {
        var list = orders.OrderBy(o => o.OrderDate).ToList();
        return new OrdersIngramMicroResponse
        {
            LinesProcessed = list,
            LinesSumary = list.GroupBy(o => o.SourceCompanyName).Select(g => g.First()).Select(o => new OrderSumary
            {
                SourceCompanyName = o.SourceCompanyName, CompanyId = o.CompanyId, HaloCompanyId = o.HaloCompanyId, HaloCompanyName = o.HaloCompanyName,
                CountCompany = list.Count(x => x.SourceCompanyName == o.SourceCompanyName), WithoutHalo = o.CompanyId == null ? "U" : o.ExcludeCompany ? "X" : "",
                InvoiceIdAssing = (o.CompanyId is { } id ? Companies.FirstOrDefault(c => c.Id == id)?.WorkingInvoice : null)!,
                ExcludeFromInvoice = o.ExcludeCompany,
            }).ToList(),
        };
    }

    /// <summary>
    /// Copies the readable properties of from onto the writable ones of the same name on to
    /// (numbers converted between int and double), except the names listed.
    /// </summary>
    public static T Copy<T>(object from, T to, params string[] except) where T : notnull
    {
        foreach (var sp in from.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var dp = to.GetType().GetProperty(sp.Name);
            if (except.Contains(sp.Name) || dp is not { CanWrite: true } || !sp.CanRead) continue;
            var v = sp.GetValue(from);
            var target = Nullable.GetUnderlyingType(dp.PropertyType) ?? dp.PropertyType;
            if (v == null || dp.PropertyType.IsInstanceOfType(v)) dp.SetValue(to, v);
            else if (v is IConvertible && target.IsPrimitive) dp.SetValue(to, Convert.ChangeType(v, target));
        }
        return to;
    }
}

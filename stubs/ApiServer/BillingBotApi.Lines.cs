// Stand-in for the client's server: the api/... URLs for processed lines (loaded from Pax8 or
// Twilio sample data or from CSV rows, mapped, edited, excluded and included), the lines queued
// for Halo and their packages, Halo invoice backups, assignment charges and Ingram Micro orders.
// Progress goes to the hub while lines load.
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.SignalR;

namespace ApiServer;

public static partial class BillingBotApi
{
    const string HaloInProgress = "In_Progress", HaloSent = "Send_Halo";

    static HaloProcessedLineResponse HaloResponse(List<HaloProcessedLine> lines) => new()
    {
        HaloLines = lines,
        HaloLinesSumary = lines.GroupBy(l => l.Package).Select(g => new HaloLineSumary { Package = g.Key, CountPackage = g.Count() }).ToList(),
        HaloSumary = lines.GroupBy(l => (l.HaloInvoiceId, l.HaloCompanyId, l.HaloCompanyName))
            .Select(g => new HaloSumary { InvoiceId = g.Key.HaloInvoiceId, HaloCompanyId = g.Key.HaloCompanyId, HaloCompanyName = g.Key.HaloCompanyName, CountSumary = g.Count() }).ToList(),
    };

    static IEnumerable<ProcessedLine> PeriodLines(Store s, Guid tenantId, UserData u) =>
        s.ProcessedLines.Where(l => l.TenantId == tenantId && (string.IsNullOrEmpty(u.ProcessPeriod) || l.MonthProcess == u.ProcessPeriod));

    static void RecheckCompany(Store s, ProcessedLine l) =>
        l.ExcludeCompany = l.CompanyId is { } id ? s.Companies.FirstOrDefault(c => c.Id == id) is not { } c || c.ExcludeFromInvoice : l.ExcludeCompany;

    static void MapLines(RouteGroupBuilder api)
    {
        api.MapPost("/ProcessedLines/ListProcessedInvoiceLinesTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                // The CSV layout filters the lines of the CSV integration only (FilterCSV stays set after another integration is picked).
                var csv = u.FilterCSV && i?.CodeIntegration == "csv" && Guid.TryParse(u.IntegrationCSVId, out var cid) ? cid : (Guid?)null;
                return Results.Ok(s.LinesResponse(PeriodLines(s, t.Id, u).Where(l => (i == null || l.IntegrationId == i.Id) && (csv == null || l.IntegrationCSVId == csv))));
            }
        });

        api.MapPost("/ProcessedLines/ListIntegrationsCsvInProcessedLines", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var ids = PeriodLines(s, t.Id, u).Select(l => l.IntegrationCSVId).Distinct().ToList();
                return Results.Ok(s.IntegrationsCsv.Where(c => ids.Contains(c.Id)).Select(c => Store.Copy(c, new IntegrationCSVDto())).ToList());
            }
        });

        // Pending lines of one source company (userData.HelpId), to map them to a company.
        api.MapPost("/ProcessedLines/ListProcessedInvoiceLinesXSourceCompanyId", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                return Results.Ok(s.ProcessedLines.Where(l => l.TenantId == t.Id && l.SourceCompanyId == u.HelpId && l.StateLine == Store.Pending && (i == null || l.IntegrationId == i.Id)).ToList());
            }
        });

        api.MapPost("/ProcessedLines/GetProcessedLines/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock) return s.ProcessedLines.FirstOrDefault(l => l.Id == id) is { } l ? Results.Ok(l) : Fail(404, "Processed line not found");
        });

        // The processed lines behind one line queued for Halo.
        api.MapPost("/ProcessedLines/LoadProcessedLinesByHalo/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock) return s.ProcessedLines.Where(l => l.HaloProcessedLineId == id).ToList();
        });

        api.MapPost("/ProcessedLines/UpdateProcessedInvoiceLinesTenant", async (UserData u, Store s, SampleData sd, IHubContext<BillingBotHub> hub) =>
        {
            if (string.IsNullOrEmpty(u.ProcessPeriod)) return Fail(400, "No period selected");
            Integration? i;
            lock (s.Lock) i = s.TenantOf(u) is { } t ? s.SyncIntegrationOf(t.Id, u) : null;
            if (i == null) return Fail(404, "Integration not found");
            await hub.Progress($"Loading {i.NameIntegration ?? i.CodeIntegration} lines for {u.ProcessPeriod}...");
            List<ProcessedLine> fresh;
            lock (sd.Lock)
                fresh = i.CodeIntegration switch
                {
                    "pax8" => sd.Pax8Lines(u.ProcessPeriod, i.TenantId, i.Id),
                    "twilio" => sd.TwilioLines(u.ProcessPeriod, i.TenantId, i.Id),
                    _ => null!,
                };
            if (fresh == null) return Fail(400, $"Lines of '{i.CodeIntegration}' are not loaded from an outside service");
            await hub.Progress($"Mapping {fresh.Count} lines...");
            ProcessedLineResponse reply;
            lock (s.Lock) reply = s.SaveLines(i.TenantId, i, u.ProcessPeriod, fresh);
            await hub.Progress($"{reply.LinesProcessed.Count} lines loaded");
            return Results.Ok(reply);
        });

        // Lines read by the client from a CSV file of one CSV integration (the lines' IntegrationCSVId).
        api.MapPost("/ProcessedLines/UpdateProcessedLinesFromCSVByTenant", async (ProcessedLineRequest r, Store s, IHubContext<BillingBotHub> hub) =>
        {
            var u = r.userData ?? new UserData();
            var first = r.LinesProcessed?.FirstOrDefault();
            var period = string.IsNullOrEmpty(u.ProcessPeriod) ? first?.MonthProcess : u.ProcessPeriod;
            if (string.IsNullOrEmpty(period)) return Fail(400, "No period selected");
            if (r.LinesProcessed is not { Count: > 0 } || r.LinesProcessed.Any(l => string.IsNullOrEmpty(l.SourceCompanyId) && string.IsNullOrEmpty(l.SourceProductId)))
                return Fail(400, "No CSV lines with a company or product: the file lacks the mapped columns");
            var csvId = Guid.TryParse(u.IntegrationCSVId, out var id) ? id : first?.IntegrationCSVId ?? Guid.Empty;
            if (csvId == Guid.Empty) return Fail(400, "No CSV integration selected");
            await hub.Progress($"Loading {r.LinesProcessed?.Count ?? 0} CSV lines...");
            ProcessedLineResponse reply;
            lock (s.Lock)
            {
                var t = s.TenantOf(u) ?? s.Tenants.FirstOrDefault(x => x.Id == first?.TenantId);
                if (t == null) return NoTenant;
                var csv = s.IntegrationsCsv.FirstOrDefault(c => c.Id == csvId && c.TenantId == t.Id);
                if (csv == null) return Fail(404, "CSV integration not found");
                var i = s.IntegrationOf(t.Id, u) ?? s.Integrations.FirstOrDefault(x => x.TenantId == t.Id && x.CodeIntegration == "csv");
                var lines = (r.LinesProcessed ?? new()).Select(l => { l.IntegrationName = csv.NameIntegration; if (l.InvoiceDate == default) l.InvoiceDate = DateTime.UtcNow.Date; return l; }).ToList();
                reply = s.SaveLines(t.Id, i, period, lines, csvId);
            }
            await hub.Progress($"{reply.LinesProcessed.Count} lines loaded");
            return Results.Ok(reply);
        });

        api.MapPost("/ProcessedLines/UpdatePartialProcessedLines", (ProcessedLineRequest r, Store s) =>
        {
            lock (s.Lock)
            {
                var found = 0;
                foreach (var l in r.LinesProcessed ?? new())
                    if (s.ProcessedLines.FirstOrDefault(x => x.Id == l.Id) is { } old)
                    {
                        Store.Copy(l, old, nameof(l.Id), nameof(l.TenantId));
                        RecheckCompany(s, old);
                        found++;
                    }
                return found == 0 && r.LinesProcessed?.Count > 0 ? Fail(404, "Processed lines not found") : Results.Ok();
            }
        });

        api.MapPost("/ProcessedLines/UpdateEditInvoiceLine", (ProcessedLineDto d, Store s) =>
        {
            lock (s.Lock)
            {
                var l = s.ProcessedLines.FirstOrDefault(x => x.Id == d.Id);
                if (l == null) return Fail(404, "Processed line not found");
                var state = l.StateLine;
                Store.Copy(d, l, nameof(d.Id), nameof(d.TenantId));
                l.StateLine = d.StateLine ?? state;
                if (d.ItemTaxCodeNum != 0) l.ItemTaxCode = d.ItemTaxCodeNum.ToString(); // the tax code chosen in the edit dialog
                RecheckCompany(s, l);
                return Results.Ok(l);
            }
        });

        api.MapPost("/ProcessedLines/UpdateExcludeIncludeInvoiceLine", (ProcessedLineDto d, Store s) =>
        {
            lock (s.Lock)
            {
                var l = s.ProcessedLines.FirstOrDefault(x => x.Id == d.Id);
                if (l == null) return Fail(404, "Processed line not found");
                (l.ExcludeLine, l.ResultLine) = (d.ExcludeLine, d.ExcludeLine ? "Excluded" : "Including");
                return Results.Ok();
            }
        });

        api.MapPost("/HaloProcessedLines/ListHaloProcessedLinesTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = Guid.TryParse(u.IntegrationId, out var iid) ? iid : (Guid?)null;
                var state = u.StateProcessed is HaloInProgress or HaloSent ? u.StateProcessed : null;
                var packages = u.Packages is { Count: > 0 } p ? p : null;
                return Results.Ok(HaloResponse(s.HaloProcessedLines.Where(l => l.TenantId == t.Id && (i == null || l.IntegrationId == i)
                    && (state == null || l.StateLine == state) && (packages != null ? packages.Contains(l.Package) : string.IsNullOrEmpty(u.ProcessPeriod) || l.MonthProcess == u.ProcessPeriod)).ToList()));
            }
        });

        api.MapPost("/HaloProcessedLines/NumberOfHaloProcessedLinesTenant", (UserData u, Store s) =>
        {
            lock (s.Lock) return s.TenantOf(u) is { } t ? Results.Ok(s.HaloProcessedLines.Count(l => l.TenantId == t.Id && l.StateLine == HaloSent)) : NoTenant;
        });

        // Drops a package (userData.Package; with userData.HelpId only that Halo invoice's lines)
        // and puts the lines behind it back to pending.
        api.MapPost("/HaloProcessedLines/DeleteHaloProcessedLinesTenant", (UserData u, Store s) =>
        {
            if (string.IsNullOrEmpty(u.Package)) return Fail(400, "No package given");
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var invoice = int.TryParse(u.HelpId, out var n) ? n : (int?)null;
                var gone = s.HaloProcessedLines.Where(l => l.TenantId == t.Id && l.Package == u.Package && (invoice == null || l.HaloInvoiceId == invoice)).Select(l => l.Id).ToHashSet();
                if (gone.Count == 0) return Fail(404, $"No lines in package {u.Package}");
                s.HaloProcessedLines.RemoveAll(l => gone.Contains(l.Id));
                foreach (var l in s.ProcessedLines.Where(l => l.HaloProcessedLineId is { } h && gone.Contains(h)))
                    (l.StateLine, l.HaloProcessedLineId, l.HaloInvoiceId, l.Package, l.LinePackage) = (Store.Pending, null, 0, null!, 0);
                foreach (var l in s.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro).Where(l => l.HaloProcessedLineId is { } h && gone.Contains(h)))
                    (l.StateLine, l.HaloProcessedLineId, l.HaloInvoiceId, l.Package) = (Store.Pending, null, 0, null!);
                return Results.Ok();
            }
        });

        // Queues the selected pending lines (processed lines, or Ingram Micro order lines) for
        // Halo as one package, one Halo line per line, on the company's working invoice (0: new).
        api.MapPost("/HaloProcessedLines/PostHaloInvoiceAsync", (HaloPostInvoiceRequest r, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(r.userData);
                if (t == null) return NoTenant;
                var package = $"{r.userData?.ProcessPeriod ?? DateTime.UtcNow.ToString("yyyy-MM")}-{DateTime.UtcNow:ddHHmmssfff}";
                var made = new List<(HaloProcessedLine Halo, Action Queue)>();
                int Invoice(Guid? companyId) => int.TryParse(s.Companies.FirstOrDefault(c => c.Id == companyId)?.WorkingInvoice, out var n) ? n : 0;
                foreach (var sent in r.ProcessedLines ?? new())
                {
                    var l = s.ProcessedLines.FirstOrDefault(x => x.Id == sent.Id && x.TenantId == t.Id);
                    if (l == null) return Fail(404, $"Processed line {sent.Id} not found");
                    if (l.StateLine != Store.Pending) return Fail(409, $"A line of {l.SourceCompanyName} ({l.SourceProductName}) is already {l.StateLine}");
                    if (l.CompanyId == null) return Fail(400, $"{l.SourceCompanyName} has no Halo company assigned");
                    if (l.ExcludeLine || l.ExcludeCompany || l.ProductIdHalo == 0) continue;
                    var h = Store.Copy(l, new HaloProcessedLine(), nameof(l.Id), nameof(l.StateLine));
                    (h.Id, h.SourceLineId, h.SourceInvoiceIdNumber, h.HaloInvoiceId) = (Guid.NewGuid(), l.Id, l.Pax8InvoiceId, Invoice(l.CompanyId));
                    made.Add((h, () => (l.StateLine, l.HaloProcessedLineId, l.Package, l.LinePackage, l.HaloInvoiceId) = (Store.InQueue, h.Id, package, h.LinePackage, h.HaloInvoiceId)));
                }
                foreach (var sent in r.OrderLinesIngramMicro ?? new())
                {
                    var o = s.OrdersIngramMicro.FirstOrDefault(x => x.TenantId == t.Id && x.OrderLinesIngramMicro.Any(l => l.Id == sent.Id));
                    var l = o?.OrderLinesIngramMicro.First(x => x.Id == sent.Id);
                    if (o == null || l == null) return Fail(404, $"Order line {sent.Id} not found");
                    if (l.StateLine != Store.Pending) return Fail(409, $"Line {l.IngramPartNumber} of order {o.OrderNumber} is already {l.StateLine}");
                    if (o.CompanyId == null) return Fail(400, $"{o.SourceCompanyName} has no Halo company assigned");
                    if (l.ExcludeLine) continue;
                    var h = new HaloProcessedLine
                    {
                        Id = Guid.NewGuid(), TenantId = t.Id, IntegrationId = o.IntegrationId, CompanyId = o.CompanyId.Value, MonthProcess = o.MonthProcess,
                        SourceLineId = l.Id, HaloCompanyId = o.HaloCompanyId, HaloCompanyName = o.HaloCompanyName, SourceInvoiceIdNumber = o.OrderNumber,
                        InvoiceDate = DateTime.TryParse(o.OrderDate, out var d) ? d : DateTime.UtcNow, ProductIdHalo = l.ProductIdHalo, NameHalo = l.NameHalo,
                        SkuHalo = l.SkuHalo, HaloInvoiceId = Invoice(o.CompanyId), QtyOrder = l.QuantityOrdered, UnitPrice = l.UnitPrice, UnitCost = l.UnitPrice,
                        NetAmount = l.TotalPrice, TotalPrice = l.TotalPrice, SourceProductId = l.IngramPartNumber, SourceProductName = l.PartDescription,
                    };
                    made.Add((h, () => (l.StateLine, l.HaloProcessedLineId, l.Package, l.HaloInvoiceId) = (Store.InQueue, h.Id, package, h.HaloInvoiceId)));
                }
                if (made.Count == 0) return Fail(400, "None of the selected lines can be invoiced (excluded, or no Halo product mapped)");
                var n = 0;
                foreach (var (h, queue) in made)
                {
                    (h.Package, h.LinePackage, h.StateLine) = (package, ++n, HaloInProgress);
                    queue();
                    s.HaloProcessedLines.Add(h);
                }
                return Results.Ok(HaloResponse(made.Select(m => m.Halo).ToList()));
            }
        });

        // Copies of a Halo invoice kept before the program changed it (userData.HelpId: invoice id).
        api.MapPost("/HaloInvoiceBackups/ListHaloInvoiceBackupsByInvoiceId", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var invoice = int.TryParse(u.HelpId, out var n) ? n : (int?)null;
                return Results.Ok(s.HaloInvoiceBackups.Where(b => b.TenantId == t.Id && (invoice == null || b.id == invoice)).OrderByDescending(b => b.invoice_date).ToList());
            }
        });

        api.MapPost("/AssignmentCharges/GetListAssignmentCharges", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var list = s.AssignmentCharges.Where(a => a.TenantId == t.Id).Select(a => SampleData.Copy<AssignmentCharge>(a)).ToList();
                list.ForEach(a => a.CompanyName = s.Companies.FirstOrDefault(c => c.Id == a.CompanyId)?.HaloCompanyName);
                return Results.Ok(list);
            }
        });

        api.MapPost("/AssignmentCharges/GetAssignmentCharge/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock) return s.AssignmentCharges.FirstOrDefault(a => a.Id == id) is { } a ? Results.Ok(a) : Fail(404, "Assignment charge not found");
        });

        void Keep(Store s, AssignmentCharge a, Guid tenantId)
        {
            (a.Id, a.TenantId, a.Tenant) = (a.Id == Guid.Empty ? Guid.NewGuid() : a.Id, tenantId, null);
            s.AssignmentCharges.RemoveAll(x => x.Id == a.Id);
            s.AssignmentCharges.Add(a);
        }

        api.MapPost("/AssignmentCharges/CreateAssignmentChargesTenant", (AssignmentchargesRequest r, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(r.userData);
                if (t == null) return NoTenant;
                foreach (var a in r.AssignmentCharges ?? new()) Keep(s, a, t.Id);
                return Results.Ok();
            }
        });

        api.MapPost("/AssignmentCharges/CreateAssignmentCharge", (AssignmentCharge a, Store s) =>
        {
            lock (s.Lock)
            {
                if (s.Tenants.All(t => t.Id != a.TenantId)) return NoTenant;
                Keep(s, a, a.TenantId);
                return Results.Ok();
            }
        });

        // By id, else by the fields that identify it; nothing left to remove is no error (an include sends a fresh id).
        api.MapPost("/AssignmentCharges/DeleteAssignmentCharge", (AssignmentCharge a, Store s) =>
        {
            lock (s.Lock)
            {
                // By its Id, else (as ready to invoice sends it when a line or company is included again) by what it is for.
                var gone = s.AssignmentCharges.Where(x => x.Id == a.Id).ToList();
                if (gone.Count == 0) gone = s.AssignmentCharges.Where(x => x.TenantId == a.TenantId && x.TypeAssignment == a.TypeAssignment && x.Integration == a.Integration
                    && x.SourceCompanyId == a.SourceCompanyId && x.SourceProductId == a.SourceProductId).ToList();
                var ids = gone.Select(x => (Guid?)x.Id).ToHashSet();
                s.AssignmentCharges.RemoveAll(gone.Contains);
                foreach (var l in s.ProcessedLines.Where(l => ids.Contains(l.AssignmentChargesId))) l.AssignmentChargesId = null;
                foreach (var l in s.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro).Where(l => ids.Contains(l.AssignmentChargesId))) l.AssignmentChargesId = null;
                return Results.Ok();
            }
        });
    }

    static void MapIngramMicro(RouteGroupBuilder api)
    {
        api.MapPost("/OrdersIngramMicro/ListOrdersIngramMicroTenant", (UserData u, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TenantOf(u);
                if (t == null) return NoTenant;
                var i = s.IntegrationOf(t.Id, u);
                return Results.Ok(s.OrdersResponse(s.OrdersIngramMicro.Where(o => o.TenantId == t.Id && (i == null || o.IntegrationId == i.Id)
                    && (string.IsNullOrEmpty(u.ProcessPeriod) || o.MonthProcess == u.ProcessPeriod))));
            }
        });

        api.MapPost("/OrdersIngramMicro/UpdateOrdersIngramMicroLinesTenant", async (UserData u, Store s, SampleData sd, IHubContext<BillingBotHub> hub) =>
        {
            if (string.IsNullOrEmpty(u.ProcessPeriod)) return Fail(400, "No period selected");
            Integration? i;
            lock (s.Lock) i = s.TenantOf(u) is { } t ? s.Integrations.FirstOrDefault(x => x.TenantId == t.Id && x.CodeIntegration == "ingram") : null;
            if (i == null) return Fail(404, "Ingram Micro integration not found");
            await hub.Progress($"Loading Ingram Micro orders for {u.ProcessPeriod}...");
            List<OrderIngramMicro> fresh;
            lock (sd.Lock) fresh = sd.IngramOrders(u.ProcessPeriod, i.TenantId, i.Id);
            OrdersIngramMicroResponse reply;
            lock (s.Lock) reply = s.SaveOrders(i.TenantId, i, u.ProcessPeriod, fresh);
            await hub.Progress($"{reply.LinesProcessed.Count} orders loaded");
            return Results.Ok(reply);
        });

        api.MapPost("/OrdersIngramMicro/UpdatePartialOrdersIngramMicroLines", (OrderIngramMicroRequest r, Store s) =>
        {
            lock (s.Lock)
            {
                foreach (var o in r.LinesProcessed ?? new())
                {
                    var old = s.OrdersIngramMicro.FirstOrDefault(x => x.Id == o.Id);
                    if (old == null) return Fail(404, $"Order {o.OrderNumber} not found");
                    Store.Copy(o, old, nameof(o.Id), nameof(o.TenantId), nameof(o.IntegrationId), nameof(o.OrderLinesIngramMicro));
                    if (old.CompanyId != null) old.ExcludeCompany = s.Companies.FirstOrDefault(c => c.Id == old.CompanyId)?.ExcludeFromInvoice != false;
                    foreach (var l in o.OrderLinesIngramMicro ?? new())
                        if (old.OrderLinesIngramMicro.FirstOrDefault(x => x.Id == l.Id) is { } ol)
                            Store.Copy(l, ol, nameof(l.Id), nameof(l.OrderIngramMicroId), nameof(l.TenantId), nameof(l.IntegrationId));
                }
                return Results.Ok();
            }
        });

        api.MapPost("/OrdersIngramMicro/GetOrderLineIngramMicro/{id:guid}", (Guid id, UserData u, Store s) =>
        {
            lock (s.Lock)
                return s.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro).FirstOrDefault(l => l.Id == id) is { } l ? Results.Ok(l) : Fail(404, "Order line not found");
        });

        api.MapPost("/OrdersIngramMicro/UpdateEditLineOrder", (OrderLineIngramMicroDto d, Store s) =>
        {
            lock (s.Lock)
            {
                var l = s.OrdersIngramMicro.SelectMany(o => o.OrderLinesIngramMicro).FirstOrDefault(x => x.Id == d.Id);
                if (l == null) return Fail(404, "Order line not found");
                Store.Copy(d, l, nameof(d.Id), nameof(d.OrderIngramMicroId), nameof(d.TenantId));
                return Results.Ok(l);
            }
        });
    }
}

/*
 * Carries everything one invoice-posting request needs in a single object: processed lines, the
 * OrdersIngramMicro and OrderLinesIngramMicro lists, HaloProcessedLine entries, backups and user
 * data.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Services;
using static BillingBotWasm.Shared.Entities.ProcessedLine;

namespace BillingBotWasm.Shared.Entities.Halo.PostInvoice;

public class HaloPostInvoiceRequest
{
    public List<ProcessedLine> ProcessedLines { get; set; }
    public List<OrderIngramMicro> OrdersIngramMicro { get; set; }
    public List<OrderLineIngramMicro> OrderLinesIngramMicro { get; set; }
    public List<HaloProcessedLine> haloProcessedLines { get; set; }
    public HaloInvoiceBackups haloInvoiceBackups { get; set; }
    public UserData userData { get; set; }
}

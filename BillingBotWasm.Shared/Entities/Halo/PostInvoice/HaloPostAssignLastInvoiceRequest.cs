/*
 * Bundles line summaries, order summaries and the user's data into a single request object.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Services;
using static BillingBotWasm.Shared.Entities.ProcessedLine;

namespace BillingBotWasm.Shared.Entities.Halo.PostInvoice;

public class HaloPostAssignLastInvoiceRequest
{
    public List<LineSumary> LinesSumary { get; set; }
    public List<OrderSumary> OrdersSumary { get; set; }
    public UserData userData { get; set; }
}

/*
 * Pairs a text label with a numeric count; the label starts empty.
 */
namespace BillingBotWasm.Shared.Models.Dashboard;

public class ChartDataModel
{
    public double Count { get; set; }
    public string Value { get; set; } = string.Empty;
}

/*
 * Pairs a text label with an optional summed amount; the label starts empty.
 */
namespace BillingBotWasm.Shared.Models.Dashboard;

public class SKUChartDataModel
{
    public double? Sum { get; set; }
    public string Value { get; set; } = string.Empty;
}

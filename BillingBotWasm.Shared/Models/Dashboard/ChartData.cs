/*
 * Holds one chart point: a text label and two optional values.
 */
namespace BillingBotWasm.Shared.Models.Dashboard;

public class ChartData
{
    public string? X { get; set; }
    public double? Y { get; set; }
    public double? Y2 { get; set; }
}

/*
 * Holds an id and name pair for one default expense code choice.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class DataDefaultExpenseCode
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}

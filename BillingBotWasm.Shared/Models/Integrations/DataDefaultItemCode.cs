/*
 * Holds an id and name pair for one default item code choice.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class DataDefaultItemCode
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}

/*
 * Holds an id and name pair for one default tax code choice.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class DataDefaultTaxCode
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}

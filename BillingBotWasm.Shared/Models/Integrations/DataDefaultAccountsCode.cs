/*
 * Holds an id and name pair for one default accounts code choice.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class DataDefaultAccountsCode
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}

/*
 * Carries a list of email addresses that starts empty rather than null.
 */
namespace BillingBotWasm.Shared;

public record AdminInfo
{
    public List<string> Emails { get; init; } = new List<string>();
}

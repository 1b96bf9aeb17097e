/*
 * Pairs one page of subscriptions with its paging counts; either may be null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8SubscriptionResponse
{
    public List<Pax8Subscription>? Content { get; set; }

    public Pax8SubscriptionPage? Page { get; set; }
}

/*
 * Wraps one page of client records with its paging counts; either part may be null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8ClientResponse
{
    public List<Pax8ClientRecord>? Content { get; set; }
 
    public Pax8ClientPage? Page { get; set; }
}

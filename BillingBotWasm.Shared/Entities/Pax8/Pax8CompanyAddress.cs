/*
 * The postal address of a client company as five optional strings; nothing here validates or
 * formats them.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8CompanyAddress
{
    public string? Street { get; set; }
 
    public string? City { get; set; }
 
    public string? PostalCode { get; set; }
 
    public string? Country { get; set; }
 
    public string? StateOrProvince { get; set; }
}

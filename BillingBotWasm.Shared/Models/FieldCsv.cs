/*
 * Holds one name and value pair; both stay null until assigned.
 */
namespace BillingBotWasm.Shared.Models;

public class FieldCsv
{
    public FieldCsv()
    {

    }

    public string? NameField { get; set; }
    public string? ValueField { get; set; }
}

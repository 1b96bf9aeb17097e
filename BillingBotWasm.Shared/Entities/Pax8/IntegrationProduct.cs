/*
 * A flat product view of six strings; unlike Pax8Product, VendorSku is typed as a string here.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class IntegrationProduct
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string VendorName { get; set; }

    public string ShortDescription { get; set; }

    public string Sku { get; set; }

    public string VendorSku { get; set; }
}

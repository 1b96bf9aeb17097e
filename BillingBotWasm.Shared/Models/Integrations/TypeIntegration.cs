/*
 * Lists the integration types the app knows about. Each type has a lowercase string id, a display
 * name, an icon path relative to the site root, and an availability flag.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class TypeIntegration
{
    public string? IdIntegration { get; set; }
    public string? NameIntegration { get; set; }
    public string? IconIntegration { get; set; }
    public bool IntegrationAvailable { get; set; }

    /// <summary>
    /// Builds a new list of eight entries on each call, so callers may filter or change it without
    /// affecting later calls. The order is fixed as written: the first five entries are marked
    /// available and the last three are not. Lookups by IdIntegration must match the lowercase ids
    /// exactly.
    /// </summary>
    public static List<TypeIntegration> LoadTypeIntegration()
    {
        return new List<TypeIntegration>()
            {
                new TypeIntegration(){ IdIntegration = "halo",NameIntegration = "HaloPSA",IconIntegration= "/images/VendorLogos/halopsa.png",IntegrationAvailable= true},
                new TypeIntegration(){ IdIntegration = "pax8",NameIntegration = "Pax8",IconIntegration= "/images/VendorLogos/pax8.png",IntegrationAvailable =true},
                new TypeIntegration(){ IdIntegration = "twilio",NameIntegration = "Twilio",IconIntegration= "/images/VendorLogos/twilio.png",IntegrationAvailable =true},
                 new TypeIntegration(){ IdIntegration = "ingram",NameIntegration = "Ingram Micro (Hardware)",IconIntegration= "/images/VendorLogos/ingrammicro.png",IntegrationAvailable =true},
                 new TypeIntegration(){ IdIntegration = "csv",NameIntegration = "Imports CSV",IconIntegration= "/robot-logo.png",IntegrationAvailable =true},
                 new TypeIntegration(){ IdIntegration = "egnyte",NameIntegration = "Egnyte",IconIntegration= "/images/VendorLogos/egnyte_logo.png",IntegrationAvailable =false},
                 new TypeIntegration(){ IdIntegration = "datto",NameIntegration = "Datto Commerce",IconIntegration= "/images/VendorLogos/datto-commerce-logo-white.png",IntegrationAvailable =false},
                 new TypeIntegration(){ IdIntegration = "d&h",NameIntegration = "D&H (Hardware)",IconIntegration= "/images/VendorLogos/DH-80px_2019.png",IntegrationAvailable =false},
            };
    }
}

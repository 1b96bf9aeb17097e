/*
 * Holds what the UI needs for one integration card: name, logo path, toggle state, client
 * credentials, URL, and a ShowSettings flag that starts false.
 */
namespace BillingBotWasm.Shared.Models.Integrations;

public class IntegrationFront
{
    public string? Name { get; set; }
    public string? LogoPath { get; set; }
    public bool ToggleStatus { get; set; }
    public string? ClientId { get; set; }
    public string? ClientSecret { get; set; }
    public bool ShowSettings { get; set; } = false;
    public string? URL { get; set; } 
}

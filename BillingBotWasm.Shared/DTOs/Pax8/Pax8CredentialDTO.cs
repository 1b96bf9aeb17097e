namespace BillingBotWasm.Shared.DTOs.Pax8
{
    /// <summary>
    /// Pax8 keys sent to update the tenant's integration.
    /// </summary>
    public class Pax8CredentialDTO
    {
    }
}

/*
 * Groups a tenant's Id with its Pax8 and Halo client credentials, current tokens, Halo base URL
 * and primary user email, all declared as plain non-nullable strings.
 */
namespace BillingBotWasm.Shared.DTOs.Tenant
{
    public class TenantToken
    {
        public Guid Id { get; set; }
        public string Client_Id_Pax8 { get; set; }
        public string Client_Secret_Pax8 { get; set; }
        public string ClientId_Halo { get; set; }
        public string ClientSecret_Halo { get; set; }
        public string BaseUrl_Halo { get; set; }
        public string TokenPax8 { get; set; }
        public string TokenHalo { get; set; }
        public string PrimaryUserEmail { get; set; }
    }
}

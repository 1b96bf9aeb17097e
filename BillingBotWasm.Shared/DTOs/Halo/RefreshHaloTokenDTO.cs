/*
 * Lower-case property names carrying a client id, a refresh token and a base URL for a Halo token
 * refresh.
 */
namespace BillingBotWasm.Shared.DTOs.Halo
{
    public class RefreshHaloTokenDTO
    {

        public string client_id { get; set; }
        
        public string refresh_token { get; set; }
        
        public string baseUrl { get; set; }
    }
}

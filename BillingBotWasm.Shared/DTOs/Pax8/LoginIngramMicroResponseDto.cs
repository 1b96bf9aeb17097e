/*
 * Holds the nullable access_token returned by an Ingram Micro login.
 */
namespace BillingBotWasm.Shared.DTOs.Pax8
{
    public class LoginIngramMicroResponseDto
    {
        public string? access_token { get; set; }
    }
}

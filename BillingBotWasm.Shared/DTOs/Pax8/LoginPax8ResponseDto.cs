namespace BillingBotWasm.Shared.DTOs.Pax8
{
    /// <summary>
    /// Pax8's sign-in reply as the pages hold it.
    /// </summary>
    public class LoginPax8ResponseDto
    {
    }
}

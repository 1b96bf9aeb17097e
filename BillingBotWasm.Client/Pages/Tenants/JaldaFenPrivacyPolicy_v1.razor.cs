namespace BillingBotWasm.Client.Pages.Tenants
{
    public partial class JaldaFenPrivacyPolicy_v1
    {
    }
}

/*
 * Integration codes as string constants; SelectIntegration is prompt text rather than a lower-case
 * code like the others.
 */
namespace BillingBotWasm.Shared.Enums
{
    public static class IntegrationProcess
    {
        public const string SelectIntegration = "Select Integration";
        public const string Pax8 = "pax8";
        public const string Twilio = "twilio";
    }
}

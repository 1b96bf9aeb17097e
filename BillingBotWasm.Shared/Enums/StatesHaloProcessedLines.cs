/*
 * State strings for Halo processed lines; All_Records contains a space while the other two use
 * underscores.
 */
namespace BillingBotWasm.Shared.Enums
{
    public static class StatesHaloProcessedLines
    {
        public const string In_Progress = "In_Progress";
        public const string Send_Halo = "Send_Halo";
        public const string All_Records = "All Records";
    }
}

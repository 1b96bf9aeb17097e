/*
 * State strings for Ingram Micro order lines, with the same values as StatesProcessedLines.
 */
using System.Collections.Generic;

namespace BillingBotWasm.Shared.Enums
{
    public static class StatesOrderIngramLines
    {
        /// <summary>
        /// The constant names differ from their values; for example, In_Progress holds Pending.
        /// </summary>
        public const string In_Progress = "Pending";
        public const string ProcessedHalo = "In Queue";

        public const string Send_Halo = "Invoiced";
        public const string Not_Send_Halo = "Not Invoiced";

        public const string All_Records = "All Records";
    }
}

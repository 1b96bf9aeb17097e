/*
 * State strings for processed lines; const values are compiled into callers, so changing one
 * requires rebuilding every user.
 */
using System.Collections.Generic;

namespace BillingBotWasm.Shared.Enums
{
    public static class StatesProcessedLines
    {
        /// <summary>
        /// In_Progress holds Pending and Send_Halo holds Invoiced, so compare against the constant,
        /// never against its name.
        /// </summary>
        public const string In_Progress = "Pending";
        public const string ProcessedHalo = "In Queue";

        public const string Send_Halo = "Invoiced";
        public const string Not_Send_Halo = "Not Invoiced";

        public const string All_Records = "All Records";
    }
}

/*
 * String values for what was done with a processed line: excluded, collapsed or included.
 */
namespace BillingBotWasm.Shared.Enums
{
    public static class ResultProcessedLines
    {
        public const string Excluded = "Excluded";        
        public const string Collapse = "Collapse";
        public const string Including = "Including";

    }
}

namespace BillingBotWasm.Client.Helpers
{
    /// <summary>
    /// Enum con las opciones de los sweet alert 
    /// </summary>
    public enum TypeMessageSweetAlert
    {
        question,
        warning,
        error,
        success,
        /// <summary>
        /// Member names are sent as text to the dialog script, so their spelling must match what it
        /// expects.
        /// </summary>
        infor,
    }
}

namespace BillingBotWasm.Shared.Models
{
    /// <summary>
    /// Continene los campos de los datos de titulo para el encabezado de la pagina 
    /// </summary>
    public class FieldTitle
    {

        /// <summary>
        /// Parameterless constructor; Title stays null until assigned.
        /// </summary>
        public FieldTitle()
        {

        }

        public string? Title { get; set; }

    }
}

namespace BillingBotWasm.Shared.Models.Dashboard;

/// <summary>
/// Dashboard card holding this month's value and its change from the month before.
/// </summary>
public class CardOfDifferencesModel
{
    /// <summary>
    /// valor actual (de este mes)
    /// </summary>
    public double Value { get; set; }

    /// <summary>
    /// porcentaje de diferencia en respecto al mes anterior
    /// </summary>
    public double? Difference { get; set; }

    /// <summary>
    /// Direction is stored here, apart from Difference.
    /// </summary>
    public bool Positive { get; set; }

    public string? Name { get; set; }
}

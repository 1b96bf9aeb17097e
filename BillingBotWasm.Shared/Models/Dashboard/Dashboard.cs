/*
 * Gathers the dashboard's four summary cards, a trend series, a per-company profit breakdown and a
 * per-SKU profit list.
 */
namespace BillingBotWasm.Shared.Models.Dashboard;

public class Dashboard
{
    /// <summary>
    /// Creates every card and list up front, so consumers can read them or append to them without
    /// null checks; Load starts false.
    /// </summary>
    public Dashboard()
    {
        modelAverageInvoiceAmount = new CardOfDifferencesModel();
        modelMonthlyProfit = new CardOfDifferencesModel();
        modelMostProfitableClientOfTheMonth = new CardOfDifferencesModel();
        modelReadToInvoice = new CardOfDifferencesModel();
        MTMTrend = new List<ChartData>();
        profitBreakdownByCompanies = new List<ChartDataModel>();
        profitPerSKU = new List<SKUChartDataModel>();
        Load = false;
    }
    public CardOfDifferencesModel modelAverageInvoiceAmount { get; set; }
    public CardOfDifferencesModel modelMonthlyProfit { get; set; }
    public CardOfDifferencesModel modelMostProfitableClientOfTheMonth { get; set; }
    public CardOfDifferencesModel modelReadToInvoice { get; set; }
    /// <summary>
    /// Each ChartData entry can carry two series values, Y and Y2, for the same label.
    /// </summary>
    public List<ChartData> MTMTrend { get; set; }
    public List<ChartDataModel> profitBreakdownByCompanies { get; set; }
    public List<SKUChartDataModel> profitPerSKU { get; set; }
    public bool Load { get; set; }
}

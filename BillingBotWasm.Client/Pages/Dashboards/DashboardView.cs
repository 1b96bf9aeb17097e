/*
 * Renders an authorized dashboard page, built directly with RenderTreeBuilder, that shows four
 * difference cards and three Syncfusion charts from a cascaded Dashboard model. On initialization
 * it first resolves the signed-in user. It reads the "sub" claim, fetches the tenant, logs in to
 * Halo to store a token in the cascaded UserData, and adds a Tenant or NewTenant role claim; with
 * no tenant it navigates to /CreateTenant. Only when dashboard.Load is false does it fetch
 * dashboard data through the Pax8 service, showing a spinner meanwhile, and copy the result field
 * by field into the cascaded model.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Models.Dashboard;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Charts;
using System.Security.Claims;

namespace BillingBotWasm.Client.Pages.Dashboards
{
    [Route("/dashboard")]
    [Authorize(Roles = "Employee, Tenant")]
    public class DashboardView : ComponentBase
    {

        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;

        [Inject]
        private IShowMessages showMessage { get; set; } = default!;

        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = default!;

        [Inject]
        private DataProcessingPax8 dataProcessingPax8 { get; set; } = default!;

        [Inject]
        private DataProcessingHalo dataProcessingHalo { get; set; } = default!;

        /// <summary>
        /// The component writes UserId, TokenHalo, Role, TenantId and BaseUrlHalo into this
        /// cascaded object, and LoadDashboard later passes it to the Pax8 service.
        /// </summary>
        [CascadingParameter]
        protected BillingBotWasm.Shared.Services.UserData userData { get; set; }

        /// <summary>
        /// RenderContent reads its fields directly once loading is false. Its Load flag decides
        /// whether OnInitializedAsync fetches the data again.
        /// </summary>
        [CascadingParameter]
        protected BillingBotWasm.Shared.Models.Dashboard.Dashboard dashboard { get; set; }

        [CascadingParameter]
        public Task<AuthenticationState>? AuthenticationState { get; set; }

        /// <summary>
        /// Starts as an empty TenantDTO. LoadUserData sets it to null when the tenant response
        /// message is "NO TENANT", and otherwise to the response entry. A null value drives the
        /// NewTenant branch in LoadUserRole.
        /// </summary>
        public TenantDTO DataTenant = new TenantDTO();

        /// <summary>
        /// Set true only around the dashboard fetch in OnInitializedAsync. While it is true,
        /// RenderContent emits the spinner instead of the cards and charts.
        /// </summary>
        private bool loading {  get; set; }

        /// <summary>
        /// Colors passed to the trend chart, which applies them to its series in order.
        /// </summary>
        public string[] palettes = new string[] { "#E340F5", "#5EE59F", "#F53FA9" };

        /// <summary>
        /// Writes the page title, then wraps all content in an AuthorizeView with the same roles as
        /// the Authorize attribute, so nothing renders for other roles.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Dashboard")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenComponent<AuthorizeView>(4);
            builder.AddComponentParameter(5, "Roles", "Employee, Tenant");
            // The AuthenticationState context is ignored; the fragment only delegates to
            // RenderContent.
            builder.AddAttribute(6, "ChildContent", (RenderFragment<AuthenticationState>)(context => content => RenderContent(content)));
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            // Returning here skips all dashboard markup, so no dashboard field is read while the
            // fetch is still running.
            if (loading)
            {
                builder.AddMarkupContent(0, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>\r\n        ");
                builder.AddMarkupContent(1, "<p>Loading your dashboard, this may take a minute....</p>");
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row dashboard-block mb-4");
            // Each card and chart call gets its own even sequence number and opens a region inside
            // the helper. This lets the helpers restart their own sequence numbers at 0 without
            // clashing with the outer ones.
            RenderCard(builder, 6, "Average Invoice Amount", "ChartUpIcon.png", dashboard.modelAverageInvoiceAmount);
            builder.AddMarkupContent(7, "\r\n                ");
            RenderCard(builder, 8, "Monthly Profit", "ChartPieIcon.png", dashboard.modelMonthlyProfit);
            builder.AddMarkupContent(9, "\r\n                ");
            RenderCard(builder, 10, "Most Profitable Client (Month)", "CircledClientIcon.png", dashboard.modelMostProfitableClientOfTheMonth);
            builder.AddMarkupContent(11, "\r\n                ");
            RenderCard(builder, 12, "Charges to Invoice", "ChartDownIcon.png", dashboard.modelReadToInvoice);
            // The chart row is opened inside the still-open card row. The three CloseElement calls
            // at the end close the chart row, the card row, then the container.
            builder.AddMarkupContent(13, "\r\n                <hr style=\"background: #FFFFFF; margin-bottom: 10px\">\r\n                ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row dashboard-block  dashboard-block--chart");
            RenderChartColumn(builder, 16, RenderTrendChart);
            builder.AddMarkupContent(17, "\r\n                    ");
            // No inner radius is passed, so this chart is a full pie; the SKU chart passes "70%"
            // for a doughnut. Here the tooltip shows the y value as a percentage, while the SKU
            // tooltip's "$$" puts a literal dollar sign before the ${point.y} placeholder.
            RenderChartColumn(builder, 18, chart => RenderAccumulationChart(chart, "Profit Breakdown by Company", dashboard.profitBreakdownByCompanies, "Count", null, "${point.x}: <b>${point.y}%</b>"));
            builder.AddMarkupContent(19, "\r\n                    ");
            RenderChartColumn(builder, 20, chart => RenderAccumulationChart(chart, "Profit per SKU", dashboard.profitPerSKU, "Sum", "70%", "${point.x}: <b>$${point.y}</b>"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Places one CardOfDifferences in a col-3 column, so the four cards fill one 12-column
        /// row. Every card uses the "$" prefix, and the model is handed over through the
        /// latestPaxInvoiceViewModel parameter.
        /// </summary>
        private void RenderCard(RenderTreeBuilder builder, int sequence, string title, string icon, CardOfDifferencesModel model)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "dashboard-block--item");
            builder.OpenComponent<CardOfDifferences>(4);
            builder.AddComponentParameter(5, "Title", title);
            builder.AddComponentParameter(6, "Icon", icon);
            builder.AddComponentParameter(7, "ValuePrefix", "$");
            builder.AddComponentParameter(8, "latestPaxInvoiceViewModel", model);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a chart in a col-4 column, so the three charts share one row. The callback writes
        /// into the same builder inside this region after sequences 0 to 3, which is why both chart
        /// renderers start at 4.
        /// </summary>
        private void RenderChartColumn(RenderTreeBuilder builder, int sequence, Action<RenderTreeBuilder> renderChart)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "dashboard-block--item");
            renderChart(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws dashboard.MTMTrend as two spline series that share the X property but read Y and
        /// Y2. The shared tooltip shows both values for a point together under the "Sales" header.
        /// </summary>
        private void RenderTrendChart(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfChart>(4);
            builder.AddComponentParameter(5, "Title", "MTM Trend");
            builder.AddComponentParameter(6, "Background", "#121212");
            builder.AddComponentParameter(7, "Palettes", palettes);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<ChartTitleStyle>(0);
                chart.AddComponentParameter(1, "FontWeight", "600");
                chart.AddComponentParameter(2, "Size", "16px");
                chart.AddComponentParameter(3, "FontStyle", "regular");
                chart.AddComponentParameter(4, "FontFamily", "Helvetica");
                chart.AddComponentParameter(5, "Color", "white");
                chart.CloseComponent();
                chart.AddMarkupContent(6, "\r\n                                ");
                chart.OpenComponent<ChartTooltipSettings>(7);
                chart.AddComponentParameter(8, "Enable", true);
                chart.AddComponentParameter(9, "Shared", true);
                chart.AddComponentParameter(10, "EnableMarker", false);
                chart.AddComponentParameter(11, "Header", "Sales");
                chart.CloseComponent();
                chart.AddMarkupContent(12, "\r\n                                ");
                chart.OpenComponent<ChartSeriesCollection>(13);
                chart.AddAttribute(14, "ChildContent", (RenderFragment)(series =>
                {
                    // The two series calls sit at sequences 0 and 2 around the markup at 1. Each
                    // call opens its own region, so their identical inner numbers do not collide.
                    RenderTrendSeries(series, 0, "Total billable: ${point.y} $", "Y");
                    series.AddMarkupContent(1, "\r\n                                    ");
                    RenderTrendSeries(series, 2, "Profit: ${point.y} $", "Y2");
                }));
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one spline series with visible markers. XName and YName are property names that
        /// the chart looks up on each MTMTrend item.
        /// </summary>
        private void RenderTrendSeries(RenderTreeBuilder builder, int sequence, string tooltipFormat, string yName)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ChartSeries>(0);
            builder.AddComponentParameter(1, "DataSource", dashboard.MTMTrend);
            builder.AddComponentParameter(2, "TooltipFormat", tooltipFormat);
            builder.AddComponentParameter(3, "XName", "X");
            builder.AddComponentParameter(4, "YName", yName);
            builder.AddComponentParameter(5, "Type", ChartSeriesType.Spline);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(series =>
            {
                series.OpenComponent<ChartMarker>(0);
                series.AddComponentParameter(1, "Visible", true);
                series.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The data source is typed as object. Its items must expose a "Value" property for the x
        /// axis and a property named by yName, here "Count" or "Sum".
        /// </summary>
        private void RenderAccumulationChart(RenderTreeBuilder builder, string title, object dataSource, string yName, string? innerRadius, string tooltipFormat)
        {
            builder.OpenComponent<SfAccumulationChart>(4);
            builder.AddComponentParameter(5, "Title", title);
            builder.AddComponentParameter(6, "Background", "#121212");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<AccumulationChartTitleStyle>(0);
                chart.AddComponentParameter(1, "Color", "#FFFFFF");
                chart.CloseComponent();
                chart.AddMarkupContent(2, "\r\n                                ");
                chart.OpenComponent<AccumulationChartSeriesCollection>(3);
                chart.AddAttribute(4, "ChildContent", (RenderFragment)(series =>
                {
                    series.OpenComponent<AccumulationChartSeries>(0);
                    series.AddComponentParameter(1, "DataSource", dataSource);
                    series.AddComponentParameter(2, "XName", "Value");
                    series.AddComponentParameter(3, "YName", yName);
                    // When innerRadius is null, the parameter is omitted and the library default
                    // applies. Skipping sequence 4 is harmless because sequence numbers only need
                    // to be stable and increasing, not contiguous.
                    if (innerRadius != null)
                    {
                        series.AddComponentParameter(4, "InnerRadius", innerRadius);
                    }
                    series.CloseComponent();
                }));
                chart.CloseComponent();
                chart.AddMarkupContent(5, "\r\n                                ");
                chart.OpenComponent<AccumulationChartTooltipSettings>(6);
                chart.AddComponentParameter(7, "Enable", true);
                chart.AddComponentParameter(8, "Format", tooltipFormat);
                chart.CloseComponent();
                chart.AddMarkupContent(9, "\r\n                                ");
                chart.OpenComponent<AccumulationChartLegendSettings>(10);
                chart.AddComponentParameter(11, "Visible", true);
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// LoadUserRole must finish first, because LoadDashboard sends userData, which it fills
        /// with the user id, tenant id and Halo token. StateHasChanged before the await lets the
        /// spinner render while the fetch runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadUserRole();

            if (!dashboard.Load)
            {
                loading = true;
                StateHasChanged();
                await LoadDashboard();
            }
            loading = false;
        }

        /// <summary>
        /// Fetches the tenant for userData and, when one exists, logs in to Halo. If the Halo login
        /// fails, TokenHalo receives the access_token of a newly constructed LoginHaloResponseDto.
        /// </summary>
        private async Task LoadUserData()
        {
            LoginPax8ResponseDto DataLoginPax8 = new LoginPax8ResponseDto();
            LoginHaloResponseDto DataLoginHalo = new LoginHaloResponseDto();
            var tenantResponse = await dataProcessingBillingBot.GetTenant(userData);
            // A 404 error code means no tenant and is not reported. Other errors show a message,
            // but execution continues either way.
            if (tenantResponse.IsError && tenantResponse.CodigoError != "404")
            {
                await showMessage.ShowMessageError($"ERROR in " + tenantResponse.Message);
            }

            // Only the exact message "NO TENANT" marks the tenant as absent. Any other response,
            // including a reported error, assigns Entry.
            if(tenantResponse.Message == "NO TENANT")
            {
                DataTenant = null;
            }
            else
            {
                DataTenant = tenantResponse.Entry;
            }


            if (DataTenant != null)
            {
                var loginHaloResponse = await dataProcessingHalo.LoginHalo(DataTenant);
                if (loginHaloResponse.IsError)
                {
                    await showMessage.ShowMessageError($"ERROR in " + loginHaloResponse.Message);
                }
                else
                {
                    DataLoginHalo = loginHaloResponse.Entry;
                }

                userData.TokenHalo = DataLoginHalo.access_token;
            }
        }

        /// <summary>
        /// Acts only for authenticated users. It stores the "sub" claim as the user id, loads the
        /// tenant, then chooses the role from whether DataTenant is null.
        /// </summary>
        private async Task LoadUserRole()
        {
            var authState = await AuthenticationState;
            if (authState.User.Identity.IsAuthenticated)
            {
                ClaimsIdentity? identity = authState?.User.Identity as ClaimsIdentity;
                string? userId = identity.FindFirst("sub")?.Value;
                userData.UserId = userId;
                await LoadUserData();

                // Si existe Tenant asignamos el role Tenant sino asignamos newTenant
                if (DataTenant != null)
                {
                    string newRole = "Tenant";
                    // The claim type is the standard role claim URI, so role checks against this
                    // in-memory identity see the added role.
                    identity.AddClaim(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", newRole));
                    userData.Role = newRole;
                    userData.TenantId = DataTenant.Id.ToString();
                    userData.BaseUrlHalo = DataTenant.BaseUrl_Halo;
                    // Re-renders so the page reflects the updated user data before the dashboard
                    // fetch starts.
                    this.StateHasChanged();
                }
                else
                {
                    string newRole = "NewTenant";
                    identity.AddClaim(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", newRole));
                    userData.Role = newRole;
                    // With forceLoad false this is client-side navigation, and with replace false
                    // it adds a history entry.
                    navigationManager.NavigateTo("/CreateTenant",false, false);
                }
            }

        }

        /// <summary>
        /// Copies each field of the response into the existing cascaded dashboard rather than
        /// replacing the reference, so the ancestor's instance receives the data. Load is taken
        /// from the response, so a later initialization skips the fetch only if the service set it.
        /// </summary>
        private async Task LoadDashboard()
        {
            try
            {
                var responseDashboard = await dataProcessingPax8.LoadDashboard(userData);
                if (responseDashboard.IsError)
                {
                    await showMessage.ShowMessageError($"ERROR in " + responseDashboard.Message);
                }
                else
                {
                    dashboard.modelAverageInvoiceAmount = responseDashboard.Entry.modelAverageInvoiceAmount;
                    dashboard.modelMonthlyProfit = responseDashboard.Entry.modelMonthlyProfit;
                    dashboard.modelMostProfitableClientOfTheMonth = responseDashboard.Entry.modelMostProfitableClientOfTheMonth;
                    dashboard.modelReadToInvoice = responseDashboard.Entry.modelReadToInvoice;
                    dashboard.MTMTrend = responseDashboard.Entry.MTMTrend;
                    dashboard.profitBreakdownByCompanies = responseDashboard.Entry.profitBreakdownByCompanies;
                    dashboard.profitPerSKU = responseDashboard.Entry.profitPerSKU;
                    dashboard.Load = responseDashboard.Entry.Load;
                }
          
            }
            catch (Exception ex)
            {

                // The exception goes only to the console, leaving the dashboard fields as they
                // were. The loading flag is still cleared below, so the spinner does not stay up.
                Console.WriteLine(ex);
            }
            loading = false;
        }

    }
}

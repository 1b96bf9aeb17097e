using BillingBotWasm.Client.Pages.Companies;
using BillingBotWasm.Client.Pages.MapProducts;
using BillingBotWasm.Client.Pages.ReadyToInvoices;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    [Authorize(Roles = "Employee, Tenant")]
    public partial class IngramMicroView : ComponentBase
    {
    }
}

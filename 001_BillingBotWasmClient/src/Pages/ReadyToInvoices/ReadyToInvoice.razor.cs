using BillingBotWasm.Client.Pages.Commons;
using BillingBotWasm.Client.Services.Interfaces;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Entities;

using Blazored.LocalStorage;
using BillingBotWasm.Client.Constants;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    [Authorize]
    [Route("/readytoinvoice")]
    public partial class ReadToInvoice : ComponentBase
    {
        /// <summary>
        /// Declared without an initializer, so this stays null until assigned; any use before then
        /// throws a NullReferenceException.
        /// </summary>
        HubConnection hubConnection  ;
        // variable del grid
        private SfGrid<ProcessedLine> GridLines ;
        /// <summary>
        /// Each grid field is typed by the row model it shows, so lines, summaries and telephony
        /// accounts cannot share one grid reference.
        /// </summary>
        private SfGrid<LineSumary> GridSumary ;
        private SfGrid<TwilioAccountDTO> GridTwilio;
        private ToolBar Toolbaritems;
        /// <summary>
        /// Stays null until assigned, like the other component fields here.
        /// </summary>
        private SfToast ToastObj;
        private Syncfusion.Blazor.Grids.TextAlign left;
        private SfTextBox TextBoxObj;
    }
}

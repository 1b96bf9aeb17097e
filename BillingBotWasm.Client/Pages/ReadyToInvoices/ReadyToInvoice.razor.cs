/*
 * Holds the state of a page component marked Authorize, so only an authorized user may open it,
 * keeping a Syncfusion grid of Twilio account records, a toolbar, an alignment value and a text
 * box.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Entities;

using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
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
    public partial class ReadToInvoice : ComponentBase
    {
        /// <summary>
        /// Grid that shows TwilioAccountDTO rows.
        /// </summary>
        private SfGrid<TwilioAccountDTO> GridTwilio;
        private ToolBar Toolbaritems;
        /// <summary>
        /// Never assigned here, so it holds the enum's default value.
        /// </summary>
        private Syncfusion.Blazor.Grids.TextAlign left;
        private SfTextBox TextBoxObj;
    }
}

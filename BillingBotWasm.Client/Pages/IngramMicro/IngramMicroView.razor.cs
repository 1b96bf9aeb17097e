/*
 * Holds the state of the /ingrammicroview page, which only users in the Employee or Tenant role
 * may open: a SignalR hub connection and references to Syncfusion grids, a toolbar, a toast, a
 * combo box and a text box.
 */
using System;
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Shared;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using SelectionSettings = Syncfusion.Blazor.Grids.SelectionSettings;


namespace BillingBotWasm.Client.Pages.IngramMicro;

[Authorize(Roles = "Employee, Tenant")]
[Route("/ingrammicroview")]
public partial class IngramMicroView : ComponentBase
{
    /// <summary>
    /// Starts as null until some code assigns it.
    /// </summary>
    HubConnection hubConnection;

    /// <summary>
    /// Three grids, one for each row type: OrderSumary, OrderIngramMicro and OrderLineIngramMicro.
    /// </summary>
    SfGrid<OrderSumary> GridSumary;
    SfGrid<OrderIngramMicro> GridOrders;
    SfGrid<OrderLineIngramMicro> GridLines;

    ToolBar Toolbaritems;
    SfToast ToastObj;
    TextAlign left = TextAlign.Left;
    /// <summary>
    /// The combo box's value type is Guid and its items are CompaniesIntegration records.
    /// </summary>
    SfComboBox<Guid, CompaniesIntegration> cbCompany;
    SfTextBox TextBoxObj;
}

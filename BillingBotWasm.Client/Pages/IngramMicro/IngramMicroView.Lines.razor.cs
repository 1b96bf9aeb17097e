/*
 * Handles the order-line side of the Ingram Micro page. It narrows the lines grid to the companies
 * chosen in the summary grid, reacts to selection, command and toolbar events on the orders and
 * lines grids, and closes the dialogs the page opens. The summary grid (GridSumary), orders grid
 * (GridOrders) and lines grid (GridLines) share page state such as allGridData, GridLineSumary,
 * orderIngramMicroLine and orderLineIngramMicro. Selection and command handlers fill that state,
 * and later commands and dialog-close methods read it. Changes go through dataProcessingBillingBot
 * or dataProcessingHalo, and each result is written back with SetRowDataAsync, then the selection
 * is cleared and the grid refreshed. Exceptions caught in the try blocks are recorded as a
 * LogError of type "Log_client" and shown through showMessage.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.DTOs.Halo;
using System.Security.Policy;
using BillingBotWasm.Shared.DTOs.BillingBot;
using Syncfusion.Blazor;
using Microsoft.AspNetCore.Components.Forms;
using System.Runtime.InteropServices;
using static System.Runtime.InteropServices.JavaScript.JSType;
using Syncfusion.Blazor.Navigations;
using Newtonsoft.Json.Linq;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using System.Text.Json;
using Syncfusion.Blazor.LinearGauge;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using BillingBotWasm.Shared.Services;
using Syncfusion.Blazor.DropDowns;
using static System.Formats.Asn1.AsnWriter;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    public partial class IngramMicroView 
    {
        /// <summary>
        /// Rebuilds GridData from allGridData, keeping only orders whose SourceCompanyName matches
        /// a summary row. With allSelected true those rows are the ones currently selected in
        /// GridSumary; otherwise every row of GridLineSumary is used.
        /// </summary>
        private async Task RefreshGridLines(bool allSelected = true)
        {
            // The lines grid is hidden and virtualization switched on before its data source is
            // replaced.
            GridLinesVisible = false;
            enableVirtualization = true;

            // The one-millisecond delay yields control so the render with GridLinesVisible false
            // can happen before the list is swapped.
            await Task.Delay(1);
            var summaryGrid = new List<OrderSumary>();
            if (allSelected)
            {
                summaryGrid = await GridSumary.GetSelectedRecordsAsync();
            }
            else
            {
                summaryGrid = GridLineSumary;
            }

            // Matching uses SourceCompanyName only: selecting the summary row for company "A"
            // keeps every order whose SourceCompanyName is "A".
            GridData = allGridData.Where(a => summaryGrid.Any(b => b.SourceCompanyName == a.SourceCompanyName)).ToList();
            // When nothing matches and BExcluded is false, the full list is shown instead of an
            // empty grid. With BExcluded true an empty result stays empty.
            if (GridData.Count() == 0 && !BExcluded)
            {
                GridData = allGridData;
            }
            
            // StateHasChanged makes the grid visible again before Refresh redraws it from the new
            // GridData.
            GridLinesVisible = true;
            StateHasChanged();
            await GridLines.Refresh();
        }
        /// <summary>
        /// Copies the chosen MonthProcess into userData.ProcessPeriod, which later requests such as
        /// AssignLastInvoice read. The Ingram lines are reloaded only when userData.CodeIntegration
        /// is set, and loading stays true while they load.
        /// </summary>
        private async Task OnMonthProcess()
        {
            userData.ProcessPeriod = MonthProcess;
            if (!string.IsNullOrEmpty(userData.CodeIntegration))
            {
                loading = true;
                await LoadOrdenIngramLines();
                loading = false;
            }
        }
        /// <summary>
        /// Sends the selected summary rows with userData to the Halo service, then copies each
        /// returned InvoiceIdAssing onto the GridLineSumary row with the same SourceCompanyName.
        /// Both a process period and at least one selected company are required; if either is
        /// missing, an error is shown and nothing is sent.
        /// </summary>
        private async Task AssignLastInvoice()
        {
            try
            {
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }
                var orders = await GridSumary.GetSelectedRecordsAsync();
                if (orders.Count == 0)
                {
                    await showMessage.ShowMessageError("No companies selected!");
                    return;
                }
                HaloPostAssignLastInvoiceRequest haloPostAssignLastInvoiceRequest = new HaloPostAssignLastInvoiceRequest();
                haloPostAssignLastInvoiceRequest.userData = userData;
                haloPostAssignLastInvoiceRequest.OrdersSumary = orders;
                var httpResponseData = await dataProcessingHalo.PostHaloAssignLastInvoice(haloPostAssignLastInvoiceRequest);
                if (httpResponseData.IsError)
                {
                    await showMessage.ShowMessageError(httpResponseData.Message); return;
                }
                // Each returned entry is matched back by SourceCompanyName, and the summary row is
                // updated in place using SourceCompanyName as the row key.
                var lines = httpResponseData.Entry.ToList();
                foreach (var lineCompany in lines)
                {
                    var grid = GridLineSumary.FirstOrDefault(c => c.SourceCompanyName == lineCompany.SourceCompanyName);
                    grid.InvoiceIdAssing = lineCompany.InvoiceIdAssing;
                    await GridSumary.SetRowDataAsync(grid.SourceCompanyName, grid);
                }

                // allGridLineSumary is pointed at the same list as GridLineSumary, so it also
                // holds the assigned invoice ids.
                allGridLineSumary = GridLineSumary;

                // Clearing the selection means the next action on the summary grid starts with no
                // companies chosen.
                await GridSumary.ClearSelectionAsync();
                await GridSumary.Refresh();
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // The log entry parses userData.TenantId with Guid.Parse, so the catch block
                // itself needs TenantId to be a valid Guid string.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignLastInvoice",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }

        }
        /// <summary>
        /// Records the clicked order in orderIngramMicroLine. ExcludeIncludeOrderLineIngramMicro
        /// later reads its tenant, company and Halo company fields from it.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<OrderIngramMicro> args)
        {
            string command = args.CommandColumn.Title!;
            orderIngramMicroLine = args.RowData;
        }
        /// <summary>
        /// Runs the GridOrders export that matches the toolbar item's text; an item with any other
        /// text does nothing.
        /// </summary>
        public  async void ToolbarClick(ClickEventArgs args)
        {
            switch (args.Item.Text)
            {
                case "PDF Export":
                    {
                        await GridOrders.ExportToPdfAsync();
                        break;
                    }
                case "Excel Export":
                    {
                        await GridOrders.ExportToExcelAsync();
                        break;
                    }
                case "CSV Export":
                    {
                        await GridOrders.ExportToCsvAsync();
                        break;
                    }
            }
        }
        /// <summary>
        /// Stores a clone of the selected order in orderIngramMicroLine, then rebuilds
        /// GridDataLines from the lines of every order still selected.
        /// </summary>
        public async Task RowSelectHandler(RowSelectEventArgs<OrderIngramMicro> args)
        {
            orderIngramMicroLine = (OrderIngramMicro)args.Data.Clone();
            // The grid's whole selection is used rather than args.Data, so lines accumulate across
            // a multi-selection. For example, two selected orders with 3 and 2 lines give five
            // lines.
            var lines = await GridOrders.GetSelectedRecordsAsync();
            GridDataLines = new List<OrderLineIngramMicro>();
            foreach (var line in lines)
            {
                GridDataLines.AddRange(line.OrderLinesIngramMicro);
            }
        }
        /// <summary>
        /// Rebuilds GridDataLines from the orders that remain selected, so deselecting the last
        /// order leaves an empty list. orderIngramMicroLine is not changed here.
        /// </summary>
        public async void RowDeselectHandler(RowDeselectEventArgs<OrderIngramMicro> args)
        {
            var lines = await GridOrders.GetSelectedRecordsAsync();
            GridDataLines = new List<OrderLineIngramMicro>();
            foreach (var line in lines)
            {
                GridDataLines.AddRange(line.OrderLinesIngramMicro);
            }
        }
        /// <summary>
        /// Adds the e-attr-assignmentcharge class to the SourceCompanyName cell of any order that
        /// has an AssignmentChargesId; other columns and orders are left unstyled.
        /// </summary>
        private void QueryCellInfoEvent(QueryCellInfoEventArgs<OrderIngramMicro> args)
        {
            if (args.Column.Field == "SourceCompanyName")
            {
                if (args.Data.AssignmentChargesId != null)
                {
                    args.Cell.AddClass(new string[] { "e-attr-assignmentcharge" });
                }
            }
        }
        /// <summary>
        /// Stores the clicked line in orderLineIngramMicro and acts on the command column's title.
        /// "Edit" maps the line to a DTO and opens the edit dialog, "Assign Halo Product" opens the
        /// product-mapping dialog, and "Exclude/Include Line" toggles the line's exclusion. Halo
        /// products are loaded the first time either of the first two needs them, when HaloItems is
        /// null.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<OrderLineIngramMicro> args)
        {
            string command = args.CommandColumn.Title!;
            orderLineIngramMicro = args.RowData;
            if (command == "Edit")
            {
                // A ProductIdHalo of 0 is treated as no Halo product, so editing is refused until
                // one is assigned.
                if(orderLineIngramMicro.ProductIdHalo == 0)
                {
                    await showMessage.ShowMessageError("Halo product is not assigned!");
                    return;
                }
                HaloCompanies = new List<HaloCustomer>();
                // HaloCompanies ends up referencing the HaloCompaniesOriginal list itself, so the
                // edit dialog works from the original company list.
                HaloCompanies = HaloCompaniesOriginal;
                orderLineIngramMicroDto = new OrderLineIngramMicroDto();
                // AutoMapper fills a fresh DTO from the line; TenantId is then set from userData,
                // which must hold a valid Guid string.
                mapper.Map(orderLineIngramMicro, orderLineIngramMicroDto);
                orderLineIngramMicroDto.TenantId = Guid.Parse(userData.TenantId);
                if (HaloItems == null)
                { 
                    await LoadHaloProducts();
                }
                EditOrderLineVisible = true;
            }
            if (command == "Assign Halo Product")
            {
                if (HaloItems == null)
                {
                    await LoadHaloProducts();
                }
                await AsignProductOrderLineIngramMicro(orderLineIngramMicro);
            }
            if (command == "Exclude/Include Line")
            {
                await ExcludeIncludeOrderLineIngramMicro();
            }
            // Re-renders after any command, including one whose title matched none of the
            // branches.
            StateHasChanged();
        }
        /// <summary>
        /// Flips ExcludeLine on the current line and keeps a matching assignment charge of type
        /// "ExcludeLine". Including a line that was excluded deletes the charge, and excluding a
        /// line creates a new charge whose Id is stored on the line. The line is saved first, and
        /// only after that succeeds is the charge created or deleted.
        /// </summary>
        private async Task ExcludeIncludeOrderLineIngramMicro()
        {
            try
            {
             
                orderLineIngramMicroDto = new OrderLineIngramMicroDto();
                mapper.Map(orderLineIngramMicro, orderLineIngramMicroDto);

                // DeletePrevius records the state before the toggle: true means the line was
                // excluded and is now being included.
                bool DeletePrevius = false;
                if (orderLineIngramMicroDto.ExcludeLine)
                {
                    DeletePrevius = true;
                }
               
                orderLineIngramMicroDto.ExcludeLine = !orderLineIngramMicroDto.ExcludeLine;
                // Tenant, company and Halo company fields come from orderIngramMicroLine, the
                // order last clicked or selected, while the product fields come from the line.
                // SourceCompanyId is given the company name.
                AssignmentCharge assignmentCharge = new AssignmentCharge()
                {
                    TenantId = orderIngramMicroLine.TenantId,
                    CompanyId = orderIngramMicroLine.CompanyId,
                    IntegrationId = integration.Id,
                    Integration = "IngramMicro",
                    SourceCompanyId = orderIngramMicroLine.SourceCompanyName,
                    SourceCompanyName = orderIngramMicroLine.SourceCompanyName,
                    SourceProductId = orderLineIngramMicro.IngramPartNumber,
                    SourceProductName = orderLineIngramMicro.PartDescription,
                    TypeAssignment = "ExcludeLine",
                    HaloCompanyIdDestination = orderIngramMicroLine.HaloCompanyId,
                    HaloCompanyNameDestination = orderIngramMicroLine.HaloCompanyName,
                };
                // For example, a line with ExcludeLine false ends with ExcludeLine true and a new
                // Guid shared by the charge and the line's AssignmentChargesId. A line with
                // ExcludeLine true ends with false and a null AssignmentChargesId.
                if (!DeletePrevius)
                {
                    assignmentCharge.Id = Guid.NewGuid();
                    orderLineIngramMicroDto.AssignmentChargesId = assignmentCharge.Id;
                }
                else
                {
                    orderLineIngramMicroDto.AssignmentChargesId = null;

                }
                var updateInvoiceLine = await dataProcessingBillingBot.UpdateEditLineOrder(orderLineIngramMicroDto);
                // An update error is shown and ends the toggle, so the charge is left untouched
                // and the line and the charge stay in step.
                if (updateInvoiceLine.IsError)
                {
                    await showMessage.ShowMessageError(updateInvoiceLine.Message);
                    return;
                }
                // If creating or deleting the charge fails, the message is shown, but the line
                // update already saved stays and the grid is still refreshed below.
                if (DeletePrevius)
                {
                    var result = await dataProcessingBillingBot.DeleteAssignmentCharge(assignmentCharge);
                    if (result.IsError)
                    {
                        await showMessage.ShowMessageError(result.Message);
                    }
                }
                else
                {
                    var result = await dataProcessingBillingBot.CreateAssignmentCharge(assignmentCharge);
                    if (result.IsError)
                    {
                        await showMessage.ShowMessageError(result.Message);
                    }
                }
                // Uses the server's copy of the line, so the grid shows the saved ExcludeLine and
                // link.
                await GridLines.SetRowDataAsync(updateInvoiceLine.Entry.Id, updateInvoiceLine.Entry);
                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ExcludeIncludeProcessedInvoiceLine",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
            
            return;
        }
        /// <summary>
        /// Looks up an existing product mapping for the line's IngramPartNumber. If none comes
        /// back, it starts a new ProductsIntegration from the line's part number, description and
        /// notes. The product dialog then opens with mapProduct either way.
        /// </summary>
        private async Task AsignProductOrderLineIngramMicro(OrderLineIngramMicro orderLineIngramMicro)
        {
            try
            {
                // GetMapProductBySourceProduct sets mapProduct; on an error response it returns
                // without assigning, so mapProduct keeps whatever value it already had.
                await GetMapProductBySourceProduct(orderLineIngramMicro.IngramPartNumber);
                if (mapProduct == null)
                {
                    // LineNotes is used as the source SKU of the new mapping.
                    mapProduct = new ProductsIntegration()
                    {
                        SourceProductId = orderLineIngramMicro.IngramPartNumber,
                        SourceProductName = orderLineIngramMicro.PartDescription,
                        SourceSku = orderLineIngramMicro.LineNotes,
                        TenantId = Guid.Parse(userData.TenantId),
                    };
                }
                AsignProductHaloVisible = true;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.AsignProductOrderLineIngramMicro",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
            
        }
        /// <summary>
        /// Stores args.Data.Clone() as the current line, which the command and edit-close handlers
        /// then read.
        /// </summary>
        public async Task RowSelectHandler(RowSelectEventArgs<OrderLineIngramMicro> args)
        {
            orderLineIngramMicro = (OrderLineIngramMicro)args.Data.Clone();
            
        }
        /// <summary>
        /// Fetches a line by Id and replaces orderLineIngramMicro with the returned entry. On an
        /// error response the message is shown and the current value is kept.
        /// </summary>
        private async Task LoadOrderLineIngramMicro(Guid Id)
        {
            try
            {
                var httpResponseData = await dataProcessingBillingBot.GetOrderLineIngramMicro(userData, Id.ToString());
                if (httpResponseData.IsError) { await showMessage.ShowMessageError(httpResponseData.Message); return; }
                orderLineIngramMicro = httpResponseData.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadOrderLineIngramMicro",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        /// <summary>
        /// Fetches the product mapping for a source product id into mapProduct. Error responses and
        /// exceptions are reported here instead of being passed up, so callers inspect mapProduct
        /// afterwards.
        /// </summary>
        private async Task GetMapProductBySourceProduct(string IdSourceProduct)
        {
            try
            {

                var httpResponseData = await dataProcessingBillingBot.GetMapProductBySourceProduct(userData, IdSourceProduct);

                if (httpResponseData.IsError) { await showMessage.ShowMessageError(httpResponseData.Message); return; }
                mapProduct = httpResponseData.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.GetMapProductBySourceProduct",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
            
        }
        /// <summary>
        /// Filters the lines grid on StateLine using the dropdown's value; the literal "All
        /// Records" removes every filter instead.
        /// </summary>
        private async Task ChangeStateLine(ChangeEventArgs<string, Data> args)
        {
            if (args.Value == "All Records")
            {
                // Clear the existing filters.
                await GridLines.ClearFilteringAsync();
            }
            else
            {
                // Apply new filter.
                await GridLines.FilterByColumnAsync("StateLine", "contains", args.Value);
            }
        }
        /// <summary>
        /// Applies the same highlighting rule as for orders to lines: the SourceCompanyName cell is
        /// marked when AssignmentChargesId is set, as happens when a line is excluded through
        /// ExcludeIncludeOrderLineIngramMicro.
        /// </summary>
        private void QueryCellInfoEvent(QueryCellInfoEventArgs<OrderLineIngramMicro> args)
        {
            if (args.Column.Field == "SourceCompanyName")
            {
                if (args.Data.AssignmentChargesId != null)
                {
                    args.Cell.AddClass(new string[] { "e-attr-assignmentcharge" });
                }
            }
        }
        /// <summary>
        /// Hides the company dialog. When a CompanyId came back, it loads that company, copies its
        /// Id and Halo company onto every order in GridData for the source company, saves those
        /// orders and updates the matching summary row. Every path returns false.
        /// </summary>
        public async Task<bool> CloseAsignCompanyHalo(ResponseUpdateCompanyDto responseUpdateCompanyDto)
        {
            try
            {
                AsignCompanyHaloVisible = false;
                if (!string.IsNullOrEmpty(responseUpdateCompanyDto.CompanyId))
                {
                    await LoadCompany(Guid.Parse(responseUpdateCompanyDto.CompanyId));
                    var linesProcessed = new List<OrderIngramMicro>();
                    // An empty SourceCompanyName in the response falls back to the loaded
                    // company's IntegrationCompanyName. For example, with no SourceCompanyName and
                    // IntegrationCompanyName "X", the orders whose SourceCompanyName is "X" are
                    // updated.
                    if (string.IsNullOrEmpty(responseUpdateCompanyDto.SourceCompanyName))
                    {
                        linesProcessed = GridData.Where(p => p.SourceCompanyName == company.IntegrationCompanyName).ToList();
                    }
                    else
                    {
                        linesProcessed = GridData.Where(p => p.SourceCompanyName == responseUpdateCompanyDto.SourceCompanyName).ToList();
                    }

                    foreach (var line in linesProcessed)
                    {
                        line.CompanyId = company.Id;
                        line.HaloCompanyId = company.HaloCompanyId;
                        line.HaloCompanyName = company.HaloCompanyName;
                    }

                    var entryLinesOrders = new OrderIngramMicroRequest()
                    {
                        LinesProcessed = linesProcessed,
                        userData = userData,
                    };

                    var httpResponseData = await dataProcessingBillingBot.UpdatePartialOrdersIngramMicroLines(entryLinesOrders);
                    // A save error is shown, but the summary row is still updated below from the
                    // loaded company.
                    if (httpResponseData.IsError) { await showMessage.ShowMessageError(httpResponseData.Message); }

                    var grid = new OrderSumary();
                    if (string.IsNullOrEmpty(responseUpdateCompanyDto.SourceCompanyName))
                    {
                        grid = GridLineSumary.FirstOrDefault(c => c.SourceCompanyName == company.IntegrationCompanyName);
                    }
                    else
                    {
                        grid = GridLineSumary.FirstOrDefault(c => c.SourceCompanyName == responseUpdateCompanyDto.SourceCompanyName);
                    }


                    // If no summary row matches, only the orders in GridData are changed.
                    if (grid != null)
                    {
                        grid.CompanyId = company.Id;
                        grid.HaloCompanyId = company.HaloCompanyId;
                        grid.HaloCompanyName = company.HaloCompanyName;
                        await GridSumary.SetRowDataAsync(company.Id, grid);
                    }

                }

                // Selection is cleared and the grid refreshed even when no CompanyId was returned.
                await GridSumary.ClearSelectionAsync();
                await GridSumary.Refresh();

                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.CloseAsignCompanyHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Hides the invoice dialog. When update is true, it reloads the company of LineSumary and
        /// shows its WorkingInvoice as the assigned invoice on the summary row named by that
        /// company's IntegrationCompanyName. Every path returns false.
        /// </summary>
        public async Task<bool> CloseAsignInvoiceHalo(bool update)
        {
            try
            {
                AsignInvoiceHaloVisible = false;
                if (update)
                {
                    await LoadCompany(LineSumary.CompanyId);
                    var grid = GridLineSumary.FirstOrDefault(c => c.SourceCompanyName == company.IntegrationCompanyName);
                    grid.InvoiceIdAssing = company.WorkingInvoice;
                    await GridSumary.SetRowDataAsync(company.Id, grid);
                }

                await GridSumary.ClearSelectionAsync();
                await GridSumary.Refresh();

                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAsignInvoiceHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Does the same for a recurring invoice, using company.RecurringInvoice. There is no
        /// try/catch here, so an exception reaches the caller instead of being logged.
        /// </summary>
        public async Task<bool> CloseAssignRecurringInvoice(bool update)
        {

            AssignRecurringInvoiceVisible = false;
            if (update)
            {
                await LoadCompany(LineSumary.CompanyId);
                var grid = GridLineSumary.FirstOrDefault(c => c.SourceCompanyName == company.IntegrationCompanyName);
                grid.InvoiceIdAssing = company.RecurringInvoice;
                await GridSumary.SetRowDataAsync(company.Id, grid);
            }

            await GridSumary.ClearSelectionAsync();
            await GridSumary.Refresh();

            return false;
        }
        /// <summary>
        /// Only hides the company edit dialog; the update flag is not used.
        /// </summary>
        public async Task<bool> CloseEditCompany(bool update)
        {
            EditCompanyVisible = false;
            return false;
        }
        /// <summary>
        /// Hides the Halo invoice view. When it reports changed lines, the summary selection is
        /// cleared and the Ingram lines are reloaded before the Ingram view is shown again.
        /// UpdateLinesInvoiceHalo is reset to false either way.
        /// </summary>
        public async Task<bool> CloseDisplayInvoiceHalo(bool updateLinesInvoiceHalo)
        {
            try
            {
                DisplayGridHaloVisible = false;
                if (updateLinesInvoiceHalo)
                {
                    await GridSumary.ClearRowSelectionAsync();
                    await LoadOrdenIngramLines();
                }
                IngramMicroVisible = true;
                UpdateLinesInvoiceHalo = false;
                StateHasChanged();

                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.CloseDisplayInvoiceHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Hides the line edit dialog. On update, it reloads the current line from the server by
        /// its Id and writes it into the lines-grid row with that Id; selection is then cleared and
        /// the grid refreshed in both cases.
        /// </summary>
        public async Task<bool> CloseEditLineOrder(bool update)
        {
            try
            {
                EditOrderLineVisible = false;
                if (update)
                {
                    // LoadOrderLineIngramMicro replaces orderLineIngramMicro, so the row write
                    // uses the reloaded object. If the load fails, the object already held is
                    // written instead.
                    await LoadOrderLineIngramMicro(orderLineIngramMicro.Id);
                    await GridLines.SetRowDataAsync(orderLineIngramMicro.Id, orderLineIngramMicro);
                }
                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();
                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseEditInvoiceLine",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return false;
            }
        }
    }
}

/*
 * Drives the actions of the Ingram Micro view's two grids. The summary grid has one row per source
 * company and the lines grid holds order lines. Its actions send selected lines to Halo, prepare
 * the assignment-charge dialog, run the summary row commands, and re-filter the grids. Full data
 * sits in allGridData and allGridLineSumary, while GridData and GridLineSumary are the filtered
 * lists the grids show. Boolean visibility fields open and close dialogs and grids. Most async
 * methods catch exceptions, write a client log record tagged with the tenant, and show the error
 * message.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    public partial class IngramMicroView : ComponentBase
    {
        /// <summary>
        /// Validates the period and the line selection, then maps each selected line to its order
        /// in GridData by OrderNumber. If any line has no order, or the order has no CompanyId, the
        /// whole run stops. Because GridData is the filtered list, an order hidden by the filters
        /// counts as missing. Orders are de-duplicated, so three lines of order A and one of order
        /// B give Orders [A, B] with four lines. On success the Ingram grid is swapped for the grid
        /// of Halo results.
        /// </summary>
        private async Task ProcessLinesToHalo()
        {
            try
            {
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }

                List<OrderLineIngramMicro> SelectedRecords = await GridLines!.GetSelectedRecordsAsync();
                if (SelectedRecords.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }

                List<OrderIngramMicro> Orders = new();
                foreach (OrderLineIngramMicro item in SelectedRecords)
                {
                    // The null-forgiving operator only silences the compiler; a null result is
                    // caught by the check below.
                    OrderIngramMicro order = GridData.FirstOrDefault(o => o.OrderNumber == item.OrderNumber)!;

                    if (order == null || !order.CompanyId.HasValue)
                    {
                        await showMessage.ShowMessageError("!Error. Some selected records do not have a company assigned");
                        return;
                    }

                    // Linear scan for an order number already collected; the first occurrence is
                    // kept, so Orders follows the order of the selected lines.
                    bool bRepe = false;
                    foreach (var ItemOrders in Orders)
                    {
                        if (ItemOrders.OrderNumber == order.OrderNumber)
                        {
                            bRepe = true;
                        }
                    }

                    if (!bRepe)
                    {
                        Orders.Add(order);
                    }
                }

                // Shows the progress indicator before the long post. Both the error branch and the
                // success path below turn it off again.
                BuildingInvoicesVisible = true;

                HaloPostInvoiceRequest request = new HaloPostInvoiceRequest();
                request.userData = userData;
                request.OrdersIngramMicro = Orders;
                request.OrderLinesIngramMicro = SelectedRecords;
                
                BaseResponse<HaloProcessedLineResponse> processedorderLine = await dataProcessingBillingBot.PostHaloInvoiceAsync(request);

                if (processedorderLine.IsError)
                {
                    BuildingInvoicesVisible = false;
                    await showMessage.ShowMessageError(processedorderLine.Message);
                    return;
                }

                // The lines are reloaded before the response is stored, so the refreshed lines are
                // in place when the result grid is shown.
                await LoadOrdenIngramLines();

                HaloProcessedLineResponse = processedorderLine.Entry;
                BuildingInvoicesVisible = false;
                // These flags switch the page from the Ingram Micro grids to the Halo result grid
                // and mark that invoice lines were updated.
                UpdateLinesInvoiceHalo = true;
                IngramMicroVisible = false;
                DisplayGridHaloVisible = true;
            }
            catch (Exception ex)
            {
                // The log record carries the exception message plus stack trace and a fixed source
                // tag that names the method. It is written before the user sees the error.
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ProcessLinesToHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                // The user message is the service's standard log-error text followed by the raw
                // exception message.
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// For each selected summary row, every order in the unfiltered allGridData with the same
        /// SourceCompanyName is appended to OrdersAssignmentCharges. Excluded companies therefore
        /// still contribute orders. The list is appended to and never reset here, so any earlier
        /// contents remain. The method then opens the assignment dialog in company mode.
        /// </summary>
        private async Task AssignmentChargesCompany()
        {
            try
            {
                List<OrderSumary> SelectedRecordsSumary = await GridSumary!.GetSelectedRecordsAsync();
                if (SelectedRecordsSumary.Count == 0)
                {
                    await showMessage.ShowMessageError("No company records selected");
                    return;
                }

                foreach (OrderSumary companysumary in SelectedRecordsSumary)
                {
                    List<OrderIngramMicro> ListOrderIngramMicro = allGridData.Where(g => g.SourceCompanyName == companysumary!.SourceCompanyName).ToList();
                    OrdersAssignmentCharges.AddRange(ListOrderIngramMicro);
                }
                // The message appears only when the selected companies matched no orders and the
                // list held nothing before.
                if (OrdersAssignmentCharges.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }

                ProcessAssignmentChargesCompany = true;
                ProcessAssignmentChargesProduct = false;
                AssignmentChargesVisible = true;
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignmentChargesCompany",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Keeps only selected lines whose StateLine is "Pending" and replaces
        /// LinesAssignmentCharges with them. Five selected lines with two pending give two lines.
        /// If none are pending, "No records selected" is shown even though rows were selected.
        /// </summary>
        private async Task AssignmentChargesProduct()
        {
            try
            {
                List<OrderLineIngramMicro> SelectedRecordsLines = await GridLines!.GetSelectedRecordsAsync();
                LinesAssignmentCharges = SelectedRecordsLines.Where(g => g.StateLine == "Pending").ToList();
                if (LinesAssignmentCharges.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }

                // These two flags are set as opposites, so the dialog knows whether to use the
                // company order list or the product line list.
                ProcessAssignmentChargesCompany = false;
                ProcessAssignmentChargesProduct = true;
                AssignmentChargesVisible = true;
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignmentChargesProduct",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        private void ModifyFilter()
        {
            filterGrid = !filterGrid;
        }

        /// <summary>
        /// An async void grid event handler, so exceptions here are not caught by a try block. It
        /// dispatches on the command column's Title. The row data is assigned to LineSumary
        /// directly, without the Clone used in RowSelectHandler.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<OrderSumary> args)
        {
            var command = args.CommandColumn.Title;

            LineSumary = args.RowData;

            if (command == "Edit Company")
            {
                // A HaloCompanyId of 0 is treated as an unmapped client; editing is refused until
                // the row is mapped.
                if (LineSumary.HaloCompanyId == 0)
                {
                    await showMessage.ShowMessageError("Map the client before attempting to edit.");
                    return;
                }

                await LoadCompany(LineSumary.CompanyId);
                EditCompanyVisible = true;
            }

            if (command == "Assign Invoice")
            {
                if (LineSumary.HaloCompanyId == 0)
                {
                    await showMessage.ShowMessageError("Map the client before attempting to assign a working invoice.");
                    return;
                }

                await LoadCompany(LineSumary.CompanyId);
                // When the company sets CancelGlobalInvoiceAssignment, the company's own
                // AssignRecurringInvoice decides which dialog opens; otherwise the
                // integration-wide setting decides. Recurring opens the recurring-invoice dialog.
                // Otherwise the Halo invoices for company.HaloCompanyId are loaded and the
                // working-invoice dialog opens.
                if (company.CancelGlobalInvoiceAssignment)
                {
                    if (company.AssignRecurringInvoice)
                    {
                        AssignRecurringInvoiceVisible = true;
                    }
                    else
                    {
                        await LoadInvoicesByClientHalo();
                        AsignInvoiceHaloVisible = true;
                        // Re-renders right away so the dialog appears with the invoices just
                        // loaded; another render follows at the end of the handler.
                        StateHasChanged();
                    }
                }
                else
                {
                    if (integration.AssignRecurringInvoice)
                    {
                        AssignRecurringInvoiceVisible = true;
                    }
                    else
                    {
                        await LoadInvoicesByClientHalo();
                        AsignInvoiceHaloVisible = true;
                        StateHasChanged();
                    }
                }
            }

            if (command == "Map Halo Company")
            {
                // Mapping is allowed only while the row has no CompanyId.
                if (LineSumary.CompanyId != null)
                {
                    await showMessage.ShowMessageError("Client is already assigned!");
                    return;
                }

                // Builds the new company record in the shared company field. The source company
                // name serves as both the integration id and the name, and WorkingInvoice and
                // RecurringInvoice start as "0".
                company = new CompaniesIntegration()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    IntegrationId = Guid.Parse(userData.IntegrationId),
                    IntegrationCompanyId = LineSumary.SourceCompanyName!,
                    IntegrationCompanyName = LineSumary.SourceCompanyName!,
                    WorkingInvoice = "0",
                    RecurringInvoice = "0"
                };

                await SelectRecordNotMatched();

                // The name and the "IngramMicro" type are kept for the assignment dialog that
                // opens next.
                SourceCompanyNameToBeAssigned = LineSumary.SourceCompanyName!;
                TypeSourceCompanyName = "IngramMicro";
                AsignCompanyHaloVisible = true;
            }

            if (command == "Exclude-Include Company")
            {
                // Acts as a toggle: a row already excluded is included again, and any other row is
                // excluded.
                if (LineSumary.ExcludeFromInvoice)
                {
                    await IncludedSourceCompany(LineSumary);
                }
                else
                {
                    await ExcludeSourceCompany(LineSumary);
                }
            }
            // Final re-render after whichever command branch ran, including commands that matched
            // no branch.
            StateHasChanged();
        }

        /// <summary>
        /// After a JavaScript confirmation, marks every order of the row's source company as
        /// excluded. An unmapped company (no CompanyId) gets an "ExcludeCompany" assignment charge
        /// linked to its orders. A mapped company gets ExcludeFromInvoice set on its stored record.
        /// The orders are then saved and the filters are reapplied.
        /// </summary>
        private async Task ExcludeSourceCompany(OrderSumary lineSumary)
        {
            try
            {
                var confirmed = await JSRuntime!.Confirm("Confirm", "Are you sure you want to deactivate this company?", TypeMessageSweetAlert.question);
                if (confirmed)
                {
                    GridLinesSummaryVisible = false;
                    // Yields one tick so the render hiding the summary grid can happen before the
                    // updates start.
                    await Task.Delay(1);

                    // Reads the unfiltered list so orders already hidden by the filters are
                    // updated too.
                    var listOrdenIngramLinesExcluded = allGridData.Where(p => p.SourceCompanyName == lineSumary!.SourceCompanyName).ToList();

                    if (lineSumary!.CompanyId == null)
                    {
                        AssignmentCharge request = new AssignmentCharge();
                        foreach (var item in listOrdenIngramLinesExcluded)
                        {
                            item.ExcludeCompany = true;
                            // A null Integration marks the first iteration. The charge is filled
                            // once from the first order, and every order is linked to that single
                            // charge Id. If no orders match, the request is sent with only its
                            // default values.
                            if (request.Integration == null)
                            {
                                request.Id = Guid.NewGuid();
                                request.TenantId = item.TenantId;
                                request.Integration = "IngramMicro";
                                request.IntegrationId = integration.Id;
                                request.SourceCompanyId = item.SourceCompanyName!;
                                request.SourceCompanyName = item.SourceCompanyName!;
                                request.TypeAssignment = "ExcludeCompany";
                            }
                            item.AssignmentChargesId = request.Id;
                        }

                        BaseResponse<string> responseac = await dataProcessingBillingBot!.CreateAssignmentCharge(request);
                        if (responseac.IsError)
                        {
                            await showMessage.ShowMessageError(responseac.Message);
                        }
                    }
                    else
                    {
                        // Service errors in this branch are shown but do not stop the method; the
                        // order lines are still updated below.
                        BaseResponse<CompaniesIntegration> responseCompany = await dataProcessingBillingBot!.GetCompany(userData, lineSumary!.CompanyId.ToString()!);
                        if (responseCompany.IsError)
                        {
                            await showMessage.ShowMessageError(responseCompany.Message);
                        }
                        else
                        {
                            CompaniesIntegration company = responseCompany.Entry;
                            company.ExcludeFromInvoice = true;
                            BaseResponse<CompaniesIntegration> responseUpdate = await dataProcessingBillingBot.UpdateCompany(company);
                            if (responseUpdate.IsError)
                            {
                                await showMessage.ShowMessageError(responseUpdate.Message);
                            }
                        }
                        foreach (var item in listOrdenIngramLinesExcluded)
                        {
                            // This flips each flag rather than setting it, so an order that was
                            // false becomes true and one already true becomes false.
                            item.ExcludeCompany = !item.ExcludeCompany;
                        }
                    }

                    OrderIngramMicroRequest bHTTP = new OrderIngramMicroRequest()
                    {
                        LinesProcessed = listOrdenIngramLinesExcluded,
                        userData = userData
                    };
                    // Saves the changed ExcludeCompany and AssignmentChargesId values of these
                    // orders.
                    BaseResponse<string> response = await dataProcessingBillingBot!.UpdatePartialOrdersIngramMicroLines(bHTTP);

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }

                    // The local row is marked excluded whatever the service responses were.
                    lineSumary.ExcludeFromInvoice = true;
                    GridLinesSummaryVisible = true;
                    await GridSumary!.ClearSelectionAsync();
                    await GridSumary.Refresh();
                    // Reapplies the match and exclusion filters, so with BExcluded off the company
                    // drops out of both grids.
                    await OnNotMatch();
                }
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.ExcludeSourceCompany",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Mirrors ExcludeSourceCompany. Unmapped companies have their orders unflagged and
        /// unlinked, and an "ExcludeCompany" charge is deleted. Mapped companies have
        /// ExcludeFromInvoice cleared on the stored record and each order flag flipped. The orders
        /// are then saved and the filters reapplied.
        /// </summary>
        private async Task IncludedSourceCompany(OrderSumary lineSumary)
        {
            try
            {
                var confirmed = await JSRuntime!.Confirm("Confirm", "Are you sure you want to activate this company?", TypeMessageSweetAlert.question);
                if (confirmed)
                {
                    GridLinesSummaryVisible = false;
                    await Task.Delay(1);

                    var listOrdenIngramLinesExcluded = allGridData.Where(p => p.SourceCompanyName == lineSumary!.SourceCompanyName).ToList();

                    if (lineSumary!.CompanyId == null)
                    {
                        // Unlike the exclude path, this request is given no Id or IntegrationId.
                        // It carries the tenant, the integration name, the source company and the
                        // assignment type.
                        AssignmentCharge request = new AssignmentCharge();
                        foreach (var item in listOrdenIngramLinesExcluded)
                        {
                            item.ExcludeCompany = false;
                            // The link to the charge is cleared here before the charge itself is
                            // deleted.
                            item.AssignmentChargesId = null;
                            if (request.Integration == null)
                            {
                                request.TenantId = item.TenantId;
                                request.Integration = "IngramMicro";
                                request.SourceCompanyId = item.SourceCompanyName!;
                                request.SourceCompanyName = item.SourceCompanyName!;
                                request.TypeAssignment = "ExcludeCompany";
                            }
                        }

                        BaseResponse<string> responseac = await dataProcessingBillingBot!.DeleteAssignmentCharge(request);
                        if (responseac.IsError)
                        {
                            await showMessage.ShowMessageError(responseac.Message);
                        }
                        
                    }
                    else
                    {
                        BaseResponse<CompaniesIntegration> responseCompany = await dataProcessingBillingBot!.GetCompany(userData, lineSumary!.CompanyId.ToString()!);
                        if (responseCompany.IsError)
                        {
                            await showMessage.ShowMessageError(responseCompany.Message);
                        }
                        else
                        {
                            CompaniesIntegration company = responseCompany.Entry;
                            company.ExcludeFromInvoice = false;
                            BaseResponse<CompaniesIntegration> responseUpdate = await dataProcessingBillingBot.UpdateCompany(company);
                            if (responseUpdate.IsError)
                            {
                                await showMessage.ShowMessageError(responseUpdate.Message);
                            }
                        }
                        foreach (var item in listOrdenIngramLinesExcluded)
                        {
                            // As in the exclude path, this is a flip, so the result depends on
                            // each order's current flag.
                            item.ExcludeCompany = !item.ExcludeCompany;
                        }
                    }

                    OrderIngramMicroRequest bHTTP = new OrderIngramMicroRequest()
                    {
                        LinesProcessed = listOrdenIngramLinesExcluded,
                        userData = userData
                    };
                    BaseResponse<string> response = await dataProcessingBillingBot!.UpdatePartialOrdersIngramMicroLines(bHTTP);
                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }

                    // The local row is marked included whatever the service responses were.
                    lineSumary.ExcludeFromInvoice = false;
                    GridLinesSummaryVisible = true;
                    await GridSumary!.ClearSelectionAsync();
                    await GridSumary.Refresh();
                    await OnNotMatch();
                }
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.IncludedSourceCompany",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Reads company.HaloCompanyId from the shared company field, so LoadCompany must run
        /// first. The invoices are sorted by ascending Id. On an error response HaloInvoices keeps
        /// its previous value.
        /// </summary>
        private async Task LoadInvoicesByClientHalo()
        {
            try
            {
                BaseResponse<List<HaloInvoice>> responseInvoice = await dataProcessingHalo.GetHaloInvoicesByClientIdAsync(userData!, company.HaloCompanyId.ToString()!);
                if (responseInvoice.IsError)
                {
                    await showMessage.ShowMessageError(responseInvoice.Message);
                    return;
                }
                HaloInvoices = responseInvoice.Entry.OrderBy(i => i.Id).ToList();
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadInvoicesByClientHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Replaces the shared company field with the stored record for the given Id. On an error
        /// response the field keeps its previous value, and callers in OnCommandClicked carry on
        /// with it.
        /// </summary>
        private async Task LoadCompany(Guid? Id)
        {
            try
            {
                // Se obtiene la compañía actual de la integración
                BaseResponse<CompaniesIntegration> response = await dataProcessingBillingBot!.GetCompany(userData!, Id.ToString()!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                company = response.Entry;
            }
            catch (Exception ex)
            {
                LogError logerr = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadCompany",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot!.CreateLogError(logerr!);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Switches the summary layout. With BSummary on, the summary is narrow (col-2 against
        /// col-10) and has only Search; otherwise it is col-5 against col-7 and adds Excel export.
        /// Both grids are hidden and shown again around the change.
        /// </summary>
        private async void OnSummary()
        {
            GridLinesSummaryVisible = false;
            GridLinesVisible = false;
            await Task.Delay(1);

            // The selected row indexes are captured before the grids re-render and restored
            // afterwards.
            List<int> selectecIndex = await GridSumary!.GetSelectedRowIndexesAsync();
            if (BSummary)
            {
                ToolbarGridSummary = new List<string>
                { "Search"};

                classGridSummary = "col-2";
                classGridLines = "col-10";
            }
            else
            {
                ToolbarGridSummary = new List<string>
                { "ExcelExport", "Search"};
                classGridSummary = "col-5";
                classGridLines = "col-7";
            }

            GridLinesSummaryVisible = true;
            GridLinesVisible = true;
            await GridSumary.SelectRowsAsync(selectecIndex.ToArray());

            StateHasChanged();
        }

        /// <summary>
        /// Applies the same filters as OnNotMatch but hides and shows the grids around them. With
        /// BNotMatch and BExcluded both off, rows A (WithoutHalo empty), B (WithoutHalo set) and C
        /// (excluded) leave only A. The order filter depends only on BExcluded.
        /// </summary>
        private async Task OnExcluded()
        {
            GridLinesSummaryVisible = false;
            GridLinesVisible = false;
            GridLineSumary = new List<OrderSumary>();
            if (BNotMatch)
            {
                // This assigns the full list itself, not a copy, so with BExcluded on
                // GridLineSumary is the same instance as allGridLineSumary.
                GridLineSumary = allGridLineSumary;
            }
            else
            {
                GridLineSumary = allGridLineSumary.Where(g => string.IsNullOrEmpty(g.WithoutHalo)).ToList();
            }

            if (!BExcluded)
            {
                GridLineSumary = GridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                // Orders are hidden by their own ExcludeCompany flag, independent of the summary
                // row flag.
                GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
            }
            else
            {
                GridData = allGridData.ToList();
            }

            GridLinesSummaryVisible = true;
            GridLinesVisible = true;
            await RefreshGridLines(false);
        }

        /// <summary>
        /// Rebuilds GridLineSumary and GridData from the full lists, using the same rules as
        /// OnExcluded, and refreshes the lines grid. It then stores the BNotMatch choice on
        /// userData.
        /// </summary>
        private async Task OnNotMatch()
        {
            GridLineSumary = new List<OrderSumary>();
            if (BNotMatch)
            {
                GridLineSumary = allGridLineSumary;
            }
            else
            {
                GridLineSumary = allGridLineSumary.Where(g => string.IsNullOrEmpty(g.WithoutHalo)).ToList();
            }

            if (!BExcluded)
            {
                GridLineSumary = GridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
            }
            else
            {
                GridData = allGridData.ToList();
            }
            await RefreshGridLines(false);
            userData.BNotMatchReadToinvoice = BNotMatch;
        }

        public async void RowSelectingHandler(RowSelectingEventArgs<OrderSumary> args)
        {
        }

        public async void RowSelectHandler(RowSelectEventArgs<OrderSumary> args)
        {
            // LineSumary receives the copy produced by Clone rather than the grid's row object
            // before the lines grid is refreshed.
            LineSumary = (OrderSumary)args.Data.Clone();
            await RefreshGridLines(true);
        }

        public async void RowDeselectHandler(RowDeselectEventArgs<OrderSumary> args)
        {
            // Deselecting refreshes the lines grid with the same argument as selecting does.
            await RefreshGridLines(true);
        }
    }
}

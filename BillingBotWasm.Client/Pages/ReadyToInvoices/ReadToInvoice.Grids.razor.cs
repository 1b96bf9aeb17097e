/*
 * Grid and dialog handlers for the ready-to-invoice page. They load company, invoice and product
 * data through the data-processing services, filter the summary rows and processed lines shown in
 * the two grids, and react to row selection, command buttons, toolbar items and dialog closes.
 * allGridLineSumary and allGridData hold the full sets. GridLineSumary and GridData are the views
 * actually shown, chosen by the BNotMatch and BExcluded toggles and narrowed by RefreshGridLines
 * to the companies of the selected or visible summary rows. Each try block that catches an
 * exception saves a LogError carrying the tenant, message and stack trace, then shows the log
 * message followed by the exception text.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Entities.Pax8;
using BillingBotWasm.Shared.Services;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public partial class ReadToInvoice
    {
        /// <summary>
        /// Asks for the invoices of company.HaloCompanyId, so LoadCompany must have filled company
        /// first. The result is stored in HaloInvoices sorted by Id ascending.
        /// </summary>
        private async Task LoadInvoicesByClientHalo()
        {
            try
            {
                var response = await dataProcessingHalo.GetHaloInvoicesByClientIdAsync(userData,company.HaloCompanyId.ToString());
                // An error response shows its message and returns early, so HaloInvoices keeps
                // whatever it held before.
                if (response.IsError) { await showMessage.ShowMessageError(response.Message); return; }
                
                HaloInvoices =  response.Entry.OrderBy(i => i.Id).ToList();
                
            }
            catch (Exception ex)
            {
                // The log record keeps the exception's message and stack trace in one string,
                // tagged with this method's name and the client log type, so the stored error can
                // be traced back to this handler.
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadInvoicesByClientHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// Fills the shared company field that LoadInvoicesByClientHalo, CloseAsignCompanyHalo and
        /// CloseAsignInvoiceHalo read right after awaiting it. On an error response company keeps
        /// its previous value, and those callers then work on that older company.
        /// </summary>
        private async Task LoadCompany(Guid? Id)
        {
            try
            {
                var response = await dataProcessingBillingBot.GetCompany(userData, Id.ToString());
                if (response.IsError) { await showMessage.ShowMessageError(response.Message); return; }
                
                company = response.Entry;
                
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadCompany",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// Switches the summary grid between a narrow and a wide layout according to BSummary, and
        /// hides both grids while the toolbar and column classes change.
        /// </summary>
        private async void OnSummary()
        {
            GridLinesSummaryVisible = false;
            
            GridLinesVisible = false;
            // Yields briefly so a render with both grids hidden can take place before they are
            // shown again with the new layout.
            await Task.Delay(1);

            // The selected row indexes are read before the layout changes and re-applied after the
            // grids are visible again, so the user's selection survives the toggle.
            var linesSumarySelected = await GridSumary.GetSelectedRowIndexesAsync();

            if (BSummary)
            {
                // Narrow mode with search only: col-2 plus col-10 fills the twelve-column row,
                // giving most of the width to the lines grid.
                ToolbarGridSummary = new List<string>() { "Search" };
                classGridSummary = "col-2";
                classGridLines = "col-10";
            }
            else
            {
                // Wide mode adds Excel export and splits the row col-5 and col-7, which again adds
                // up to twelve columns.
                ToolbarGridSummary = new List<string>() { "ExcelExport", "Search" };
                classGridSummary = "col-5";
                classGridLines = "col-7";
            }
            

            GridLinesSummaryVisible = true;
            GridLinesVisible = true;

            await GridSumary.SelectRowsAsync(linesSumarySelected.ToArray());
            
            StateHasChanged();
        }
        /// <summary>
        /// Rebuilds the summary view from allGridLineSumary and then narrows the lines to the
        /// companies still visible. For example, with BNotMatch and BExcluded both off, rows A
        /// (WithoutHalo set), B, and C (ExcludeFromInvoice true) reduce to B alone, and GridData
        /// ends up as B's lines.
        /// </summary>
        private async Task OnExcluded()
        {
            GridLinesSummaryVisible = false;
            
            GridLinesVisible = false;

            GridLineSumary = new List<LineSumary>();
            if (BNotMatch)
            {
                // With BNotMatch on, the view is the same list object as allGridLineSumary, so a
                // row changed through either name is changed in both.
                GridLineSumary = allGridLineSumary;
            }
            else
            {
                // With BNotMatch off, only rows whose WithoutHalo is null or empty stay in the
                // view.
                GridLineSumary = allGridLineSumary.Where(g => string.IsNullOrEmpty(g.WithoutHalo)).ToList();
            }

            // With BExcluded off, rows flagged ExcludeFromInvoice are dropped from the summary and
            // lines flagged ExcludeCompany are dropped from the lines.
            if (!BExcluded)
            {
                GridLineSumary = GridLineSumary.Where(g=>g.ExcludeFromInvoice==false).ToList();
                GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
            }
            else
            {
                GridData = allGridData.ToList();
            }


            GridLinesSummaryVisible = true;
            GridLinesVisible = true;
            
            // Passing false makes the lines follow every visible summary row rather than only the
            // selected ones.
            await RefreshGridLines(false);
        }
        /// <summary>
        /// Applies the same two filters as OnExcluded without hiding the grids, and then records
        /// the BNotMatch choice in userData.
        /// </summary>
        private async Task OnNotMatch()
        {
           
            GridLineSumary = new List<LineSumary>();
            if (BNotMatch)
            {
                GridLineSumary =  allGridLineSumary;
            }
            else
            {
                GridLineSumary = allGridLineSumary.Where(g => string.IsNullOrEmpty(g.WithoutHalo)).ToList();
            }

            if (!BExcluded)
            {
                GridLineSumary = GridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                GridData = allGridData.Where(g => g.ExcludeCompany==false).ToList();
            }
            else
            {
                GridData = allGridData.ToList();
            }



            await RefreshGridLines(false);
            // Stored only after the refresh completes, so userData.BNotMatchReadToinvoice carries
            // the toggle that is now on screen.
            userData.BNotMatchReadToinvoice = BNotMatch;
        }
        public async void RowSelectingHandler(RowSelectingEventArgs<LineSumary> args)
        {
        }
        /// <summary>
        /// Keeps the clicked summary row in LineSumary, which CloseAsignInvoiceHalo later reads for
        /// its CompanyId, then limits the lines to the companies of all selected rows.
        /// </summary>
        public async void RowSelectHandler(RowSelectEventArgs<LineSumary> args)
        {
            LineSumary = (LineSumary)args.Data.Clone();
            await RefreshGridLines(true);
        }
        /// <summary>
        /// The refresh uses the rows still selected. When none remain, RefreshGridLines finds no
        /// matches and, with BExcluded off, falls back to every line.
        /// </summary>
        public async void RowDeselectHandler(RowDeselectEventArgs<LineSumary> args)
        {
            await RefreshGridLines(true);
        }
        /// <summary>
        /// Sets GridData to the entries of allGridData whose SourceCompanyId appears in the chosen
        /// summary rows. When allSelected is true those rows are the grid's selection; when false
        /// they are the whole GridLineSumary view. For example, one selected row with id 1 and
        /// lines with ids 1, 1 and 2 gives two lines.
        /// </summary>
        private async Task RefreshGridLines(bool allSelected = true)
        {
            GridLinesVisible = false;
            enableVirtualization = true;
            await Task.Delay(1);

            List<LineSumary> summaryGrid = new List<LineSumary>();
            if (allSelected)
            {
                var records = await GridSumary.GetSelectedRecordsAsync();
                summaryGrid = records;
            }
            else
            {
                summaryGrid = GridLineSumary;
            }

            // Each line is checked against every summary row, so the work grows with lines times
            // summary rows.
            GridData = allGridData.Where(a => summaryGrid.Any(b => b.SourceCompanyId == a.SourceCompanyId)).ToList();

            // An empty result with BExcluded off is replaced by the full allGridData. With
            // BExcluded on, an empty result stays empty.
            if (GridData.Count() == 0&&!BExcluded)
            {
                GridData = allGridData;
            }

            GridLinesVisible = true;
            // The page is re-rendered with the new GridData before the lines grid is told to
            // refresh and read it.
            StateHasChanged();
            await GridLines.Refresh();

        }
        /// <summary>
        /// Saves the chosen month as userData.ProcessPeriod, which AssignLastInvoice requires.
        /// Processed lines are reloaded only when an integration is already chosen, with loading
        /// set around the reload.
        /// </summary>
        private async Task OnMonthProcess()
        {
            userData.ProcessPeriod = MonthProcess;
            if (!string.IsNullOrEmpty(userData.IntegrationIdReadToInvoice))
            {
                loading = true;
                await LoadProcessedLines();
                loading = false;
            }
           
        }
        /// <summary>
        /// Sends the selected summary rows together with userData to the assign-last-invoice
        /// service. Each returned company's InvoiceIdAssing is written into its row in
        /// GridLineSumary and pushed into the summary grid.
        /// </summary>
        private async Task AssignLastInvoice()
        {

            try
            {

                // Requires a processing period first, which OnMonthProcess sets.
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }

                var linesSumarySelected = await GridSumary.GetSelectedRecordsAsync();
                // An empty selection stops here with a message and no service call.
                if (linesSumarySelected.Count == 0)
                {
                    await showMessage.ShowMessageError("No companies selected!"); return;
                }

                var haloPostAssignLastInvoiceRequest = new HaloPostAssignLastInvoiceRequest()
                {
                    userData = this.userData,
                    LinesSumary = linesSumarySelected
                };
                var response = await dataProcessingHalo.PostHaloAssignLastInvoice(haloPostAssignLastInvoiceRequest);
                if (response.IsError) { await showMessage.ShowMessageError(response.Message); return; }
                
                var grid = response.Entry.ToList();

                foreach (var lineCompany in grid)
                {
                    // The returned company is matched to its summary row by SourceCompanyId.
                    var lineSumary = GridLineSumary.FirstOrDefault(c => c.SourceCompanyId == lineCompany.SourceCompanyId);
                    lineSumary.InvoiceIdAssing = lineCompany.InvoiceIdAssing;
                    // The grid row is addressed by its SourceCompanyId, so the grid shows the new
                    // invoice id without reloading its data.
                    await GridSumary.SetRowDataAsync(lineSumary.SourceCompanyId, lineSumary);

                }

                // The current view becomes the full set, so later filter toggles start from these
                // updated rows.
                allGridLineSumary = GridLineSumary;
                // Clearing the selection means the next action starts with no companies selected.
                await GridSumary.ClearSelectionAsync();

                await GridSumary.Refresh();

                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignLastInvoice",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// Dispatches on the command column's Title. processedInvoiceLine is set to the clicked row
        /// first because ExcludeIncludeProcessedInvoiceLine reads it. Titles that match none of the
        /// three commands only trigger a re-render.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<ProcessedLine> args)
        {
            string command = args.CommandColumn.Title;
            processedInvoiceLine = args.RowData;
            if (command == "Edit")
            {
                // A ProductIdHalo of 0 stops the edit with a message, so the edit dialog only
                // opens for lines that have a product.
                if (processedInvoiceLine.ProductIdHalo == 0)
                {
                    await showMessage.ShowMessageError("Halo product is not assigned!");
                    return;
                }
               
                HaloCompanies = new List<HaloCustomer>();
                // HaloCompanies is reset to HaloCompaniesOriginal before the edit dialog opens.
                HaloCompanies = this.HaloCompaniesOriginal;
                
                ProcessedLineDto = new ProcessedLineDto();
                mapper.Map(processedInvoiceLine, ProcessedLineDto);
              
                // Products load lazily the first time they are needed, when HaloItems is still
                // null. Tax codes also reload when their list is empty.
                if (HaloItems == null) { await LoadHaloProducts();}

                if (HaloTaxCodes == null || HaloTaxCodes.Count == 0) { await LoadHaloTaxCodes(); }

                EditInvoiceLineVisible = true;
            }
            // Loads the products if needed, then looks up or seeds the product mapping and opens
            // the assign dialog.
            if (command == "Assign Halo Product")
            {
                if (HaloItems == null) { await LoadHaloProducts(); }

                await AsignProductProcessedInvoiceLine(processedInvoiceLine);
            }
            if (command == "Exclude/Include Line")
            {
                await ExcludeIncludeProcessedInvoiceLine();
                
            }

            StateHasChanged();
        }
       
        /// <summary>
        /// Maps the toolbar text to an export of the lines grid. Any other text falls through the
        /// switch and does nothing.
        /// </summary>
        public async void ToolbarClick(ClickEventArgs args)
        {
            switch (args.Item.Text)
            {
                case "PDF Export":
                    await GridLines.ExportToPdfAsync();
                    break;
                case "Excel Export":
                    await GridLines.ExportToExcelAsync();
                   
                    break;
                case "CSV Export":
                    await GridLines.ExportToCsvAsync();
                    break;
            }
        }
        /// <summary>
        /// Flips ExcludeLine on the current processed line and keeps an AssignmentCharge of type
        /// ExcludeLine in step with it. For example, an included line becomes excluded: a new
        /// charge is created and its Id is stored in AssignmentChargesId. An excluded line becomes
        /// included: AssignmentChargesId is cleared and the charge is deleted.
        /// </summary>
        private async Task ExcludeIncludeProcessedInvoiceLine()
        {

            try
            {
                ProcessedLineDto = new ProcessedLineDto();
                mapper.Map(processedInvoiceLine, ProcessedLineDto);

                // Records the state before the flip. A line that is excluded now is being included
                // again, so its charge must be deleted.
                bool DeletePrevius = false;

                if (ProcessedLineDto.ExcludeLine)
                {
                    DeletePrevius = true;
                }

                ProcessedLineDto.ExcludeLine = !ProcessedLineDto.ExcludeLine;

                var assignmentCharge = new AssignmentCharge()
                {
                    Id = Guid.NewGuid(),
                    TenantId = processedInvoiceLine.TenantId,
                    CompanyId = processedInvoiceLine.CompanyId,
                    Integration = processedInvoiceLine.IntegrationName,
                    IntegrationId = integration.Id,
                    SourceCompanyId = processedInvoiceLine.SourceCompanyId,
                    SourceCompanyName = processedInvoiceLine.SourceCompanyName,
                    SourceProductId = processedInvoiceLine.SourceProductId,
                    SourceProductName = processedInvoiceLine.SourceProductName,
                    TypeAssignment = "ExcludeLine",
                    HaloCompanyIdDestination = processedInvoiceLine.HaloCompanyId,
                    HaloCompanyNameDestination = processedInvoiceLine.HaloCompanyName,
                };

                if (!DeletePrevius)
                {
                    // The charge's Id is stored on the line as AssignmentChargesId, which links
                    // the two and is what QueryCellInfoEvent checks when marking the company cell.
                    assignmentCharge.Id = Guid.NewGuid();
                    ProcessedLineDto.AssignmentChargesId = assignmentCharge.Id;
                }
                else { ProcessedLineDto.AssignmentChargesId = null; }

                // The line update runs before the assignment charge change. A failed update is
                // shown and ends the toggle, so the line and its charge stay in step.
                var updateInvoiceLine = await dataProcessingBillingBot.UpdateEditInvoiceLine(ProcessedLineDto);
                if (updateInvoiceLine.IsError)
                {
                    await showMessage.ShowMessageError(updateInvoiceLine.Message);
                    return;
                }

                if (DeletePrevius) {
                    // A failed delete or create is shown but not returned on, so the grid row
                    // below still takes the saved line.
                    var responseDelete = await dataProcessingBillingBot.DeleteAssignmentCharge(assignmentCharge);
                    if (responseDelete.IsError)
                    {
                        await showMessage.ShowMessageError(responseDelete.Message);
                    }
                }

                else {
                    var responseCreate = await dataProcessingBillingBot.CreateAssignmentCharge(assignmentCharge);
                    if (responseCreate.IsError)
                    {
                        await showMessage.ShowMessageError(responseCreate.Message);
                    }
                }
                   

                // The grid row is replaced by the line returned from the update, addressed by its
                // Id.
                await GridLines.SetRowDataAsync(updateInvoiceLine.Entry.Id, updateInvoiceLine.Entry);

                await GridLines.ClearSelectionAsync();

                await GridLines.Refresh();
            }
            catch (Exception ex)
            {
                LogError log = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ExcludeIncludeProcessedInvoiceLine",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(log);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// Looks up the saved product mapping for the line's SourceProductId. A null mapProduct
        /// afterwards is treated as no mapping, and an unsaved ProductsIntegration is seeded from
        /// the line's source product id, name, SKU and the tenant. The assign-product dialog then
        /// opens with that value.
        /// </summary>
        private async Task AsignProductProcessedInvoiceLine(ProcessedLine processedInvoiceLine)
        {

            try
            {
                await GetMapProductByPax8Product(processedInvoiceLine.SourceProductId);
                if (mapProduct == null)
                {
                    mapProduct = new ProductsIntegration()
                    {
                        SourceProductId = processedInvoiceLine.SourceProductId,
                        SourceProductName = processedInvoiceLine.SourceProductName,
                        SourceSku = processedInvoiceLine.SourceSku,
                        TenantId = Guid.Parse(userData.TenantId)

                    };
                }
                AsignProductHaloVisible = true;
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AsignProductProcessedInvoiceLine",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// This overload handles selection in the processed-lines grid and only remembers the
        /// chosen line in processedInvoiceLine.
        /// </summary>
        public async Task RowSelectHandler(RowSelectEventArgs<ProcessedLine> args)
        {
            processedInvoiceLine = (ProcessedLine)args.Data.Clone();
        }
        /// <summary>
        /// Fetches one processed line by Id into processedInvoiceLine. On an error response the
        /// field keeps its previous value.
        /// </summary>
        private async Task LoadProcessedInvoiceLine(Guid Id)
        {
            try
            {
                BaseResponse<ProcessedLine> response = await dataProcessingBillingBot.GetProcessedInvoiceLine(userData, Id.ToString());
                if (response.IsError) { await showMessage.ShowMessageError(response.Message); return; }
                
                processedInvoiceLine = response.Entry;
            }
            catch (Exception ex)
            {
                LogError log = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadProcessedInvoiceLine",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(log);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// Sets mapProduct from the service entry. On an error response it keeps its previous
        /// value.
        /// </summary>
        private async Task GetMapProductByPax8Product(string IdPax8)
        {
            try
            {
                var response = await dataProcessingBillingBot.GetMapProductByPax8Product(userData, IdPax8);
                if (response.IsError) { await showMessage.ShowMessageError(response.Message); return; }

                mapProduct = response.Entry;
               
            }
            catch (Exception ex)
            {
                LogError log = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.GetMapProductByPax8Product",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(log);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");
            }
        }
        /// <summary>
        /// The option "All Records" clears every filter on the lines grid. Any other value filters
        /// StateLine with contains, so it matches each state that has the value as a substring.
        /// </summary>
        private async Task ChangeStateLine(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Data> args)
        {
            if (args.Value == "All Records")
            {
                await GridLines.ClearFilteringAsync();
            }
            else
            {
                await GridLines.FilterByColumnAsync("StateLine", "contains", args.Value);
            }
        }
        /// <summary>
        /// Adds the e-attr-assignmentcharge class to the SourceCompanyName cell of lines that have
        /// an AssignmentChargesId, so lines with a charge stand out.
        /// </summary>
        private void QueryCellInfoEvent(QueryCellInfoEventArgs<ProcessedLine> args)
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
        /// Runs when the assign-company dialog closes. If it returned a CompanyId, the company is
        /// reloaded and its ids and name are copied onto every shown line and the summary row with
        /// the matching IntegrationCompanyId. Every path, including the catch, returns false.
        /// </summary>
        public async Task<bool> CloseAsignCompanyHalo(ResponseUpdateCompanyDto responseUpdateCompanyDto)
        {
            try
            {
                AsignCompanyHaloVisible = false;
                if (!string.IsNullOrEmpty(responseUpdateCompanyDto.CompanyId))
                {
                    // new Guid throws on a CompanyId that is not a valid Guid, and the catch below
                    // logs and shows that error.
                    await LoadCompany(new Guid(responseUpdateCompanyDto.CompanyId));
                    if (!string.IsNullOrEmpty(company.IntegrationCompanyId))
                    {
                        // Only lines in the current GridData view are matched, by SourceCompanyId
                        // against the company's IntegrationCompanyId.
                        var linesEdited = GridData.Where(p => p.SourceCompanyId == company.IntegrationCompanyId).ToList();

                        foreach (var line in linesEdited)
                        {
                            line.CompanyId = company.Id;
                            line.HaloCompanyId = company.HaloCompanyId;
                            line.HaloCompanyName = company.HaloCompanyName;
                        }

                        ProcessedLineRequest linePartial = new() { LinesProcessed = linesEdited.ToList(), userData = userData };
                        var response = await dataProcessingBillingBot.UpdatePartialProcessedLines(linePartial);
                        // A failed partial update is shown, but the summary row is still changed
                        // on the page.
                        if (response.IsError) { await showMessage.ShowMessageError(response.Message);}

                        LineSumary lineSumary = GridLineSumary.FirstOrDefault(c => c.SourceCompanyId == company.IntegrationCompanyId);
                        lineSumary.CompanyId = company.Id;
                        lineSumary.HaloCompanyId = company.HaloCompanyId;
                        lineSumary.HaloCompanyName = company.HaloCompanyName;

                        await GridSumary.SetRowDataAsync(company.Id, lineSumary);

                    }
                    
                


                }

                await GridSumary.ClearSelectionAsync();

                await GridSumary.Refresh();

                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAsignCompanyHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");

                return false;
            }
        }
        /// <summary>
        /// Runs when the assign-invoice dialog closes. With update true, it reloads the company of
        /// the summary row saved at selection and writes that company's WorkingInvoice into the
        /// matching summary row as InvoiceIdAssing. Both paths return false.
        /// </summary>
        public async Task<bool> CloseAsignInvoiceHalo(bool update)
        {
            try
            {
                AsignInvoiceHaloVisible = false;
                if (update)
                {
                    await LoadCompany(LineSumary.CompanyId);
                    // The row is found by the reloaded company's IntegrationCompanyId, not by the
                    // saved LineSumary itself.
                    LineSumary lineSumary = GridLineSumary.FirstOrDefault(c => c.SourceCompanyId == company.IntegrationCompanyId);
                    lineSumary.InvoiceIdAssing = company.WorkingInvoice;
                    await GridSumary.SetRowDataAsync(company.Id, lineSumary);

                }

                // The summary selection is cleared and the grid refreshed whether or not an update
                // happened.
                await GridSumary.ClearSelectionAsync();

                await GridSumary.Refresh();

                return false;
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message  } - { ex.StackTrace }",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAsignInvoiceHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var msg = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{msg} {ex.Message}");

                return false;
                
            }
        }
    }
}

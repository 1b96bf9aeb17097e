using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Client.Shared;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using System.Collections.Generic;
using BillingBotWasm.Shared.Services;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Charts;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    using BillingBotWasm.Client.Repositories;
    using BillingBotWasm.Shared.DTOs.BillingBot;
    using BillingBotWasm.Shared.Services;
    using Blazored.LocalStorage;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Notifications;
    using static System.Runtime.InteropServices.JavaScript.JSType;
    using Microsoft.AspNetCore.Components.Routing;
    using Syncfusion.Blazor.Popups;
    using Microsoft.AspNetCore.WebUtilities;
    using Syncfusion.Blazor.Data.Internal;

    public partial class ReadToInvoice : ComponentBase
    {
        /// <summary>
        /// Refreshes products through the integration, then rebuilds the processed lines and
        /// summary from the service response. The second call is made only when the first reports
        /// no error.
        /// </summary>
        public async Task UpdateFromPax8()
        {
            try
            {
          

                // MonthProcess is copied before the check so the empty test and every later
                // service call use the same period value.
                userData.ProcessPeriod = MonthProcess;
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }
                // Both flags are raised before the service calls and lowered after the response
                // has been handled.
                loading = true;
                loadInvoiceLines = true;
                BaseResponse<List<ProductsIntegration>> responseIntegration = await dataProcessingBillingBot.UpdateProductsByIntegration(userData);
                if (responseIntegration.IsError == true)
                {
                    await showMessage.ShowMessageError(responseIntegration.Message);
                    return;
                }
                // Its response carries both the processed lines and the per-company summary used
                // below.
                var response = await dataProcessingBillingBot.UpdateProcessedInvoiceLines(userData);

                if (response.IsError == true)
                {
                    await showMessage.ShowMessageError(response.Message);
                }
                else
                {
                    // The unfiltered results are kept in allGridData and allGridLineSumary, so
                    // other methods here, such as the exclude and assignment actions, can search
                    // every line regardless of what the grid shows.
                    allGridData = response.Entry.LinesProcessed;
                    allGridLineSumary = response.Entry.LinesSumary;

                    // When BExcluded is false, summary rows with WithoutHalo "X" and lines with
                    // ExcludeCompany set are hidden; when true, everything is shown. The spread
                    // syntax builds new lists, so filtering the displayed sets never removes
                    // entries from the full ones.
                    if (!BExcluded)
                    {
                        GridLineSumary = [.. allGridLineSumary.Where(g => g.WithoutHalo != "X")];
                        GridData = [.. allGridData.Where(g => g.ExcludeCompany == false)];
                    }
                    else
                    {
                        GridLineSumary = [.. allGridLineSumary];
                        GridData = [.. allGridData];
                    }
                }

                loading = false;
                loadInvoiceLines = false;
       
            }
            catch (Exception ex)
            {
                // Builds an error record with a new id, the tenant parsed from userData, the
                // message with stack trace and the method name as source, stores it, then shows
                // the standard log message followed by the exception text. The same block closes
                // each action below, differing only in the source name.
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.UpdateFromPax8",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Same sequence as UpdateFromPax8, except that the lines come from dataProcessingTwilio
        /// and are shown unfiltered: GridData and allGridData are set to the same returned list,
        /// and BExcluded is not applied.
        /// </summary>
        public async Task UpdateFromTwilio()
        {
            try
            {
              
                userData.ProcessPeriod = MonthProcess;
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }
                loading = true;
                loadInvoiceLines = true;
                BaseResponse<List<ProductsIntegration>> responseIntegration = await dataProcessingBillingBot.UpdateProductsByIntegration(userData);
                if (responseIntegration.IsError == true)
                {
                    await showMessage.ShowMessageError(responseIntegration.Message);
                    return;
                }

                var response = await dataProcessingTwilio.UpdateProcessedInvoiceLines(userData);

                if (response.IsError == true)
                {
                    await showMessage.ShowMessageError(response.Message);
                }
                else
                {
                    GridData = response.Entry.LinesProcessed;
                    allGridData = response.Entry.LinesProcessed;
                    GridLineSumary = response.Entry.LinesSumary;
                }
                loading = false;
                loadInvoiceLines = false;

            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.UpdateFromTwilio",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Loads the lines already processed for the current period and switches the page from the
        /// ready-to-invoice view to the result grid.
        /// </summary>
        async Task ShowLinesToHalo()
        {
            try
            {
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }

                // The state "In_Progress" is written into userData before the request, so the
                // query is made with it, and it stays set on userData afterwards.
                userData.StateProcessed = "In_Progress";
                var response = await dataProcessingBillingBot.GetListHaloProcessedLines(userData);
                if (response.IsError == true)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }
                // The view switch happens only after a successful response; on error the current
                // view stays as it is.
                haloProcessedLineResponse = response.Entry;
                ReadToInvoiceVisible = false;
                DisplayGridHaloVisible = true;

            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ShowLinesToHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Posts the rows selected in GridLines as invoices. Checks run in this order: a period is
        /// set, at least one row is selected, every row has a CompanyId, and ValidateLinesToHalo
        /// accepts the companies' invoice settings; only then is the request posted.
        /// </summary>
        async Task ProcessLinesToHalo()
        {
            try
            {
                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }

                var linesInvoiceSelected = await GridLines.GetSelectedRecordsAsync();

                if (linesInvoiceSelected.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }


                // BuildingInvoicesVisible is raised here and lowered on each of the return paths
                // that follow, and after success.
                BuildingInvoicesVisible = true;

                // A single row without a CompanyId makes the whole request fail; no subset of the
                // selection is posted.
                if (linesInvoiceSelected.Where(l => l.CompanyId == null).ToList().Count > 0)
                {
                    BuildingInvoicesVisible = false;
                    await showMessage.ShowMessageError("!Error. Some selected records do not have a company assigned");
                    return;
                }

                HaloPostInvoiceRequest haloPostInvoiceRequest = new HaloPostInvoiceRequest();
                haloPostInvoiceRequest.userData = userData;
                haloPostInvoiceRequest.ProcessedLines = linesInvoiceSelected;

                if (await ValidateLinesToHalo(linesInvoiceSelected) == false)
                {
                    BuildingInvoicesVisible = false;
                    return;
                }
                var responseHaloInvoice = await dataProcessingBillingBot.PostHaloInvoiceAsync(haloPostInvoiceRequest);

                if (responseHaloInvoice.IsError)
                {
                    BuildingInvoicesVisible = false;
                    await showMessage.ShowMessageError(responseHaloInvoice.Message);
                    return;
                }

                // Processed lines are reloaded before the result is shown, so the ready-to-invoice
                // grid reflects the post, while the result grid is fed from the post response
                // itself.
                await LoadProcessedLines();

                haloProcessedLineResponse = responseHaloInvoice.Entry;
                BuildingInvoicesVisible = false;
                // UpdateLinesInvoiceHalo is set only on this path; ShowLinesToHalo opens the same
                // view without setting it.
                UpdateLinesInvoiceHalo = true;
                ReadToInvoiceVisible = false;
                DisplayGridHaloVisible = true;
            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ProcessLinesToHalo",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Checks company by company that the invoice a company's lines would target exists,
        /// showing a message and returning false at the first company set to target a recurring
        /// invoice without having one. Lines are grouped by CompanyId, and each group is judged by
        /// its company's settings, which LoadCompany loads into the shared company field.
        /// </summary>
        async Task<bool> ValidateLinesToHalo(List<ProcessedLine> linesInvoiceSelected)
        {
            bool ValidProcess = true;
            //group by company
            var linesInvoices = linesInvoiceSelected.GroupBy(p => new { p.CompanyId });

            bool AssignLastInvoice = false;
            bool AssignRecurringInvoice = false;

            foreach (var lineTargeted in linesInvoices)
            {
                Guid? IdCompany = lineTargeted.Key.CompanyId;

                // Integration flags are the default for each group when an integration is loaded;
                // if integration is null, the flags keep whatever the previous group left,
                // starting from false.
                if (integration != null)
                {
                    AssignLastInvoice = (bool)integration.AssignLastInvoice;
                    AssignRecurringInvoice = (bool)integration.AssignRecurringInvoice;
                }

                // Each group is judged by its first line only: if that line has ExcludeCompany
                // set, the whole company is skipped without validation.
                if (lineTargeted.First().ExcludeCompany == false)
                {
                    await LoadCompany(IdCompany);

                    var workingInvoice = 0;
                    if (company != null)
                    {
                        // When CancelGlobalInvoiceAssignment is true, the company's own flags
                        // replace the integration defaults for this group.
                        if (company.CancelGlobalInvoiceAssignment == true)
                        {
                            AssignLastInvoice = (bool)company.AssignLastInvoice;
                            AssignRecurringInvoice = (bool)company.AssignRecurringInvoice;
                        }

                        // Companies excluded from invoicing pass without any invoice check.
                        if (company.ExcludeFromInvoice == true)
                        {
                            continue;
                        }

                        // The working invoice is used only when positive, so a stored "0" leaves
                        // workingInvoice at 0. int.Parse throws on a non-numeric value, which
                        // reaches the catch block of ProcessLinesToHalo.
                        if (AssignLastInvoice == true)
                        {
                            if (company.WorkingInvoice != null)
                            {
                                int workingInvoiceMasur = int.Parse(company.WorkingInvoice);
                                if (workingInvoiceMasur > 0)
                                {
                                    workingInvoice = workingInvoiceMasur;
                                }
                            }
                        }

                        // When both flags are set, the recurring invoice overrides the working
                        // invoice. Example: AssignLastInvoice true with WorkingInvoice "57", and
                        // AssignRecurringInvoice true with RecurringInvoice null, gives
                        // workingInvoice 57, so the check below passes; with WorkingInvoice "0" it
                        // stays 0 and validation fails.
                        if (AssignRecurringInvoice == true)
                        {
                            if (company.RecurringInvoice != null)
                            {
                                workingInvoice = int.Parse(company.RecurringInvoice);
                            }
                        }
                    }

                    // Only recurring-invoice mode is enforced: a company targeting only its last
                    // invoice passes even with workingInvoice 0. The loop stops at the first
                    // failure, so at most one company is reported per call.
                    if (AssignRecurringInvoice == true && workingInvoice == 0)
                    {
                        await showMessage.ShowMessageError(
                            company.HaloCompanyName + " doesn't have a recurring invoice assigned, but is set to target Recurring Invoice. Please map a recurring invoice for this client on the Client Management screen and try again."
                        );
                        ValidProcess = false;
                        break;
                    }
                }
            }

            return ValidProcess;
        }

        /// <summary>
        /// For each company row selected in GridSumary, collects the lines in allGridData with the
        /// same SourceCompanyId and StateLine "Pending", adds them to LinesAssignmentCharges, and
        /// opens the assignment dialog in company mode.
        /// </summary>
        async Task AssignmentChargesCompany()
        {
            try
            {
                var linesCompanies = await GridSumary.GetSelectedRecordsAsync();

                if (linesCompanies.Count == 0)
                {
                    await showMessage.ShowMessageError("No company records selected");
                    return;
                }

                foreach (var companysumary in linesCompanies)
                {

                    // Matching uses the source company id and searches allGridData, so lines
                    // hidden from the displayed grid by the exclusion filter are collected too.
                    List<ProcessedLine> linesFromCompanyExternal = [.. allGridData.Where(g => g.SourceCompanyId == companysumary.SourceCompanyId && g.StateLine == "Pending")];

                    LinesAssignmentCharges.AddRange(linesFromCompanyExternal);

                }

                // Selected companies may have no pending lines at all, in which case the dialog is
                // not opened.
                if (LinesAssignmentCharges.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }

                // The two mode flags are set as a pair, so the dialog knows whether charges apply
                // per company or per selected product line.
                ProcessAssignmentChargesCompany = true;
                ProcessAssignmentChargesProduct = false;
                AssignmentChargesVisible = true;
            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignmentChargesCompany",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Product-level counterpart of AssignmentChargesCompany: the selected GridLines rows
        /// themselves are kept if Pending, replacing LinesAssignmentCharges, and the dialog opens
        /// in product mode.
        /// </summary>
        async Task AssignmentChargesProduct()
        {
            try
            {
                var lines = await GridLines.GetSelectedRecordsAsync();
                LinesAssignmentCharges = [.. lines.Where(g => g.StateLine == "Pending")];

                if (LinesAssignmentCharges.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected");
                    return;
                }

                ProcessAssignmentChargesCompany = false;
                ProcessAssignmentChargesProduct = true;
                AssignmentChargesVisible = true;
            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.AssignmentChargesProduct",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        private void ModifyFilter()
        {
            filterGrid = !filterGrid;
        }

        /// <summary>
        /// Handles a new integration choice, where value is the integration id as a string. The
        /// match's code and id are written into userData so later service calls target it; an
        /// unknown value only hides the selector.
        /// </summary>
        private async Task IntegrationChanged(string value)
        {
            // The CSV selector is hidden first and shown again only when the new integration is
            // "csv".
            ShowIntegrations = false;
            var Source = IntegrationsTenant.FirstOrDefault(item => item.Id.ToString() == value);
            if (Source != null)
            {
                valueIntegration = Source.Id.ToString();
                IntegrationsProcess = Source.CodeIntegration;

                userData.CodeIntegration = Source.CodeIntegration;

                userData.IntegrationId = Source.Id.ToString();

                userData.IntegrationIdReadToInvoice = Source.Id.ToString();

                // LoadIntegration must complete first, because the branch below reads
                // integration.CodeIntegration rather than the chosen Source.
                await LoadIntegration();
                loading = true;

                // A non-CSV integration loads its lines immediately; a "csv" integration instead
                // loads its CSV sources and shows the second selector, and its lines are loaded
                // once IntegrationCSVChanged receives one of them.
                if (integration.CodeIntegration != "csv")
                {
                    await LoadProcessedLines();
                    await SelectRecordNotMatched();
                }

                if (integration.CodeIntegration == "csv")
                {
                    await LoadIntegrationsCsvUnique();
                    ShowIntegrations = true;

                }
                loading = false;
            }
        }

        /// <summary>
        /// Stores the chosen CSV source id and sets FilterCSV in userData before reloading lines
        /// and not-matched records, so the reload is made with the CSV filter on.
        /// </summary>
        private async Task IntegrationCSVChanged(string value)
        {
            var Source = IntegrationsCSVProcess.FirstOrDefault(item => item.Id.ToString() == value);
            if (Source != null)
            {
                valueIntegrationCSV = Source.Id.ToString();
                userData.IntegrationCSVId = valueIntegrationCSV;
                userData.FilterCSV = true;
                loading = true;
                await LoadProcessedLines();
                await SelectRecordNotMatched();
                loading = false;
            }
        }

        /// <summary>
        /// Dispatches a summary-grid command by its column title. LineSumary is set to the clicked
        /// row first and is read by the dialogs this opens; a title matching none of the four
        /// commands only re-renders.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<LineSumary> args)
        {

            string command = args.CommandColumn.Title;

            LineSumary = args.RowData;

            if (command == "Edit Company")
            {
                // A HaloCompanyId of 0 blocks both editing and invoice assignment, with the
                // message treating the client as not mapped.
                if (LineSumary.HaloCompanyId == 0)
                {
                    await showMessage.ShowMessageError("Map the client before attempting to edit.");
                    return;
                }
                else
                {
                    await LoadCompany(LineSumary.CompanyId);
                    EditCompanyVisible = true;
                }
            }

            if (command == "Assign Invoice")
            {
                if (LineSumary.HaloCompanyId == 0)
                {
                    await showMessage.ShowMessageError("Map the client before attempting to assign a working invoice.");
                    return;
                }
                else
                {
                    await LoadCompany(LineSumary.CompanyId);

                    // Same precedence as in ValidateLinesToHalo: company flags apply only when
                    // CancelGlobalInvoiceAssignment is true, otherwise the integration's flags do.
                    // Recurring mode opens the recurring-invoice dialog; otherwise the client's
                    // invoices are loaded before the invoice picker opens.
                    if (company.CancelGlobalInvoiceAssignment == true)
                    {
                        if (company.AssignRecurringInvoice == true)
                        {
                            AssignRecurringInvoiceVisible = true;
                        }
                        else
                        {
                            await LoadInvoicesByClientHalo();
                            AsignInvoiceHaloVisible = true;
                            this.StateHasChanged();
                        }

                    }
                    else
                    {
                        if (integration.AssignRecurringInvoice == true)
                        {
                            AssignRecurringInvoiceVisible = true;
                        }
                        else
                        {
                            await LoadInvoicesByClientHalo();
                            AsignInvoiceHaloVisible = true;
                            this.StateHasChanged();
                        }
                    }


                }
            }

            if (command == "Map Halo Company")
            {

                // Mapping is offered only for rows that have no CompanyId yet.
                if (LineSumary.CompanyId != null)
                {
                    await showMessage.ShowMessageError("Client is already assigned!");
                    return;
                }
                else
                {
                    // A new company mapping is prepared in memory from the row's source id and
                    // name, with tenant and integration ids parsed from userData and
                    // WorkingInvoice "0"; it is not saved here.
                    company = new CompaniesIntegration()
                    {
                        Id = Guid.NewGuid(),
                        TenantId = Guid.Parse(userData.TenantId),
                        IntegrationId = Guid.Parse(userData.IntegrationId),
                        IntegrationCompanyId = LineSumary.SourceCompanyId,
                        IntegrationCompanyName = LineSumary.SourceCompanyName,
                        WorkingInvoice = "0"
                    };
                    await SelectRecordNotMatched();
                    SourceCompanyNameToBeAssigned = LineSumary.SourceCompanyName;
                    TypeSourceCompanyName = "Pax8";
                    AsignCompanyHaloVisible = true;
                }
            }

            // The row's current ExcludeFromInvoice value decides the direction, so the one button
            // switches between the two actions.
            if (command == "Exclude-Include Company")
            {
                if (LineSumary.ExcludeFromInvoice == true)
                {
                    await IncludedSourceCompany(LineSumary);

                }
                else
                {
                    await ExcludeSourceCompany(LineSumary);
                }
            }
            this.StateHasChanged();
        }

        /// <summary>
        /// Excludes a source company after confirmation. With no CompanyId, one assignment charge
        /// of type "ExcludeCompany" is created and every line of the company points to it;
        /// otherwise ExcludeFromInvoice is set on the stored company record. In both cases the
        /// company's lines are then saved through UpdatePartialProcessedLines.
        /// </summary>
        async Task ExcludeSourceCompany(LineSumary lineSumary)
        {
            try
            {
                var question = await JSRuntime.Confirm("Confirm", "Are you sure you want to deactivate this company?", TypeMessageSweetAlert.question);

                if (question == true)
                {
                    // The summary grid is hidden and the method yields once before the work; the
                    // grid is shown again after the lines are saved.
                    GridLinesSummaryVisible = false;
                    await Task.Delay(1);

                    // All lines of the source company are taken from allGridData, including those
                    // hidden from the display.
                    List<ProcessedLine> listProcessedLinesExcluded = [.. allGridData.Where(p => p.SourceCompanyId == lineSumary.SourceCompanyId)];

                    if (lineSumary.CompanyId == null)
                    {

                        AssignmentCharge assigmentCharge = new();

                        foreach (var processedLine in listProcessedLinesExcluded)
                        {
                            processedLine.ExcludeCompany = true;

                            // The charge is filled from the first line only, detected by its
                            // Integration still being null, so every line shares a single charge
                            // with one new Id.
                            if (assigmentCharge.Integration == null)
                            {
                                assigmentCharge.Id = Guid.NewGuid();
                                assigmentCharge.TenantId = processedLine.TenantId;
                                assigmentCharge.Integration = processedLine.IntegrationName;
                                assigmentCharge.IntegrationId = integration.Id;
                                assigmentCharge.SourceCompanyId = processedLine.SourceCompanyId;
                                assigmentCharge.SourceCompanyName = processedLine.SourceCompanyName;
                                assigmentCharge.TypeAssignment = "ExcludeCompany";
                            }
                            processedLine.AssignmentChargesId = assigmentCharge.Id;
                        }

                        // A failed create is reported but does not stop the line update below.
                        var resp = await dataProcessingBillingBot.CreateAssignmentCharge(assigmentCharge);
                        if (resp.IsError == true)
                        {
                            await showMessage.ShowMessageError(resp.Message);
                        }

                    }
                    else
                    {
                        // The stored company is fetched, flagged and written back; an error from
                        // either call is shown, and the lines are still saved afterwards.
                        var resp = await dataProcessingBillingBot.GetCompany(userData, lineSumary.CompanyId.ToString());

                        if (resp.IsError == true)
                        {
                            await showMessage.ShowMessageError(resp.Message);
                        }
                        else
                        {
                            var Company = resp.Entry;
                            Company.ExcludeFromInvoice = true;

                            var resp2 = await dataProcessingBillingBot.UpdateCompany(Company);
                            if (resp2.IsError == true)
                            {
                                await showMessage.ShowMessageError(resp2.Message);
                            }

                        }

                        foreach (var processedLine in listProcessedLinesExcluded)
                        {
                            processedLine.ExcludeCompany = !processedLine.ExcludeCompany;
                        }
                    }

                    var request = new ProcessedLineRequest()
                    {
                        LinesProcessed = listProcessedLinesExcluded,
                        userData = userData,
                    };

                    var response = await dataProcessingBillingBot.UpdatePartialProcessedLines(request);

                    if (response.IsError == true)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }
                    // The summary row is marked excluded locally whatever the service responses
                    // were; then the selection is cleared, the grid refreshed, and OnNotMatch runs
                    // last.
                    lineSumary.ExcludeFromInvoice = true;
                    GridLinesSummaryVisible = true;
                    await GridSumary.ClearSelectionAsync();
                    await GridSumary.Refresh();

                    await OnNotMatch();
                }
            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ExcludeSourceCompany",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }

        /// <summary>
        /// Reverses ExcludeSourceCompany after confirmation: with no CompanyId the exclusion charge
        /// is deleted; otherwise the company's ExcludeFromInvoice is cleared. The lines are then
        /// saved the same way.
        /// </summary>
        async Task IncludedSourceCompany(LineSumary lineSumary)
        {
            try
            {
                var question = await JSRuntime.Confirm("Confirm", "Are you sure you want to activate this company?", TypeMessageSweetAlert.question);

                if (question == true)
                {
                    GridLinesSummaryVisible = false;
                    await Task.Delay(1);

                    List<ProcessedLine> listProcessedLinesExcluded = [.. allGridData.Where(p => p.SourceCompanyId == lineSumary.SourceCompanyId)];

                    if (lineSumary.CompanyId == null)
                    {

                        // Only tenant, integration name, source company id and type are filled in;
                        // no new Id is created, and this charge is what DeleteAssignmentCharge
                        // receives.
                        AssignmentCharge assigmentCharge = new();

                        foreach (var processedLine in listProcessedLinesExcluded)
                        {
                            processedLine.ExcludeCompany = false;

                            if (assigmentCharge.Integration == null)
                            {
                                assigmentCharge.TenantId = processedLine.TenantId;
                                assigmentCharge.Integration = processedLine.IntegrationName;
                                assigmentCharge.SourceCompanyId = processedLine.SourceCompanyId;
                                assigmentCharge.TypeAssignment = "ExcludeCompany";
                            }
                        }
                        var resp = await dataProcessingBillingBot.DeleteAssignmentCharge(assigmentCharge);
                        if (resp.IsError == true)
                        {
                            await showMessage.ShowMessageError(resp.Message);
                        }

                    }
                    else
                    {
                        var resp = await dataProcessingBillingBot.GetCompany(userData, lineSumary.CompanyId.ToString());

                        if (resp.IsError == true)
                        {
                            await showMessage.ShowMessageError(resp.Message);
                        }
                        else
                        {
                            var Company = resp.Entry;
                            Company.ExcludeFromInvoice = false;

                            var resp2 = await dataProcessingBillingBot.UpdateCompany(Company);
                            if (resp2.IsError == true)
                            {
                                await showMessage.ShowMessageError(resp2.Message);
                            }

                        }

                        foreach (var processedLine in listProcessedLinesExcluded)
                        {
                            processedLine.ExcludeCompany = !processedLine.ExcludeCompany;
                        }
                    }

                    var request = new ProcessedLineRequest()
                    {
                        LinesProcessed = listProcessedLinesExcluded,
                        userData = userData,
                    };

                    var response = await dataProcessingBillingBot.UpdatePartialProcessedLines(request);

                    if (response.IsError == true)
                    {
                        await showMessage.ShowMessageError(response.Message);
                    }
                    // Unlike ExcludeSourceCompany, this ends with RefreshGridLines(false) instead
                    // of OnNotMatch.
                    lineSumary.ExcludeFromInvoice = false;
                    GridLinesSummaryVisible = true;
                    await GridSumary.ClearSelectionAsync();
                    await GridSumary.Refresh();

                    await RefreshGridLines(false);
                }
            }
            catch (Exception ex)
            {
                var _log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.IncludedSourceCompany",
                    TypeError = "Log_client",
                };
                await dataProcessingBillingBot.CreateLogError(_log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + ' ' + ex.Message);
            }
        }
    }

}

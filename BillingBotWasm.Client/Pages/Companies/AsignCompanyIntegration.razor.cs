/*
 * Code-behind for a dialog that links the Company passed in to one of the unassigned companies
 * listed in a grid. Clicking the grid's "Assign" command calls UpdateCompany, which saves the
 * link, loads the processed lines stored under the chosen company's id, re-points them at Company
 * and saves them. The parent supplies GridData and Company, and learns the result through
 * CloseAsignCompanyIntegration: true once the link is saved, false on a failed save or when the
 * dialog is dismissed.
 */
using System.Linq.Expressions;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.Companies
{
    public partial class AsignCompanyIntegration
    {
        [Inject] private IShowMessages showMessage {  get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [CascadingParameter] protected UserData userData { get; set; } = null!;
        [Parameter] public List<CompaniesUnassigned> GridData { get; set; } = null!;
        [Parameter] public CompaniesIntegration Company { get; set; } = null!;
        [Parameter] public Func<bool, Task<bool>> CloseAsignCompanyIntegration { get; set; } = null!;
        [Parameter] public bool AsignCompanyIntegrationVisible { get; set; } = false;

        SfGrid<CompaniesUnassigned> Grid = null!;
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;
        string ToastPosition = "Right";
        public ToastModel toastModel = new ToastModel();
        SfToast ToastObj = null!;
        /// <summary>
        /// Working buffer for the lines being moved, starting empty and refilled on each successful
        /// fetch in UpdateCompany.
        /// </summary>
        List<ProcessedLine> ProcessedLinesUpdate = new List<ProcessedLine>();

        public async void OnCommandClicked(CommandClickEventArgs<CompaniesUnassigned> args)
        {
            // Only the column titled "Assign" does work; any other command column just falls
            // through to the re-render.
            if (args.CommandColumn.Title == "Assign")
            {
                await UpdateCompany(args.RowData);
            }
            // Runs after the awaited update, so the grid re-renders once the assignment has
            // finished or failed.
            StateHasChanged();
        }

        /// <summary>
        /// Links the service-desk company to the chosen unmatched company, then moves that
        /// company's processed lines onto it. If the link is not saved the error is shown and the
        /// lines are left as they are; other failed calls are shown but the later steps still run.
        /// </summary>
        public async Task UpdateCompany(CompaniesUnassigned companyUnassigned)
        {
            try
            {
                // Cleared first, so the dialog is hidden on every path, including errors and
                // exceptions.
                AsignCompanyIntegrationVisible = false;

                // Company is changed before the save, so the update request carries the new link.
                Company.IntegrationCompanyId = companyUnassigned.IdCompany;
                Company.IntegrationCompanyName = companyUnassigned.NameCompany;

                var response = await dataProcessingBillingBot.UpdateCompany(Company);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    await CloseAsignCompanyIntegration(false);
                    return;
                }

                // HelpId carries the chosen company's id as the source company id for the line
                // query.
                userData.HelpId = companyUnassigned.IdCompany;
                BaseResponse<List<ProcessedLine>> responseProcessedLine = await dataProcessingBillingBot.GetListProcessedLinesXSourceCompanyId(userData);
                if (responseProcessedLine.IsError)
                {
                    await showMessage.ShowMessageError(responseProcessedLine.Message);
                }
                else 
                {
                    // If the fetch fails, the list keeps what it held before (empty on the first
                    // call), and that is what gets rewritten and sent below.
                    ProcessedLinesUpdate = responseProcessedLine.Entry!;
                }

                foreach (ProcessedLine processedLine in ProcessedLinesUpdate)
                {
                    // Each line takes Company's own id and Halo fields, so the lines follow the
                    // company they are now linked to.
                    processedLine.CompanyId = Company.Id;
                    processedLine.HaloCompanyId = Company.HaloCompanyId;
                    processedLine.HaloCompanyName = Company.HaloCompanyName;
                }
                BillingBotWasm.Shared.DTOs.BillingBot.ProcessedLineRequest update = new BillingBotWasm.Shared.DTOs.BillingBot.ProcessedLineRequest()
                {
                    LinesProcessed = ProcessedLinesUpdate,
                    userData = userData
                };
                var respUpdatePartialProcessedLines = await dataProcessingBillingBot.UpdatePartialProcessedLines(update);
                if (respUpdatePartialProcessedLines.IsError)
                {
                    await showMessage.ShowMessageError(respUpdatePartialProcessedLines.Message);
                }

                // Reports true even if the line fetch or update failed, because the link itself
                // was saved.
                await CloseAsignCompanyIntegration(true);
            }
            catch (Exception ex)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "AsignCompanyPax8.UpdateCompany",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                // The text from MessageLogError comes first, followed by the exception message.
                await showMessage.ShowMessageError((await showMessage.MessageLogError()) + " " + ex.Message);
            }
        }

        private async Task DialogClose(object args)
        {
            this.AsignCompanyIntegrationVisible = false;
            // Dismissing the dialog reports false, the same result as a failed save.
            await this.CloseAsignCompanyIntegration(false);
        }

        public async Task RowSelectHandler(RowSelectEventArgs<CompaniesUnassigned> args)
        {
        }

        private async Task ShowMessage(ToastModel _toastModel)
        {
            // ToastObj is declared null! and is not assigned here, so it must be set before this
            // runs.
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }
}

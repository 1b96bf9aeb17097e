/*
 * Backs a dialog where the user picks a company row to reassign a batch of processed billing lines
 * to it. Clicking the Assign command passes that row's company to UpdateProcessedLines. That
 * method builds assignment-charge rules from each line's current source data, overwrites the
 * lines' company fields, saves the lines, then creates the rules through the billing service. It
 * finally hides the dialog and reports true to the parent through CloseAssignmentCharges. The
 * ProcessAssignmentChargesCompany flag chooses between one company-level rule and one
 * product-level rule per line, and closing the dialog without assigning reports false.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public partial class AssignmentCharges
    {
        [Inject] private IShowMessages showMessage { get; set; }
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        private SfGrid<CompaniesIntegration> Grid;
        private SfGrid<ProcessedLine> GridLines;
        private SfToast ToastObj;
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;
        [CascadingParameter] protected BillingBotWasm.Shared.Services.UserData userData { get; set; }
        [Parameter] public List<CompaniesIntegration> GridData { get; set; }
        [Parameter] public List<ProcessedLine> LinesAssignmentCharges { get; set; }
        /// <summary>
        /// Called with true after an assignment and with false when the dialog is closed; the bool
        /// it returns is not read here.
        /// </summary>
        [Parameter] public Func<bool, Task<bool>> CloseAssignmentCharges { get; set; }
        [Parameter] public bool AssignmentChargesVisible { get; set; }
        /// <summary>
        /// When true, a single rule of type ChangeCompany with null product fields is produced;
        /// when false, every line yields its own ChangeProduct rule carrying the line's product.
        /// </summary>
        [Parameter] public bool ProcessAssignmentChargesCompany { get; set; }
        [Parameter] public bool ProcessAssignmentChargesProduct { get; set; }
        List<AssignmentCharge> listAssignmentCharges { get; set; } = new List<AssignmentCharge>();
        public ToastModel toastModel = new ToastModel();
        private string ToastPosition = "Right";

        public async void OnCommandClicked(CommandClickEventArgs<CompaniesIntegration> args)
        {
            // Only the command column titled Assign triggers an update; any other command just
            // rerenders.
            if (args.CommandColumn.Title == "Assign")
            {
                await UpdateProcessedLines(args.RowData);
            }
            // Runs after the awaited update, so the rerender shows the lines as already
            // reassigned.
            StateHasChanged();
        }
        public async Task UpdateProcessedLines(CompaniesIntegration company)
        {
            listAssignmentCharges = new List<AssignmentCharge>();
            // In company mode this flag stops rule creation after the first line, while every line
            // is still reassigned. For example, three lines give one rule in company mode and
            // three in product mode. With no lines, no rules are built and both requests are still
            // sent.
            var processofChanged = false;
            foreach (var item in LinesAssignmentCharges)
            {
                if (!processofChanged)
                {
                    // The rule is built before the line's source company fields are overwritten
                    // below, so it records the line's original source rather than the newly chosen
                    // company.
                    AssignmentCharge assignmentCharge = new AssignmentCharge()
                    {
                        Id = Guid.NewGuid(),
                        TenantId = item.TenantId,
                        CompanyId = company.Id,
                        Integration = item.IntegrationName,
                        //Origen
                        SourceCompanyId = item.SourceCompanyId,
                        SourceCompanyName = item.SourceCompanyName,
                        SourceProductId = ProcessAssignmentChargesCompany ? null : item.SourceProductId,
                        SourceProductName = ProcessAssignmentChargesCompany ? null : item.SourceProductName,
                        //Destino
                        TypeAssignment = ProcessAssignmentChargesCompany ? "ChangeCompany" : "ChangeProduct",
                        HaloCompanyIdDestination = company.HaloCompanyId,
                        HaloCompanyNameDestination = company.HaloCompanyName
                    };

                    listAssignmentCharges.Add(assignmentCharge);
                    if (ProcessAssignmentChargesCompany)
                    {
                        processofChanged = true;
                    }
                }
                // Every line moves to the chosen company, including lines that produced no rule in
                // company mode.
                item.CompanyId = company.Id;
                item.HaloCompanyId = company.HaloCompanyId;
                item.HaloCompanyName = company.HaloCompanyName;
                item.SourceCompanyId = company.IntegrationCompanyId;
                item.SourceCompanyName = company.IntegrationCompanyName;
            }

            ProcessedLineRequest processedLineRequest = new ProcessedLineRequest()
            {
                LinesProcessed = LinesAssignmentCharges,
                userData = userData
            };
            // Lines are saved before rules are created; an error here is shown to the user but
            // does not stop the rule request.
            var responseUpdateLine = await dataProcessingBillingBot.UpdatePartialProcessedLines(processedLineRequest);
            if (responseUpdateLine.IsError)
            {
                await showMessage.ShowMessageError(responseUpdateLine.Message);
            }

            // Rules collect in a field that this method resets at its start, so only the rules of
            // this assignment are sent.
            AssignmentchargesRequest assignmentchargesRequest = new AssignmentchargesRequest
            {
                AssignmentCharges = listAssignmentCharges, userData = userData
            };
            var response_assingmentCharges = await dataProcessingBillingBot.CreateAssignmentChargesTenant(assignmentchargesRequest);
            if (response_assingmentCharges.IsError)
            {
                await showMessage.ShowMessageError(response_assingmentCharges.Message);
            }
            // The dialog is hidden and the parent is told true even when either request returned
            // an error.
            AssignmentChargesVisible = false;
            await CloseAssignmentCharges.Invoke(true);
        }

        private async Task DialogClose(object args)
        {
            AssignmentChargesVisible = false;
            // Passing false tells the parent the dialog closed without an assignment being made.
            await CloseAssignmentCharges.Invoke(false);
        }
        public async Task RowSelectHandler(RowSelectEventArgs<CompaniesIntegration> args) { }
        private async Task ShowMessage(ToastModel _toastModel)
        {
            // Relies on ToastObj already holding the toast component instance when this is called.
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }
}

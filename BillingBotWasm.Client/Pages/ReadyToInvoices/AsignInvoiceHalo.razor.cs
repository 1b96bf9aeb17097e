/*
 * Code-behind for a dialog that lists Halo invoices in a Syncfusion grid and lets the user pick
 * one for the parent-supplied company. Clicking the grid's "Assign" command stores that invoice's
 * Id on the company, saves the company through DataProcessingBillingBot, and then calls the
 * parent's CloseAsignInvoiceHalo callback with true. Closing the dialog any other way calls the
 * same callback with false. An exception during assignment is logged with the user's tenant id and
 * shown as an error message.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public partial class AsignInvoiceHalo
    {
        SfGrid<HaloInvoice> Grid;
        [CascadingParameter] protected UserData userData { get; set; }
        [Parameter] public List<HaloInvoice> GridData { get; set; }
        [Parameter] public CompaniesIntegration Company { get; set; }
        [Inject] private IShowMessages showMessage { get; set; }
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Parameter] public Func<bool, Task<bool>> CloseAsignInvoiceHalo { get; set; }
        [Parameter] public bool AsignInvoiceHaloVisible { get; set; } = false;
        private bool loading { get; set; } = false;
        private TextAlign center = TextAlign.Center; 
        private TextAlign right = TextAlign.Right;
        public ToastModel toastModel = new ToastModel();
        private Syncfusion.Blazor.Grids.TextAlign left;
        private string ToastPosition { get; set; } = "Right";
        private SfToast ToastObj;

        /// <summary>
        /// Only the command column titled "Assign" starts an assignment; any other command just
        /// re-renders the component.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloInvoice> args)
        {
            if (args.CommandColumn.Title == "Assign")
            {
                await CreateCompany(args.RowData);
            }

            StateHasChanged();
        }

        public async Task CreateCompany(HaloInvoice haloInvoice)
        {
            try
            {
                AsignInvoiceHaloVisible = false;
                // WorkingInvoice holds the invoice Id as text, so Id is converted with ToString
                // before saving.
                Company.WorkingInvoice = haloInvoice.Id.ToString();

                var query = await dataProcessingBillingBot.UpdateCompany(Company);
                // A failed update only shows its message; execution continues and the parent is
                // still told true below.
                if (query.IsError) await showMessage.ShowMessageError(query.Message);

                await CloseAsignInvoiceHalo(true);
            }
            catch (Exception e)
            {
                // The log entry's tenant comes from the cascaded userData, and the message joins
                // the exception text with its stack trace.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + e.Message + " - " + e.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "AsignInvoiceHalo.CreateCompany",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                // On this path CloseAsignInvoiceHalo is not called, so the parent receives neither
                // true nor false.
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {e.Message}");
                return;
            }
        }
        public async Task RowSelectHandler(RowSelectEventArgs<HaloInvoice> args)
        {
        }
        /// <summary>
        /// Reports false to the parent, unlike the true sent after an assignment attempt.
        /// </summary>
        async Task DialogClose(object args)
        {
            AsignInvoiceHaloVisible = false;
            await CloseAsignInvoiceHalo(false);
        }
        /// <summary>
        /// ToastObj is set from the component reference in the markup, so this works only after the
        /// component has rendered.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel) => await ToastObj.ShowAsync(_toastModel);
    }
}

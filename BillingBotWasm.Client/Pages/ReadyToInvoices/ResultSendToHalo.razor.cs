/*
 * Backs a results dialog that lists the invoice items passed in by the parent and lets the user
 * open any row as a full invoice. A grid command click stores the clicked row and loads that
 * invoice's details from Halo. It then sets the flag that shows the invoice view. Load errors are
 * shown to the user, and exceptions are also written to the BillingBot error log under the user's
 * tenant. Closing the dialog hands control back to the parent through a callback.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Services;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using static System.Net.Mime.MediaTypeNames;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Authorization;
using BillingBotWasm.Shared.Entities;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public partial class ResultSendToHalo
    {
        [Inject] IShowMessages showMessage { get; set; }
        [Inject] DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject] DataProcessingBillingBot dataProcessingBillingBot { get; set; }

        /// <summary>
        /// Holds the clicked row first, then is replaced by the invoice that was loaded, if loading
        /// succeeds.
        /// </summary>
        private HaloInvoiceItems haloInvoiceItems { get; set; } = new HaloInvoiceItems();
        [CascadingParameter] protected UserData userData { get; set; }
        [Parameter] public List<HaloInvoiceItems> GridData { get; set; }        
        [Parameter] public EventCallback CloseResultSendToHalo { get; set; }

        private SfGrid<HaloInvoiceItems> Grid;
        private TextAlign center = TextAlign.Center;
        private TextAlign left = TextAlign.Left;
        private TextAlign right = TextAlign.Right;

        [Parameter] public bool ResultSendToHaloVisible { get; set; }
        public ToastModel toastModel = new();
        private string ToastPosition = "Right";
        private SfToast? ToastObj;

        private bool ShowInvoiceHaloVisible { get; set; } = false;

        public async void OnCommandClicked(CommandClickEventArgs<HaloInvoiceItems> args)
        {
            // The command is matched by its column title, so only a column titled exactly "Show
            // Invoice" triggers loading.
            var strcommand = args.CommandColumn.Title;
            haloInvoiceItems = args.RowData;

            if (strcommand == "Show Invoice")
            {
                // The view is opened even when loading fails or is skipped, in which case it still
                // holds the clicked grid row.
                await LoadInvoiceHaloById(haloInvoiceItems.id);
                ShowInvoiceHaloVisible = true;
                StateHasChanged();
            }
        }

        private async Task LoadInvoiceHaloById(int? Id)
        {
            try
            {

                // The sign of the id picks the source: 15 loads a normal invoice, -15 a recurring
                // one, and a null or 0 id matches neither branch.
                if (Id > 0)
                {
                    var resultInvoice = await dataProcessingHalo.GetInvoiceByIdAsync(userData, Id.ToString());
                    if (resultInvoice.IsError)
                    {
                        await showMessage.ShowMessageError(resultInvoice.Message);
                        return;
                    }

                    haloInvoiceItems = resultInvoice.Entry;
                }

                if (Id < 0)
                {
                    var resultInvoice = await dataProcessingHalo.GetRecurringInvoiceByIdAsync(userData, Id.ToString());
                    if (resultInvoice.IsError)
                    {
                        await showMessage.ShowMessageError(resultInvoice.Message);
                        return;
                    }
                    haloInvoiceItems = resultInvoice.Entry;
                }


            }
            catch (Exception ex)
            {
                // Guid.Parse throws if the tenant id is not a valid GUID, and that exception is
                // not caught here.
                var error = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.LoadProcessedLinesByHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(error);
                // Joins the shared log-error text with the exception message.
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
                return;
            }
        }


        private async Task DialogClose(object args)
        {
            // Clears the local flag, then notifies the parent so it can update its own visibility
            // state.
            ResultSendToHaloVisible = false;
            await CloseResultSendToHalo.InvokeAsync();
        }

        async Task ShowMessage(ToastModel _toastModel)
        {
            // Shows the given model through the toast component held in ToastObj.
            await ToastObj.ShowAsync(_toastModel);
        }
    }
}

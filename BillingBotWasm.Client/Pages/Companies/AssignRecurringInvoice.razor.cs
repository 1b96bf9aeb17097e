/*
 * Lets a user pick one of a company's recurring invoices from Halo and save it on the company
 * record. LoadRecords fetches that company's recurring invoices into GridData for the grid.
 * Clicking the "Assign" command stores the chosen invoice id on Company, sends the update and then
 * calls the parent's CloseAssignRecurringInvoice callback with true. Closing the dialog clears the
 * grid and the company and calls the callback with false. Exceptions are logged with the tenant id
 * and shown to the user.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;

namespace BillingBotWasm.Client.Pages.Companies;

public partial class AssignRecurringInvoice : ComponentBase
{
    [CascadingParameter]
    protected UserData userData { get; set; }

    [Parameter]
    public List<HaloRecurringInvoice> GridData { get; set; }

    [Inject]
    private IShowMessages showMessage { get; set; }

    [Parameter]
    public CompaniesIntegration Company { get; set; }

    [Inject]
    private DataProcessingHalo dataProcessingHalo { get; set; }

    [Inject]
    private DataProcessingBillingBot dataProcessingBillingBot { get; set; }

    /// <summary>
    /// The parent's callback. The bool is true after an assignment attempt (UpdateCompany) and
    /// false when the dialog is simply closed (DialogClose).
    /// </summary>
    [Parameter]
    public Func<bool, Task<bool>> CloseAssignRecurringInvoice { get; set; }

    [Parameter]
    public bool AssignRecurringInvoiceVisible { get; set; }

    SfGrid<HaloRecurringInvoice> Grid;

    TextAlign center = TextAlign.Center;
    TextAlign right = TextAlign.Right;

    public ToastModel toastModel = new();

    private string ToastPosition = "Right";
    private TextAlign left;
    private SfToast ToastObj;

    public async Task LoadRecords()
    {
        try
        {
            // The Halo company id is sent as a string. If Company is null, this line throws and
            // the catch below handles it.
            var responseInvoice = await dataProcessingHalo.GetHaloRecurringInvoicesByClientIdAsync(userData, Company.HaloCompanyId.ToString());
            // On an error response, GridData keeps whatever list it held before.
            if (responseInvoice.IsError)
            {
                await showMessage.ShowMessageError(responseInvoice.Message);
            }
            else
            {
                GridData = responseInvoice.Entry;
            }

            StateHasChanged();
        }
        catch (Exception ex)
        {

            // Builds a client-side log entry with the exception message and stack trace, tagged
            // with this method's name.
            var LogError = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "AssignRecurringInvoice.LoadRecords",
                TypeError = "Log_client"
            };

            await dataProcessingBillingBot.CreateLogError(LogError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            return;
        }

    }

    /// <summary>
    /// This is an async void event handler. Only the command column titled "Assign" triggers an
    /// update; any other command just re-renders.
    /// </summary>
    public async void OnCommandClicked(CommandClickEventArgs<HaloRecurringInvoice> args)
    {
        if (args.CommandColumn.Title == "Assign")
        {
            await UpdateCompany(args.RowData);


        }

        StateHasChanged();
    }

    public async Task UpdateCompany(HaloRecurringInvoice haloInvoiceRecord)
    {
        try
        {
            AssignRecurringInvoiceVisible = false;
            // The invoice id is stored on the company as a string.
            Company.RecurringInvoice = haloInvoiceRecord.id.ToString();
            var responseUpdateCompany = await dataProcessingBillingBot.UpdateCompany(Company);
            if(responseUpdateCompany.IsError)
            {
                await showMessage.ShowMessageError(responseUpdateCompany.Message);
            }
            // The callback still runs with true when the update returned an error, after that
            // message has been shown.
            await CloseAssignRecurringInvoice(true);
        }
        catch (Exception ex)
        {

            var LogError = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "AssignRecurringInvoice.UpdateCompany",
                TypeError = "Log_client"
            };

            await dataProcessingBillingBot.CreateLogError(LogError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            return;
        }

    }

    private async Task DialogClose(object args)
    {
        // Clears the list in place, so any other holder of the same list reference also sees it
        // empty.
        GridData.Clear();
        Company = null;
        AssignRecurringInvoiceVisible = false;
        await CloseAssignRecurringInvoice(false);
    }
    public async Task RowSelectHandler(RowSelectEventArgs<HaloRecurringInvoice> args)
    {

    }

    private async Task ShowMessage(ToastModel _toastModel)
    {
        // Displays the toast through the SfToast component reference.
        await ToastObj.ShowAsync(_toastModel);
    }
}

/*
 * Lets the user edit a company's invoice-assignment choice in a dialog and save it. When
 * parameters arrive, the component turns the company's three assignment flags into one
 * selected-option string. Save turns that string back into the flags, sends the company through
 * dataProcessingBillingBot, and then calls CloseEditCompany with true. Cancel and DialogClose hide
 * the dialog and call the same callback with false. Failures during the update are logged through
 * CreateLogError and shown through showMessage.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using AutoMapper;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Notifications;
using BillingBotWasm.Client.Helpers;
using System;
using BillingBotWasm.Client.Repositories;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Cards;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;

namespace BillingBotWasm.Client.Pages.Companies
{
    public partial class EditCompany
    {

       
        [CascadingParameter]
        protected UserData userData { get; set; }

        [Parameter]
        public CompaniesIntegration Company { get; set; }

        [Inject]
        private IShowMessages showMessage { get; set; }


        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }



        /// <summary>
        /// The bool tells the parent whether the company was saved (true) or the dialog was
        /// dismissed (false).
        /// </summary>
        [Parameter]
        public Func<bool, Task<bool>> CloseEditCompany { get; set; }


        [Parameter]
        public bool EditCompanyVisible { get; set; }

        public ToastModel toastModel = new ToastModel();

        string ToastPosition = "Right";



       
        /// <summary>
        /// Holds the selected option: "AssignNewInvoice", "AssignLastInvoice",
        /// "AssignRecurringInvoice", or empty when none is chosen.
        /// </summary>
        private string checkedValueAssignInvoice = string.Empty;


        protected override async Task OnParametersSetAsync()
        {
            // Resets the selection so a company with no flag set does not keep the previous
            // company's choice.
            checkedValueAssignInvoice = string.Empty;
          
            if (Company.AssignNewInvoice)
            {               
                checkedValueAssignInvoice = "AssignNewInvoice";
            }

            if (Company.AssignLastInvoice)
            {
                checkedValueAssignInvoice = "AssignLastInvoice";
            }

            // The flags are checked in order and the last true one wins. For example, if both
            // AssignNewInvoice and AssignRecurringInvoice are true, the result is
            // "AssignRecurringInvoice".
            if (Company.AssignRecurringInvoice)
            {                
                checkedValueAssignInvoice = "AssignRecurringInvoice";
            }

        }

        private async void Save()
        {

            EditCompanyVisible = false;
            // UpdateCompany is awaited first, so the parent is told true only after the update
            // attempt has finished, whether or not it succeeded.
            await UpdateCompany();
            await CloseEditCompany(true);
        }

        private async void Cancel()
        {
            EditCompanyVisible = false;
            await CloseEditCompany(false);
        }


        public async Task UpdateCompany()
        {

         
            try
            {
                // Clearing all three flags first leaves at most one true afterwards, and none if
                // the selection is empty.
                Company.AssignNewInvoice = false;
                Company.AssignLastInvoice = false;
                Company.AssignRecurringInvoice = false;


                if (checkedValueAssignInvoice == "AssignNewInvoice")
                {                 
                    Company.AssignNewInvoice = true;
                }

                if (checkedValueAssignInvoice == "AssignLastInvoice")
                {                   
                    Company.AssignLastInvoice = true;
                }

                if (checkedValueAssignInvoice == "AssignRecurringInvoice")
                {                   
                    Company.AssignRecurringInvoice = true;
                }





                BaseResponse<CompaniesIntegration> responseHttp = await dataProcessingBillingBot.UpdateCompany(Company);
                // An error response is shown to the user and the method returns without throwing,
                // so the caller still goes on.
                if (responseHttp.IsError)
                {
                    await showMessage.ShowMessageError(responseHttp.Message);
                    return;
                }

            }
            catch (Exception ex)
            {
                // The log entry records the tenant from the cascaded userData together with the
                // exception message and stack trace.
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = $"Editcompany.UpdateCompany",
                    TypeError = "Log_client"

                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        private async Task DialogClose(object args)
        {
            EditCompanyVisible = false;
            await CloseEditCompany(false);
        }

        SfToast ToastObj;
        /// <summary>
        /// ToastObj must be assigned before this is called.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);

        }
    }
}

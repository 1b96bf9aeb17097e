using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Notifications;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Services;
using BillingBotWasm.Client.Repositories;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace BillingBotWasm.Client.Pages.Companies
{
    public partial class AsignCompanyHalo
    {

        //For Syncfusion
        private SfGrid<HaloCustomer>? Grid;
        TextAlign right = TextAlign.Right;
        TextAlign center = TextAlign.Center;
        TextAlign left = TextAlign.Left;

        [CascadingParameter]
        protected UserData userData { get; set; }
        [Parameter]
        public List<HaloCustomer> GridData { get; set; }
        [Parameter]
        public CompaniesIntegration Company { get; set; }
        [Parameter]
        public Func<ResponseUpdateCompanyDto, Task<bool>> CloseAsignCompanyHalo { get; set; } = null!;
        [Parameter]
        //Is used to show and auto-unshow this screen.
        public bool AsignCompanyHaloVisible { get; set; }
        [Parameter]
        public string SourceCompanyNameToBeAssigned { get; set; } = null!;
        [Parameter]
        //This is used to identify if the user is creating a matching for one of the following registers: Company, COntract, ItemOnContract.
        public string TypeSourceCompanyName { get; set; } = null!;

        private CompaniesIntegration CompanyHalo { get; set; }

        /// <summary>
        /// async void because the grid event expects a void handler; exceptions not caught inside
        /// the two methods cannot be awaited by the caller.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloCustomer> args)
        {
            // Commands are told apart by Title, so these strings must match the Title values of
            // the command columns in the markup exactly.
            string comando = args.CommandColumn.Title;

            //If the user clicks on the "Assign to Halo" button.
            if (comando == "Assign To Halo")
            {
                //I use the Halo ID to read if I have the company already registered in my company table, if I don't have it, I create it.
                await CreateUpdateCompany(args.RowData);
            }

            //If the user clicks in the "Assign To Invoice".
            if (comando == "Assign To Invoice")
            {
                await UpdateCompanyToInvoice(args.RowData);
            }

            // Needed because async void gives Blazor no task to wait on before it renders again.
            StateHasChanged();

        }

        public async Task CreateUpdateCompany(HaloCustomer haloCustomer)
        {                        
            try
            {

                //Check if the source company has already been registered in HALO, validating by the Integration ID for HALO.
                CompanyHalo = new CompaniesIntegration();
                // Halo ids are numeric in HaloCustomer, so they are converted to string to match
                // the stored HaloCompanyId lookup.
                var company = await dataProcessingBillingBot.GetCompanyByHaloCompanyId(userData, Convert.ToString(haloCustomer.id));
                if (company.IsError)
                {
                    await showMessage.ShowMessageError(company.Message);
                }
                else
                {
                    CompanyHalo = company.Entry;
                }

                //Check if it needs to already exist on HALO this company or if it needs to create a new register.
                var boolCreate = false;
                Guid idReturned = Guid.Empty;
                // Create runs when no company is linked to this Halo id, or when the linked one
                // already has an IntegrationCompanyId; the update branch only fills a company
                // whose integration id is still null or empty.
                if(CompanyHalo == null || (CompanyHalo != null && !String.IsNullOrEmpty(CompanyHalo.IntegrationCompanyId)))
                {
                    boolCreate = true;
                }

                //If we don't have registered in Halo, we have to create the company.
                //If we have registered in Halo, we have to update the undefined integration company.
                if (boolCreate == true)
                {
                    //We have to update the company with a integration.
                    Company.HaloCompanyId = haloCustomer.id;
                    Company.HaloCompanyName = haloCustomer.name;
                    var CompanyReturned = await dataProcessingBillingBot.CreateCompany(Company);                    
                    if (CompanyReturned.IsError)
                    {
                        await showMessage.ShowMessageError(CompanyReturned.Message);
                    }
                    //Save the value of the Invoice Company created in BBOT to return to the Wizard.
                    idReturned = CompanyReturned.Entry.Id;

                }
                else
                {
                    //We have to update a company without integration.
                    CompanyHalo.IntegrationCompanyName = Company.IntegrationCompanyName; //This is the Company Name created in the Intigration Client.
                    CompanyHalo.IntegrationCompanyId = Company.IntegrationCompanyId;  //--This is the Company Id created in the Intigration Client.
                    var CompanyReturned = await dataProcessingBillingBot.UpdateCompany(CompanyHalo);
                    if (CompanyReturned.IsError)
                    {
                        await showMessage.ShowMessageError(CompanyReturned.Message);
                    }
                    else
                    {
                        //Save the Invoice Company Id to return the value in the Wizard.
                        idReturned = CompanyHalo.Id;
                    }

                }

                //We return the Id of the new Invoice Company that was found based on the HALO company selected in the Wizard.
                ResponseUpdateCompanyDto data = new ResponseUpdateCompanyDto();
                data.CompanyId = idReturned.ToString();

                // Hidden before the callback so the dialog is closed whatever the wizard does with
                // the result.
                AsignCompanyHaloVisible = false;
                await CloseAsignCompanyHalo(data);
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "AsignCompanyHalo.CreateCompany",
                    TypeError = "Log_client",
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                // Any failure inside the try is both logged and shown, and the dialog stays open
                // with no callback.
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
            return;
        }


        public async Task UpdateCompanyToInvoice(HaloCustomer haloCustomer)
        {            
            try
            {

                //Search in the Invoice App, the the company by the Halo Customer Id

                CompanyHalo = new CompaniesIntegration();
                var company = await dataProcessingBillingBot.GetCompanyByHaloCompanyId(userData, Convert.ToString(haloCustomer.id));
                if (company.IsError)
                {
                    await showMessage.ShowMessageError(company.Message);
                }
                else
                {
                    CompanyHalo = company.Entry;
                }

                if(CompanyHalo == null)
                {
                    await showMessage.ShowMessageError("Error reading Halo company");
                    // The dialog is not hidden on this path, unlike the success path.
                    await CloseAsignCompanyHalo(null);
                    return;
                }

                AsignCompanyHaloVisible = false;

                //We return the Id of the new Invoice Company that was found based on the HALO company selected in the Wizard.
                ResponseUpdateCompanyDto data = new ResponseUpdateCompanyDto();
                data.CompanyId = CompanyHalo.Id.ToString();
                //To know which source item are we referring in the Wizard.
                data.SourceCompanyName = SourceCompanyNameToBeAssigned;
                
                await CloseAsignCompanyHalo(data);
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "AsignCompanyHalo.UpdateCompanyToInvoice",
                    TypeError = "Log_client",
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
            return;
        }

        private async Task DialogClose(object args)
        {
            AsignCompanyHaloVisible = false;
            // Closing without a pick sends an empty DTO, not null, so the wizard sees CompanyId
            // unset.
            await CloseAsignCompanyHalo(new ResponseUpdateCompanyDto());
        }

        public async Task RowSelectHandler(RowSelectEventArgs<HaloCustomer> args)
        { }

        //For Notifications

        private SfToast ToastObj;
        public ToastModel toastModel = new();
        private string ToastPosition = "Right";

        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);
        }
    }
}

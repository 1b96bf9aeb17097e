/*
 * Drives a Blazor dialog in which the user picks a Halo customer from a Syncfusion grid and links
 * it to the company named by SourceCompanyNameToBeAssigned. Grid command buttons are routed by
 * their column title to one of two flows. Both flows read or write company records through
 * dataProcessingBillingBot, set the visibility flag to false and then report the chosen company Id
 * to the parent through the CloseAsignCompanyHalo callback. A failed service response is shown as
 * a message and leaves the dialog open. An exception is written with CreateLogError and then
 * shown.
 */
#pragma warning disable 1591
namespace BillingBotWasm.Client.Pages.IngramMicro
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.JSInterop;
    using System.Net.Http;
    using System.Net.Http.Json;
    using BillingBotWasm.Shared;
    using BillingBotWasm.Client;
    using BillingBotWasm.Client.Repositories;
    using BillingBotWasm.Client.Helpers;
    using System.Collections.Generic;
    using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
    using Syncfusion.Blazor.Data;
    using BillingBotWasm.Shared.Services;
    using BillingBotWasm.Shared.Entities;
    using BillingBotWasm.Shared.DTOs.Halo;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Popups;
    using Microsoft.AspNetCore.Components.Authorization;
    using BillingBotWasm.Shared.DTOs.BillingBot;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Splitter;
    using BillingBotWasm.Shared.DTOs.Integrations;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Notifications;
    using System.Linq;


    public partial class AssignIngramCompanyToHalo
    {
        private SfGrid<HaloCustomer> Grid;
        private TextAlign right { get; set; } = TextAlign.Right;
        private TextAlign center { get; set; } = TextAlign.Center;
        private TextAlign left { get; set; } = TextAlign.Left;
        protected SfToast ToastObj;
        /// <summary>
        /// Shows a toast through the SfToast reference, so ToastObj must already be assigned before
        /// this is called.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);
        }

        [CascadingParameter]
        protected UserData userData { get; set; }
        [Inject] private IShowMessages showMessage { get; set; }
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Parameter] public List<HaloCustomer> GridData { get; set; }
        [Parameter] public CompaniesIntegration Company { get; set; }
        /// <summary>
        /// Supplied by the parent. It receives a DTO carrying the chosen company Id, null when
        /// UpdateCompanyToInvoice finds no company, or an empty DTO from DialogClose.
        /// </summary>
        [Parameter] public Func<ResponseUpdateCompanyDto, Task<bool>> CloseAsignCompanyHalo { get; set; }
        [Parameter] public bool AsignCompanyHaloVisible { get; set; }
        /// <summary>
        /// Matched case-insensitively against IntegrationCompanyName in CreateUpdateCompany, and
        /// returned as SourceCompanyName by UpdateCompanyToInvoice.
        /// </summary>
        [Parameter] public string SourceCompanyNameToBeAssigned { get; set; }
        [Parameter] public string TypeSourceCompanyName { get; set; }

        private CompaniesIntegration CompanyHalo { get; set; }

        /// <summary>
        /// The two title checks are exact, case-sensitive and independent. A column with any other
        /// title runs neither flow and only triggers the re-render.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloCustomer> args)
        {
            string comando = args.CommandColumn.Title;
            if (comando == "Assign To Client")
            {
                await CreateUpdateCompany(args.RowData);
            }
            if (comando == "Assign To Invoice")
            {
                await UpdateCompanyToInvoice(args.RowData);
            }


            // Re-renders after the awaited flow, because the flows change AsignCompanyHaloVisible.
            StateHasChanged();

        }

        /// <summary>
        /// Returns the Id of an existing integration company when one matches the source name.
        /// Otherwise it stamps the Halo customer's id and name onto Company and creates it. For
        /// example, with source "Contoso" and an existing entry "contoso", that entry's Id is
        /// returned and nothing is created.
        /// </summary>
        public async Task CreateUpdateCompany(HaloCustomer haloCustomer)
        {
            try
            {
                var companies = await dataProcessingBillingBot.GetCompaniesAndUnassignedByIntegration(userData);

                // An empty list skips the matching step and goes straight to the create block
                // below. A null list throws and ends in the catch block.
                if (companies.Entry.companiesIntegration.Count > 0)
                {
                    // If several entries share the name, the first one in list order is used.
                    var company = companies.Entry.companiesIntegration.FirstOrDefault(c => string.Equals(c.IntegrationCompanyName, SourceCompanyNameToBeAssigned, StringComparison.OrdinalIgnoreCase));

                    if (company != null)
                    {
                        ResponseUpdateCompanyDto response = new ResponseUpdateCompanyDto();
                        // The existing record is returned as it is. Its Halo fields are not
                        // updated and CreateCompany is not called.
                        response.CompanyId = company.Id.ToString();

                        //Dialog
                        AsignCompanyHaloVisible = false;
                        await CloseAsignCompanyHalo(response);
                    }
                    else
                    {
                        //Atualizar
                        Company.HaloCompanyId = haloCustomer.id;
                        Company.HaloCompanyName = haloCustomer.name;
                        var responseCompany = await dataProcessingBillingBot.CreateCompany(Company);
                        if (responseCompany.IsError)
                        {
                            // Returns before the close callback, so the dialog stays open after
                            // the error message.
                            await showMessage.ShowMessageError(responseCompany.Message);
                            return;
                        }

                        ResponseUpdateCompanyDto response = new ResponseUpdateCompanyDto();
                        response.CompanyId = responseCompany.Entry.Id.ToString();

                        //Dialog
                        AsignCompanyHaloVisible = false;
                        await CloseAsignCompanyHalo(response);
                    }
                    // Stops the non-empty case from falling through into the create block, which
                    // is only for an empty list.
                    return;
                }
                // Same steps as the else branch above, reached only when there are no integration
                // companies.
                Company.HaloCompanyId = haloCustomer.id;
                Company.HaloCompanyName = haloCustomer.name;
                var responseCompanyException = await dataProcessingBillingBot.CreateCompany(Company);
                if (responseCompanyException.IsError)
                {
                    await showMessage.ShowMessageError(responseCompanyException.Message);
                    return;
                }

                ResponseUpdateCompanyDto responseFinal = new ResponseUpdateCompanyDto();
                responseFinal.CompanyId = responseCompanyException.Entry.Id.ToString();
                //Dialog

                ResponseUpdateCompanyDto responseCloseFinal = responseFinal;
                AsignCompanyHaloVisible = false;
                await CloseAsignCompanyHalo(responseCloseFinal);
            }
            catch (Exception e)
            {
                // Guid.Parse needs userData.TenantId to be a GUID string. Otherwise it throws from
                // inside this handler, before the log is written.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {e.Message} - {e.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = $"AssignIngramCompanyToHalo.CreateCompany",
                    TypeError = "Log_client",

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mensagem = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{mensagem} {e.Message}");
            }
        }
        /// <summary>
        /// Looks up the BillingBot company already linked to this Halo customer id. It returns that
        /// company's Id together with the source name, so the parent can attach the source company
        /// to it for invoicing.
        /// </summary>
        public async Task UpdateCompanyToInvoice(HaloCustomer haloCustomer)
        {
            try
            {
                CompanyHalo = new CompaniesIntegration();

                var companyByIntegrationCompanyName = await dataProcessingBillingBot.GetCompanyByHaloCompanyId(userData, haloCustomer.id.ToString());

                // A service error is shown and the method returns without calling the close
                // callback.
                if (companyByIntegrationCompanyName.IsError)
                {
                    await showMessage.ShowMessageError(companyByIntegrationCompanyName.Message);
                    return;
                }
                else
                {
                    CompanyHalo = companyByIntegrationCompanyName.Entry;
                }

                // A successful call with no entry shows an error and passes null to the parent. It
                // does this without first setting the visibility flag to false.
                if (CompanyHalo == null)
                {
                    await showMessage.ShowMessageError("Error reading Halo company");
                    await CloseAsignCompanyHalo(null);
                    return;
                }
                //Dialog
                AsignCompanyHaloVisible = false;

                ResponseUpdateCompanyDto response = new ResponseUpdateCompanyDto();
                response.CompanyId = CompanyHalo.Id.ToString();
                // This is the only flow that fills SourceCompanyName, and the parent can use it to
                // tell this result apart from a client assignment.
                response.SourceCompanyName = SourceCompanyNameToBeAssigned;

                await CloseAsignCompanyHalo(response);
            }
            catch (Exception e)
            {
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {e.Message} - {e.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = $"AsignCompanyHalo.UpdateCompanyToInvoice",
                    TypeError = "Log_client",

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mensagem = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{mensagem} {e.Message}");
            }

            return;

        }
        /// <summary>
        /// Close handler for the dialog. It passes an empty DTO, so the parent receives no company
        /// Id.
        /// </summary>
        private async Task DialogClose(object args)
        {
            //Dialog
            AsignCompanyHaloVisible = false;
            await CloseAsignCompanyHalo(new ResponseUpdateCompanyDto());
        }

        /// <summary>
        /// Row selection takes no action. Assignment happens only through the command buttons.
        /// </summary>
        public async Task RowSelectHandler(RowSelectEventArgs<HaloCustomer> args)
        {
        }
        /// <summary>
        /// Toast settings kept on the component, passed to ShowMessage when a toast is needed.
        /// </summary>
        public ToastModel toastModel = new ToastModel();
        private string ToastPosition = "Right";
    }
}
#pragma warning restore 1591

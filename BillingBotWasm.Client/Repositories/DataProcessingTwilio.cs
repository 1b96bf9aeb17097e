/*
 * Client calls for the Twilio integration and for updating processed invoice lines. Two
 * IRepository instances are injected: the account list and the credential update use
 * twilioRepository, and the processed-lines update uses repositorio, which matters if the
 * container supplies different instances. Each call posts a payload and returns a BaseResponse.
 * The first two build their error text from path, status and reason, while the processed-lines
 * update reuses the repository's own ErrorMessage.
 */
using BillingBotWasm.Shared;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BillingBotWasm.Client.Repositories
{
    public class DataProcessingTwilio
    {
        /// <summary>
        /// This repository serves the two Twilio account calls; repositorio serves only
        /// UpdateProcessedInvoiceLines.
        /// </summary>
        public readonly IRepository twilioRepository;
        public readonly IRepository repositorio;
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;

        public DataProcessingTwilio(IRepository repositorio,
            IRepository _twilioRepository,
            NavigationManager _navigationManager,
            IJSRuntime _js)
        {
            this.repositorio = repositorio;
            this.twilioRepository = _twilioRepository;
            this.navigationManager = _navigationManager;
            this.js = _js;
        }

        //API to ListTwilioAccounts
        public async Task<BaseResponse<List<TwilioAccountDTO>>> GetTwilioAccountsListAsync(UserData userData)
        {

            // The service name is written onto the UserData before it is serialized as the body.
            userData.Service = "TwilioAccounts";
            var httpResponse = await twilioRepository.Post<UserData, List<TwilioAccountDTO>>("api/Twilio/TwilioAccounts", userData);
            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<List<TwilioAccountDTO>>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The account list comes back bare, so any 2xx reply counts as success and Entry may
            // be an empty list or null.
            var response = httpResponse.Response;

            return new BaseResponse<List<TwilioAccountDTO>>
            {
                IsError = false,
                Message = "List Twilio Accounts",
                Entry = response
            };
        }

        //CONSIGURATION - update credential
        public async Task<BaseResponse<string>> UpdateTwilioCredentialsAsync(TwilioCredentialDto credential)
        {

            // The service name is stamped into the credential so it is part of the posted JSON.
            credential.Service = "TwilioCredentialUpdate";
            //Http Post   
            var httpResponse = await twilioRepository.Post<TwilioCredentialDto, BaseResponse<string>>("api/Twilio/TwilioCredentialUpdate", credential);
            if (httpResponse.Error)
            {
                // If RequestMessage or RequestUri is null, the path part is empty and only the
                // status and reason remain.
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<string>
                {
                    IsError = true,
                    Message = message
                };
            }
            // A failure the server reports is passed back as is; otherwise only Entry of its reply
            // is returned, with a fixed success message.
            var response = httpResponse.Response;
            if (response.IsError) return response;

            return new BaseResponse<string>
            {
                IsError = false,
                Message = "Updated Twilio Account",
                Entry = response.Entry
            };
        }

        //BillingBot - UpdateProcessedInvoiceLines
        public async Task<BaseResponse<ProcessedLineResponse>> UpdateProcessedInvoiceLines(UserData userData)
        {

            // No Service value is set for this call; the UserData is posted as given.
            var resultResponse = new ProcessedLineResponse();
            var httpResponse = await repositorio.Post<UserData, ProcessedLineResponse>("api/Twilio/UpdateProcessedInvoiceLinesTenant", userData);
            if (httpResponse.Error)
            {
                // The repository's error text is reused rather than rebuilt. In Repository this is
                // "ERROR in " followed by the response body, or by path, status and reason when
                // the body is empty; for example, a 404 whose body reads "Tenant not found" gives
                // "ERROR in Tenant not found".
                return new BaseResponse<ProcessedLineResponse>
                {
                    IsError = true,
                    Message = httpResponse.ErrorMessage
                };
            }
            // The processed-lines result is returned bare, so a 2xx reply is reported as success
            // with a fixed message.
            resultResponse = httpResponse.Response;

            return new BaseResponse<ProcessedLineResponse>
            {
                IsError = false,
                Message = "Update List ProcessedInvoiceLines of Twilio Account",
                Entry = resultResponse
            };
        }
    }
}

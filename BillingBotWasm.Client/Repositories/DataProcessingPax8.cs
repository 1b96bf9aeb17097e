/*
 * Client calls for the Pax8 integration, with one method per server endpoint: credential
 * validation and refresh, dashboard data, invoices, invoice lines and companies. Each posts a
 * payload through the injected IRepository and returns a BaseResponse; an HTTP failure becomes an
 * error whose message is the request path, status code and reason phrase. Two reply shapes occur:
 * some endpoints return the data bare, others wrap it in their own BaseResponse, which these
 * methods unwrap. Only the two token methods carry the server's IsError and Message through.
 */
using BillingBotWasm.Shared;
using BillingBotWasm.Shared.DTOs;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.Entities.Pax8;
using BillingBotWasm.Shared.Services;
using CsvHelper.Configuration.Attributes;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Models.Dashboard;
using BillingBotWasm.Shared.Models.Pax8;

namespace BillingBotWasm.Client.Repositories
{
    public class DataProcessingPax8
    {
        public readonly IRepository repositorio;
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;

        public DataProcessingPax8(IRepository repositorio,
           NavigationManager navigationManager,
            IJSRuntime js)
        {
            this.repositorio = repositorio;
            this.navigationManager = navigationManager;
            this.js = js;
        }

        // validate the Pax8 credentials
        public async Task<BaseResponse<ValidateCredentialResponse>> GetTokenPax8Async(UserData userData)
        {

            var resultResponse = new ValidateCredentialResponse();

            // No Service value is set for this call. The endpoint answers with its own
            // BaseResponse around the validation result.
            var httpResponse = await repositorio.Post<UserData, BaseResponse<ValidateCredentialResponse>>
                ("api/Pax8/tokenpax8OAuth2", userData);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<ValidateCredentialResponse>
                {
                    IsError = true,
                    Message = message,
                };            
            }
            // The server's verdict is kept: a 2xx reply whose IsError is true still yields IsError
            // true with the server's Message, so callers must check IsError and not only the
            // absence of a transport error.
            resultResponse = httpResponse.Response.Entry;
            return new BaseResponse<ValidateCredentialResponse>
            {
                IsError = httpResponse.Response.IsError,
                Message = httpResponse.Response.Message,
                Entry = resultResponse
            };
        }
        // API to post refresh validate the Pax8 credentials
        public async Task<BaseResponse<ValidateCredentialResponse>> GetTokenPax8RefreshAsync(UserData userData)
        {

            var resultResponse = new ValidateCredentialResponse();

            // This has the same shape as GetTokenPax8Async but calls the refresh endpoint; the
            // UserData is posted as given.
            var httpResponse = await repositorio.Post<UserData, BaseResponse<ValidateCredentialResponse>>
                ("api/Pax8/tokenpax8refreshOAuth2", userData);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<ValidateCredentialResponse>
                {
                    IsError = true,
                    Message = message,
                };
            }
            // As in the validation call, the server's IsError and Message pass through unchanged.
            resultResponse = httpResponse.Response.Entry;
            return new BaseResponse<ValidateCredentialResponse>
            {
                IsError = httpResponse.Response.IsError,
                Message = httpResponse.Response.Message,
                Entry = resultResponse
            };
        }
        // load dash board data
        public async Task<BaseResponse<Dashboard>> LoadDashboard(UserData userData)
        {
            // The service name rides in the posted body.
            userData.Service = "LoadDashboard";
            var resultResponse = new Dashboard();
            var httpResponse = await repositorio.Post<UserData, Dashboard>("api/Pax8/loaddasboard", userData);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<Dashboard>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The dashboard comes back bare, so any 2xx reply becomes IsError false with a fixed
            // message.
            resultResponse = httpResponse.Response;

            return new BaseResponse<Dashboard>
            {
                IsError = false,
                Message = "Load Dashboard",
                Entry = resultResponse
            };
        }
        // API to list invoices from Pax8
        public async Task<BaseResponse<Pax8InvoiceList>> ListInvoicesPax8(UserData userData)
        {
            userData.Service = "ListInvoicesPax8";
            var resultResponse = new Pax8InvoiceList();

            // This endpoint wraps its invoice list in a BaseResponse, hence the nested reply type.
            var httpResponse = await repositorio.Post<UserData, BaseResponse<Pax8InvoiceList>>("api/Pax8/invoices", userData);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<Pax8InvoiceList>
                {
                    IsError = true,
                    Message = message
                };
            }
            // Only the inner Entry is kept. The server's own IsError and Message are not
            // consulted, so IsError here reflects the HTTP status alone.
            resultResponse = httpResponse.Response.Entry;

            return new BaseResponse<Pax8InvoiceList>
            {
                IsError = false,
                Message = "List Invoice Pax8",
                Entry = resultResponse
            };

        }

        // API to list the invoice lines for one especific invoice 
        public async Task<BaseResponse<Pax8InvoiceLineResponse>> ListInvoiceLinesPax8(UserData userData, string invoiceId, string pageSize = "200", string pageNumber = "0")
        {
            // The user data is wrapped with the invoice id and paging values. Paging travels as
            // strings, defaulting to page size "200" and page number "0", and is forwarded to the
            // server unchanged.
            var fields = new FieldsApiPax8()
            {
                UserData = userData,
                InvoiceId = invoiceId,
                PageSize = pageSize,
                PageNumber = pageNumber,
            };

            userData.Service = "ListInvoiceLinesPax8";

            var resultResponse = new Pax8InvoiceLineResponse();

            // The body is the FieldsApiPax8 wrapper rather than the bare UserData, and the reply
            // is wrapped in a BaseResponse.
            var httpResponse = await repositorio.Post<FieldsApiPax8, BaseResponse<Pax8InvoiceLineResponse>>("api/Pax8/invoices/items", fields);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<Pax8InvoiceLineResponse>
                {
                    IsError = true,
                    Message = message
                };
            }
            // As with invoices, only the inner Entry is kept and IsError follows the HTTP status.
            // The success message is the same text as the invoice list call.
            resultResponse = httpResponse.Response.Entry;

            return new BaseResponse<Pax8InvoiceLineResponse>
            {
                IsError = false,
                Message = "List Invoice Pax8",
                Entry = resultResponse
            };

        }

        public async Task<BaseResponse<List<Pax8ClientRecord>>> ListCompaniesPax8(UserData userData)
        {
            // The service name rides in the posted body.
            userData.Service = "ListCompaniesPax8";

            var resultResponse = new List<Pax8ClientRecord>();

            var httpResponse = await repositorio.Post<UserData, List<Pax8ClientRecord>>("api/Pax8/ListCompaniesPax8", userData);

            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<List<Pax8ClientRecord>>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The company list comes back bare: a 2xx reply with an empty JSON array gives an
            // empty list, while a JSON null body gives a null Entry.
            resultResponse = httpResponse.Response;

            return new BaseResponse<List<Pax8ClientRecord>>
            {
                IsError = false,
                Message = "List Companies Pax8",
                Entry = resultResponse
            };
        }
    }
}

/*
 * Wraps each call the client makes to the server's api/Halo routes in one async method that
 * returns a BaseResponse. Every method except LoginHalo first writes a Service name into the
 * UserData it sends, then posts through the injected IRepository and reads the typed result. Each
 * method takes one of two paths. If the repository reports Error, it builds an "ERROR in" message
 * from the failed request's path, numeric status code and reason phrase, and returns IsError true
 * with no Entry. Otherwise it wraps the deserialized body as Entry. The class keeps no state of
 * its own beyond the injected services.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Helpers;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;


namespace BillingBotWasm.Client.Repositories
{
    /// <summary>
    /// Instances get their dependencies only through the constructor, and the methods shown read
    /// only repositorio. Each result therefore depends on how that repository sends the POST and
    /// sets its Error flag.
    /// </summary>
    public class DataProcessingHalo
    {

        /// <summary>
        /// Carries every HTTP POST made here. Its Error flag, HttpResponseMessage and Response
        /// members are what each method inspects to choose between the failure branch and the
        /// success branch.
        /// </summary>
        public readonly IRepository repositorio;
        /// <summary>
        /// Injected services are declared readonly, so after the constructor they keep the
        /// instances that were passed in.
        /// </summary>
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;

        //Constructor de la Clase
        public DataProcessingHalo(IRepository repositorio, NavigationManager navigationManager, IJSRuntime js)
        {
            // Stores the three dependencies as given, with no null checks. A null repository
            // therefore shows up only when the first API method tries to post through it.
            this.repositorio = repositorio;
            this.navigationManager = navigationManager;
            this.js = js;
        }

        #region API Methods to Call HALO Server
        /// <summary>
        /// Posts the tenant to api/Halo/tokenhalo. Unlike the other methods, it sets no Service
        /// name and expects the server to wrap its answer in a BaseResponse itself, so the body
        /// type here is BaseResponse rather than a bare entity.
        /// </summary>
        public async Task<BaseResponse<LoginHaloResponseDto>> LoginHalo(TenantDTO tenant)
        {
            var entity = new LoginHaloResponseDto();
            var httpResponse = await repositorio.Post<TenantDTO, BaseResponse<LoginHaloResponseDto>>("api/Halo/tokenhalo", tenant);
            if (httpResponse.Error)
            {
                // Builds the error text from the request that failed. For a request path of
                // /api/Halo/tokenhalo that returned status 401 with reason phrase Unauthorized,
                // this gives "/api/Halo/tokenhalo 401 Unauthorized". If RequestMessage or
                // RequestUri is null, the null-conditional chain yields null, and concatenation
                // turns it into an empty start, so the text begins with a space.
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in "+  message;
                // Entry is not set on the failure path, so callers must check IsError before
                // reading Entry.
                return new BaseResponse<LoginHaloResponseDto>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            // When the HTTP call succeeds, the server's own IsError and Message are passed through
            // unchanged. A login the server rejects still reaches the caller as IsError true, even
            // though the transport call worked.
            entity = httpResponse.Response.Entry;
            return new BaseResponse<LoginHaloResponseDto>
            {
                IsError = httpResponse.Response.IsError,
                Message = httpResponse.Response.Message,
                Entry = entity
            };
        }

        #region CUSTOMERS
        /// <summary>
        /// Posts the UserData to ListCustomersHalo and returns the customer list as Entry. It
        /// follows the shared error handling described for LoginHalo.
        /// </summary>
        public async Task<BaseResponse<List<HaloCustomer>>> GetHaloCustomersAsync(UserData userData)
        {
            // Service is assigned before the object is handed to Post, so the UserData given to
            // the repository names this operation. The assignment writes into the passed object
            // rather than a copy made here.
            userData.Service = "ListCustomersHalo";
            var entity = new List<HaloCustomer>();
            var httpResponse = await repositorio.Post<UserData, List<HaloCustomer>>("api/Halo/ListCustomersHalo",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloCustomer>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // The server returns a bare list with no error flag of its own, so success is decided
            // only by the transport. IsError is always false here and Message is fixed. An empty
            // list is still reported as success.
            return new BaseResponse<List<HaloCustomer>>
            {
                IsError = false,
                Message = "List Customers Halo",                
                Entry = entity
            };
        }
        #endregion

        #region INVOICES-RECURRING INVOICES
        /// <summary>
        /// Fetches the invoices for one client by putting the client id in the route. For clientid
        /// "42", the route is api/Halo/ListInvoicesByClientIdHalo/42.
        /// </summary>
        public async Task<BaseResponse<List<HaloInvoice>>> GetHaloInvoicesByClientIdAsync(UserData userData, string clientid)
        {
            userData.Service = "ListInvoicesByClientIdHalo";
            var entity = new List<HaloInvoice>();
            // clientid is appended to the route exactly as given, with no encoding or validation.
            // An empty string leaves a trailing slash, and a null string adds nothing, because
            // concatenation treats null as empty.
            var httpResponse = await repositorio.Post<UserData, List<HaloInvoice>>("api/Halo/ListInvoicesByClientIdHalo/"+ clientid, userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloInvoice>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // As with the other list calls, IsError is always false once the transport succeeds.
            // No invoices for the client still counts as a success with an empty Entry.
            return new BaseResponse<List<HaloInvoice>>
            {
                IsError = false,
                Message = "List Invoices by Client Halo",
                Entry = entity
            };
        }

        /// <summary>
        /// Same shape as GetHaloInvoicesByClientIdAsync but for recurring invoices. The only
        /// differences are the Service name, the route and the element type, HaloRecurringInvoice.
        /// </summary>
        public async Task<BaseResponse<List<HaloRecurringInvoice>>> GetHaloRecurringInvoicesByClientIdAsync(UserData userData, string clientid)
        {
            userData.Service = "ListRecurringInvoicesByClientIdHalo";
            var entity = new List<HaloRecurringInvoice>();
            // The client id goes into the route unchanged. For clientid "42", the route is
            // api/Halo/ListRecurringInvoicesByClientIdHalo/42.
            var httpResponse = await repositorio.Post<UserData, List<HaloRecurringInvoice>>("api/Halo/ListRecurringInvoicesByClientIdHalo/" + clientid, userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloRecurringInvoice>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<HaloRecurringInvoice>>
            {
                IsError = false,
                Message = "List Recurring Invoices by Client Halo",
                Entry = entity
            };
        }

        #endregion

        #region ITEMS
        /// <summary>
        /// Posts to ListItemsHalo and returns a single HaloItemTable object rather than a list.
        /// Entry is whatever object the repository deserialized, or left unset on failure.
        /// </summary>
        public async Task<BaseResponse<HaloItemTable>> GetHaloItemTable(UserData userData)
        {
            userData.Service = "ListItemsHalo";
            var entity = new HaloItemTable();
            var httpResponse = await repositorio.Post<UserData, HaloItemTable>("api/Halo/ListItemsHalo",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<HaloItemTable>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            // Overwrites the placeholder table created above with the deserialized response. On
            // success, the instance from the response is what callers receive.
            entity = httpResponse.Response;
            return new BaseResponse<HaloItemTable>
            {
                IsError = false,
                Message = "List Items Halo",
                Entry = entity
            };
        }
        #endregion

        #region GET INVOICE BY ID
        /// <summary>
        /// Fetches one invoice with its items by putting the invoice id in the route. For invoiceid
        /// "1001", the route is api/Halo/GetInvoiceByIdHalo/1001. The id is concatenated as given.
        /// </summary>
        public async Task<BaseResponse<HaloInvoiceItems>> GetInvoiceByIdAsync(UserData userData, string invoiceid)
        {
            userData.Service = "GetInvoiceByIdHalo";
            var entity = new HaloInvoiceItems();
            var httpResponse = await repositorio.Post<UserData, HaloInvoiceItems>("api/Halo/GetInvoiceByIdHalo/"+ invoiceid, userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<HaloInvoiceItems>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // Success means only that the transport call worked. Message is fixed, and Entry holds
            // whatever HaloInvoiceItems the repository produced from the body.
            return new BaseResponse<HaloInvoiceItems>
            {
                IsError = false,
                Message = "Get Invoice by Id Halo",
                Entry = entity
            };
        }

        /// <summary>
        /// Uses the same HaloInvoiceItems result type as GetInvoiceByIdAsync, so callers can handle
        /// one-off and recurring invoices with the same code. Only the Service name and the route
        /// segment differ.
        /// </summary>
        public async Task<BaseResponse<HaloInvoiceItems>> GetRecurringInvoiceByIdAsync(UserData userData, string invoiceid)
        {
            userData.Service = "GetRecurringInvoiceByIdHalo";
            var entity = new HaloInvoiceItems();
            // For invoiceid "1001", the route is api/Halo/GetRecurringInvoiceByIdHalo/1001. The id
            // is not encoded.
            var httpResponse = await repositorio.Post<UserData, HaloInvoiceItems>("api/Halo/GetRecurringInvoiceByIdHalo/" + invoiceid, userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<HaloInvoiceItems>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<HaloInvoiceItems>
            {
                IsError = false,
                Message = "Get Recurring Invoice by Id Halo",
                Entry = entity
            };
        }
        #endregion

        #region GET ACCOUNTANT DETAILS
        /// <summary>
        /// Posts to ListQuickBooksDetails and returns the list of QuickBooksDetails as Entry. It
        /// uses the same failure message format as the other calls.
        /// </summary>
        public async Task<BaseResponse<List<QuickBooksDetails>>> GetQuickBooksDetails(UserData userData)
        {
            userData.Service = "ListQuickBooksDetails";
            var entity = new List<QuickBooksDetails>();
            var httpResponse = await repositorio.Post<UserData, List<QuickBooksDetails>>("api/Halo/ListQuickBooksDetails",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<QuickBooksDetails>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<QuickBooksDetails>>
            {
                IsError = false,
                Message = "List Quick Books Details Halo",
                Entry = entity
            };
        }

        /// <summary>
        /// Retrieves income account codes. It shares the QBOAccountsCode element type with
        /// GetQBOExpenseAccountsCodes and differs only in its Service name, route and fixed success
        /// message.
        /// </summary>
        public async Task<BaseResponse<List<QBOAccountsCode>>> GetQBOIncomeAccountsCodes(UserData userData)
        {
            userData.Service = "QBOIncomeAccountsCodes";
            var entity = new List<QBOAccountsCode>();
            var httpResponse = await repositorio.Post<UserData, List<QBOAccountsCode>>("api/Halo/QBOIncomeAccountsCodes", userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<QBOAccountsCode>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // Message ends in ": Success" here, whereas the Halo list calls use a plain label.
            // Callers that compare Message text must match each method's exact string.
            return new BaseResponse<List<QBOAccountsCode>>
            {
                IsError = false,
                Message = "Get QBO Income Accounts Codes: Success",
                Entry = entity
            };
        }

        /// <summary>
        /// Expense counterpart of GetQBOIncomeAccountsCodes. It posts to QBOExpenseAccountsCodes
        /// and returns the same list type, so the two results can be told apart only by which
        /// method produced them.
        /// </summary>
        public async Task<BaseResponse<List<QBOAccountsCode>>> GetQBOExpenseAccountsCodes(UserData userData)
        {
            userData.Service = "QBOExpenseAccountsCodes";
            var entity = new List<QBOAccountsCode>();
            var httpResponse = await repositorio.Post<UserData, List<QBOAccountsCode>>("api/Halo/QBOExpenseAccountsCodes", userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<QBOAccountsCode>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<QBOAccountsCode>>
            {
                IsError = false,
                Message = "Get QBO Expense Accounts Codes: Success",
                Entry = entity
            };
        }

        /// <summary>
        /// Posts to ListXeroDetails and returns the XeroDetails list as Entry. IsError is false
        /// whenever the transport call succeeds.
        /// </summary>
        public async Task<BaseResponse<List<XeroDetails>>> GetXeroDetails(UserData userData)
        {
            userData.Service = "ListXeroDetails";
            var entity = new List<XeroDetails>();
            var httpResponse = await repositorio.Post<UserData, List<XeroDetails>>("api/Halo/ListXeroDetails",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<XeroDetails>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<XeroDetails>>
            {
                IsError = false,
                Message = "List Xero Details Halo",
                Entry = entity
            };
        }

        /// <summary>
        /// Posts to ListHaloTaxCodes and returns the tax code list. An empty list is still reported
        /// as success.
        /// </summary>
        public async Task<BaseResponse<List<HaloTaxCode>>> GetHaloTaxCodes(UserData userData)
        {
            userData.Service = "ListHaloTaxCodes";
            var entity = new List<HaloTaxCode>();
            var httpResponse = await repositorio.Post<UserData, List<HaloTaxCode>>("api/Halo/ListHaloTaxCodes",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloTaxCode>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<HaloTaxCode>>
            {
                IsError = false,
                Message = "List Halo Tax Codes",
                Entry = entity
            };
        }

        /// <summary>
        /// Posts to ListHaloAccountsCodes and returns the HaloAccountsCode list. The error and
        /// success paths are built the same way as in the other list calls.
        /// </summary>
        public async Task<BaseResponse<List<HaloAccountsCode>>> GetHaloAccountsCodes(UserData userData)
        {
            userData.Service = "ListHaloAccountsCodes";
            var entity = new List<HaloAccountsCode>();
            var httpResponse = await repositorio.Post<UserData, List<HaloAccountsCode>>("api/Halo/ListHaloAccountsCodes",userData);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloAccountsCode>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            return new BaseResponse<List<HaloAccountsCode>>
            {
                IsError = false,
                Message = "List Halo Accounts Codes",
                Entry = entity
            };
        }
        #endregion

        #region POST HALO INVOICE
        /// <summary>
        /// Sends a whole HaloPostInvoiceRequest instead of a bare UserData, so the Service name is
        /// written into the userData the request carries.
        /// </summary>
        public async Task<BaseResponse<List<HaloInvoiceItems>>> UpdateHaloInvoiceAsync(HaloPostInvoiceRequest haloPostInvoiceRequest)
        {
            // This dereferences haloPostInvoiceRequest.userData. If that member is null, the line
            // throws before any request is sent, and no BaseResponse is returned.
            haloPostInvoiceRequest.userData.Service = "UpdateHaloInvoiceAsync";
            var entity = new List<HaloInvoiceItems>();
            var httpResponse = await repositorio.Post<HaloPostInvoiceRequest, List<HaloInvoiceItems>>("api/Halo/UpdateHaloInvoiceAsync", haloPostInvoiceRequest);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloInvoiceItems>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // Success returns the list of HaloInvoiceItems from the server with the fixed Message
            // "Post Halo Invoice". The list's contents are not inspected here.
            return new BaseResponse<List<HaloInvoiceItems>>
            {
                IsError = false,
                Message = "Post Halo Invoice",
                Entry = entity
            };
        }
        /// <summary>
        /// Takes the same request type as UpdateHaloInvoiceAsync but posts to
        /// ReverseHaloInvoiceAsync with a matching Service name. The two calls differ only in route
        /// and Service.
        /// </summary>
        public async Task<BaseResponse<List<HaloInvoiceItems>>> ReverseHaloInvoiceAsync(HaloPostInvoiceRequest haloPostInvoiceRequest)
        {
            // As in the update call, the request must carry a userData instance. Otherwise this
            // assignment throws before posting.
            haloPostInvoiceRequest.userData.Service = "ReverseHaloInvoiceAsync";
            var entity = new List<HaloInvoiceItems>();
            var httpResponse = await repositorio.Post<HaloPostInvoiceRequest, List<HaloInvoiceItems>>("api/Halo/ReverseHaloInvoiceAsync", haloPostInvoiceRequest);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<HaloInvoiceItems>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // The success Message is the same "Post Halo Invoice" text that UpdateHaloInvoiceAsync
            // returns. Callers cannot tell reversal from update by Message alone.
            return new BaseResponse<List<HaloInvoiceItems>>
            {
                IsError = false,
                Message = "Post Halo Invoice",
                Entry = entity
            };
        }

        /// <summary>
        /// Posts a HaloPostAssignLastInvoiceRequest to UpdateHaloAssignLastInvoice. The Service
        /// name and the route both use that name rather than the method's own. Entry is a list of
        /// LineSumary results instead of invoices.
        /// </summary>
        public async Task<BaseResponse<List<LineSumary>>> PostHaloAssignLastInvoice(HaloPostAssignLastInvoiceRequest haloPostAssignLastInvoiceRequest)
        {
            // The request's userData must not be null here, for the same reason as in the two
            // invoice calls above.
            haloPostAssignLastInvoiceRequest.userData.Service = "UpdateHaloAssignLastInvoice";
            var entity = new List<LineSumary>();
            var httpResponse = await repositorio.Post<HaloPostAssignLastInvoiceRequest, List<LineSumary>>("api/Halo/UpdateHaloAssignLastInvoice", haloPostAssignLastInvoiceRequest);
            if (httpResponse.Error)
            {
                var message = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode) + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var errorMessage = "ERROR in " + message;
                return new BaseResponse<List<LineSumary>>
                {
                    IsError = true,
                    Message = errorMessage
                };
            }

            entity = httpResponse.Response;
            // Success again carries the fixed Message "Post Halo Invoice", and IsError is false
            // whenever the transport call worked, whatever the returned lines contain.
            return new BaseResponse<List<LineSumary>>
            {
                IsError = false,
                Message = "Post Halo Invoice",
                Entry = entity
            };
        }
        #endregion
        #endregion
    }
}

/*
 * Wraps each back-end API route in a client-side call that always hands the UI a BaseResponse
 * envelope. Every public method sends one request through the injected IRepository to a fixed
 * route, sometimes with an id appended as a path segment. It then checks the repository result's
 * Error flag and returns either IsError true with the repository's error text, or IsError false
 * with a fixed English message and the deserialized reply. Most methods that take a UserData first
 * overwrite its Service field with a name tied to the route, so the caller's object still carries
 * that name afterwards. The class keeps no state beyond its three injected fields, so the methods
 * can be called in any order.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;

namespace BillingBotWasm.Client.Repositories
{
    /// <summary>
    /// Failures the repository reports come back inside the returned envelope. Only the methods
    /// with a try block also turn thrown exceptions into an error envelope; in the others an
    /// exception from the awaited repository call propagates to the caller, as ordinary C# await
    /// semantics dictate.
    /// </summary>
    public class DataProcessingBillingBot
    {
        /// <summary>
        /// Every HTTP round trip below goes through this repository. The methods read four members
        /// of its result: Error, ErrorMessage, Response (the deserialized body) and, in a few
        /// places, the raw HttpResponseMessage.
        /// </summary>
        public readonly IRepository repositorio;
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;
        /// <summary>
        /// Only stores the injected services; nothing is sent here, so constructing the class never
        /// touches the network.
        /// </summary>
        public DataProcessingBillingBot(IRepository repositorio, NavigationManager navigationManager, IJSRuntime js)
        {
            this.repositorio = repositorio;
            this.navigationManager = navigationManager;
            this.js = js;
        }

        /// <summary>
        /// Stamps the caller's UserData with the service name, posts it and unwraps the server's
        /// own BaseResponse envelope. A failure at either level, a transport Error or the server's
        /// IsError, yields IsError true with the server's Message and the status code as text. On
        /// success the server's tenant is returned in both branches, so callers can tell an
        /// unconfigured tenant from a configured one only by Message: "NO TENANT" versus "OK".
        /// </summary>
        public async Task<BaseResponse<TenantDTO>> GetTenant(UserData userData)
        {
            userData.Service = "GetTenant";
            var tenant_DTO = new TenantDTO();
            var httpResponse = await repositorio.Post<UserData, BaseResponse<TenantDTO>>("api/Tenants/GetTenant", userData);
            if (httpResponse.Error || httpResponse.Response.IsError)
            {
                // The message comes from the deserialized server envelope, not from ErrorMessage.
                // The status code is cast to int before ToString so that, for example, an
                // unauthorized reply reads "401" rather than the enum name "Unauthorized".
                return new BaseResponse<TenantDTO> { IsError = true, Message = httpResponse.Response.Message, CodigoError = ((int)httpResponse.HttpResponseMessage.StatusCode).ToString() };
            }
            // A tenant whose BaseUrl_Halo is null still counts as a successful lookup. The entry
            // returned with "NO TENANT" is the server's object, not an empty one, so its other
            // fields stay available to the caller.
            if (httpResponse.Response.Entry.BaseUrl_Halo == null)
            {
                tenant_DTO = httpResponse.Response.Entry;
                return new BaseResponse<TenantDTO> { IsError = false, Message = "NO TENANT", Entry = tenant_DTO };
            }
            tenant_DTO = httpResponse.Response.Entry;
            return new BaseResponse<TenantDTO> { IsError = false, Message = "OK", Entry = tenant_DTO };
        }

        /// <summary>
        /// Takes the reply as a bare TenantResponseDto with no server envelope, so only the
        /// repository's Error flag decides failure. Whatever validation outcome the DTO carries is
        /// passed through under IsError false, and the caller has to read it from Entry.
        /// </summary>
        public async Task<BaseResponse<TenantResponseDto>> ValidateTenant(TenantViewModel tenantViewModel)
        {
            var httpResponse = await repositorio.Post<TenantViewModel, TenantResponseDto>("api/Tenants/ValidateTenant", tenantViewModel);
            if (httpResponse.Error)
            {
                return new BaseResponse<TenantResponseDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            return new BaseResponse<TenantResponseDto> { IsError = false, Message = "Validate Tenant", Entry = tenant };
        }

        /// <summary>
        /// Same shape as ValidateTenant, against the CreateTenant route. When the transport
        /// succeeds, the result of the creation is known only from the returned DTO's content.
        /// </summary>
        public async Task<BaseResponse<TenantResponseDto>> CreateTenant(TenantViewModel tenantViewModel)
        {
            var httpResponse = await repositorio.Post<TenantViewModel, TenantResponseDto>("api/Tenants/CreateTenant", tenantViewModel);
            if (httpResponse.Error)
            {
                return new BaseResponse<TenantResponseDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            return new BaseResponse<TenantResponseDto> { IsError = false, Message = "Create Tenant", Entry = tenant };
        }

        /// <summary>
        /// Posts the whole TenantDTO and returns the server's reply, not the argument, so any field
        /// the server changes is visible in Entry while the caller's object stays as it was sent.
        /// </summary>
        public async Task<BaseResponse<TenantDTO>> UpdateTenant(TenantDTO tenantDTO)
        {
            var httpResponse = await repositorio.Post<TenantDTO, TenantDTO>("api/Tenants/UpdateTenant", tenantDTO);
            if (httpResponse.Error)
            {
                return new BaseResponse<TenantDTO> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            return new BaseResponse<TenantDTO> { IsError = false, Message = "Update Tenant Success", Entry = tenant };
        }

        /// <summary>
        /// Unlike most methods taking UserData, this one leaves userData.Service as the caller set
        /// it. The server replies with its own BaseResponse&lt;string&gt;. A server-side failure is
        /// returned as that very object, while success is rewrapped with a fixed message and the
        /// server's Entry.
        /// </summary>
        public async Task<BaseResponse<string>> UpdateAuthorizationCodePax8(UserData userData)
        {
            var httpResponse = await repositorio.Post<UserData, BaseResponse<string>>("api/Tenants/UpdateAuthorizationCodePax8", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            // Returning the server envelope unchanged keeps its Message and any CodigoError the
            // server set; the success rewrap below keeps only Entry.
            if (tenant.IsError) return tenant;
            return new BaseResponse<string> { IsError = false, Message = "Update Authorization Code Pax8 Successful", Entry = tenant.Entry };
        }

        /// <summary>
        /// Uses the same two-level check as UpdateAuthorizationCodePax8. A transport failure gives
        /// ErrorMessage, a server-reported failure passes the server's envelope through, and only a
        /// clean result gets the fixed success text.
        /// </summary>
        public async Task<BaseResponse<string>> UpdateHaloPSAKeys(HaloPSACredentialDTO haloPSACredential)
        {
            var httpResponse = await repositorio.Post<HaloPSACredentialDTO, BaseResponse<string>>("api/Tenants/UpdateHaloPSAKeys", haloPSACredential);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            if (tenant.IsError) return tenant;
            return new BaseResponse<string> { IsError = false, Message = "Update HaloPSA Keys Successful", Entry = tenant.Entry };
        }

        /// <summary>
        /// Follows the same two-level pattern for the credential DTO; on success Entry is the
        /// server's string unchanged.
        /// </summary>
        public async Task<BaseResponse<string>> UpdatePax8Keys(Pax8CredentialDTO pax8Credential)
        {
            var httpResponse = await repositorio.Post<Pax8CredentialDTO, BaseResponse<string>>("api/Tenants/UpdatePax8Keys", pax8Credential);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var tenant = httpResponse.Response;
            if (tenant.IsError) return tenant;
            return new BaseResponse<string> { IsError = false, Message = "Update Pax8 Keys Successful", Entry = tenant.Entry };
        }

        /// <summary>
        /// The reply is typed as BaseResponse&lt;string&gt; but its body is never inspected.
        /// Success here means only that the repository reported no error, and Entry is then always
        /// the literal "Success".
        /// </summary>
        public async Task<BaseResponse<string>> SendSupportRequest(SupportRequestDTO payload)
        {
            // A failed post is reported as an error so the caller can tell the user.
            var httpResponse = await repositorio.Post<SupportRequestDTO, BaseResponse<string>>("api/Tenants/SendSupportRequest", payload);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string>
            {
                IsError = false,
                Message = "Support request submitted.",
                Entry = "Success"
            };
        }

        /// <summary>
        /// The reply is a bare list rather than an envelope. On success Entry is whatever list the
        /// repository deserialized, so its length and order are the server's.
        /// </summary>
        public async Task<BaseResponse<List<CompaniesIntegration>>> GetListCompanies(UserData userData)
        {
            userData.Service = "ListCompaniesTenant";
            var listCompanies = new List<CompaniesIntegration>();
            var httpResponse = await repositorio.Post<UserData, List<CompaniesIntegration>>("api/Companies/ListCompaniesTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<CompaniesIntegration>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listCompanies = httpResponse.Response;
            return new BaseResponse<List<CompaniesIntegration>> { IsError = false, Message = "Get List Companies of Tenant", Entry = listCompanies };
        }

        /// <summary>
        /// The id is appended to the route as a path segment, so id "42" posts to
        /// api/companies/GetCompany/42. The UserData travels in the body alongside it. An empty id
        /// leaves the route ending in a slash.
        /// </summary>
        public async Task<BaseResponse<CompaniesIntegration>> GetCompany(UserData userData, string id)
        {
            userData.Service = "GetCompany";
            var company = new CompaniesIntegration();
            var httpResponse = await repositorio.Post<UserData, CompaniesIntegration>("api/companies/GetCompany/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<CompaniesIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            company = httpResponse.Response;
            return new BaseResponse<CompaniesIntegration> { IsError = false, Message = "Get Company by Id", Entry = company };
        }
        /// <summary>
        /// Mirrors GetCompany, except that it uses the GetCompanyByHaloCompanyId route and its own
        /// Service name. The id again goes into the path and UserData into the body.
        /// </summary>
        public async Task<BaseResponse<CompaniesIntegration>> GetCompanyByHaloCompanyId(UserData userData, string id)
        {
            userData.Service = "GetCompanyByHaloCompanyId";
            var company = new CompaniesIntegration();
            var httpResponse = await repositorio.Post<UserData, CompaniesIntegration>("api/companies/GetCompanyByHaloCompanyId/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<CompaniesIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            company = httpResponse.Response;
            return new BaseResponse<CompaniesIntegration> { IsError = false, Message = "Get Company by Halo CompanyId", Entry = company };
        }

        /// <summary>
        /// Returns the object the server sends back rather than the argument, so any value the
        /// server fills in on creation is visible in Entry.
        /// </summary>
        public async Task<BaseResponse<CompaniesIntegration>> CreateCompany(CompaniesIntegration company)
        {
            var httpResponse = await repositorio.Post<CompaniesIntegration, CompaniesIntegration>("api/Companies/CreateCompany", company);
            if (httpResponse.Error)
            {
                return new BaseResponse<CompaniesIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var company1 = httpResponse.Response;
            return new BaseResponse<CompaniesIntegration> { IsError = false, Message = "Create Company", Entry = company1 };
        }

        /// <summary>
        /// Sends a PUT and does not read a reply body. On success Entry is the same object the
        /// caller passed in, so it shows the client's values, not anything the server may have
        /// changed.
        /// </summary>
        public async Task<BaseResponse<CompaniesIntegration>> UpdateCompany(CompaniesIntegration company)
        {
            var httpResponse = await repositorio.Put("api/companies/UpdateCompany", company);
            if (httpResponse.Error)
            {
                return new BaseResponse<CompaniesIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<CompaniesIntegration> { IsError = false, Message = "Update Company", Entry = company };
        }

        /// <summary>
        /// Lists the tenant's product mappings; on success Entry is the bare list the repository
        /// deserialized.
        /// </summary>
        public async Task<BaseResponse<List<ProductsIntegration>>> GetListMapProducts(UserData userData)
        {
            userData.Service = "ListMapProductsTenant";
            var listMapProducts = new List<ProductsIntegration>();
            var httpResponse = await repositorio.Post<UserData, List<ProductsIntegration>>("api/mapproducts/ListMapProductsTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<ProductsIntegration>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listMapProducts = httpResponse.Response;
            return new BaseResponse<List<ProductsIntegration>> { IsError = false, Message = "Get List Map Products of Tenant", Entry = listMapProducts };
        }

        /// <summary>
        /// Looks up one product mapping by id, with the id appended to the route as a path segment
        /// and UserData in the body.
        /// </summary>
        public async Task<BaseResponse<ProductsIntegration>> GetMapProduct(UserData userData, string id)
        {
            userData.Service = "GetMapProduct";
            var mapproduct = new ProductsIntegration();
            var httpResponse = await repositorio.Post<UserData, ProductsIntegration>("api/mapproducts/GetMapProduct/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProductsIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            mapproduct = httpResponse.Response;
            return new BaseResponse<ProductsIntegration> { IsError = false, Message = "Get Map Products by Id", Entry = mapproduct };
        }

        /// <summary>
        /// A 404 is not treated as a failure. With Error true and status "404" the guard is
        /// skipped, and IsError false is returned with whatever the repository holds in Response
        /// for that reply. Any other error status, such as 500, takes the error branch. Callers
        /// should therefore not read IsError false as proof that a mapping exists.
        /// </summary>
        public async Task<BaseResponse<ProductsIntegration>> GetMapProductByPax8Product(UserData userData, string idpax8)
        {
            userData.Service = "GetMapProductByPax8Product";
            var mapproduct = new ProductsIntegration();
            var httpResponse = await repositorio.Post<UserData, ProductsIntegration>("api/mapproducts/GetMapProductByPax8Product/" + idpax8, userData);
            // The status is read before Error is checked, so HttpResponseMessage has to be present
            // on every result, including successful ones. It is compared as text, and the int cast
            // is what makes "404" comparable; ToString on the enum alone gives "NotFound".
            var StatusCodeResult = ((int)httpResponse.HttpResponseMessage.StatusCode).ToString();
            if (httpResponse.Error && StatusCodeResult != "404")
            {
                return new BaseResponse<ProductsIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            mapproduct = httpResponse.Response;
            return new BaseResponse<ProductsIntegration> { IsError = false, Message = "Get Map Products by IdPax8", Entry = mapproduct };
        }

        /// <summary>
        /// Applies the same 404 rule as GetMapProductByPax8Product, looked up by the source product
        /// id in the path. A missing mapping returns IsError false rather than an error.
        /// </summary>
        public async Task<BaseResponse<ProductsIntegration>> GetMapProductBySourceProduct(UserData userData, string idsourceproduct)
        {
            userData.Service = "GetMapProductBySourceProduct";
            var mapproduct = new ProductsIntegration();
            var httpResponse = await repositorio.Post<UserData, ProductsIntegration>("api/mapproducts/GetMapProductBySourceProduct/" + idsourceproduct, userData);
            var StatusCodeResult = ((int)httpResponse.HttpResponseMessage.StatusCode).ToString();
            if (httpResponse.Error && StatusCodeResult != "404")
            {
                return new BaseResponse<ProductsIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            mapproduct = httpResponse.Response;
            return new BaseResponse<ProductsIntegration> { IsError = false, Message = "Get Map Products by IdPax8", Entry = mapproduct };
        }

        /// <summary>
        /// Sends a PUT with no reply body read; on success Entry echoes the argument.
        /// </summary>
        public async Task<BaseResponse<ProductsIntegration>> UpdateMapProduct(ProductsIntegration mapProduct)
        {
            var httpResponse = await repositorio.Put("api/mapproducts/UpdateMapProduct", mapProduct);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProductsIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<ProductsIntegration> { IsError = false, Message = "Update Map Products", Entry = mapProduct };
        }

        /// <summary>
        /// Uses the non-generic Post, so nothing is deserialized. Entry echoes the argument, so no
        /// value generated by the server comes back, and the success message text is the same one
        /// UpdateMapProduct uses.
        /// </summary>
        public async Task<BaseResponse<ProductsIntegration>> CreateMapProduct(ProductsIntegration mapProduct)
        {
            var httpResponse = await repositorio.Post("api/mapproducts/CreateMapProduct", mapProduct);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProductsIntegration> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<ProductsIntegration> { IsError = false, Message = "Update Map Products", Entry = mapProduct };
        }

        /// <summary>
        /// Returns a ProcessedLineResponse wrapper rather than a bare list. Whatever paging or
        /// totals it carries come straight from the server.
        /// </summary>
        public async Task<BaseResponse<ProcessedLineResponse>> GetListProcessedInvoiceLines(UserData userData)
        {
            userData.Service = "ListProcessedInvoiceLinesTenant";
            var processedLineResponse = new ProcessedLineResponse();
            var httpResponse = await repositorio.Post<UserData, ProcessedLineResponse>("api/ProcessedLines/ListProcessedInvoiceLinesTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            processedLineResponse = httpResponse.Response;
            return new BaseResponse<ProcessedLineResponse> { IsError = false, Message = "Get List Processed Invoice Lines of Tenant", Entry = processedLineResponse };
        }

        /// <summary>
        /// Uses a separate route and Service name but the same response type as
        /// GetListProcessedInvoiceLines, so the caller chooses the data source by which of the two
        /// methods it calls.
        /// </summary>
        public async Task<BaseResponse<ProcessedLineResponse>> GetListProcessedInvoiceLinesCSV(UserData userData)
        {
            userData.Service = "ListProcessedInvoiceLinesTenantCSV";
            var processedLineResponse = new ProcessedLineResponse();
            var httpResponse = await repositorio.Post<UserData, ProcessedLineResponse>("api/ProcessedLines/ListProcessedInvoiceLinesTenantCSV", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            processedLineResponse = httpResponse.Response;
            return new BaseResponse<ProcessedLineResponse> { IsError = false, Message = "Get List Processed Invoice Lines of Tenant by CSV", Entry = processedLineResponse };
        }

        /// <summary>
        /// Nothing but userData is sent, so any source-company filtering the server applies can
        /// only come from fields already set on userData.
        /// </summary>
        public async Task<BaseResponse<List<ProcessedLine>>> GetListProcessedLinesXSourceCompanyId(UserData userData)
        {
            userData.Service = "ListProcessedInvoiceLinesXSourceCompanyId";
            var listProcessedlines = new List<ProcessedLine>();
            var httpResponse = await repositorio.Post<UserData, List<ProcessedLine>>("api/ProcessedLines/ListProcessedInvoiceLinesXSourceCompanyId", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<ProcessedLine>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listProcessedlines = httpResponse.Response;
            return new BaseResponse<List<ProcessedLine>> { IsError = false, Message = "Get List Processed Invoice Lines x SourceCompanyId", Entry = listProcessedlines };
        }

        /// <summary>
        /// The route segment is GetProcessedLines while the Service name is
        /// GetProcessedInvoiceLine, so tracing the server handling means looking for both strings.
        /// The id goes in the path.
        /// </summary>
        public async Task<BaseResponse<ProcessedLine>> GetProcessedInvoiceLine(UserData userData, string id)
        {
            userData.Service = "GetProcessedInvoiceLine";
            var processedInvoiceLine = new ProcessedLine();
            var httpResponse = await repositorio.Post<UserData, ProcessedLine>("api/ProcessedLines/GetProcessedLines/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProcessedLine> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            processedInvoiceLine = httpResponse.Response;
            return new BaseResponse<ProcessedLine> { IsError = false, Message = "Get ProcessedInvoiceLine by Id", Entry = processedInvoiceLine };
        }

        /// <summary>
        /// Sends only userData and returns the list of CSV integration DTOs the server reports for
        /// the tenant's processed lines.
        /// </summary>
        public async Task<BaseResponse<List<IntegrationCSVDto>>> GetListIntegrationsCsvInProcessedLines(UserData userData)
        {
            userData.Service = "ListIntegrationsCsvInProcessedLines";
            var IntegrationsCSVDto = new List<IntegrationCSVDto>();
            var httpResponse = await repositorio.Post<UserData, List<IntegrationCSVDto>>("api/ProcessedLines/ListIntegrationsCsvInProcessedLines", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<IntegrationCSVDto>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            IntegrationsCSVDto = httpResponse.Response;
            return new BaseResponse<List<IntegrationCSVDto>> { IsError = false, Message = "Get List Integrations CSV in Processed Invoice Lines of Tenant", Entry = IntegrationsCSVDto };
        }

        /// <summary>
        /// The id goes in the path and a list comes back. An empty list on success is a valid
        /// result, distinct from the IsError case.
        /// </summary>
        public async Task<BaseResponse<List<ProcessedLine>>> LoadProcessedLinesByHalo(UserData userData, string id)
        {
            userData.Service = "LoadProcessedLinesByHalo";
            var listInvoiceLines = new List<ProcessedLine>();
            var httpResponse = await repositorio.Post<UserData, List<ProcessedLine>>("api/ProcessedLines/LoadProcessedLinesByHalo/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<ProcessedLine>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listInvoiceLines = httpResponse.Response;
            return new BaseResponse<List<ProcessedLine>> { IsError = false, Message = "Get List ProcessedInvoiceLine by Id Halo", Entry = listInvoiceLines };
        }

        /// <summary>
        /// Wrapped in try: an exception thrown by the awaited post is written to the console and
        /// returned as IsError true carrying the exception's message. Such an exception therefore
        /// does not reach the caller, unlike in the methods without a try.
        /// </summary>
        public async Task<BaseResponse<ProcessedLineResponse>> UpdateProcessedInvoiceLines(UserData userData)
        {
            userData.Service = "UpdateProcessedInvoiceLinesTenant";
            var updateProcessedInvoiceLinesResponse = new ProcessedLineResponse();
            try
            {
                var httpResponse = await repositorio.Post<UserData, ProcessedLineResponse>(
                    "api/ProcessedLines/UpdateProcessedInvoiceLinesTenant", userData);
                if (httpResponse.Error)
                {
                    return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = httpResponse.ErrorMessage };
                }
                updateProcessedInvoiceLinesResponse = httpResponse.Response;
                return new BaseResponse<ProcessedLineResponse>
                {
                    IsError = false,
                    Message = "Get List Update ProcessedInvoiceLines of Tenant",
                    Entry = updateProcessedInvoiceLinesResponse
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = ex.Message };
            }
        }

        /// <summary>
        /// The Service name is set on the nested userData before the try block, so
        /// processedLineRequest.userData must be non-null. Otherwise the NullReferenceException is
        /// thrown straight to the caller instead of being caught.
        /// </summary>
        public async Task<BaseResponse<ProcessedLineResponse>> UpdateProcessedLinesFromCSVByTenant(ProcessedLineRequest processedLineRequest)
        {
            processedLineRequest.userData.Service = "UpdateProcessedLinesFromCSVByTenant";
            var updateProcessedInvoiceLinesResponse = new ProcessedLineResponse();
            try
            {
                var httpResponse = await repositorio.Post<ProcessedLineRequest, ProcessedLineResponse>(
                    "api/ProcessedLines/UpdateProcessedLinesFromCSVByTenant", processedLineRequest);
                if (httpResponse.Error)
                {
                    return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = httpResponse.ErrorMessage };
                }
                updateProcessedInvoiceLinesResponse = httpResponse.Response;
                return new BaseResponse<ProcessedLineResponse>
                {
                    IsError = false,
                    Message = "Get List Update ProcessedInvoiceLines CSV of Tenant",
                    Entry = updateProcessedInvoiceLinesResponse
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new BaseResponse<ProcessedLineResponse> { IsError = true, Message = ex.Message };
            }
        }

        /// <summary>
        /// Uses the non-generic Post with no reply body read. On success Entry is the literal "OK",
        /// and the request's userData.Service is not touched.
        /// </summary>
        public async Task<BaseResponse<string>> UpdatePartialProcessedLines(ProcessedLineRequest ProcessedLines)
        {
            var httpResponse = await repositorio.Post("api/ProcessedLines/UpdatePartialProcessedLines", ProcessedLines);
            try
            {
                if (httpResponse.Error)
                {
                    return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
                }
                return new BaseResponse<string> { IsError = false, Message = "Update ProcessedInvoiceLine", Entry = "OK" };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new BaseResponse<string> { IsError = true, Message = ex.Message };
            }
        }

        /// <summary>
        /// Sends the whole request and reads no reply body; on success Entry is "OK", so no created
        /// records come back to the caller.
        /// </summary>
        public async Task<BaseResponse<string>> CreateListProcessedlines(ProcessedLineRequest ProcessedLines)
        {
            var httpResponse = await repositorio.Post("api/ProcessedLines/CreateListProcessedlines", ProcessedLines);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Create list ProcessedInvoiceLine", Entry = "OK" };
        }

        /// <summary>
        /// Sends a ProcessedLineDto and gets back the stored ProcessedLine entity, so Entry
        /// reflects the server's saved state rather than the DTO sent.
        /// </summary>
        public async Task<BaseResponse<ProcessedLine>> UpdateEditInvoiceLine(ProcessedLineDto ProcessedLineDto)
        {
            var processedInvoiceLine = new ProcessedLine();
            var httpResponse = await repositorio.Post<ProcessedLineDto, ProcessedLine>("api/ProcessedLines/UpdateEditInvoiceLine", ProcessedLineDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<ProcessedLine> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            processedInvoiceLine = httpResponse.Response;
            return new BaseResponse<ProcessedLine> { IsError = false, Message = "Update ProcessedInvoiceLine", Entry = processedInvoiceLine };
        }

        /// <summary>
        /// Reads no reply body; on success Entry is "OK". The DTO alone carries what the server
        /// applies, since this single route is used with no other argument.
        /// </summary>
        public async Task<BaseResponse<string>> UpdateExcludeIncludeInvoiceLine(ProcessedLineDto ProcessedLineDto)
        {
            var httpResponse = await repositorio.Post("api/ProcessedLines/UpdateExcludeIncludeInvoiceLine", ProcessedLineDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Update ProcessedInvoiceLine", Entry = "OK" };
        }

        /// <summary>
        /// Returns the HaloProcessedLineResponse wrapper for the tenant as the server sends it.
        /// </summary>
        public async Task<BaseResponse<HaloProcessedLineResponse>> GetListHaloProcessedLines(UserData userData)
        {
            userData.Service = "ListHaloProcessedLinesTenant";
            var haloprocessedLineResponse = new HaloProcessedLineResponse();
            var httpResponse = await repositorio.Post<UserData, HaloProcessedLineResponse>("api/HaloProcessedLines/ListHaloProcessedLinesTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<HaloProcessedLineResponse> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            haloprocessedLineResponse = httpResponse.Response;
            return new BaseResponse<HaloProcessedLineResponse> { IsError = false, Message = "Get List Processed Invoice Lines of Tenant", Entry = haloprocessedLineResponse };
        }

        /// <summary>
        /// On error Entry keeps int's default of 0, so a failed count and a tenant with no lines
        /// both show 0 in Entry. Check IsError before trusting the number.
        /// </summary>
        public async Task<BaseResponse<int>> GetNumberOfHaloProcessedLinesTenant(UserData userData)
        {
            userData.Service = "NumberOfHaloProcessedLinesTenant";
            var numberOflines = 0;
            var httpResponse = await repositorio.Post<UserData, int>("api/HaloProcessedLines/NumberOfHaloProcessedLinesTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<int> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            numberOflines = httpResponse.Response;
            return new BaseResponse<int> { IsError = false, Message = "Get number HaloProcessed Invoice Lines of Tenant", Entry = numberOflines };
        }

        /// <summary>
        /// The delete is sent as a POST with UserData in the body. On success Entry is null rather
        /// than "OK", unlike the other non-reading methods in this file.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteHaloProcessedLines(UserData userData)
        {
            userData.Service = "DeleteHaloProcessedLinesTenant";
            var httpResponse = await repositorio.Post("api/HaloProcessedLines/DeleteHaloProcessedLinesTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Delete Halo Processed Lines of Tenant", Entry = null };
        }

        /// <summary>
        /// Sets Service on the nested userData, so haloPostInvoiceRequest.userData must be
        /// non-null. On failure it builds a longer message than the other methods, adding the
        /// request path and the HTTP status.
        /// </summary>
        public async Task<BaseResponse<HaloProcessedLineResponse>> PostHaloInvoiceAsync(HaloPostInvoiceRequest haloPostInvoiceRequest)
        {
            haloPostInvoiceRequest.userData.Service = "PostHaloInvoiceAsync";
            var haloprocessedLineResponse = new HaloProcessedLineResponse();
            var httpResponse = await repositorio.Post<HaloPostInvoiceRequest, HaloProcessedLineResponse>("api/HaloProcessedLines/PostHaloInvoiceAsync", haloPostInvoiceRequest);
            if (httpResponse.Error)
            {
                // PathAndQuery keeps the path and query string but drops the scheme and host. The
                // null-conditionals give null when the request or its URI is missing, and a null
                // interpolates as nothing in the message below.
                var ApiUrl = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim();
                var MessageError = httpResponse.ErrorMessage;
                var StatusError = ((int)httpResponse.HttpResponseMessage.StatusCode).ToString() + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                // For example, ErrorMessage "Timeout", path
                // "/api/HaloProcessedLines/PostHaloInvoiceAsync" and status 504 with reason
                // "Gateway Timeout" give "Timeout /api/HaloProcessedLines/PostHaloInvoiceAsync 504
                // Gateway Timeout".
                var ErrorMessage = $"{MessageError} {ApiUrl} {StatusError}";
                return new BaseResponse<HaloProcessedLineResponse> { IsError = true, Message = ErrorMessage };
            }
            haloprocessedLineResponse = httpResponse.Response;
            return new BaseResponse<HaloProcessedLineResponse> { IsError = false, Message = "Post Halo Invoice", Entry = haloprocessedLineResponse };
        }

        /// <summary>
        /// The Service name refers to an invoice id, but nothing besides userData is sent, so the
        /// id can only reach the server as a field on userData.
        /// </summary>
        public async Task<BaseResponse<List<HaloInvoiceBackups>>> GetListHaloInvoiceBackups(UserData userData)
        {
            userData.Service = "ListHaloInvoiceBackupsByInvoiceId";
            var haloInvoiceBackups = new List<HaloInvoiceBackups>();
            var httpResponse = await repositorio.Post<UserData, List<HaloInvoiceBackups>>("api/HaloInvoiceBackups/ListHaloInvoiceBackupsByInvoiceId", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<HaloInvoiceBackups>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            haloInvoiceBackups = httpResponse.Response;
            return new BaseResponse<List<HaloInvoiceBackups>> { IsError = false, Message = "Get List Halo Invoice backups of Invoice Id", Entry = haloInvoiceBackups };
        }

        /// <summary>
        /// Lists the assignment charges the server returns for the data in userData, as a bare
        /// list.
        /// </summary>
        public async Task<BaseResponse<List<AssignmentCharge>>> GetListAssignmentCharges(UserData userData)
        {
            userData.Service = "GetListAssignmentCharges";
            var listAssignmentCharges = new List<AssignmentCharge>();
            var httpResponse = await repositorio.Post<UserData, List<AssignmentCharge>>("api/AssignmentCharges/GetListAssignmentCharges", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<AssignmentCharge>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listAssignmentCharges = httpResponse.Response;
            return new BaseResponse<List<AssignmentCharge>> { IsError = false, Message = "Get list Assignment Charges", Entry = listAssignmentCharges };
        }

        /// <summary>
        /// Fetches one assignment charge, with the id appended to the route as a path segment and
        /// UserData in the body.
        /// </summary>
        public async Task<BaseResponse<AssignmentCharge>> GetAssignmentCharge(UserData userData, string id)
        {
            userData.Service = "GetAssignmentCharge";
            var assignmentCharge = new AssignmentCharge();
            var httpResponse = await repositorio.Post<UserData, AssignmentCharge>("api/AssignmentCharges/GetAssignmentCharge/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<AssignmentCharge> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            assignmentCharge = httpResponse.Response;
            return new BaseResponse<AssignmentCharge> { IsError = false, Message = "Get Assignment Charge by Id", Entry = assignmentCharge };
        }

        /// <summary>
        /// Sends the request object whole and reads no reply body; on success Entry is "OK".
        /// </summary>
        public async Task<BaseResponse<string>> CreateAssignmentChargesTenant(AssignmentchargesRequest assignmentchargesRequest)
        {
            var httpResponse = await repositorio.Post("api/AssignmentCharges/CreateAssignmentChargesTenant", assignmentchargesRequest);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Create AssignmentCharges", Entry = "OK" };
        }

        /// <summary>
        /// Creates a single charge from the entity passed in. No reply body is read, so any
        /// server-assigned values stay on the server side.
        /// </summary>
        public async Task<BaseResponse<string>> CreateAssignmentCharge(AssignmentCharge assignmentCharge)
        {
            var httpResponse = await repositorio.Post("api/AssignmentCharges/CreateAssignmentCharge", assignmentCharge);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Create AssignmentCharge", Entry = "OK" };
        }

        /// <summary>
        /// The delete is sent as a POST with the whole entity as the body, and Entry is "OK" on
        /// success.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteAssignmentCharge(AssignmentCharge assignmentCharge)
        {
            var httpResponse = await repositorio.Post("api/AssignmentCharges/DeleteAssignmentCharge", assignmentCharge);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Delete AssignmentCharge", Entry = "OK" };
        }

        /// <summary>
        /// The DTO type is written fully qualified throughout. The lookup data can only come from
        /// userData, the only thing sent.
        /// </summary>
        public async Task<BaseResponse<BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO>> GetTenantPaddle(UserData userData)
        {
            userData.Service = "GetTenantPaddle";
            var tenant_DTO = new BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO();
            var httpResponse = await repositorio.Post<UserData, BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO>("api/TenantsPaddle/GetTenantPaddle", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            tenant_DTO = httpResponse.Response;
            return new BaseResponse<BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO> { IsError = false, Message = "Get Tenant Paddle by Email", Entry = tenant_DTO };
        }

        /// <summary>
        /// The route and Service use the spelling ListInterationsCSVTenant. Keep it as it is,
        /// because the URL string has to match the server route exactly.
        /// </summary>
        public async Task<BaseResponse<List<IntegrationCSV>>> GetListIntegrationsCSV(UserData userData)
        {
            userData.Service = "ListInterationsCSVTenant";
            var listIntegrations = new List<IntegrationCSV>();
            var httpResponse = await repositorio.Post<UserData, List<IntegrationCSV>>("api/IntegrationsCSV/ListInterationsCSVTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<IntegrationCSV>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listIntegrations = httpResponse.Response;
            return new BaseResponse<List<IntegrationCSV>> { IsError = false, Message = "Get List Companies of Tenant", Entry = listIntegrations };
        }

        /// <summary>
        /// Returns the server's copy of the new CSV integration rather than the argument.
        /// </summary>
        public async Task<BaseResponse<IntegrationCSV>> CreateIntegrationCSV(IntegrationCSV integrationCSV)
        {
            var httpResponse = await repositorio.Post<IntegrationCSV, IntegrationCSV>("api/IntegrationsCSV/CreateIntegrationCsv", integrationCSV);
            if (httpResponse.Error)
            {
                return new BaseResponse<IntegrationCSV> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var integrationCSV1 = httpResponse.Response;
            return new BaseResponse<IntegrationCSV> { IsError = false, Message = "Create Integration CSV", Entry = integrationCSV1 };
        }

        /// <summary>
        /// The delete is sent as a POST with the entity in the body; on success Entry is "OK".
        /// </summary>
        public async Task<BaseResponse<string>> DeleteIntegrationCSV(IntegrationCSV integrationCSV)
        {
            var httpResponse = await repositorio.Post("api/IntegrationsCSV/DeleteIntegrationCsv", integrationCSV);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            return new BaseResponse<string> { IsError = false, Message = "Delete IntegrationCSV", Entry = "OK" };
        }

        /// <summary>
        /// Returns the OrdersIngramMicroResponse wrapper for the tenant as the server sends it.
        /// </summary>
        public async Task<BaseResponse<OrdersIngramMicroResponse>> GetListOrdersIngramMicro(UserData userData)
        {
            userData.Service = "ListOrdersIngramMicroTenant";
            var ordersIngramMicroResponse = new OrdersIngramMicroResponse();
            var httpResponse = await repositorio.Post<UserData, OrdersIngramMicroResponse>("api/OrdersIngramMicro/ListOrdersIngramMicroTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<OrdersIngramMicroResponse> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            ordersIngramMicroResponse = httpResponse.Response;
            return new BaseResponse<OrdersIngramMicroResponse> { IsError = false, Message = "Get List Orders Ingram Micro of Tenant", Entry = ordersIngramMicroResponse };
        }

        /// <summary>
        /// The Service name GetOrderIngramMicroLine differs from the route segment
        /// GetOrderIngramMicro. The id goes in the path.
        /// </summary>
        public async Task<BaseResponse<OrderIngramMicro>> GetOrderIngramMicro(UserData userData, string id)
        {
            userData.Service = "GetOrderIngramMicroLine";
            var ordeIngramLine = new OrderIngramMicro();
            var httpResponse = await repositorio.Post<UserData, OrderIngramMicro>("api/OrdersIngramMicro/GetOrderIngramMicro/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<OrderIngramMicro> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            ordeIngramLine = httpResponse.Response;
            return new BaseResponse<OrderIngramMicro> { IsError = false, Message = "Get Order IngramMicro by Id", Entry = ordeIngramLine };
        }

        /// <summary>
        /// Sends an OrderIngramMicroDto and gets back the stored OrderIngramMicro entity, so Entry
        /// shows the server's state.
        /// </summary>
        public async Task<BaseResponse<OrderIngramMicro>> UpdateOrderIngramMicro(OrderIngramMicroDto OrderIngramMicroDto)
        {
            var OrdeIngramLine = new OrderIngramMicro();
            var httpResponse = await repositorio.Post<OrderIngramMicroDto, OrderIngramMicro>("api/OrdersIngramMicro/UpdateOrderIngramMicro", OrderIngramMicroDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<OrderIngramMicro> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            OrdeIngramLine = httpResponse.Response;
            return new BaseResponse<OrderIngramMicro> { IsError = false, Message = "Update ProcessedInvoiceLine", Entry = OrdeIngramLine };
        }

        /// <summary>
        /// Uses the same try pattern as UpdateProcessedInvoiceLines: an exception from the post is
        /// logged to the console and returned as IsError true with its message.
        /// </summary>
        public async Task<BaseResponse<OrdersIngramMicroResponse>> UpdateOrdersIngramMicroLines(UserData userData)
        {
            userData.Service = "UpdateOrdersIngramMicroLinesTenant";
            var updateOrdersIngramMicroResponse = new OrdersIngramMicroResponse();
            try
            {
                var httpResponse = await repositorio.Post<UserData, OrdersIngramMicroResponse>(
                    "api/OrdersIngramMicro/UpdateOrdersIngramMicroLinesTenant", userData);
                if (httpResponse.Error)
                {
                    return new BaseResponse<OrdersIngramMicroResponse> { IsError = true, Message = httpResponse.ErrorMessage };
                }
                updateOrdersIngramMicroResponse = httpResponse.Response;
                return new BaseResponse<OrdersIngramMicroResponse>
                {
                    IsError = false,
                    Message = "Get List Update OrdersIngramMicroLines of Tenant",
                    Entry = updateOrdersIngramMicroResponse
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new BaseResponse<OrdersIngramMicroResponse> { IsError = true, Message = ex.Message };
            }
        }

        /// <summary>
        /// Here the post itself sits inside the try, so an exception thrown while sending is also
        /// caught, logged and returned as an error envelope. On success Entry is "OK".
        /// </summary>
        public async Task<BaseResponse<string>> UpdatePartialOrdersIngramMicroLines(OrderIngramMicroRequest OrdenIngramLineRequest)
        {
            try
            {
                var httpResponse = await repositorio.Post("api/OrdersIngramMicro/UpdatePartialOrdersIngramMicroLines", OrdenIngramLineRequest);
                if (httpResponse.Error)
                {
                    return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
                }
                return new BaseResponse<string> { IsError = false, Message = "Update Order Ingram Micro", Entry = "OK" };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new BaseResponse<string> { IsError = true, Message = ex.Message };
            }
        }

        /// <summary>
        /// Fetches a single order line, with the id in the path and UserData in the body.
        /// </summary>
        public async Task<BaseResponse<OrderLineIngramMicro>> GetOrderLineIngramMicro(UserData userData, string id)
        {
            userData.Service = "GetOrderLineIngramMicro";
            var orderLineIngramMicro = new OrderLineIngramMicro();
            var httpResponse = await repositorio.Post<UserData, OrderLineIngramMicro>("api/OrdersIngramMicro/GetOrderLineIngramMicro/" + id, userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<OrderLineIngramMicro> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            orderLineIngramMicro = httpResponse.Response;
            return new BaseResponse<OrderLineIngramMicro> { IsError = false, Message = "Get orderLineIngramMicro by Id", Entry = orderLineIngramMicro };
        }

        /// <summary>
        /// Sends the line DTO and returns the stored line entity from the server.
        /// </summary>
        public async Task<BaseResponse<OrderLineIngramMicro>> UpdateEditLineOrder(OrderLineIngramMicroDto orderLineIngramMicroDto)
        {
            var orderLineIngramMicro = new OrderLineIngramMicro();
            var httpResponse = await repositorio.Post<OrderLineIngramMicroDto, OrderLineIngramMicro>("api/OrdersIngramMicro/UpdateEditLineOrder", orderLineIngramMicroDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<OrderLineIngramMicro> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            orderLineIngramMicro = httpResponse.Response;
            return new BaseResponse<OrderLineIngramMicro> { IsError = false, Message = "Update ProcessedInvoiceLine", Entry = orderLineIngramMicro };
        }

        /// <summary>
        /// Returns the tenant's integrations as a bare list of IntegrationDto.
        /// </summary>
        public async Task<BaseResponse<List<IntegrationDto>>> GetListIntegrationsTenant(UserData userData)
        {
            userData.Service = "ListIntegrationsTenant";
            var listIntegrationsTenant = new List<IntegrationDto>();
            var httpResponse = await repositorio.Post<UserData, List<IntegrationDto>>("api/Integrations/ListIntegrationsTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<IntegrationDto>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listIntegrationsTenant = httpResponse.Response;
            return new BaseResponse<List<IntegrationDto>> { IsError = false, Message = "Get List Integrations of Tenant", Entry = listIntegrationsTenant };
        }

        /// <summary>
        /// No code argument is passed, so the code to look up has to be set on userData before
        /// calling.
        /// </summary>
        public async Task<BaseResponse<IntegrationDto>> GetIntegrationByCode(UserData userData)
        {
            userData.Service = "GetIntegrationByCode";
            var integration = new IntegrationDto();
            var httpResponse = await repositorio.Post<UserData, IntegrationDto>("api/Integrations/GetIntegrationByCode", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<IntegrationDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            integration = httpResponse.Response;
            return new BaseResponse<IntegrationDto> { IsError = false, Message = "Get Integration by Code", Entry = integration };
        }

        /// <summary>
        /// The server's ValidateCredentialResponse is passed through as it is. A failed credential
        /// check that still returns a body comes back as IsError false, with the outcome inside
        /// Entry.
        /// </summary>
        public async Task<BaseResponse<ValidateCredentialResponse>> ValidateIntegration(ValidateCredentialRequest validateCredentialRequest)
        {
            var validateCredentialResponse = new ValidateCredentialResponse();
            var httpResponse = await repositorio.Post<ValidateCredentialRequest, ValidateCredentialResponse>("api/Integrations/ValidateIntegration", validateCredentialRequest);
            if (httpResponse.Error)
            {
                return new BaseResponse<ValidateCredentialResponse> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            validateCredentialResponse = httpResponse.Response;
            return new BaseResponse<ValidateCredentialResponse> { IsError = false, Message = "Validate Integration", Entry = validateCredentialResponse };
        }

        // ✅ ACTUALIZACIÓN A VERSIÓN 2.0
        public async Task<BaseResponse<UserDataDto>> UpdateVersion20(UserData userData)
        {
            // The server answers with a UserDataDto rather than an envelope, so only the transport
            // Error flag decides the outcome.
            userData.Service = "UpdateVersion20";
            var httpResponse = await repositorio.Post<UserData, UserDataDto>("api/UpdateVersions/UpdateVersion20", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<UserDataDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }

            var dto = httpResponse.Response;
            return new BaseResponse<UserDataDto> { IsError = false, Message = "Platform updated to version 2.0", Entry = dto };
        }

        // ✅ CARGAR TOKENS DE INTEGRACIONES POR TENANT
        public async Task<BaseResponse<UserDataDto>> LoadTokensIntegrationsTenant(UserData userData)
        {
            // Returns the server's UserDataDto holding whatever token data it loaded; the caller's
            // userData is changed only in its Service field.
            userData.Service = "LoadTokensIntegrationsTenant";
            var httpResponse = await repositorio.Post<UserData, UserDataDto>("api/Integrations/LoadTokensIntegrationsTenant", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<UserDataDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }

            var tokensIntegrationsUserData = httpResponse.Response;
            return new BaseResponse<UserDataDto> { IsError = false, Message = "Load Tokens Integration by Tenant", Entry = tokensIntegrationsUserData };
        }

        /// <summary>
        /// Posts the save DTO and returns the server's IntegrationResponseDto, not the argument.
        /// </summary>
        public async Task<BaseResponse<IntegrationResponseDto>> CreateIntegration(SaveIntegrationDto saveIntegrationDto)
        {
            var httpResponse = await repositorio.Post<SaveIntegrationDto, IntegrationResponseDto>("api/Integrations/CreateIntegration", saveIntegrationDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<IntegrationResponseDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var dto = httpResponse.Response;
            return new BaseResponse<IntegrationResponseDto> { IsError = false, Message = "Create Integration", Entry = dto };
        }

        /// <summary>
        /// Sends the same DTO type as CreateIntegration to a different route; the two methods
        /// differ only in route and success message.
        /// </summary>
        public async Task<BaseResponse<IntegrationResponseDto>> UpdateIntegration(SaveIntegrationDto saveIntegrationDto)
        {
            var httpResponse = await repositorio.Post<SaveIntegrationDto, IntegrationResponseDto>("api/Integrations/UpdateIntegration", saveIntegrationDto);
            if (httpResponse.Error)
            {
                return new BaseResponse<IntegrationResponseDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var dto = httpResponse.Response;
            return new BaseResponse<IntegrationResponseDto> { IsError = false, Message = "Update Tenant Success", Entry = dto };
        }

        /// <summary>
        /// Sends an HTTP DELETE with the id in the path and no body. On success Entry is a
        /// confirmation built from the id; for example, id "7" gives "Deleted integration 7".
        /// </summary>
        public async Task<BaseResponse<string>> DeleteIntegration(string id)
        {
            var httpResponse = await repositorio.Delete("api/Integrations/DeleteIntegration/"+id);
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage };
            }

            return new BaseResponse<string> { IsError = false, Message = "Delete Integration Success", Entry = $"Deleted integration {id}" };
        }

        /// <summary>
        /// Sets Service to ListCompaniesTenant, the same value GetListCompanies uses, while posting
        /// to the ListCompaniesAndUnassignedByIntegration route. The server therefore sees the same
        /// service name for both calls.
        /// </summary>
        public async Task<BaseResponse<CompaniesAndUnassignedDto>> GetCompaniesAndUnassignedByIntegration(UserData userData)
        {
            userData.Service = "ListCompaniesTenant";
            var listCompanies = new CompaniesAndUnassignedDto();
            var httpResponse = await repositorio.Post<UserData, CompaniesAndUnassignedDto>("api/Integrations/ListCompaniesAndUnassignedByIntegration", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<CompaniesAndUnassignedDto> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            listCompanies = httpResponse.Response;
            return new BaseResponse<CompaniesAndUnassignedDto> { IsError = false, Message = "Get List Companies of Tenant", Entry = listCompanies };
        }

        /// <summary>
        /// The route is spelled UpdateCompaniesbyIntegration with a lowercase b, unlike the Service
        /// name. The reply is the list of companies the server returns after the update.
        /// </summary>
        public async Task<BaseResponse<List<CompaniesIntegration>>> UpdateCompaniesByIntegration(UserData userData)
        {
            userData.Service = "UpdateCompaniesByIntegration";
            var updateListCompanies = new List<CompaniesIntegration>();
            var httpResponse = await repositorio.Post<UserData, List<CompaniesIntegration>>("api/Integrations/UpdateCompaniesbyIntegration", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<CompaniesIntegration>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            updateListCompanies = httpResponse.Response;
            return new BaseResponse<List<CompaniesIntegration>> { IsError = false, Message = "Get List Update Companies of Integration", Entry = updateListCompanies };
        }

        /// <summary>
        /// The route is spelled UpdateProductsbyIntegration with a lowercase b. The reply is the
        /// list of product mappings the server returns after the update.
        /// </summary>
        public async Task<BaseResponse<List<ProductsIntegration>>> UpdateProductsByIntegration(UserData userData)
        {
            userData.Service = "UpdateProductsByIntegration";
            var updateListProducts = new List<ProductsIntegration>();
            var httpResponse = await repositorio.Post<UserData, List<ProductsIntegration>>("api/Integrations/UpdateProductsbyIntegration", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<List<ProductsIntegration>> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            updateListProducts = httpResponse.Response;
            return new BaseResponse<List<ProductsIntegration>> { IsError = false, Message = "Get List Update Products of Integration", Entry = updateListProducts };
        }

        /// <summary>
        /// Returns the log entry the server echoes back. A transport failure while logging comes
        /// back as an error envelope rather than a throw, so callers that log from error paths
        /// receive a result to check.
        /// </summary>
        public async Task<BaseResponse<LogError>> CreateLogError(LogError logError)
        {
            var httpResponse = await repositorio.Post<LogError, LogError>("api/Logerrors/CreateLogError", logError);
            if (httpResponse.Error)
            {
                return new BaseResponse<LogError> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var log = httpResponse.Response;
            return new BaseResponse<LogError> { IsError = false, Message = "Create Log Error", Entry = log };
        }

        /// <summary>
        /// Sends a GET with no body and needs no UserData. On success only the Entry of the
        /// server's envelope is kept; the server's own IsError and Message are not copied. On error
        /// Entry is string.Empty rather than null.
        /// </summary>
        public async Task<BaseResponse<string>> AuthenticationMethod()
        {
            var httpResponse = await repositorio.Get<BaseResponse<string>>("api/Config/AuthenticationMethod");
            
            if (httpResponse.Error)
            {
                return new BaseResponse<string> { IsError = true, Message = httpResponse.ErrorMessage, Entry = string.Empty };
            }
            var response = httpResponse.Response;
            return new BaseResponse<string> { IsError = false, Message = "AuthenticationMethod", Entry = response.Entry };
        }

        /// <summary>
        /// On error Entry is the freshly constructed object rather than null, so callers get a
        /// non-null Entry either way and must check IsError.
        /// </summary>
        public async Task<BaseResponse<AuthorizationPax8OAuth2>> AuthorizationPax8OAuth2()
        {
            var authorizationPax8OAuth2 = new AuthorizationPax8OAuth2();
            var httpResponse = await repositorio.Get<BaseResponse<AuthorizationPax8OAuth2>>("api/Config/AuthorizationPax8OAuth2");

            if (httpResponse.Error)
            {
                return new BaseResponse<AuthorizationPax8OAuth2> { IsError = true, Message = httpResponse.ErrorMessage, Entry = authorizationPax8OAuth2 };
            }
            authorizationPax8OAuth2 = httpResponse.Response.Entry;
            return new BaseResponse<AuthorizationPax8OAuth2> { IsError = false, Message = "AuthorizationPax8OAuth2", Entry = authorizationPax8OAuth2 };
        }

        /// <summary>
        /// Posts the caller's UserData and returns the UserData the server sends back as Entry. The
        /// argument itself changes only in its Service field.
        /// </summary>
        public async Task<BaseResponse<UserData>> EncryptionUserData(UserData userData)
        {
            userData.Service = "EncryptionUserData";
            var httpResponse = await repositorio.Post<UserData, UserData>("api/Config/EncryptionUserData", userData);
            if (httpResponse.Error)
            {
                return new BaseResponse<UserData> { IsError = true, Message = httpResponse.ErrorMessage };
            }
            var userDataResponse = httpResponse.Response;
            return new BaseResponse<UserData> { IsError = false, Message = "Encryption User Data", Entry = userDataResponse };
        }
    }
}

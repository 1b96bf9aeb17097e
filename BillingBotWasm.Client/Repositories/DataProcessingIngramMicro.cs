/*
 * Client-side calls for the Ingram Micro integration: each method posts a payload to one server
 * endpoint through the injected IRepository and folds the reply into a BaseResponse with IsError,
 * Message and Entry. A transport failure becomes a message built from the request path, numeric
 * status and reason phrase, for example "ERROR in /api/IngramMicro/IngramMicroAccounts 404 Not
 * Found" when the client's base address has no path of its own. The token call takes the reply as
 * is, while the credential update expects the server to wrap it in its own BaseResponse.
 */
using BillingBotWasm.Shared;
using BillingBotWasm.Shared.DTOs;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BillingBotWasm.Client.Repositories
{
    public class DataProcessingIngramMicro
    {
        public readonly IRepository repositorio;
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;
        public DataProcessingIngramMicro(IRepository repositorio, NavigationManager navigationManager, IJSRuntime js)
        {
            this.repositorio = repositorio;
            this.navigationManager = navigationManager;
            this.js = js;
        }
        //Get Token IngramMicro
        public async Task<BaseResponse<LoginIngramMicroResponseDto>> GetTokenIngramMicro(UserData userData)
        {
            // Unlike the other two calls, no Service value is set here. The token DTO is expected
            // directly as the reply body, not wrapped in a BaseResponse.
            var resultResponse = new LoginIngramMicroResponseDto();


            var httpResponse = await repositorio.Post<UserData, LoginIngramMicroResponseDto>("api/IngramMicro/tokeningrammicro", userData);
            if (httpResponse.Error)
            {
                // The message is rebuilt from path, status code and reason phrase, so the body
                // text that the repository may have put in ErrorMessage is not shown. If
                // RequestMessage or RequestUri is null, the null-conditional chain gives null, and
                // only the status and reason remain, for example "ERROR in  401 Unauthorized".
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<LoginIngramMicroResponseDto>
                {
                    IsError = true,
                    Message = message
                };
            }
            // Any 2xx status counts as success. Entry is whatever was deserialized, which is null
            // if the server's body was the JSON literal null.
            resultResponse = httpResponse.Response;
            return new BaseResponse<LoginIngramMicroResponseDto>
            {
                IsError = false,
                Message = "Token Ingram Micro Account",
                Entry = resultResponse
            };
        }
        //API to Update IngramMicroApiCredential-credential
        public async Task<BaseResponse<string>> UpdateIngramMicroCredentialsAsync(IngramMicroCredentialDTO credential)
        {
            // The service name is stamped on the credential before it is serialized, so it becomes
            // part of the posted JSON.
            credential.Service = "IngramMicroCredentialUpdate";
            //Http Post   
            var httpResponse = await repositorio.Post<IngramMicroCredentialDTO, BaseResponse<string>>("api/IngramMicro/IngramMicroCredentialUpdate", credential);
            if (httpResponse.Error)
            {
                // This is the same transport-failure message as in the token call: path, status
                // code and reason phrase.
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<string>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The server wraps the result in a BaseResponse; a failure it reports is passed back
            // as is, otherwise only its Entry is passed on with a fixed success message.
            var response = httpResponse.Response;
            if (response.IsError) return response;

            return new BaseResponse<string>
            {
                IsError = false,
                Message = "Updated Twilio Account",
                Entry = response.Entry
            };
        }
        //ListIngramMicroAccounts
        public async Task<BaseResponse<IngramMicroAccountDTO>> GetIngramMicroAccountAsync(UserData userData)
        {
            // The service name is written onto the UserData that is then serialized as the request
            // body.
            userData.Service = "IngramMicroAccounts"; 
            var httpResponse = await repositorio.Post<UserData, IngramMicroAccountDTO>("api/IngramMicro/IngramMicroAccounts", userData);
            if (httpResponse.Error)
            {
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<IngramMicroAccountDTO>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The reply here is the account DTO itself, so there is no server-side IsError to pass
            // through, and any 2xx status is reported as success.
            var response = httpResponse.Response;

            return new BaseResponse<IngramMicroAccountDTO>
            {
                IsError = false,
                Message = "List Ingram Micro Accounts",
                Entry = response
            };
        }
    }
}

/*
 * Fetches the active Paddle subscription for a user. The one method stamps a service name on the
 * UserData, posts it through the injected IRepository and wraps the deserialized reply in a
 * BaseResponse. An HTTP failure becomes an error response whose message names the request path,
 * status code and reason phrase.
 */
using BillingBotWasm.Shared;
using BillingBotWasm.Shared.DTOs;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Paddle;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BillingBotWasm.Client.Repositories
{
    public class DataProcessingPaddle
    {
        public readonly IRepository repositorio;
        public readonly NavigationManager navigationManager;
        public readonly IJSRuntime js;

        public DataProcessingPaddle(IRepository repositorio, NavigationManager navigationManager, IJSRuntime js)
        {
            this.repositorio = repositorio;
            this.navigationManager = navigationManager;
            this.js = js;
        }

        public async Task<BaseResponse<PaddleSubscriptionDataResponse>> PostActivePaddleSubscriptionAsync(UserData userData)
        {

            // This is set before posting so the service name travels in the serialized body.
            userData.Service = "PostActivePaddleSubscriptionAsync";
            var resultResponse = new PaddleSubscriptionDataResponse();
            //Http Post

            var httpResponse = await repositorio.Post<UserData, PaddleSubscriptionDataResponse>("api/Paddle/PostActivePaddleSubscriptionAsync", userData);

            if (httpResponse.Error)
            {
                // A null RequestMessage or RequestUri short-circuits the chain to null, so the
                // message then starts with a blank path instead of throwing.
                var pathUri = httpResponse.HttpResponseMessage.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)httpResponse.HttpResponseMessage.StatusCode).ToString()
                    + " " + httpResponse.HttpResponseMessage.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                return new BaseResponse<PaddleSubscriptionDataResponse>
                {
                    IsError = true,
                    Message = message
                };
            }
            // The reply is the subscription data itself, not a BaseResponse. Any 2xx status
            // therefore yields IsError false, with Entry holding whatever the server sent,
            // including null.
            resultResponse = httpResponse.Response;
            return new BaseResponse<PaddleSubscriptionDataResponse>
            {
                IsError = false,
                Message = "Active Paddle Subscription",
                Entry = resultResponse
            };
        }
    }
}

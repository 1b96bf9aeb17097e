/*
 * Checks how Repository reports a failed HTTP call. Its HttpClient has a handler that returns one
 * fixed status and body for every request, and the error text is compared for a non-empty and an
 * empty body.
 */
using System.Net;
using BillingBotWasm.Client.Repositories;
using Xunit;

namespace BillingBotWasm.Tests;

public class RepositoryTests
{
    private sealed class FixedReply(HttpStatusCode status, string body) : HttpMessageHandler
    {
        /// <summary>
        /// RequestMessage is set so the reply carries its request; the empty-body case expects that
        /// request's path in the message.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body), RequestMessage = request });
    }

    private static Repository RepositoryReplying(HttpStatusCode status, string body) =>
        new(new HttpClient(new FixedReply(status, body)) { BaseAddress = new Uri("http://127.0.0.1/") });

    [Fact]
    public async Task A_failed_call_reports_the_body_or_else_the_path_and_status()
    {
        var withBody = await RepositoryReplying(HttpStatusCode.BadRequest, "Wrong key").Get<string>("api/x");
        Assert.True(withBody.Error);
        Assert.Equal("ERROR in Wrong key", withBody.ErrorMessage);

        var empty = await RepositoryReplying(HttpStatusCode.NotFound, "").Post<int, string>("api/y", 1);
        // With an empty body the message falls back to path, code and reason: "/api/y", 404 and
        // Not Found.
        Assert.Equal("ERROR in /api/y 404 Not Found", empty.ErrorMessage);
    }
}

using System.Net.Http.Json;
using System.Text.Json;
using AngleSharp.Dom;
using ApiServer;
using BillingBotWasm.Client;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Infrastructure;
using BillingBotWasm.Client.Pages.Pax8;
using BillingBotWasm.Client.Pages.SetupWizard;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Blazored.LocalStorage;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BillingBotWasm.Tests;

/// <summary>The server stand-in hosted in process, its data loaded from its own sample file.</summary>
public sealed class ApiServerHost : WebApplicationFactory<Program>
{
    public static readonly string RepoRoot = FindRoot(AppContext.BaseDirectory);

    static string FindRoot(string dir) =>
        File.Exists(Path.Combine(dir, "BillingBotWasm.sln")) ? dir : FindRoot(Path.GetDirectoryName(dir)!);

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseContentRoot(Path.Combine(RepoRoot, "stubs", "ApiServer"));

    public Store Store => Services.GetRequiredService<Store>();
    public SampleData Sample => Services.GetRequiredService<SampleData>();

    /// <summary>Creates a tenant with the sample Halo keys through the stand-in's URL, as the create-tenant page does; marked paid unless told not to.</summary>
    public async Task<UserData> NewTenant(string email, bool paid = true, Action<TenantViewModel>? also = null)
    {
        var model = new TenantViewModel { PrimaryUserEmail = email, TermsOfUse = "Approved", BaseUrl_Halo = Sample.Halo.BaseUrl,
            ClientId_Halo = Sample.Halo.ClientId, ClientSecret_Halo = Sample.Halo.ClientSecret };
        also?.Invoke(model);
        var tenant = await (await CreateClient().PostAsJsonAsync("api/Tenants/CreateTenant", model)).Content.ReadFromJsonAsync<TenantResponseDto>();
        if (paid) Assert.True(Store.MarkPaid(email));
        return new UserData { TenantId = tenant!.Id.ToString(), PrimaryUserEmail = email, BaseUrlHalo = tenant.BaseUrlHalo };
    }

    /// <summary>Creates an integration of the user's tenant through the stand-in's URL, as the integrations page does.</summary>
    public async Task<IntegrationResponseDto> AddIntegration(UserData user, Integration integration)
    {
        var reply = await CreateClient().PostAsJsonAsync("api/Integrations/CreateIntegration", new SaveIntegrationDto { userData = user, integration = integration });
        reply.EnsureSuccessStatusCode();
        return (await reply.Content.ReadFromJsonAsync<IntegrationResponseDto>())!;
    }

    /// <summary>Signs in through the sign-in stand-in (code flow) and gives the access token.</summary>
    public async Task<string> AccessTokenFor(string email) => (await SignInThenRenew(email, null)).GetProperty("access_token").GetString()!;

    /// <summary>
    /// Signs in on the sign-in stand-in's page (code flow); with <paramref name="meanwhile"/>, runs it in
    /// that session and then renews the tokens silently as the client does on load. Gives the last tokens.
    /// </summary>
    public async Task<JsonElement> SignInThenRenew(string email, Func<Task>? meanwhile)
    {
        var client = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        const string redirect = "http://localhost/authentication/login-callback";
        var request = new Dictionary<string, string>
        {
            ["client_id"] = SignIn.ClientId, ["redirect_uri"] = redirect, ["response_type"] = "code", ["scope"] = "openid profile",
            ["code_challenge"] = "verifier-verifier-verifier-verifier-verifier", ["code_challenge_method"] = "plain",
        };
        var grant = await client.PostAsync("auth0/authorize", new FormUrlEncodedContent(new Dictionary<string, string>(request) { ["email"] = email }));
        if (meanwhile != null)
        {
            await meanwhile();
            grant = await client.GetAsync(Microsoft.AspNetCore.WebUtilities.QueryHelpers.AddQueryString("auth0/authorize", new Dictionary<string, string?>(request!) { ["prompt"] = "none" }));
        }
        var code = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(grant.Headers.Location!.Query)["code"].ToString();
        var token = await client.PostAsync("auth0/oauth/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code", ["code"] = code, ["redirect_uri"] = redirect, ["client_id"] = SignIn.ClientId,
            ["code_verifier"] = "verifier-verifier-verifier-verifier-verifier",
        }));
        return await token.Content.ReadFromJsonAsync<JsonElement>();
    }
}

/// <summary>Hands a page the access token the sign-in stand-in issued.</summary>
public sealed class StandInTokenProvider(string token) : IAccessTokenProvider
{
    public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());
    public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) =>
        ValueTask.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success,
            new AccessToken { Value = token, Expires = DateTimeOffset.Now.AddHours(1), GrantedScopes = ["openid"] }, "", null));
}

/// <summary>
/// Replies to the pages as the browser's fetch does, never before the caller awaits: so a page renders
/// (its toast among the rest) before its first reply, even when the in-process server answers at once.
/// </summary>
public sealed class FetchLikeReplies : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        await Task.Yield();
        return await base.SendAsync(request, cancellationToken);
    }
}

/// <summary>
/// A page rendered as the program joins it: the first commit's Repository and DataProcessing
/// classes over an HttpClient of the in-process server stand-in.
/// </summary>
public abstract class ServerPageTest : TestContext
{
    protected readonly ApiServerHost Server = new();
    protected readonly TestAuthorizationContext Auth;

    protected ServerPageTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(Server.CreateDefaultClient(new Uri("http://localhost/"), new FetchLikeReplies()));
        Services.AddScoped<IRepository, Repository>();
        Services.AddScoped<DataProcessingBillingBot>();
        Services.AddScoped<DataProcessingHalo>();
        Services.AddScoped<DataProcessingPax8>();
        Services.AddScoped<DataProcessingIngramMicro>();
        Services.AddScoped<DataProcessingTwilio>();
        Services.AddScoped<DataProcessingPaddle>();
        Services.AddScoped<IShowMessages, ShowMessages>();
        Services.AddSingleton<ServiceMainLayout>();
        Services.AddAutoMapper(cfg => cfg.AddProfile<AutomapperPerfiles>());
        Services.AddBlazoredLocalStorage();
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(ApiServerHost.RepoRoot, "BillingBotWasm.Client", "wwwroot", "appsettings.json")).Build());
        Auth = this.AddTestAuthorization();
    }

    /// <summary>Signs the user in through the stand-in, as the given role.</summary>
    protected async Task SignInAs(string email, params string[] roles) =>
        SignedIn(email, await Server.AccessTokenFor(email), new System.Security.Claims.Claim("sub", SignIn.Sub(email)), roles);

    /// <summary>The pages' user: the access token they send, the subject claim and the roles (set before the claims, which bUnit's SetRoles drops).</summary>
    void SignedIn(string email, string accessToken, System.Security.Claims.Claim sub, string[] roles)
    {
        Services.AddSingleton<IAccessTokenProvider>(new StandInTokenProvider(accessToken));
        Auth.SetAuthorized(email);
        Auth.SetRoles(roles);
        Auth.SetClaims(sub);
    }

    /// <summary>
    /// Signs in as the client does through the sign-in stand-in: its page, then <paramref name="meanwhile"/>
    /// in that session and a silent renewal; the user's roles are those of the renewed id token as the
    /// client's principal factory reads them.
    /// </summary>
    protected async Task SignInThenRenew(string email, Func<Task> meanwhile)
    {
        var tokens = await Server.SignInThenRenew(email, meanwhile);
        var idToken = System.Buffers.Text.Base64Url.DecodeFromChars(tokens.GetProperty("id_token").GetString()!.Split('.')[1]);
        var account = new RemoteUserAccount { AdditionalProperties = JsonSerializer.Deserialize<Dictionary<string, object>>(idToken)! };
        var user = await new RolesClaimsPrincipalFactory(null!).CreateUserAsync(account, new RemoteAuthenticationUserOptions { RoleClaim = "role" });
        SignedIn(email, tokens.GetProperty("access_token").GetString()!, user.FindFirst("sub")!, [.. user.FindAll("role").Select(c => c.Value)]);
    }

    /// <summary>What the program's router shows at <paramref name="uri"/>: the page, once its [Authorize] roles are met.</summary>
    protected IRenderedComponent<Router> Route(string uri, UserData user)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo(uri);
        return RenderComponent<Router>(p => p.AddCascadingValue(user).Add(r => r.AppAssembly, typeof(App).Assembly)
            .Add(r => r.Found, data => b => { b.OpenComponent<AuthorizeRouteView>(0); b.AddAttribute(1, "RouteData", data); b.CloseComponent(); })
            .Add(r => r.NotFound, b => b.AddContent(0, "Not found")));
    }

    /// <summary>Pax8's authorisation in the tab the integrations page opens: Pax8Oauth2 sends the browser to Pax8, Pax8 back to LoginCallBack with a code.</summary>
    protected async Task AuthorisePax8(string tenantId)
    {
        var nav = Services.GetRequiredService<NavigationManager>();
        RenderComponent<Pax8Oauth2>().WaitForAssertion(() => Assert.Contains("/pax8/authorize?", nav.Uri), TimeSpan.FromSeconds(10));
        var grant = await Server.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false }).GetAsync(new Uri(nav.Uri).PathAndQuery);
        CallBack(grant.Headers.Location!.ToString(), tenantId);
    }

    /// <summary>LoginCallBack as Pax8 sends the browser back to it, the tenant id parked in local storage.</summary>
    protected void CallBack(string uri, string tenantId)
    {
        JSInterop.Setup<string>("localStorage.getItem", "temporary123").SetResult(tenantId);
        Services.GetRequiredService<NavigationManager>().NavigateTo(uri);
        RenderComponent<LoginCallBack>(p => p.AddCascadingValue(new UserData()))
            .WaitForAssertion(() => JSInterop.VerifyInvoke("closeCurrentTab"), TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Clicks what find gives once it is there, outside the wait (the wait runs inside renders),
    /// found again and clicked in one step, so no render of a grid comes between them.
    /// </summary>
    protected static void Click(IRenderedFragment page, Func<IElement?> find)
    {
        page.WaitForState(() => find() != null, TimeSpan.FromSeconds(10));
        page.InvokeAsync(() => find()!.Click()).Wait();
    }

    /// <summary>The input of the label that reads so; a value changed as the browser does; the option of a select picked by its text.</summary>
    protected static IElement Box(IRenderedFragment page, string label) => page.FindAll("label").First(l => l.TextContent.Contains(label)).QuerySelector("input")!;
    protected static Task Set(IElement e, object value) => e.ChangeAsync(new ChangeEventArgs { Value = value });
    protected static Task Pick(IRenderedFragment page, int select, string text)
    {
        var s = page.FindAll("select")[select];
        return Set(s, (s.QuerySelectorAll("option").Select(o => o.TextContent).ToList().IndexOf(text) - 1).ToString());
    }

    /// <summary>The messages the page showed through SweetAlert (title, text, icon).</summary>
    protected IEnumerable<string> Alerts() =>
        JSInterop.Invocations["Swal.fire"].Select(i => string.Join(" | ", i.Arguments));

    protected override void Dispose(bool disposing)
    {
        if (disposing) Server.Dispose();
        base.Dispose(disposing);
    }
}

/*
 * Sets up and starts the Blazor WebAssembly client. It mounts App at #app and HeadOutlet after the
 * head element, then registers the HTTP client, repository, per-service data processors, message
 * service, layout service, AutoMapper profile and local storage. It wires OIDC sign-in so that
 * roles come through RolesClaimsPrincipalFactory, then builds and runs the host.
 */
using BillingBotWasm.Client;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Infrastructure;
using BillingBotWasm.Client.Repositories;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// Relative request URIs resolve against the page's own base address, so the client's api/... calls
// go back to the server that served the app.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddScoped<IRepository, Repository>();
builder.Services.AddScoped<DataProcessingBillingBot>();
builder.Services.AddScoped<DataProcessingHalo>();
builder.Services.AddScoped<DataProcessingPax8>();
builder.Services.AddScoped<DataProcessingIngramMicro>();
builder.Services.AddScoped<DataProcessingTwilio>();
builder.Services.AddScoped<DataProcessingPaddle>();
builder.Services.AddScoped<IShowMessages, ShowMessages>();
builder.Services.AddSingleton<ServiceMainLayout>();
builder.Services.AddAutoMapper(cfg => cfg.AddProfile<AutomapperPerfiles>());
builder.Services.AddBlazoredLocalStorage();

// Sign-in through the Auth0 provider named in wwwroot/appsettings.json; the pages' roles come
// from the "role" claim of the signed-in user (a list of roles gives one claim each).
builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Auth0", options.ProviderOptions);
    // Sign-in asks for an authorization code, which the authentication library then exchanges for
    // tokens.
    options.ProviderOptions.ResponseType = "code";
    options.UserOptions.RoleClaim = "role";
}).AddAccountClaimsPrincipalFactory<RolesClaimsPrincipalFactory>();

await builder.Build().RunAsync();

// Stand-in for the client's server (see README): the program's own records live in memory
// (Store), the outside services' records come from sampledata.json (SampleData), the sign-in
// provider (SignIn, under /auth0) and the billing stand-in live here too. Binds to loopback only.
using System.Net;
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
// Only loopback addresses are accepted from --urls / ASPNETCORE_URLS; the default is 127.0.0.1:5080.
var urls = (builder.Configuration["urls"] ?? "http://127.0.0.1:5080").Split(';', StringSplitOptions.RemoveEmptyEntries);
foreach (var host in urls.Select(u => new Uri(u.Replace("*", "0.0.0.0").Replace("+", "0.0.0.0")).Host.Trim('[', ']')))
    if (host != "localhost" && !(IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip)))
        throw new InvalidOperationException($"The stand-in server binds to loopback only, not '{host}'.");
builder.WebHost.UseUrls(urls);
builder.Services.AddSingleton<SampleData>();
builder.Services.AddSingleton<Store>();
builder.Services.AddSignalR();

var app = builder.Build();
app.MapHub<BillingBotHub>("/billingbothub");
app.MapSignIn();
app.MapBillingBotApi();
app.MapOutsideServicesApi();
app.Run();

public partial class Program { }

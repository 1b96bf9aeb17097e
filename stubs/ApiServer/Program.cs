// Stand-in for the client's server (see README): the program's own records live in memory
// (Store), the outside services' records come from sampledata.json (SampleData), the sign-in
// provider (SignIn, under /auth0) and the billing stand-in live here too.
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton<SampleData>();
builder.Services.AddSingleton<Store>();
builder.Services.AddSignalR();

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapHub<BillingBotHub>("/billingbothub");
app.MapSignIn();
app.MapBillingBotApi();
app.MapOutsideServicesApi();
app.MapFallbackToFile("index.html");
app.Run();

public partial class Program { }

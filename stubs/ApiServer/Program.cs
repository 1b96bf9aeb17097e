// Stand-in for the client's server (see README): the program's own records live in memory
// (Store), the outside services' records come from sampledata.json (SampleData).
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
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

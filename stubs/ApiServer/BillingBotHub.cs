// Stand-in for the client's server: the SignalR hub /billingbothub. The client listens for
// "ReceiveMessage" with one string argument; the server pushes progress messages to every
// connected client while it loads lines (see BillingBotApi*.cs).
using Microsoft.AspNetCore.SignalR;

namespace ApiServer;

public class BillingBotHub : Hub
{
}

public static class HubProgress
{
    public static Task Progress(this IHubContext<BillingBotHub> hub, string message) =>
        hub.Clients.All.SendAsync("ReceiveMessage", message);
}

/*
 * Implements IShowMessages by calling SweetAlert's Swal.fire through JS interop, with the title
 * and icon fixed for each message kind.
 */
using Microsoft.JSInterop;

namespace BillingBotWasm.Client.Helpers;

public class ShowMessages : IShowMessages
{
    private readonly IJSRuntime js;

    public ShowMessages(IJSRuntime js)
    {
        this.js = js;
    }
    public async Task ShowMessageError(string message)
    {
        await ShowMessage("Error", message, "error");
    }

    public async Task ShowMessageExitoso(string message)
    {
        await ShowMessage("Success", message, "success");
    }

    private async ValueTask ShowMessage(string title, string message, string typeMessage)
    {
        await js.InvokeVoidAsync("Swal.fire", title, message, typeMessage);
    }

    /// <summary>
    /// Returns a fixed user-facing text, calls no JavaScript and finishes synchronously.
    /// </summary>
    public async Task<string> MessageLogError()
    {
        return "An error was encountered - this has been logged to support.";
    }
}

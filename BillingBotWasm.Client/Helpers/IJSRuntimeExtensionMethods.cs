/*
 * Extension methods on IJSRuntime that pass each call to a browser-side function. The three
 * storage methods call the standard localStorage API, and SaveAs, OpenUrl and Confirm call page
 * functions named saveAsFile, openNewTab and customConfirm.
 */
using Microsoft.JSInterop;

namespace BillingBotWasm.Client.Helpers;

public static class IJSRuntimeExtensionMethods
{
    public static ValueTask<object> SetInLocalStorage(this IJSRuntime js, string key, string content) =>
        js.InvokeAsync<object>("localStorage.setItem", key, content);

    public static ValueTask<string> GetFromLocalStorage(this IJSRuntime js, string key) =>
        js.InvokeAsync<string>("localStorage.getItem", key);

    public static ValueTask<object> RemoveItem(this IJSRuntime js, string key) =>
        js.InvokeAsync<object>("localStorage.removeItem", key);

    /// <summary>
    /// The bytes cross interop as a Base64 string, so saveAsFile receives the file name and text,
    /// not raw bytes.
    /// </summary>
    public async static ValueTask<object> SaveAs(this IJSRuntime js, string filename, byte[] data) =>
        await js.InvokeAsync<object>(
            "saveAsFile",
            filename,
            Convert.ToBase64String(data));

    public async static ValueTask<object> OpenUrl(this IJSRuntime js, string url) =>
        await js.InvokeAsync<object>("openNewTab", url);


    /// <summary>
    /// The enum member's name is sent: TypeMessageSweetAlert.warning arrives as "warning". The bool
    /// is what customConfirm returns.
    /// </summary>
    public async static ValueTask<bool> Confirm(this IJSRuntime js
                                                , string title
                                                , string message
                                                , TypeMessageSweetAlert typeMessageSweetAlert) =>
        await js.InvokeAsync<bool>("customConfirm", title, message, typeMessageSweetAlert.ToString());
}

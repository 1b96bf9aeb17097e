/*
 * Contract for error and success pop-ups and a logging message.
 */
namespace BillingBotWasm.Client.Helpers
{
    public interface IShowMessages
    {
        Task ShowMessageError(string message);
        Task ShowMessageExitoso(string message);
        Task<string> MessageLogError();
    }
}

/*
 * HTTP access contract. Each call returns its result in an HttpResponseWrapper.
 */
namespace BillingBotWasm.Client.Repositories
{
    public interface IRepository
    {
        Task<HttpResponseWrapper<object>> Delete(string url);
        Task<HttpResponseWrapper<T>> Get<T>(string url);
        Task<HttpResponseWrapper<object>> Post<T>(string url, T enviar);
        /// <summary>
        /// This Post overload yields a TResponse result instead of object.
        /// </summary>
        Task<HttpResponseWrapper<TResponse>> Post<T, TResponse>(string url, T enviar);
        Task<HttpResponseWrapper<object>> Put<T>(string url, T enviar);
    }
}

/*
 * Carries the outcome of one HTTP call: the deserialized value, an error flag, the raw
 * HttpResponseMessage and a readable error message. Callers check Error before trusting Response,
 * and GetBody re-reads the response content as a string when it is needed.
 */
using System.Threading.Tasks;

namespace BillingBotWasm.Client.Repositories
{

    public class HttpResponseWrapper<T>
    {
        public HttpResponseWrapper(T response, bool error, HttpResponseMessage httpResponseMessage, string errorMessage)
        {
            Error = error;
            Response = response;
            HttpResponseMessage = httpResponseMessage;
            ErrorMessage = errorMessage;
        }

        public bool Error { get; set; }
        public T Response { get; set; }
        public HttpResponseMessage HttpResponseMessage { get; set; }

        public string ErrorMessage { get; set; }



        public async Task<string> GetBody() => await HttpResponseMessage.Content.ReadAsStringAsync();
    }
}

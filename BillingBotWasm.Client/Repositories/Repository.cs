/*
 * Implements IRepository over one injected HttpClient: each verb sends its request, checks
 * IsSuccessStatusCode and returns an HttpResponseWrapper. Request bodies are serialized to UTF-8
 * JSON with default options, while replies are read with case-insensitive property matching. Only
 * Get and the two-type Post deserialize the reply; the untyped Post, Put and Delete return a null
 * value. On failure every method reads the body and uses it as the error text, falling back to
 * path, status and reason when the body is empty.
 */
using System.Text;
using System.Text.Json;

namespace BillingBotWasm.Client.Repositories
{
    
    public class Repository : IRepository
    {
        private readonly HttpClient httpClient;        

        public Repository(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// A new options instance is built on each access. PropertyNameCaseInsensitive lets a reply
        /// written in camelCase, such as "isError", bind to IsError.
        /// </summary>
        private JsonSerializerOptions OpcionesPorDefectoJSON => new() { PropertyNameCaseInsensitive = true };

        public async Task<HttpResponseWrapper<T>> Get<T>(string url)
        {
      
            // Relative URLs resolve against the HttpClient's BaseAddress.
            var responseHttp = await httpClient.GetAsync(url);
            if (responseHttp.IsSuccessStatusCode)
            {
                var response = await this.DeserializarRespuesta<T>(responseHttp, OpcionesPorDefectoJSON);
                return new HttpResponseWrapper<T>(response, false, responseHttp, string.Empty);
            }else
            {
                // The error body takes precedence over the status line: a 400 with body "Invalid
                // id" gives "ERROR in Invalid id", while a 404 with an empty body gives "ERROR in
                // /api/x 404 Not Found".
                var errorMessage = await responseHttp.Content.ReadAsStringAsync();
                var pathUri = responseHttp.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)responseHttp.StatusCode).ToString()
                    + " " + responseHttp.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                     message = "ERROR in " + errorMessage;
                }
                // Response is default(T) here, so callers must check Error before using it.
                return new HttpResponseWrapper<T>(default, true, responseHttp, message);
            }
        }

        public async Task<HttpResponseWrapper<object>> Post<T>(string url, T enviar)
        {
            // Serialized with default options, so property names keep their C# casing on the way
            // out.
            var enviarJSON = JsonSerializer.Serialize(enviar);
            var enviarContent = new StringContent(enviarJSON, Encoding.UTF8, "application/json");
            var responseHTTP = await httpClient.PostAsync(url, enviarContent);
            if (responseHTTP.IsSuccessStatusCode)
            {
                // The success body is not read; the wrapper carries only the flag and the raw
                // response message.
                return new HttpResponseWrapper<object>(null, false, responseHTTP, string.Empty);
            }
            else
            {
                var errorMessage = await responseHTTP.Content.ReadAsStringAsync();
                var pathUri = responseHTTP.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)responseHTTP.StatusCode).ToString()
                    + " " + responseHTTP.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    message = "ERROR in " + errorMessage;
                }
                return new HttpResponseWrapper<object>(null, true, responseHTTP, message);
            }
        }
        public async Task<HttpResponseWrapper<object>> Put<T>(string url, T enviar)
        {
            var enviarJSON = JsonSerializer.Serialize(enviar);
            var enviarContent = new StringContent(enviarJSON, Encoding.UTF8, "application/json");
            // This is the same as the untyped Post, except the request is sent with PUT.
            var responseHTTP = await httpClient.PutAsync(url, enviarContent);
            if (responseHTTP.IsSuccessStatusCode)
            {
                return new HttpResponseWrapper<object>(null, false, responseHTTP, string.Empty);
            }
            else
            {
                var errorMessage = await responseHTTP.Content.ReadAsStringAsync();
                var pathUri = responseHTTP.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)responseHTTP.StatusCode).ToString()
                    + " " + responseHTTP.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    message = "ERROR in " + errorMessage;
                }
                return new HttpResponseWrapper<object>(null, true, responseHTTP, message);
            }
        }

        public async Task<HttpResponseWrapper<TResponse>> Post<T, TResponse>(string url, T enviar)
        {

            var enviarJSON = JsonSerializer.Serialize(enviar);
            var enviarContent = new StringContent(enviarJSON, Encoding.UTF8, "application/json");
            var responseHTTP = await httpClient.PostAsync(url, enviarContent);
           
            if (responseHTTP.IsSuccessStatusCode)
            {       
                // The reply is deserialized into TResponse; a body of JSON null yields null for
                // reference types.
                var response = await DeserializarRespuesta<TResponse>(responseHTTP, OpcionesPorDefectoJSON);
                return new HttpResponseWrapper<TResponse>(response, false, responseHTTP, string.Empty);
            }
            else
            {
                var errorMessage = await responseHTTP.Content.ReadAsStringAsync();
                var pathUri = responseHTTP.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)responseHTTP.StatusCode).ToString()
                    + " " + responseHTTP.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    message = "ERROR in " + errorMessage;
                }
                // As in Get, Response is default, and the message prefers the body text over path
                // and status.
                return new HttpResponseWrapper<TResponse>(default, true, responseHTTP, message);
            }
        }

        public async Task<HttpResponseWrapper<object>> Delete(string url)
        {
            // Delete sends no body, and its result handling matches the untyped Post.
            var responseHTTP = await httpClient.DeleteAsync(url);
            if (responseHTTP.IsSuccessStatusCode)
            {
                return new HttpResponseWrapper<object>(null, false, responseHTTP, string.Empty);
            }
            else
            {
                var errorMessage = await responseHTTP.Content.ReadAsStringAsync();
                var pathUri = responseHTTP.RequestMessage?.RequestUri?.PathAndQuery.ToString().Trim() + " " + ((int)responseHTTP.StatusCode).ToString()
                    + " " + responseHTTP.ReasonPhrase;
                var message = "ERROR in " + pathUri;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    message = "ERROR in " + errorMessage;
                }
                return new HttpResponseWrapper<object>(null, true, responseHTTP, message);
            }
        }

        private async Task<T> DeserializarRespuesta<T>(HttpResponseMessage httpResponse, JsonSerializerOptions jsonSerializerOptions)
        {
            // The whole content is read as a string before deserializing. Content that cannot be
            // read as T makes the serializer throw a JsonException, which propagates to the
            // caller.
            var responseString = await httpResponse.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<T>(responseString, jsonSerializerOptions);
        }
    }
}

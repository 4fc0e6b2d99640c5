/*
 * Sends every API call as JSON through one shared HttpClient. Each public verb method serialises
 * the body if there is one and passes it to SendAsync. SendAsync adds a bearer header when a token
 * is given, reads the body, turns the handled status codes into exceptions and otherwise
 * deserialises the body into the result type.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using SyveRio.Shared;

namespace SyveRio.Services.RequestService
{
    /// <summary>
    /// JSON over HTTP for every API service. A status the callers handle becomes their exception:
    /// 400 HttpValidationException with the server's errors, 401 UnauthorizedAccessException,
    /// 404 HttpNotFoundException, 204 HttpNoContentException; any other failure HttpRequestException.
    /// </summary>
    public class RequestService : IRequestService
    {
        /// <summary>
        /// Shared by all instances and calls, so connections are reused.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public Task<TResult> GetAsync<TResult>(string uri, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Get, uri, null, token);
        }

        /// <summary>
        /// Here the body and the result share one type; the two-type overloads let them differ.
        /// </summary>
        public Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, Body(data), token);
        }

        public Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Post, uri, Body(data), token);
        }

        public Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, Body(data), token);
        }

        public Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Put, uri, Body(data), token);
        }

        public Task<TResult> DeleteAsync<TResult>(string uri, string token = "")
        {
            return SendAsync<TResult>(HttpMethod.Delete, uri, null, token);
        }

        static HttpContent Body(object data)
        {
            // A null object serialises to the JSON text null, as when a card is deleted with no
            // body.
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }

        static async Task<TResult> SendAsync<TResult>(HttpMethod method, string uri, HttpContent content, string token)
        {
            // Content is null for GET and DELETE.
            using var request = new HttpRequestMessage(method, uri) { Content = content };
            // An empty or null token means an anonymous call with no Authorization header.
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            using var response = await client.SendAsync(request);
            // Read before the status check, because a 400 response carries the error list parsed
            // below.
            var json = await response.Content.ReadAsStringAsync();
            switch (response.StatusCode)
            {
                // 204 counts as success over HTTP, but callers get an exception instead of an
                // empty result.
                case HttpStatusCode.NoContent:
                    throw new HttpNoContentException();
                case HttpStatusCode.BadRequest:
                    throw new HttpValidationException(JsonConvert.DeserializeObject<List<ErrorModel>>(json));
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedAccessException();
                case HttpStatusCode.NotFound:
                    throw new HttpNotFoundException();
            }

            // Any other non-success status, such as 500, throws HttpRequestException here.
            response.EnsureSuccessStatusCode();
            // For byte[] results, Json.NET expects the body to be a base64 JSON string.
            return JsonConvert.DeserializeObject<TResult>(json);
        }
    }
}

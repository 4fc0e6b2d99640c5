/*
 * Generic HTTP helpers that take a string uri and a token that defaults to an empty string. The
 * single-type Post and Put overloads send and receive the same type. The two-type overloads let
 * the request body and the response differ.
 */
namespace SyveRio.Services.RequestService
{
    public interface IRequestService
    {
        Task<TResult> GetAsync<TResult>(string uri, string token = "");

        Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "");

        Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data, string token = "");

        Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "");

        Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data, string token = "");

        Task<TResult> DeleteAsync<TResult>(string uri, string token = "");
    }
}

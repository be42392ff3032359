/*
 * Declares an HTTP client contract: each overload takes a URL and an HttpMethod and returns a T,
 * either directly or wrapped in a Task.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace PriviRex.Helpers
{
    public interface IRestClient
    {
        /// <summary>
        /// The body comes from a delegate rather than a value; it and the headers default to null,
        /// so callers may leave them out.
        /// </summary>
        Task<T> SendAsync<T>(string url, HttpMethod method, Func<Object> bodyProvider = null,
            Dictionary<string, string> headers = null);
        T Send<T>(string url, HttpMethod method, Func<Object> bodyProvider = null,
            Dictionary<string, string> headers = null);

        Task<T> SendAsync<T>(string url, HttpMethod method, Dictionary<string, string> getHeader);

        Task<T> SendAsync<T>(string url, HttpMethod method);
    }
}

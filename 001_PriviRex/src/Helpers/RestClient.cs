/*
 * Sends JSON requests to one of two configured API bases and turns each response into a typed
 * result. Every public send method goes through BuildRequest, which picks the base address from
 * settings, appends the path, adds an optional body and adds the headers. SendInternal then sends
 * the request with a new HttpClient. A success status deserializes the body as T. Any other status
 * goes through WrapHttpError, which packs the raw body into a failed SimpleResponse and converts
 * it to T. The overloads differ only in where the headers come from and whether the caller blocks.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DTO;
using Newtonsoft.Json;

namespace PriviRex.Helpers
{
    public class RestClient : IRestClient
    {
        private readonly JsonContentConverter _contentConverter;

        public RestClient()
        {
            _contentConverter = new JsonContentConverter() ;
        }


        public async Task<T> SendAsync<T>(string url, HttpMethod method, Func<object> bodyProvider = null,
            Dictionary<string, string> headers = null)
        {
            // The default headers, a bearer token and the region id from settings, are built only
            // when the caller passes none. A dictionary supplied by the caller replaces them
            // entirely.
            if (headers == null)
            {
                headers = new Dictionary<string, string>()
                {
                    {"Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}"},
                    {"Region" , $"{GlobalSettingsHelper.Instance.ApplicantRegionId}"}
                };
            }

            var request = BuildRequest(url, method, bodyProvider, headers);
            var response = await SendInternal(request);
            if (response.IsSuccessStatusCode) return await _contentConverter.Deserialize<T>(response.Content);
            return await WrapHttpError<T>(response.Content);
        }

        public T Send<T>(string url, HttpMethod method, Func<object> bodyProvider = null,
            Dictionary<string, string> headers = null)
        {
            if (headers == null)
            {
                headers = new Dictionary<string, string>()
                {
                    {"Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}"},
                    {"Region" , $"{GlobalSettingsHelper.Instance.ApplicantRegionId}"}
                };
            }

            var request = BuildRequest(url, method, bodyProvider, headers);
            // Blocks on the asynchronous send and the deserialization through Result, so any
            // failure arrives wrapped in an AggregateException.
            var response = SendInternal(request).Result;
            if (response.IsSuccessStatusCode) return _contentConverter.Deserialize<T>(response.Content).Result;
            return WrapHttpError<T>(response.Content).Result;
        }

        /// <summary>
        /// Uses exactly the given headers and sends no body. Null or empty headers add nothing.
        /// </summary>
        public async Task<T> SendAsync<T>(string url, HttpMethod method, Dictionary<string, string> getHeader)
        {
            var request = BuildRequest(url, method,null, getHeader);
            var response = await SendInternal(request);
            if (response.IsSuccessStatusCode) return await _contentConverter.Deserialize<T>(response.Content);
            return await WrapHttpError<T>(response.Content);
        }

        /// <summary>
        /// For example, an error response whose body is "oops" becomes JSON with IsSuccess false
        /// and ErrorText "oops", which is then deserialized into T. Only a T with matching members,
        /// such as a SimpleResponse, carries that error through.
        /// </summary>
        public async Task<T> WrapHttpError<T>(HttpContent content)
        {
            var message = await content.ReadAsStringAsync();
            var wrappedMessage = new SimpleResponse<string>{
                IsSuccess = false,
                ErrorText = message
            };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(wrappedMessage));
        }

        public async Task<T> SendAsync<T>(string url, HttpMethod method)
        {
            // This overload always uses the default token and region headers and never sends a
            // body.
            var headers = new Dictionary<string, string>()
            {
                {"Authorization", $"Bearer {GlobalSettingsHelper.Instance.AuthToken}"},
                {"Region" , $"{GlobalSettingsHelper.Instance.ApplicantRegionId}"}
            };
            var request = BuildRequest(url, method, null, headers);
            var response = await SendInternal(request);
            if (response.IsSuccessStatusCode) return await _contentConverter.Deserialize<T>(response.Content);
            return await WrapHttpError<T>(response.Content);
        }

        private HttpRequestMessage BuildRequest(string url, HttpMethod method, Func<object> getContentDelegate,
            Dictionary<string, string> headers)
        {
            // For example, with IsKindergarten true and the path "/x", the request goes to the
            // kindergarten base followed directly by "/x".
            var baseUrlWithPath = GlobalSettingsHelper.Instance.IsKindergarten
                ? $"{GlobalSettingsHelper.Instance.KindergartenApiUrl}{url}"
                : $"{GlobalSettingsHelper.Instance.SchoolApiUrl}{url}";

            var request = new HttpRequestMessage(method, baseUrlWithPath);
            // The body delegate is called only here, when the request is built.
            if (getContentDelegate != null) AddHttpContent(request, getContentDelegate());
            if (headers != null && headers.Count > 0)
                foreach (var header in headers)
                    request.Headers.Add(header.Key, header.Value);
            return request;
        }

        private void AddHttpContent(HttpRequestMessage request, object content)
        {
            // Ready-made HttpContent is sent as it is. Any other object is serialized to a UTF-8
            // JSON body.
            if (content is HttpContent contentInstance)
            {
                request.Content = contentInstance;
            }
            else
            {
                request.Content = new JsonContentConverter().Serialize(content);
            }
        }

        private async Task<HttpResponseMessage> SendInternal(HttpRequestMessage request)
        {
            // Disposing the client after the send is safe for callers that read the content later.
            // By default SendAsync completes only after the whole response body has been buffered.
            using (var httpClient = new HttpClient())
            {
                return await httpClient
                    .SendAsync(request)
                    .ConfigureAwait(false);
            }
        }

        private static async Task EnshureResponse(HttpResponseMessage response)
        {
            _ = response.IsSuccessStatusCode;
        }
    }
}

/*
 * Sends synchronous JSON HTTP requests and turns each non-success status into a
 * UsefulHttpRequestException. Every call builds a fresh HttpClient from one of three factories:
 * credentialed (the stored long token plus optional user and session headers), Bearer with a
 * caller-supplied JWT, or no authorization. All three add the correlation headers and a ten-minute
 * timeout. The typed overloads call the raw ones, deserialize the body with Json.NET and dispose
 * the response, while the raw overloads hand the undisposed response to the caller. Session ids
 * set after construction reach only requests made afterwards, because headers are copied onto each
 * new client.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace DraleRen
{
    public class HttpClientWrapper
    {
        public string AuthorizationToken { get { return _authorizationToken; } }
        private const string ContentType = "application/json";
        private readonly string _authorizationToken;
        /// <summary>
        /// Sent on every request as x-route-id, along with x-parent-id when set. Both are copied
        /// into the exception's Data when a request fails.
        /// </summary>
        private readonly Guid _pageCorrelationId;
        private readonly Guid? _parentId;
        /// <summary>
        /// Set through UpdateAdditionalHeaderIdsFromSessionPayload; while null, the matching header
        /// is left off.
        /// </summary>
        private string _sessionId;
        private string _userId;

        /// <summary>
        /// create the simple wrapper around httpClient that holds onto
        /// a token so that we don't have to pass the token around all
        /// over the place
        /// </summary>
        /// <param name="authorizationToken">the login token string</param>
        private HttpClientWrapper(string authorizationToken, Guid pageCorrelationId, Guid? parentId)
        {
            _authorizationToken = authorizationToken;
            _pageCorrelationId = pageCorrelationId;
            _parentId = parentId;
        }

        /// <summary>
        /// method to create a wrapper with authentication.
        /// </summary>
        internal static HttpClientWrapper CreateCredentialedWrapperFromToken(string token, Guid pageCorrelationId, Guid? parentId)
        {
            return new HttpClientWrapper(token, pageCorrelationId, parentId);
        }

        /// <summary>
        /// Only stores the ids; clients already created are unchanged, and passing null later drops
        /// that header from subsequent requests.
        /// </summary>
        internal void UpdateAdditionalHeaderIdsFromSessionPayload(string userId, string sessionId)
        {
            _userId = userId;
            _sessionId = sessionId;
        }

        private HttpClient CreateHttpClient(bool acceptJson = true)
        {
            HttpClient newClient = CreateAuthorizationFreeHttpClient(acceptJson, _pageCorrelationId, _parentId);
            // The scheme name is fixed and the stored token becomes its parameter, giving an
            // Authorization header of the form 'UDSLongToken <token>'.
            newClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("UDSLongToken", AuthorizationToken);

            if (_userId != null) newClient.DefaultRequestHeaders.Add("x-user-id", this._userId);
            if (_sessionId != null) newClient.DefaultRequestHeaders.Add("x-session-id", this._sessionId);

            return newClient;
        }

        /// <summary>
        /// Used only by the static JWT posts, so it carries none of the instance's long token or
        /// its user and session ids.
        /// </summary>
        private static HttpClient CreateBearerAuthHttpClient(bool acceptJson, string jwt, Guid pageCorrelationId, Guid? parentId)
        {
            HttpClient newClient = CreateAuthorizationFreeHttpClient(acceptJson, pageCorrelationId, parentId);
            newClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", jwt);

            return newClient;
        }

        private static HttpClient CreateAuthorizationFreeHttpClient(bool acceptJson, Guid pageCorrelationId, Guid? parentId)
        {
            HttpClient newClient = new HttpClient();
            // With acceptJson false no Accept header is sent, leaving the server to choose the
            // response format.
            if (acceptJson)
            {
                var jsonResponse = new MediaTypeWithQualityHeaderValue(ContentType);
                newClient.DefaultRequestHeaders.Accept.Add(jsonResponse);
            }

            // The N format writes the Guid as 32 hex digits with no hyphens or braces.
            newClient.DefaultRequestHeaders.Add("x-route-id", pageCorrelationId.ToString("N"));

            if (parentId != null)
            {
                newClient.DefaultRequestHeaders.Add("x-parent-id", parentId.Value.ToString("N"));
            }

            // This replaces the default 100-second timeout, and every call waits on Result, so a
            // slow request can block the calling thread for up to ten minutes.
            newClient.Timeout = TimeSpan.FromMinutes(10.0);
            return newClient;
        }

        public T Get<T>(string uri, bool acceptJson = true)
        {
            using (var response = Get(uri, acceptJson))
            {
                // Result blocks until the body is read; an empty body or the JSON literal null
                // deserializes to default(T).
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        public HttpResponseMessage Get(string uri, bool acceptJson = true)
        {
            // The client is disposed before the caller uses the response. This works because
            // GetAsync, by default, buffers the whole body before it completes.
            using (var httpClient = CreateHttpClient(acceptJson))
            {
                var response = httpClient.GetAsync(uri).Result;
                // Throws on any non-2xx status before the response is returned, so callers only
                // ever receive successful responses.
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public T Post<T>(string uri, string content)
        {
            using (var response = Post(uri, content))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        public T Post<T>(string uri, HttpContent content)
        {
            using (var response = Post(uri, content))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Static, so it needs no wrapper instance or token; each call supplies its own correlation
        /// ids.
        /// </summary>
        public static T PostAuthFree<T>(string uri, string content, Guid pageCorrelationId, Guid? parentId)
        {
            using (var response = PostAuthFree(uri, content, pageCorrelationId, parentId))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        public static T PostUsingJwt<T>(string uri, string jwt, Guid pageCorrelationId, Guid? parentId)
        {
            using (var response = PostUsingJwt(uri, jwt, pageCorrelationId, parentId))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }
        
        /// <summary>
        /// With content left null no body is sent; the typed overload above always posts without
        /// one.
        /// </summary>
        public static HttpResponseMessage PostUsingJwt(string uri, string jwt, Guid pageCorrelationId, Guid? parentId, string content = null)
        {
            StringContent stringContent = null;
            if (content != null) stringContent = new StringContent(content, Encoding.UTF8, ContentType);

            using (var httpClient = CreateBearerAuthHttpClient(true, jwt, pageCorrelationId, parentId))
            {
                var response = httpClient.PostAsync(uri, stringContent).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public HttpResponseMessage Post(string uri, string content)
        {
            using (var httpClient = CreateHttpClient())
            {
                // The string is sent as UTF-8 with an application/json content type, whereas the
                // HttpContent overloads send the caller's content and headers as given.
                var stringContent = new StringContent(content, Encoding.UTF8, ContentType);
                var response = httpClient.PostAsync(uri, stringContent).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public HttpResponseMessage Post(string uri, HttpContent content)
        {
            using (var httpClient = CreateHttpClient())
            {
                var response = httpClient.PostAsync(uri, content).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        /// <summary>
        /// Carries the correlation headers but no Authorization, user or session headers.
        /// </summary>
        public static HttpResponseMessage PostAuthFree(string uri, string content, Guid pageCorrelationId, Guid? parentId)
        {
            using (var httpClient = CreateAuthorizationFreeHttpClient(true, pageCorrelationId, parentId))
            {
                var stringContent = new StringContent(content, Encoding.UTF8, ContentType);
                var response = httpClient.PostAsync(uri, stringContent).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public T Put<T>(string uri, string content)
        {
            using (var response = Put(uri, content))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        public T Put<T>(string uri, HttpContent content)
        {
            using (var response = Put(uri, content))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        public HttpResponseMessage Put(string uri, string content)
        {
            using (var httpClient = CreateHttpClient())
            {
                var stringContent = new StringContent(content, Encoding.UTF8, ContentType);
                var response = httpClient.PutAsync(uri, stringContent).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public HttpResponseMessage Put(string uri, HttpContent content)
        {
            using (var httpClient = CreateHttpClient())
            {
                var response = httpClient.PutAsync(uri, content).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }

        public T Delete<T>(string uri)
        {
            using (var response = Delete(uri))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// The caller owns the returned response and must dispose it; Delete&lt;T&gt; does so after
        /// reading the body.
        /// </summary>
        public HttpResponseMessage Delete(string uri)
        {
            using (var httpClient = CreateHttpClient())
            {
                var response = httpClient.DeleteAsync(uri).Result;
                response.UsefullyEnsureSuccessStatusCode();
                return response;
            }
        }
    }
}

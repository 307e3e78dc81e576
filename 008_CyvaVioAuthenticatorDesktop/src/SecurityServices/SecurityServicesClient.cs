/*
 * Runs every remote call as a blocking HTTP request through Send, which turns a failure status, an
 * empty body or any transport error into a SecurityServiceException. The provider config is
 * fetched once and cached in Config. Each identity-provider call loads it first, because the
 * provider URLs, client id and redirect URI come from it. The code exchange and the refresh both
 * end in RequestAuth0Tokens, which insists on an access token, keeps a refresh token and decodes
 * the access token's claims. Session lookup and JWT validation turn a SecurityServiceException
 * with a status code into null or false, and let any other error propagate.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CyvaVio.Authenticator.Desktop.Auth0;
using CyvaVio.Authenticator.Desktop.Exceptions;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop.SecurityServices
{
    /// <summary>
    /// Talks to the security service (provider config, application tokens, sessions, JWT checks)
    /// and to the identity provider (code and refresh-token exchange, revocation) at the URLs the
    /// SecurityServicesUriFactory builds from the settings. Failures throw SecurityServiceException;
    /// the methods the login workflow polls keep the text in ErrorMessage instead.
    /// </summary>
    public class SecurityServicesClient
    {
        private static readonly Log log = new Log(typeof(SecurityServicesClient));
        private readonly SecurityServicesUriFactory uriFactory;

        public SecurityServicesClient(SecurityServicesUriFactory uriFactory)
        {
            this.uriFactory = uriFactory ?? throw new ArgumentNullException(nameof(uriFactory));
        }

        /// <summary>
        /// The provider settings; null until EnsureSecurityServicesConfig has loaded them.
        /// </summary>
        public SecurityServicesConfig Config { get; private set; }

        /// <summary>
        /// Reset only by GetAuth0LoginURL; GetSecurityServicesTokens writes it on failure without
        /// clearing it first, so a message from an earlier call can remain.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        public void EnsureSecurityServicesConfig()
        {
            // A failed fetch throws before Config is assigned, so Config stays null and the next
            // call tries again.
            if (Config == null)
            {
                Config = Send<SecurityServicesConfig>(HttpMethod.Get, uriFactory.SecurityServicesConfigUri(), null, null);
            }
        }

        /// <summary>
        /// The provider's login URL, or an empty string (with ErrorMessage set) when the provider
        /// config cannot be had.
        /// </summary>
        public string GetAuth0LoginURL(bool mfaOption, string codeChallenge, string state)
        {
            // Cleared first so that, after an empty return, ErrorMessage describes only this
            // call's failure.
            ErrorMessage = string.Empty;
            try
            {
                EnsureSecurityServicesConfig();
                return uriFactory.Auth0LoginUri(Config, mfaOption, codeChallenge, state);
            }
            catch (Exception e)
            {
                // The empty return value is the failure signal; callers must check it and read
                // ErrorMessage rather than expect an exception.
                ErrorMessage = Auth0WorkflowBase.ExceptionToString(e);
                log.LogError("GetAuth0LoginURL: " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the login URL, a failure to load the config here throws to the caller.
        /// </summary>
        public string GetAuth0LogoutURL()
        {
            EnsureSecurityServicesConfig();
            return uriFactory.Auth0LogoutUri(Config);
        }

        public Auth0Tokens GetAuth0AccessTokens(string code, string codeVerifier)
        {
            // Only the code is checked; codeVerifier must be the verifier whose S256 challenge
            // went into the login URL, or the provider rejects the exchange.
            Constraint.ThrowIfNullOrEmpty(code, nameof(code));
            EnsureSecurityServicesConfig();
            // The redirect_uri must equal the one sent with the authorize request, and both come
            // from Config.LoginRedirectUri.
            return RequestAuth0Tokens(new Dictionary<string, string>
            {
                { "grant_type", "authorization_code" },
                { "client_id", Config.ClientId },
                { "code", code },
                { "code_verifier", codeVerifier },
                { "redirect_uri", Config.LoginRedirectUri },
            }, null);
        }

        /// <summary>
        /// New tokens for a refresh token; the old refresh token is kept when the provider does not
        /// rotate it.
        /// </summary>
        public Auth0Tokens RefreshAuth0AccessTokens(string refreshToken)
        {
            Constraint.ThrowIfNullOrEmpty(refreshToken, nameof(refreshToken));
            EnsureSecurityServicesConfig();
            return RequestAuth0Tokens(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "client_id", Config.ClientId },
                { "refresh_token", refreshToken },
            }, refreshToken);
        }

        /// <summary>
        /// The application JWT and session token for a provider access token and firm. With
        /// keepErrorMessage a failure is kept in ErrorMessage and null is returned.
        /// </summary>
        public SecurityServicesTokens GetSecurityServicesTokens(string accessToken, string firmId, bool keepErrorMessage = false)
        {
            try
            {
                Constraint.ThrowIfNullOrEmpty(accessToken, nameof(accessToken));
                // The firm id goes through the JSON serializer rather than straight into the
                // string; a null firm id is sent as an empty string.
                var body = "{\"firmId\":" + JsonSerializationHelper.JSONSerialize(firmId ?? string.Empty) + "}";
                return Send<SecurityServicesTokens>(HttpMethod.Post, uriFactory.SecurityServicesTokensUri(),
                    new StringContent(body, Encoding.UTF8, "application/json"), new AuthenticationHeaderValue("Bearer", accessToken));
            }
            catch (Exception e) when (keepErrorMessage)
            {
                // When keepErrorMessage is false the filter does not match and the exception,
                // including the ArgumentException for an empty access token, reaches the caller
                // unchanged.
                ErrorMessage = Auth0WorkflowBase.ExceptionToString(e);
                return null;
            }
        }

        /// <summary>
        /// The session behind a long token, or null when the service does not accept the token.
        /// </summary>
        public SolbenorSession GetSession(string udsLongToken)
        {
            // An empty token is answered without a request.
            if (string.IsNullOrEmpty(udsLongToken))
            {
                return null;
            }
            try
            {
                // The long token goes in the Authorization header under its own scheme name, not
                // as Bearer.
                var session = Send<SolbenorSession>(HttpMethod.Get, uriFactory.SessionsUri(), null, new AuthenticationHeaderValue("UDSLongToken", udsLongToken));
                if (session != null)
                {
                    // The session keeps the token it was fetched with, so later calls can use it
                    // from the session alone.
                    session.LongToken = udsLongToken;
                }
                return session;
            }
            catch (SecurityServiceException e) when (e.StatusCode.HasValue)
            {
                // The service answered with an error status, which counts as the token not being
                // accepted; errors with no status code still propagate.
                return null;
            }
        }

        public bool ValidateJwt(string jwt, string firmId)
        {
            if (string.IsNullOrEmpty(jwt))
            {
                return false;
            }
            try
            {
                var body = "{\"firmId\":" + JsonSerializationHelper.JSONSerialize(firmId ?? string.Empty) + "}";
                // With readBody false only the status is checked, so any success response means
                // the JWT is valid.
                Send<object>(HttpMethod.Post, uriFactory.JwtValidationUri(), new StringContent(body, Encoding.UTF8, "application/json"),
                    new AuthenticationHeaderValue("Bearer", jwt), false);
                return true;
            }
            catch (SecurityServiceException e) when (e.StatusCode.HasValue)
            {
                return false;
            }
        }

        public bool DeleteSession(string udsLongToken)
        {
            // Send throws on any failure, so this returns true or throws and never returns false.
            Send<object>(HttpMethod.Post, uriFactory.SessionLogoutUri(), null, new AuthenticationHeaderValue("UDSLongToken", udsLongToken), false);
            return true;
        }

        public bool RevokeRefreshToken(string refreshToken)
        {
            EnsureSecurityServicesConfig();
            // The provider expects form fields here; the response body is not read.
            Send<object>(HttpMethod.Post, uriFactory.Auth0RevokeUri(Config), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", Config.ClientId },
                { "token", refreshToken },
            }), null, false);
            return true;
        }

        private Auth0Tokens RequestAuth0Tokens(Dictionary<string, string> form, string previousRefreshToken)
        {
            // Config must be loaded already; both callers call EnsureSecurityServicesConfig before
            // this.
            var tokens = Send<Auth0Tokens>(HttpMethod.Post, uriFactory.Auth0TokenUri(Config), new FormUrlEncodedContent(form), null);
            if (tokens == null || string.IsNullOrEmpty(tokens.AccessToken))
            {
                // A success status without an access token counts as a malformed response, not as
                // an empty result.
                throw new SecurityServiceException(SecurityServiceErrorCode.INVALID_FORMAT, "The identity provider returned no access token.");
            }
            if (string.IsNullOrEmpty(tokens.RefreshToken))
            {
                tokens.RefreshToken = previousRefreshToken;
            }
            // Stays null when the access token is not a three-part JWT, so callers must allow for
            // missing claims.
            tokens.AccessTokenExtractedData = ExtractAccessTokenData(tokens.AccessToken);
            return tokens;
        }

        /// <summary>
        /// The claims of a JWT access token (expiry and so on), or null when it is not a JWT.
        /// </summary>
        internal static Auth0AccessTokenData ExtractAccessTokenData(string accessToken)
        {
            // A JWT is header.payload.signature; a token such as "a.b.c" has its payload "b"
            // decoded, and an opaque token or one with a different number of dots gives null.
            var parts = accessToken?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return null;
            }
            try
            {
                // Any decode or parse failure gives null instead of failing the token request.
                return JsonSerializationHelper.JSONDeserialize<Auth0AccessTokenData>(CommonHelpers.DecodeBase64(parts[1]));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each call makes its own HttpClient with a 30-second timeout and blocks the calling
        /// thread until the reply arrives.
        /// </summary>
        private static T Send<T>(HttpMethod method, string uri, HttpContent content, AuthenticationHeaderValue authorization, bool readBody = true)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                using (var request = new HttpRequestMessage(method, uri) { Content = content })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Headers.Authorization = authorization;
                    // Waiting on Result wraps failures in AggregateException, which the last catch
                    // unwraps.
                    using (var response = client.SendAsync(request).Result)
                    {
                        // The body is read before the status check; on failure the text is not
                        // used.
                        var text = response.Content == null ? string.Empty : response.Content.ReadAsStringAsync().Result;
                        if (!response.IsSuccessStatusCode)
                        {
                            // The status code travels with the exception; the filters in
                            // GetSession and ValidateJwt rely on it.
                            throw new SecurityServiceException(response.StatusCode, $"{method} {uri} failed: {(int)response.StatusCode} {response.ReasonPhrase}");
                        }
                        if (!readBody)
                        {
                            // For the object calls this is null; success alone is the result.
                            return default(T);
                        }
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            // A data call that gets a success status with an empty body is treated
                            // as a format error, not as null.
                            throw new SecurityServiceException(SecurityServiceErrorCode.INVALID_FORMAT, $"{method} {uri} returned no content.");
                        }
                        return JsonSerializationHelper.JSONDeserialize<T>(text);
                    }
                }
            }
            catch (SecurityServiceException)
            {
                // Rethrown so errors raised above are not wrapped a second time by the catch
                // below.
                throw;
            }
            catch (Exception e)
            {
                // Reports the real cause, for example the TaskCanceledException that HttpClient
                // raises on timeout, instead of the AggregateException around it.
                var inner = e is AggregateException a && a.InnerException != null ? a.InnerException : e;
                throw new SecurityServiceException(SecurityServiceErrorCode.UNEXPECTED_ISSUE, $"{method} {uri} failed: {inner.Message}", inner);
            }
        }
    }
}

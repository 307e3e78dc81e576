/*
 * Data contract for an OAuth token response from Auth0, mapping each JSON field name onto a
 * property.
 */
using System.Runtime.Serialization;

namespace CyvaVio.Authenticator.Desktop.Auth0
{
    [DataContract]
    public class Auth0Tokens
    {
        [DataMember(Name = "access_token")]
        public string AccessToken { get; set; }
        [DataMember(Name = "refresh_token")]
        public string RefreshToken { get; set; }
        [DataMember(Name = "id_token")]
        public string IdToken { get; set; }
        [DataMember(Name = "scope")]
        public string Scope { get; set; }
        /// <summary>
        /// ExpiresIn is the OAuth 2.0 "expires_in" lifetime in seconds.
        /// </summary>
        [DataMember(Name = "expires_in")]
        public long ExpiresIn { get; set; }
        [DataMember(Name = "token_type")]
        public string TokenType { get; set; }

        //Auth0 access token extracted data
        public Auth0AccessTokenData AccessTokenExtractedData { get; set; }
    }
}

/*
 * Data contract that maps the claims of a decoded Auth0 access token (issuer, subject, audience
 * list, issue and expiry times, authorized party and scope) onto properties by their JSON claim
 * names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CyvaVio.Authenticator.Desktop.Auth0
{
    [DataContract]
    public class Auth0AccessTokenData
    {
        [DataMember(Name = "iss")]
        public string Iss { get; set; }
        [DataMember(Name = "sub")]
        public string Sub { get; set; }
        [DataMember(Name = "aud")]
        public List<string> Aud { get; set; }
        /// <summary>
        /// Iat and Exp hold the JWT "iat" and "exp" claims, which that standard defines as seconds
        /// since the Unix epoch.
        /// </summary>
        [DataMember(Name = "iat")]
        public long Iat { get; set; }
        [DataMember(Name = "exp")]
        public long Exp { get; set; }
        [DataMember(Name = "azp")]
        public string Azp { get; set; }
        [DataMember(Name = "scope")]
        public string Scope { get; set; }
    }
}

using System.Runtime.Serialization;

namespace CyvaVio.Authenticator.Desktop.SecurityServices
{
    /// <summary>
    /// The identity provider settings the security service gives a desktop application family:
    /// provider domain, client id, audience, scope and the redirect URIs the browser returns to.
    /// </summary>
    [DataContract]
    public class SecurityServicesConfig
    {
        [DataMember(Name = "domain")]
        public string Domain { get; set; }

        [DataMember(Name = "clientId")]
        public string ClientId { get; set; }

        [DataMember(Name = "audience")]
        public string Audience { get; set; }

        [DataMember(Name = "scope")]
        public string Scope { get; set; }

        [DataMember(Name = "loginRedirectUri")]
        public string LoginRedirectUri { get; set; }

        [DataMember(Name = "logoutRedirectUri")]
        public string LogoutRedirectUri { get; set; }
    }
}

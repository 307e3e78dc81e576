using System.Runtime.Serialization;

namespace CyvaVio.Authenticator.Desktop.SecurityServices
{
    /// <summary>
    /// What the security service gives for a provider access token: the application JWT and the
    /// long-lived session token.
    /// </summary>
    [DataContract]
    public class SecurityServicesTokens
    {
        [DataMember(Name = "jwt")]
        public string JwtToken { get; set; }

        [DataMember(Name = "udsLongToken")]
        public string UDSLongToken { get; set; }
    }
}

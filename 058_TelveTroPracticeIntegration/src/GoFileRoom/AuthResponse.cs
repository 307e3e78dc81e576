/*
 * Holds an authentication reply that Newtonsoft.Json fills from camelCase JSON keys, with its
 * token, success flag, response text and login.
 */
using Newtonsoft.Json;

namespace TelveTro.Practice.Integration.GoFileRoom
{
	public class AuthResponse
	{
		[JsonProperty("outlookToken")]
		public string OutlookToken { get; set; }
		[JsonProperty("authSuccess")]
		public bool AuthSuccess { get; set; }
		[JsonProperty("authenticationResponse")]
		public string AuthenticationResponse { get; set; }
		[JsonProperty("login")]
		public string Login { get; set; }
	}
}

using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// The base class for services that send requests to the MyAdvisor Web Services backend.
	/// </summary>
	public class RestServiceBase
	{
		/// <summary>
		/// Name of the non-public AuthenticationManager method called through reflection to
		/// pre-bind Basic authentication.
		/// </summary>
		private static string BindModuleFunctionName { get { return "BindModule"; } }
		private static string BasicAuthenticationType { get { return "Basic"; } }
		/// <summary>
		/// Cached once on first use; every instance shares it.
		/// </summary>
		private static MethodInfo _authenticationManagerDotBindModule;

		public RestServiceBase(string webServerUrl, string applicationLogin, string password, int firmId)
		{
			// The trailing slash keeps the last path segment when relative service paths are
			// combined with this URI.
			ServerUri = new Uri(EnsureUrlHasTrailingSlash(webServerUrl));
			ApplicationLogin = applicationLogin;
			Password = password;
			FirmId = firmId;
		}

		/// <summary>
		/// The default timeout for messages that do not set their
		/// own timeout values.
		/// </summary>
		public static int DefaultTimeout { get { return 100000; } } //100 seconds

		/// <summary>
		/// The scheme, domain and path for the EC MyAdvisor services.
		/// </summary>
		public Uri ServerUri { get; private set; }

		/// <summary>
		/// The scheme, domain and path for the EC MyAdvisor web service for this client.
		/// </summary>
		public virtual Uri ServiceUri { get { throw new NotSupportedException("ServiceUri must be overridden."); } }

		/// <summary>
		/// The login of the registered web service application.
		/// </summary>
		public string ApplicationLogin { get; private set; }
		
		/// <summary>
		/// The password for the registered web service application.
		/// </summary>
		public string Password { get; private set; }
		
		/// <summary>
		/// The numeric identifier for the application owner's firm.
		/// </summary>
		public int FirmId { get; private set; }

		/// <summary>
		/// Get the user name used for authentication, which, ironically, comprises a "password" concept for
		/// web services, i.e., it's not a user name but a password.
		/// </summary>
		protected virtual string AuthenticationUserName
		{
			// Combines firm and login, e.g. firm 4099 and login "app" give "4099_app".
			get { return String.Format("{0}_{1}", FirmId, ApplicationLogin); }
		}

		/// <summary>
		/// Build a request
		/// </summary>
		protected HttpWebRequest BuildRequest([NotNull] Uri requestUri)
		{
			if (requestUri == null) throw new ArgumentNullException("requestUri");
			// Runs before the request is created so the Basic module is bound to this URI and
			// credentials go out on the first request.
			EnablePreAuthentication(requestUri);
			var request = (HttpWebRequest)WebRequest.Create(requestUri);
			request.Timeout = DefaultTimeout;
			request.PreAuthenticate = true;
			request.Credentials = new NetworkCredential(AuthenticationUserName, Password);
			// Default body type for form posts; callers that send XML set their own content type
			// afterwards.
			request.ContentType = "application/x-www-form-urlencoded";
			// An optional debug setting overrides keep-alive; any value other than "true"
			// (case-insensitive) turns it off.
			var keepAlive = ZenlelixEnvironment.GetDebugValue("RestServiceKeepAlive");
			if (!string.IsNullOrEmpty(keepAlive))
			{
				request.KeepAlive = (string.Compare("true", keepAlive, true) == 0);
			}

			var timeout = ZenlelixEnvironment.GetDebugValue("RestServiceTimeout");
			if (!string.IsNullOrEmpty(timeout))
			{
				// The debug timeout is in milliseconds and must be an integer, or Convert throws.
				request.Timeout = Convert.ToInt32(timeout);
			}
			return request;
		}

		/// <summary>
		/// Add form parameters to the body content of a request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="parameters">The post parameters.</param>
		protected void AddFormParameters([NotNull] HttpWebRequest request, [NotNull] IDictionary<string, string> parameters)
		{
			// With no parameters the request stream is never opened, so a bodyless request stays
			// valid.
			if (parameters.Count == 0) return;
			var parameterString = new StringBuilder();
			foreach (var keyValue in parameters)
			{
				// Every pair, including the first, is prefixed with "&", e.g. "&userid=42"; only
				// values are URL-encoded, not keys.
				parameterString.Append("&");
				parameterString.Append(keyValue.Key);
				parameterString.Append("=");
				parameterString.Append(HttpUtility.UrlEncode(keyValue.Value));
			}
			// The body is written as ASCII, so non-ASCII characters do not survive; the stream
			// must be written before the response is requested.
			var writer = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
			writer.Write(parameterString.ToString());
			writer.Close();
		}

		/// <summary>
		/// Add raw XML parameters to the body content of a request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="xml">The XML to attach.</param>
		protected void AddXmlFormParameters([NotNull] HttpWebRequest request, [NotNull] string xml)
		{
			// Written as UTF-8 without a byte order mark; the request stream must be written before the
			// response is requested.
			var writer = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
			writer.Write(xml);
			writer.Close();
		}

		/// <summary>
		/// Add query parameters to the uri string of a request.
		/// </summary>
		/// <param name="uri">The uri.</param>
		/// <param name="parameters">The query parameters.</param>
		protected Uri AddQueryParameters([NotNull] Uri uri, [NotNull] IDictionary<string, string> parameters)
		{
			var parameterString = new StringBuilder();
			var first = true;
			foreach (var keyValue in parameters)
			{
				if (first)
				{
					// The first pair starts with "?" and later ones with "&"; neither keys nor
					// values are encoded.
					parameterString.Append("?");
				}
				else
				{
					parameterString.Append("&");
				}
				first = false;
				parameterString.Append(keyValue.Key);
				parameterString.Append("=");
				parameterString.Append(keyValue.Value);
			}
			// Resolved relative to the given URI, so a URI without a trailing slash loses its last
			// segment.
			return new Uri(uri, parameterString.ToString());
		}

		/// <summary>
		/// Get the MA web services representation of a time.
		/// </summary>
		/// <param name="date">The date.</param>
		/// <returns>A string representation of the date.</returns>
		public static string FormatDate(DateTime date)
		{
		    // Uses the current culture for the digits and separators other than the fixed pattern
		    // characters.
		    return date.ToString("yyyy-MM-dd HH:mm:ss.fff"); //e.g. 2012-06-05 00:00:00.000
		}

		/// <summary>
		/// Get the date portion from a MA web services date as a string; they go in like Date, but come out like DateTime,
		/// which is messing up queries that find things on a date without regard for the time.
		/// </summary>
		/// <param name="date">The date in.</param>
		/// <returns>The date out.</returns>
		public static string ExtractDatePortionFromFullDate([NotNull] string date)
		{
			// Keeps "yyyy-MM-dd", e.g. "2012-06-05 00:00:00.000" gives "2012-06-05"; strings
			// shorter than 10 characters throw.
			return date.Substring(0, 10);
		}

		public static bool StringToBoolean(string booleanAsString)
		{
			// Case-insensitive; null or any other text returns false.
			if (string.Compare(booleanAsString, "true", true) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Send a request to the web services and receive a response.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response as a string.</param>
		/// <returns>The HTTP status code.</returns>
		protected static HttpStatusCode SendRequest(HttpWebRequest request, out string response)
		{
		    // Turned off for every request in the process because ServicePointManager settings are
		    // global; a debug value can turn it back on.
		    ServicePointManager.Expect100Continue = false;

		    HttpStatusCode httpStatusCode;
			var expect100Continue = ZenlelixEnvironment.GetDebugValue("RestServiceExpect100Continue");
			if (!string.IsNullOrEmpty(expect100Continue))
			{
				ServicePointManager.Expect100Continue = (string.Compare("true", expect100Continue, true) == 0);
			}

			try
			{
				using (var httpResponse = request.GetResponse() as HttpWebResponse)
				{
					if (httpResponse == null) throw new RestServiceException("Unable to contact web service at " + request.RequestUri.AbsoluteUri);
					httpStatusCode = httpResponse.StatusCode;
					response = GetResponseText(httpResponse);
				}
			}
			catch (WebException webException)
			{
				// Error statuses arrive as WebException; when a response exists, its status and
				// body are returned like a success so callers can check codes such as Conflict.
				var responseException = webException.Response as HttpWebResponse;
				if (responseException == null)
				{
					// No HTTP response at all (DNS, timeout, refused connection) is reported with
					// the request URI and the credential user name.
					var message = new StringBuilder();
					message.AppendLine(webException.Message);
					message.Append("Status:");
					message.AppendLine(Enum.GetName(typeof(WebExceptionStatus), webException.Status));
					message.AppendLine(BuildRequestDiagnosticString(request));
					throw new RestServiceException(message.ToString());
				}
				httpStatusCode = responseException.StatusCode;
				response = GetResponseText(responseException);
			}
			return httpStatusCode;
		}

		/// <summary>
		/// Get the response from a web response stream.
		/// </summary>
		/// <param name="response">The web response, which was received successfully from the server.</param>
		/// <returns>The response text.</returns>
		private static string GetResponseText([NotNull] WebResponse response)
		{
			if (response == null) throw new ArgumentNullException("response");
			var stream = response.GetResponseStream();
			if (stream == null) throw new InvalidOperationException("No stream available");
			var responseText = new StringBuilder();
			var reader = new StreamReader(stream);
			// Line breaks are dropped while reading, so the response text is all the lines joined
			// together.
			while (true)
			{
				var line = reader.ReadLine();
				if (line == null)
				{
					break;
				}
				responseText.Append(line);
			}
			reader.Close();
			return responseText.ToString();
		}

		/// <summary>
		/// Build a string that includes debug information about a web request and its contents.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <returns>A string representation.</returns>
		private static string BuildRequestDiagnosticString(WebRequest request)
		{
			var message = new StringBuilder();
			message.AppendLine(request.RequestUri.AbsoluteUri);
			// Only a NetworkCredential carries a user name; null or other ICredentials types
			// leave the name empty.
			message.AppendLine("entry point:" + (request.Credentials as NetworkCredential)?.UserName);
			return message.ToString();
		}

		/// <summary>
		/// Ensure that a URL string has a trailing slash.
		/// </summary>
		/// <param name="url">The url string.</param>
		/// <returns>A url with a trailing slash.</returns>
		protected static string EnsureUrlHasTrailingSlash(string url)
		{
			// A null url throws NullReferenceException.
			if (url.EndsWith("/")) return url;
			return url + "/";
		}

		/// <summary>
		/// Force a password to be sent in the first message from the client without a 401 error from the server, in
		/// contrast to a server's typically requiring two messages, the first of which would elicit a 401 error so that
		/// the client application would know how to respond and the ultimate credentials it would send.
		/// </summary>
		/// <param name="uri">The uri to access.</param>
		private static void EnablePreAuthentication(Uri uri)
		{
            // Only the first registered module whose type is Basic (case-insensitive) is bound;
            // without one nothing is pre-bound.
            IEnumerator enumerator = AuthenticationManager.RegisteredModules;
			while (enumerator.MoveNext())
			{
				var authenticationModule = enumerator.Current as IAuthenticationModule;
				if (authenticationModule != null && string.Compare(authenticationModule.AuthenticationType, BasicAuthenticationType, true) == 0)
				{
					if (_authenticationManagerDotBindModule == null)
					{
						_authenticationManagerDotBindModule = typeof(AuthenticationManager).GetMethod(BindModuleFunctionName, BindingFlags.Static | BindingFlags.NonPublic);
					}
					_authenticationManagerDotBindModule.Invoke(null, new object[] { uri, new Authorization(null), authenticationModule });
					break;
				}
			}
		}

		/// <summary>
		/// Remove the first item from a collection.
		/// </summary>
		/// <typeparam name="T">The type of the collection.</typeparam>
		/// <param name="list">The collection.</param>
		/// <returns>The first item.</returns>
		public static T RemoveFirst<T>(ICollection<T> list)
		{
			// An empty collection makes Current the default of T, which is then passed to Remove
			// and returned.
			var enumerator = list.GetEnumerator();
			enumerator.MoveNext();
			var result = enumerator.Current;
			list.Remove(result);
			return result;
		}

		/// <summary>
		/// Some web services messages contain empty child nodes (e.g., <i>&lt;Email /&gt;</i>) that the xml data set reader
		/// cannot handle.  This code fixes the problem by removing those child nodes.
		/// </summary>
		/// <param name="xml">Xml from web services.</param>
		/// <returns>The corrected XML.</returns>
		public static string RemoveEmptyTags(string xml)
		{
			var resultXml = xml;
			const string emptyTag = "/>";
			while (true)
			{
				// Each pass cuts one self-closing element back to its "<", e.g. "<a><Email /></a>"
				// becomes "<a></a>".
				var emptyTagIndex = resultXml.IndexOf(emptyTag);
				if (emptyTagIndex < 0) break;
				var remainingXml = resultXml.Substring(emptyTagIndex + emptyTag.Length);
				resultXml = resultXml.Substring(0, emptyTagIndex);
				// Assumes every "/>" has an earlier "<"; otherwise LastIndexOf returns -1 and
				// Substring throws.
				var tagIndex = resultXml.LastIndexOf("<");
				resultXml = resultXml.Substring(0, tagIndex) + remainingXml;
			}
			return resultXml;
		}
	}
}

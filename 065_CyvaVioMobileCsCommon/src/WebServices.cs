using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace CyvaVio.MobileCs.Common
{
    public class WebServices
    {
        /// <summary>
        /// This method creates, populates and sends web request 
        /// for Web Services Authentication.
        /// </summary>
        /// <param name="webServicesURI">Web Services URI</param>
        /// <param name="firmID">The firm id.</param>
        /// <param name="method">The web method to use (GET or POST).</param>
        /// <param name="data">Add this data to the post</param>
        /// <param name="type">Content type for the post</param>
        /// <remarks>
        /// On Success : Response property will be empty string.
        /// Valid flag : True.
        /// 
        /// On Error : Response property will be the contents of the 'Message' element of the 'Status' element
        /// and will be empty if it is not HTTP status code 403 or 409 or not WS error response.
        /// Valid flag : False
        /// </remarks>
        public WebServices(Uri webServicesURI, int firmID, string method, string data, string type)
        {
            // When no Basic module is registered, the request is never sent and Response stays
            // null.
            if (!WebServices.EnablePreAuthentication(webServicesURI, "basic"))
            {
                // Error: pre-authentication could not be enabled
                Log.Fatal(MethodInfo.GetCurrentMethod(), string.Format("Failed to enable pre-authentication for Web Services Authentication"), firmID);
                this.Valid = false;
                return;
            }

            //Get Web Services Authentication using REST API
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(webServicesURI);

            // Check and setup proxy information for WebRequest
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings.Get("Web_Proxy_URL") ?? string.Empty))
            {
                req.Proxy = new WebProxy(ConfigurationManager.AppSettings.Get("Web_Proxy_URL") ?? string.Empty);
            }

            // Generate Authorization header manually (instead of relying on
            // HttpWebRequest Basic authentication method) as .Net will wait 
            // to receive the 401Unauthorized before appending it and get slow.
            string reqauthorizationstring = string.Format("{0}_MobileCS", firmID);
            string reqauthorizationvalue = string.Format("{0}:{1}", reqauthorizationstring, ConfigurationManager.AppSettings.Get("WS_Authentication_Token") ?? string.Empty);
            // The header is encoded with the system default code page, while the post body is
            // UTF-8.
            reqauthorizationvalue = Convert.ToBase64String(Encoding.Default.GetBytes(reqauthorizationvalue));
            req.Headers["Authorization"] = "Basic " + reqauthorizationvalue;
            req.PreAuthenticate = true;
            req.Credentials = new NetworkCredential(reqauthorizationstring, ConfigurationManager.AppSettings.Get("WS_Authentication_Token") ?? string.Empty);
            req.Method = method;

            // Don't wait for a 100-Continue response before sending the body
            ServicePointManager.Expect100Continue = false;

            try
            {
                switch(method) 
                {
                    case "POST":
                        // Serialize the data into the post body
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
                        req.ContentLength = bytes.Length;
                        req.ContentType = type;

                        // Write the post body
                        using (Stream stream = req.GetRequestStream())
                        {
                            stream.Write(bytes, 0, bytes.Length);
                        }

                        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                        {
                            if (resp.StatusCode != HttpStatusCode.OK)
                            {
                                Log.Warn(MethodInfo.GetCurrentMethod(), string.Format("Received a success status from Web Service Authentication other than OK: {0}.", resp.StatusCode), firmID);
                            }
                        }
                        break;
                    case "GET":
                        // Get the response body, handling possible unsuccessful response status code
                        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                        {
                            if (resp.StatusCode != HttpStatusCode.OK)
                            {
                                Log.Warn(MethodInfo.GetCurrentMethod(), string.Format("Received a success status from Web Service Authentication other than OK: {0}.", resp.StatusCode), firmID);
                            }

                            // Fetch content from stream to response
                            Stream respStream = resp.GetResponseStream();

                            if (respStream != null)
                            {
                                // Read stream content
                                using (StreamReader streamReader = new System.IO.StreamReader(respStream))
                                {
                                    Response = streamReader.ReadToEnd();
                                }
                            }
                        }
                        break;
                    // Any other method leaves Valid false and Response null, and nothing is
                    // logged.
                    default:
                        return;
                }

                // No exception and unexpected successful status - valid request so return
                this.Valid = true;
            }
            catch (WebException wex)
            {
                // A null Response means no HTTP reply was received, for example a DNS or
                // connection failure.
                var exresp = (HttpWebResponse)wex.Response;
                if (exresp == null)
                {
                    Log.Error(MethodInfo.GetCurrentMethod(), string.Format("Unexpected Web exception occurred authenticating against web services: {0}", wex.Message), firmID);
                    this.Valid = false;
                    return;
                }

                string exrespbodystring;
                using (Stream respstream = exresp.GetResponseStream())
                {
                    if (respstream == null)
                    {
                        // Error: No Response Body from Web Services Authentication Response (no sense going on anywhere)
                        Log.Error(MethodInfo.GetCurrentMethod(), "No response body from Web Services Authentication.", firmID);
                        this.Valid = false;
                        return;
                    }

                    using (StreamReader streamReader = new System.IO.StreamReader(respstream))
                    {
                        exrespbodystring = streamReader.ReadToEnd();
                    }
                }

                // Parse the 403 forbidden (unsucessful) request which includes xml containing one or more messages
                try
                {
                    // Requires System.Xml, System.Xml.Linq
                    XDocument xdoc = XDocument.Parse(exrespbodystring);
                    // Takes the Message of the first Status element anywhere in the document.
                    string mess = (from s in xdoc.Descendants("Status") select (string)s.Element("Message")).FirstOrDefault();
                    if (mess == null)
                    {
                        // Error: Unable to extract message from Web Services Authentication Failure Response 
                        Log.Error(MethodInfo.GetCurrentMethod(), "Unable to extract a message from Web Services Authentication failure response.", firmID);
                        Response = string.Empty;
                        this.Valid = false;
                        return;
                    }

                    // Doesn't exist on a service (403) or exists on another service (409)
                    if (exresp.StatusCode == HttpStatusCode.Forbidden)
                    {
                        Response = mess;
                        this.Valid = false;
                        return;
                    }
                    else if (exresp.StatusCode == HttpStatusCode.Conflict)
                    {
                        Response = mess;
                        this.Valid = false;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Response = string.Empty;
                    Log.Error(MethodInfo.GetCurrentMethod(), string.Format("Unexpected exception translating message from Web Services Authentication failure response: {0}", ex.Message), firmID);
                    this.Valid = false;
                    return;
                }

                Response = string.Empty;

                // Error: Unexpected Status Code or cannot parse status code from response
                Log.Error(MethodInfo.GetCurrentMethod(), string.Format("Unexpected Web exception occurred authenticating against web services: {0} : {1}  ", exresp.StatusCode, wex.Message), firmID);
                this.Valid = false;
            }
        }

        /// <summary>
        /// Indicates whether the request is successful.
        /// </summary>
        public bool Valid { get; private set; }

        /// <summary>
        /// Response indicating the result of the Web Services Authentication request.  Only valid for non OK requests.
        /// </summary>
        public string Response { get; private set; }

        /// <remarks>
        /// Note, enable HTTP Authentication Pre-authentication so that the HttpWebResponse
        /// returned by WebRequest.Create will indicate Forbidden immediately instead of waiting 
        /// to see if they server will respond with Unauthorized and then retry.
        /// 
        /// DANGER: Reflection hacky here!
        ///  
        /// HttpWebRequest → WebRequest.Create(...) → AbstractPrefixCreator.Create(...) 
        /// → HttpRequestCreator.CreateWebRequest(...) → new HttpWebRequest(...)
        /// → HttpWebRequest.UsesDefaultCreds()
        /// → AuthenticationManager.PreAuthenticationHook()
        /// → foreach (IAuthenticationModule authenticationModule in _AuthenticationModules)
        /// → if (authenticationModule.CanPreAuthenticate) AuthenticationManager.BindModule(...)
        /// → BindModule(): _PreAuthHash.Add(...)
        /// 
        /// DANGER: but this is done within the request itself so can not pre-authenticate 
        /// without using undocumented internals of the .NET framework = reflection approach.
        /// </remarks>
        private static bool EnablePreAuthentication(Uri uri, string authenticationType)
        {
            // Iterate over the registered modules in .NET AuthenticationManager
            var enumerator = AuthenticationManager.RegisteredModules;
            while (enumerator.MoveNext())
            {
                // For this module, find the authentication type (i.e. NTLM, Basic...)
                var module = enumerator.Current as IAuthenticationModule;
                if (module != null && string.Compare(module.AuthenticationType, authenticationType, true) == 0)
                {
                    // Bind this module with this AuthenticationManager.
                    var bindModule = typeof(AuthenticationManager).GetMethod("BindModule", BindingFlags.NonPublic | BindingFlags.Static);
                    bindModule.Invoke(null, new object[] { uri, new Authorization(null), module });
                    return true;
                }
            }

            return false;
        }
    }
}

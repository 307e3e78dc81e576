/*
 * Wraps a remote document service: each public call writes a small XML request, posts it to an ASP
 * endpoint under the server URL through AsyncWebRequest.SendRequest, and hands back the raw
 * response text. Login must run first. It trades a bearer access token for a login name and token
 * at a separate JSON API host, and stores them in _userName and _passwordHash. Every later request
 * writes those two fields into its uid/pwd (or username/token) elements. The timeout and the
 * progress and cancel callbacks are fixed at construction and forwarded unchanged to every
 * SendRequest call. The API host is chosen by looking for an environment word in the server URL.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using TelveTro.Practice.AppCommon.Constants;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// One instance is one session: the credentials set by Login live in instance fields and are
    /// read by every request method, so calls made before a successful Login send empty uid and pwd
    /// values.
    /// </summary>
    public class GoFileRoomAsyncWebRequest : IGoFileRoomSession
    {
        /// <summary>
        /// Prefix joined directly to the access token, so the Authorization header reads "Bearer "
        /// followed by the token.
        /// </summary>
        private const string CiamAuthorizationSuffix = "Bearer ";
        /// <summary>
        /// Milliseconds, passed as is to every SendRequest call; this class applies no range check.
        /// </summary>
        private readonly int _timeout;
        /// <summary>
        /// Stored from the constructor and forwarded to each SendRequest call together with the
        /// progress callback below.
        /// </summary>
        private readonly AsyncWebRequest.CancelDelegate _cancelDelegate;
        private readonly AsyncWebRequest.GetPercentCompleteDelegate _getPercentCompleteDelegate;
        private readonly string _serverUrl = string.Empty;
        /// <summary>
        /// Base address of the JSON API, used only by Login; derived once from _serverUrl in the
        /// constructor.
        /// </summary>
        private readonly string _apiUrl = string.Empty;
        /// <summary>
        /// Token sent as pwd/token. Login fills it from OutlookToken, and VerifyLogin overwrites it
        /// with whatever value it parses, even an empty one.
        /// </summary>
        private string _passwordHash = string.Empty;

        /// <summary>
        /// Login name written as uid/username. It stays empty until Login succeeds and is never
        /// cleared, not even by Logout.
        /// </summary>
        private string _userName = string.Empty;
        /// <summary>
        /// Set only when the JSON response parses but reports AuthSuccess false. A later successful
        /// Login does not clear it.
        /// </summary>
        public string AuthenticationResponseMessage { get; private set; } = string.Empty;

        /// <summary>
        /// The order matters: the server URL is validated and made absolute first, because
        /// GetAPIUrl reads _serverUrl to pick the API host.
        /// </summary>
        public GoFileRoomAsyncWebRequest(string serverUrl, int timeoutMilliseconds,
            AsyncWebRequest.GetPercentCompleteDelegate getPercentCallback, AsyncWebRequest.CancelDelegate cancelCallback)
        {
            // Null and empty are both rejected as ArgumentNullException. A non-empty string that
            // is not a URL fails later, in GetAbsoluteUrl.
            if (string.IsNullOrEmpty(serverUrl))
            {
                throw new ArgumentNullException("serverUrl");
            }

            _timeout = timeoutMilliseconds;
            _getPercentCompleteDelegate = getPercentCallback;
            _cancelDelegate = cancelCallback;

            _serverUrl = GetAbsoluteUrl(serverUrl);
            _apiUrl = GetAPIUrl();
        }

        /// <summary>
        /// False until a Login call fails; each Login call sets it again, to true or false.
        /// </summary>
        public bool AuthenticationFailed { get; private set; }
        #region GFR 1.0 REST API Wrappers

        /// <summary>
        /// Posts a login element with version "2", username and token, and passes the response to
        /// GoFileRoomXml.ParseVerifyLogin. Returns true only when SendRequest hands back the
        /// boolean true, which the parser delegate produces when both parts of the parsed pair are
        /// non-empty.
        /// </summary>
        private bool VerifyLogin()
        {
            object result = AsyncWebRequest.SendRequest(_serverUrl + "printtogfr/verifylogin.asp",
                delegate (Stream requestStream)
                {
                    if (requestStream == null)
                    {
                        throw new ArgumentNullException("requestStream");
                    }

                    // The writer is not disposed; the Flush at the end of this delegate is what
                    // pushes the buffered XML into the request stream before the delegate returns.
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement(RequestConstants.login);

                    requestWriter.WriteStartElement(RequestConstants.version);

                    requestWriter.WriteString("2");

                    requestWriter.WriteEndElement(); //</version>

                    requestWriter.WriteStartElement(RequestConstants.username);

                    // CDATA keeps characters such as < or & in the name from being read as markup.
                    requestWriter.WriteCData(_userName);

                    requestWriter.WriteEndElement(); //</username>

                    requestWriter.WriteStartElement(RequestConstants.token);

                    requestWriter.WriteCData(_passwordHash);

                    requestWriter.WriteEndElement(); //</token>

                    requestWriter.WriteEndElement(); //</login>

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    KeyValuePair<string, string> userDetails = GoFileRoomXml.ParseVerifyLogin(xml);
                    // Assigned before the success test, so a response with an empty key still
                    // replaces the stored token with the parsed value.
                    _passwordHash = userDetails.Value;
                    return !string.IsNullOrEmpty(userDetails.Key) &&
                           !string.IsNullOrEmpty(userDetails.Value);
                }, _timeout, _getPercentCompleteDelegate, _cancelDelegate);

            // SendRequest returns object; any result that is not a boolean, such as null, counts
            // as failure here.
            return result is bool && (bool)result;
        }

        /// <summary>
        ///     Login into GFR using CIAM token
        /// </summary>
        /// <param name="accessToken">Access token</param>
        /// <returns>Login as CIAM user</returns>
        public bool Login(string accessToken)
        {
            // The endpoint lives on the API host derived from the server URL, not on _serverUrl
            // itself.
            var url = _apiUrl + "api/v1/user/CreateUserSessionFromCIAMToken";
            var rawAuthResponse = CreateUserSessionFromCIAMToken(url, accessToken);
            // A null result from parsing means no usable response, so the failure flag is set and
            // AuthenticationResponseMessage keeps its previous value.
            var authResponse = ParseUserTokenResponse(rawAuthResponse);
            if (authResponse == null)
            {
                AuthenticationFailed = true;
                return false;
            }

            // Only a successful response replaces the stored credentials; on failure the old
            // _userName and _passwordHash are kept.
            if (authResponse.AuthSuccess)
            {
                _userName = authResponse.Login;
                _passwordHash = authResponse.OutlookToken;
                AuthenticationFailed = false;
            }
            else
            {
                AuthenticationResponseMessage = authResponse.AuthenticationResponse;
                AuthenticationFailed = true;
            }

            return !AuthenticationFailed;
        }

        /// <summary>
        ///     Parse JSON user token response - verify it's what we expect
        /// </summary>
        /// <param name="userTokenResponse">Response</param>
        /// <returns>Parsed AuthResponse class</returns>
        private AuthResponse ParseUserTokenResponse(string userTokenResponse)
        {
            // Stays null when DeserializeObject throws JsonSerializationException, so the caller
            // sees the same null it gets for a missing response.
            AuthResponse userTokenResponseObj = null;
            try
            {
                userTokenResponseObj = JsonConvert.DeserializeObject<AuthResponse>(userTokenResponse);
            }
            catch (JsonSerializationException)
            {
            }

            return userTokenResponseObj;
        }

        /// <summary>
        ///     Call the REST API to get OutlookToken based on CIAM token
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="accessToken">access token</param>
        /// <returns>JSON string of CIAM token</returns>
        private string CreateUserSessionFromCIAMToken(string url, string accessToken)
        {
            // Returned unchanged when any exception occurs. HttpWebRequest.GetResponse throws
            // WebException for error status codes, so failed calls also end up as an empty string,
            // which Login then treats as a failed authentication.
            var res = string.Empty;
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json; charset=utf-8";
            // The POST has an empty body; the access token travels only in the Authorization
            // header below.
            httpWebRequest.ContentLength = 0;

            httpWebRequest.Headers[HttpRequestHeader.Authorization] = CiamAuthorizationSuffix + accessToken;

            try
            {
                using (var webResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var responseStream = webResponse.GetResponseStream())
                    {
                        // GetResponseStream can yield null; in that case res stays empty.
                        if (responseStream != null)
                            using (var streamReader = new StreamReader(responseStream))
                            {
                                res = streamReader.ReadToEnd();
                            }
                    }
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// No request is sent and the stored credentials remain in the fields, so later calls on
        /// this instance still carry them.
        /// </summary>
        public bool Logout()
        {
            //Logout does not make REST call in GFR, have to kill session server side.
            return true;
        }

        /// <summary>
        /// Delegate type with the same signature as GetDrawerList; it is declared here but no
        /// method in this class uses it.
        /// </summary>
        public delegate string GetDrawerListDelegate();

        /// <summary>
        /// Sends a GetDrawerList element with version "2", uid and pwd. The response delegate
        /// returns the XML text untouched, and the as-cast turns any non-string SendRequest result
        /// into null.
        /// </summary>
        public string GetDrawerList()
        {
            object result = AsyncWebRequest.SendRequest(_serverUrl + "CW/getDrawerList.asp",
                delegate (Stream requestStream)
                {
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement("GetDrawerList");

                    requestWriter.WriteStartElement("version");

                    requestWriter.WriteString("2");

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("uid");

                    requestWriter.WriteCData(_userName);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("pwd");

                    requestWriter.WriteCData(_passwordHash);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteEndElement();

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Delegate type matching GetIndexList's signature; nothing in this class uses it.
        /// </summary>
        public delegate string GetIndexListDelegate(string drawerId);

        /// <summary>
        /// Same request shape as GetDrawerList, plus a dr element that carries the drawer id. Null
        /// or empty drawer ids throw before any request is made.
        /// </summary>
        public string GetIndexList(string drawerId)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "CW/getIndexList.asp",
                delegate (Stream requestStream)
                {
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement("GetIndexList");

                    requestWriter.WriteStartElement("version");

                    requestWriter.WriteString("2");

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("uid");

                    requestWriter.WriteCData(_userName);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("pwd");

                    requestWriter.WriteCData(_passwordHash);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("dr");

                    requestWriter.WriteCData(drawerId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteEndElement();

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Posts to GetChildValueList.asp with dr, idx and list elements. Only the drawer and index
        /// ids are checked; parentIndexChildListId goes into the list element as given.
        /// </summary>
        public string GetIndexItemList(string drawerId, string indexId, string parentIndexChildListId)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            if (string.IsNullOrEmpty(indexId))
            {
                throw new ArgumentNullException(indexId);
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "CW/GetChildValueList.asp",
                delegate (Stream requestStream)
                {
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement("GetChildValueList");

                    requestWriter.WriteStartElement("version");

                    requestWriter.WriteString("2");

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("uid");

                    requestWriter.WriteCData(_userName);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("pwd");

                    requestWriter.WriteCData(_passwordHash);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("dr");

                    requestWriter.WriteCData(drawerId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("idx");

                    requestWriter.WriteCData(indexId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("list");

                    requestWriter.WriteCData(parentIndexChildListId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteEndElement();

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Overload without a parent list id. It posts to getValueList.asp and writes only the dr
        /// and idx elements after the credentials.
        /// </summary>
        public string GetIndexItemList(string drawerId, string indexId)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            if (string.IsNullOrEmpty(indexId))
            {
                throw new ArgumentNullException(indexId);
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "CW/getValueList.asp",
                delegate (Stream requestStream)
                {
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement("GetValueList");

                    requestWriter.WriteStartElement("version");

                    requestWriter.WriteString("2");

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("uid");

                    requestWriter.WriteCData(_userName);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("pwd");

                    requestWriter.WriteCData(_passwordHash);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("dr");

                    requestWriter.WriteCData(drawerId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("idx");

                    requestWriter.WriteCData(indexId);

                    requestWriter.WriteEndElement();

                    requestWriter.WriteEndElement();

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Builds a gfr_lookup request that sends paging values and one field (name and value)
        /// inside a fields element, then returns the response XML unchanged.
        /// </summary>
        public string GetLookupValues(string drawerId, string indexName, string searchCriteria, int rowsPerPage,
            int pageNumber)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            if (string.IsNullOrEmpty(indexName))
            {
                throw new ArgumentNullException(indexName);
            }

            // Null is rejected, but an empty string is allowed and later becomes a wildcard.
            if (searchCriteria == null)
            {
                throw new ArgumentNullException(searchCriteria);
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "getLookupValuesXml.asp",
                delegate (Stream requestStream)
                {
                    XmlTextWriter requestWriter = new XmlTextWriter(requestStream, Encoding.UTF8);

                    requestWriter.WriteStartElement("gfr_lookup");

                    requestWriter.WriteStartElement("version");
                    requestWriter.WriteString("2");
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("uid");
                    requestWriter.WriteCData(_userName);
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("pwd");
                    requestWriter.WriteCData(_passwordHash);
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("drawer_id");
                    requestWriter.WriteCData(drawerId);
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("row_amount");
                    // Culture-independent formatting keeps the number in plain ASCII digits
                    // whatever the thread culture is.
                    requestWriter.WriteCData(rowsPerPage.ToString(CultureInfo.InvariantCulture));
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("page_num");
                    requestWriter.WriteCData(pageNumber.ToString(CultureInfo.InvariantCulture));
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("fields");

                    // Both attribute values are fixed strings, whatever the arguments are.
                    requestWriter.WriteAttributeString("multi_value", "1");
                    requestWriter.WriteAttributeString("count", "2");

                    requestWriter.WriteStartElement("field");

                    requestWriter.WriteStartElement("name");
                    requestWriter.WriteCData(indexName);
                    requestWriter.WriteEndElement();

                    requestWriter.WriteStartElement("value");
                    // An empty search is sent as "*", so searchCriteria "" gives
                    // <value><![CDATA[*]]></value>, while "Smith" is sent as is.
                    requestWriter.WriteCData(searchCriteria == string.Empty ? "*" : searchCriteria);
                    requestWriter.WriteEndElement();

                    requestWriter.WriteEndElement();

                    // Closes fields and then gfr_lookup, in that order.
                    requestWriter.WriteEndElement();
                    requestWriter.WriteEndElement();

                    requestWriter.Flush();
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Uploads one document. The metadata XML goes into a GFRDOCMETADATA request header and the
        /// raw file bytes go into the body. Excel and HTML export types are refused before anything
        /// is sent.
        /// </summary>
        public string UploadFile(string drawerId, IEnumerable<IndexMapping> indexAndValuePairs,
            byte[] fileBytes,
            ReportExportType exportType)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            if (exportType == ReportExportType.ExcelExport ||
                exportType == ReportExportType.HTMLExport)
            {
                throw new ArgumentOutOfRangeException("exportType");
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "enterdocs/insertdocbin.asp?addfile=true",
                delegate (ref string headerName, ref string headerValue)
                {
                    headerName = "GFRDOCMETADATA";

                    var metadataBuilder = new StringBuilder();

                    // Writes into a StringBuilder rather than a stream, because the metadata has
                    // to end up as a header value string.
                    var headerWriter = new XmlTextWriter(new StringWriter(metadataBuilder, CultureInfo.InvariantCulture));

                    headerWriter.WriteStartElement("docs");

                    headerWriter.WriteStartElement("version");
                    // This request uses version "1", while the pwd element below carries ver="2".
                    headerWriter.WriteString("1");
                    headerWriter.WriteEndElement();

                    headerWriter.WriteStartElement("uid");
                    headerWriter.WriteCData(_userName);
                    headerWriter.WriteEndElement();

                    headerWriter.WriteStartElement("pwd");
                    headerWriter.WriteAttributeString("ver", "2");
                    headerWriter.WriteCData(_passwordHash);
                    headerWriter.WriteEndElement();

                    headerWriter.WriteStartElement("doc");
                    // The cabinet id is a fixed value; only the drawer id comes from the caller.
                    headerWriter.WriteAttributeString("cabinet_id", "0000000001");
                    headerWriter.WriteAttributeString("drawer_id", drawerId);

                    // An empty docid element is written on every upload.
                    headerWriter.WriteStartElement("docid");
                    headerWriter.WriteEndElement();

                    headerWriter.WriteStartElement("indexes");

                    // All fields go under one index element with id "1". Each mapping adds a field
                    // named by the index's DisplayName, with its value in CDATA.
                    headerWriter.WriteStartElement("index");
                    headerWriter.WriteAttributeString("id", "1");

                    foreach (var indexAndValuePair in indexAndValuePairs)
                    {
                        headerWriter.WriteStartElement("field");
                        headerWriter.WriteAttributeString("name", indexAndValuePair.Index.DisplayName);
                        headerWriter.WriteCData(indexAndValuePair.IndexValue.Value);
                        headerWriter.WriteEndElement();
                    }

                    headerWriter.WriteEndElement();

                    headerWriter.WriteEndElement();

                    // One file entry with action "replace"; its type attribute is the file
                    // extension ReportExportTypes returns for exportType.
                    headerWriter.WriteStartElement("files");

                    headerWriter.WriteAttributeString("action", "replace");

                    headerWriter.WriteStartElement("file");

                    headerWriter.WriteAttributeString("type", ReportExportTypes.GetFileExtension(exportType));

                    headerWriter.WriteEndElement();

                    headerWriter.WriteEndElement();
                    // These three closings end doc, indexes' parent element, and docs. The Flush
                    // below then moves everything into metadataBuilder before it is read.
                    headerWriter.WriteEndElement();
                    headerWriter.WriteEndElement();

                    headerWriter.Flush();

                    // The ref parameter hands the finished XML string back to SendRequest as the
                    // header value.
                    headerValue = metadataBuilder.ToString();
                },
                delegate (Stream requestStream)
                {
                    // Write the file content rather than attempting to chunk the file (since that would
                    // load it all into memory anyway). The .NET Framework handles the chunking for us.
                    requestStream.Write(fileBytes, 0, fileBytes.Length);
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// Posts a gfr_message search to getHitListXML.asp. It sends the drawer, paging values, one
        /// index element per search mapping, and a RetValues section that lists the index ids and
        /// property names to return. The response XML is returned unchanged.
        /// </summary>
        public string SearchDrawer(string drawerId,
            IEnumerable<IndexMapping> searchCriteria,
            IEnumerable<Index> requestedIndexes,
            IEnumerable<string> requestedProperties,
            int pageSize,
            int pageNumber)
        {
            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException(drawerId);
            }

            if (searchCriteria == null)
            {
                throw new ArgumentNullException("searchCriteria");
            }

            if (requestedIndexes == null)
            {
                throw new ArgumentNullException("requestedIndexes");
            }

            if (requestedProperties == null)
            {
                throw new ArgumentNullException("requestedProperties");
            }

            object result = AsyncWebRequest.SendRequest(_serverUrl + "CW/getHitListXML.asp",
                delegate (Stream requestStream)
                {
                    var debugSearchRequestBuilder = new StringBuilder();

                    // The same XML is written twice, first into an in-memory StringBuilder and
                    // then to the request stream.
                    XmlTextWriter[] requestWriters =
                    {
                    new XmlTextWriter(
                        new StringWriter(debugSearchRequestBuilder, CultureInfo.InvariantCulture)),

                    new XmlTextWriter(requestStream, Encoding.UTF8)
                };

                    // The loop runs once per writer, so searchCriteria, requestedIndexes and
                    // requestedProperties are each enumerated twice; a lazily built sequence is
                    // evaluated twice.
                    foreach (var requestWriter in requestWriters)
                    {
                        requestWriter.WriteStartElement("gfr_message");

                        requestWriter.WriteStartElement("version");
                        requestWriter.WriteString("2");
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("uid");
                        requestWriter.WriteCData(_userName);
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("pwd");
                        requestWriter.WriteCData(_passwordHash);
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("drawer");
                        // Written with WriteString, which escapes the value, rather than as CDATA
                        // like the credentials.
                        requestWriter.WriteString(drawerId);
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("pagesize");
                        requestWriter.WriteString(pageSize.ToString(CultureInfo.InvariantCulture));
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("pagenumber");
                        requestWriter.WriteString(pageNumber.ToString(CultureInfo.InvariantCulture));
                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("indexes");

                        // Each mapping becomes <index id
                        // data_type><value><values><val>…</val></values></value></index>, carrying
                        // exactly one value per index.
                        foreach (var indexAndValuePair in searchCriteria)
                        {
                            requestWriter.WriteStartElement("index");
                            requestWriter.WriteAttributeString("id", indexAndValuePair.Index.Id);
                            requestWriter.WriteAttributeString("data_type", indexAndValuePair.Index.Type);
                            requestWriter.WriteStartElement("value");
                            // More than one value per index, but since we only care about a single value per
                            // index, write only one <values> section in the end.
                            requestWriter.WriteStartElement("values");
                            requestWriter.WriteStartElement("val");
                            requestWriter.WriteCData(indexAndValuePair.IndexValue.Value);
                            requestWriter.WriteEndElement();
                            requestWriter.WriteEndElement();
                            requestWriter.WriteEndElement();
                            requestWriter.WriteEndElement();
                        }

                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("RetValues");

                        requestWriter.WriteStartElement("idxs");

                        // Every requested index id is written with the text "1"; the same pattern
                        // is used for properties below.
                        foreach (var retIndex in requestedIndexes)
                        {
                            requestWriter.WriteStartElement("idx");
                            requestWriter.WriteAttributeString("id", retIndex.Id);
                            requestWriter.WriteString("1");
                            requestWriter.WriteEndElement();
                        }

                        requestWriter.WriteEndElement();

                        requestWriter.WriteStartElement("props");

                        foreach (var retProperty in requestedProperties)
                        {
                            requestWriter.WriteStartElement("prop");
                            requestWriter.WriteAttributeString("name", retProperty);
                            requestWriter.WriteString("1");
                            requestWriter.WriteEndElement();
                        }

                        requestWriter.WriteEndElement();

                        // Closes RetValues and then gfr_message.
                        requestWriter.WriteEndElement();

                        requestWriter.WriteEndElement();

                        requestWriter.Flush();
                    }
                },
                delegate (string xml)
                {
                    return xml;
                },
                _timeout,
                _getPercentCompleteDelegate,
                _cancelDelegate);

            return result as string;
        }

        /// <summary>
        /// The tuple literal's element names give way to the declared return names, so callers read
        /// Username and ApiKey, where ApiKey holds the stored token.
        /// </summary>
        public (string Username, string ApiKey) GetGFRCredentials()
        {
            return (userName: _userName, passwordHash: _passwordHash);
        }

        #endregion

        private string GetAPIUrl()
        {
            var serverEnvironment = GetServerEnvironmetFromUrlOrEmpty(serverUrl: _serverUrl);
            if (!string.IsNullOrEmpty(value: serverEnvironment))
            {
                return $"https://api-{serverEnvironment}.gofileroom.com/";
            }

            return "https://api.gofileroom.com/";
        }

        private static string GetServerEnvironmetFromUrlOrEmpty(string serverUrl)
        {
            var serverEnvironmetRegExPattern = @"\b(?:ci|demo|qed)\b";

            Match serverEnvironmentMatch = Regex.Match(input: serverUrl, pattern: serverEnvironmetRegExPattern,
                options: RegexOptions.IgnoreCase);

            if (!serverEnvironmentMatch.Success)
            {
                return string.Empty;
            }

            // The matched text keeps its original case, so "DEMO" in the URL produces the host
            // "api-DEMO".
            return serverEnvironmentMatch.Value;
        }

        /// <summary>
        /// Accepts relative or absolute input. A relative string passes TryCreate, but reading
        /// AbsoluteUri on it throws InvalidOperationException, so only absolute URLs make it
        /// through.
        /// </summary>
        private static string GetAbsoluteUrl(string url)
        {
            Uri absoluteUrl;

            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out absoluteUrl))
            {
                throw new ArgumentException("url");
            }

            return absoluteUrl.AbsoluteUri;
        }

        #region Default Fields

        /// <summary>
        /// Element names used by VerifyLogin's login request.
        /// </summary>
        private static class RequestConstants
        {
            public const string login = "login";
            public const string version = "version";
            public const string username = "username";
            public const string uid = "uid";
            public const string pwd = "pwd";
            public const string token = "token";
        }

        #endregion
    }
}

/*
 * Shows an embedded web browser that takes the user through a remote filing site's print-to-file
 * pages, uploads a file during that flow, and returns the resulting document id. It also holds a
 * static set of parsers for the XML replies of that site's pages. The caller sets DrawerId,
 * FileBytes, FileExtension and IndexesAndValues before showing the form. OnLoad checks the first
 * three, gets credentials from an authenticated session, and POSTs a login XML body to
 * verifylogin.asp. After that the three browser event handlers drive the flow by URL: Navigated
 * sends login pages on to the indexing frame, DocumentCompleted picks the drawer and passes the
 * index XML to page script, and Navigating uploads the file and detects the closing page. The
 * parsers read with an XmlTextReader whose XmlResolver is null, and most of them log malformed XML
 * and return whatever they have parsed so far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using Strings = TelveTro.Practice.Resources.Strings;
using HttpUtility = System.Web.HttpUtility;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    [RememberSizeAndLocation]
    public class GoFileRoomPrintForm : JalsaLiaForm
    {
        #region Fields

        /// <summary>
        /// Created in OnLoad and used there only, to read the user name and token posted to the
        /// login page.
        /// </summary>
        private IGoFileRoomSession _session;
        /// <summary>
        /// Base name taken from the "file" query parameter of UploadFile.asp. FileExtension is
        /// appended to it after a dot for both the upload and the re-navigation.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Raw content sent as the body of the upload POST. OnLoad throws if it was never set.
        /// </summary>
        private byte[] _fileBytes;
        /// <summary>
        /// Either set by the caller or replaced by the "drawer" query value of Index.asp. It
        /// selects the drawer on cabinets.asp, and the caller can read it back through DrawerId.
        /// </summary>
        private string _drawerId;
        /// <summary>
        /// Joined to the server-supplied name with a dot, so "scan" and "pdf" give "scan.pdf".
        /// </summary>
        private string _fileExtension;
        /// <summary>
        /// Index id and value pairs that GenerateJavascriptParameter serializes for the cabinets
        /// page. OnLoad does not check this one.
        /// </summary>
        private IEnumerable<IndexMapping> _indexesAndValues;
        private IContainer components;
        private WebBrowser _webBrowser;

        #endregion

        #region Constructors

        public GoFileRoomPrintForm()
        {
            // Creates the browser and wires its Navigating, Navigated and DocumentCompleted
            // handlers, which carry the whole page flow.
            InitializeComponent();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Performs all translations on form itself as well as all controls that need translation
        /// </summary>

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // The title is a resource format string filled with the brand name looked up for the
            // current UI culture.
            Text = StringFormatter.Format(Resources.Strings.GoFileRoomPrintForm_Title, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
        }

        /// <summary>
        /// Checks the caller-supplied inputs, gets credentials, and starts the flow by posting the
        /// login XML. The rest of the flow runs in the browser event handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The designer hosts the form without any inputs, so the checks and network calls are
            // skipped there.
            if (DesignMode)
            {
                return;
            }
            // DrawerId, FileBytes and FileExtension must be set before the form is shown. A
            // missing one throws InvalidOperationException instead of opening a browser with no
            // file to upload.
            if (string.IsNullOrEmpty(_drawerId))
            {
                throw new InvalidOperationException(Resources.Strings.GoFileRoomPrintForm_DrawerId_Error);
            }
            if (_fileBytes == null)
            {
                throw new InvalidOperationException(Resources.Strings.GoFileRoomPrintForm_FileBytes_Error);
            }
            if (string.IsNullOrEmpty(_fileExtension))
            {
                throw new InvalidOperationException(Resources.Strings.GoFileRoomPrintForm_FileExtension_Error);
            }

            // If no session can be created, the dialog ends with Abort. Setting DialogResult on a
            // modal form closes it.
            _session = Utilities.CreateAuthenticatedSession(this, null, null);
            if (_session == null)
            {
                DialogResult = DialogResult.Abort;
                return;
            }

            // The login body needs both values, so an empty user name or token also aborts the
            // dialog.
            var (gfrUserName, gfrAuthToken) = _session.GetGFRCredentials();
            if (string.IsNullOrEmpty(gfrUserName) || string.IsNullOrEmpty(gfrAuthToken))
            {
                DialogResult = DialogResult.Abort;
                return;
            }

            var verifyLoginUrl = AppConfigFile.GoFileRoomUrl + "/printtogfr/verifylogin.asp";
            // Passed as the extra headers of WebBrowser.Navigate, marking the POST body as
            // form-encoded.
            const string httpHeaders = "Content-Type: application/x-www-form-urlencoded\n\r";
            var bodyBuilder = new StringBuilder();
            // Formatting.None writes everything on one line. The body becomes
            // <login><version>2</version><username><![CDATA[..]]></username><token><![CDATA[..]]></token></login>,
            // with no XML declaration because WriteStartDocument is not called.
            var bodyWriter = new XmlTextWriter(new StringWriter(bodyBuilder, CultureInfo.InvariantCulture))
            {
                Formatting = Formatting.None
            };
            bodyWriter.WriteStartElement("login");
            bodyWriter.WriteStartElement("version");
            bodyWriter.WriteString("2");
            bodyWriter.WriteEndElement();
            bodyWriter.WriteStartElement("username");
            // CDATA keeps characters such as & and < in the credentials unescaped. WriteCData
            // throws ArgumentException if the text contains "]]>".
            bodyWriter.WriteCData(gfrUserName);
            bodyWriter.WriteEndElement();
            bodyWriter.WriteStartElement("token");
            bodyWriter.WriteCData(gfrAuthToken);
            bodyWriter.WriteEndElement();
            bodyWriter.WriteEndElement();
            // Flush moves buffered text into bodyBuilder before it is read on the next line.
            bodyWriter.Flush();

            // ASCII encoding turns each non-ASCII character into '?', so credentials arrive intact
            // only if they are ASCII.
            var postData = Encoding.ASCII.GetBytes(bodyBuilder.ToString());
            // Passing post data makes Navigate issue a POST. From here on, the event handlers
            // react to each page the server returns.
            _webBrowser.Navigate(verifyLoginUrl, string.Empty, postData, httpHeaders);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only setter; the value is read only in OnLoad and UploadFile.
        /// </summary>
        public byte[] FileBytes { set { _fileBytes = value; } }

        /// <summary>
        /// The user selected Drawer.  if the control was previously setup (i.e. user is redoing it) then this
        /// will be set with the user's previous selection
        /// </summary>
        public string DrawerId
        {
            // After the dialog closes, this may hold the drawer taken from Index.asp rather than
            // the value the caller passed in.
            get => _drawerId;
            set => _drawerId = value;
        }

        public string FileExtension { set { _fileExtension = value; } }

        public IEnumerable<IndexMapping> IndexesAndValues { set { _indexesAndValues = value; } }

#pragma warning disable CA1056 // Uri properties should not be strings
        /// <summary>
        /// Set from closeprogram.asp's docid just before the dialog closes with OK. It stays null
        /// when the OK comes from DocumentCompleted without that parameter.
        /// </summary>
        public string DocumentId { get; set; }
#pragma warning restore CA1056 // Uri properties should not be strings

        #endregion

        #region Event Handlers

        /// <summary>
        /// Checks each URL before the browser loads it. An UploadFile.asp request triggers the
        /// upload, and closeprogram.asp with a docid ends the dialog.
        /// </summary>
        private void _webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // ParseQueryString decodes the query, and Get returns null for a key that is absent.
            var qsHash = HttpUtility.ParseQueryString(e.Url.Query);
            // Only the first visit to UploadFile.asp, which has no "doc" parameter, starts an
            // upload. The re-navigation below adds "doc", so the second visit loads normally and
            // is not uploaded again.
            if (e.Url.LocalPath.EndsWith("UploadFile.asp", StringComparison.OrdinalIgnoreCase)
                && qsHash.Get("doc") == null)
            {
                var docId = qsHash.Get("docid");
                _fileName = qsHash.Get("file");
                // Both docid and file must be present; otherwise the page loads unchanged.
                if (!string.IsNullOrEmpty(docId) && !string.IsNullOrEmpty(_fileName))
                {
                    // The form stays disabled through the upload and the next page load, and
                    // DocumentCompleted enables it again.
                    Enabled = false;
                    e.Cancel = true;
                    // UploadFile opens its request as synchronous, so the bytes are posted before
                    // the page below is requested.
                    UploadFile(_fileName + "." + _fileExtension);

                    // A URL ending "?docid=5&file=scan" with extension "pdf" becomes
                    // "?docid=5&file=scan&doc=scan.pdf".
                    _webBrowser.Navigate(e.Url + "&doc=" + _fileName + "." + _fileExtension);
                }
            }
            else if (e.Url.LocalPath.EndsWith("/PrintToGfr/closeprogram.asp", StringComparison.OrdinalIgnoreCase) && qsHash.Get("docid") != null)
            {
                // The dialog closes with OK and the caller can then read DocumentId.
                DocumentId = qsHash.Get("docid");
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Builds the argument for the page's goToNextManual script. One mapping with id "213" and
        /// value "x" gives &lt;idxs&gt;&lt;idx
        /// id="213"&gt;&lt;![CDATA[x]]&gt;&lt;/idx&gt;&lt;/idxs&gt;. The only call site first
        /// checks _indexesAndValues with Utilities.Exists.
        /// </summary>
        private string GenerateJavascriptParameter()
        {
            var resultBuilder = new StringBuilder();
            var resultWriter = new XmlTextWriter(new StringWriter(resultBuilder, CultureInfo.InvariantCulture))
            {
                Formatting = Formatting.None
            };

            resultWriter.WriteStartElement("idxs");

            foreach (var indexMapping in _indexesAndValues)
            {
                resultWriter.WriteStartElement("idx");
                resultWriter.WriteAttributeString("id", indexMapping.Index.Id);
                resultWriter.WriteCData(indexMapping.IndexValue.Value);
                resultWriter.WriteEndElement();
            }

            resultWriter.WriteEndElement();
            return resultBuilder.ToString();
        }

        /// <summary>
        /// Runs for every finished document, frames included. It enables the form again, then
        /// branches on the page path.
        /// </summary>
        private void _webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Enabled = true;
            // Reaching closeprogram.asp ends the dialog with OK even when Navigating did not
            // record a document id.
            if (e.Url.LocalPath.EndsWith("closeprogram.asp", StringComparison.OrdinalIgnoreCase))
            {
                DialogResult = DialogResult.OK;
            }
            else if (_webBrowser.Document.Window.Frames.Count >= 3
                     && Utilities.Exists(_indexesAndValues)
                     && e.Url.LocalPath.EndsWith("/printtogfr/cabinets.asp", StringComparison.OrdinalIgnoreCase))
            {
                // The cabinets.asp branch also needs at least three frames and index values. Frame
                // 1 holds the "drawers" element and the goToNextManual script. Frame 2 is only
                // checked for null.
                var frame = _webBrowser.Document.Window.Frames[1];

                // Checks the top-level document for "drawers" before searching frame 1, which is
                // where the element is actually taken from.
                var drawerElmentCollection = _webBrowser.Document.All.GetElementsByName("drawers");
                if (drawerElmentCollection != null)
                {
                    var drawerFrame = _webBrowser.Document.Window.Frames[2];
                    if (drawerFrame != null)
                    {
                        HtmlElement element = null;
                        // Takes the first element named "drawers" in frame 1. If there is none,
                        // nothing further happens on this page.
                        foreach (HtmlElement tempElement in frame.Document.All)
                        {
                            if (tempElement.Name != "drawers")
                            {
                                continue;
                            }
                            element = tempElement;
                            break;
                        }

                        if (element != null)
                        {
                            var domElement = element.DomElement;
                            if (domElement != null)
                            {
                                try
                                {
                                    // Sets the DOM element's "value" through late-bound
                                    // reflection, which selects the drawer whose value equals
                                    // _drawerId.
                                    domElement.GetType().InvokeMember("value",
                                    BindingFlags.SetProperty,
                                    null,
                                    domElement,
                                    new object[] { _drawerId },
                                    Formatter.CurrentCulture);
                                }
                                catch (MissingFieldException ex)
                                {
                                    // Each reflection failure is logged and the handler returns,
                                    // so goToNextManual is not called with the drawer left unset.
                                    Logger.Warning(ex);
                                    return;
                                }
                                catch (TargetException ex)
                                {
                                    Logger.Warning(ex);
                                    return;
                                }
                                catch (AmbiguousMatchException ex)
                                {
                                    Logger.Warning(ex);
                                    return;
                                }

                                if (frame.Document != null)
                                {
                                    // Hands the idxs XML to page script, which fills in the
                                    // indexes and moves the page on.
                                    frame.Document.InvokeScript(
                                        "goToNextManual", new object[] { GenerateJavascriptParameter() });
                                }
                            }
                        }
                    }
                }
            }
            else if (e.Url.LocalPath.EndsWith("/PrintToGfr/Index.asp", StringComparison.OrdinalIgnoreCase))
            {
                // Index.asp carries the chosen drawer in its "drawer" query value. A missing or
                // empty value keeps the current _drawerId.
                var queryStrings = HttpUtility.ParseQueryString(e.Url.Query);
                var drawerId = queryStrings.Get("drawer");
                if (!string.IsNullOrEmpty(drawerId))
                {
                    // if drawer id was not passed into the manual then we will be able to
                    // extract it from the index load page and return the control with the
                    // selected drawer property set, we need this id in any subsequent
                    // searches
                    _drawerId = drawerId;
                }
            }
        }

        /// <summary>
        /// Uploads the file to GoFileRoom via XMLHttpRequest Object
        /// </summary>
        /// <param name="fileName"></param>
        private void UploadFile(string fileName)
        {
            // Returns silently after logging when the request cannot be created or authenticated.
            // Navigating re-navigates whether or not the upload succeeded.
            var httpRequest = Utilities.CreateHttpRequest();
            if (httpRequest == null)
            {
                Logger.Warning("Could not UploadFile: httpRequest is null.");
                return;
            }

            if (!Utilities.AuthenticateHttpRequest(httpRequest, null))
            {
                Logger.Warning("Could not UploadFile: authentication failure.");
                return;
            }

            try
            {
                // The third argument false makes the call synchronous, so send blocks until the
                // server replies.
                httpRequest.open("POST", AppConfigFile.GoFileRoomUrl + "/PrintToGfr/Upload.asp?GFRVersion=6.0", false, null, null);
                // The metadata header carries the file name as XML built by GenerateUploadHeader.
                httpRequest.setRequestHeader("GFRDOCMETADATA", GenerateUploadHeader(fileName));
                // The body is the raw file bytes set through FileBytes.
                httpRequest.send(_fileBytes);
                // An empty response is logged as success; any other response text is logged as it
                // is.
                Logger.Info(string.IsNullOrEmpty(httpRequest.responseText) ? "UploadFile successful." : httpRequest.responseText);
            }
            catch (Exception ex)
            {
                // Every exception is logged as a warning and swallowed, so a failed upload does
                // not close the dialog.
                Logger.Warning(ex);
            }
        }

        /// <summary>
        /// Generates the upload header.
        /// Ex: &lt;document&gt;&lt;zip&gt;false&lt;/zip&gt;&lt;filename&gt;untitled.pdf&lt;/filename&gt;
        /// &lt;doc /&gt;&lt;/document&gt;
        /// </summary>
        /// <returns></returns>
        private static string GenerateUploadHeader(string fileName)
        {
            // WriteString escapes markup characters, so "a&b.pdf" is written as a&amp;b.pdf. The
            // empty doc element is written as <doc />.
            var headerBuilder = new StringBuilder();
            var headerWriter = new XmlTextWriter(new StringWriter(headerBuilder, CultureInfo.InvariantCulture))
            {
                Formatting = Formatting.None
            };
            headerWriter.WriteStartElement("document");
            headerWriter.WriteStartElement("zip");
            headerWriter.WriteString("false");
            headerWriter.WriteEndElement();
            headerWriter.WriteStartElement("filename");
            headerWriter.WriteString(fileName);
            headerWriter.WriteEndElement();
            headerWriter.WriteStartElement("doc");
            headerWriter.WriteEndElement();
            headerWriter.WriteEndElement();
            headerWriter.Flush();
            return headerBuilder.ToString();
        }

        /// <summary>
        /// Contains is case-sensitive and matches any path with "login", including verifylogin.asp.
        /// So the response to the login POST also sends the browser to IndexingFrame.asp.
        /// </summary>
        private void _webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
			// We don't know this other page returns the user to it depends on the
			// status of the login query.  This part is to ensure that the login doc - if
			// something goes wrong at login - will return back to the index page.

			if (e.Url.AbsolutePath.Contains("login"))
			{
				_webBrowser.Navigate(AppConfigFile.GoFileRoomUrl + "/PrintToGfr/IndexingFrame.asp?GfrRemote=1");
			}
		}
		#endregion

        #region Designer

        /// <summary>
        /// The browser fills the whole client area. The minimum form size of 541 by 628 allows for
        /// the frame around the 525 by 590 client area.
        /// </summary>
        private void InitializeComponent()
        {
            _webBrowser = new WebBrowser();
            SuspendLayout();
            _webBrowser.Dock = DockStyle.Fill;
            _webBrowser.Location = new Point(0, 0);
            _webBrowser.MinimumSize = new Size(20, 20);
            _webBrowser.Name = "_webBrowser";
            _webBrowser.Size = new Size(525, 590);
            _webBrowser.TabIndex = 0;
            _webBrowser.DocumentCompleted += _webBrowser_DocumentCompleted;
            _webBrowser.Navigated += _webBrowser_Navigated;
            _webBrowser.Navigating += _webBrowser_Navigating;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(525, 590);
            Controls.Add(_webBrowser);
            MinimizeBox = false;
            this.MinimumSize = new Size(541, 628);
            Name = "GoFileRoomPrintForm";
            Controls.SetChildIndex(_webBrowser, 0);
            ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Static parsers for the site's XML replies. Each uses an XmlTextReader with XmlResolver set
    /// to null, so no external DTD or entity is fetched. Each works by matching element names
    /// case-insensitively while streaming through the nodes.
    /// </summary>
    public static class GoFileRoomXml
    {
        #region Public Methods

        /// <summary>
        /// Parses the xml from GetVerifyLogin.asp and returns the cid as key and the
        /// return value as value.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string> ParseVerifyLogin(string xml)
        {
            // Scans the whole document, so a later cid or retvalue overwrites an earlier one.
            // <r><cid>7</cid><retvalue>1</retvalue></r> returns key "7" and value "1". Missing
            // elements leave null, and malformed XML returns two empty strings instead.
            try
            {
                string cid = null;
                string retval = null;
                using (var reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null })
                {
                    while (reader.Read())
                    {
                        if (reader.Name.Equals("retvalue", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                        {
                            // Steps to the node after the start tag and takes its Value, which is
                            // the text or CDATA content of a simple element.
                            reader.Read();
                            retval = reader.Value;
                            continue;
                        }
                        if (reader.Name.Equals("cid", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.Read();
                            cid = reader.Value;
                        }
                    }

                    return new KeyValuePair<string, string>(cid, retval);
                }
            }
            catch (XmlException ex)
            {
                Logger.Warning(ex);
                return new KeyValuePair<string, string>(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Parses the <paramref name="xml"/> from GetIndexList.asp into a collection of Index objects.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        /// <?xml version="1.0"?>
        ///  <GetIndexList status="1">
        ///    <idx id="213" lookup="y" type="date"  required="y" length="10"><![CDATA[Date Mailed]]></idx>
        ///    <idx id="214" lookup="y" type="string"  required="n" length="15"><![CDATA[Description]]></idx>
        ///  </GetIndexList>
        /// ]]></code>
        /// This method would return an Index collection containing two objects.
        /// </example>
        public static IEnumerable<Index> ParseGetIndexList(string xml)
        {
            // Returns the indexes parsed before any early stop or XmlException, so a partial list
            // is possible.
            var list = new List<Index>();
            try
            {
                XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
                while (reader.Read())
                {
                    // The end tag matches this name too, but it has no attributes, so TryParse
                    // fails and the loop goes on. A numeric status other than 1 logs a warning and
                    // stops the parse.
                    if (reader.Name.Equals("GetIndexList", StringComparison.OrdinalIgnoreCase))
                    {
                        var status = reader.GetAttribute("status");
                        if (!int.TryParse(status, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusValue))
                        {
                            continue;
                        }

                        if (statusValue != 1)
                        {
                            Logger.Warning(StringFormatter.Format("GetIndexList returned status '{0}'", status));
                            break;
                        }
                    }

                    // Both the element and its end tag match this name, so the attribute checks
                    // below run for each.
                    if (reader.Name.Equals("idx", StringComparison.OrdinalIgnoreCase))
                    {
                        var id = reader.GetAttribute("id");
                        var childId = reader.GetAttribute("childid");
                        var type = reader.GetAttribute("type");
                        var lengthText = reader.GetAttribute("length");

                        // A missing or non-numeric length is logged but not fatal. TryParse leaves
                        // length at 0, and the index is still added.
                        if (!int.TryParse(lengthText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var length))
                        {
                            Logger.Warning("GetIndexList: could not parse length attribute of index element.");
                        }

                        var required = reader.GetAttribute("required");
                        // required, lookup, id and type must all be present. A "y" in any case
                        // means true and any other value means false, so required="N" gives false.
                        if (!string.IsNullOrEmpty(required))
                        {
                            var isRequired = required.Equals("y", StringComparison.OrdinalIgnoreCase);
                            var lookup = reader.GetAttribute("lookup");
                            if (!string.IsNullOrEmpty(lookup))
                            {
                                var isLookup = lookup.Equals("y", StringComparison.OrdinalIgnoreCase);
                                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(type))
                                {
                                    // Moves into the content. ReadContentAsString then joins text
                                    // and CDATA up to the next markup, giving "Date Mailed" for
                                    // the documented example.
                                    reader.Read();

                                    var displayName = reader.ReadContentAsString();
                                    if (!string.IsNullOrEmpty(displayName))
                                    {
                                        // childid is optional and is passed on as null when
                                        // absent.
                                        list.Add(new Index(id, childId, displayName, type, isRequired, isLookup, length));
                                        continue;
                                    }

                                    Logger.Warning("GetIndexList: encountered null or empty drawer name.");
                                    continue;
                                }

                                Logger.Warning("GetIndexList: encountered null or empty drawer id.");
                                continue;
                            }

                            Logger.Warning("GetIndexList: 'lookup' attribute not found.");
                            continue;
                        }

                        Logger.Warning("GetIndexList: 'required' attribute not found.");
                    }
                }
            }
            catch (XmlException ex)
            {
                // Malformed XML is logged, and the indexes collected so far are still returned.
                Logger.Warning(ex);
            }

            return list;
        }

        /// <summary>
        /// Parses the <paramref name="xml"/> from GetDrawerList.asp to get a
        /// collection of Drawer objects.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        /// <GetDrawerList status="1">
        ///  <dr id="220"><![CDATA[Sample Client Working Papers]]></dr>
        ///  <dr id="235"><![CDATA[Sample Work in Process]]></dr>
        /// </GetDrawerList>
        /// ]]></code>
        /// This method would return a Drawer collection containing two objects.
        /// </example>
        public static IEnumerable<Drawer> ParseGetDrawerList(string xml)
        {
            // Works like ParseGetIndexList: a status other than 1 stops the parse, and each dr
            // element needs a non-empty id and name to become a Drawer.
            var list = new List<Drawer>();
            try
            {
                XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
                while (reader.Read())
                {
                    if (reader.Name.Equals("GetDrawerList", StringComparison.OrdinalIgnoreCase))
                    {
                        var status = reader.GetAttribute("status");
                        if (!int.TryParse(status, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusValue))
                        {
                            continue;
                        }

                        if (statusValue != 1)
                        {
                            Logger.Warning(StringFormatter.Format("ParseGetDrawerList: GetDrawerList returned status '{0}'", status));
                            break;
                        }
                    }

                    if (!reader.Name.Equals("dr", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var id = reader.GetAttribute("id");

                    if (!string.IsNullOrEmpty(id))
                    {
                        // For the documented example, id 220 reads "Sample Client Working Papers"
                        // from the CDATA that follows.
                        reader.Read();
                        var name = reader.ReadContentAsString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            list.Add(new Drawer(id, name));
                            continue;
                        }

                        Logger.Warning("RarseGetDrawerList encountered null or empty drawer name.");
                        continue;
                    }

                    Logger.Warning("ParseGetDrawerList encountered null or empty drawer id.");
                }
            }
            catch (InvalidOperationException ex)
            {
                // ReadContentAsString throws InvalidOperationException on node types it cannot
                // read as content. The exception is logged and the drawers collected so far are
                // returned.
                Logger.Warning(ex);
            }
            catch (XmlException ex)
            {
                Logger.Warning(ex);
            }

            return list;
        }

        /// <summary>
        /// Parses the <paramref name="xml"/> from GetIndexItemList.asp to get a
        /// collection of IndexItems.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        ///  <GetIndexItemList id="267" status="1" select="" verbose="n">
        ///      <val child_list_id="3765"><![CDATA[Financial Review(MAIN)]]></val>
        ///      <val child_list_id="4970"><![CDATA[Loan Draft Review(MAIN)]]></val>
        ///      <val child_list_id="3794"><![CDATA[Performance Statement]]></val>
        ///      <val child_list_id="3781"><![CDATA[Position Description]]></val>
        ///      <val child_list_id="4211"><![CDATA[Post Issuance Continuing Disclosure Review(MAIN)]]></val>
        ///  </GetIndexItemList>
        /// ]]></code>
        /// This method would return a list of five values for the index with id 267
        /// </example>
        public static IEnumerable<ListItem> ParseGetIndexItemList(string xml)
        {
            // A small state machine: a val start tag records child_list_id and sets inVal, a CDATA
            // node records the name, and the next end tag emits the item. <val
            // child_list_id="3765"><![CDATA[Financial Review(MAIN)]]></val> gives
            // ListItem("Financial Review(MAIN)", "3765").
            var list = new List<ListItem>();
            try
            {
                XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
                var inVal = false;
                var childListId = string.Empty;
                var displayName = string.Empty;

                while (reader.Read())
                {
                    if (StringOrdinal.EqualsIgnoreCase(reader.Name, "GetIndexItemList"))
                    {
                        var status = reader.GetAttribute("status");
                        if (!int.TryParse(status, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusValue))
                        {
                            continue;
                        }

                        if (statusValue != 1)
                        {
                            Logger.Warning(StringFormatter.Format("GetIndexItemList returned status '{0}'", status));
                            break;
                        }
                    }

                    // The NodeType test keeps the val end tag from being treated as a new item.
                    if (reader.Name.Equals("val", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                    {
                        childListId = reader.GetAttribute("child_list_id");
                        inVal = true;
                        continue;
                    }
                    // Only CDATA is captured. A plain-text value such as <val
                    // child_list_id="1">Text</val> therefore logs a warning and adds nothing.
                    if (inVal && reader.NodeType == XmlNodeType.CDATA)
                    {
                        displayName = reader.Value;
                        continue;
                    }
                    // Inside a val, the first end tag that follows completes the item.
                    if (!inVal || reader.NodeType != XmlNodeType.EndElement)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(childListId) && !string.IsNullOrEmpty(displayName))
                    {
                        list.Add(new ListItem(displayName, childListId));
                    }
                    else
                    {
                        Logger.Warning("GetIndexItemList: encountered null or empty list item display name or child_list_id.");
                    }

                    // Resets the state so one val's id or name cannot carry over into the next.
                    displayName = string.Empty;
                    childListId = string.Empty;
                    inVal = false;
                }
            }
            catch (XmlException ex)
            {
                Logger.Warning(ex);
            }

            return list;
        }

        /// <summary>
        /// Parses the from GetLookupValues.asp.  This will return whether GFR reports success.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        ///  <getlist version="3">
        ///    <result version="3"> <status>success</status> </result>
        ///    <total_rows><![CDATA[1]]></total_rows>
        ///    <rows>
        ///      <row>
        ///        <idx_104><![CDATA[Sample Client]]></idx_104>
        ///        <idx_113><![CDATA[29]]></idx_113>
        ///        <idx_912><![CDATA[1999]]></idx_912>
        ///      </row>
        ///    </rows>
        ///  </getlist>
        /// ]]></code>
        /// This method would return true since the total_rows value equals 1
        /// </example>
        public static bool ParseGetLookupValues(string xml)
        {
            // Returns true only when the first readable total_rows is exactly 1, so 0 or 2 rows
            // give false. There is no catch here, so malformed XML throws XmlException to the
            // caller.
            XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            while (reader.Read())
            {
                if (!reader.Name.Equals("total_rows", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Steps to the node after the total_rows start tag. A non-numeric value leaves the
                // loop searching for a later total_rows.
                reader.Read();
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                {
                    var val = reader.Value;
                    if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusValue))
                    {
                        return statusValue == 1;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Parses the <paramref name="xml"/> from DragDrop.asp and extract the returned
        /// docid or "doc id" as the element's name is so fitting
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        ///  <GetDragDropResult status="1">
        ///    <doc id="84947">
        ///    </doc id="84947"> //you may see this and it's wrong but harmless
        ///  </GetDragDropResult>
        /// ]]></code>
        /// This method would return 84947
        /// </example>
        public static string ParseUploadFile(string xml)
        {
            // Returns the id attribute of the first doc node, "84947" in the example. It returns
            // null for empty input, for no doc, or for a doc with no id.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            // Because the method returns at the first doc start tag, the malformed end tag shown
            // in the example is never reached and causes no XmlException.
            while (reader.Read())
            {
                if (reader.Name.Equals("doc", StringComparison.OrdinalIgnoreCase))
                {
                    return reader.GetAttribute("id");
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first msg element's inner XML with its markup kept, so
        /// &lt;r&gt;&lt;msg&gt;Bad &lt;b&gt;date&lt;/b&gt;&lt;/msg&gt;&lt;/r&gt; gives "Bad
        /// &lt;b&gt;date&lt;/b&gt;". Empty input or no msg gives an empty string.
        /// </summary>
        public static string ParseErrorMessage(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return string.Empty;
            }

            XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            while (reader.Read())
            {
                if (reader.Name.Equals("msg", StringComparison.OrdinalIgnoreCase))
                {
                    return reader.ReadInnerXml();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Parses the <paramref name="xml"/> from GetHitlist.asp into a data table of objects to be consumed as search
        /// results.
        /// </summary>
        /// <param name="requestedIndexes">Indexes requested from GoFileRoom</param>
        /// <param name="requestedProperties">Array of names of requested properties.  This method is hard-coded to
        /// get document id.</param>
        /// <param name="xml">The xml returned by GFR's GetHitlist.asp</param>
        /// <param name="searchResultsTable">
        /// The data table containing search result values.  Index values are number typed when possible
        /// and fall back to string values.  Properties may not be mapped.  Will never equal null.
        /// </param>
        /// <param name="returnMessage">
        /// If this method returns "false", then this is a message detailing what went wrong
        /// </param>
        /// <returns>Returns "true" on success, or "false" when there's a business problem in GFR and we need to display
        /// a message.</returns>
        /// <example>
        /// For the following xml:
        /// <code><![CDATA[
        ///  <GetHitlist status="1">
        ///    <doc id="84947" createdate="2007-09-15 09:07:48" updatedate="2007-09-15 09:07:48"
        ///      modifydate="2007-09-15 09:07:48" createby="198" updateby="148" modifyby="148">
        ///      <index id="103">27</index>
        ///      <index id="104">Sample Client</index>
        ///      <index id="105">11/26/1999</index>
        ///      <index id="106">Filed 2017 1040</index>
        ///      <index id="133">1102</index>
        ///      <index id="202">2001</index>
        ///    </doc>
        ///  </GetHitlist>
        /// ]]></code>
        /// If this method were called with a requestedIndexes collection that contained the ids 202, 200 and 201
        /// searchResultsTable would contain a single row with documentId=84947 and the display name of
        /// index 202 set to 2001.  The columns for ids 200 and 201 would stay empty.
        /// </example>
        public static bool ParseSearchDrawer(IEnumerable<Index> requestedIndexes, IEnumerable<string> requestedProperties, string xml, out DataTable searchResultsTable, out string returnMessage)
        {
            if (string.IsNullOrEmpty(xml))
            {
                // Empty text is rejected with the same exception as null.
                throw new ArgumentNullException(nameof(xml));
            }

            searchResultsTable = new DataTable { Locale = CultureInfo.InvariantCulture };
            // documentId is the primary key, so two doc elements with the same id make Rows.Add
            // throw ConstraintException.
            searchResultsTable.PrimaryKey = new[] { searchResultsTable.Columns.Add("documentId") };

            var indexMap = new Dictionary<string, string>();
            var propertyValues = new Dictionary<string, string>();
            foreach (var index in requestedIndexes)
            {
                // Each index gets a column named by its display name and typed through
                // ToDataTableType, and indexMap maps index id to column name. A repeated id throws
                // from Dictionary.Add, and a repeated display name throws DuplicateNameException.
                indexMap.Add(index.Id, searchResultsTable.Columns.Add(index.DisplayName, Utilities.ToDataTableType(index.Type)).ColumnName);
            }

            foreach (var property in requestedProperties)
            {
                // Property columns are added without a type, so they hold strings.
                searchResultsTable.Columns.Add(property);
            }

            XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            var inDoc = false;
            var inIndex = false;
            var docId = string.Empty;

            var successfulSearch = true;
            returnMessage = string.Empty;

            // Collects the index id and text pairs of the current doc until its end tag turns them
            // into a row.
            var currentIndexDoc = new Dictionary<string, string>();

            while (reader.Read())
            {
                // Business problem in GFR, like "search on date with invalid value"
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("GetHitlist", StringComparison.OrdinalIgnoreCase))
                {
                    // A missing status or any status other than "1" marks the search as failed.
                    // Parsing continues, so msg is still captured and doc rows are still built.
                    var success = reader.GetAttribute("status");
                    if (string.IsNullOrEmpty(success) || !success.Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        successfulSearch = false;
                    }
                }
                else if (!successfulSearch && reader.NodeType == XmlNodeType.Element && reader.Name.Equals("msg", StringComparison.OrdinalIgnoreCase))
                {
                    // msg is read only after a failed status, and it becomes the message returned
                    // to the caller.
                    returnMessage = reader.ReadElementContentAsString();
                }
                // parse result doc
                else if (reader.Name.Equals("doc", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element && !inDoc)
                {
                    // The !inDoc test stops a nested doc from restarting the row. Requested
                    // properties are read from the doc's attributes, such as createdate in the
                    // example.
                    inDoc = true;
                    docId = reader.GetAttribute("id");
                    foreach (var property in requestedProperties)
                    {
                        var propertyValue = reader.GetAttribute(property);
                        if (!string.IsNullOrEmpty(propertyValue))
                        {
                            propertyValues.Add(property, propertyValue);
                        }
                    }
                }
                // parse index
                else if (reader.Name.Equals("index", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element && inDoc)
                {
                    inIndex = true;
                    // ReadString takes the index's text. A repeated index id within one doc throws
                    // ArgumentException from Dictionary.Add.
                    currentIndexDoc.Add(reader.GetAttribute("id"), reader.ReadString());
                }
                // end index
                else if (reader.Name.Equals("index", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.EndElement && inIndex)
                {
                    inIndex = false;
                }
                // end doc
                else if (reader.Name.Equals("doc", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.EndElement && inDoc && !string.IsNullOrEmpty(docId))
                {
                    var row = searchResultsTable.NewRow();
                    row["documentId"] = docId;

                    foreach (var indexDoc in currentIndexDoc)
                    {
                        // Ids that were not requested are skipped. In the example, index 202's
                        // "2001" is converted to its column's type and 103 is ignored.
                        if (indexMap.TryGetValue(indexDoc.Key, out var indexName))
                        {
                            row[indexName] = Utilities.ConvertValue(indexDoc.Value, row.Table.Columns[indexName].DataType);
                        }
                    }

                    foreach (var selectedProperty in propertyValues)
                    {
                        row[selectedProperty.Key] = selectedProperty.Value;
                    }

                    searchResultsTable.Rows.Add(row);

                    inDoc = false;
                    // Clears the per-document state so the next doc starts with an empty row.
                    docId = null;
                    currentIndexDoc.Clear();
                    propertyValues.Clear();
                }
            }

            // The table keeps every row parsed, even when the status marked the search as failed.
            return successfulSearch;
        }

        #endregion
    }
}

/*
 * Checks whether the page at an address is a frameset and, if so, builds a replacement page that
 * says frames are not supported and shows the page's noframes text. Local files are read directly.
 * HTTP addresses are fetched asynchronously: CheckAddress blocks on the shared allDone event while
 * RespCallback and a chain of ReadCallBack calls collect the body into a RequestState. Results are
 * reported through AddressChecked, where a null document means the address is not a frameset or
 * the check failed. Such addresses are remembered in a static list that IsKnownNonFrameAddress
 * reads.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.Portlets.Utilities;

namespace TelveTro.Common.Portlets.DataSource {
    /// <summary>
    /// Event data for AddressChecked; FramesNotSupportedDocument is null when the address is not a
    /// frameset or the check failed.
    /// </summary>
    public class FrameDocumentEventArgs : EventArgs {
        private string _address;
        private string _framesNotSupportedDocument;

        public FrameDocumentEventArgs(string address, string framesNotSupportedDocument) {
            _address = address;
            _framesNotSupportedDocument = framesNotSupportedDocument;
        }

        public string Address {
            get { return _address; }
        }

        public string FramesNotSupportedDocument {
            get { return _framesNotSupportedDocument; }
        }
    }


    [System.CLSCompliant(false)]
    public class FrameDocumentSource {
        /// <summary>
        /// Chunk size passed to each BeginRead; it must not exceed the buffer RequestState
        /// allocates, which uses the same 1024.
        /// </summary>
        private const int BUFFER_SIZE = 1024;
        public event EventHandler<FrameDocumentEventArgs> AddressChecked;

        /// <summary>
        /// Thirty seconds in milliseconds, used both for the registered request timeout and for
        /// each wait on allDone.
        /// </summary>
        private const int DefaultTimeout = 30000;
        /// <summary>
        /// Static, so it is shared by every instance: CheckAddress blocks on it until RespCallback
        /// fails, ReadCallBack finishes or the wait times out.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// Static, so a single list is shared by all instances; it only grows, through
        /// NotifyAddressChecked.
        /// </summary>
        private static Collection<string> _knownNonFrameAddresses = new Collection<string>();

        public bool IsKnownNonFrameAddress(string address) {
            return _knownNonFrameAddresses.Contains(address);
        }

        public void CheckAddress(string address) {
            try {
                // If no absolute URI can be made, nothing is reported and no event is raised.
                Uri uri = Utilities.WebUtility.CreateAbsoluteUrlAddress(address);

                if (uri != null) {
                    if (uri.IsFile) {
                        // A file path without an extension is reported as non-frame without being
                        // opened.
                        if (String.IsNullOrEmpty(Path.GetExtension(uri.ToString()))) {
                            NotifyAddressChecked(address, null);
                        }
                        else {
                            using (FileStream stream = File.OpenRead(uri.LocalPath)) {
                                string result = Create(stream);

                                NotifyAddressChecked(address, result);
                            }
                        }
                    }
                    else {
                        HttpWebRequest request = (HttpWebRequest) WebRequest.Create(address);

                        RequestState state = new RequestState();
                        state.request = request;

                        // Reset before the request starts, so a signal left over from an earlier
                        // check cannot release the wait below at once.
                        allDone.Reset();

                        // If the request's wait handle is not signalled within DefaultTimeout,
                        // TimeoutCallback reports a failure and aborts the request; the final true
                        // makes the registration fire only once.
                        ThreadPool.RegisterWaitForSingleObject(
                            request.BeginGetResponse(new AsyncCallback(RespCallback), state).AsyncWaitHandle,
                            new WaitOrTimerCallback(TimeoutCallback),
                            request,
                            DefaultTimeout,
                            true);

                        // If no callback signals in time, the request is aborted so that a pending
                        // callback can end with an exception and set allDone, and the method then
                        // waits once more, up to the same timeout.
                        if (!allDone.WaitOne(DefaultTimeout)) {
                            request.Abort();
                            allDone.WaitOne(DefaultTimeout);
                        }

                        if (state.response != null) {
                            state.response.Close();
                        }
                    }
                }
            }
            catch {
                // Any exception while resolving the address, reading a file or starting the
                // request is reported as a non-frame result.
                NotifyAddressChecked(address, null);
            }
        }

        private static string Create(Stream stream) {
            string document;
            // Reads the whole stream; a document without a closing frameset tag is not a frameset
            // and yields null.
            using (StreamReader reader = new StreamReader(stream)) {
                document = reader.ReadToEnd();
            }

            if (document == null || !document.Contains("</frameset>")) {
                return null;
            }

            string noFrames = String.Empty;
            // Takes the text between the first <noframes> and the next </noframes>: splitting
            // "a<noframes>b</noframes>c" on both tags gives a, b and c, and element 1 is b. If
            // either tag is absent, the noframes text stays empty.
            if (document.Contains("<noframes>") && document.Contains("</noframes>")) {
                noFrames = document.Split(new string[] {
                    "<noframes>", "</noframes>"
                }, StringSplitOptions.None)[1];
            }

            // Fills the resource template with seven values in order: five style and image values,
            // then the title text, then the extracted noframes text.
            document = StringFormatter.Format(Resources.FramesNotSupportedHtml, new string[] {
                SelectImageUrlStyleSource.Instance.MainDivStyle,
                SelectImageUrlStyleSource.Instance.OuterTitleDivStyle,
                SelectImageSourceImageSource.Instance.ImageSource,
                SelectImageUrlStyleSource.Instance.TitleImageStyle,
                SelectImageUrlStyleSource.Instance.TitleDivStyle,
                PortletStrings.FramesNotSupportedImageSelectionTitle,
                noFrames
            });

            return document;
        }

        private void NotifyAddressChecked(string address, string framesNotSupportedDocument) {
            // A null document marks the address as a known non-frame address, and the Contains
            // check adds each address only once.
            if (framesNotSupportedDocument == null && !_knownNonFrameAddresses.Contains(address)) {
                _knownNonFrameAddresses.Add(address);
            }

            // Copied to a local so that a handler removed on another thread between the check and
            // the call cannot cause a null reference.
            EventHandler<FrameDocumentEventArgs> handler = AddressChecked;
            if (handler != null) {
                handler(this, new FrameDocumentEventArgs(address, framesNotSupportedDocument));
            }
        }

        private void TimeoutCallback(Object state, bool timedOut) {
            // Acts only when the registered wait timed out; a normal completion arrives with
            // timedOut false and does nothing.
            if (timedOut) {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null) {
                    NotifyAddressChecked(request.Address.ToString(), null);
                    request.Abort();
                }
            }
        }

        private void RespCallback(IAsyncResult asynchronousResult) {
            RequestState state = null;

            try {
                // State of request is asynchronous.
                state = (RequestState) asynchronousResult.AsyncState;
                HttpWebRequest httpWebRequest = state.request;
                state.response = (HttpWebResponse) httpWebRequest.EndGetResponse(asynchronousResult);

                // Read the response into a Stream object.
                Stream responseStream = state.response.GetResponseStream();
                state.streamResponse = responseStream;

                // Begin reading contents of the response data.
                responseStream.BeginRead(state.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), state);
            }
            catch (WebException) {
                // Only a WebException is caught here. The failure is reported and allDone is set
                // so CheckAddress stops waiting, while on success setting allDone is left to
                // ReadCallBack.
                if (state != null) {
                    NotifyAddressChecked(state.request.Address.ToString(), null);
                }

                allDone.Set();
            }
        }

        private void ReadCallBack(IAsyncResult asyncResult) {
            RequestState state = null;
            try {
                state = (RequestState) asyncResult.AsyncState;
                Stream responseStream = state.streamResponse;
                int read = responseStream.EndRead(asyncResult);

                if (read > 0) {
                    // ASCII decoding turns each byte into one character, so splitting the body
                    // into 1024-byte chunks never cuts a character in two. Bytes above 127 become
                    // '?', while the ASCII tags that Create looks for are unchanged.
                    state.requestData.Append(Encoding.ASCII.GetString(state.BufferRead, 0, read));
                    responseStream.BeginRead(state.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), state);
                    return;
                }
                else {
                    // A body of zero or one character raises no AddressChecked event, but the
                    // stream is still closed and allDone is still set.
                    if (state.requestData.Length > 1) {
                        // The collected text is re-encoded into a stream so that the same Create
                        // used for local files can parse it.
                        using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(state.requestData.ToString()))) {
                            string address = state.request.Address.ToString();
                            string results = Create(stream);
                            NotifyAddressChecked(address, results);
                        }
                    }

                    responseStream.Close();
                }
            }
            catch (Exception ex) when (ex is WebException || ex is IOException) {
                // The address stays null if the failure came before the state was read, and the
                // event is then raised with a null address.
                string originalAddress = null;
                if (state != null) {
                    originalAddress = state.request.Address.ToString();
                    if (state.streamResponse != null) {
                        state.streamResponse.Close();
                    }
                }
                NotifyAddressChecked(originalAddress, null);
            }

            // Reached after the final read or a WebException or IOException; the branch that starts
            // a further read returns first and leaves the caller waiting.
            allDone.Set();
        }

        /// <summary>
        /// Per-request data handed as the async state through RespCallback and every ReadCallBack.
        /// It holds the read buffer, the collected text, and the request, response and stream, so
        /// each callback and CheckAddress can reach them.
        /// </summary>
        private class RequestState {
            private const int BUFFER_SIZE = 1024;
            public StringBuilder requestData;
            public byte[] BufferRead;
            public HttpWebRequest request;
            public HttpWebResponse response;
            public Stream streamResponse;

            public RequestState() {
                BufferRead = new byte[BUFFER_SIZE];
                requestData = new StringBuilder("");
                request = null;
                streamResponse = null;
            }
        }
    }
}

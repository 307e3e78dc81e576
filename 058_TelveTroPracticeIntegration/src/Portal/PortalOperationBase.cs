/*
 * Runs a portal operation as a chain of step delegates, and reports progress and the final outcome
 * through the StatusChanged event. Each step is queued on the thread pool only after the previous
 * step calls InvokeNextStepAsync, SimpleStep or UpdateStep. BeginAsync records the step count, so
 * CalculateOverallPercentComplete can turn the current step index and any per-step percentage into
 * an overall percentage; a non-null Success on the event args marks the end of the run. Helpers
 * attach bearer-token headers to the shared PortalWebClient, create and delete temporary folders,
 * and convert streams. PerformOperationWithProgressDialog and WaitWhile are two ways to drive an
 * operation: through a modal progress dialog or through a blocking wait.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.License;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using CyvaVio.Authenticator.Desktop;

using TelveTro.Practice.Integration;

namespace TelveTro.Practice.Integration.Portal
{
    public abstract class PortalOperationBase : IDisposable
    {
        /// <summary>
        /// Each read calls Clone on the stored service, so every reader, including UpdateStep,
        /// works on what Clone returns rather than on the stored reference; the setter stores the
        /// given instance and must run before FirmId or UpdateStep is used.
        /// </summary>
        public IDataService DataService
        {
            get => _dataService.Clone();
            set => _dataService = value;
        }

        /// <summary>
        /// Reads the firm id from the stored service's License, which must be a CommonLicenseData
        /// or the cast throws InvalidCastException; SetWebClientCredential sends this value as the
        /// X-Firm-Id header.
        /// </summary>
        protected int FirmId => ((CommonLicenseData)_dataService.License).FirmId;

        [CanBeNull]
        private IDataService _dataService;
        private bool _disposed;

        /// <summary>
        ///     REST client for portal interactions.
        /// </summary>
        protected PortalWebClient WebClient;

        protected const string Product = "Practice";

        /// <summary>
        /// Fetched once, when the type is first used, and shared by every instance; SetJWTHeaders
        /// sends this same value for the life of the process.
        /// </summary>
        private static readonly string _jwt = Configure.GetSolbenorJwtToken(false);

        /// <summary>
        /// Target of Invoke when the access token is read; SetWebClientCredential and
        /// GetCIAMAccessToken both call Invoke on it without a null check, so it must be set before
        /// either runs.
        /// </summary>
        public ISynchronizeInvoke UserInterfaceThread { get; set; }

        protected int StaffKey { get; set; }

        /// <summary>
        /// Progress state: the 1-based index of the running step (0 before the first starts), the
        /// step count, and each step's share of the whole, for example 0.25 with four steps.
        /// </summary>
        private int _progressCurrentStepIndex;
        private int _progressTotalSteps;
        private decimal _progressStepWeight;

        /// <summary>
        ///     This is a convenience method for aborting portal operations due to unpredicted issues.
        /// </summary>
        /// <param name="args"></param>
        protected void AbortOperation([NotNull]PortalOperationStatusChangedEventArgs args)
        {
            // A Success of false marks the run as failed: WaitWhile stops waiting, GetMessage
            // returns the text, and the progress dialog shows an error box.
            args.Success = false;
            OnStatusChanged(args);
        }

        /// <summary>
        ///     This is a convenience method for ending portal operations.
        /// </summary>
        /// <param name="args"></param>
        protected void EndOperation([NotNull]PortalOperationStatusChangedEventArgs args)
        {
            args.Success = true;
            OnStatusChanged(args);
        }

        /// <summary>
        ///     This is a wrapping method that gives a simple action automatic scheduling
        ///     for the next step after completion.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected Action SimpleStep([NotNull]Action action)
        {
            // The next step is queued only after action returns; if action throws, the chain stops
            // and no terminal status is raised here.
            return () =>
            {
                action();
                InvokeNextStepAsync();
            };
        }

        /// <summary>
        /// Serves as a placeholder in a BeginAsync sequence: it only advances to the following
        /// step.
        /// </summary>
        protected Action NoOpStep()
        {
            return SimpleStep(() =>
            {
                // Intentionally left blank...
            });
        }

        /// <summary>
        /// Commits the set through a cloned data service; on errors the run aborts with the failed
        /// result set attached, otherwise the chain moves on, so this can serve as the whole body
        /// of a step.
        /// </summary>
        protected void UpdateStep([NotNull]DataSet updateSet)
        {
            var result = DataService.Update(updateSet);
            if (result.HasErrors)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_CommitFileTransferError,
                    ResultSet = result
                });
            }
            else
            {
                InvokeNextStepAsync();
            }
        }

        [NotNull]
        public static string UriBase
        {
            get
            {
                // Resolved once and cached in the static field; when the configured domain is
                // empty the exception is thrown and nothing is cached, so the next read tries
                // again.
                if (_uriBase == null)
                {
                    _uriBase = AppConfigFile.NetLinkSolutionDomain;
                    if (string.IsNullOrEmpty(_uriBase))
                    {
                        throw new InvalidOperationException("NetLinkSolutionDomain cannot be null or empty.");
                    }

                    // Guarantees a trailing slash so relative paths can be appended directly:
                    // "abc" becomes "abc/" and "abc/" is kept as is.
                    if (_uriBase[_uriBase.Length - 1] != '/')
                    {
                        _uriBase += "/";
                    }
                }

                return _uriBase;
            }
        }

        private static string _uriBase;

        /// <summary>
        ///     Implementors must not set the value on this property.
        /// </summary>
        private IEnumerator<Action> _stepEnumerator;

        /// <summary>
        ///     Indicates that the user has canceled the current portal operation.
        /// </summary>
        protected bool UserCanceled { get; private set; }

        protected PortalOperationBase()
        {
            WebClient = new PortalWebClient();
        }

        /// <summary>
        ///     Performs an asynchronous portal operation by serially issuing
        ///     action delegates via the provided sequence.
        /// </summary>
        /// <param name="sequence"></param>
        protected virtual void BeginAsync(params Action[] sequence)
        {
            // A sequence needs at least one step, because with zero the division throws
            // DivideByZeroException; with three steps the weight is 1/3, so each finished step
            // adds about 33 percent.
            _progressTotalSteps = sequence.Count();
            _progressStepWeight = Decimal.One / _progressTotalSteps;
            _progressCurrentStepIndex = 0;

            UserCanceled = false;
            // The busy check looks only at the web client, so it detects a run only while one of
            // its requests is pending.
            if (WebClient.IsBusy)
            {
                throw new InvalidOperationException("This instance is already processing a portal operation.");
            }
            // Reset rewinds the enumerator and the first InvokeNextStepAsync advances it, so step
            // one runs on a pool thread, not on the caller's thread.
            _stepEnumerator = sequence.AsEnumerable().GetEnumerator();
            Reset();
            InvokeNextStepAsync();
        }

        /// <summary>
        ///     Aborts any portal operation that is performed asynchronously via <see cref="BeginAsync" />.
        /// </summary>
        public void CancelAsync()
        {
            // Cancellation is cooperative: the flag is checked before the next step starts, and
            // any pending asynchronous request on the web client is cancelled.
            UserCanceled = true;
            WebClient.CancelAsync();
        }

        /// <summary>
        ///     Resets this instance with the status of a non-user-cancellation (i.e. <see cref="UserCanceled" /> is false). It is
        ///     also <b>highly</b> advised that this method is called at the end of any invocation handler assigned to the
        ///     <see cref="StatusChanged" /> event that deals with flow-control (such as <see cref="BeginAsync" />).
        /// </summary>
        public void Reset()
        {
            UserCanceled = false;
            // Rewinds to before the first step so the next MoveNext yields step one again;
            // BeginAsync must have created the enumerator first.
            _stepEnumerator.Reset();
            _progressCurrentStepIndex = 0;
        }

        /// <summary>
        ///     Invokes the next step in the provided chain of steps as per <see cref="BeginAsync" />.
        /// </summary>
        protected void InvokeNextStepAsync()
        {
            // Every step runs on a thread-pool thread, so a step that touches UI controls must
            // marshal through UserInterfaceThread or a control's Invoke.
            ThreadPool.QueueUserWorkItem(ignoredValue =>
            {
                // A cancel requested during the previous step takes effect here, before MoveNext,
                // and ends the run as a failure with the user-canceled message.
                if (UserCanceled)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PortalOperationBase_UserCanceled
                    });
                    return;
                }

                // The final step must end the run with EndOperation or AbortOperation rather than
                // chain again; a further call finds no step and throws here on the pool thread.
                var hasMoreSteps = _stepEnumerator.MoveNext();
                if (!hasMoreSteps)
                {
                    throw new InvalidOperationException("No more steps to execute.");
                }

                // Incremented before the step runs, so progress raised by step n is scaled from n
                // - 1 completed steps.
                _progressCurrentStepIndex++;
                if (_stepEnumerator.Current == null)
                {
                    throw new InvalidOperationException("Current step is not specified.");
                }

                _stepEnumerator.Current();
            });
        }

        /// <summary>
        ///     Provides a convenient method that blocks execution of the current thread until
        ///     a blocking status change event is received (i.e. PortalOperationStatusChangedEventArgs.Success is not nul).
        /// </summary>
        /// <param name="asynchronousAction"></param>
        /// <returns></returns>
        [NotNull]
        protected PortalOperationStatusChangedEventArgs WaitWhile([NotNull]Action asynchronousAction)
        {
            PortalOperationStatusChangedEventArgs resultArgs = null;

            using (var manualResetEvent = new ManualResetEvent(false))
            {
                EventHandler<PortalOperationStatusChangedEventArgs> eventHandler = (sender, e) =>
                {
                    // Progress events carry a null Success and are ignored; the first event with
                    // Success set is kept and releases the wait.
                    if (e.Success != null)
                    {
                        resultArgs = e;
                        manualResetEvent.Set();
                    }
                };

                // Subscribing before the action starts means a run that finishes immediately still
                // signals the event.
                StatusChanged += eventHandler;
                asynchronousAction();
                // Waits with no timeout, so the action must eventually raise an event with Success
                // set.
                manualResetEvent.WaitOne(); // Wait-while.
                StatusChanged -= eventHandler;
            }

            return resultArgs;
        }

        /// <summary>
        ///     Performs a string replacement on a portal operation that did not result
        ///     in a success; this prevents multi-lined messages in the final error presentation
        ///     (i.e. a message box such as in DraleRen or LinkToClient).
        /// </summary>
        /// <param name="resultArgs"></param>
        /// <returns></returns>
        [NotNull]
        public static string GetMessage([NotNull]PortalOperationStatusChangedEventArgs resultArgs)
        {
            // A null Success also counts as an error here, as with an unfinished status; success
            // yields an empty string, so callers have nothing to show.
            if (resultArgs.Success == null || !resultArgs.Success.Value)
            {
                // Error scenario.
                return resultArgs.ToString().Replace(Environment.NewLine, " ");
            }

            return string.Empty;
        }

        [NotNull]
        protected static NameValueCollection CreateQueryStringCollection()
        {
            // ParseQueryString on an empty string yields an empty, writable collection whose
            // ToString produces a URL-encoded query string, which a plain NameValueCollection does
            // not.
            return HttpUtility.ParseQueryString(string.Empty);
        }

        /// <summary>
        ///     Returns a string representing the data.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [NotNull]
        internal static string BytesToString([NotNull]byte[] result)
        {
            // ISO-8859-1 maps each byte value from 0 to 255 to exactly one character, so any byte
            // array decodes without replacement characters and the string has the same length as
            // the array.
            return Encoding.GetEncoding("iso-8859-1").GetString(result);
        }

        internal static byte[] StreamToBytes([NotNull]Stream input)
        {
            // Copies in 16 KB chunks until Read returns 0; reading starts at the stream's current
            // position, and the input stream is left open.
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        [NotNull]
        internal static string StreamToString([NotNull] Stream input)
        {
            return BytesToString(StreamToBytes(input));
        }

        /// <summary>
        /// Yields a code only when the server answered with an HTTP response; a WebException
        /// without a response, or any other exception type, gives null.
        /// </summary>
        protected static HttpStatusCode? ExceptionToStatusCode(Exception ex)
        {
            if (ex is WebException webException)
            {
                if (webException.Response is HttpWebResponse response)
                {
                    return response.StatusCode;
                }
            }

            return null;
        }

        protected bool SetWebClientCredential(WebHeaderCollection webClientHeaders)
        {
            const string CIAM_SCHEME = "CIAM";

            try
            {
                var ciamAccessToken = string.Empty;
                // The token is fetched on the UI thread through a blocking Invoke; the lambda
                // writes the captured local, which is read right after.
                UserInterfaceThread.Invoke(new Action(() => { ciamAccessToken = Configure.GetCiamAccessToken(false); }), new object[0]);

                // An empty token is treated as the user backing out of sign-in: the run is aborted
                // with the canceled message, and false tells the caller to stop without sending
                // the request.
                if (string.IsNullOrEmpty(ciamAccessToken))
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PortalOperationBase_UserCanceled
                    });

                    return false;
                }

                webClientHeaders["Authorization"] = "Bearer " + ciamAccessToken;
                webClientHeaders["X-Firm-Id"] = FirmId.ToString();
                webClientHeaders["Product"] = Product;
                webClientHeaders["NetFirm-Authentication"] = CIAM_SCHEME;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the token lookup, becomes a failed status rather
                // than an exception, and the method again returns false.
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = ex.Message,
                    Exception = ex
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameter name hides the WebClient field, so the headers go to whichever client is
        /// passed; Accept asks for XML, and SetJWTHeaders adds the rest.
        /// </summary>
        protected void WebClientHeaderAndCredentialsManager(ref PortalWebClient WebClient, string firmID)
        {
            WebClient.Headers["Accept"] = "application/xml";
            SetJWTHeaders(WebClient, firmID);
        }

        private static void SetJWTHeaders(PortalWebClient WebClient, string firmID)
        {
            // Uses the static token read when the type was first used, not a per-user CIAM token,
            // and sets the authentication scheme to PTA instead of CIAM.
            WebClient.Headers["Authorization"] = string.Format("Bearer {0}", _jwt);
            WebClient.Headers["X-Firm-Id"] = firmID;
            WebClient.Headers["NetFirm-Authentication"] = "PTA";
            WebClient.Headers["Product"] = Product;
            // Formatted as the product name, a slash, then the application version.
            WebClient.Headers["User-Agent"] = $"{BrandManager.GetProductName(Formatter.CurrentUICulture)}/{Application.ProductVersion}";
        }

        /// <summary>
        /// Uses the same token lookup as SetWebClientCredential, but signals failure by aborting
        /// the run and returning an empty string; exceptions from Invoke are not caught here.
        /// </summary>
        protected string GetCIAMAccessToken()
        {
            var ciamAccessToken = string.Empty;

            UserInterfaceThread.Invoke(new Action(() => { ciamAccessToken = Configure.GetCiamAccessToken(false); }), new object[0]);

            if (string.IsNullOrEmpty(ciamAccessToken))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_UserCanceled
                });

                return "";
            }

            return ciamAccessToken;
        }

        /// <summary>
        ///     Provides notification when the status of the current portal interaction has changed.
        /// </summary>
        public event EventHandler<PortalOperationStatusChangedEventArgs> StatusChanged;

        /// <summary>
        ///     Notifies interested parties about a change in the status of the current portal interaction.
        /// </summary>
        /// <param name="args"> The arguments of status. </param>
        protected void OnStatusChanged([NotNull]PortalOperationStatusChangedEventArgs args)
        {
            // After disposal no status is logged or raised, so late events from running steps are
            // dropped.
            if (_disposed)
            {
                return;
            }

            // Progress and success are logged as verbose; only failures are logged as errors.
            if (args.Success == null || args.Success.Value)
            {
                Logger.Verbose(args.ToString());
            }
            else
            {
                Logger.Error(args.ToString());
            }

            var eventHandler = StatusChanged;
            if (eventHandler != null)
            {
                // Percentages are computed only when someone listens, and the args object is
                // changed in place before handlers see it.
                CalculateOverallPercentComplete(args);
                try
                {
                    // Handlers update dialogs that may already be closed; those two exception
                    // types are logged and swallowed, so the step that raised the status keeps
                    // running.
                    eventHandler(this, args);
                }
                catch (ObjectDisposedException ex)
                {
                    // User has closed the progress indicator dialog.
                    Logger.Info(ex);
                }
                catch (InvalidOperationException ex)
                {
                    // User has closed the parent dialog of progress indicator dialog.
                    Logger.Info(ex);
                }
            }
        }

        /// <summary>
        /// Any terminal status shows 100. Otherwise, with four steps (weight 0.25) during step 2,
        /// no step percentage gives (2 - 1) * 0.25 * 100 = 25, and a step percentage of 40 gives
        /// (0.25 + 0.40 * 0.25) * 100 = 35. Convert.ToInt32 rounds to nearest with ties to even,
        /// and the result is clamped to 0 through 100, which covers index 0 before any step starts.
        /// </summary>
        private void CalculateOverallPercentComplete(PortalOperationStatusChangedEventArgs args)
        {
            if (args.Success != null)
            {
                args.PercentComplete = 100;
            }
            else if (args.PercentComplete == null)
            {
                args.PercentComplete = Convert.ToInt32((_progressCurrentStepIndex - 1) * _progressStepWeight * 100);
            }
            else
            {
                args.PercentComplete = Convert.ToInt32((((_progressCurrentStepIndex - 1) * _progressStepWeight) +
                    (new decimal(args.PercentComplete.Value) / 100 * _progressStepWeight)) * 100);
            }

            if (args.PercentComplete > 100)
            {
                args.PercentComplete = 100;
            }
            else if (args.PercentComplete < 0)
            {
                args.PercentComplete = 0;
            }
        }

        /// <summary>
        ///     Utility method that creates a uniquely named temporary folder below the given folder name.
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="errorMessage"></param>
        protected string CreateTemporaryFolder(string folderName, string errorMessage)
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalOperationBase_CreatingTemporaryFolder });

            // The GUID segment gives each call its own folder, so operations using the same
            // folderName do not collide; CreateDirectory also creates the missing parent folders.
            var destinationFolderPath = Path.Combine(Path.Combine(TemporaryFolder.Instance.FolderPath, folderName), Guid.NewGuid().ToString());

            if (!Directory.Exists(destinationFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(destinationFolderPath);
                }
                catch (IOException x)
                {
                    // On failure the run is aborted and null is returned, so callers must test for
                    // null and stop without invoking the next step.
                    AbortOperation(new PortalOperationStatusChangedEventArgs { Message = errorMessage, Exception = x });
                    return null;
                }
                catch (UnauthorizedAccessException x)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs { Message = errorMessage, Exception = x });
                    return null;
                }
                catch (NotSupportedException x)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs { Message = errorMessage, Exception = x });
                    return null;
                }
            }

            OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PortalOperationBase_CreatedTemporaryFolder });

            return destinationFolderPath;
        }

        protected void DeleteFile([NotNull]string file)
        {
            // These failures are reported as progress events with a null Success, not as aborts,
            // so they do not end the run.
            try
            {
                File.Delete(file);
            }
            catch (IOException x)
            {
                // Best effort.
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_DeleteTemporaryFileError, Exception = x
                });
            }
            catch (UnauthorizedAccessException x)
            {
                // Best effort.
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_DeleteTemporaryFileError, Exception = x
                });
            }
            catch (NotSupportedException x)
            {
                // Best effort.
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_DeleteTemporaryFileError, Exception = x
                });
            }
        }

        protected void DeleteDirectory([NotNull]string directory)
        {
            try
            {
                // Deletes the folder and everything in it, reporting failures the same non-fatal
                // way as DeleteFile.
                Directory.Delete(directory, true);
            }
            catch (IOException x)
            {
                // Best effort.
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_DeleteTemporaryFolderError, Exception = x
                });
            }
            catch (UnauthorizedAccessException x)
            {
                // Best effort.
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PortalOperationBase_DeleteTemporaryFolderError, Exception = x
                });
            }
        }

        /// <summary>
        ///     Performs an operation synchronously with a <see cref="ProgressIndicatorDialog" /> displaying progress.
        /// </summary>
        /// <param name="dataService"> The data service. </param>
        /// <param name="owner"> </param>
        /// <param name="invoker"> The invoker. </param>
        public static void PerformOperationWithProgressDialog<TPortalOperation>([NotNull]IDataService dataService, Control owner, Action<TPortalOperation> invoker)
            where TPortalOperation : PortalOperationBase, new()
        {
            // The dialog and the operation are disposed when ShowDialog returns, and disposing the
            // operation cancels anything still pending.
            using (var progressDialog = new ProgressIndicatorDialog(null) { AllowCancel = true })
            using (var portalOperation = new TPortalOperation())
            {
                portalOperation.DataService = dataService;
                progressDialog.Canceled += (sender, args) => portalOperation.CancelAsync();

                // Declared first so the lambda can refer to itself when it re-posts to the owner's
                // thread.
                EventHandler<PortalOperationStatusChangedEventArgs> statusChangedHandler = null;

                // ReSharper disable once RedundantAssignment
                statusChangedHandler = (sender, args) =>
                {
                    if (owner.InvokeRequired)
                    {
                        // Status events arrive on pool threads; Invoke re-runs this handler on the
                        // owner's UI thread and blocks the step until it finishes.
                        owner.Invoke(statusChangedHandler, sender, args);
                        return;
                    }

                    // A null Success means progress: the handler updates the text and, when
                    // present, the computed percentage.
                    if (args.Success == null)
                    {
                        progressDialog.StatusMessage = args.Message;
                        if (args.PercentComplete != null)
                        {
                            progressDialog.PercentComplete = args.PercentComplete.Value;
                        }
                    }
                    else
                    {
                        // A terminal status closes the dialog, which lets ShowDialog return, then
                        // shows the message as an error box or an information box.
                        progressDialog.Close();
                        if (!args.Success.Value)
                        {
                            MessageBox.Show(owner.FindForm(), args.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(owner.FindForm(), args.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                };

                portalOperation.StatusChanged += statusChangedHandler;

                // invoker must start the operation asynchronously, for example through BeginAsync,
                // so control returns here to show the modal dialog, which stays up until a
                // terminal status closes it.
                invoker(portalOperation);

                progressDialog.ShowDialog();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only an explicit Dispose cancels and releases the web client; a call from the
            // finalizer leaves it alone and does not mark the instance disposed.
            if (disposing)
            {
                // Sets UserCanceled so no further step starts, then cancels the pending request.
                CancelAsync();
                WebClient.CancelAsync();
                WebClient.Dispose();
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~PortalOperationBase()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Web client used for portal calls; each request has Expect: 100-continue turned off and
    /// pre-authentication turned on.
    /// </summary>
    public class PortalWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var webRequest = base.GetWebRequest(address);
            // ServicePointManager keeps one service point per scheme, host and port, so turning
            // off 100-continue here also affects other requests to the same endpoint.
            var servicePoint = ServicePointManager.FindServicePoint(address);
            servicePoint.Expect100Continue = false;
            webRequest.PreAuthenticate = true;
            return webRequest;
        }
    }
}

/*
 * Launches Word on a document as a separate process, then attaches to the running instance and
 * relays its notifications as .NET events. Open looks up the executable through the registry and
 * shows a self-closing wait form to take focus. It then polls OpenFromROT until _wordApplication
 * is set or the time limit passes. The private handlers forward document-change, quit and
 * before-close notifications to virtual On methods that raise the public events. Dispose and the
 * finalizer both call Dispose(bool), and Dispose() also suppresses finalization.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

using Microsoft.Office.Interop.Word;
using Microsoft.Win32;

using Application=Microsoft.Office.Interop.Word.Application;
using Document=Microsoft.Office.Interop.Word.Document;
using Thread=System.Threading.Thread;


namespace TelveTro.Common.Office.Word {
    public partial class WordApplication : IDisposable {
        private bool _disposed;
        private ApplicationClass _wordApplication;
        
        public event EventHandler DocumentChange;
        public event EventHandler Quit;
        public event CancelEventHandler BeforeDocumentClose;

        public WordApplication() {
        }
        
        ~WordApplication() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Open(string docPath) {
            var process = new Process {
                StartInfo = {
                    FileName = GetExecutablePath(),
                    Arguments = StringFormatter.Format("\"{0}\"", docPath)
                }
            };
            // Word is started only if the registry lookup gave a path, that file exists and the
            // document exists; otherwise the focus step and polling still run.
            if (process.StartInfo.FileName.Length > 0 && File.Exists(GetExecutablePath()) && File.Exists(docPath)) {
                process.Start();
            }
            ToggleApplicationFocus();
            var start = DateTime.Now;
            // Polls with no delay; the test uses the Seconds component of the elapsed TimeSpan,
            // which must stay under 10.
            while (_wordApplication == null && (DateTime.Now - start).Seconds < 10) {
                OpenFromROT();
            }

            // True only when the polling set _wordApplication.
            return _wordApplication != null;
        }

        public static string GetExecutablePath() {
            try {
                var clsid = @"Word.Application\CLSID";
                var guid = Registry.ClassesRoot.OpenSubKey(clsid).GetValue(string.Empty).ToString();
                var lsaPath = StringFormatter.Format(@"SOFTWARE\Classes\CLSID\{0}\LocalServer32", guid);
                var executablePath = Registry.LocalMachine.OpenSubKey(lsaPath).GetValue(string.Empty).ToString();
                // Drops the final 12 characters of the registered server value. A missing key or a
                // value shorter than 12 characters throws, so the method returns an empty string,
                // which Open rejects by its length check.
                return executablePath.Substring(0,executablePath.Length-12);
            }
            catch {
                return string.Empty;
            }
        }

        private void _wordApplication_ApplicationEvents2_Event_DocumentChange() {
            OnDocumentChange();
        }

        protected virtual void OnDocumentChange() {
            if (DocumentChange !=null) {
                DocumentChange(this, EventArgs.Empty);
            }
        }

        private void _wordApplication_ApplicationEvents2_Event_Quit() {
            OnQuit();
        }
        protected virtual void OnQuit() {
            if (Quit !=null) {
                Quit(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A fresh CancelEventArgs starts with Cancel false; any subscriber may set it, and the
        /// result is copied back to Word's ref parameter.
        /// </summary>
        private void _wordApplication_DocumentBeforeClose(Document Doc, ref bool Cancel) {
            var arguments = new CancelEventArgs();
            OnDocumentBeforeClose(arguments);
            Cancel = arguments.Cancel;
        }
        protected virtual void OnDocumentBeforeClose(CancelEventArgs e) {
            if (BeforeDocumentClose !=null) {
                BeforeDocumentClose(this, e);
            }
        }

        private  void ToggleApplicationFocus() {
            //force the WPT window to get focus because other applications that are uses currently are maximized and
            //mask the existing WPT window.  Word sends this maximized document to the foreground so WPT needs 
            //to become visible in order to properly display the Word Document
            var launchingWaitForm = new LaunchingWaitForm {
                WaitTicks = 1000,
                TopLevel = true
            };
            launchingWaitForm.Show();
            launchingWaitForm.Activate();
            launchingWaitForm.Refresh();
            // Blocks this thread for three seconds, so the wait form's one-second timer can only
            // close it once messages are processed again.
            Thread.Sleep(3000);
        }
    }
}

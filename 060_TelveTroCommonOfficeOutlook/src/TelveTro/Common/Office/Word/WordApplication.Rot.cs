using System;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.Word;

using Thread=System.Threading.Thread;

namespace TelveTro.Common.Office.Word {
    public partial class WordApplication {
        /// <summary>
        /// Connects to the running Word through the running-object table. On failure (Word not yet
        /// registered there, or no COM on this machine) _wordApplication stays null and the caller's
        /// loop tries again after a short pause.
        /// </summary>
        private void OpenFromROT() {
            if (_disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
            try {
                _wordApplication = (ApplicationClass)Marshal.GetActiveObject("Word.Application");
            }
            catch (Exception exception) {
                _wordApplication = null;
                OfficeUtil.LogInfo("Word is not available in the running object table: " + exception.Message);
                Thread.Sleep(250);
            }
        }

        /// <summary>Releases the connection to Word (Word itself keeps running).</summary>
        protected virtual void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }
            var wordApplication = _wordApplication;
            _wordApplication = null;
            if (wordApplication != null && Marshal.IsComObject(wordApplication)) {
                OfficeUtil.ReleaseComObject(wordApplication);
            }
            _disposed = true;
        }
    }
}

namespace TelveTro.Common.Office.Excel {
    using System;
    using System.Runtime.InteropServices;

    public partial class ExcelApplication {
        /// <summary>
        /// Connects to the running Excel through the running-object table. On failure (Excel not yet
        /// registered there, or no COM on this machine) _excelApplication stays null and the caller's
        /// loop tries again.
        /// </summary>
        private void OpenFromROT() {
            if (_disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
            try {
                _excelApplication = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
            }
            catch (Exception exception) {
                _excelApplication = null;
                OfficeUtil.LogInfo("Excel is not available in the running object table: " + exception.Message);
            }
        }

        /// <summary>Releases the connection to Excel (Excel itself keeps running).</summary>
        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                var excelApplication = _excelApplication;
                _excelApplication = null;
                if (excelApplication != null && Marshal.IsComObject(excelApplication)) {
                    OfficeUtil.ReleaseComObject(excelApplication);
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}

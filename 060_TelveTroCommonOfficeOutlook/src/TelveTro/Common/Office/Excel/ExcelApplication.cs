/*
 * Starts Excel on a workbook, attaches to the running Excel application, and relays its
 * workbook-deactivate notification as a .NET event. Open locates the executable through
 * GetExecutablePath and launches it with the file. It then polls, calling ToggleApplicationFocus
 * and OpenFromROT, until _excelApplication is set or three seconds pass. That field is the shared
 * state that both the focus step and Open's result read.
 */
namespace TelveTro.Common.Office.Excel {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;

    using Microsoft.Office.Interop.Excel;
    using Microsoft.Win32;

    using TelveTro.Common.Controls;
    using TelveTro.Common.Log;

    public partial class ExcelApplication : Component {

        #region Constructors and Destructor 

        /// <overloads>
        /// Initializes a new instance of the <see cref="ExcelApplication"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelApplication"/> class.
        /// </summary>
        public ExcelApplication() { }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Returns true whenever _excelApplication is set at the end, even if no process was
        /// started here. The two-second sleep and the polling run in every case.
        /// </summary>
        public bool Open(string sheetPath) {
            //	Declare local variables.
            Process P = new Process();
            
            //	Just one workbook (hopefully).
            P.StartInfo.FileName  = GetExecutablePath();
            // The quotes keep a path that contains spaces as one argument.
            P.StartInfo.Arguments = StringFormatter.Format("\"{0}\"", sheetPath);
            if (P.StartInfo.FileName.Length > 0 &&
                File.Exists(GetExecutablePath()) &&
                File.Exists(sheetPath)) {
                P.Start();
            }

            //	Wait for excel.
            Thread.Sleep(2000);

            //	Get the application.
            DateTime Start = DateTime.Now;
            // .Seconds is the seconds component of the elapsed time; below one minute it counts
            // whole seconds, so polling stops once three full seconds have passed.
            while (_excelApplication == null && (DateTime.Now - Start).Seconds < 3) {
                this.ToggleApplicationFocus();
                OpenFromROT();
            }
            
            //	Make sure that the application has the focus.
            try {
                // A COMException here is only logged and does not change the return value.
                if (_excelApplication != null && (_excelApplication.ActiveWorkbook != null)) {
                    _excelApplication.ActiveWorkbook.Activate();
                }
            }
            catch (COMException e) {
                Logger.Warning(e);
            }

            return (_excelApplication != null);            
        }

        #endregion

        #region Public Methods ( Static )

        public static string GetExecutablePath() {
            //	Catch exceptions.
            try {
                
                //	Declare local variables.
                string ExcelClsidKey = @"Excel.Application\CLSID";
                string ExcelCLSID    = Registry.ClassesRoot.OpenSubKey(ExcelClsidKey).GetValue(string.Empty).ToString();
                
                //	Declare local variables.
                string ExcelPathKey = StringFormatter.Format(@"SOFTWARE\Classes\CLSID\{0}\LocalServer32", ExcelCLSID);
                string ExcelPath    = Registry.LocalMachine.OpenSubKey(ExcelPathKey).GetValue(string.Empty).ToString();
                // Drops the last 12 characters of the registry value; for example, a 40-character
                // value yields its first 28 characters.
                return(ExcelPath.Substring(0, ExcelPath.Length - 12));
            }
            catch {
                // A missing key, a null value, or a value shorter than 12 characters all end here
                // with an empty string, which Open treats as having no executable.
                return(string.Empty);
            }
        }

        private void _excelApplication_WorkbookDeactivate(Workbook Wb) {
            this.OnWorkbookDeactivate();
        }

        /// <summary>
        /// Raises WorkbookDeativate with this object as the sender; nothing happens when there are
        /// no subscribers.
        /// </summary>
        protected virtual void OnWorkbookDeactivate() {
            if (WorkbookDeativate != null) WorkbookDeativate(this, EventArgs.Empty);
        }

        #endregion


        /// <summary>
        /// Yields the thread, then shows and activates a new top-level LaunchingWaitForm; Open
        /// calls this on each polling pass.
        /// </summary>
        private void ToggleApplicationFocus() {
            Thread.Sleep(0);
            LaunchingWaitForm WF = new LaunchingWaitForm();
            WF.WaitTicks = 1000;
            WF.TopLevel = true;
            WF.Show();
            WF.Activate();
        }

        #region Public Events

        public event EventHandler WorkbookDeativate;
        #endregion // Public Events

        #region Instance Variables 

        private Microsoft.Office.Interop.Excel.Application _excelApplication;
        private bool _disposed;
        #endregion
    }
}

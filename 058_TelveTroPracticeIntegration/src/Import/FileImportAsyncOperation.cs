/*
 * Imports one file of one integration data type on the AsyncOperation worker, with FileName and
 * IntegrationDataType set by the caller before Start. DoWork refuses a null or empty name or type
 * by throwing InvalidOperationException. Otherwise it creates an IntegrationService, imports the
 * file, logs any service errors as info and relays its Imported events through this object's
 * Imported event. IsRunning combines the base IsDone flag with a never-started flag that the
 * hiding Start clears.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.Import
{
    internal class FileImportAsyncOperation : AsyncOperation
    {
        #region Declarations

        private string _fileName;
        private string _integrationDatatype;
        /// <summary>
        /// Keeps IsRunning false before the first Start, whatever IsDone reports at that point.
        /// </summary>
        private bool _hasNeverStarted = true;

        #endregion
        #region Constructors and Destructor

        public FileImportAsyncOperation(ISynchronizeInvoke target)
            : base(target)
        {
        }   // FileImportAsyncOperation()
        #endregion

        public event ImportedEventHandler Imported;

        public string FileName
        {
            [DebuggerStepThrough]
            get { return _fileName; }

            [DebuggerStepThrough]
            set { _fileName = value; }
        }   // FileName

        public string IntegrationDataType
        {
            [DebuggerStepThrough]
            get { return _integrationDatatype; }

            [DebuggerStepThrough]
            set { _integrationDatatype = value; }
        }   // IntegrationDataType

        /// <summary>
        /// True from Start until the run's DoWork has ended, so a request made meanwhile waits.
        /// </summary>
        public bool IsRunning
        {
            [DebuggerStepThrough]
            get
            {
                lock (this)
                {
                    return !IsDone && !_hasNeverStarted;
                }
            } // get
        }   // IsRunning

        /// <summary>
        /// Hides the base Start rather than overriding it, so the flag is cleared only when the
        /// call is made through this type. If base.Start throws, the flag keeps its earlier value.
        /// </summary>
        public new void Start()
        {
            base.Start();
            _hasNeverStarted = false;
        }   // Start()

        protected override void DoWork()
        {
            // Whitespace-only values pass these checks; only null and zero-length strings are
            // refused.
            if ((_fileName == null) || (_fileName.Length == 0))
            {
                throw new InvalidOperationException(
                    "Cannot run the operation without setting the FileName.");
            }   // if

            if ((_integrationDatatype == null) || (_integrationDatatype.Length == 0))
            {
                throw new InvalidOperationException(
                    "Cannot run the operation without setting the IntegrationDataType.");
            }   // if

            RunImport();
        }   // DoWork()

        private void RunImport()
        {
            // Without a current data service, or when the integration service is not allowed, the
            // run ends quietly with no error logged and no Imported event raised.
            if (ServiceManager.IsCurrentDataServiceNull())
            {
                return;
            }   // if

            if (!IntegrationService.Allowed)
            {
                return;
            }   // if

            try
            {
                using (var service = new IntegrationService(_integrationDatatype))
                {
                    service.Imported += IntegrationService_Imported;
                    // Errors reported by ImportFile are collected on the service and only logged
                    // afterwards; they do not fail the operation.
                    service.ImportFile(_fileName);

                    if (service.HasErrors)
                    {
                        WriteErrors(service);
                    }   // if
                }   // using
            }
            catch (InvalidUserException ex)
            {
                // User and security exceptions are logged as warnings and the run ends normally;
                // any other exception leaves DoWork.
                Logger.Warning(ex);
            }
            catch (SecurityException ex)
            {
                Logger.Warning(ex);
            }
        }   // RunImport()

        private static void WriteErrors(IntegrationService service)
        {
            var errors = service.Errors;

            foreach (var error in errors)
            {
                Logger.Info(error);
            } // foreach
        }   // WriteErrors()

        private void OnImported(ImportedEventArgs e)
        {
            if (Imported != null)
            {
                Imported(this, e);
            }   // if
        }   // OnImported()

        /// <summary>
        /// Relays service events so subscribers see this operation as the sender.
        /// </summary>
        private void IntegrationService_Imported(object sender, ImportedEventArgs e)
        {
            OnImported(e);
        }   // IntegrationService_Imported()
    }   // FileImportAsyncOperation
}

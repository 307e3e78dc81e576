/*
 * Runs a background import of every configured integration data type, one after another, on the
 * worker that the AsyncOperation base drives through DoWork. Each type gets its own
 * IntegrationService, which is disposed before the next type starts. Its Imported events are
 * relayed through this object's Imported event, and its errors are logged as info. A user or
 * security exception skips only the type that raised it.
 */
using System;
using System.ComponentModel;
using System.Security;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.Import
{
    internal class BatchImportAsyncOperation : AsyncOperation
    {
        private readonly string[] _types;
        /// <summary>
        /// Handed to every service as FileMinimumAge: hours 0, minutes 0, seconds 30 gives 30
        /// seconds.
        /// </summary>
        private readonly TimeSpan _fileMinimumAge = new TimeSpan(0, 0, 30);

        #region Constructors

        /// <summary>
        /// The types array is kept by reference, so later changes made by the caller to its
        /// elements are seen by the next run.
        /// </summary>
        public BatchImportAsyncOperation(ISynchronizeInvoke target, string[] types)
            : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            } // if

            if (types == null)
            {
                throw new ArgumentNullException("types");
            } // if

            _types = types;
        }

        #endregion

        public event ImportedEventHandler Imported;

        protected override void DoWork()
        {
            RunImport();
        }

        private void RunImport()
        {
            // With no current data service the run ends at once, and unlike the disabled case
            // below, nothing is purged.
            if (ServiceManager.IsCurrentDataServiceNull())
            {
                return;
            } // if

            // Purge the queue if the integration service is disabled.
            // NOTE:    The integration service can be disabled after files have been queued.
            //          It is important that they get cleared out.
            if (!IntegrationService.Enabled)
            {
                IntegrationService.Purge();
                return;
            } // if

            if (!IntegrationService.Allowed)
            {
                return;
            } // if

            foreach (var importType in _types)
            {
                using (var service = new IntegrationService(importType))
                {
                    service.Imported += IntegrationService_Imported;
                    service.FileMinimumAge = _fileMinimumAge;

                    try
                    {
                        // Cancellation is checked only between types, after the next service has
                        // been created; break leaves the loop, and the using block still disposes
                        // that service.
                        if (CancelRequested)
                        {
                            AcknowledgeCancel();
                            break;
                        } // if

                        service.ImportAll();

                        // Errors gathered by ImportAll are only logged and do not stop the
                        // remaining types.
                        if (service.HasErrors)
                        {
                            WriteErrors(service);
                        } // if
                    }
                    catch (InvalidUserException ex)
                    {
                        // A rejected user or a security failure is logged and the loop moves to
                        // the next type; any other exception leaves DoWork and ends the whole run.
                        Logger.Warning(ex);
                        continue;
                    }
                    catch (SecurityException ex)
                    {
                        Logger.Warning(ex);
                        continue;
                    }
                } // using
            } // foreach
        }

        private static void WriteErrors(IntegrationService service)
        {
            var errors = service.Errors;

            foreach (var error in errors)
            {
                Logger.Info(error);
            } // foreach
        }

        private void OnImported(ImportedEventArgs e)
        {
            if (Imported != null)
            {
                Imported(this, e);
            } // if
        }

        /// <summary>
        /// Relays each service's Imported event so subscribers see this operation as the sender.
        /// </summary>
        private void IntegrationService_Imported(object sender, ImportedEventArgs e)
        {
            OnImported(e);
        }
    }
}

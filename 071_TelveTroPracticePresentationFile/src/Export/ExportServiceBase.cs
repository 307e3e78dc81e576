/*
 * Runs a batch export of record keys to several destinations, with subclasses supplying the actual
 * output. A caller calls BeginExport with the destinations and an optional cancellation, calls
 * Export once per key, then calls EndExport, which always resets the state in its finally block.
 * Export sends each key straight to the file cabinet handler or records it for a later batched
 * pass, and EndExport runs that batched pass per destination. All of this shares one DataSet
 * cache, one destination list and one key set, so a single instance handles one export at a time.
 * Protected helpers load schema-shaped tables, find rows by key, create cabinet drawers through
 * late-bound calls, and write transformed integration data to files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Settings;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;
using Galsatix;

namespace TelveTro.Practice.Presentation.File.Export
{
    public abstract class ExportServiceBase : Component, IExportService
    {
        /// <summary>
        /// Tables are added lazily by GetDataCacheTable and emptied by ClearCache, so the cache
        /// lives only for one export run.
        /// </summary>
        private readonly DataSet _dataCache = new DataSet { Locale = CultureInfo.InvariantCulture };
        private readonly List<ExportDestination> _destinations = new List<ExportDestination>();
        /// <summary>
        /// Used as a set, because only the keys are read and every value is null, so exporting the
        /// same key twice records it once.
        /// </summary>
        private readonly Dictionary<int, object> _keysForIntegrationExport = new Dictionary<int, object>();
        private IDataService _dataService;
        /// <summary>
        /// Holds the boxed hash of the thread that fetched _dataService, and is only read when
        /// _dataService is not null.
        /// </summary>
        private object _dataServiceThreadId;
        private ICancellation _cancellation;
        private bool _disposed;
        private bool _exporting;

        #region Public Implementation

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag keeps the cache from being disposed twice when Dispose is called
            // repeatedly.
            if (disposing && !_disposed)
            {
                _dataCache.Dispose();
                _disposed = true;
            }
            base.Dispose(disposing);
        }


        public void CleanUp()
        {
            ClearCache();
        }

        public void BeginExport(List<ExportDestination> toDestinations, ICancellation cancellation)
        {
            // A second BeginExport before EndExport throws instead of mixing two destination lists
            // in the shared state.
            if (_exporting)
            {
                throw new InvalidOperationException(Strings.ExportServiceBase_ExportRunning);
            }

            _exporting = true;
            // Clears anything left from an earlier run, including keys and tables, before the new
            // destinations are added.
            ClearCache();

            _cancellation = cancellation;
            _destinations.AddRange(toDestinations);
        }

        public bool Export(int key)
        {
            if (!_exporting)
            {
                return false;
            }

            foreach (ExportDestination e in _destinations)
            {
                // Checked before each destination, so a cancellation partway through the loop
                // leaves the earlier destinations already handled for this key and returns false.
                if (CancellationPending)
                {
                    return false;
                }
                // Destinations already marked with an error are skipped but do not change the true
                // result.
                if (!e.HasError)
                {
                    ExportToDestination(key, e);
                }
            }
            return true;
        }

        public void EndExport()
        {
            try
            {
                if (!CancellationPending)
                {
                    foreach (ExportDestination e in _destinations)
                    {
                        // The time entry destination gets its own pass, and every other
                        // destination triggers ExportIntegrationData, once for each such
                        // destination.
                        if (string.CompareOrdinal(e.ApplicationId, Strings.DisconnectedTimeEntry) == 0)
                        {
                            ExportTimeEntryData(e);
                        }
                        else
                        {
                            ExportIntegrationData();
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an override throws, so the instance can start a new export
                // afterwards.
                ClearCache();
                _exporting = false;
                _cancellation = null;
            }
        }

        #endregion



        #region Private Implementation

        private void ExportToDestination(int key, ExportDestination destination)
        {
            // Only file cabinet keys are exported at once. Keys for the three batched destinations
            // are only recorded, and any other application id is ignored.
            if (destination.ApplicationId == BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture))
            {
                ExportToFileCabinet(key, destination);
            }
            else if(destination.ApplicationId == Strings.DisconnectedTimeEntry ||
                destination.ApplicationId == BrandManager.GetString("ToolBox_CS", Formatter.CurrentUICulture) ||
                destination.ApplicationId == Strings.Other)
            {
                _keysForIntegrationExport[key] = null;
            }
        }

        #endregion

        #region Protected Implementation

        protected IDataService DataService
        {
            get
            {
                // The thread's hash identifies the calling thread. A call from a different thread
                // fetches ServiceManager.CurrentDataService again instead of reusing the cached
                // one.
                int currentHash = Thread.CurrentThread.GetHashCode();
                if (_dataService == null || !_dataServiceThreadId.Equals(currentHash))
                {
                    _dataService = ServiceManager.CurrentDataService;
                    _dataServiceThreadId = currentHash;
                }

                return _dataService;
            }
        }

        protected bool CancellationPending => _cancellation != null && _cancellation.Pending;

        /// <summary>
        /// Returns a new list each time, so callers can iterate it while the key set changes.
        /// </summary>
        protected List<int> KeysForIntegrationExport => new List<int>(_keysForIntegrationExport.Keys);

        protected virtual void ExportIntegrationData()
        {
        }

        protected virtual bool ExportToFileCabinet(int key, ExportDestination destination)
        {
            return false;
        }

        protected virtual bool ExportTimeEntryData(ExportDestination destination)
        {
            return false;
        }

        /// <summary>
        /// The base version empties keys, destinations and cached tables. It runs from BeginExport,
        /// from EndExport's finally block and from CleanUp.
        /// </summary>
        protected virtual void ClearCache()
        {
            _keysForIntegrationExport.Clear();
            _destinations.Clear();

            _dataCache.Clear();
        }

        #region Data Related

        protected DataTable GetDataCacheTable(string tableName)
        {
            // A cache hit returns the existing table, together with any rows FindRowByKey merged
            // into it earlier.
            DataTable t = _dataCache.Tables[tableName];
            if (t == null)
            {
                IEntity te;
                // verify table structure is available from schema
                if (!DataService.TryGetEntity(tableName, out te))
                {
                    // A table name the schema does not know returns null, and FindRowByKey turns
                    // that null into an exception.
                    return null;
                }
                t = te.GetEmpty().Tables[tableName];

                // copy structure to dataset
                DataColumn[] keyColumns = t.PrimaryKey; // retain the key settings

                // Clearing the constraints also removes the primary key constraint, which is why
                // the key columns are saved above and put back afterwards.
                t.Constraints.Clear(); // remove any constraints as those are not wanted here

                // relax all columns to allow null values
                foreach (DataColumn c in t.Columns)
                {
                    c.AllowDBNull = true;
                }

                // restore keys
                t.PrimaryKey = keyColumns;

                _dataCache.Merge(t);
                // Merge copies the table into the cache, so the cached table is read back instead
                // of returning the schema copy.
                t = _dataCache.Tables[tableName];
            }

            return t;
        }

        protected DataRow FindRowByKey(string tableName, string keyName, int key)
        {
            DataTable dt = GetDataCacheTable(tableName);

            if (dt == null)
            {
                throw new ApplicationException(Strings.ExportServiceBase_TableNotFound);
            }

            // The cache is checked first. For example, a second lookup of key 42 in the same run
            // finds the row merged on the first lookup and skips the data service.
            DataRow dr = dt.Rows.Find(key);
            if (dr != null)
            {
                return dr;
            }

            dt = DataService.GetByKey(tableName, keyName, key).Tables[tableName];
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            dr = dt.Rows[0];
            // The cache receives a merged copy, while the row returned here belongs to the freshly
            // fetched table.
            _dataCache.Merge(new[] { dr });
            return dr;
        }

        protected DataTable GetByForeignKey(string foreignTable, string foreignKey, object key)
        {
            return DataService.Get(foreignTable,
                    null, // related tables
                    NameValuePair.Build(foreignKey, key)).Tables[foreignTable];
        }

        protected static bool ApplicationExportsViaIntegration(string applicationId)
        {
            // The time entry destination is not listed here, although ExportToDestination records
            // keys for it, so WriteIntegrationData writes no files for it.
            return applicationId == BrandManager.GetString("ToolBox_CS", Formatter.CurrentUICulture)
                || applicationId == Strings.Other;
        }

        #endregion

        #region File Cabinet

        private static void InvokeMethod(
                                [NotNull] ServerApplication fileCabinet,
                                [NotNull] string methodName,
                                [NotNull] string[] methodParameters)
        {
            Type t = null;

            Exception ex = null;
            try
            {
                t = fileCabinet.GetType();

                if (t != null)
                {
                    // The member is bound by name at run time on the COM object, and the string
                    // array is passed as the argument list.
                    t.InvokeMember(methodName,
                       System.Reflection.BindingFlags.InvokeMethod |
                       System.Reflection.BindingFlags.Public |
                       System.Reflection.BindingFlags.Instance, null, fileCabinet, methodParameters, Formatter.CurrentCulture);
                }
            }
            catch (MissingMethodException e)
            {
                ex = e;
            }
            catch (InvalidOperationException e)
            {
                ex = e;
            }
            catch (System.Reflection.AmbiguousMatchException e)
            {
                ex = e;
            }
            catch (System.Reflection.TargetException e)
            {
                ex = e;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                ex = e;
            }
            catch (System.Reflection.TargetParameterCountException e)
            {
                ex = e;
            }
            catch (COMException e)
            {
                ex = e;
            }

            // Only the caught exception types are logged at Info level and then dropped, so one
            // failed call does not stop the caller. Any other exception propagates.
            if (ex != null) // log and continue
            {
                Logger.Info(StringFormatter.Format(Strings.ExportServiceBase_FCInvocationException, methodName, ex.ToString()));
            }
        }

        private static void SetClientEmail(
                                        [NotNull] ServerApplication fileCabinet,
                                        [NotNull] string clientId,
                                        [NotNull] string email,
                                        [NotNull] string directory)
        {
            InvokeMethod(fileCabinet, "setClientEmail", new[] { clientId, email, directory });
        }

        private static void SetClientTin(
                                        [NotNull] ServerApplication fileCabinet,
                                        [NotNull] string clientId,
                                        [NotNull] string clientTin,
                                        [NotNull] string directory)
        {
            InvokeMethod(fileCabinet, "setClientTin", new[] { clientId, clientTin, directory });
        }

        protected static void CreateFileCabinetDrawer(string id, string name, [CanBeNull] string clientTin, [CanBeNull] string clientEmail, string directory, bool createApplicationFolder)
        {
            try
            {
                // Each drawer creates its own ServerApplicationClass instance.
                var fileCabinet = new ServerApplicationClass();
                // With createApplicationFolder set, the client is added with the product
                // identifier and the firm's year end date, and otherwise it is added by path
                // alone.
                if (createApplicationFolder)
                {
                    fileCabinet.addClientApp(id, name, FileCabinetData.ProductIdentifier, FirmSettings.Instance.YearEndDate, directory);
                }
                else
                {
                    fileCabinet.addClient_pth(id, name, directory);
                }

                // A null email or TIN skips that call, but an empty string is still sent. A
                // failure while setting the email is logged in InvokeMethod and does not stop the
                // TIN call.
                if (clientEmail != null)
                {
                    SetClientEmail(fileCabinet, id, clientEmail, directory);
                }

                if (clientTin != null)
                {
                    SetClientTin(fileCabinet, id, clientTin, directory);
                }
            }
            catch (COMException e)
            {
                Logger.Warning(e);
            }
            catch (FileNotFoundException e)
            {
                Logger.Warning(e);
            }
            catch (AccessViolationException e)
            {
                Logger.Warning(e);
            }
        }

        #endregion


        #region IntegrationData

        protected static void FillIntegrationHeader(DataSet data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            DataTable parentTable = data.Tables["IntegrationData"];
            if (parentTable == null)
            {
                throw new ArgumentException(Strings.ExportServiceBase_headerNullException, "data");
            }
            // The header table must hold at most one row. With one row the method returns, so
            // repeated calls add only one header.
            if (parentTable.Rows.Count > 1)
            {
                throw new InvalidOperationException(Strings.ExportServiceBase_OneRowException);
            }
            if (parentTable.Rows.Count == 1)
            {
                return; // nothing to do
            }

            DataRow r = parentTable.NewRow();

            r["ApplicationID"] = BrandManager.GetProductName(Formatter.CurrentUICulture);
            DateTime now = DateTime.Now;
            // When the debug file is present and the debug value is "1", the header date is fixed
            // to the same value on every run instead of the current time.
            if (ZenlelixEnvironment.DebugFilePresent && ZenlelixEnvironment.GetDebugValue("IntegrationExportFixedHeaderDate") == "1")
            {
                now = new DateTime(2000, 1, 1);
            }

            r["DateTime"] = now;
            r["UserID"] = Environment.UserName;

            parentTable.Rows.Add(r);
        }

        protected void WriteIntegrationData(DataSet data, string typeName)
        {
            // One transform serves all destinations, but each matching destination gets a new
            // transformed stream written to its own path.
            var transform = new IntegrationTransform(typeName);
            foreach (ExportDestination e in _destinations)
            {
                // Cancellation stops the writes for the remaining destinations, and files already
                // written stay on disk.
                if (CancellationPending)
                {
                    break;
                }
                if (ApplicationExportsViaIntegration(e.ApplicationId))
                {
                    using (Stream ws = transform.TransformDataSet(data))
                    {
                        WriteStreamToFile(ws, e.Path);
                    }
                }
            }
        }

        protected static void WriteStreamToFile(Stream stream, string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentException(Strings.ExportServiceBase_fileNullException, "file");
            }
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (!stream.CanRead)
            {
                throw new InvalidOperationException(Strings.ExportServiceBase_CannotReadStream);
            }

            try
            {
                // The stream must be seekable, because it is rewound so that content a transform
                // has just written is read from the start.
                stream.Position = 0;
                using (var r = new StreamReader(stream))
                {
                    // FileMode.Create overwrites any existing file, and FileShare.None locks it
                    // against other openers while it is written. The text is read in full and
                    // written out as UTF-8.
                    using (var w = new StreamWriter(new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None), Encoding.UTF8))
                    {
                        w.Write(r.ReadToEnd());
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access and I/O failures are wrapped in ApplicationException with the localized
                // write error message, and the original exception is kept as the inner one.
                throw new ApplicationException(Strings.ExportServiceBase_WriteErrorException, ex);
            }
            catch (IOException ex)
            {
                throw new ApplicationException(Strings.ExportServiceBase_WriteErrorException, ex);
            }
        }

        #endregion
        #endregion
    }
}

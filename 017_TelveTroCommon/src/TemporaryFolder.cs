// Stand-in for the missing TelveTro.Common.TemporaryFolder: written from this program's calls.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using TelveTro.Common.Log;

namespace TelveTro.Common
{
    /// <summary>
    /// This process's own folder for temporary files, made on first use and deleted with what is
    /// left in it when the instance is disposed (at program end).
    /// </summary>
    public sealed class TemporaryFolder : IDisposable
    {
        private static readonly object _syncObject = new object();
        private static TemporaryFolder _instance;
        private Action<EventHandler, bool> _addOrRemoveMonitoringHandler;
        private string _folderPath;

        private TemporaryFolder()
        {
        }

        public static TemporaryFolder Instance
        {
            get
            {
                lock (_syncObject)
                    return _instance ?? (_instance = new TemporaryFolder());
            }
        }

        public string FolderPath
        {
            get
            {
                lock (_syncObject)
                {
                    if (_folderPath == null)
                        _folderPath = Path.Combine(Path.GetTempPath(), "TelveTro." + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));
                    Directory.CreateDirectory(_folderPath);
                    return _folderPath;
                }
            }
        }

        /// <summary>
        /// With <paramref name="monitorFolderEventHandler"/> set, a handler that deletes files no
        /// longer in use is handed to <paramref name="addOrRemoveMonitoringHandlerAction"/> to subscribe
        /// (true) now and to unsubscribe (false) on dispose.
        /// </summary>
        public void Initialize(bool monitorFolderEventHandler, Action<EventHandler, bool> addOrRemoveMonitoringHandlerAction)
        {
            if (monitorFolderEventHandler && addOrRemoveMonitoringHandlerAction != null)
            {
                _addOrRemoveMonitoringHandler = addOrRemoveMonitoringHandlerAction;
                _addOrRemoveMonitoringHandler(DeleteUnusedFiles, true);
            }
        }

        private void DeleteUnusedFiles(object sender, EventArgs e)
        {
            if (_folderPath == null || !Directory.Exists(_folderPath))
                return;
            foreach (var file in Directory.GetFiles(_folderPath))
            {
                try { File.Delete(file); }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { }
            }
        }

        public void Dispose()
        {
            _addOrRemoveMonitoringHandler?.Invoke(DeleteUnusedFiles, false);
            _addOrRemoveMonitoringHandler = null;
            lock (_syncObject)
            {
                try
                {
                    if (_folderPath != null && Directory.Exists(_folderPath))
                        Directory.Delete(_folderPath, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Logger.Info(ex);
                }
                _folderPath = null;
                if (_instance == this)
                    _instance = null;
            }
        }
    }
}

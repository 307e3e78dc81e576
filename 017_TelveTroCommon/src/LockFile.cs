// Stand-in for the missing TelveTro.Common.LockFile: written from this program's calls.
using System;
using System.IO;

namespace TelveTro.Common
{
    /// <summary>
    /// Guards a file between processes by holding a companion "&lt;file&gt;.lock" open exclusively, so
    /// the file itself stays readable and replaceable by the lock holder. Dispose releases the lock.
    /// </summary>
    public sealed class LockFile : IDisposable
    {
        private FileStream _lockStream;

        public LockFile(string fileName)
        {
            FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
        }

        /// <summary>The guarded file.</summary>
        public string FileName { get; }

        /// <summary>The guarded file opened for reading by <see cref="TryOpenDataStream"/>, else null.</summary>
        public FileStream DataStream { get; private set; }

        /// <summary>True when this instance holds the lock (at once if it already did); false when another holder has it.</summary>
        public bool TryObtainLock()
        {
            if (_lockStream != null)
                return true;
            try
            {
                _lockStream = new FileStream(FileName + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 1, FileOptions.DeleteOnClose);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Opens the guarded file for reading; false when it is missing or cannot be opened.</summary>
        public bool TryOpenDataStream()
        {
            if (DataStream != null)
                return true;
            try
            {
                DataStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            DataStream?.Dispose();
            DataStream = null;
            _lockStream?.Dispose();
            _lockStream = null;
        }
    }
}

/*
 * Keeps a per-user string-to-string map in a JSON file under the roaming application data folder.
 * Reads go through a static cache that is reused while the file's write time, length and path are
 * unchanged. Every write clears that cache, opens the file exclusively, loads the current map,
 * applies a caller's transform and writes the result back in place. Opening retries while another
 * process holds the file, and permission failures become AuthDeniedException with a localized
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using CyvaVio.Authenticator.Desktop.Exceptions;
using CyvaVio.Authenticator.Desktop.Localizations;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// Access to user data in a file.
    /// </summary>
    internal class UserData
    {
        private static readonly Log log = new Log(typeof(UserData));

        /// <summary>
        /// A named system event, so every process that opens this name shares it; it starts
        /// signaled and auto-resets, so one WaitOne passes and later ones block until Set.
        /// </summary>
        internal static readonly EventWaitHandle userDataSynchronizer =
            new EventWaitHandle(true, EventResetMode.AutoReset, "3ffa57a2-d438-4f55-afa8-52067d4b3d3b");

        private readonly string userDataPath;

        /// <summary>
        /// Static, so the cache is shared by all instances in the process; Read sets both fields
        /// together and Save clears both together.
        /// </summary>
        private static IDictionary<string, string> cachedData = null;
        private static FileInfo cachedFileStats = null;

        public UserData()
        {
            try
            {
                var parent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyvaVio", "Authenticator.Desktop");
                Directory.CreateDirectory(parent);
                userDataPath = Path.Combine(parent, "Auth.json");
            }
            catch (UnauthorizedAccessException)
            {
                throw new AuthDeniedException(Localization.ErrorText_PermissionsWarning
                    .Replace("{{ApplicationName}}", Configure.applicationName)
                    .Replace("{{UserDataPath}}", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyvaVio", "Authenticator.Desktop")));
            }
        }

        /// <summary>
        /// Blocks until the named event is signaled and resets it; pair each call with
        /// UnlockUserDataFile, which signals it again for the next waiter.
        /// </summary>
        internal static void LockUserDataFile() => userDataSynchronizer.WaitOne();
        internal static void UnlockUserDataFile() => userDataSynchronizer.Set();

        public string Get(string key)
        {
            key = key.ToLower(); // simplifies interaction with JIT, since it's case-insensitive anyway

            // A missing key yields string.Empty, so an absent key and a stored empty value look
            // the same to callers.
            IDictionary<string, string> all = CachedRead();
            if (all == null || !all.TryGetValue(key, out string found))
                found = string.Empty;

            return found;
        }

        public IDictionary<string, string> All() => CachedRead();

        public void Set(string key, string value)
        {
            key = key.ToLower(); // simplifies interaction with JIT, since it's case-insensitive anyway
            Save(data =>
            {
                data[key] = value;
                return data;
            });
        }

        public bool Remove(string key)
        {
            key = key.ToLower(); // simplifies interaction with JIT, since it's case-insensitive anyway
            bool ret = false;
            Save(data =>
            {
                ret = data.ContainsKey(key);
                data.Remove(key);
                // Returning null when the key was absent tells Save to skip writing, which leaves
                // the file untouched; ret is captured by the lambda and read after Save returns.
                return ret ? data : null;
            });
            return ret;
        }

        private IDictionary<string, string> CachedRead()
        {
            // The cache is used only while the file on disk still matches the stats captured at
            // the last read; a changed write time or length, a missing file or any error reading
            // the stats falls through to a full read.
            if (cachedData != null && cachedFileStats != null)
            {
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(Path.GetDirectoryName(userDataPath));
                    FileInfo file = directoryInfo.GetFiles(Path.GetFileName(userDataPath)).FirstOrDefault();
                    if (file != null &&
                        cachedFileStats.LastWriteTime == file.LastWriteTime &&
                        cachedFileStats.Length == file.Length &&
                        cachedFileStats.FullName == file.FullName)
                    {
                        return cachedData;
                    }
                }
                catch
                {
                    //error reading file status. Proceed with reading file data
                }
            }
            return Read();
        }

        private IDictionary<string, string> Read()
        {
            FileStream fs = null;
            try
            {
                // Opens with OpenOrCreate and shared read access, so a missing file is created
                // empty and loads as an empty map.
                fs = Open(FileAccess.Read);
                using (var sr = new StreamReader(fs))
                {
                    // Cleared once the reader owns the stream, so finally disposes fs only if the
                    // StreamReader constructor failed.
                    fs = null; // loaded into sr
                    cachedData = Load(sr);
                    cachedFileStats = new FileInfo(userDataPath);
                    cachedFileStats.Refresh();
                    return cachedData;
                }
            }
            finally
            {
                fs?.Dispose();
                fs = null;
            }
        }

        private FileStream Open(FileAccess fileAccess)
        {
            FileStream fs = null;

            // Loops until the open succeeds: a sharing violation waits 100 ms and retries without
            // limit, any other IOException is rethrown, and access denial becomes
            // AuthDeniedException.
            while (true)
            {
                try
                {
                    fs = File.Open(userDataPath, GetFileMode(fileAccess), fileAccess, GetFileShare(fileAccess));
                    if (fs != null)
                        break;
                }
                catch (IOException e)
                {
                    int hr = 0;
                    try
                    {
                        hr = Marshal.GetHRForException(e);
                    }
                    catch { /* ignored */ }
                    if (hr != -2147024864) // ERROR_SHARING_VIOLATION
                        throw;
                    Thread.Sleep(100);
                }
                catch (UnauthorizedAccessException)
                {
                    throw new AuthDeniedException(Localization.ErrorText_PermissionsWarning
                        .Replace("{{ApplicationName}}", Configure.applicationName)
                        .Replace("{{UserDataPath}}", userDataPath));
                }
            }
            return fs;
        }

        /// <summary>
        /// Both supported modes create the file when absent; any other FileAccess, such as Write,
        /// throws.
        /// </summary>
        private FileMode GetFileMode(FileAccess fileAccess)
        {
            if (fileAccess == FileAccess.ReadWrite)
                return FileMode.OpenOrCreate;
            if (fileAccess == FileAccess.Read)
                return FileMode.OpenOrCreate;
            throw new InvalidOperationException("Unexpected fileAccess to determine FileMode");
        }

        /// <summary>
        /// Writers hold the file exclusively, so another process opening it meanwhile gets a
        /// sharing violation and retries in Open, while readers still let each other in.
        /// </summary>
        private FileShare GetFileShare(FileAccess fileAccess)
        {
            if (fileAccess == FileAccess.ReadWrite)
                return FileShare.None; // exclusive access
            if (fileAccess == FileAccess.Read)
                return FileShare.Read; // allow reads from other processes
            throw new InvalidOperationException("Unexpected fileAccess to determine FileShare");
        }

        private Dictionary<string, string> Load(StreamReader sr)
        {
            Dictionary<string, string> ret = null;
            try
            {
                string raw = LoadRaw(sr);

                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();

                    // A null result and any exception both end as an empty dictionary below, so an
                    // unreadable file behaves as if it had no entries and the next Save replaces
                    // its content.
                    ret = serializer.Deserialize<Dictionary<string, string>>(raw);
                }
            }
            catch (Exception e)
            {
                log.LogError("Exception " + e.Message + " reading JSON. Resetting to empty.");
                ret = null;
            }
            if (ret == null)
                ret = new Dictionary<string, string>();
            return ret;
        }

        private string LoadRaw(StreamReader sr) => sr.ReadToEnd();

        private void Save(Func<IDictionary<string, string>, IDictionary<string, string>> transformer)
        {
            // Cleared first, so even if the write fails the next read reloads from disk instead of
            // returning stale data.
            cachedData = null;
            cachedFileStats = null;
            FileStream fs = null;
            try
            {
                fs = Open(FileAccess.ReadWrite);
                // Reader and writer share the one stream: the map is loaded through sr, then the
                // stream is rewound and written through sw, whose disposal flushes the JSON.
                using (StreamReader sr = new StreamReader(fs))
                using (var sw = new StreamWriter(fs))
                {
                    fs = null; // loaded into sr and sw
                    IDictionary<string, string> data = transformer(Load(sr));
                    if (data != null)
                    {
                        sr.BaseStream.Seek(0, SeekOrigin.Begin);
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        string json = serializer.Serialize(data);
                        SaveRaw(json, sw);
                    }
                }
            }
            finally
            {
                fs?.Dispose();
                fs = null;
            }
        }

        private void SaveRaw(string rawData, StreamWriter sw)
        {
            sw.Write(rawData);
            // Cuts the file at the stream's position, so a new JSON shorter than the old content
            // leaves none of the old bytes behind it.
            sw.BaseStream.SetLength(sw.BaseStream.Position);
        }
    }
}

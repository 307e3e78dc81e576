/*
 * Immutable record of one catalog chosen for update, holding its name, its stored schema version
 * and its last user activity time.
 */
using System;

namespace PCS
{
    internal class DatabaseInfo
    {
        public readonly string Catalog;

        public readonly DateTime LastAccess;

        public readonly Version Version;

        public DatabaseInfo(string catalog, Version version, DateTime lastAccess)
        {
            Catalog = catalog;
            Version = version;
            LastAccess = lastAccess;
        }
    }
}

/*
 * Holds a pair of versions and a pair of script strings, fixed by the constructor, plus a writable
 * InPlace flag that starts false because the constructor never sets it.
 */
using System;

namespace TelveTro.PracticeSchema.Online
{
    internal class SupportObject
    {
        public readonly Version BeginVersion;
        public readonly Version EndVersion;
        public readonly string BeginScript;
        public readonly string EndScript;
        public bool InPlace;

        public SupportObject(Version beginVersion, Version endVersion, string beginScript, string endScript)
        {
            BeginVersion = beginVersion;
            EndVersion = endVersion;
            BeginScript = beginScript;
            EndScript = endScript;
        }
    }
}

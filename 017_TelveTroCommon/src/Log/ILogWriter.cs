/*
 * Contract for log sinks: plain or line-ending writes, optionally categorized, tagged with user
 * and database.
 */
using System.Collections;

namespace TelveTro.Common.Log
{
    public interface ILogWriter
    {
        string User { get; set; }

        string Database { get; set; }

        Hashtable ExtendedProperties { get; }

        void Write(string message);

        void Write(string message, string category);

        void WriteLine(string message);

        void WriteLine(string message, string category);
    }
}

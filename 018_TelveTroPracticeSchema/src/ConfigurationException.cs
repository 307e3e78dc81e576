/*
 * Exception for configuration failures that can carry the offending entry name, its value and the
 * data source file name, all kept in the exception's Data dictionary rather than in fields.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  [Serializable]
  public class ConfigurationException : Exception {
    public ConfigurationException() { }
    public ConfigurationException(string message, Exception innerException) : base(message, innerException) { }
    public ConfigurationException(string message) : base(message) { }

    protected ConfigurationException([NotNull] SerializationInfo info, StreamingContext context) : base(info, context) { }

    /// <summary>
    /// Each of the three properties reads and writes Data under a key equal to its own name; the
    /// getter returns null when that key is absent or holds a non-string value.
    /// </summary>
    public string ConfigurationEntry {
      get
      {
        return Data["ConfigurationEntry"] as string;
      }

      set { Data["ConfigurationEntry"] = value; }
    }

    public string ConfigurationEntryValue {
      get
      {
        return Data["ConfigurationEntryValue"] as string;
      }

      set { Data["ConfigurationEntryValue"] = value; }
    }

    public string DataSourceFileName {
      get
      {
        return Data["DataSourceFileName"] as string;
      }

      set { Data["DataSourceFileName"] = value; }
    }
  }
}

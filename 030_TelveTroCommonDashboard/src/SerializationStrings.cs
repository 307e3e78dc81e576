/*
 * Constant key names used by the dashboard's serialization code.
 */
using System;

namespace TelveTro.Common.Dashboard {
  public class SerializationStrings {
    public const string DataSetThis = "DataSetThis";
    public const string DataSetParent = "DataSetParent";
    public const string Type = "Type";
  }
}

/*
 * Exception type with the standard four constructors, including the protected serialization
 * constructor that [Serializable] types use to rebuild an instance from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.PracticeSchema.TableModules
{
  [Serializable]
  public class DatabaseFileIntegrityException : Exception
  {
    public DatabaseFileIntegrityException()
    {
    }

    public DatabaseFileIntegrityException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected DatabaseFileIntegrityException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    public DatabaseFileIntegrityException(string message)
      : base(message)
    {
    }
  }
}

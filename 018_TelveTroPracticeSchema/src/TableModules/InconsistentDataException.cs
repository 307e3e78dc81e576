using System;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Thrown when loaded data contradicts the schema or itself (a row, column or mapping the code
    /// relies on is missing).
    /// </summary>
    [Serializable]
    public class InconsistentDataException : Exception
    {
        public InconsistentDataException(string message) : base(message)
        {
        }
    }
}

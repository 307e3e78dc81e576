using TelveTro.Common.Log;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Writes the comment as an extended property and removes it right after the call, so it is
	/// attached only to this one warning.
	/// </summary>
	public static class LoggerEx
    {
        /// <summary>
        /// Logs the comment using the Warning log method, sending an exception object.
        /// </summary>
        public static void Warning(string comment, System.Exception ex)
        {
            Logger.SetExtendedProperty("Comment", comment);
            Logger.Warning(ex);
            Logger.RemoveExtendedProperty("Comment");
        }
    }
}

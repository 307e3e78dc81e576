/*
 * Reports the outcome of one export by id, with a success flag and a message, all set by the
 * constructor and writable later.
 */
namespace TelveTro.Practice.Presentation.File.Export
{
	public class ExportResult
	{
		private bool _success;
		private string _id = string.Empty;
		private string _message = string.Empty;
		public ExportResult(string id, bool success, string message)
		{
			// Values are stored as given, so a null id or message stays null despite the
			// empty-string field defaults.
			_id = id;
			_success = success;
			_message = message;
		}
		public string Id

		{
			get { return _id; }
			set { _id = value; }
		}

		public bool Success

		{
			get { return _success; }
			set { _success = value; }
		}
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}
	}

}

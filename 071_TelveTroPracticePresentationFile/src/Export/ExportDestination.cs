/*
 * Holds where an export goes: an application id, a path, a folder-creation flag and an error flag,
 * with getters that turn stored null strings into empty ones.
 */
namespace TelveTro.Practice.Presentation.File.Export
{
	public class ExportDestination
	{
		public string ApplicationId
		{
			get { return _applicationId ?? string.Empty; }
			set { _applicationId = value; }
		}
		public bool CreatApplicationFolder
		{
			get { return _createApplicationFolder; }
			set { _createApplicationFolder = value; }
		}
		public string Path
		{
			get { return _path ?? string.Empty; }
			set { _path = value; }
		}

		public bool HasError
		{
			get { return _hasError; }
			set { _hasError = value; }
		}

		#region Private Fields
		private string _applicationId = string.Empty;
		private bool _createApplicationFolder;
		private string _path = string.Empty;
		private bool _hasError;
		#endregion Private Fields
	}
}

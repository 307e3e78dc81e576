namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the type of data service administration exception.
	/// </summary>
	public enum DataServiceAdministrationExceptionKind
	{
		/// <summary>
		/// No specific details apply. Simply throw this exception with a message.
		/// </summary>
		Custom,

		/// <summary>
		/// Thrown when a matching database already exists.
		/// </summary>
		AlreadyExists,

		/// <summary>
		/// Thrown when the specified backup file is invalid.
		/// </summary>
		InvalidBackupFile,

		/// <summary>
		/// Thrown when the specified file(s) types are not supported.
		/// </summary>
		UnsupportedFileTypes,

		/// <summary>
		/// Thrown when attempting to restore and no database backup (.MDF) file exists.
		/// </summary>
		NoDataFile,

		/// <summary>
		/// Thrown when attempting to restore and no transaction log (.LDF) file exists.
		/// </summary>
		NoLogFile,

		/// <summary>
		/// Thrown when attempting to delete an administration database and the delete
		/// to disk operation fails. Originates from an <see cref="System.IO.IOException"/>.
		/// </summary>
		DeleteFailed,

		/// <summary>
		/// Thrown when attempting to create a brand from an existent user template, and the
		/// specified brand name already exists. Brand names must be distinct.
		/// </summary>
		/// <remarks>
		/// Usually thrown within method CopyUserTemplate.
		/// </remarks>
		InvalidBrand
	}
}

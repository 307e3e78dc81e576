namespace TelveTro.Common.Security
{
	/// <summary>
	/// Holds the view and change rights for a column.
	/// </summary>
	public class ColumnRights
	{
		/// <summary>
		/// A predefined instance of object with no rights.
		/// </summary>
		public static readonly ColumnRights None = new ColumnRights(false, false);

		/// <summary>
		/// A predefined instance of object with view rights, but not change rights.
		/// </summary>
		public static readonly ColumnRights ViewOnly = new ColumnRights(true, false);

		/// <summary>
		/// A predefined instance of object with view and change rights.
		/// </summary>
		public static readonly ColumnRights All = new ColumnRights(true, true);

		/// <summary>
		/// Both flags are fixed at construction, so the shared predefined instances cannot be
		/// altered.
		/// </summary>
		private readonly bool _canView;
		private readonly bool _canChange;

		/// <summary>
		/// Private, so values come only from the three predefined instances and the privilege-based
		/// constructor. The flags are independent: change rights can be granted without view
		/// rights.
		/// </summary>
		private ColumnRights(bool canView, bool canChange)
		{
			_canView = canView;
			_canChange = canChange;
		}

		/// <summary>
		/// Examines the Privileges collection for the proper settings and sets the appropriate View and Change flags.
		/// </summary>
		/// <param name="viewPrivilege">View Privilege.</param>
		/// <param name="changePrivilege">Change Privilege.</param>
		/// <param name="privileges">Privileges.</param>
		public ColumnRights(Privilege viewPrivilege, Privilege changePrivilege, PrivilegesBase privileges)
			: this(privileges.HasRole(viewPrivilege), privileges.HasRole(changePrivilege))
		{
		}

		/// <summary>
		/// Gets true if the user has rights to view (read) the field.
		/// </summary>
		public bool CanView
		{
			get { return _canView; }
		}

		/// <summary>
		/// Gets true if the user has rights to change (write) the field.
		/// </summary>
		public bool CanChange
		{
			get { return _canChange; }
		}
	}
}

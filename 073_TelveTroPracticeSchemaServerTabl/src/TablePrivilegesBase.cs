using System.Collections.Generic;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Provides base implementation for <see cref="ITablePrivileges"/>
	/// </summary>
	public abstract class TablePrivilegesBase : ITablePrivileges
	{
		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public string TableName { get; private set; }

		/// <summary>
		/// Gets the add privilege.
		/// </summary>
		/// <value>The add privilege.</value>
		public Privilege AddPrivilege { get; private set; }

		/// <summary>
		/// Gets the delete privilege.
		/// </summary>
		/// <value>The delete privilege.</value>
		public Privilege DeletePrivilege { get; private set; }

		/// <summary>
		/// Gets the column privileges.
		/// </summary>
		/// <value>The column privileges.</value>
		public Dictionary<string, ColumnPrivileges> ColumnPrivileges { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TablePrivilegesBase"/> class.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="addPrivilege">The add privilege.</param>
		/// <param name="deletePrivilege">The delete privilege.</param>
		/// <param name="columnPrivileges">The column privileges.</param>
		protected TablePrivilegesBase(string tableName,Privilege addPrivilege,Privilege deletePrivilege,Dictionary<string, ColumnPrivileges> columnPrivileges)
		{
			// Values are stored as given, with no null checks. The dictionary is held by
			// reference, so later changes made by the caller show through. TablePrivilegesFactory
			// keys on TableName case-insensitively, so two classes with the same name make it
			// throw.
			TableName = tableName;
			AddPrivilege = addPrivilege;
			DeletePrivilege = deletePrivilege;
			ColumnPrivileges = columnPrivileges;
		}
	}
}

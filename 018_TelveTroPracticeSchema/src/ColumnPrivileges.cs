using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  /// <summary>
  /// Item1 holds the view privilege and Item2 the change privilege; tuple equality compares both.
  /// </summary>
  public class ColumnPrivileges : Tuple<Privilege, Privilege>
  {
  	public ColumnPrivileges(Privilege viewPrivilege, Privilege changePrivilege) : base(viewPrivilege, changePrivilege) {}

  	/// <summary>
    /// Gets the privilege necessary to view this property in the Practice Window.
    /// </summary>
    /// <value>
    /// The privilege necessary to view this property in the Practice Window.
    /// </value>
    public Privilege ViewPrivilege {
      get { return Item1; }
    }

    /// <summary>
    /// Gets the privilege necessary to change this property in the Practice Window.
    /// </summary>
    /// <value>
    /// The privilege necessary to change this property in the Practice Window.
    /// </value>
    public Privilege ChangePrivilege {
      get { return Item2; }
    }
  }

  public static class ColumnPrivilegesExtensions {
    /// <summary>
    /// Determines whether this the specified privileges are sufficient to access the
    /// underlying column in change mode.
    /// </summary>
    /// <param name="columnPrivileges">The column privileges.</param>
    /// <param name="privileges">The privileges.</param>
    /// <returns>
    /// <see langword="true" />  if the specified privileges are sufficient to change the column; otherwise, <see langword="false" />.
    /// </returns>
    public static bool CanChange(this ColumnPrivileges columnPrivileges, PrivilegesBase privileges) {
      // A missing entry or missing privileges set denies access rather than throwing.
      if ((columnPrivileges == null) || (privileges == null)) return false;

      // Change does not imply view; each privilege is checked separately.
      return privileges.HasRole(columnPrivileges.ChangePrivilege);
    }

    /// <summary>
    /// Determines whether this instance can view the column specified by the privileges.
    /// </summary>
    /// <param name="columnPrivileges">The column privileges.</param>
    /// <param name="privileges">The privileges.</param>
    /// <returns>
    /// <see langword="true" />  if the specified <paramref name="privileges" /> are sufficient to view the column; otherwise, <see langword="false" />.
    /// </returns>
    public static bool CanView(this ColumnPrivileges columnPrivileges, PrivilegesBase privileges) {
      if ((columnPrivileges == null) || (privileges == null)) return false;

      return privileges.HasRole(columnPrivileges.ViewPrivilege);
    }

    /// <summary>
    /// Determines whether the specified privileges are sufficient to change the specified column.
    /// </summary>
    /// <param name="columnPrivileges">The column privileges.</param>
    /// <param name="columnName">Name of the column.</param>
    /// <param name="privileges">The privileges.</param>
    /// <returns>
    /// <see langword="true" />  if the specified privileges can change the column; otherwise, <see langword="false" />.
    /// </returns>
    public static bool CanChange(this Dictionary<string, ColumnPrivileges> columnPrivileges, string columnName, PrivilegesBase privileges) {
      // An unknown column name gives a null from Find, and CanChange then returns false.
      return Find(columnPrivileges, columnName).CanChange(privileges);
    }

    /// <summary>
    /// Determines whether this instance can view a specified column.
    /// </summary>
    /// <param name="columnPrivileges">The column privileges.</param>
    /// <param name="columnName">Name of the column.</param>
    /// <param name="privileges">The privileges.</param>
    /// <returns>
    /// <see langword="true" />  if the specified privileges are sufficient to view the column; otherwise, <see langword="false" />.
    /// </returns>
    public static bool CanView(this Dictionary<string, ColumnPrivileges> columnPrivileges, string columnName, PrivilegesBase privileges) {
      return Find(columnPrivileges, columnName).CanView(privileges);
    }

    /// <summary>
    /// Finds the specified column's privilege information.
    /// </summary>
    /// <param name="columnPrivileges">The privileges.</param>
    /// <param name="columnName">Name of the column.</param>
    /// <returns>The column's privilege information or <see langword="null" />  if not found.</returns>
    public static ColumnPrivileges Find(this Dictionary<string, ColumnPrivileges> columnPrivileges, string columnName) {
      ColumnPrivileges value;
      // A null column name makes TryGetValue throw. A null dictionary throws too, because this
      // extension is called on it.
      if (columnPrivileges.TryGetValue(columnName, out value)) {
        return value;
      }
      return null;
    }
  }
}

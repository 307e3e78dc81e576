/*
 * Wraps SQL Server stored procedures as typed command objects. The CommandBase constructor checks
 * the command, sets its timeout and then calls the abstract Reset. Each subclass overrides Reset
 * to set the procedure name and type, rebuild the parameter list, and keep each parameter in a
 * field. It then calls ResetSourceColumns to map each parameter to a column name. Callers fill in
 * values through write-only Sql* properties, and each of these goes through SetParameterValue.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Online
{

	#region Stored Procedure Command Classes - Begin

	#region *** Security ***

	/// <summary>
	/// Takes one Guid parameter for the session to renew.
	/// </summary>
	internal class SpSecRenewUserSession : CommandBase
	{
		/// <summary>The stored procedure name.</summary>
		private const string _CommandText = "dbo.sec_Renew_User_Session";
		/// <summary>Command parameter for user_session_guid</summary>
		private IDbDataParameter _UserSessionGuid;

		public SpSecRenewUserSession(IDbCommand command)
			:
			base(command)
		{
		}

		/// <summary>
		/// Runs from the CommandBase constructor before this class's constructor body, so it must
		/// not rely on state set there.
		/// </summary>
		protected override void Reset()
		{
			IDbCommand cmd = this.Command;
			IDataParameterCollection parms = cmd.Parameters;

			cmd.CommandText = _CommandText;
			cmd.CommandType = CommandType.StoredProcedure;
			// When the command runs through a data adapter, the first row the procedure returns is
			// written back into the updated row.
			cmd.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;

			// Clearing first means a repeated Reset leaves exactly one copy of each parameter.
			parms.Clear();

			_UserSessionGuid = cmd.CreateParameter();
			_UserSessionGuid.ParameterName = "@user_session_guid";
			_UserSessionGuid.DbType = DbType.Guid;
			parms.Add(_UserSessionGuid);

			this.ResetSourceColumns();
		}

		public SqlGuid UserSessionGuid
		{
			set
			{
				SetParameterValue(_UserSessionGuid, value);
			}
		}
	}

	/// <summary>
	/// Takes user name, salt, password hash, session Guid and must-change flag as typed parameters.
	/// </summary>
	internal class SpSecSetUserPassword : CommandBase
	{
		/// <summary>The stored procedure name.</summary>
		private const string _CommandText = "sec_Set_User_Password";
		/// <summary>Command parameter for user_name.</summary>
		private IDbDataParameter _UserName;
		/// <summary>Command parameter for salt.</summary>
		private IDbDataParameter _Salt;
		/// <summary>Command parameter for password_hash.</summary>
		private IDbDataParameter _PasswordHash;
		/// <summary>Command parameter for user_session_guid.</summary>
		private IDbDataParameter _SessionGuid;
		/// <summary>Command parameter for must_change_password.</summary>
		private IDbDataParameter _mustChangePassword;

		public SpSecSetUserPassword(IDbCommand command)
			:
			base(command)
		{
		}

		protected override void Reset()
		{
			IDbCommand cmd = this.Command;
			IDataParameterCollection parms = cmd.Parameters;

			cmd.CommandText = _CommandText;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;

			parms.Clear();

			_UserName = cmd.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			// AnsiString with a fixed Size matches the varchar width, so longer values fail or are
			// cut by the provider rather than widening the parameter.
			_UserName.Size = 30;	// System.String: varchar(30)
			parms.Add(_UserName);

			_Salt = cmd.CreateParameter();
			_Salt.ParameterName = "@salt";
			_Salt.DbType = DbType.AnsiString;
			_Salt.Size = 8;	// System.String: varchar(8)
			parms.Add(_Salt);

			_PasswordHash = cmd.CreateParameter();
			_PasswordHash.ParameterName = "@password_hash";
			_PasswordHash.DbType = DbType.AnsiString;
			_PasswordHash.Size = 30;	// System.String: varchar(30)
			parms.Add(_PasswordHash);

			_SessionGuid = cmd.CreateParameter();
			_SessionGuid.ParameterName = "@user_session_guid";
			_SessionGuid.DbType = DbType.Guid;
			parms.Add(_SessionGuid);

			_mustChangePassword = cmd.CreateParameter();
			_mustChangePassword.ParameterName = "@must_change_password";
			_mustChangePassword.DbType = DbType.Boolean;
			parms.Add(_mustChangePassword);

			// Must come after all parameters are added, because it only maps parameters already in
			// the collection.
			this.ResetSourceColumns();
		}

		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString Salt
		{
			set
			{
				SetParameterValue(_Salt, value);
			}
		}

		public SqlString PasswordHash
		{
			set
			{
				SetParameterValue(_PasswordHash, value);
			}
		}

		public SqlGuid SessionGuid
		{
			set
			{
				SetParameterValue(_SessionGuid, value);
			}
		}

		public SqlBoolean MustChangePassword
		{
			set
			{
				SetParameterValue(_mustChangePassword, value);
			}
		}
	}

    #endregion

	/// <summary>This is an object representation of the database command object for the stored procedure.</summary>
	internal abstract class CommandBase
	{
		private const string ParameterPrefix = "@";
		private const string OldFlagPrefix = "@old$_";
		private const string NewFlagPrefix = "@new$_";

		private readonly IDbCommand _command;

		protected abstract void Reset();

		/// <summary>
		/// Uses the configured default SQL timeout, so every subclass gets it unless it calls the
		/// two-argument overload.
		/// </summary>
		protected CommandBase(IDbCommand command)
			: this(command, AppConfigFile.SqlCommandTimeoutSeconds)
		{
		}

		protected CommandBase(IDbCommand command, int commandTimeout)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			_command = command;
			command.CommandTimeout = commandTimeout;

			// Calls the subclass override here, so a command is fully set up as soon as it is
			// constructed.
			this.Reset();
		}

		protected IDbCommand Command
		{
			get
			{
				return _command;
			}
		}

		protected void ResetSourceColumns()
		{
			foreach (IDbDataParameter p in _command.Parameters)
			{
				if (p.Direction != ParameterDirection.ReturnValue)
				{
					string s = p.ParameterName;

					if (s.StartsWith(OldFlagPrefix, StringComparison.Ordinal))
					{
						s = s.Substring(OldFlagPrefix.Length);
					}
					else if (s.StartsWith(NewFlagPrefix, StringComparison.Ordinal))
					{
						s = s.Substring(NewFlagPrefix.Length);
					}
					else if (s.StartsWith(ParameterPrefix, StringComparison.Ordinal))
					{
						s = s.Substring(ParameterPrefix.Length);
					}
					p.SourceColumn = s;
				}
			}
		}

		/// <summary>
		/// Boxes the Sql* struct into Value, so a null Sql* value reaches the provider as SQL NULL.
		/// </summary>
		protected static void SetParameterValue(IDbDataParameter p, ValueType value)
		{
			// A blank SourceColumn unlinks the parameter from any row column, so the value set
			// here is the one sent.
			p.SourceColumn = String.Empty;
			p.Value = value;
		}
	}

	#endregion
}

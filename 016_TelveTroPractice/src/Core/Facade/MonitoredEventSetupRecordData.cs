/*
 * Holds the editable settings of one monitored event row: a selection checkbox, a staff key, flags
 * for assigned, responsible, supervisor, manager and partner staff, an email flag and an error
 * message. The table name and the two staff field names the row maps to are fixed by the
 * constructor and read only inside the assembly.
 */
using System;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
	public class MonitoredEventSetupRecordData
	{
		public MonitoredEventSetupRecordData(string tableName, string assignedStaffFieldName, string responsibleStaffFieldName)
		{
			_tableName = tableName;
			_assignedStaffFieldName = assignedStaffFieldName;
			// A null responsible field name becomes an empty string, so readers never get null.
			_responsibleStaffFieldName = responsibleStaffFieldName ?? string.Empty;
		}

		/// <summary>
		/// Error and the three names are left as they are, so a cleared record still maps to the
		/// same table and fields.
		/// </summary>
		public void Clear()
		{
			Checkbox = false;
			StaffKey = 0;
			AssignedStaff = false;
			ResponsibleStaff = false;
			SendEmail = false;
			Supervisor = false;
			Manager = false;
			Partner = false;
		}

		public bool Checkbox
		{
			get { return _rowSelectedCheckBox; }
			set { _rowSelectedCheckBox = value; }
		}

		public int StaffKey
		{
			get { return _staffKey; }
			set { _staffKey = value; }
		}

		public bool AssignedStaff
		{
			get { return _assignedStaff; }
			set { _assignedStaff = value; }
		}

		public bool ResponsibleStaff
		{
			get { return _responsibleStaff; }
			set { _responsibleStaff = value; }
		}

		public string Error
		{
			// A null message is stored as an empty string, so Error, which also starts empty,
			// never returns null.
			set { _error = value ?? String.Empty; }
			get { return _error; }
		}

		public bool SendEmail
		{
			set { _sendEmail = value; }
			get { return _sendEmail; }
		}

		internal string TableName
		{
			get { return _tableName; }
		}

		internal string AssignedStaffFieldName
		{
			get { return _assignedStaffFieldName; }
		}

		internal string ResponsibleStaffFieldName
		{
			get { return _responsibleStaffFieldName; }
		}

		public bool Supervisor
		{
			set { _supervisor = value; }
			get { return _supervisor; }
		}

		public bool Partner
		{
			set { _partner = value; }
			get { return _partner; }
		}

		public bool Manager
		{
			set { _manager = value; }
			get { return _manager; }
		}

		private bool _rowSelectedCheckBox;
		private int _staffKey;
		private bool _assignedStaff;
		private bool _responsibleStaff;
		private bool _sendEmail;
		private string _error = "";
		private bool _supervisor;
		private bool _partner;
		private bool _manager;
		private readonly string _tableName = "";
		private readonly string _assignedStaffFieldName = "";
		private readonly string _responsibleStaffFieldName = "";
	}
}

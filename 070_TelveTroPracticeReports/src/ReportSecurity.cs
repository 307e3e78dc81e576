using System.Collections.Generic;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Reports
{
	/// <summary>
	/// Source of logic to handle custom report security i.e. standard report names and if staff can see or run custom reports
	/// </summary>
	public class ReportSecurity
	{
		#region Class Variables

		/// <summary>
		/// Reference to singleton instance
		/// </summary>
		private static readonly ReportSecurity _instance = new ReportSecurity();

		/// <summary>
		/// Flag to indicate if current staff can see all reports or report security needs to be checked.
		/// Cache to reduce server round trips.
		/// </summary>
		private bool _currentStaffHasRightsToAllReports = false;
		/// <summary>
		/// List of report key ID's that are available for current staff to see
		/// Cache to reduce server round trips.
		/// </summary>
		private List<int> _currentStaffAvailableReportKeys = null;
		/// <summary>
		/// Flag to indicate if required variables have been initialized for current staff.
		/// </summary>
		private bool _initializedCurrentStaffInformation = false;

		/// <summary>
		/// Flag to indicate if staff has privillege to print invoices
		/// </summary>
		private bool _gotInvoicePrivileges = false;
		/// <summary>
		/// Flag to indicate if staff has privillege to print statements
		/// </summary>
		private bool _gotStatementPrivileges = false;
		/// <summary>
		/// Flag to indicate if staff has privillege to include custom reports in report list
		/// </summary>
		private bool _gotCustomReportPrivileges = false;
		/// <summary>
		/// Flag to indicate if staff has privillege to print custom mailings
		/// </summary>
		private bool _gotCustomMailingPrivileges = false;
		/// <summary>
		/// Flag to indicate if required variables have been initialized for below report privilege variables
		/// </summary>
		private bool _initializedReportPrivileges = false;

		#endregion

		#region Constructor and Clear

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportSecurity"/> class.
		/// Private constructor for singleton pattern.
		/// </summary>
		private ReportSecurity()
		{
			Clear();
		}

		/// <summary>
		/// Reset this instance to default state.
		/// </summary>
		public static void Reset()
		{
			// Both cached blocks are cleared, so the next property access queries the server
			// again. Call this whenever the current staff member or their security setup changes.
			Instance.Clear();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		/// <value>The instance.</value>
		internal static ReportSecurity Instance => _instance;

		/// <summary>
		/// Gets a value indicating whether current staff has privileges to show/proccess invoice type reports.
		/// </summary>
		/// <value><c>true</c> if got invoice privileges; otherwise, <c>false</c>.</value>
		internal bool GotInvoicePrivileges
		{
			get
			{
				InitializeReportPrivileges();
				return _gotInvoicePrivileges;
			}
		}

		/// <summary>
		/// Gets a value indicating whether current staff has privileges to show/proccess statement type reports.
		/// </summary>
		/// <value><c>true</c> if got statement privileges; otherwise, <c>false</c>.</value>
		internal bool GotStatementPrivileges
		{
			get
			{
				InitializeReportPrivileges();
				return _gotStatementPrivileges;
			}
		}

		/// <summary>
		/// Gets a value indicating whether current staff has privileges to show/proccess custom report type reports.
		/// </summary>
		/// <value><c>true</c> if got custom report privileges; otherwise, <c>false</c>.</value>
		internal bool GotCustomReportPrivileges
		{
			get
			{
				InitializeReportPrivileges();
				return _gotCustomReportPrivileges;
			}
		}

		/// <summary>
		/// Gets a value indicating whether current staff has privileges to show/proccess custom mailing type reports.
		/// </summary>
		/// <value><c>true</c> if got custom mailing privileges; otherwise, <c>false</c>.</value>
		internal bool GotCustomMailingPrivileges
		{
			get
			{
				InitializeReportPrivileges();
				return _gotCustomMailingPrivileges;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds the custom report to available list so that current staff can see and use custom report.
		/// </summary>
		/// <param name="reportKey">The custom report key.</param>
		internal void AddCustomReportToAvailableList(int reportKey)
		{
			// The list may end up holding duplicates, and Remove deletes only the first match. A
			// key that was added twice therefore needs two removals before it is hidden again.
			CurrentStaffAvailableReportKeys.Add(reportKey);
		}

		/// <summary>
		/// Removes the custom report from available list so that current staff can NOT see or use custom report.
		/// </summary>
		/// <param name="reportKey">The custom report key.</param>
		internal void RemoveCustomReportFromAvailableList(int reportKey)
		{
			CurrentStaffAvailableReportKeys.Remove(reportKey);
		}

		/// <summary>
		/// Removes the report definition rows that current staff does not have access to.
		/// </summary>
		/// <param name="reportTable">The report table.</param>
		internal void RemoveUnavailableReportsForCurrentStaff(System.Data.DataTable reportTable)
		{
			//if user has rights to all then needing to check further and remove unavailable reports from table is not warranted
			if (CurrentStaffHasRightsToAllReports)
			{
				return;
			}

			//keys are PK or parent (if custom variation)
			List<DataRow> unavailableReportRows = new List<DataRow>();
			foreach (DataRow reportRow in reportTable.Rows)
			{
				// Only rows of the "Report_Definition" table that have a parent key are checked by
				// that parent key, so a custom variation is visible exactly when its parent is.
				// Rows from any other table, and rows with no parent, are checked by their own
				// key.
				string reportKeyFieldName = (reportTable.TableName == "Report_Definition") && !reportRow.IsNull(Fields.ParentReportDefinitionKey.Name) ? Fields.ParentReportDefinitionKey.Name : Fields.ReportDefinitionKey.Name;
				int reportKey = (int)reportRow[reportKeyFieldName];	

				// The backing field is read directly. This is sound only because
				// CurrentStaffHasRightsToAllReports above has already run
				// InitializeCurrentStaffInformation, so the list is not null here.
				if (!_currentStaffAvailableReportKeys.Contains(reportKey))
				{
					unavailableReportRows.Add(reportRow);
				}
			}
			// Matching rows are collected first and deleted in a second pass so the Rows
			// collection is not changed while it is being enumerated.
			foreach (DataRow row in unavailableReportRows)
			{
				row.Delete();
			}
			// AcceptChanges commits the deletions, so the deleted rows leave the table instead of
			// staying behind in the Deleted state. Any other pending edits in the table are
			// committed at the same time.
			reportTable.AcceptChanges();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether current staff has rights to all reports or if security needs to be checked.
		/// </summary>
		/// <value>
		///   <c>true</c> if current staff has rights to all reports; otherwise, <c>false</c>.
		/// </value>
		private bool CurrentStaffHasRightsToAllReports
		{
			get
			{
				InitializeCurrentStaffInformation();
				return _currentStaffHasRightsToAllReports;
			}
		}

		/// <summary>
		/// Gets the current staff available report keys for custom reports.
		/// </summary>
		/// <value>The current staff available report keys.</value>
		private List<int> CurrentStaffAvailableReportKeys
		{
			get
			{
				InitializeCurrentStaffInformation();
				return _currentStaffAvailableReportKeys;
			}
		}

		#endregion

		#region Initializers

		/// <summary>
		/// Clears this instance to default state.
		/// </summary>
		private void Clear()
		{
			_currentStaffHasRightsToAllReports = false;
			_currentStaffAvailableReportKeys = null;
			_initializedCurrentStaffInformation = false;

			_gotInvoicePrivileges = false;
			_gotStatementPrivileges = false;
			_gotCustomReportPrivileges = false;
			_gotCustomMailingPrivileges = false;
			_initializedReportPrivileges = false;
		}

		/// <summary>
		/// Initializes the current staff information by checking if security is on, and determining if staff has rights to all reports, or what reports they have rights to.
		/// </summary>
		private void InitializeCurrentStaffInformation()
		{
			//already initialized, nothing to do
			if (_initializedCurrentStaffInformation)
			{
				return;
			}

			//assume user has rights to everything unless security is turned on and user has not been granted all access rights
			_currentStaffHasRightsToAllReports = !ServiceManager.CurrentAuthorization.SecurityEnabled;
			_currentStaffAvailableReportKeys = new List<int>();
			// The flag is set before the queries run. If a query below throws, later calls skip
			// initialization and keep whatever state was reached: not all reports, with a list
			// that may be empty or partly filled.
			_initializedCurrentStaffInformation = true;

			//Because of this additional roundtrip, make sure that the only place this is called is before the report is being processed, so that we can use the same connection
			//during report processing
			IDataService practiceData = ServiceManager.CurrentDataService;

			//if security is on then need to check if user has rights to all
			if (!_currentStaffHasRightsToAllReports)
			{
				// This fetches only the members of security group 24. A staff member found in it
				// is given every report, and the per-report query below is skipped.
				DataSet returnedData = practiceData.Get("Staff_Security_Group", null,
					NameValuePair.Build(StaffSecurityGroupEntity.SecurityGroupKey, 24));
				foreach (DataRow row in returnedData.Tables["Staff_Security_Group"].Rows)
				{
					// The cast assumes the StaffKey column is a non-null int. A DBNull value would
					// throw InvalidCastException.
					if ((int)row[StaffSecurityGroupEntity.StaffKey] == ServiceManager.CurrentAuthorization.StaffKey)
					{
						_currentStaffHasRightsToAllReports = true; //user has report all, so doesn't need to retrieve individual report security
						break;
					}
				}
			}

			//if current staff doesn't have rights to all, get list of reports current staff has security to see
			if (_currentStaffHasRightsToAllReports)
			{
				// With full rights the key list stays empty. Nothing reads it in that case,
				// because RemoveUnavailableReportsForCurrentStaff returns before using it.
				return;
			}

			//need to keep track of guids of reports that security enables for this staff
			Expression allowedReportSecurityGroups = Entities.ReportDefinitionSecurityGroup
				.Join(Entities.StaffSecurityGroup.DropAllBut(Fields.SecurityGroupKey, Fields.StaffKey), Fields.SecurityGroupKey)
				.Restrict(Fields.StaffKey == (Expression)ServiceManager.CurrentAuthorization.StaffKey)
				.DropAllBut(Fields.ReportDefinitionGuid);
			DataTable dataTable = practiceData.QueryTable(Entities.ReportDefinition
				.Restrict(Fields.ReportDefinitionGuid.In(allowedReportSecurityGroups))
				.DropAllBut(Fields.ReportDefinitionKey));
			foreach (DataRow r in dataTable.Rows)
			{
				_currentStaffAvailableReportKeys.Add((int)r[Fields.ReportDefinitionKey.Name]);
			}
		}

		/// <summary>
		/// Initializes the report privileges based on current staff's privileges.
		/// </summary>
		private void InitializeReportPrivileges()
		{
			//already initialized, nothing to do
			if (_initializedReportPrivileges)
			{
				return;
			}

			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
			// Any one of these billing-related roles grants both invoice and statement privileges,
			// on top of each layout's own custom-format role.
			bool gotBillingPriv = privileges.HasRole(Privileges.CSP_Actions_Billing) || privileges.HasRole(Privileges.CSP_File_PrintInv) ||
				privileges.HasRole(Privileges.CSP_Data_Client_Billing) || privileges.HasRole(Privileges.CSP_Setup_Firm);
			// A non-short-circuit | is used here. Because both operands are already evaluated
			// bools, the result is the same as with ||.
			_gotInvoicePrivileges = privileges.HasRole(Privileges.CSP_Data_CustFormat_Invoices) | gotBillingPriv;
			_gotStatementPrivileges = privileges.HasRole(Privileges.CSP_Data_CustFormat_Statements) | gotBillingPriv;
			_gotCustomReportPrivileges = privileges.HasRole(Privileges.CSP_Data_CustFormat_Reports);
			_gotCustomMailingPrivileges = privileges.HasRole(Privileges.CSP_Data_CustFormat_LabLetters);
			// These values are cached until Reset is called. A change to the staff member's roles
			// is not picked up until then.
			_initializedReportPrivileges = true;
		}

		#endregion

	} //end class

} //end namespace

/*
 * Supplies journal printing for one report definition, identified by its guid. The definition row,
 * its translated description and its custom layout are each loaded lazily on first use and then
 * cached. User options and the selected report key are stored in string settings scoped to that
 * guid. When no options are stored, defaults are built from the layout plus a grouping specific to
 * each supported report. GetReports builds the list of reports the user may pick, once until Reset
 * is called. AddReportRequest turns a set of record keys and dates into a filtered report request.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Reports.Design
{
	public class PrintJournalManager
	{
		#region Private - members and properties

		/// <summary>
		/// Setting names used under the per-report scope created in the constructor.
		/// </summary>
		private const string SettingsKeyForReportOptions = "ReportOptions";
		private const string SettingsKeyForSelectedReportKey = "SelectedReportKey";
		private readonly CommonStringKeyValueSettings _stringSettings;
		private readonly ICommonDataService _dataService;
		private readonly Guid _reportGuid;
		private bool _loadReports;

		// Inside the get property are two methods to get database values. Since they are each used many times, their values are saved here as private vars. 
		private DataRow _reportFormat;
		private string _reportDescription;

		private CustomReportLayout _customLayout;
		private UserReportOptions _userOptions;

		/// <summary>
		/// Null means the key has not yet been read from settings.
		/// </summary>
		private int? _selectedReportKey;

		//-----------------------------
		internal PrintJournalManager(Guid reportGuid)
		{
			// The guid is part of the scope name, so each report keeps its own stored options and
			// selection.
			_stringSettings = new CommonStringKeyValueSettings("PrintJournalReportOptions." + reportGuid);
			_dataService = ServiceManager.CurrentDataService;
			_reportGuid = reportGuid;
			_loadReports = true;
		}
		//-----------------------------
		private DataRow ReportFormat
		{
			get
			{
				// Cached after the first non-null lookup, and shared by ReportDescription and
				// CustomLayout.
				if (_reportFormat == null) { _reportFormat = ReportGUIPresenter.GetReportDefinitionRowByGuid(_reportGuid, _dataService); }
				return _reportFormat;
			}
		}
		private string ReportDescription
		{
			get
			{
				if (_reportDescription == null) { _reportDescription = ReportUtility.GetTranslatedDescription(ReportFormat); }
				return _reportDescription;
			}
		}
		//-----------------------------
		private CustomReportLayout CustomLayout
		{
			get
			{
				if (_customLayout == null) { _customLayout = CustomReportLayout.Deserialize(ReportFormat); }
				return _customLayout;
			}
		}
		//-----------------------------
		// The journal report options are saved as a string that represents the serialized value. This saves the options chosen by the user.
		private UserReportOptions UserOptions
		{
			get
			{
				if (_userOptions == null)
				{
					// A missing setting comes back as null, which leads to building defaults.
					string reportOptions = _stringSettings.GetString(SettingsKeyForReportOptions);
					if (reportOptions != null) { _userOptions = UserReportOptions.Deserialize(reportOptions, _dataService); }
					// Else, initialize (set) UserOptions below to be added by UserOptions property setter below.
					else
					{
						// Defaults start from the layout's groups. The report-specific lines below
						// index ReportGroups[0] to [2], so they expect at least three groups.
						UserReportOptions userOptions = CustomLayout.BuildUserOptionsWithDefaultGroups();
						CustomLayout.AddLayoutOptionsToUserOptions(userOptions);
						// Property mutators:
						if (_reportGuid.Equals(ReportDefinition.BillingWorksheetGuid)) { userOptions.SetBillingWorksheetOptions(UserPreferences.Instance.BillingBillingMethod); }
						else if (_reportGuid.Equals(ReportDefinition.InvoiceJournalGuid)) { userOptions.SetInvoiceJournalOptions(); }
						else if (_reportGuid.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid)) { userOptions.ReportGroups[2].SetGroupByDate("Ledger Entry Entry Date(Ledger Entry)"); userOptions.DetailGroup.SetGroupByOrderEntered("Ledger Entry"); }
						else if (_reportGuid.Equals(ReportDefinition.RoutingSheetGuid)) { userOptions.ReportGroups[2].GroupBy = "[Key(Project)]"; userOptions.ReportGroups[2].SortOn = "[Description(Project tracking description(Project))]"; userOptions.DetailGroup.GroupBy = "[Key(Task)]"; userOptions.DetailGroup.SortOn = "[Task Completion Order(Task)]"; }
						else if (_reportGuid.Equals(ReportDefinition.ServiceChargeJournalGuid)) { userOptions.DetailGroup.GroupBy = "[Key(Ledger Entry)]"; userOptions.DetailGroup.SortOn = "[ID(Ledger Entry Client(Ledger Entry))]"; }
						else if (_reportGuid.Equals(ReportDefinition.TimeExpenseJournalGuid)) { userOptions.ReportGroups[0].SetGroupById("Sheet Entry Staff(Sheet Entry)"); userOptions.ReportGroups[1].SetGroupByDate("Sheet Entry Sheet Date(Sheet Entry)"); userOptions.ReportGroups[2].SetGroupByKey("Activity Activity Method(Sheet Entry Activity(Sheet Entry))"); userOptions.DetailGroup.SetGroupByOrderEntered("Sheet Entry"); }
						else {
							// Any other report guid has no default grouping, so no options can be
							// built for it.
							throw new NotSupportedException();
						}
						// Assigning through the setter also saves the defaults, so the next
						// session deserializes them instead of rebuilding them.
						UserOptions = userOptions;  //Invoke the property mutator below.
					}
				}
				return _userOptions;
			}
			set
			{
				// A null assignment is ignored, which leaves both the cached and the stored
				// options unchanged.
				if (value != null)
				{
					_stringSettings.SetString(SettingsKeyForReportOptions, UserReportOptions.Serialize(value));	//Gets set each time the user sets new options.
					_userOptions = value;
				}
			}
		}
		//-----------------------------
		// ReportDefinition key (int).
		public int SelectedReportKey
		{
			get
			{
				// -1 when nothing is stored; GetReports then falls back to this report's own
				// definition.
				if (!_selectedReportKey.HasValue) { _selectedReportKey = _stringSettings.GetInt32(SettingsKeyForSelectedReportKey) ?? -1; }
				// May replace the key as a side effect. On the first call, GetReports clears
				// _loadReports before it reads this property again, so the nested read returns at
				// once instead of recursing. For example, if the stored key is 7 and the list
				// holds 3 (this report) and 5, the selection becomes 3 and 3 is returned.
				GetReports();
				return _selectedReportKey.Value;
			}
			set
			{
				_stringSettings.SetInt32(SettingsKeyForSelectedReportKey, value);
				_selectedReportKey = value;
			}
		}
		#endregion

		#region Public - methods

		//-----------------------------
		internal void Reset()
		{
			// The next GetReports call, or the next SelectedReportKey read, rebuilds the list and
			// revalidates the selection.
			_loadReports = true;
		}
		//-----------------------------
		internal List<PrintJournalManager.Item> GetReports()
		{
			List<Item> list = new List<Item>();
			if (!_loadReports)	// Only run once per Report.
			{
				// Later calls return an empty list, not the earlier one, so callers must keep the
				// first result.
				return list;
			}
			_loadReports = false;	// Only run once per Report.

			int selectedKey = SelectedReportKey;

			DataTable dataTable = ReportGUIPresenter.GetReportsPerSecurity(_reportGuid, _dataService);
			// With no permitted reports, the stored selection is left as it is.
			if (dataTable.Rows.Count == 0) { return list; }

			// Replace each description with its translation.
			string sortColumnName = Fields.Description.Name;
			foreach (DataRow dataRow in dataTable.Rows)
			{
				// Overwrites the description column in the fetched table, so the view below sorts
				// by translated text.
				dataRow[sortColumnName] = ReportUtility.GetTranslatedDescription(dataRow);
			}

			bool isReportSelectedInList = false;
			Item itemForReport = null;
			// No row filter, sorted ascending by description.
			foreach (DataRowView dataRowView in DataSetTools.GetDataView(dataTable, string.Empty, sortColumnName))
			{
				int reportKey = (int)dataRowView[Fields.ReportDefinitionKey.Name];
				bool isSelected = selectedKey == reportKey;
				if (isSelected) { isReportSelectedInList = true; }
				Item item = new Item(InvariantCulture.ToString(reportKey), (string)dataRowView[sortColumnName], isSelected);
				list.Add(item);
				if (_reportGuid.Equals(dataRowView[Fields.ReportDefinitionGuid.Name]))
				{
					itemForReport = item;
				}
			}
			// Falls back to this report's own definition only when the saved key is absent from
			// the list; the setter also saves that key.
			if (!isReportSelectedInList && itemForReport != null)
			{
				itemForReport.IsSelected = true;
				SelectedReportKey = InvariantCulture.ToInt32(itemForReport.ReportKey);
			}
			return list;
		}
		//-----------------------------
		internal void SetReportOptions(IWin32Window owner)
		{
			// The prompt differs when the dialog is opened from a journal button rather than a
			// preview.
			string preludeText = owner is PrintJournalButton ? DesignStrings.PrintJournalManager_JournalOptions : DesignStrings.PrintJournalManager_PreviewOptions;
			// The dialog result is saved through the UserOptions setter, so a null result keeps
			// the previous options.
			this.UserOptions = PreviewSelectStandardForm.ShowDialogAndBuildUserOptions(ReportDescription, this.CustomLayout,
				UserOptions, null, null, preludeText,
				DesignStrings.PrintJournalManager_AutomaticallyFilteredForGridContent,
				true, owner);
		}
		//-----------------------------
		public UserReportOptions GetReportOptions(DateTime fromDate, DateTime toDate)
		{
			// Dates come from the arguments, while description, groups, detail group and custom
			// options are taken from the saved user options.
			UserReportOptions journalUserOptions = ReportRequestBuilder.CreateUserReportOptions(this.CustomLayout, fromDate,
				toDate);

			journalUserOptions.DescriptionOverride = UserOptions.DescriptionOverride;
			journalUserOptions.ReportGroups = UserOptions.ReportGroups;
			journalUserOptions.DetailGroup = UserOptions.DetailGroup;
			journalUserOptions.CustomOptions = UserOptions.CustomOptions;

			return journalUserOptions;
		}
		//-----------------------------
		public void AddReportRequest(DataRow reportFormat, DataTable reportRequests, 
			Dictionary<int, DateTime> keyDatePairs, DateTime? reportDate)
		{
			// Get the oldest and newest dates overall.
			DateTime fromDate = DateTime.MaxValue;
			DateTime toDate = DateTime.MinValue;

			// Add all keys to report source data.
			System.Text.StringBuilder keysBuilder = new System.Text.StringBuilder();
			// Tracks the earliest and latest dates and lists the keys. For example, {5: 3 Mar, 9:
			// 1 Jan} gives from 1 Jan, to 3 Mar and the text "5, 9, ".
			foreach (KeyValuePair<int, DateTime> keyValuePair in keyDatePairs)
			{
				DateTime date = keyValuePair.Value;
				if (date < fromDate) { fromDate = date; }
				if (date > toDate) { toDate = date; }

				InvariantCulture.AppendFormat(keysBuilder, "{0}, ", new object[] { keyValuePair.Key });
			}
			// Drops the trailing ", ". This needs at least one pair; an empty dictionary would set
			// a negative length, which StringBuilder rejects.
			keysBuilder.Length -= 2;

			ReportSourceData sourceData = new ReportSourceData();
            // Limits the report to the given keys of the layout's primary table.
            sourceData.AddFilterForKeys("Key(" + CustomLayout.SourceData.PrimaryTable + ")", keysBuilder);
            //------------
			UserReportOptions userOptions = GetReportOptions(fromDate, toDate);
			// The report date is overridden only when a value is given.
			if (reportDate.HasValue) { userOptions.ReportDate = reportDate.Value; }
			AddReportRequest(reportFormat, reportRequests, sourceData, userOptions);
		}
		//-----------------------------
		public void AddReportRequest(DataRow reportFormat, DataTable reportRequests,
			ReportSourceData sourceData, UserReportOptions userOptions)
		{
			ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, sourceData, userOptions, this.CustomLayout);
		}
		#endregion

		#region Private - helper class
		//*************************************************************
		internal class Item
		{
			/// <summary>
			/// The definition key as invariant-culture text; GetReports parses it back when it
			/// falls back to this item.
			/// </summary>
			internal string ReportKey { get; private set; }
			internal string ReportName { get; private set; }
			internal bool IsSelected { get; set; }

			internal Item(string reportKey, string reportName, bool isSelected)
			{
				ReportKey = reportKey;
				ReportName = reportName;
				IsSelected = isSelected;
			}
		}
		#endregion
	}
}

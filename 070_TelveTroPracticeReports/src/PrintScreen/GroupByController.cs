/*
 * Drives one row of report grouping controls (a caption label, a group-by list, a sort-on list, a
 * sort-direction list and a page-break checkbox), placed into a TableLayoutPanel row through a
 * RowManager. Initialize binds the group-by list to the band for its group level and adds a child
 * sort band. UpdateGroupBySort rebuilds the sort-on list from the sort rows of the active group-by
 * row. LoadGroupByOption and BuildGroupByOption move selections between the controls and a
 * ReportGroup. Captions come from a static list that RefreshCaptionLabelTextList must fill before
 * EnableAndRefresh(true) runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
	internal class GroupByController
	{
		private readonly RowManager _rowManager;
		private int _groupLevel;
		private bool _enablePageBreaks;
		/// <summary>
		/// Sorting rows taken from the detail rows' Tag; they are appended to each sort-row
		/// collection only when that collection is first shown.
		/// </summary>
		private List<Tuple<string, string>> _appendSortingRowsToAllGroupingRows;

		private CaptionLabel _groupByLabel;
		private CommonDropDownList _groupByDropDownList;
		private CommonDropDownList _sortOnDropDownList;
		private CommonDropDownList _sortOnDirectionDropDownList;
		private CheckboxWithoutText _pageBreaksCheckbox;

		/// <summary>
		/// Static, so it is shared by every controller; it holds the five captions at indexes 0 to
		/// 4 in the order RefreshCaptionLabelTextList adds them.
		/// </summary>
		private static System.Collections.ObjectModel.ReadOnlyCollection<string> _captionLabelTextList;

		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SortDirection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Direction");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this._groupByLabel = new CaptionLabel();
            this._groupByDropDownList = new CommonDropDownList();
			this._sortOnDropDownList = new CommonDropDownList();
			this._sortOnDirectionDropDownList = new CommonDropDownList();
			this._pageBreaksCheckbox = new CheckboxWithoutText();
			((System.ComponentModel.ISupportInitialize)(this._groupByDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._sortOnDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._sortOnDirectionDropDownList)).BeginInit();
			// 
			// _groupByLabel
			// 
			this._groupByLabel.AutoSize = true;
			this._groupByLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupByLabel.Location = new System.Drawing.Point(0, 0);
			this._groupByLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 1);
			this._groupByLabel.Name = "_groupByLabel";
            this._groupByLabel.Size = new System.Drawing.Size(72, 23);
            this._groupByLabel.TabIndex = 0;
			// 
			// _groupByDropDownList
			// 
			this._groupByDropDownList.AllowPopupMenu = false;
			this._groupByDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
			this._groupByDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			appearance1.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			this._groupByDropDownList.DisplayLayout.Override.CellAppearance = appearance1;
			appearance2.BackColor = System.Drawing.SystemColors.Control;
			this._groupByDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance2;
			appearance3.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._groupByDropDownList.DisplayLayout.Override.RowAppearance = appearance3;
			this._groupByDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._groupByDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._groupByDropDownList.DisplayMember = "Description";
			this._groupByDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupByDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._groupByDropDownList.Enabled = false;
			this._groupByDropDownList.Location = new System.Drawing.Point(72, 0);
			this._groupByDropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 4, 2);
			this._groupByDropDownList.Name = "_groupByDropDownList";
			this._groupByDropDownList.RequireValidEntry = true;
            this._groupByDropDownList.Size = new System.Drawing.Size(120, 22);
            this._groupByDropDownList.TabIndex = 1;
			this._groupByDropDownList.ValueMember = "Variable";
			this._groupByDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.DropDownList_InitializeLayout);
			// 
			// _sortOnDropDownList
			// 
			this._sortOnDropDownList.AllowPopupMenu = false;
			this._sortOnDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
			this._sortOnDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			appearance4.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			this._sortOnDropDownList.DisplayLayout.Override.CellAppearance = appearance4;
			appearance5.BackColor = System.Drawing.SystemColors.Control;
			this._sortOnDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance5;
			appearance6.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._sortOnDropDownList.DisplayLayout.Override.RowAppearance = appearance6;
			this._sortOnDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._sortOnDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._sortOnDropDownList.DisplayMember = "Description";
			this._sortOnDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._sortOnDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._sortOnDropDownList.Enabled = false;
			this._sortOnDropDownList.Location = new System.Drawing.Point(192, 0);
			this._sortOnDropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 4, 2);
			this._sortOnDropDownList.Name = "_sortOnDropDownList";
			this._sortOnDropDownList.RequireValidEntry = true;
            this._sortOnDropDownList.Size = new System.Drawing.Size(120, 22);
            this._sortOnDropDownList.TabIndex = 2;
			this._sortOnDropDownList.ValueMember = "Variable";
			this._sortOnDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.DropDownList_InitializeLayout);
			// 
			// _sortOnDirectionDropDownList
			// 
			this._sortOnDirectionDropDownList.AllowPopupMenu = false;
			this._sortOnDirectionDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
			this._sortOnDirectionDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			this._sortOnDirectionDropDownList.DataMember = "Options.SortDirection";
			ultraGridBand1.ColHeadersVisible = false;
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn2.Hidden = true;
			ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
			this._sortOnDirectionDropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			appearance7.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			this._sortOnDirectionDropDownList.DisplayLayout.Override.CellAppearance = appearance7;
			appearance8.BackColor = System.Drawing.SystemColors.Control;
			this._sortOnDirectionDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance8;
			appearance9.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._sortOnDirectionDropDownList.DisplayLayout.Override.RowAppearance = appearance9;
			this._sortOnDirectionDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._sortOnDirectionDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._sortOnDirectionDropDownList.DisplayMember = "Description";
			this._sortOnDirectionDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._sortOnDirectionDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._sortOnDirectionDropDownList.Enabled = false;
			this._sortOnDirectionDropDownList.Location = new System.Drawing.Point(312, 0);
			this._sortOnDirectionDropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 4, 2);
			this._sortOnDirectionDropDownList.Name = "_sortOnDirectionDropDownList";
			this._sortOnDirectionDropDownList.RequireValidEntry = true;
            this._sortOnDirectionDropDownList.Size = new System.Drawing.Size(96, 22);
            this._sortOnDirectionDropDownList.TabIndex = 3;
			this._sortOnDirectionDropDownList.ValueMember = "Direction";
			// 
			// _pageBreaksCheckbox
			//
			this._pageBreaksCheckbox.Dock = System.Windows.Forms.DockStyle.Left;
			this._pageBreaksCheckbox.Location = new System.Drawing.Point(428, 1);
			this._pageBreaksCheckbox.Margin = new System.Windows.Forms.Padding(16, 1, 0, 2);
			this._pageBreaksCheckbox.Name = "_pageBreaksCheckbox";
            this._pageBreaksCheckbox.Size = new System.Drawing.Size(21, 21);
            this._pageBreaksCheckbox.TabIndex = 4;
			((System.ComponentModel.ISupportInitialize)(this._groupByDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._sortOnDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._sortOnDirectionDropDownList)).EndInit();

		}

		internal GroupByController([NotNull] TableLayoutPanel panel, int rowIndex)
		{
			InitializeComponent();

			// The RowManager receives the controls in this order and is later enabled or disabled
			// as one unit by EnableAndRefresh.
			_rowManager = new RowManager(panel, rowIndex, new List<Control>
			{
				_groupByLabel,
				_groupByDropDownList,
				_sortOnDropDownList,
				_sortOnDirectionDropDownList,
				_pageBreaksCheckbox
			});
		}

		#region Properties

		internal static System.Collections.ObjectModel.ReadOnlyCollection<string> CaptionLabelTextList
		{
			get { return _captionLabelTextList; }
		}

		internal bool GroupByListHasActiveRow
		{
			get { return _groupByDropDownList.ActiveRow != null; }
		}

		internal bool GroupByListValueIsBlank
		{
			// Value is cast straight to string, so this needs a string value; an empty selection
			// shows up as Length 0.
			get { return ((string) _groupByDropDownList.Value).Length == 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Level 0 uses the DetailBy bands and level n uses the Group{n}By bands. For example,
		/// level 2 binds to "Options.Group2ByList" with child band "Group2BySort". Only level 0
		/// enables the lists here, because the designer creates all three disabled.
		/// </summary>
		internal void Initialize(int groupLevel, object dataSource, EventHandler groupByValueChanged, bool enablePageBreaks)
		{
			_groupLevel = groupLevel;
			_enablePageBreaks = enablePageBreaks;
			_pageBreaksCheckbox.Visible = enablePageBreaks;

			var groupByBandName = GetGroupByBandName(groupLevel);
			var groupSortBandName = GetGroupSortBandName(groupLevel);

			var detailByBand = new UltraGridBand(groupByBandName, -1);
			var descriptionColumn = new UltraGridColumn("Description");
			var variableColumn = new UltraGridColumn("Variable");
			// This column, named after the sort band, links each group-by row to its sort rows;
			// the sort band is added with parent index 0.
			var groupSortColumn = new UltraGridColumn(groupSortBandName);

			var groupSortBand = new UltraGridBand(groupSortBandName, 0);
			var groupSortDescriptionColumn = new UltraGridColumn("Description");
			var groupSortVariableColumn = new UltraGridColumn("Variable");

			#region Property Settings

			detailByBand.ColHeadersVisible = false;
			descriptionColumn.Header.VisiblePosition = 0;
			variableColumn.Header.VisiblePosition = 1;
			variableColumn.Hidden = true;
			groupSortColumn.Header.VisiblePosition = 2;

			detailByBand.Columns.AddRange(new object[] { descriptionColumn, variableColumn, groupSortColumn });

			groupSortDescriptionColumn.Header.VisiblePosition = 0;
			groupSortVariableColumn.Header.VisiblePosition = 1;

			groupSortBand.Columns.AddRange(new object[] { groupSortDescriptionColumn, groupSortVariableColumn });

			#endregion

			_groupByDropDownList.SetDataBinding(dataSource, "Options." + groupByBandName);

			_groupByDropDownList.DisplayLayout.BandsSerializer.Add(detailByBand);
			_groupByDropDownList.DisplayLayout.BandsSerializer.Add(groupSortBand);

			// The group level is stored in Tag so a shared ValueChanged handler can tell which
			// controller's list raised the event.
			_groupByDropDownList.Tag = groupLevel;
			_groupByDropDownList.ValueChanged += groupByValueChanged;

			if (groupLevel == 0)
			{
				_groupByDropDownList.Enabled = true;
				_sortOnDropDownList.Enabled = true;
				_sortOnDirectionDropDownList.Enabled = true;
			}

			// The designer already set DataMember to "Options.SortDirection", so this binds the
			// direction list to that member of the same source.
			_sortOnDirectionDropDownList.DataSource = dataSource;
		}

		internal void AppendSortingRowsToAllGroupingRows(UltraDataRowsCollection detailByRows)
		{
			// The list is moved out of the Tag and the Tag is cleared, so only this controller
			// keeps the pending rows.
			_appendSortingRowsToAllGroupingRows = detailByRows.Tag as List<Tuple<string, string>>;

			detailByRows.Tag = null;
		}

		private void AppendSortingRowsPerformanceImprovement(UltraDataRowsCollection sortRows)
		{
			// A null Tag marks a collection that has not been appended yet. Setting the Tag
			// afterwards makes each collection get the rows at most once, however often
			// UpdateGroupBySort runs.
			if (sortRows.Count > 0 && sortRows.Tag == null && _appendSortingRowsToAllGroupingRows != null)
			{
				ReportOptionFormulas.AppendSortingRows(sortRows, _appendSortingRowsToAllGroupingRows);

				sortRows.Tag = "appended common sorting rows"; // not null, just needs to be different than null.
			}
		}

		internal void EnableAndRefresh(bool enable, OptionsGroup optionsGroup = null)
		{
			_rowManager.Enable(enable);

			_pageBreaksCheckbox.Visible = enable && _enablePageBreaks;

			if (enable)
			{
				// Level 0 gets caption 0 and level 1 gets caption 1; higher levels get a blank
				// caption unless a billing-worksheet case below applies. For example, an options
				// group with GroupBase "Billing_Worksheet_Client" and GroupLevel 3 gives index 3,
				// the plural client term, at any controller level above 0.
				int? captionLabelTextIndex = _groupLevel <= 1 ? (int?)_groupLevel : null;

				if (optionsGroup != null && _groupLevel > 0)
				{
					if (optionsGroup.GroupBase == "Billing_Worksheet_Client_Group" && optionsGroup.GroupLevel == 1)
					{
						captionLabelTextIndex = 2;
					}
					else if (optionsGroup.GroupBase == "Billing_Worksheet_Client" && optionsGroup.GroupLevel == 3)
					{
						captionLabelTextIndex = 3;
					}
					else if (optionsGroup.GroupBase == "Billing_Worksheet_Detail" && optionsGroup.GroupLevel == 4)
					{
						captionLabelTextIndex = 4;
					}
				}
				_groupByLabel.Text = captionLabelTextIndex != null ? CaptionLabelTextList[(int) captionLabelTextIndex] : string.Empty;

				// Re-fires InitializeRow for every row and then activates the first row, so the
				// list must hold at least one row.
				_groupByDropDownList.Rows.Refresh(RefreshRow.FireInitializeRow);
				_groupByDropDownList.Rows[0].Activate();

				_sortOnDirectionDropDownList.Rows.Refresh(RefreshRow.FireInitializeRow);
				_sortOnDirectionDropDownList.Rows[0].Activate();
			}
		}

		internal void EnableGroupByDropDownList(bool enable, bool isDetailByFirm)
		{
			// A detail-by-firm setting always disables the list and clears its value, whatever
			// enable says.
			_groupByDropDownList.Enabled = enable && !isDetailByFirm;
			if (isDetailByFirm)
			{
				_groupByDropDownList.Value = string.Empty;
			}
		}

		internal void BuildGroupByOption(ReportGroup reportGroup)
		{
			reportGroup.GroupBy = (string) _groupByDropDownList.Value;

			// With an empty GroupBy, the sort, direction and page-break fields of reportGroup are
			// left as they were.
			if (reportGroup.GroupBy.Length > 0)
			{
				reportGroup.GroupByText = _groupByDropDownList.Text;

				reportGroup.SortOn = (string) _sortOnDropDownList.Value;
				reportGroup.SortOnText = _sortOnDropDownList.Text;
				reportGroup.SortDirection = (SortDirection) _sortOnDirectionDropDownList.Value;
				// Stays false whenever page breaks are turned off for this controller, even if the
				// hidden checkbox is checked.
				reportGroup.PageBreaks = _enablePageBreaks && _pageBreaksCheckbox.Checked;
			}
		}

		/// <summary>
		/// The sort direction is matched first. A predefined GroupBy then overrides the saved one
		/// and locks the list. If no row matches, the first row is activated and the method returns
		/// before it restores sort-on or page breaks.
		/// </summary>
		internal void LoadGroupByOption(ReportGroup reportGroup, PredefinedReportGroup predefinedReportGroup)
		{
			var groupByOption = reportGroup ?? new ReportGroup();

			foreach (UltraGridRow ultraGridRow in _sortOnDirectionDropDownList.Rows)
			{
				if ((SortDirection)ultraGridRow.Cells["Direction"].Value == groupByOption.SortDirection)
				{
					ultraGridRow.Activate();

					break;
				}
			}

			var groupBy = string.Empty;
			var isHardCoded = false;
			if (predefinedReportGroup != null && predefinedReportGroup.GroupBy.Length > 0)
			{
				groupBy = predefinedReportGroup.GroupBy;
				isHardCoded = true;
			}
			else if (groupByOption.GroupBy.Length > 0)
			{
				groupBy = groupByOption.GroupBy;
			}

			var found = false;
			if (groupBy.Length > 0)
			{
				foreach (UltraGridRow ultraGridRow in _groupByDropDownList.Rows)
				{
					if (ultraGridRow.Cells["Variable"].Text == groupBy)
					{
						ultraGridRow.Activate();

						// Calls the one-argument private overload below, not the public
						// two-argument method.
						EnableGroupByDropDownList(isHardCoded);

						found = true;

						break;
					}
				}
			}
			if (found == false)
			{
				_groupByDropDownList.Rows[0].Activate();
				EnableGroupByDropDownList(isHardCoded);

				return;
			}

			found = false;
			foreach (UltraGridRow ultraGridRow in _sortOnDropDownList.Rows)
			{
				if (ultraGridRow.Cells["Variable"].Text == groupByOption.SortOn)
				{
					ultraGridRow.Activate();

					found = true;

					break;
				}
			}

			// Falls back to the first sort field when the saved SortOn is missing from the list.
			if (found == false && _sortOnDropDownList.Rows.Count > 0)
			{
				_sortOnDropDownList.Rows[0].Activate();
			}

			if (_enablePageBreaks)
			{
				_pageBreaksCheckbox.Checked = groupByOption.PageBreaks;
			}
		}

		/// <summary>
		/// Needs an active group-by row. Its child sort rows are copied into a new
		/// Description/Variable table because the sort-on list binds to a flat table, not to the
		/// child band.
		/// </summary>
		internal void UpdateGroupBySort()
		{
			var dataTable = InvariantCulture.NewDataTable(null);
			var descriptionColumn = dataTable.Columns.Add("Description");
			var variableColumn = dataTable.Columns.Add("Variable");

			var detailByActiveRow = (UltraDataRow) _groupByDropDownList.ActiveRow.ListObject;
			var sortRows = detailByActiveRow.GetChildRows(GetGroupSortBandName(_groupLevel));

			AppendSortingRowsPerformanceImprovement(sortRows);

			foreach (UltraDataRow sortRow in sortRows)
			{
				var dataRow = dataTable.NewRow();
				dataRow[descriptionColumn] = sortRow[descriptionColumn.ColumnName];
				dataRow[variableColumn] = sortRow[variableColumn.ColumnName];

				dataTable.Rows.Add(dataRow);
			}

			_sortOnDropDownList.DataSource = dataTable;
			// With no sort fields, the sort lists are disabled and page breaks are turned off, so
			// BuildGroupByOption reads no stale checkbox state.
			if (_sortOnDropDownList.Rows.Count == 0)
			{
				_sortOnDropDownList.Enabled = false;
				_sortOnDirectionDropDownList.Enabled = false;

				if (_enablePageBreaks)
				{
					_pageBreaksCheckbox.Checked = false;
					_pageBreaksCheckbox.Enabled = false;
				}
			}
			else
			{
				var sortOnRow = _sortOnDropDownList.Rows[0];
				sortOnRow.Activate();

				// A single sort field stays selected but cannot be changed.
				_sortOnDropDownList.Enabled = _sortOnDropDownList.Rows.Count > 1;
				// Only the first, auto-selected row is checked. When it is that schedule-entry
				// start column, the direction cannot be changed.
				_sortOnDirectionDropDownList.Enabled = sortOnRow.Cells["Variable"].Text != "[Schedule Entry schedule entry start utc(Schedule Entry)]";

				if (_enablePageBreaks)
				{
					_pageBreaksCheckbox.Enabled = true;
				}
			}
		}

		internal static void RefreshCaptionLabelTextList()
		{
			// The plural client term feeds captions 2 and 3, so the list follows the current
			// glossary whenever it is rebuilt.
			var clientPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural;

			var captionLabelTextList = new List<string>();

			captionLabelTextList.Add(ReportStrings.ReportOption_DetailBy);                                                // 0
			captionLabelTextList.Add(ReportStrings.ReportOption_GroupBy);                                                 // 1
			captionLabelTextList.Add(StringFormatter.Format(ReportStrings.ReportOption_Format_GroupClientsBy, clientPlural));  // 2
			captionLabelTextList.Add(clientPlural);                                                                       // 3
			captionLabelTextList.Add(ReportStrings.ReportOption_GroupDetailBy);                                           // 4

			// Replaces the shared list for all controllers at once.
			_captionLabelTextList = captionLabelTextList.AsReadOnly();
		}

		internal static string GetGroupByBandName(int groupLevel)
		{
			// For example, level 0 gives "DetailByList" and level 3 gives "Group3ByList";
			// GetGroupSortBandName below follows the same pattern.
			return groupLevel == 0 ? "DetailByList" : InvariantCulture.Format("Group{0}ByList", groupLevel);
		}

		internal static string GetGroupSortBandName(int groupLevel)
		{
			return groupLevel == 0 ? "DetailBySort" : InvariantCulture.Format("Group{0}BySort", groupLevel);
		}

		private void EnableGroupByDropDownList(bool isHardCoded)
		{
			if (isHardCoded)
			{
				_groupByDropDownList.Enabled = false;
			}
			else
			{
				// When the group-by is not predefined, the list is enabled only if it offers more
				// than one choice.
				_groupByDropDownList.Enabled = _groupByDropDownList.Rows.Count > 1;
			}
		}

		private void DropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The group-by and sort-on lists both use this handler. It hides headers and the
			// Variable value column in the first band, leaving only Description visible.
			e.Layout.Bands[0].ColHeadersVisible = false;
			e.Layout.Bands[0].Columns["Variable"].Hidden = true;
		}

		#endregion
	}
}

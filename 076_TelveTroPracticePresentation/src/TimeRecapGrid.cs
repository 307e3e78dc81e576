/*
 * Shows a per-day recap of one staff member's hours for a date range picked in an embedded
 * date-range control. A range change calls RefreshData, which loads a DataTable through
 * TimeRecapData and binds it to the grid as a view sorted by day. The grid's InitializeLayout
 * handler then applies each column's caption, width, hour formatting and summary from
 * ColumnConfigurations. It also shows or hides the target and comp columns according to the
 * staff-management licence. PerformTranslation reapplies captions and labels after a language
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Portlets;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation
{
	public class TimeRecapGrid : System.Windows.Forms.UserControl, ITranslator
	{
		/// <summary>
		/// Pixel width given to every configured column.
		/// </summary>
		private const int ColumnWidth = 95;

		/// <summary>
		/// Last loaded recap, or null until the first load; it is kept between refreshes so its
		/// rows can be cleared when the staff key or date is missing.
		/// </summary>
		private DataTable _dataTable;
		private System.ComponentModel.IContainer components;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
		private TelveTro.Practice.Controls.CustomDateRangeControl _dateRangeControl;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem printGridToolStripMenuItem;

		public TimeRecapGrid()
		{
			// The grid effects are applied after InitializeComponent because _grid is created
			// there.
			InitializeComponent();
			GridEffects.ApplyStandardEffect(_grid);
			GridEffects.ApplyReadOnlyEffect(_grid);
			GridEffects.ApplySingleRowSelectEffect(_grid);
		}

		#region Public Properties

		/// <summary>
		/// While null, RefreshData loads nothing.
		/// </summary>
		[System.ComponentModel.Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int? StaffKey { get; set; }

		/// <summary>
		/// Stored as the date-range control's BaseDate; RefreshData loads only when it is set.
		/// </summary>
		[System.ComponentModel.Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime? SheetDate
		{
			get { return _dateRangeControl.BaseDate; }
			set { _dateRangeControl.BaseDate = value; }
		}

		[System.ComponentModel.Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable<DateRangeCalculator> CustomComboContent
		{
			get { return _dateRangeControl.CustomComboContent; }
			set { _dateRangeControl.CustomComboContent = value; }
		}

		/// <summary>
		/// Passed to the date-range control, and also used as the prefix of the grid settings key
		/// built in _grid_InitializeLayout.
		/// </summary>
		public string StringSettingsKey
		{
			get { return _dateRangeControl.StringSettingsKey; }
			set { _dateRangeControl.StringSettingsKey = value; }
		}

		#endregion

		#region Column Configuration

		/// <summary>
		/// Rebuilt on every access. Each entry pairs a column key with two actions: the first sets
		/// only the header caption, and the second sets width, alignment, formatting and summary.
		/// </summary>
		private static IEnumerable<ColumnConfiguration> ColumnConfigurations
		{
			get
			{
				return new List<ColumnConfiguration>
			       	{
			       		new ColumnConfiguration("day",
			       		                        col =>
			       		                        	{
			       		                        		col.Header.Caption = PresentationStrings.TimeRecapGrid_DayColumnHeader;
			       		                        	},
			       		                        col =>
			       		                        	{
			       		                        		col.Width = ColumnWidth;
			       		                        		col.CellAppearance.TextHAlign = HAlign.Right;
			       		                        		// The check keeps the day column's formula summary,
			       		                        		// which carries only the totals label, to a single
			       		                        		// instance when the layout is initialised more than
			       		                        		// once.
			       		                        		if (!col.Band.Summaries.Exists("totals"))
			       		                        		{
			       		                        			var ruleSummarySettings = col.Band.Summaries.Add("totals", SummaryType.Formula, col);
			       		                        			ruleSummarySettings.DisplayFormat = PresentationStrings.TimeRecapGrid_TotalsSummaryBandHeader;
			       		                        			ruleSummarySettings.Appearance.TextHAlign = HAlign.Right;
			       		                        		}
			       		                        		// With an en-US short date pattern of "M/d/yyyy",
			       		                        		// this gives "ddd M/d/yyyy", which puts the
			       		                        		// abbreviated weekday before the date.
			       		                        		col.Format = "ddd " + Formatter.CurrentCulture.DateTimeFormat.ShortDatePattern;
			       		                        		col.FormatInfo = Formatter.CurrentCulture;
			       		                        	}),
			       		new ColumnConfiguration(
			       			"target_billable_hours",
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_TargetBillableHrsColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					AddSummary(col, false);
			       				}),
			       		new ColumnConfiguration(
			       			TimeRecapData.ColumnNames.Billable,
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_BillableColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					AddSummary(col, false);
			       				}),
			       		new ColumnConfiguration(
			       			TimeRecapData.ColumnNames.NonBillable,
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_NonbillableColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					AddSummary(col, false);
			       				}),
			       		new ColumnConfiguration(
			       			TimeRecapData.ColumnNames.Administrative,
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_AdministrativeColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					AddSummary(col, false);
			       				}),
			       		new ColumnConfiguration(
							"comp_time",
							col =>
								{
									col.Header.Caption = PresentationStrings.TimeRecapGrid_CompUsedColumnHeader;
								},
							col =>
								{
									col.Width = ColumnWidth;
									col.CellAppearance.TextHAlign = HAlign.Right;
									GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
									AddSummary(col, false);
								}),
			       		new ColumnConfiguration(
			       			"target_hours",
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_TargetWorkHoursColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					// Target work hours and total hours are the only two summaries
			       					// drawn in highlight colours.
			       					AddSummary(col, true);
			       				}),
			       		new ColumnConfiguration(
			       			TimeRecapData.ColumnNames.TotalHours,
			       			col =>
			       				{
			       					col.Header.Caption = PresentationStrings.TimeRecapGrid_TotalHoursColumnHeader;
			       				},
			       			col =>
			       				{
			       					col.Width = ColumnWidth;
			       					col.CellAppearance.TextHAlign = HAlign.Right;
			       					GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
			       					AddSummary(col, true);
			       				}),
			       	};
			}
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Grid settings are detached while the columns are configured and reattached at the
			// end of this handler.
			_grid.GridSettings = null;

			e.Layout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;
			e.Layout.Override.SummaryDisplayArea = SummaryDisplayAreas.TopFixed;
			e.Layout.Override.BorderStyleSummaryValue = UIElementBorderStyle.Dotted;

			var primaryBand = e.Layout.Bands[0];

			GridEffects.InitializeLayout(primaryBand, ColumnConfigurations);

			// Both branches set Hidden explicitly, so every layout pass shows or hides the three
			// columns according to the current licence.
			if (ServiceManager.CurrentDataService.License.IsStaffManagementEnabled)
			{
				// show workable columns
				primaryBand.Columns["target_hours"].Hidden = false;
				primaryBand.Columns["target_billable_hours"].Hidden = false;
				primaryBand.Columns["comp_time"].Hidden = false;
			}
			else
			{
				// hide all but the absolute needed columns if not
				primaryBand.Columns["target_hours"].Hidden = true;
				primaryBand.Columns["target_billable_hours"].Hidden = true;
				primaryBand.Columns["comp_time"].Hidden = true;
			}

			// The key is StringSettingsKey followed by the control's Name, e.g. "Recap" +
			// "TimeRecapGrid" gives "RecapTimeRecapGrid"; a null StringSettingsKey leaves just the
			// Name.
			_grid.GridSettings = new CommonGridSettings(StringSettingsKey + Name);
		}

		/// <summary>
		/// Adds a numeric summary to the column's band; when highlight is true, it uses the system
		/// tooltip background and text colours.
		/// </summary>
		private static void AddSummary(UltraGridColumn column, bool highlight)
		{
			var ruleSummarySettings = GridEffects.AddColumnHashNumeric(column, SheetEntryEntity.UnitsColumnDescriptor, column.Band.Summaries);
			if (highlight)
			{
				ruleSummarySettings.Appearance.BackColor = SystemColors.Info;
				ruleSummarySettings.Appearance.ForeColor = SystemColors.InfoText;
			}
		}

		#endregion

		#region Events

		private void _dateRangeControl_DateRangeChanged(object sender, EventArgs e)
		{
			RefreshData();
		}

		#endregion

		/// <summary>
		/// With both a staff key and a date, the table is replaced by a fresh query for the
		/// computed range. Without them, an earlier table only has its rows cleared, and the grid
		/// is rebound to the now-empty view. If nothing was ever loaded, nothing is bound.
		/// </summary>
		public void RefreshData()
		{
			if (StaffKey.HasValue && SheetDate != null)
			{
				var dateRange = _dateRangeControl.CalculateDates();
				var dataService = ServiceManager.CurrentDataService;
				_dataTable = TimeRecapData.GetTimeRecapWithCompTime(dataService, dateRange, StaffKey.Value, dataService.License.IsStaffManagementEnabled);
			}
			else if (_dataTable != null)
			{
				_dataTable.Clear();
			}

			if (_dataTable != null)
			{
				// The view has no row filter, is sorted by day ascending, and shows only current
				// rows.
				_grid.DataSource = new DataView(_dataTable, string.Empty, "day ASC", DataViewRowState.CurrentRows);
				_grid.DataBind();
			}
		}

		/// <summary>
		/// Walks the rows in grid order and deselects each row before the first match, then stops
		/// there. Rows after the match keep their previous selection state.
		/// </summary>
		public void SelectRow(DateTime date)
		{
			foreach (UltraGridRow row in _grid.Rows)
			{
				// Equals compares the boxed values, so the date must equal the stored day exactly,
				// including its time part. A DBNull day never matches.
				if (Equals(((DataRowView) row.ListObject).Row["day"], date))
				{
					_grid.ActiveRow = row;
					row.Selected = true;
					break;
				}
				row.Selected = false;
			}
		}

		public void LoadFilterSelection()
		{
			// Delegates to the date-range control, which owns the saved filter choice.
			_dateRangeControl.LoadFilterSelection();
		}

		private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Prints with every row property category included.
			_grid.PrintPreviewSafely(RowPropertyCategories.All);
		}

		public void PerformTranslation()
		{
			// Before any data is bound there may be no band; in that case only the menu text below
			// is translated.
			var band = _grid.DisplayLayout.Bands.FirstOrDefault();
			if (band != null)
			{
				GridEffects.PerformTranslation(band, ColumnConfigurations);
				// The totals label is set only when the summary is first created, so it has to be
				// refreshed here separately.
				if (band.Summaries.Exists("totals"))
				{
					band.Summaries["totals"].DisplayFormat = PresentationStrings.TimeRecapGrid_TotalsSummaryBandHeader;
				}
			}
			// The menu item gets its text only here, because the designer sets no text for it.
			printGridToolStripMenuItem.Text = PresentationStrings.TimeRecapGrid_PrintGridMenuItemText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The date-range control is added last, so it is docked first at the top, and the filled
		/// grid takes the space below it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.printGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._dateRangeControl = new TelveTro.Practice.Controls.CustomDateRangeControl();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.ContextMenuStrip = this.contextMenuStrip1;
			this._grid.DisplayLayout.MaxColScrollRegions = 1;
			this._grid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
			appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._grid.DisplayLayout.Override.RowAppearance = appearance2;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(0, 27);
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size(523, 331);
			this._grid.TabIndex = 0;
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.printGridToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(125, 26);
			// 
			// printGridToolStripMenuItem
			// 
			this.printGridToolStripMenuItem.Name = "printGridToolStripMenuItem";
			this.printGridToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
			this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
			// 
			// _dateRangeControl
			// 
			this._dateRangeControl.AutoSize = true;
			this._dateRangeControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._dateRangeControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._dateRangeControl.Location = new System.Drawing.Point(0, 0);
			this._dateRangeControl.MaximumSize = new System.Drawing.Size(523, 27);
			this._dateRangeControl.Name = "_dateRangeControl";
			this._dateRangeControl.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this._dateRangeControl.Size = new System.Drawing.Size(523, 27);
			this._dateRangeControl.StringSettingsKey = null;
			this._dateRangeControl.TabIndex = 1;
			this._dateRangeControl.DateRangeChanged += new System.EventHandler(this._dateRangeControl_DateRangeChanged);
			// 
			// TimeRecapGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Controls.Add(this._dateRangeControl);
			this.Name = "TimeRecapGrid";
			this.Size = new System.Drawing.Size(523, 358);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

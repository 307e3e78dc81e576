/*
 * A tab page control that lets the user select clients in a multi-select grid and builds statement
 * report requests for them. On load it sets up the grid columns and binds the format override
 * drop-down to top-level statement report definitions from the current data service. IsLoaded is
 * true once that drop-down has a data source. PrepareToAddReportRequests requires IsLoaded and
 * captures the grid's user options once; AddReportRequest is then called per row, reusing those
 * options together with the selected format override. SetLinkInfo reloads the drop-down and clears
 * a selection that no longer exists. StatementInvoiceRowComparer orders grid rows by cell text and
 * breaks ties by band key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Practice.Billing;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using ColumnStyle = System.Windows.Forms.ColumnStyle;

namespace TelveTro.Practice.Presentation.File
{
	internal class StatementsTabPageControl : PrintInvoiceStatementTabPageControl, ITranslator
	{
		private IDataService _dataService;
		/// <summary>
		/// Set by PrepareToAddReportRequests and reused by every following AddReportRequest call,
		/// so options are captured once per batch.
		/// </summary>
		private UserReportOptions _userOptionsForReportRequests;
		private TableLayoutPanel _tableLayoutPanel;
		private UltraButton _optionsButton;
		private CaptionLabel _formatOverrideLabel;
		private CommonDropDownList _formatOverrideDropDownList;
		private PrintStatementGrid _printSelectionGrid;

		public StatementsTabPageControl()
		{
			this.InitializeComponent();

			this.Initialize(this._printSelectionGrid);
		}

		/// <summary>
		/// Raises the Control.Load event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// In the designer there is no data service, so the grid and data setup is skipped.
			if (this.DesignMode)
			{
				return;
			}

			// Column keys map to widths. For example, client__description gets 100 and each other
			// listed column gets 50.
			this._printSelectionGrid.InitializeForMultiSelection(
				this.AdjustSelectedRowsCount,
				this.PrintInvoiceStatementPresenter,
				"PrintStatementsGrid",
				gridColumns: new Dictionary<string, int>
				{
					["client__client_id"] = 50,
					["client__description"] = 100,
					["client__office__office_id"] = 50,
					["client__partner__staff__staff_id"] = 50,
					["client__manager__staff__staff_id"] = 50,
					["oldest_balance_days"] = 50,
					["posted_open_amount"] = 50
				});

			//******* FormatOverride data source, columns and layout
			this._formatOverrideDropDownList.DisplayMember = "description";
			// Max length of the text box portion of the grid is equal to the column description
			this._formatOverrideDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
			this._formatOverrideDropDownList.ValueMember = "report_definition_KEY";

			// Stored before LoadFormatOverrideDataSource, which queries through it.
			this._dataService = ServiceManager.CurrentDataService;

			this.LoadFormatOverrideDataSource();

			// If the Options button has been translated, let's make explicit call to translate the grid.
			if (this._optionsButton.Text.Length > 0)
			{
				// Non-empty button text means PerformTranslation already ran before load, when
				// IsLoaded was still false and the grid part was skipped. This call catches the
				// grid up.
				this._printSelectionGrid.PerformTranslation();
			}
		}

		#region ITranslator Members

		/// <summary>
		/// This may run before OnLoad. In that case the grid rebuild is skipped and OnLoad later
		/// translates the grid instead.
		/// </summary>
		public void PerformTranslation()
		{
			// No need to call if this control is not loaded or if we called syncronously above and the control is not yet loaded.
			if (this.IsLoaded)
			{
				//******* Grid columns, band, sort indicators
				this._printSelectionGrid.BuildUserOptions(false, true);
			}

			//******* Local control
			this._optionsButton.Text = Strings.StatementsTabPageControl_Options;
			this._formatOverrideLabel.Text = Strings.StatementsTabPageControl_FormatOverride;

			// We want to set the OnTheFlyStrings to standard so the display text will show when "Standard" is selected in the drop down.
			this._formatOverrideDropDownList.OnTheFlyStrings = new FormatOnTheFlyStrings();
		}

		#endregion

		#region Events Handlers

		/// <summary>
		/// Event handler for the Options button.  Will display the statement options form.
		/// </summary>
		private void OptionsButton_Click(object sender, System.EventArgs e)
		{
			// The grid data is refreshed only when the options form closes with OK.
			StatementOptionsForm optionsForm = new StatementOptionsForm(this.PrintInvoiceStatementPresenter);

			if (optionsForm.ShowDialog(this) == DialogResult.OK)
			{
				this._printSelectionGrid.RefreshDataForEvent();
			}
		}

		/// <summary>
		/// Event handler to hide the columns of the default datarow.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The arguments</param>
		private void FormatOverrideDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Only the description column stays visible, sorted ascending. The key column is
			// hidden but still serves as the ValueMember.
			e.Layout.Bands[0].ColHeadersVisible = false;

			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == "description")
				{
					column.SortIndicator = SortIndicator.Ascending;
				}
				else
				{
					column.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Clear text if nothing is selected.
		/// </summary>
		private void FormatOverrideDropDownList_Validated(object sender, System.EventArgs e)
		{
			// With RequireValidEntry set, typed text that matched no entry leaves Value null. That
			// stray text is cleared so it does not appear to be a selection.
			if (this._formatOverrideDropDownList.Value == null && this._formatOverrideDropDownList.Text.Length > 0)
			{
				this._formatOverrideDropDownList.Text = string.Empty;
			}
		}

		#endregion

		private void LoadFormatOverrideDataSource()
		{
			// Keeps only Statement report definitions that have no parent, and drops every field
			// except the key and description, which match ValueMember and DisplayMember.
			this._formatOverrideDropDownList.DataSource = this._dataService.QueryTable(
				Entities.ReportDefinition
					.Restrict(Fields.ReportTypeKey == (Expression)ReportType.Statement)
					.Restrict(Fields.ParentReportDefinitionKey.IsNull())
					.DropAllBut(
						Fields.ReportDefinitionKey,
						Fields.Description));
		}

		internal void PrepareToAddReportRequests()
		{
			// Without a loaded drop-down the grid is not initialised, so building options is
			// refused.
			if (!this.IsLoaded)
			{
				throw new InvalidOperationException();
			}

			this._userOptionsForReportRequests = this._printSelectionGrid.BuildUserOptions(false);
		}

		internal void AddReportRequest(DataSet reportInformation, UltraGridRow gridRow)
		{
			ReportRequestBuilder.BuildStatementRequest(
				reportInformation,
				ReportRequestBuilder.GetInvoiceStatementDataRow(gridRow),
				this._formatOverrideDropDownList.Value,
				this._userOptionsForReportRequests);
		}

		internal void GetLinkInfo(StatementsTabPageLinkInfo statementsTabPageLinkInfo)
		{
			// Link info is keyed on the client_KEY column of the selected rows.
			base.GetLinkInfo(statementsTabPageLinkInfo, "client_KEY");
		}

		internal new void SetLinkInfo(StatementsTabPageLinkInfo statementsTabPageLinkInfo)
		{
			base.SetLinkInfo(statementsTabPageLinkInfo);

			if (this.IsLoaded)
			{
				this.LoadFormatOverrideDataSource();

				// After the reload, a previously chosen key that no row's report_definition_KEY
				// equals is reset to null. For example, if key 7 was selected and definition 7 no
				// longer exists, the selection becomes empty.
				if (this._formatOverrideDropDownList.Value != null && !this._formatOverrideDropDownList.Rows.Any(row => this._formatOverrideDropDownList.Value.Equals(row.Cells["report_definition_KEY"].Value)))
				{
					this._formatOverrideDropDownList.Value = null;
				}
			}
		}

		private bool IsLoaded
		{
			get
			{
				// OnLoad assigns the data source, so a non-null source marks the control as
				// loaded.
				return this._formatOverrideDropDownList.DataSource != null;
			}
		}

		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            _tableLayoutPanel = new TableLayoutPanel();
            _optionsButton = new UltraButton();
            _formatOverrideLabel = new CaptionLabel();
            _formatOverrideDropDownList = new CommonDropDownList();
            _printSelectionGrid = new PrintStatementGrid();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_formatOverrideDropDownList).BeginInit();
            SuspendLayout();
            //
            // _tableLayoutPanel
            //
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel.ColumnCount = 3;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_optionsButton, 1, 0);
            _tableLayoutPanel.Controls.Add(_formatOverrideLabel, 0, 1);
            _tableLayoutPanel.Controls.Add(_formatOverrideDropDownList, 1, 1);
            _tableLayoutPanel.Dock = DockStyle.Right;
            _tableLayoutPanel.Location = new System.Drawing.Point(560, 4);
            _tableLayoutPanel.Margin = new Padding(0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new Padding(8, 0, 8, 8);
            _tableLayoutPanel.RowCount = 2;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _tableLayoutPanel.Size = new System.Drawing.Size(248, 64);
            _tableLayoutPanel.TabIndex = 1;
            //
            // _optionsButton
            //
            _optionsButton.AutoSize = true;
            _optionsButton.Dock = DockStyle.Right;
            _optionsButton.Location = new System.Drawing.Point(165, 4);
            _optionsButton.Margin = new Padding(0, 4, 0, 5);
            _optionsButton.MinimumSize = new System.Drawing.Size(75, 23);
            _optionsButton.Name = "_optionsButton";
            _optionsButton.Size = new System.Drawing.Size(75, 23);
            _optionsButton.TabIndex = 0;
            _optionsButton.Click += OptionsButton_Click;
            //
            // _formatOverrideLabel
            //
            _formatOverrideLabel.AutoSize = true;
            _formatOverrideLabel.Dock = DockStyle.Fill;
            _formatOverrideLabel.Location = new System.Drawing.Point(8, 32);
            _formatOverrideLabel.Margin = new Padding(0, 0, 4, 1);
            _formatOverrideLabel.Name = "_formatOverrideLabel";
            _formatOverrideLabel.Size = new System.Drawing.Size(108, 23);
            _formatOverrideLabel.TabIndex = 1;
            //
            // _formatOverrideDropDownList
            //
            _formatOverrideDropDownList.AllowAdd = false;
            _formatOverrideDropDownList.AllowNull = DefaultableBoolean.True;
            _formatOverrideDropDownList.AllowPopupMenu = false;
            _formatOverrideDropDownList.AllowShrinkingList = false;
            _formatOverrideDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            _formatOverrideDropDownList.Cursor = Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            _formatOverrideDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            _formatOverrideDropDownList.Dock = DockStyle.Fill;
            _formatOverrideDropDownList.Location = new System.Drawing.Point(120, 32);
            _formatOverrideDropDownList.Margin = new Padding(0, 0, 0, 2);
            _formatOverrideDropDownList.Name = "_formatOverrideDropDownList";
            _formatOverrideDropDownList.RequireValidEntry = true;
            _formatOverrideDropDownList.Size = new System.Drawing.Size(120, 22);
            _formatOverrideDropDownList.TabIndex = 2;
            _formatOverrideDropDownList.InitializeLayout += FormatOverrideDropDownList_InitializeLayout;
            _formatOverrideDropDownList.Validated += FormatOverrideDropDownList_Validated;
            //
            // _printSelectionGrid
            //
            _printSelectionGrid.AddControlToTopPanel(_tableLayoutPanel);
            _printSelectionGrid.Dock = DockStyle.Fill;
            _printSelectionGrid.Location = new System.Drawing.Point(0, 0);
            _printSelectionGrid.Name = "_printSelectionGrid";
            _printSelectionGrid.Size = new System.Drawing.Size(808, 472);
            _printSelectionGrid.TabIndex = 2;
            //
            // StatementsTabPageControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_printSelectionGrid);
            Name = "StatementsTabPageControl";
            Controls.SetChildIndex(_printSelectionGrid, 0);
            Size = new System.Drawing.Size(808, 472);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_formatOverrideDropDownList).EndInit();
            ResumeLayout(false);
            PerformLayout();
		}

	}

	/// <summary>
	/// Specialization of BillingSelectionLinkInfo for the statements tab page.
	/// </summary>
	internal class StatementsTabPageLinkInfo : BillingSelectionLinkInfo
	{
	}

	public class StatementInvoiceRowComparer :
		IComparer
	{
		private readonly string _primarySortColumnName;
		private readonly string _secondarySortColumnName;

		public StatementInvoiceRowComparer(string primarySortColumnName, string secondarySortColumnName)
		{
			this._primarySortColumnName = primarySortColumnName;
			this._secondarySortColumnName = secondarySortColumnName;
		}

		/// <summary>
		/// Method to Compare rows.
		/// </summary>
		public int Compare(object x, object y)
		{
			// A null argument or any non-UltraGridRow object fails the cast and raises
			// ArgumentException.
			UltraGridRow row1 = x as UltraGridRow;
			UltraGridRow row2 = y as UltraGridRow;

			if ((row1 == null) || (row2 == null))
				throw new ArgumentException("The arguments passed in must be of type UltraGridRow");

			// Compares displayed cell text with the current culture. The secondary column is
			// consulted only if it is non-null and the primary texts tie. For example, two rows
			// both showing "Smith" with no secondary column fall through to the band key
			// comparison.
			Comparer comparer = new Comparer(Formatter.CurrentCulture);
			int comparisonValue = comparer.Compare(row1.Cells[this._primarySortColumnName].Text, row2.Cells[this._primarySortColumnName].Text);

			if (this._secondarySortColumnName != null && comparisonValue == 0)
			{
				comparisonValue = comparer.Compare(row1.Cells[this._secondarySortColumnName].Text, row2.Cells[this._secondarySortColumnName].Text);
			}

			if (comparisonValue == 0)
			{
				comparisonValue = comparer.Compare(row1.Band.Key, row2.Band.Key);
			}

			return comparisonValue;
		}
	}
}

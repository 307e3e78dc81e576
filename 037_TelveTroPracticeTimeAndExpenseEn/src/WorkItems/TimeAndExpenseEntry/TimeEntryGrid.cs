using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;


namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using Settings = TelveTro.PracticeSchema.Settings;

	/// <summary>
	/// The Time Entry SmartGrid implementation which implements the customer behavior of an Time Entry caption
	/// </summary>
	public class TimeEntryGrid : TimeExpenseEntrySmartGridBase
	{
		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		#endregion


		private StaffBillingRatesSearchTextBox _billingRatesList;
		private UltraTextEditor _readOnlyBillingRateEditor;


		/// <summary>
		/// Required for Windows.Forms Class Composition Designer support
		/// </summary>
		public TimeEntryGrid() : base()
		{
			InitializeComponent();
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
		}
		#endregion Component Designer generated code


		/// <summary>
		/// Called when the grid [layout] is initialized.
		/// </summary>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			// Layouts for any band other than Sheet_Entry are skipped entirely, so neither the
			// base layout nor the saved grid settings are applied to them.
			if (DisplayLayout.Bands[0].Key != "Sheet_Entry")
				return;

			if (DesignMode)
				return;

            // Base layout runs before the saved settings so that stored user settings are applied
            // on top of the defaults.
            base.OnInitializeLayout(e);
			SetGridSettings(e.Layout, "TimeEntry.TimeEntryGrid.1");
		}

		//****************************************************************************
		/// <summary>
		/// Called when the columns of the grid needs to be setup.
		/// </summary>
		/// <param name="columns">Columns to be set up</param>
		/// ------------------------------------------------------------------------
		protected override void InitializeColumns(ColumnsCollection columns)
		{
			base.InitializeColumns(columns);
			bool projectManagementLicensed = ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
			// Solution columns stay hidden when project management is unlicensed, whatever the
			// user preference says.
			columns[ProjectSolutionColumnKey].Hidden = (!projectManagementLicensed || Settings.UserPreferences.Instance.EntryProjectSolutionButtonHide);
			columns[TaskSolutionColumnKey].Hidden = (!projectManagementLicensed || Settings.UserPreferences.Instance.EntryTaskSolutionButtonHide);
		}


		/// <summary>
		/// Created lazily on first use and added hidden to the grid's Controls, so the grid owns it
		/// and disposes it along with itself.
		/// </summary>
		protected override StaffBillingRatesSearchTextBox BillingRatesList
		{
			get
			{
				if (_billingRatesList == null)
				{
					// AllowUnmatchedText lets a cell keep text that does not match any listed
					// rate.
					_billingRatesList = new StaffBillingRatesSearchTextBox
					{
						DescriptionMember = "billing_rate_type__description",
						KeyMember = StaffBillingRateEntity.StaffBillingRateKey,
						Visible = false,
						AllowUnmatchedText = true
					};
					Controls.Add(_billingRatesList);
				}
				return _billingRatesList;
			}
		}

		protected override UltraTextEditor ReadOnlyBillingRatesEditor
		{
			get
			{
				if (_readOnlyBillingRateEditor == null)
				{
					// Hidden editor, created once and owned through Controls like the rates list.
					_readOnlyBillingRateEditor = new UltraTextEditor
					{
						Visible = false
					};
					Controls.Add(_readOnlyBillingRateEditor);
				}
				return _readOnlyBillingRateEditor;
			}
		}


		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="SmartGrid"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}

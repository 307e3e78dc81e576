/*
 * Opens a setup, service charge, receipt entry or time and expense screen for the record behind a
 * report row. AddFormulas picks the target screen, the security flag and up to four formulas from
 * the report's primary table, and for ledger entries also from the report definition, storing them
 * through Initialize. BuildDrillDown clones that template and evaluates the formulas for the
 * current row. Show turns the values into screen-specific link info and hands it to the hosting
 * screen container. The static ShowServiceCharge, ShowReceiptEntry and DoLink helpers are also
 * called by the invoice and ledger entry drill-downs.
 */
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.DrillDown
{
	#region Using Directives

	using TelveTro.Common.Controls.IUI;
	using TelveTro.Practice.Presentation.AssessServiceCharges;
	using TelveTro.Practice.Presentation.ReceiptEntry;
	using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	using TimeExpenseEntryLinkInfo = TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeExpenseEntryLinkInfo;
	using DrillDownTextBox = DataDynamics.ActiveReports.TextBox;

	#endregion
	#region File Summary
	//=======================================================
	//
	//
	// Class: DrillDownToScreenLink
	//
	//
	// Summary: This class is the drill down representation of
	// going to a screen from a report
	//
	//=======================================================
	#endregion
	class DrillDownToScreenLink : DrillDownBase
	{
		#region Private constants
		/// <summary>
		/// Selects the branch in Show; None and Setup both fall to the default branch, which opens
		/// _type with the primary key.
		/// </summary>
		private enum ScreenType
		{
			None,
			Setup,
			ServiceCharge,
			ReceiptEntry,
			TimeEntry
		}
		#endregion

		#region Private members
		/// <summary>
		/// Screen type to open for setup targets; it is also set for the other screen kinds, but
		/// Show reads it only in the default branch.
		/// </summary>
		Type _type;
		ScreenType _screenType;
		/// <summary>
		/// Any of these stays null when Initialize is given no formula for it, and the
		/// LinkInfoParameter helpers skip null parameters.
		/// </summary>
		LinkInfoParameter _controlDate;
		LinkInfoParameter _primaryKey;
		LinkInfoParameter _secondaryKey;
		LinkInfoParameter _selectedTab;
		#endregion

		#region Constructors

		internal DrillDownToScreenLink()
			: base(DrillDownClass.DrillDownToScreen)
		{
			this._screenType = ScreenType.None;
		}

		private DrillDownToScreenLink(DrillDownToScreenLink copy)
			: base(copy)
		{
			// Type and screen type are shared as they are, while parameters are recreated from
			// their formulas so each clone evaluates its own values.
			this._type = copy._type;
			this._screenType = copy._screenType;
			this._controlDate = LinkInfoParameter.Clone(copy._controlDate);
			this._primaryKey = LinkInfoParameter.Clone(copy._primaryKey);
			this._secondaryKey = LinkInfoParameter.Clone(copy._secondaryKey);
			this._selectedTab = LinkInfoParameter.Clone(copy._selectedTab);
		}
		#endregion

		#region Public Interface
		public override void AddFormulas(CustomReport customReport, DrillDownTextBox textBox)
		{
			this.ValidateDrillDownType(customReport);
			DrillDownSecurity security = customReport.DrillDownSecurity;

			// The table name decides both the destination and the formula item; for example Client
			// opens ClientSetupScreen under SetupClients with the key formula [Key(Client)], and
			// Engagement opens the same screen keyed by the engagement's client. Unknown tables
			// throw.
			switch (customReport.CustomLayout.SourceData.PrimaryTable)
			{
				case "Ledger_Entry":
					this.InitializeForLedgerEntry(customReport);
					break;
				case "Sheet_Entry":
				case "Billing_Worksheet":
					this.InitializeForSheetEntry(customReport);
					break;
				case "Activity":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ActivitySetupScreen), security.SetupActivities, "Activity");
					break;
				case "Activity_Category":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ActivityCategorySetupScreen), security.SetupGroupings, "Activity Category");
					break;
				case "Client":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ClientSetupScreen), security.SetupClients, "Client");
					break;
				case "Entity":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ClientEntitySetupScreen), security.SetupGroupings, "Entity");
					break;
				case "Engagement":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ClientSetupScreen), security.SetupClients, "Engagement client(Engagement)");
					break;
				case "Engagement_Template":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.EngagementTemplateScreen), security.SetupTemplatesEngagement, "Engagement Template");
					break;
				case "Engagement_Type":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.EngagementCategorySetupScreen), security.SetupGroupings, "Engagement Type");
					break;
				case "Project_Template":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.ProjectTemplateSetupScreen), security.SetupTemplatesProject, "Project Template");
					break;
				case "Department":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.StaffDepartmentSetupScreen), security.SetupGroupings, "Department");
					break;
				case "Staff":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.StaffSetupScreen), security.SetupStaff, "Staff");
					break;
				case "Staff_Level":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.StaffLevelSetupScreen), security.SetupGroupings, "Staff Level");
					break;
				case "Standard_Text":
					this.InitializeForSetupScreen(typeof(Presentation.Setup.StandardTextSetupScreen), security.SetupFirm, "Standard Text");
					break;
				default:
					throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedPrimaryTable);
			}

			// Registered after the switch because Initialize is what creates these parameters;
			// null ones are ignored.
			LinkInfoParameter.AddFormula(_controlDate, customReport);
			LinkInfoParameter.AddFormula(_primaryKey, customReport);
			LinkInfoParameter.AddFormula(_secondaryKey, customReport);
			LinkInfoParameter.AddFormula(_selectedTab, customReport);
		}

		public override DrillDownBase BuildDrillDown(TelveTro.Practice.Reports.Custom.CustomReport customReport)
		{
			DrillDownToScreenLink drillDownClone = new DrillDownToScreenLink(this);
			LinkInfoParameter.EvaluateFormula(drillDownClone._controlDate, customReport);
			LinkInfoParameter.EvaluateFormula(drillDownClone._primaryKey, customReport);
			LinkInfoParameter.EvaluateFormula(drillDownClone._secondaryKey, customReport);
			LinkInfoParameter.EvaluateFormula(drillDownClone._selectedTab, customReport);
			drillDownClone.SetDrillDownGuid();

			return drillDownClone;
		}
		#endregion

		#region Private Interface
		/// <summary>
		/// Only the primary and secondary keys are wrapped as [Key(...)], while control date and
		/// selected tab arrive as complete formula texts. A null argument leaves its parameter
		/// null.
		/// </summary>
		private void Initialize(ScreenType screenType, Type type, bool drillDownEnabled, string controlDate, string primaryKey, string secondaryKey, string selectedTab)
		{
			this._type = type;
			this._screenType = screenType;
			this._controlDate = controlDate == null ? null : new LinkInfoParameter(controlDate);
			this._primaryKey = primaryKey == null ? null : new LinkInfoParameter("[Key(" + primaryKey + ")]");
			this._secondaryKey = secondaryKey == null ? null : new LinkInfoParameter("[Key(" + secondaryKey + ")]");
			this._selectedTab = selectedTab == null ? null : new LinkInfoParameter(selectedTab);
			this.DrillDownEnabled = drillDownEnabled;
		}

		// The underlying report was either generated from a ledger entry directly or from its accounting entry lines,
		// which are one-to-one with the ledger entry.
		private void InitializeForLedgerEntry(CustomReport customReport)
		{
			// Ledger entry reports are told apart by the licensed report definition GUID, not by
			// table. The service charge journal opens service charges with only the entry date,
			// the receipt adjustment journal opens receipt entry with control date, ledger entry
			// key and a tab formula, and any other report throws.
			var reportDefinitionGuid = customReport.CustomLayout.LicenseReportDefinitionGuidValue;

			if (reportDefinitionGuid.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.ServiceChargeJournalGuid))
			{
				this.Initialize(ScreenType.ServiceCharge, typeof(AssessServiceChargesScreen),
					customReport.DrillDownSecurity.ActionsServiceCharge, "[Ledger Entry entry date(Ledger Entry)]", null, null, null);
			}
			else if (reportDefinitionGuid.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.ReceiptAdjustmentJournalGuid))
			{
				this.Initialize(ScreenType.ReceiptEntry, typeof(ReceiptEntryScreen),
					customReport.DrillDownSecurity.ActionsReceiptEntry, "[Ledger Entry control date(Ledger Entry)]", "Ledger Entry", null, "[Ledger Entry Is Not Receipt(Ledger Entry)]");
			}
			else
			{
				throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedParentReport);
			}
		}

		// This used to only exist for the Activity Journal, which uses the scope-based restrictions, but we had to create it for WIP Analysis by activity(Billing_Worksheet)
		private void InitializeForSheetEntry(CustomReport customReport)
		{
			// Billing_Worksheet reaches the sheet entry through its own relation, so every item is
			// rewritten; for that table the primary key becomes [Key(Billing Worksheet sheet
			// entry(Billing Worksheet))] and the staff key becomes [Key(Billing Worksheet
			// staff(Billing Worksheet))].
			bool isBillingWorksheet = customReport.CustomLayout.SourceData.PrimaryTable == "Billing_Worksheet";
			string sheetEntryItem = isBillingWorksheet ? "Billing Worksheet sheet entry(Billing Worksheet)" : "Sheet Entry";
			string staffItem = isBillingWorksheet ? "Billing Worksheet staff(Billing Worksheet)" : "Sheet Entry staff(Sheet Entry)";
			string expenseItem = isBillingWorksheet ? "[Billing Worksheet Is Activity Expense(Billing Worksheet)]" : "[Sheet Entry Activity Method Is Expense(Sheet Entry)]";

			this.Initialize(ScreenType.TimeEntry, typeof(TimeAndExpenseEntryScreen),
				customReport.DrillDownSecurity.ActionsTimeEntry, "[Sheet Entry sheet date(" + sheetEntryItem + ")]", sheetEntryItem, staffItem, expenseItem);
		}

		private void InitializeForSetupScreen(Type type, bool drillDownEnabled, string formulaItem)
		{
			// Setup screens need only the record key, with no date, secondary key or tab.
			this.Initialize(ScreenType.Setup, type, drillDownEnabled, null, formulaItem, null, null);
		}
		#endregion

		#region Internal Interface
		internal void Show(Control control)
		{
			switch (this._screenType)
			{
				case ScreenType.ServiceCharge:
					// No ledger entry is targeted here, so -1 is passed as the key together with
					// the evaluated entry date.
					ShowServiceCharge(control, this._controlDate.Value, -1);
					break;
				case ScreenType.ReceiptEntry:
					// The int casts unbox the evaluated values and throw InvalidCastException
					// unless each one is a boxed int.
					ShowReceiptEntry(control, this._controlDate.Value, (int)this._primaryKey.Value, (int)this._selectedTab.Value);
					break;
				case ScreenType.TimeEntry:
					// The outer link info opens its first tab, while the sheet date, entry key,
					// staff key and inner tab come from the row.
					var linkInfo = new TimeExpenseEntryLinkInfo();
					linkInfo.TabSelectedIndex = 0;
					linkInfo.TimeExpenseControlLinkInfo.SheetDate = this._controlDate.Value;
					linkInfo.TimeExpenseControlLinkInfo.SheetEntryKey = (int)this._primaryKey.Value;
					linkInfo.TimeExpenseControlLinkInfo.StaffKey = (int)this._secondaryKey.Value;
					linkInfo.TimeExpenseControlLinkInfo.TabSelectedIndex = (int)this._selectedTab.Value;
					linkInfo.DoLink(ScreenContainerPanel.GetMyScreenContainer(control));
					break;
				default:
					// The primary key value is passed unconverted as the initial item for the
					// setup screen.
					DrillDownToScreenLink.DoLink(control, this._type, new Presentation.Setup.SetupLinkInfo() { InitialItemKey = this._primaryKey.Value });
					break;
			}
		}

		internal static void ShowServiceCharge(Control control, object throughDate, int ledgerEntryKey)
		{
			AssessServiceChargesLinkInfo linkInfo = new AssessServiceChargesLinkInfo();
			linkInfo.ThroughDate = throughDate;
			linkInfo.LedgerEntryKey = ledgerEntryKey;
			DrillDownToScreenLink.DoLink(control, typeof(AssessServiceChargesScreen), linkInfo);
		}

		internal static void ShowReceiptEntry(Control control, object controlDate, int ledgerEntryKey, int selectedTabIndex)
		{
			ReceiptEntryLinkInfo linkInfo = new ReceiptEntryLinkInfo();
			// The outer screen always opens its first tab, and the caller's index selects the tab
			// inside receipt and adjustment entry.
			linkInfo.SelectedTabIndex = 0;
			// Unboxing to DateTime? accepts null or a boxed DateTime and throws for any other
			// type.
			linkInfo.ReceiptAdjustmentEntryLinkInfo.ControlDate = (DateTime?)controlDate;
			linkInfo.ReceiptAdjustmentEntryLinkInfo.LedgerEntryKey = ledgerEntryKey;
			linkInfo.ReceiptAdjustmentEntryLinkInfo.SelectedTabIndex = selectedTabIndex;
			DrillDownToScreenLink.DoLink(control, typeof(ReceiptEntryScreen), linkInfo);
		}

		internal static void DoLink(Control control, Type type, object linkInfo)
		{
			// Navigation goes through the screen container that hosts the control, which opens the
			// given screen type with the link info.
			ScreenContainerPanel myScreenContainer = ScreenContainerPanel.GetMyScreenContainer(control);
			myScreenContainer.DoLink(type, linkInfo);
		}
		#endregion
	}
}

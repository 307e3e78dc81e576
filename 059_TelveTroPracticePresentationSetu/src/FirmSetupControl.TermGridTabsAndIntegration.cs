/*
 * Lays out the firm setup screen's terminology grid and report-format drop-downs, and sends user
 * edits on every tab into the shared Control_ValueChanged handler. The terminology grid is filled
 * from the facade's TermTable each time its tab is selected. Its rows are hidden or shown from
 * license flags and the brand id. Change handlers for each tab's editors are attached when that
 * tab is selected, and each one is removed first so repeat visits never stack duplicates. The
 * integration checkbox handler compares the stored integration firm with the current connection,
 * confirms through IntegrationChangePrompt (which reverts the box on No), then writes the new
 * server and catalog and refreshes firm settings.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		/// <summary>
		/// Handles the InitializeLayout event of the _termAccessGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs" /> instance containing the event data.</param>
		private void TermAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			((CommonPreferenceGrid)this._termAccessGrid).GridSettings = null; //Temporarily reset to go back to default values

			// Rows can be added from the grid, and clicking a header selects the column instead of
			// sorting by it, so the key-based order applied at the end of this method is not
			// replaced by a header click.
			e.Layout.Override.AllowAddNew = AllowAddNew.Yes;
			e.Layout.Override.HeaderClickAction = HeaderClickAction.Select;

			// Columns are stretched to fill the grid width, and no row selector strip is drawn
			// beside the rows.
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Override.RowSelectors = DefaultableBoolean.False;
			e.Layout.Override.RowAppearance.BorderColor = SystemColors.ControlDark;

			// Holds the TermKey column so its sort can be set again after the grid settings are
			// attached below. If the bound model has no TermKey column it stays null and no sort
			// is forced.
			UltraGridColumn keyColumn = null;
			// Only four column keys are handled: TermKey is hidden but drives the sort,
			// Description is a read-only first column, One and Other are the editable singular and
			// plural text, and every other column is hidden.
			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == "TermKey")
				{
					column.Hidden = true;
					column.SortIndicator = SortIndicator.Ascending;
					keyColumn = column;
				}
				else if (column.Key == "Description")
				{
					column.Header.VisiblePosition = 0;
					column.Header.Caption = string.Empty;

					// Description only names the term a row edits, so its cells cannot be edited.
					column.CellActivation = Activation.NoEdit;
					column.CellAppearance.BackColorDisabled = SystemColors.Control;
					column.CellAppearance.ForeColorDisabled = SystemColors.ControlText;
				}
				else if (column.Key == "One")
				{
					// A cleared cell stores an empty string rather than null. MaxLength comes from
					// the TermEntity column precision, so the grid stops input longer than the
					// stored singular field allows.
					column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
					column.Header.VisiblePosition = 1;
					column.Header.Caption = SetupStrings.FirmSetupControl_TerminologySingularColumnHeader;
					column.MaxLength = TermEntity.Singular.Precision;
				}
				else if (column.Key == "Other")
				{
					column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
					column.Header.VisiblePosition = 2;
					column.Header.Caption = SetupStrings.FirmSetupControl_TerminologyPluralColumnHeader;
					// Same rules as the singular column, limited by the precision of the plural
					// field.
					column.MaxLength = TermEntity.Plural.Precision;
				}
				else
				{
					column.Hidden = true;
				}
			}

			((CommonPreferenceGrid)this._termAccessGrid).GridSettings = new CommonGridSettings(this.Parent.Name); //We have to load this here for the correct ColumnEnumerator.Position info to save in the layout
			
			// Any sort columns present after the settings are assigned are cleared, and only the
			// hidden TermKey column is set ascending, so rows follow the term key order.
			if (keyColumn != null)
			{
				e.Layout.Bands[0].SortedColumns.Clear();
				keyColumn.SortIndicator = SortIndicator.Ascending;
			}

		}

		
		/// <summary>
		/// Handles the InitializeRow event of the _termAccessGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeRowEventArgs" /> instance containing the event data.</param>
		private void TermAccessGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// The TermKey cell must hold a CustomTerm value; any other value makes this cast
			// throw.
			var term = (CustomTerm)e.Row.Cells["TermKey"].Value;
			var license = ServiceManager.CurrentDataService.License;

			// Terms not listed here get no assignment and keep their current Hidden state.
			switch (term)
			{
				case CustomTerm.Client:
				case CustomTerm.ClientType:
				case CustomTerm.ClientGroup:
				case CustomTerm.ContactType:
					e.Row.Hidden = !license.IsClientManagementEnabled;
					break;

				case CustomTerm.Project:
				case CustomTerm.ProjectCode:
					// A project row stays visible if either module is licensed. For example, with
					// project management off and staff management on, Hidden = true && false =
					// false, so the row shows.
					e.Row.Hidden = !license.IsProjectManagementEnabled
						&& !license.IsStaffManagementEnabled;
					break;

				case CustomTerm.Department:
				case CustomTerm.Employee:
				case CustomTerm.EmployeeGroup:
				case CustomTerm.EmployeeType:
					e.Row.Hidden = !license.IsStaffManagementEnabled;
					break;

				case CustomTerm.WorkCategory:
				case CustomTerm.WorkType:
				case CustomTerm.WorkCode:
					e.Row.Hidden = !license.IsProjectManagementEnabled;
					break;

				case CustomTerm.TaxGroup:
				case CustomTerm.TaxCode:
					// The tax rows are hidden only when the brand id equals "DPM"; for any other
					// brand they are shown.
					e.Row.Hidden = TelveTro.Common.BrandManager.BrandId == "DPM";
					break;
			}
		}

		/// <summary>
		/// Handles the CellChange event of the _termAccessGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs" /> instance containing the event data.</param>
		private void TermAccessGrid_CellChange(object sender, CellEventArgs e)
		{
			// A cell edit in the terminology grid takes the same change path as the editors wired
			// in the tab handler below.
			Control_ValueChanged(sender, e);
		}

		/// <summary>
		/// Handles the CheckedChanged event of the _assessServiceChargeUltraCheckEditor control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void _assessServiceChargeUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			// The service charge list is updated from the checkbox's Enabled state first, and then
			// the change is reported like any other edit.
			UpdateServiceChargeDropDownList(_assessServiceChargeUltraCheckEditor.Enabled);
			Control_ValueChanged(sender, e);
		}


		/// <summary>
		/// Handles the InitializeLayout event of the _invoiceFormatDropDownList control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
		private void InvoiceFormat_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The drop-down shows a single sorted description column with no header row.
			var bandZero = e.Layout.Bands[0];
			bandZero.ColHeadersVisible = false;

			foreach (UltraGridColumn column in bandZero.Columns)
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

			// Only invoice report definitions are listed. The Tag labels the condition so it can
			// be found among the band's filters.
			var typeFilterCondition = bandZero.ColumnFilters["report_type_KEY"].FilterConditions.Add(FilterComparisionOperator.Equals, ReportType.Invoice);
			typeFilterCondition.Tag = "SYSTEM_INVOICES";

			// Rows whose parent key is DBNull are top-level definitions, so report definitions
			// that have a parent are left out of the list.
			var parentFilterCondition = bandZero.ColumnFilters["parent__report_definition_KEY"].FilterConditions.Add(FilterComparisionOperator.Equals, DBNull.Value);
			parentFilterCondition.Tag = "SYSTEM_NO_SUBREPORTS";
		}

		/// <summary>
		/// Handles the InitializeLayout event of the _statementFormatDropDownList control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
		private void StatementFormat_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Mirrors InvoiceFormat_InitializeLayout except for the report type. Keep the two
			// methods in step when either changes.
			var bandZero = e.Layout.Bands[0];
			bandZero.ColHeadersVisible = false;

			foreach (UltraGridColumn column in bandZero.Columns)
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

			// Only statement report definitions are listed; the parent filter below leaves out any
			// definition that has a parent.
			var typeFilterCondition = bandZero.ColumnFilters["report_type_KEY"].FilterConditions.Add(FilterComparisionOperator.Equals, ReportType.Statement);
			typeFilterCondition.Tag = "SYSTEM_STATEMENTS";

			var parentFilterCondition = bandZero.ColumnFilters["parent__report_definition_KEY"].FilterConditions.Add(FilterComparisionOperator.Equals, DBNull.Value);
			parentFilterCondition.Tag = "SYSTEM_NO_SUBREPORTS";
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the _firmTabControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void _firmTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A null selection, which can occur while tabs are being changed or cleared, does
			// nothing.
			if (_firmTabControl.SelectedTab != null)
			{
				if (_firmTabControl.SelectedTab.Equals(this._termTabPage))
				{
					// Each visit rebuilds the model list from the facade's TermTable, one
					// TermSetupModel per row, and then replaces the grid's data source.
					var terms = new ModelList<TermSetupModel>();
					foreach (DataRow row in this._firmSetupFacade.TermTable.Rows)
					{
						terms.Add(new TermSetupModel(row));
					}

					// Setting a new data source raises the grid's layout and row initialization
					// again, which reapplies the column setup and the license-based row hiding.
					this._termAccessGrid.DataSource = terms;
				}
				else if (_firmTabControl.SelectedTab.Equals(this._contactInfoTabPage))
				{
					// Removing a handler that is not attached does nothing. Each -= before +=
					// therefore keeps exactly one subscription, however often the tab is selected.
					_contactSetupControl.ValueChanged -= Control_ValueChanged;
					_contactSetupControl.ValueChanged += Control_ValueChanged;
				}
				else if (_firmTabControl.SelectedTab.Equals(this._benefitsTabPage))
				{
					this._benefitYearBeginDropDownCalendar.ValueChanged -= Control_ValueChanged;
					this._benefitYearBeginDropDownCalendar.ValueChanged += Control_ValueChanged;
					this._benefitYearEndDropDownCalendar.ValueChanged -= Control_ValueChanged;
					this._benefitYearEndDropDownCalendar.ValueChanged += Control_ValueChanged;
					this._compTimeActiveCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._compTimeActiveCheckEditor.CheckedChanged += Control_ValueChanged;
					this._allowanceControl.UseMaximumCarryoverChanged -= Control_ValueChanged;
					this._allowanceControl.UseMaximumCarryoverChanged += Control_ValueChanged;
					this._allowanceControl.MaximumCarryoverChanged -= Control_ValueChanged;
					this._allowanceControl.MaximumCarryoverChanged += Control_ValueChanged;
				}
				else if (_firmTabControl.SelectedTab.Equals(this._preferencesTabPage))
				{
					//
					// Time Sheets
					//
					this._requiredSheetApprovalExpenseUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._requiredSheetApprovalExpenseUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					//
					// Billing
					//
					this._requiredBillingApprovalUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._requiredBillingApprovalUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					//
					// R & P // Receipts & Payments
					//
					this._requiredReceiptApprovalUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._requiredReceiptApprovalUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					//
					// Security
					//
					this._enableSecurityUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._enableSecurityUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					this._rememberLogonAllowedUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._rememberLogonAllowedUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					//
					// Web Portal
					//
					this._createPortalForNewProspectUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._createPortalForNewProspectUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					this._createPortalForNewClientUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._createPortalForNewClientUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					this._createPortalForNewStaffUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._createPortalForNewStaffUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					this._createFileCabinetUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._createFileCabinetUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					// The file cabinet box has two handlers: the shared change handler and one
					// that fills in and commits a default drawer path.
					this._createFileCabinetUltraCheckEditor.CheckedChanged -= _createFileCabinetUltraCheckEditor_CheckedChanged;
					this._createFileCabinetUltraCheckEditor.CheckedChanged += _createFileCabinetUltraCheckEditor_CheckedChanged;
					this._fileCabinetDrawerControl.ValueChanged -= Control_ValueChanged;
					this._fileCabinetDrawerControl.ValueChanged += Control_ValueChanged;

					//
					// Project
					//
					this._requireProjectEntryUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._requireProjectEntryUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					//
					// Phone Number
					//
					_phonenumberFormatDropDownList.ValueChanged -= _phonenumberFormatDropDownList_ValueChanged;
					// The phone number format list uses its own handler instead of
					// Control_ValueChanged.
					_phonenumberFormatDropDownList.ValueChanged += _phonenumberFormatDropDownList_ValueChanged;
				}
				else if (_firmTabControl.SelectedTab.Equals(this._billingARTabPage))
				{
					// The service charge list is refreshed on every visit to this tab, before any
					// handler is attached.
					UpdateServiceChargeDropDownList(_assessServiceChargeUltraCheckEditor.Enabled);

					this._invoiceFormatDropDownList.ValueChanged -= Control_ValueChanged;
					this._invoiceFormatDropDownList.ValueChanged += Control_ValueChanged;

					_daysUntilInvoiceDueUltraCalculatorDropDown.ValueChanged -= Control_ValueChanged;
					_daysUntilInvoiceDueUltraCalculatorDropDown.ValueChanged += Control_ValueChanged;
					// Online bill pay, ACH and credit card share the same two handlers.
					// BeforeCheckStateChanged is raised before the box changes, and CheckedChanged
					// after.
					_onlineBillPayEnabledUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
					_onlineBillPayEnabledUltraCheckEditor.CheckedChanged += SecurePayEnabledUltraCheckEditor_CheckChanged;
					_onlineBillPayEnabledUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
					_onlineBillPayEnabledUltraCheckEditor.BeforeCheckStateChanged += CreditCardUltraCheckEditor_BeforeCheckStateChanged;

					this._statementFormatDropDownList.ValueChanged -= Control_ValueChanged;
					this._statementFormatDropDownList.ValueChanged += Control_ValueChanged;
					this._achUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
					this._achUltraCheckEditor.CheckedChanged += SecurePayEnabledUltraCheckEditor_CheckChanged;
					this._achUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
					this._achUltraCheckEditor.BeforeCheckStateChanged += CreditCardUltraCheckEditor_BeforeCheckStateChanged;
					this._creditCardUltraCheckEditor.CheckedChanged -= SecurePayEnabledUltraCheckEditor_CheckChanged;
					this._creditCardUltraCheckEditor.CheckedChanged += SecurePayEnabledUltraCheckEditor_CheckChanged;
					this._creditCardUltraCheckEditor.BeforeCheckStateChanged -= CreditCardUltraCheckEditor_BeforeCheckStateChanged;
					this._creditCardUltraCheckEditor.BeforeCheckStateChanged += CreditCardUltraCheckEditor_BeforeCheckStateChanged;
					this._assessServiceChargeUltraCheckEditor.CheckedChanged -= _assessServiceChargeUltraCheckEditor_CheckedChanged;
					this._assessServiceChargeUltraCheckEditor.CheckedChanged += _assessServiceChargeUltraCheckEditor_CheckedChanged;
					this._serviceChargeDropDownList.ValueChanged -= Control_ValueChanged;
					this._serviceChargeDropDownList.ValueChanged += Control_ValueChanged;
					this._dunningMessage1UltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._dunningMessage1UltraTextEditor.ValueChanged += Control_ValueChanged;
					this._dunningMessage2UltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._dunningMessage2UltraTextEditor.ValueChanged += Control_ValueChanged;
					this._dunningMessage3UltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._dunningMessage3UltraTextEditor.ValueChanged += Control_ValueChanged;
					this._dunningMessage4UltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._dunningMessage4UltraTextEditor.ValueChanged += Control_ValueChanged;
					this._dunningMessage5UltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._dunningMessage5UltraTextEditor.ValueChanged += Control_ValueChanged;
					this._arTermsUltraTextEditor.ValueChanged -= Control_ValueChanged;
					this._arTermsUltraTextEditor.ValueChanged += Control_ValueChanged;
					this._separateZeroNumberUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._separateZeroNumberUltraCheckEditor.CheckedChanged += Control_ValueChanged;

					// This box is wired only when the brand id is "DPM"; under other brands its
					// changes are not reported.
					if (TelveTro.Common.BrandManager.BrandId == "DPM")
					{
						// garrirelPML only control
						this._digitaUsingContinuousSupplyUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
						this._digitaUsingContinuousSupplyUltraCheckEditor.CheckedChanged += Control_ValueChanged;
					}

					this._relieveNonBillableWipUltraCheckEditor.CheckedChanged -= Control_ValueChanged;
					this._relieveNonBillableWipUltraCheckEditor.CheckedChanged += Control_ValueChanged;
				}
				else if (_firmTabControl.SelectedTab.Equals(this._eventTab))
				{
					this._monitoredEventSetupControl.ValueChanged -= Control_ValueChanged;
					this._monitoredEventSetupControl.ValueChanged += Control_ValueChanged;
				}
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the _createFileCabinetUltraCheckEditor control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		private void _createFileCabinetUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			// Nothing happens when the box is cleared, so any drawer path already entered is kept.
			if (this._createFileCabinetUltraCheckEditor.Checked)
			{
				// The as cast gives null for a non-string value, which is then treated as empty
				// and replaced by the default path.
				if (string.IsNullOrEmpty(_fileCabinetDrawerControl.Value as string))
				{
					_fileCabinetDrawerControl.Value = FileCabinetData.TryGetDefaultDataPath();
				}

				// Pushes the control's value into its bound source at once, rather than waiting
				// for validation. This relies on the drawer control having a binding at index 0.
				this._fileCabinetDrawerControl.DataBindings[0].WriteValue();
			}
		}

		/// <summary>
		/// Commits pending term and control edits, reloads all data, and leaves the dirty flag as
		/// it was before the reload.
		/// </summary>
		private void ContactSetupControl_ReloadData(object sender, EventArgs e)
		{
			if (this._termBindingManager != null)
			{
				// The term binding manager may not exist yet, so it is ended only when it is not
				// null.
				this._termBindingManager.EndCurrentEdit();
			}
			this.EndCurrentEdit();

			// The flag is captured before RefreshData and set back afterwards, so the reload
			// itself neither clears nor sets unsaved changes.
			bool wasDirty = this.IsDirty;
			this.RefreshData();
			this.SetDirty(wasDirty);
		}

		/// <summary>
		/// Checking the box makes the current connection's server and catalog the integration firm;
		/// clearing it stores empty values. If either confirmation gets No, the box is reverted and
		/// nothing is stored.
		/// </summary>
		private void IntegrationAllowedUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			// Set while IntegrationChangePrompt reverts the box, so that programmatic toggle skips
			// this logic.
			if (_skipCheckedChanged.Value) return;

			var ds = ServiceManager.CurrentDataService;
			AuthorizationToken token = ds.Authorization;
			string existingServer, existingDb;

			// Reads which server and database currently hold integration, so they can be compared
			// with the new target.
			FirmIntegration.GetIntegrationFirm(ds, out existingServer, out existingDb);

			string newDb, newServer;
			if (this._integrationAllowedUltraCheckEditor.Checked)
			{
				newDb = token.CatalogName;
				// The data source id is turned into text with the invariant culture so the
				// comparison with the stored server does not depend on regional formats.
				newServer = token.DataSourceId.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				var message = StringFormatter.Format(SetupStrings.FirmSetupControl_DisableIntegrationConfirmPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Integration).Singular);
				if (IntegrationChangePrompt(message) == DialogResult.No)
				{
					return;
				}

				newDb = string.Empty;
				newServer = string.Empty;
			}

			// If both values already match, nothing is written or refreshed.
			bool sameDatabase = existingDb == newDb;
			bool sameServer = existingServer == newServer;

			if (!(sameDatabase && sameServer))
			{
				// The second prompt appears only when one firm replaces another. Enabling with no
				// existing firm, or disabling (the new values are empty), skips it.
				if (!String.IsNullOrEmpty(existingDb) && !String.IsNullOrEmpty(existingServer) && !String.IsNullOrEmpty(newDb) && !String.IsNullOrEmpty(newServer))
				{
					// The firm id is the text after the last underscore, for example "Firm_12"
					// gives "12". With no underscore, LastIndexOf returns -1, the start index
					// becomes 0, and the whole name is used.
					var firmId = existingDb.Substring(existingDb.LastIndexOf("_", StringComparison.Ordinal) + 1);

					string msg;
					// For example, existing server "3" with database "Firm_12" and new server "3"
					// with database "Firm_7" gives sameServer true and sameDatabase false, so the
					// same-server wording is shown with firm id "12".
					if (sameServer)
					{
						msg = StringFormatter.Format(SetupStrings.FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptSameServer, firmId, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Integration).Singular);
					}
					else
					{
						msg = StringFormatter.Format(SetupStrings.FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptDifferentServer, firmId, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Integration).Singular);
					}

					if (IntegrationChangePrompt(msg) == DialogResult.No) 
					{
						return;
					}
				}

				// The new values are stored, and then firm settings are refreshed so later reads
				// reflect the change.
				FirmIntegration.SetIntegrationFirm(ds, newServer, newDb);

				FirmSettings.Refresh(ds);
			}

		}

		/// <summary>
		/// Asks a Yes/No question owned by the containing form, titled with the product name for
		/// the current UI culture. On No, it also undoes the checkbox change before returning the
		/// result.
		/// </summary>
		private DialogResult IntegrationChangePrompt(string message)
		{
			var result = MessageBox.Show(this.FindForm(), message, TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (result == DialogResult.No)
			{
				// The revert runs inside the BoundTo(true) scope. The checked-changed handler
				// returns at once while _skipCheckedChanged.Value is set, so the revert does not
				// start a new integration change.
				using (_skipCheckedChanged.BoundTo(true))
				{
					_integrationAllowedUltraCheckEditor.Checked = !_integrationAllowedUltraCheckEditor.Checked;
				}
			}

			return result;
		}

		/// <summary>
		/// Both a change of current item and an item change on the firm binding manager go through
		/// the same ItemChanged path.
		/// </summary>
		private void _firmBindingManager_CurrentChanged(object sender, EventArgs e)
		{
			ItemChanged();
		}

		private void _firmBindingManager_ItemChanged(object sender, ItemChangedEventArgs e)
		{
			ItemChanged();
		}
	}
}

/*
 * Runs a bulk edit of clients: it builds the list of editable client fields, loads the chosen
 * clients into a preview grid, and writes the user's chosen values to every selected client. The
 * View property hooks the grid and update-control events and is read by most public methods, so it
 * must be set before LoadFieldList, LoadSelectedClientsGrid or ProcessUpdates run.
 * LoadSelectedClientsGrid fills the shared _selectedClients and _clientDataSet, which
 * ProcessUpdates, RemoveItem and the grid handlers later read. ProcessUpdates validates the
 * values, asks for confirmation and may offer to activate engagements. It then runs UpdateClients
 * under a modal busy indicator, which loads, changes and saves one client at a time and gathers
 * per-client errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace TelveTro.Practice.Presentation.Setup
{
	public class EditMultipleClientsPresenter : EditMultiplesBasePresenter, IMultipleUpdatePresenter, IDualListController
	{
		/// <summary>
		/// Sets up the statement report definition drop-down. The list shows only the description
		/// and stores report_definition_KEY, and it holds only statement definitions that have no
		/// parent definition, so sub-reports are never offered.
		/// </summary>
		private class StatementDefinitionListInitializer : IListFieldControlInitializer
		{
			/// <summary>
			/// The cast requires a CommonDropDownList and throws InvalidCastException for any other
			/// control; with RequireValidEntry set, typed text must match a row in the list.
			/// Returns true once the control is configured.
			/// </summary>
			public bool InitializeListControl(Object control, FieldItem fieldItem)
			{
				CommonDropDownList listControl = (CommonDropDownList)control;
				// The layout handler is attached before DataSource is assigned, so it is in place
				// when binding raises InitializeLayout and hides the extra columns.
				listControl.InitializeLayout += listControl_InitializeLayout;
				listControl.AllowAdd = false;
				listControl.AllowPopupMenu = false;
				listControl.DisplayMember = "description";
				listControl.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				listControl.RequireValidEntry = true;
				listControl.ValueMember = "report_definition_KEY";
				// The query restricts Report_Definition rows to the statement report type; the
				// grid filters added in the layout handler apply the same type again and also drop
				// sub-reports.
				DataSet data = ServiceManager.CurrentDataService.Get("Report_Definition", null,
					NameValuePair.Build("report_type_KEY", ReportType.Statement));

				listControl.DataMember = "Report_Definition";
				listControl.DataSource = data;
				return true;
			}

			/// <summary>
			/// Hides the column headers and every column except description, which is sorted
			/// ascending, then adds two filter conditions to the band.
			/// </summary>
			private static void listControl_InitializeLayout(object sender, InitializeLayoutEventArgs e)
			{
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
				// The tagged conditions stay on the band's column filters, so a row with another
				// report_type_KEY or with a non-null parent__report_definition_KEY is filtered out
				// of the list even when it is present in the data.
				FilterCondition typeCondition = e.Layout.Bands[0].ColumnFilters["report_type_KEY"].FilterConditions.Add(
						FilterComparisionOperator.Equals, ReportType.Statement);
				typeCondition.Tag = "SYSTEM_STATEMENTS";
				FilterCondition subFilter = e.Layout.Bands[0].ColumnFilters["parent__report_definition_KEY"].FilterConditions.Add(
					FilterComparisionOperator.Equals, DBNull.Value);
				subFilter.Tag = "SYSTEM_NO_SUBREPORTS";
			}
		}

		/// <summary>
		/// Works the same way as the statement initializer but selects invoice definitions; the two
		/// differ only in report type and filter tag.
		/// </summary>
		private class InvoiceDefinitionListInitializer : IListFieldControlInitializer
		{
			public bool InitializeListControl(Object control, FieldItem fieldItem)
			{
				CommonDropDownList listControl = (CommonDropDownList)control;
				listControl.InitializeLayout += listControl_InitializeLayout;
				listControl.AllowAdd = false;
				listControl.AllowPopupMenu = false;
				listControl.DisplayMember = "description";
				listControl.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				listControl.RequireValidEntry = true;
				listControl.ValueMember = "report_definition_KEY";

				// Rows are fetched by the invoice report type; the layout handler repeats that
				// restriction as a grid filter and removes definitions that have a parent.
				DataSet data = ServiceManager.CurrentDataService.Get("Report_Definition", null,
					NameValuePair.Build("report_type_KEY", ReportType.Invoice));
				listControl.DataMember = "Report_Definition";
				listControl.DataSource = data;
				return true;
			}

			private static void listControl_InitializeLayout(object sender, InitializeLayoutEventArgs e)
			{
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
				// Comparing parent__report_definition_KEY with DBNull.Value keeps only top-level
				// definitions in the invoice list.
				FilterCondition typeCondition = e.Layout.Bands[0].ColumnFilters["report_type_KEY"].FilterConditions.Add(
						FilterComparisionOperator.Equals, ReportType.Invoice);
				typeCondition.Tag = "SYSTEM_INVOICES";
				FilterCondition subFilter = e.Layout.Bands[0].ColumnFilters["parent__report_definition_KEY"].FilterConditions.Add(
					FilterComparisionOperator.Equals, DBNull.Value);
				subFilter.Tag = "SYSTEM_NO_SUBREPORTS";
			}
		}

		/// <summary>
		/// Converts stored values into display text for two preview grid columns,
		/// FiscalYearEndMonth and ServiceChargeKey. One instance is shared by the fiscal-year and
		/// service-charge editors.
		/// </summary>
		private class ClientGridDataFilter : IEditorDataFilter
		{
			/// <summary>
			/// Supplies the cached Service_Charge table that ConvertServiceChargeKey searches by
			/// key.
			/// </summary>
			private readonly ListFacade listFacade = ListFacade.Instance;
			private DataSet _clientList;

			public ClientGridDataFilter()
			{
				InitClientList();
			}

			private void InitClientList()
			{
				// An invariant-culture locale keeps the data set's string comparisons and sorting
				// independent of the user's culture.
				_clientList = new DataSet() {Locale = CultureInfo.InvariantCulture};
				ClientEntity.Instance.FillSchema(_clientList, false);
			}

			/// <summary>
			/// Acts only in the owner-to-editor direction and only when the context is a grid cell.
			/// In that case the conversion is marked handled and valid for every column, and
			/// columns other than the two listed keep their raw value; the opposite direction
			/// returns the value unchanged and not handled.
			/// </summary>
			public object Convert(EditorDataFilterConvertArgs conversionArgs)
			{
				UltraGridCell cell = conversionArgs.Context as UltraGridCell;
				object result = conversionArgs.Value;
				if (conversionArgs.Direction == ConversionDirection.OwnerToEditor && cell != null)
				{
					conversionArgs.Handled = true;
					conversionArgs.IsValid = true;

					switch (cell.Column.Key)
					{
						case "FiscalYearEndMonth":
							result = ConvertMonthValue(conversionArgs.Value);
							break;
						case "ServiceChargeKey":
							// Reads the sibling AssessServiceCharge cell of the same row; a client
							// that does not assess a service charge shows empty text even if a
							// service charge key is stored, and the cast throws if that cell holds
							// DBNull.
							bool assessServiceCharge = (bool)cell.Row.Cells["AssessServiceCharge"].Value;
							if (assessServiceCharge)
							{
								result = ConvertServiceChargeKey(conversionArgs.Value);
							}
							else
							{
								result = string.Empty;
							}
							break;
					}
				}
				return result;
			}
			
			private object ConvertServiceChargeKey(object value)
			{
				object findKey = value;
				const string table = "Service_Charge";
				// Rows.Find looks up the key against the primary key of the list facade's
				// Service_Charge table. A missing row or a null description both yield an empty
				// string instead of the raw key.
				DataRow serviceChargeRow = this.listFacade.Tables[table].Rows.Find(findKey);
				return (serviceChargeRow == null || serviceChargeRow.IsNull(ServiceChargeEntity.Description)) ? string.Empty : serviceChargeRow[ServiceChargeEntity.Description];
			}

			private static object ConvertMonthValue(object value)
			{
				// The stored value must be an int; it is turned into a month name in the current
				// culture by ProjectRecurrence.GetMonthNameDescription.
				int fyIndex = (int)value;
				return ProjectRecurrence.GetMonthNameDescription(fyIndex, Formatter.CurrentCulture);
			}
		}

		/// <summary>
		/// Name of an unbound bool column added to the preview band; PreviewGrid_InitializeRow sets
		/// it to true when a client's principal client is a different client.
		/// </summary>
		private const string SubsidiaryClientColumn = "__bill_to_parent";
		/// <summary>
		/// The three negative keys are placeholder entries in the preferred and billing contact
		/// pickers. They mean "use the primary, preferred or billing contact" and are resolved per
		/// client in UpdatePreferredBillingContact.
		/// </summary>
		private const int PrimaryContactKeyPlaceHolder = -3;
		private const int PreferredContactKeyPlaceHolder = -2;
		private const int BillingContactKeyPlaceHolder = -1;

		/// <summary>
		/// Each read-only text editor is attached to one key column of the preview grid; its
		/// DataFilter turns the stored key into a description so users see names rather than keys.
		/// </summary>
		private readonly UltraTextEditor clientClassEditor = new UltraTextEditor();
		private readonly UltraTextEditor clientStatusEditor = new UltraTextEditor();
		private readonly UltraTextEditor entityEditor = new UltraTextEditor();
		private readonly UltraTextEditor fyeEditor = new UltraTextEditor();
		private readonly UltraTextEditor invoiceReportDefinitionEditor = new UltraTextEditor();
		private readonly UltraTextEditor statementReportDefinitionEditor = new UltraTextEditor();
		private readonly UltraTextEditor useRateEditor = new UltraTextEditor();
		private readonly UltraTextEditor referralTypeEditor = new UltraTextEditor();
		private readonly UltraTextEditor wonReasonEditor = new UltraTextEditor();
		private readonly UltraTextEditor lostReasonEditor = new UltraTextEditor();
		private readonly UltraTextEditor lostToEditor = new UltraTextEditor();
		/// <summary>
		/// Shared by the FiscalYearEndMonth and ServiceChargeKey columns, since one filter instance
		/// handles both column keys.
		/// </summary>
		private readonly ClientGridDataFilter dataFilter = new ClientGridDataFilter();
		private DualListControl _referralTypeControl;
		/// <summary>
		/// Keys of the clients to update; set by LoadSelectedClientsGrid, reduced by RemoveItem,
		/// and passed in full to UpdateClients.
		/// </summary>
		private int[] _selectedClients;
		/// <summary>
		/// Preview data for the selected clients plus their custom field data; null until
		/// LoadSelectedClientsGrid runs, and RebuildFieldItemsList adds custom field items only
		/// once it is set.
		/// </summary>
		private DataSet _clientDataSet;
		/// <summary>
		/// Built-in field items only; custom field items are appended to a copy on each rebuild, so
		/// this array never grows.
		/// </summary>
		private FieldItem[] _items;
		private GlossaryTerm _clientTerm;
		private IMultipleUpdateView _view;

		/// <summary>
		/// Builds the field items, then the grid editors, then loads the client glossary term. No
		/// view is attached yet, so any method that uses _view must wait until the View property is
		/// set.
		/// </summary>
		public EditMultipleClientsPresenter()
		{
			InitFieldItems();
			InitEditors();
			InitTerminology();
		}

		private void InitTerminology()
		{
			_clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
		}

		private void InitEditors()
		{
			// Each DataFilterBase gets the grid column key, the lookup table and the column shown
			// in place of the key. The referral type filter also passes an extra true flag.
			clientClassEditor.DataFilter = new DataFilterBase("ClientClassKey", "Client_Class",
				ClientClassEntity.Description);
			clientStatusEditor.DataFilter = new DataFilterBase("ClientStatusKey", "Client_Status",
				ClientStatusEntity.Description);
			entityEditor.DataFilter = new DataFilterBase("EntityKey", "Entity", EntityEntity.EntityId);
			fyeEditor.DataFilter = dataFilter;
			invoiceReportDefinitionEditor.DataFilter = new DataFilterBase("InvoiceReportDefinitionKey", "Report_Definition",
				"description");
			statementReportDefinitionEditor.DataFilter = new DataFilterBase("StatementReportDefinitionKey", "Report_Definition",
				"description");
			useRateEditor.DataFilter = dataFilter;
			referralTypeEditor.DataFilter = new DataFilterBase("ReferralTypeKey", "Referral_Type", 
				ReferralTypeEntity.Description, true);
			wonReasonEditor.DataFilter = new DataFilterBase("WonReasonKey", "Won_Reason",
				WonReasonEntity.Description);
			lostReasonEditor.DataFilter = new DataFilterBase("LostReasonKey", "Lost_Reason",
				LostReasonEntity.Description);
			lostToEditor.DataFilter = new DataFilterBase("LostToKey", "Lost_To",
				LostToEntity.Description);

			// The editors are read-only, so preview cells show the current values but cannot be
			// edited in place.
			clientClassEditor.ReadOnly = true;
			clientStatusEditor.ReadOnly = true;
			entityEditor.ReadOnly = true;
			fyeEditor.ReadOnly = true;
			invoiceReportDefinitionEditor.ReadOnly = true;
			statementReportDefinitionEditor.ReadOnly = true;
			useRateEditor.ReadOnly = true;
			referralTypeEditor.ReadOnly = true;
			wonReasonEditor.ReadOnly = true;
			lostReasonEditor.ReadOnly = true;
			lostToEditor.ReadOnly = true;
		}

		private void InitFieldItems()
		{
			// Upper bound for the calculator fields below, including days_to_due_date, which
			// reuses the same limit.
			const int maxMoneyValue = int.MaxValue;
			CultureInfo uiCulture = Formatter.CurrentUICulture;

			// The invoice and statement definition items are built separately because they receive
			// the custom list initializers assigned below.
			ListFieldItem invoiceDefFieldItem = new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "invoice__report_definition_KEY"),
				"invoice__report_definition_KEY", "Client", "Report_Definition",
				"report_definition_KEY", ClientEntity.InvoiceReportDefinitionKeyColumnDescriptor.AllowDBNull);

			ListFieldItem statementDefFieldItem = new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "statement__report_definition_KEY"),
				"statement__report_definition_KEY", "Client", "Report_Definition", "report_definition_KEY",
				ClientEntity.StatementReportDefinitionKeyColumnDescriptor.AllowDBNull);

			// Loads Report_Definition into the shared list facade before the items that list
			// report definitions are used.
			ListFacade.Instance.LoadList("Report_Definition", true);
			invoiceDefFieldItem.ListControlInitializer = new InvoiceDefinitionListInitializer();
			statementDefFieldItem.ListControlInitializer = new StatementDefinitionListInitializer();

			// Items appear in this order in the field list, with the optional fields below
			// appended after them and custom fields added last by RebuildFieldItemsList.
			List<FieldItem> itemsList = new List<FieldItem>
			                            	{
			                            		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "client_status_KEY"),
			                            			"client_status_KEY", "Client", "Client_Status", ClientStatusEntity.ClientStatusKey,
			                            			ClientEntity.ClientStatusKeyColumnDescriptor.AllowDBNull),
			                            		new DateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "date_opened"),
			                            			"date_opened", "Client"),
			                            		new DateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "date_left"), "date_left", "Client"),
			                            		new CalculatorFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "wip_limit"),
			                            			"wip_limit", "Client", 0, maxMoneyValue),
			                            		new CalculatorFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "accounts_receivable_limit"),
			                            			"accounts_receivable_limit", "Client", 0, maxMoneyValue),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "office_KEY"), 
			                            			"office_KEY", "Client",
			                            			DelegateFieldItem.CreateClientOfficeSearchTextBox),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "partner__staff_KEY"),
			                            			"partner__staff_KEY", "Client",
			                            			DelegateFieldItem.CreateActiveStaffSearchTextBox),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "manager__staff_KEY"),
			                            			"manager__staff_KEY", "Client",
			                            			DelegateFieldItem.CreateActiveStaffSearchTextBox),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "associate__staff_KEY"),
			                            			"associate__staff_KEY", "Client",
			                            			DelegateFieldItem.CreateActiveStaffSearchTextBox), 
			                            		new DualListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "referral_type_KEY"),
			                            			"referral_type_KEY", "Client", "Referral_Type",
			                            			ReferralTypeEntity.ReferralTypeKey, ClientEntity.ReferralTypeKeyColumnDescriptor.AllowDBNull, this),
			                            		new DateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "won_date"),
			                            			"won_date", "Client"),
			                            		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "lost_to_KEY"),
			                            			"lost_to_KEY", "Client", "Lost_To", 
			                            			LostToEntity.LostToKey, ClientEntity.LostToKeyColumnDescriptor.AllowDBNull),
			                            		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "won_reason_KEY"),
			                            			"won_reason_KEY", "Client", "Won_Reason", 
			                            			WonReasonEntity.WonReasonKey, ClientEntity.WonReasonKeyColumnDescriptor.AllowDBNull),
			                            		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "lost_reason_KEY"),
			                            			"lost_reason_KEY", "Client", "Lost_Reason", 
			                            			LostReasonEntity.LostReasonKey, ClientEntity.LostReasonKeyColumnDescriptor.AllowDBNull),
			                            		new CheckedDelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "principal__client_KEY"),
			                            			"principal__client_KEY", "Client",	DelegateFieldItem.CreateActiveClientSearchTextBox, false),
			                            		invoiceDefFieldItem,
			                            		statementDefFieldItem,
			                            		new CalculatorFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "days_to_due_date"),
			                            			"days_to_due_date", "Client", 0, maxMoneyValue, false, 0, ImpliedDecimalType.None),
			                            		new CheckedListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "assess_service_charge"),
			                            			"assess_service_charge", "Client", "Service_Charge", 
			                            			ServiceChargeEntity.ServiceChargeKey, ClientEntity.AssessServiceChargeColumnDescriptor.AllowDBNull, false, null),
			                            		new LongTextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "billing_instructions"),
			                            			"billing_instructions", "Client", PracticeSchema.TableModules.Client.BillingInstructionsColumnDescriptor.MaxLength,
			                            			ClientEntity.BillingInstructionsColumnDescriptor.AllowDBNull),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "preferred__contact_KEY"),
			                            			"preferred__contact_KEY", "Client", CreatePreferredSearchTextBoxDelegate),
			                            		new DelegateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "billing__contact_KEY"),
			                            			"billing__contact_KEY", "Client", CreateBillingSearchTextBoxDelegate)
			                            	};
            // The name, personal, class, fiscal year end, entity and industry code fields are
            // offered only when ServiceManager.IsDigita is false.
            if (!ServiceManager.IsDigita)
			{
				itemsList.AddRange(new FieldItem[]
				                   	{
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "name_1"), 
											"name_1", "Client", PracticeSchema.TableModules.Client.Name1ColumnDescriptor.MaxLength,
				                   			ClientEntity.Name1ColumnDescriptor.AllowDBNull),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "name_2"),
				                   			"name_2", "Client", PracticeSchema.TableModules.Client.Name2ColumnDescriptor.MaxLength,
				                   			ClientEntity.Name2ColumnDescriptor.AllowDBNull),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "individual_first_name"),
				                   			"individual_first_name", "Client", PracticeSchema.TableModules.Client.IndividualFirstNameColumnDescriptor.MaxLength,
				                   			ClientEntity.IndividualFirstNameColumnDescriptor.AllowDBNull),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "individual_last_name"),
				                   			"individual_last_name", "Client", PracticeSchema.TableModules.Client.IndividualLastNameColumnDescriptor.MaxLength,
				                   			ClientEntity.IndividualLastNameColumnDescriptor.AllowDBNull),
				                   		new DateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "individual_date_of_birth"),
				                   			"individual_date_of_birth", "Client"),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "spouse_first_name"),
				                   			"spouse_first_name", "Client", PracticeSchema.TableModules.Client.SpouseFirstNameColumnDescriptor.MaxLength,
				                   			ClientEntity.SpouseFirstNameColumnDescriptor.AllowDBNull),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "spouse_last_name"),
				                   			"spouse_last_name", "Client", PracticeSchema.TableModules.Client.SpouseLastNameColumnDescriptor.MaxLength,
				                   			ClientEntity.SpouseLastNameColumnDescriptor.AllowDBNull),
				                   		new DateFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "spouse_date_of_birth"),
				                   			"spouse_date_of_birth", "Client"),
				                   		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "client_class_KEY"),
				                   			"client_class_KEY", "Client", "Client_Class",
				                   			ClientClassEntity.ClientClassKey, ClientEntity.ClientClassKeyColumnDescriptor.AllowDBNull),
				                   		new MonthListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "fiscal_year_end_month"),
				                   			"fiscal_year_end_month", "Client"),
				                   		new ListFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "entity_KEY"),
				                   			"entity_KEY", "Client", "Entity",
				                   			EntityEntity.EntityKey, ClientEntity.EntityKeyColumnDescriptor.AllowDBNull),
				                   		new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "industry_code"),
				                   			"industry_code", "Client", PracticeSchema.TableModules.Client.IndustryCodeColumnDescriptor.MaxLength,
				                   			ClientEntity.IndustryCodeColumnDescriptor.AllowDBNull)
				                   	});
			}
			// Stored as an array so each rebuild copies it into a fresh list, not appending custom
			// fields to the stored items.
			_items = itemsList.ToArray();
		}

		/// <summary>
		/// Builds the preferred contact picker with two extra entries, "primary contact" and
		/// "billing contact", keyed by placeholders. It does not offer its own preferred
		/// placeholder, so the field cannot be set to point at itself.
		/// </summary>
		private static Control CreatePreferredSearchTextBoxDelegate()
		{
			string primaryContact = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PrimaryContact).Singular;
			ContactGroupedSearchTextBox tb = new ContactGroupedSearchTextBox();
			// The band caption is formatted with the glossary's singular term for the primary
			// contact.
			tb.AddCustomElement(PrimaryContactKeyPlaceHolder,
				StringFormatter.Format(SetupStrings.EditMultipleClientsPresenter_PrimaryContact_Band, primaryContact),
				ContactType.Standalone, 1);
			tb.AddCustomElement(BillingContactKeyPlaceHolder,
				StringFormatter.Format(SetupStrings.EditMultipleClientsPresenter_BillingContact_Band, primaryContact),
				ContactType.Standalone, 1);
			return tb;
		}

		/// <summary>
		/// Builds the billing contact picker, which offers "primary contact" and "preferred
		/// contact" entries but not its own billing placeholder.
		/// </summary>
		private static Control CreateBillingSearchTextBoxDelegate()
		{
			string primaryContact = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PrimaryContact).Singular;
			ContactGroupedSearchTextBox tb = new ContactGroupedSearchTextBox();
			tb.AddCustomElement(PrimaryContactKeyPlaceHolder,
				StringFormatter.Format(SetupStrings.EditMultipleClientsPresenter_PrimaryContact_Band, primaryContact),
				ContactType.Standalone, 1);
			tb.AddCustomElement(PreferredContactKeyPlaceHolder,
				StringFormatter.Format(SetupStrings.EditMultipleClientsPresenter_PreferredContact_Band, primaryContact),
				ContactType.Standalone, 1);
			return tb;
		}

		/// <summary>
		/// Configures the preview grid once data is bound: no new rows, whole-row selection on
		/// click and no cell selection. It returns at once while DataSource is null.
		/// </summary>
		private void PreviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			UltraGrid sorceUltraGrid = (UltraGrid) sender;
			if (sorceUltraGrid.DataSource == null)
			{
				return;
			}

			sorceUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			sorceUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			sorceUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;

			// SetupGridColumns runs first because it adds the subsidiary column that
			// ShowHideColumns may then show.
			SetupGridColumns(sorceUltraGrid);
			ShowHideColumns(sorceUltraGrid);
		}

		/// <summary>
		/// Fills the unbound subsidiary flag for each row. For example, ClientKey 10 with
		/// PrincipalClientKey 10 gives false, while PrincipalClientKey 7 gives true. Both casts
		/// require non-null integer cells.
		/// </summary>
		private static void PreviewGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			int rowClientKey = (Int32) e.Row.Cells["ClientKey"].Value;
			int parentClientKey = (Int32) e.Row.Cells["PrincipalClientKey"].Value;
			e.Row.Cells[SubsidiaryClientColumn].Value = parentClientKey != rowClientKey;
		}

		/// <summary>
		/// Rebuilds the items only if they are missing, then pushes the full list, including custom
		/// fields when clients are loaded, to the view.
		/// </summary>
		public void LoadFieldList()
		{
			if (_items == null)
			{
				InitFieldItems();
			}
			RebuildFieldItemsList();
		}

		/// <summary>
		/// Custom field items come from the loaded client data and are filtered by the client
		/// custom field edit privilege; before any clients are loaded only the built-in items are
		/// sent.
		/// </summary>
		private void RebuildFieldItemsList()
		{
			List<FieldItem> itemsList = new List<FieldItem>();
			itemsList.AddRange(_items);
			if (_clientDataSet != null)
			{
				itemsList.AddRange(InitCustomFieldItems(_clientDataSet, "Client", Privileges.CSP_Data_Client_CustFields_Edit));
			}
			_view.SetFieldItems(itemsList, null);
		}

		/// <summary>
		/// Throws ArgumentException for a null or empty selection. Otherwise it loads the clients,
		/// sets the labels, rebuilds the field list and binds the preview. Grid updates are
		/// suspended between BeginUpdate and EndUpdate.
		/// </summary>
		public void LoadSelectedClientsGrid(int[] selectedClients)
		{
			if (selectedClients == null || selectedClients.Length == 0)
			{
				throw new ArgumentException("Invalid Client selection.");
			}

			this._selectedClients = selectedClients;
			_clientDataSet = GetSelectedClients(selectedClients);
			
			_view.PreviewGrid.BeginUpdate();

			// The label shows the full selection count. For example, with 600 keys and a result
			// limit of 500 it reports 600, the warning below is shown, and the grid holds at most
			// the first 500 clients.
			string rightLabel = StringFormatter.Format(Strings.EditMultipleClientsPresenter_RightLabelMessage, 
				Formatter.FormatInteger(selectedClients.Length, Formatter.CurrentCulture, true),
				_clientTerm.Plural);
			_view.RightLabelText = rightLabel;

			if (selectedClients.Length > FirmSettings.Instance.ResultLimit)
			{
				_view.SetResultLimitWarningText(
					StringFormatter.Format(Strings.EditMultipleClientsPresenter_ResultLimitWarning,
						Formatter.FormatInteger(FirmSettings.Instance.ResultLimit, Formatter.CurrentCulture, true), _clientTerm.Plural), rightLabel);
			}

			// Runs after _clientDataSet is set so that custom fields of the loaded clients appear
			// in the field list.
			RebuildFieldItemsList();

			// Each client row is wrapped in a ClientModel that shares the data set's Custom_Field
			// table, so custom field values can be shown as grid columns.
			CustomValuesModelList<ClientModel> modelList = new CustomValuesModelList<ClientModel>(_clientDataSet.Tables["Custom_Field"], "Client");
			foreach (DataRow clientRow in _clientDataSet.Tables["Client"].Rows)
			{
				modelList.Add(new ClientModel { DataSourceRow = clientRow });
			}

			_view.PreviewDataSource = modelList;
			_view.PreviewGrid.EndUpdate();
		}

		/// <summary>
		/// Builds one query that returns each selected client with display text for its office,
		/// staff, contacts and principal client, loads it into a data set with the client schema,
		/// then adds custom field data keyed by client_KEY.
		/// </summary>
		private static DataSet GetSelectedClients(IEnumerable<Int32> selectedClients)
		{
			DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
			ClientEntity.Instance.FillSchema(dataSet, false);
			DataTable clientTable = dataSet.Tables["Client"];
			string officeDesc = "office__" + (string)OfficeEntity.Description;
			// The extra string columns receive the joined descriptions; the final DropAllBut keeps
			// only the columns this table defines, so the query result fits the schema.
			clientTable.Columns.Add("partner__description", typeof(String));
			clientTable.Columns.Add("manager__description", typeof(String));
			clientTable.Columns.Add("associate__description", typeof(String));
			clientTable.Columns.Add(officeDesc, typeof(String));
			clientTable.Columns.Add("contact__file_as", typeof(String));
			clientTable.Columns.Add("preferred_contact__file_as", typeof(String));
			clientTable.Columns.Add("billing_contact__file_as", typeof(String));
			clientTable.Columns.Add("principal__client_id", typeof(string));
			// Office and staff use left joins, so a client without those keys still appears with a
			// null description; the contact and principal-client lookups use Join. Only the first
			// ResultLimit keys of the selection are queried.
			Expression expr = Entities.Client
				.LeftJoin(Entities.Office.DropAllBut(Fields.OfficeKey, Fields.Description)
						.Rename(Fields.Description, new FieldReference(officeDesc)),
					Fields.OfficeKey)
				.LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description)
						.Prefix("", "partner__"),
					Fields.PartnerStaffKey)
				.LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description)
						.Prefix("", "manager__"),
					Fields.ManagerStaffKey)
				.LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description)
						.Prefix("", "associate__"),
					Fields.AssociateStaffKey)
				// The Contact table is joined three times, once for each contact relationship of the client
				.Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.FileAs)
						.Rename(Fields.FileAs, new FieldReference("contact__file_as")),
					Fields.ContactKey)
				.Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.FileAs)
						.Rename(Fields.ContactKey, Fields.PreferredContactKey,
							Fields.FileAs, new FieldReference("preferred_contact__file_as")),
					Fields.PreferredContactKey)
				.Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.FileAs)
						.Rename(Fields.ContactKey, Fields.BillingContactKey,
							Fields.FileAs, new FieldReference("billing_contact__file_as")),
					Fields.BillingContactKey)
				.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId)
						.Rename(Fields.ClientKey, Fields.PrincipalClientKey)
						.Rename(Fields.ClientId, new FieldReference("principal__client_id")),
					Fields.PrincipalClientKey)
				.Restrict(Fields.ClientKey.In(new Expression(Enumerable.Take(selectedClients, FirmSettings.Instance.ResultLimit).ToDataTable())))
				.DropAllBut(FieldReference.FromDataTable(clientTable));

			// The query result is merged into the schema-filled data set and then joined by the
			// custom field data for the same clients.
			IDataService pcDataService = ServiceManager.CurrentDataService;
			dataSet.Merge(pcDataService.QueryTable("Client", expr));
			PopulateCustomFieldData(pcDataService, dataSet, "Client", "client_KEY");
			return dataSet;
		}

		/// <summary>
		/// Hides every column, then shows ClientId and Description first. It then shows the columns
		/// for each selected update control in turn, and the running count gives consecutive
		/// visible positions.
		/// </summary>
		private void ShowHideColumns(UltraGridBase grid)
		{
			CultureInfo uiCulture = Formatter.CurrentUICulture;
			UltraGridBand gridBand = grid.DisplayLayout.Bands[0];
			foreach (UltraGridColumn column in gridBand.Columns)
			{
				column.Hidden = true;
			}

			int count = 0;
			UltraGridColumn clientIdColumn = gridBand.Columns["ClientId"];
			clientIdColumn.Hidden = false;
			clientIdColumn.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "client_id");
			clientIdColumn.Header.VisiblePosition = count++;

			UltraGridColumn galsaVelscColumn = gridBand.Columns["Description"];
			galsaVelscColumn.Hidden = false;
			galsaVelscColumn.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "description");
			galsaVelscColumn.Header.VisiblePosition = count++;

			// Controls whose EditControl.Tag is not a FieldItem are skipped. For example,
			// selecting partner and then office places PartnerDescription at position 2 and
			// OfficeDescription at 3.
			foreach (MultipleUpdateFieldControl updateControl in _view.UpdateControl.SelectedUpdateControls)
			{
				FieldItem fieldItem = updateControl.EditControl.Tag as FieldItem;
				if (fieldItem == null)
				{
					continue;
				}

				// A principal client change shows the subsidiary flag and the principal client's
				// ID together.
				if (fieldItem.ColumnName == "principal__client_KEY")
				{
					UltraGridColumn column = gridBand.Columns[SubsidiaryClientColumn];
					column.Hidden = false;
					column.Header.Caption = fieldItem.DisplayName;
					column.Header.VisiblePosition = count++;
					column = gridBand.Columns["PrincipalClientId"];
					column.Hidden = false;
					column.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_ParentClientColumnHeader,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "assess_service_charge")
				{
					UltraGridColumn column = gridBand.Columns["ServiceChargeKey"];
					column.Hidden = false;
					column.Header.Caption = fieldItem.DisplayName;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "partner__staff_KEY")
				{
					UltraGridColumn column = gridBand.Columns["PartnerDescription"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "manager__staff_KEY")
				{
					UltraGridColumn column = gridBand.Columns["ManagerDescription"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "associate__staff_KEY")
				{
					UltraGridColumn column = gridBand.Columns["AssociateDescription"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "preferred__contact_KEY")
				{
					// The preferred contact column is shown next to the primary contact's name for
					// comparison. If both preferred and billing are selected, ContactFileAs is
					// placed twice and keeps the later position.
					UltraGridColumn column = gridBand.Columns["PreferredContactFileAs"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
					column = gridBand.Columns["ContactFileAs"];
					column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "contact_KEY");
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "billing__contact_KEY")
				{
					UltraGridColumn column = gridBand.Columns["BillingContactFileAs"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
					column = gridBand.Columns["ContactFileAs"];
					column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "contact_KEY");
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (fieldItem.ColumnName == "office_KEY")
				{
					UltraGridColumn column = gridBand.Columns["OfficeDescription"];
					column.Header.Caption = fieldItem.DisplayName;
					column.Hidden = false;
					column.Header.VisiblePosition = count++;
				}
				else if (ModelBaseWithCustomFields.IsCustomFieldColumn(fieldItem.ColumnName))
				{
					UltraGridColumn column = gridBand.Columns[fieldItem.ColumnName];
					column.Hidden = false;
					column.Header.Caption = fieldItem.DisplayName;
					column.Header.VisiblePosition = count++;
				}
				else
				{
					// Maps the database column name to the ClientModel property name, which is
					// what the grid columns are keyed by.
					string columnName = ClientModel.LookupPropertyName(fieldItem.ColumnName);
					UltraGridColumn gridColumn = gridBand.Columns[columnName];
					gridColumn.Hidden = false;
					gridColumn.Header.Caption = fieldItem.DisplayName;
					gridColumn.Header.VisiblePosition = count++;
				}
			}
		}

		/// <summary>
		/// Adds the unbound subsidiary column only if it is not already there, so repeated layout
		/// events do not add it twice. It then hides every column, attaches the read-only editors
		/// and calculators, and sets up the custom field columns.
		/// </summary>
		private void SetupGridColumns(UltraGridBase grid)
		{
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			if (!band.Columns.Exists(SubsidiaryClientColumn))
			{
				UltraGridColumn extraRestricterColumn = band.Columns.Add(SubsidiaryClientColumn);
				extraRestricterColumn.DataType = typeof(bool);
			}
			foreach (UltraGridColumn column in band.Columns)
			{
				column.Hidden = true;
			}

			UltraGridColumn gridColumn = band.Columns["ClientClassKey"];
			gridColumn.EditorComponent = clientClassEditor;

			gridColumn = band.Columns["ClientStatusKey"];
			gridColumn.EditorComponent = clientStatusEditor;

			gridColumn = band.Columns["EntityKey"];
			gridColumn.EditorComponent = entityEditor;

			gridColumn = band.Columns["FiscalYearEndMonth"];
			gridColumn.EditorComponent = fyeEditor;

			gridColumn = band.Columns["InvoiceReportDefinitionKey"];
			gridColumn.EditorComponent = invoiceReportDefinitionEditor;

			gridColumn = band.Columns["StatementReportDefinitionKey"];
			gridColumn.EditorComponent = statementReportDefinitionEditor;

			gridColumn = band.Columns["ServiceChargeKey"];
			gridColumn.EditorComponent = useRateEditor;

			gridColumn = band.Columns["ReferralTypeKey"];
			gridColumn.EditorComponent = referralTypeEditor;

			gridColumn = band.Columns["LostToKey"];
			gridColumn.EditorComponent = lostToEditor;

			gridColumn = band.Columns["WonReasonKey"];
			gridColumn.EditorComponent = wonReasonEditor;

			gridColumn = band.Columns["LostReasonKey"];
			gridColumn.EditorComponent = lostReasonEditor;

			// The two credit-limit columns use rate-style implied decimals; DaysToDueDate uses no
			// implied decimals.
			GridEffects.SetColumnCalculator(band.Columns["WipLimit"], ImpliedDecimalType.Rate, false, null, null, null);
			GridEffects.SetColumnCalculator(band.Columns["AccountsReceivableLimit"], ImpliedDecimalType.Rate, false, null, null, null);
			GridEffects.SetColumnCalculator(band.Columns["DaysToDueDate"], ImpliedDecimalType.None, false, 0, null, null);

			SetupCustomFieldGridColumns(_clientDataSet, band);
		}

		/// <summary>
		/// Throws ArgumentNullException when no data set is given; otherwise it delegates to
		/// UpdateDataValues.
		/// </summary>
		private static void ApplyChanges(DataSet originalValues, IDictionary newValues, IDataService dataService)
		{
			if (originalValues == null)
			{
				throw new ArgumentNullException("originalValues");
			}

			UpdateDataValues(originalValues, newValues, dataService);
		}

		/// <summary>
		/// Writes the update values into every row of the data set's first table. Partner groupings
		/// are loaded first when the partner changes, referral data is cleared when the referral
		/// type changes, and each key is then routed to its own handling.
		/// </summary>
		private static void UpdateDataValues(DataSet originalValues, IDictionary newValues, IDataService dataService)
		{
			DateTime today = DateTime.Today;
			DataTable clientTable = originalValues.Tables[0];
			if (newValues.Contains("partner__staff_KEY"))
			{
				// The groupings must be in the data set before any row is changed, because
				// SetCurrentlyEffectiveClientStaffGrouping works on those rows.
				LoadCurrentlyEffectiveClientStaffGrouping(clientTable, today);
			}
			foreach (DataRow clientRow in clientTable.Rows)
			{
				using (ClientModel client = new ClientModel { DataSourceRow = clientRow })
				{
					if (newValues.Contains("referral_type_KEY"))
					{
						// All referred-by columns are cleared first, so only the relationship
						// supplied in the same update values remains after the loop.
						ClearReferredByValues(clientRow);
					}
					foreach (string key in newValues.Keys)
					{
						object value = newValues[key];
						// A null principal makes the client its own principal; for example,
						// client_KEY 10 gets principal__client_KEY 10, which the preview shows as
						// not subsidiary.
						if (key == "principal__client_KEY" && value == null)
						{
							clientRow[key] = clientRow["client_KEY"];
						}
						else if (key == "assess_service_charge")
						{
							// The value is a service charge key. A non-null key sets the flag to
							// true and stores the key, while null only sets the flag to false and
							// leaves service_charge_KEY as it was.
							bool assessServiceCharge = (value != null);
							clientRow[key] = assessServiceCharge;
							if (assessServiceCharge)
							{
								clientRow["service_charge_KEY"] = value;
							}
						}
						else if (key == "partner__staff_KEY")
						{
							// The partner and its grouping are changed only when the value
							// differs, so re-applying the current partner does not create a new
							// grouping dated today.
							if (!clientRow[key].Equals(value))
							{
								clientRow[key] = value;
								ClientSetupControl.SetCurrentlyEffectiveClientStaffGrouping(clientRow, today, 
									value, string.Empty, ClientStaffGroupingType.Partner);
							}
						}
						else if (key == "preferred__contact_KEY" || key == "billing__contact_KEY")
						{
							// The value is read as a nullable int; a null or non-int value leaves
							// the contact column unchanged.
							UpdatePreferredBillingContact(dataService, originalValues, clientRow, key, value as Int32?);
						}
						else if (ModelBaseWithCustomFields.IsCustomFieldColumn(key))
						{
							// Custom field values are written through the client model, not the
							// row, since they live in the custom value table.
							UpdateCustomValues(dataService, key, client, value);
						}
						else
						{
							// Any other key is written directly and must match a column name of
							// the client table.
							clientRow[key] = value;
						}
					}
					// Setting a leave date also sets the status to Inactive, unless the same update
					// changes the status itself or the row is already Inactive. This check comes after
					// all fields are applied so that an explicit status choice wins.
					if (DataSetTools.IsModified(clientRow, "date_left") && !clientRow["date_left"].Equals(DBNull.Value) &&
						!DataSetTools.IsModified(clientRow, "client_status_KEY") && (int) clientRow["client_status_KEY"] != (int)ClientStatus.Inactive)
					{
						// For example, setting date_left on an Active client without also changing
						// the status leaves the row Inactive. The int casts require
						// client_status_KEY to be non-null.
						clientRow["client_status_KEY"] = (int)ClientStatus.Inactive;						
					}
				}
			}
		}

		/// <summary>
		/// Resolves placeholder keys to real contacts for one client. For a real contact other than
		/// the primary, it ensures a link row exists between the primary contact and the chosen
		/// one. A null key does nothing.
		/// </summary>
		private static void UpdatePreferredBillingContact(IDataService dataService, DataSet originalValues, DataRow r, String columnKey, Int32? newKey)
		{
			if (newKey.HasValue)
			{
				// For example, with contact_KEY 42 a primary-contact placeholder resolves to 42.
				int primaryContactKey = r.Field<int>("contact_KEY");

				if (newKey.Value == PrimaryContactKeyPlaceHolder)
				{
					newKey = primaryContactKey;
				}
				else if (newKey.Value == PreferredContactKeyPlaceHolder)
				{
					// The preferred placeholder copies the row's preferred contact as read by
					// DataSetTools.GetLeastRecentValue, not the current value; the billing
					// placeholder below does the same for billing.
					newKey = DataSetTools.GetLeastRecentValue<int>(r, "preferred__contact_KEY");
				}
				else if (newKey.Value == BillingContactKeyPlaceHolder)
				{
					newKey = DataSetTools.GetLeastRecentValue<int>(r, "billing__contact_KEY");
				}
				else
				{
					//This is so that when a preferred contact is set, there is a mapping for the secondary contact and the primary contact
					Expression additionalContactTableQuery = Entities.AdditionalContact
						.Restrict(Fields.ParentContactKey == primaryContactKey & Fields.ChildContactKey == newKey.Value)
						.DropAllBut(FieldReference.FromDataTable(originalValues.Tables["Additional_Contact"]));
					// Loads both contact rows and any existing link into the data set so the
					// existence check below and the new link row see them.
					Expression contactTableQuery = Entities.Contact
						.Restrict(Fields.ContactKey.In(primaryContactKey, newKey.Value))
						.DropAllBut(FieldReference.FromDataTable(originalValues.Tables["Contact"]));
					originalValues.Merge(dataService.QueryTables(new[] { new TableQuery("Contact", contactTableQuery),
						new TableQuery("Additional_Contact", additionalContactTableQuery) }));

					// No link is needed when the chosen contact is the primary contact itself, or
					// when a parent-child row for the pair is already present.
					if (primaryContactKey != newKey.Value && !originalValues.Tables["Additional_Contact"].Rows.Cast<DataRow>().Any(ar =>
								primaryContactKey == ar.Field<int>(AdditionalContactEntity.ParentContactKey) &&
								newKey.Value == ar.Field<int>(AdditionalContactEntity.ChildContactKey)))
					{
						ClientSetupContactSelectionControl.CreateNewAdditionalContactRow(primaryContactKey, newKey.Value, originalValues);
					}
				}
				// The resolved key is written to whichever column, preferred or billing, is being
				// updated.
				r[columnKey] = newKey.Value;
			}
		}

		/// <summary>
		/// Loads the partner staff groupings whose lower date equals today for every client in the
		/// table, so that setting a new partner can find or replace today's grouping.
		/// </summary>
		private static void LoadCurrentlyEffectiveClientStaffGrouping(DataTable clientTable, DateTime today)
		{
			DataTable clientKeys = new DataTable {Locale = CultureInfo.InvariantCulture};
			clientKeys.Columns.Add("client_KEY", typeof(Int32));
			foreach (DataRow clientRow in clientTable.Rows)
			{
				clientKeys.Rows.Add(clientRow["client_KEY"]);
			}
			IDataService dataService = ServiceManager.CurrentDataService;
			Expression restrict = Entities.ClientStaffGrouping.Restrict(
				Fields.ClientKey.In(new Expression(clientKeys)) &
				Fields.ClientStaffGroupingTypeKey == ClientStaffGroupingType.Partner &
				Fields.LowerDateInclusive == today);
			DataTable clientStaffGroupingTable = dataService.QueryTable("Client_Staff_Grouping", restrict);

			DataSet dataSet = clientTable.DataSet;
			// The grouping schema and relations are added only the first time for a data set;
			// later calls just merge new rows.
			if (dataSet.Tables["Client_Staff_Grouping"] == null)
			{
				ClientStaffGroupingEntity.Instance.FillSchema(dataSet, false);
				ClientStaffGroupingEntity.Instance.AddRelations(dataSet);
			}
			dataSet.Merge(clientStaffGroupingTable);
		}

		/// <summary>
		/// Clears all four referred-by keys so a client keeps at most the one relationship set in
		/// the update.
		/// </summary>
		private static void ClearReferredByValues(DataRow clientRow)
		{
			clientRow["referred_by__client_KEY"] = DBNull.Value;
			clientRow["referred_by__contact_KEY"] = DBNull.Value;
			clientRow["referred_by__referral_source_KEY"] = DBNull.Value;
			clientRow["referred_by__staff_KEY"] = DBNull.Value;
		}

		/// <summary>
		/// Swapping views moves the grid and update-control handlers from the old view to the new
		/// one; assigning the same view does nothing. Attaching a view also sets its grid label
		/// from the client plural term.
		/// </summary>
		public IMultipleUpdateView View
		{
			get { return _view; }
			set
			{
				if (_view != value)
				{
					if (_view != null)
					{
						_view.UpdateControl.UpdateControlAdded -= UpdateControl_Changed;
						_view.UpdateControl.UpdateControlRemoved -= UpdateControl_Changed;
						_view.UpdateControl.UpdateControlSelectionChanged -= UpdateControl_Changed;
						_view.PreviewGrid.InitializeLayout -= PreviewGrid_InitializeLayout;
						_view.PreviewGrid.InitializeRow -= PreviewGrid_InitializeRow;
					}
					_view = value;
					if (_view != null)
					{
						_view.PreviewGrid.InitializeLayout += PreviewGrid_InitializeLayout;
						_view.PreviewGrid.InitializeRow += PreviewGrid_InitializeRow;
						_view.UpdateControl.UpdateControlAdded += UpdateControl_Changed;
						_view.UpdateControl.UpdateControlRemoved += UpdateControl_Changed;
						_view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_Changed;
						_view.GridLabelText = StringFormatter.Format(Strings.EditMultipleClientsPresenter_GridLabel, _clientTerm.Plural);
					}
				}
			}
		}

		/// <summary>
		/// Re-lays out the visible columns whenever update controls are added, removed or
		/// reselected, but only after data is bound.
		/// </summary>
		private void UpdateControl_Changed(object sender, EventArgs e)
		{
			if (_view.PreviewGrid.DataSource != null)
			{
				ShowHideColumns(_view.PreviewGrid);
			}
		}

		/// <summary>
		/// Blocks an update that sets a referral type without a relationship key, and shows a
		/// warning when it does so. The keys are checked in the order client, contact, staff,
		/// referral source, and the first present key decides.
		/// </summary>
		private bool SimpleValidate(Hashtable newValues)
		{
			bool validated = true;
			String message = String.Empty;

			// If the Referral Type is set then the user needs to set the relationship type. If the user does not the type
			// is not saved and the Referral Type is discarded. Therefore we need to block the request and explain the situation.
			if (newValues.ContainsKey("referral_type_KEY") && newValues["referral_type_KEY"] != null && newValues["referral_type_KEY"] != DBNull.Value)
			{
				// For example, if referred_by__client_KEY is present but null, validation fails
				// even when referred_by__contact_KEY holds a value.
				object relationshipKey = null;
				if (newValues.ContainsKey("referred_by__client_KEY"))
				{
					relationshipKey = newValues["referred_by__client_KEY"];
				}
				else if (newValues.ContainsKey("referred_by__contact_KEY"))
				{
					relationshipKey = newValues["referred_by__contact_KEY"];
				}
				else if (newValues.ContainsKey("referred_by__staff_KEY"))
				{
					relationshipKey = newValues["referred_by__staff_KEY"];
				}
				else if (newValues.ContainsKey("referred_by__referral_source_KEY"))
				{
					relationshipKey = newValues["referred_by__referral_source_KEY"];
				}
				if (relationshipKey == null || relationshipKey == DBNull.Value)
				{
					validated = false;
					message = Strings.EditMultipleClientsPresenter_ReferralTypeNotSpecifiedError;
				}
			}

			if (!validated)
			{
				_view.PromptMessage(message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return validated;
		}

		/// <summary>
		/// Runs only after validation passes and the user confirms. The busy state always ends in
		/// the finally block, and the form closes or refreshes depending on ErrorData.HandleError.
		/// </summary>
		public void ProcessUpdates()
		{
			Hashtable newValues = _view.FieldUpdateValues;

			if (!SimpleValidate(newValues))
			{
				return;
			}
			string clientPlural = _clientTerm.Plural;
			if (_view.DisplayUpdateConfirmation(StringFormatter.Format(SetupStrings.EditMultipleClientsPresenter_ConfirmationPrompt, clientPlural)) == DialogResult.Yes)
			{
				bool clearFilter;

				try
				{
					_view.BeginBusyState();
					// Reverts any preview edits and drops removed rows, so the update starts from
					// the loaded values.
					PrepareDataSetForUpdate();
					DataSetTools.ClearErrors(_clientDataSet);
					Form owner = _view.UpdateControl.FindForm();
					ErrorData errorData = null;
					// Asked before the busy indicator opens, since it may show its own prompt.
					bool activateEngagements = GetActivateEngagements(_selectedClients, newValues);
					using (ManualResetEvent cancelRequested = new ManualResetEvent(false))
					{
						// The work runs under a modal busy indicator; its cancel callback sets the
						// event that UpdateClients polls before each client.
						ThreadTools.CallWithModalBusyIndicator(reportProgress =>
						{
							errorData = UpdateClients(reportProgress, cancelRequested, _selectedClients, _clientDataSet, newValues, activateEngagements);
						}, () => cancelRequested.Set(), owner);
					}
					// When HandleError returns false the form stays open, and custom field data is
					// reloaded so the grid reflects what was saved.
					clearFilter = ErrorData.HandleError(owner, errorData);
				}
				finally
				{
					_view.EndBusyState();
				}
				if (clearFilter)
				{
					_view.CloseForm(DialogResult.OK);
				}
				else
				{
					PopulateCustomFieldData(ServiceManager.CurrentDataService, _clientDataSet, "Client", "client_KEY");
					_view.PreviewGrid.Refresh();
				}
			}
		}

		/// <summary>
		/// Reuses one data set across clients. It loads the client custom field definitions once,
		/// then for each key it loads the client, its custom values and, when asked, its non-active
		/// engagements. It applies and saves the changes, records any error and merges the result
		/// into the preview data set. Returns null when no error was recorded.
		/// </summary>
		private static ErrorData UpdateClients(ReportProgress reportProgress, WaitHandle cancelRequested, ICollection<int> selectedClients,
			DataSet dataSet, IDictionary newValues, bool activateEngagements)
		{
			CultureInfo uiCulture = Formatter.CurrentUICulture;
			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			GlossaryTerm clientTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);
			ErrorData errorData = new ErrorData(clientTerm.Plural,
				new ErrorDataColumn(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "client_id")),
				new ErrorDataColumn(DesktopEntityExtensions.GetCaption(uiCulture, "Client", "description")),
				new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader));

			IDataService pcDataService = ServiceManager.CurrentDataService;
			ClientEntity clientEntity = ClientEntity.Instance;
			// The chunk data set holds client, custom field, custom value, additional contact and
			// contact schemas, with engagement added only when engagements will be activated.
			DataSet chunkTarget = clientEntity.GetEmpty();
			CustomFieldEntity.Instance.FillSchema(chunkTarget, false);
			CustomValueEntity.Instance.FillSchema(chunkTarget, false);
			AdditionalContactEntity.Instance.FillSchema(chunkTarget, false);
			ContactEntity.Instance.FillSchema(chunkTarget, false);
			DesktopEntityExtensions.SetCaptions(uiCulture, chunkTarget, clientEntity);
			DataTable clientTable = chunkTarget.Tables["Client"];
			DataTable engagementTable = null;
			if (activateEngagements)
			{
				EngagementEntity engagementEntity = EngagementEntity.Instance;
				engagementEntity.FillSchema(chunkTarget, false);
				DesktopEntityExtensions.SetCaptions(uiCulture, chunkTarget, engagementEntity);
				engagementTable = chunkTarget.Tables["Engagement"];
			}
			Expression customFieldExpr = Entities.CustomField
				.Restrict(Fields.TableInformationKey == TableInfo.Client.TableInformationKey)
				.DropAllBut(FieldReference.FromDataTable(chunkTarget.Tables["Custom_Field"]));
			DataTable customFieldTable = pcDataService.QueryTable("Custom_Field", customFieldExpr);

			// ExpectedCount is the full selection, which can exceed the number of clients shown in
			// the preview.
			errorData.ExpectedCount = selectedClients.Count;
			errorData.ProcessedCount = 0;
			bool userCanceled = false;
			foreach (int clientKey in selectedClients)
			{
				// Merged on every pass because Clear at the end of each pass empties the chunk
				// data set.
				chunkTarget.Merge(customFieldTable);

				List<TableQuery> chunkQueries = new List<TableQuery>
				{
					new TableQuery("Client", Entities.Client.Restrict(Fields.ClientKey == clientKey)
						.DropAllBut(FieldReference.FromDataTable(clientTable))),
					new TableQuery("Custom_Value", Entities.CustomValue.Restrict(Fields.TableInformationKey == 
						TableInfo.Client.TableInformationKey).Restrict(Fields.RowKey == clientKey)
						.DropAllBut(FieldReference.FromDataTable(chunkTarget.Tables["Custom_Value"])))
				};

				if (engagementTable != null)
				{
					// Engagements are loaded only while the client's stored status is not Active
					// and the engagement is not Active, so the selection uses the database status
					// from before this update.
					chunkQueries.Add(new TableQuery("Engagement",
						Entities.Engagement
							.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientStatusKey), Fields.ClientKey)
							.Restrict(Fields.ClientStatusKey != ClientStatus.Active & Fields.EngagementStatusKey != EngagementStatus.Active 
								& Fields.ClientKey == clientKey)
							.DropAllBut(Fields.EngagementKey,
								Fields.EngagementStatusKey)));
				}


				TableQuery[] queries = chunkQueries.ToArray();
				// The client query returns no row for a key that no longer exists, and such a key
				// is skipped without counting or error.
				chunkTarget.Merge(pcDataService.QueryTables(queries));

				if (clientTable.Rows.Count > 0)
				{
					DataRow clientTableRow = clientTable.Rows[0];
					string id = clientTableRow["client_id"] as string;
					string description = clientTableRow["description"] as string;
					// The ID and description joined by a space label the first and last processed
					// clients in the progress report.
					string name = id + ' ' + description;
					if (string.IsNullOrEmpty(errorData.FirstId))
					{
						errorData.FirstId = name;
					}
					errorData.LastId = name;
					errorData.ProcessedCount++;
					errorData.ReportProgress(reportProgress);

					string firstError = null;

					// WaitOne with a zero timeout only polls. A cancel records a message against
					// the current client, skips its changes and stops the loop after it.
					if (cancelRequested.WaitOne(0, false))
					{
						firstError = Strings.EditMultipleClientsScreen_UserCanceledGeneration;
						userCanceled = true;
					}
					else
					{
						ApplyChanges(chunkTarget, newValues, pcDataService);
						if (engagementTable != null)
						{
							ActivateClientEngagements(engagementTable);
						}

						DataSet result = chunkTarget;
						Expression clientRestriction = null;
						// The portal restriction is built only when the license has the practice
						// portal and online bill pay is on; otherwise null is passed to the
						// mapping update.
						if (pcDataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
						{
							clientRestriction = ContactSetupFacade.GetClientUpdateRestrictionFromClient(clientTableRow)
							                    | ContactSetupFacade.GetClientMappingRestrictionFromClient(clientTableRow)
							                    | ContactSetupFacade.GetClientRestrictionFromChangedContacts(chunkTarget.Tables["Contact"]);
						}

						// The save runs only when there are changes and no row errors; otherwise
						// result stays the chunk data set, so errors set while applying values are
						// reported.
						if (chunkTarget.HasChanges() && !chunkTarget.HasErrors)
						{
							result = pcDataService.Update(chunkTarget);
						}

						if (result.HasErrors)
						{
							// Uses the first row error, or a default message with the client term
							// when the error text is empty.
							firstError = result.GetFirstError();
							if (string.IsNullOrEmpty(firstError))
							{
								firstError = StringFormatter.Format(Strings.EditMultipleClientsScreen_DefaultEditError, clientTerm.Singular);
							}
						}
						else
						{
							// Portal mapping is updated only after a save with no errors.
							OnlineBillPayOperation.UpdateClientAndPortalMapping(pcDataService, clientRestriction, false);
						}

						// The result is merged into the preview only when the client row is still
						// present; MissingSchemaAction.Ignore drops tables and columns the preview
						// data set lacks.
						if (clientTable.Rows.Find(clientKey) != null) 
						{
							dataSet.Merge(result, false, MissingSchemaAction.Ignore); 
						}	
					}

					if (!string.IsNullOrEmpty(firstError))
					{
						errorData.AddError(id, description, glossaryTerms.Translate(firstError));
						errorData.ReportProgress(reportProgress);
					}
					if (userCanceled)
					{
						break;
					}

					// Resets the chunk data set for the next client; a cancel breaks out before
					// this point.
					chunkTarget.Clear();
				}
			}
			// Returns null when no client failed, which callers treat as a clean run.
			if (errorData.ErrorTable.Rows.Count <= 0)
			{
				errorData = null;
			}
			return errorData;
		}

		/// <summary>
		/// Returns true only if the update sets client_status_KEY to Active, some selected client
		/// is not Active and has a non-active engagement, and the user agrees at the prompt.
		/// </summary>
		private bool GetActivateEngagements(IEnumerable<Int32> selectedClients, Hashtable newValues)
		{
			// If the client status key is being updated to "Active" and any selected client has an "Inactive" engagement, prompt the user to apply the update to the engagements as well
			IDataService currentDataService = ServiceManager.CurrentDataService;
			bool activateEngagements = false;
			if (newValues.ContainsKey("client_status_KEY") && (int)newValues["client_status_KEY"] == (int)ClientStatus.Active)
			{
				Expression inactiveEngagementExpr =
					Entities.Engagement
						.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientStatusKey), Fields.ClientKey)
						.Restrict(Fields.ClientStatusKey != ClientStatus.Active
						          & Fields.EngagementStatusKey != EngagementStatus.Active
						          & Fields.ClientKey.In(new Expression(selectedClients.ToDataTable())))
						.DropAllBut(Fields.ClientKey);

				if (currentDataService.Exists(inactiveEngagementExpr))
				{
					activateEngagements = ConfirmUpdateInactiveEngagements();
				}
			}
			return activateEngagements;
		}

		/// <summary>
		/// Every engagement row loaded for the client is set to Active; the query loads only
		/// non-active engagements of non-active clients.
		/// </summary>
		private static void ActivateClientEngagements(DataTable engagementTable)
		{
			if (engagementTable != null)
			{
				foreach (DataRow engagement in engagementTable.Rows)
				{
					engagement[EngagementEntity.EngagementStatusKey] = (int)EngagementStatus.Active;
				}
			}
		}

		/// <summary>
		/// Asks a yes/no question with Yes as the default button, and returns true only for Yes.
		/// </summary>
		private bool ConfirmUpdateInactiveEngagements()
		{
			GlossaryTerm engagementTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement);
			string message = StringFormatter.Format(Strings.EditMultipleClientsPresenter_SettingActiveClientsWithInactiveEngagementsPrompt,
				_clientTerm.Plural, engagementTerm.Plural);
			DialogResult confirmChange = _view.PromptMessage(message, BrandManager.GetProductName(Formatter.CurrentUICulture),
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return confirmChange == DialogResult.Yes;
		}

		/// <summary>
		/// Throws InvalidOperationException if the first table is null. Rows removed by RemoveItem
		/// are Deleted and skipped by RejectChanges, and AcceptChanges then removes them from the
		/// table for good.
		/// </summary>
		private void PrepareDataSetForUpdate()
		{
			DataTable clientTable = _clientDataSet.Tables[0];
			if (clientTable == null)
			{
				throw new InvalidOperationException("Client table does not exist!");
			}
			foreach (DataRow row in clientTable.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					row.RejectChanges();
				}
			}
			clientTable.AcceptChanges();
			// Select runs after AcceptChanges, so it returns only the rows that remain in the
			// table.
			ClearDataSetErrors(clientTable.Select());
		}

		private static void ClearDataSetErrors(IEnumerable<DataRow> rows)
		{
			foreach (DataRow row in rows)
			{
				row.ClearErrors();
			}
		}

		/// <summary>
		/// Ignores anything that is not a DataRowView. Otherwise it marks the client row deleted
		/// and drops its key from _selectedClients, so UpdateClients does not process that client.
		/// </summary>
		public void RemoveItem(object item)
		{
			DataRowView row = item as DataRowView;
			if (row != null)
			{
				int clientKey = (int)row.Row["client_KEY"];
				row.Row.Delete();
				_selectedClients = _selectedClients.Where(k => k != clientKey).ToArray();
			}
		}

		/// <summary>
		/// Holds the referral type dual list and subscribes to its first list's changes whenever a
		/// non-null control is assigned.
		/// </summary>
		public DualListControl Control
		{
			get { return _referralTypeControl; }
			set
			{
				_referralTypeControl = value;
				if (value != null)
				{
					_referralTypeControl.Control1ValueChanged += ReferralTypeControl_Control1ValueChanged;
				}
			}
		}

		/// <summary>
		/// A cleared referral type disables the relationship editor. Otherwise the second list is
		/// rebound to the entity table for the chosen referral type, with column referred_by__ plus
		/// the lower-case table name plus _KEY.
		/// </summary>
		private void ReferralTypeControl_Control1ValueChanged(object sender, EventArgs e)
		{
			SingleValueControl list = (SingleValueControl)sender;
			SearchUltraTextEditor relationship = _referralTypeControl.Control2;
			if (list.Value == null)
			{
				relationship.Enabled = false;
				return;
			}
			relationship.Enabled = true;
			// Since the dream session selected row is incorrectly set to first row when the
			// ref type drop down list is initialized, the following code will get the correct
			// ref type relationship here.
			if (list.SelectedRow == null && list.Rows.Count > 0)
			{
				list.Rows[0].Selected = true;
			}
			UltraGridRow referralTypeRow = list.SelectedRow;

			if (referralTypeRow != null)
			{
				// For example, a referral type mapped to a table named Staff gives
				// referred_by__staff_KEY, the same key that SimpleValidate checks and
				// ClearReferredByValues resets.
				string tableName = ReferralTypeExtensions.TableName((ReferralType)referralTypeRow.Cells[ReferralTypeEntity.ReferralTypeKey].Value);
				IEntity refEntity;
				ServiceManager.CurrentDataService.TryGetEntity(tableName, out refEntity);
				_referralTypeControl.InitializeList2(StringFormatter.Format("referred_by__{0}_KEY", InvariantCulture.ToLower(refEntity.TableName)),
					refEntity.TableName);
			}
		}
	}
}

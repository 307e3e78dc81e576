/*
 * Lets the user change the same fields on many client engagements at once. Setting View wires the
 * update control's events and builds the list of editable fields. LoadSelectedEngagements then
 * queries the chosen keys into a DataSet, wraps its rows as EngagementModel objects and binds them
 * to the preview grid. FormatPreviewGrid keeps three identifying columns visible and also shows
 * the column of each field the user is editing. ProcessUpdates asks for confirmation, then runs
 * UpdateEngagements under a modal busy indicator; it re-reads each engagement, applies the values,
 * saves only real changes and collects per-row errors. View has to be set before any other member
 * is used, because they all dereference it.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Implements IMultipleUpdatePresenter. Its four instance fields are the state shared between
	/// loading, grid formatting and saving.
	/// </summary>
	public class ModifyMultipleClientEngagementsPresenter : EditMultiplesBasePresenter, IMultipleUpdatePresenter
	{
		/// <summary>
		/// Assigned only through the View setter, which also calls OnViewChanged.
		/// </summary>
		private IMultipleUpdateView _view;
		/// <summary>
		/// Keys that ProcessUpdates hands to UpdateEngagements; RemoveItem filters keys out of it.
		/// </summary>
		private int[] _selectedEngagements;
		/// <summary>
		/// Built by the DataSet overload of GetSelectedEngagements. UpdateEngagements later merges
		/// successful save results back into it.
		/// </summary>
		private DataSet _engagementDataSet;
		/// <summary>
		/// Preview rows built from the Engagement table of _engagementDataSet and bound to the
		/// preview grid.
		/// </summary>
		private BindingList<EngagementModel> _dataSource;

		/// <summary>
		/// Runs after a load. It binds the models, rebuilds the field items (custom fields are now
		/// included because the DataSet exists) and hides and captions every column.
		/// FormatPreviewGrid then decides which columns are shown.
		/// </summary>
		protected virtual void OnDatasourceChanged()
		{
			_view.PreviewDataSource = _dataSource;
			_view.PreviewGrid.SetDataBinding(_dataSource, String.Empty);

			InitFieldItems();

			var ci = Formatter.CurrentUICulture;

			// Only the top band is set up; the columns come from the bound EngagementModel
			// properties.
			UltraGridBand mainBand = _view.PreviewGrid.DisplayLayout.Bands[0];
			foreach (UltraGridColumn ugc in mainBand.Columns)
			{
				// Every column starts hidden so that FormatPreviewGrid alone controls visibility.
				ugc.MinWidth = 20;
				ugc.Width = 80;
				ugc.Hidden = true;

				switch (ugc.Key)
				{
					case "ClientID":
						ugc.Header.Caption = ci.GetCaption("Client");
						break;
					case "GalsaVelscription":
						ugc.Header.Caption = ci.GetCaption("Client", "description");
						break;
					case "Description":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.Description);
						break;
					case "LongDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.LongDescription);
						break;
					case "EngagementTemplateId":
						ugc.Header.Caption = ci.GetCaption("Engagement");
						break;
					case "EngagementStatusDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.EngagementStatusKey);
						break;
					case "BillingRateTypeDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.BillingRateTypeKey);
						break;
					case "OfficeDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.OfficeKey);
						break;
					case "GlAccount":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.GLAccount);
						break;
					case "TaxAreaDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.TaxAreaKey);
						break;
					case "EngagementTypeDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.EngagementTypeKey);
						break;
					case "BillerDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.BillerStaffKey);
						break;
					case "ReviewerDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.ReviewerStaffKey);
						break;
					case "ManagerDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.ManagerStaffKey);
						break;
					case "RateTypeDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RateTypeKey);
						break;
					case "MarkupFactor":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.MarkupFactor);
						// Markup is shown as a percentage, using the same scale as the field's
						// definition.
						GridEffects.SetColumnCalculator(ugc, ImpliedDecimalType.Percent, false, EngagementEntity.MarkupFactor.Scale);
						break;
					case "RecurringBillDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RecurringBillKey);
						break;
					case "RecurringMethodTypeDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RecurringBillMethodKey);
						break;
					case "RecurringActivityDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RecurringBillActivityKey);
						break;
					case "RecurringStaffDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RecurringBillStaffKey);
						break;
					case "RecurringBillAmount":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.RecurringBillAmount);
						GridEffects.SetColumnCalculator(ugc, ImpliedDecimalType.Default);
						break;
					case "SurchargeAmount":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.SurchargeAmount);
						GridEffects.SetColumnCalculator(ugc, ImpliedDecimalType.Default);
						break;
					case "SurchargeType":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.EngagementSurchargeMethodKey);
						break;

					case "EngagementSurchargeMethodDescription":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.EngagementSurchargeMethodKey);
						break;

					case "FixedRate":
						ugc.Header.Caption = ci.GetCaption("Engagement", EngagementEntity.FixedRate);
						GridEffects.SetColumnCalculator(ugc, ImpliedDecimalType.Default);
						break;
					default:
						// The caption of a custom field column comes from its field item. First
						// throws if no item has that column name, so InitFieldItems must have run
						// with _engagementDataSet loaded, as it does just above.
						if (ModelBaseWithCustomFields.IsCustomFieldColumn(ugc.Key))
						{
							// find fieldItem with a matching columnName
							ugc.Header.Caption = _fieldItems.First(f => f.ColumnName == ugc.Key).DisplayName;
						}
						break;
				}
			}

			// Fixes the order of the identifying columns. The indexer requires that these keys
			// exist on the band.
			mainBand.Columns["ClientID"].Header.VisiblePosition = 1;
			mainBand.Columns["GalsaVelscription"].Header.VisiblePosition = 2;
			mainBand.Columns["EngagementTemplateId"].Header.VisiblePosition = 3;

			SetupCustomFieldGridColumns(_engagementDataSet, mainBand);

			// Must come after the loop, which has just hidden every column.
			FormatPreviewGrid();
		}

		/// <summary>
		/// Each change to the set of edited fields, whether added, removed or a new selection,
		/// recomputes which preview columns are visible.
		/// </summary>
		private void UpdateControl_UpdateControlRemoved(object sender, EventArgs e)
		{
			FormatPreviewGrid();
		}

		private void UpdateControl_UpdateControlSelectionChanged(object sender, EventArgs e)
		{
			FormatPreviewGrid();
		}

		private void UpdateControl_UpdateControlAdded(object sender, EventArgs e)
		{
			FormatPreviewGrid();
		}

		/// <summary>
		/// Each time View is set, the three handlers are added to that view's update control. The
		/// field items built here have no custom fields until a load has filled _engagementDataSet.
		/// </summary>
		protected virtual void OnViewChanged()
		{
			_view.GridLabelText = Strings.ModifyMultipleClientEngagementsPresenter_GridLabelText.Format(
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural
			);


			_view.UpdateControl.UpdateControlAdded += UpdateControl_UpdateControlAdded;
			_view.UpdateControl.UpdateControlRemoved += UpdateControl_UpdateControlRemoved;
			_view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_UpdateControlSelectionChanged;

			_view.PreviewDataSource = _dataSource;
			InitFieldItems();
		}

		/// <summary>
		/// Rebuilt by InitFieldItems. It is read for grid captions and by TranslateCaptions.
		/// </summary>
		private readonly List<FieldItem> _fieldItems = new List<FieldItem>();

		/// <summary>
		/// Clears and re-adds the full field list, then hands it to the view. It is called again on
		/// each load, so custom fields can be added once data exists.
		/// </summary>
		private void InitFieldItems()
		{
			_fieldItems.Clear();

			var ci = Formatter.CurrentUICulture;

			_fieldItems.Add(new TextFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.Description),
					EngagementEntity.Description,
					"Engagement",
					EngagementEntity.Description.Precision
				)
			);

			// LongDescription gets a fixed length of 32767 rather than a length taken from its
			// field definition.
			_fieldItems.Add(new TextFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.LongDescription),
					EngagementEntity.LongDescription,
					"Engagement",
					32767
				)
			);

			_fieldItems.Add(new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.EngagementStatusKey),
					EngagementEntity.EngagementStatusKey,
					"Engagement",
					"Engagement_Status",
					EngagementStatusEntity.EngagementStatusKey, false
				)
			);

			// The GL account text is limited to 30 characters.
			_fieldItems.Add(new TextFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.GLAccount),
					EngagementEntity.GLAccount,
					"Engagement",
					30
				)
			);

			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.TaxAreaKey),
					EngagementEntity.TaxAreaKey,
					"Engagement",
					"Tax_Area",
					TaxAreaEntity.TaxAreaKey,
					true
				)
			);

			// The office uses a search box and is registered with the literal column name
			// "office_KEY" against "Client".
			_fieldItems.Add(
				new DelegateFieldItem(
				ci.GetCaption("Engagement", EngagementEntity.OfficeKey)
					, "office_KEY"
					, "Client"
					, DelegateFieldItem.CreateOfficeSearchTextBox
				)
			);

			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.EngagementTypeKey),
					EngagementEntity.EngagementTypeKey,
					"Engagement",
					"Engagement_Type",
					EngagementTypeEntity.EngagementTypeKey, false
				)
			);

			// The biller, reviewer, manager and recurring staff use a search box that lists active
			// staff.
			_fieldItems.Add(
				new DelegateFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.BillerStaffKey),
					EngagementEntity.BillerStaffKey,
					"Engagement",
					DelegateFieldItem.CreateActiveStaffSearchTextBox
				)
			);

			_fieldItems.Add(
				new DelegateFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.ReviewerStaffKey),
					EngagementEntity.ReviewerStaffKey,
					"Engagement",
					DelegateFieldItem.CreateActiveStaffSearchTextBox
				)
			);

			_fieldItems.Add(
				new DelegateFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.ManagerStaffKey),
					EngagementEntity.ManagerStaffKey,
					"Engagement",
					DelegateFieldItem.CreateActiveStaffSearchTextBox
				)
			);

			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RateTypeKey),
					EngagementEntity.RateTypeKey,
					"Engagement",
					"Rate_Type",
					RateTypeEntity.RateTypeKey, false
				)
			);
			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.BillingRateTypeKey),
					EngagementEntity.BillingRateTypeKey,
					"Engagement",
					"Billing_Rate_Type",
					BillingRateTypeEntity.BillingRateTypeKey, false
				)
			);

			_fieldItems.Add(
				new CalculatorFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.FixedRate),
					EngagementEntity.FixedRate,
					"Engagement",
					null,
					null,
					false,
					null,
					ImpliedDecimalType.Default
				)
			);
			// Markup must be between 0 and the largest value its field type supports, entered at
			// the field's scale.
			_fieldItems.Add(
				new CalculatorFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.MarkupFactor),
					EngagementEntity.MarkupFactor,
					"Engagement",
					0,
					EngagementEntity.MarkupFactor.DetermineMaxSupportedValue(),
					false,
					EngagementEntity.MarkupFactor.Scale
				)
			);

			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RecurringBillKey),
					EngagementEntity.RecurringBillKey,
					"Engagement",
					"Recurring_Bill",
					RecurringBillEntity.RecurringBillKey,
					true
				)
			);
			_fieldItems.Add(
				new ListFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RecurringBillMethodKey),
					EngagementEntity.RecurringBillMethodKey,
					"Engagement",
					"Recurring_Bill_Method",
					RecurringBillMethodEntity.RecurringBillMethodKey, true
				)
			);

			_fieldItems.Add(
				new DelegateFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RecurringBillStaffKey),
					EngagementEntity.RecurringBillStaffKey,
					"Engagement",
					DelegateFieldItem.CreateActiveStaffSearchTextBox
				)
			);

			_fieldItems.Add(
				new DelegateFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RecurringBillActivityKey),
					EngagementEntity.RecurringBillActivityKey,
					"Engagement",
					DelegateFieldItem.CreateActiveBillableActivitySearchTextBox
				)
			);

			_fieldItems.Add(
				new CalculatorFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.RecurringBillAmount),
					EngagementEntity.RecurringBillAmount,
					"Engagement",
					null,
					null,
					false,
					null,
					ImpliedDecimalType.Default
				)
			);

			_fieldItems.Add(
				new CalculatorFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.SurchargeAmount),
					EngagementEntity.SurchargeAmount,
					"Engagement",
					null,
					null,
					false,
					null,
					ImpliedDecimalType.Default
				)
			);
			// The surcharge method uses its own field item type rather than a generic list.
			_fieldItems.Add(
				new EngagementSurChargeTypeFieldItem(
					ci.GetCaption("Engagement", EngagementEntity.EngagementSurchargeMethodKey),
					EngagementEntity.EngagementSurchargeMethodKey,
					"Engagement"
				)
			);
			// Before a load the DataSet is null, so the first call from OnViewChanged offers only
			// the standard fields.
			if (_engagementDataSet != null)
			{
				_fieldItems.AddRange(
					InitCustomFieldItems(_engagementDataSet, "Engagement", Privileges.CSP_Data_Client_Engagement_CustFields_Edit)
				);
			}

			_view.SetFieldItems(_fieldItems, null);
		}

		/// <summary>
		/// Throws ArgumentException on a null or empty selection. If 1200 keys are passed and
		/// ResultLimit is 1000, the label still reports 1200, a warning is shown and only the first
		/// 1000 keys are queried.
		/// </summary>
		public void LoadSelectedEngagements(int[] selectedEngagements)
		{
			if (selectedEngagements == null || selectedEngagements.Length == 0)
			{
				throw new ArgumentException("Invalid Engagement selection.");
			}

			_selectedEngagements = selectedEngagements;

			var engagementTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement);

			string displayMessage = Strings.ModifyMultipleClientEngagementsPresenter_RightGridLabel.Format(
				selectedEngagements.Length.FormatInteger(),
				engagementTerm.Plural
			);
			_view.RightLabelText = displayMessage;

			if (selectedEngagements.Length > FirmSettings.Instance.ResultLimit)
			{
				_view.SetResultLimitWarningText(
					Strings.EditMultipleClientsPresenter_ResultLimitWarning.Format(
						FirmSettings.Instance.ResultLimit.FormatInteger(),
						engagementTerm.Plural
					),
					displayMessage
				);
			}

			// The DataSet has to exist first, because the model list reads its tables and
			// OnDatasourceChanged reads _engagementDataSet.
			_engagementDataSet = GetSelectedEngagements(selectedEngagements);
			_dataSource = GetSelectedEngagements(_engagementDataSet);
			OnDatasourceChanged();
		}

		/// <summary>
		/// Fetches at most ResultLimit engagements, the first that many keys in the order given.
		/// Custom field data is added to the result before it is returned.
		/// </summary>
		private static DataSet GetSelectedEngagements(IEnumerable<int> selectedEngagements)
		{
			// create an empty dataset to store the selected engagements
			DataSet engagementDataSet = EngagementEntity.Instance.GetEmpty();

			IDataService dataService = ServiceManager.CurrentDataService;

			// only include the columns in the empty Engagement DataTable to ever be 
			// returned to the client
			Expression engagementsQuery = Entities.Engagement
				.Restrict(
					Fields.EngagementKey.In(new Expression(selectedEngagements.Take(FirmSettings.Instance.ResultLimit).ToDataTable())))
				.DropAllBut(FieldReference.FromDataTable(engagementDataSet.Tables["Engagement"]));

			// Merging into the empty set gives the rows the schema that GetEmpty defined.
			engagementDataSet.Merge(
				dataService.QueryTable(
					"Engagement",
					engagementsQuery
				)
			);

			PopulateCustomFieldData(dataService, engagementDataSet, "Engagement", EngagementEntity.EngagementKey);
			return engagementDataSet;
		}

		/// <summary>
		/// Wraps each Engagement row in an EngagementModel inside a list that also knows the
		/// Custom_Field table. It returns an empty list if the Engagement table is missing.
		/// </summary>
		private static BindingList<EngagementModel> GetSelectedEngagements(DataSet engagementDataSet)
		{
			var engagements = new CustomValuesModelList<EngagementModel>(engagementDataSet.Tables["Custom_Field"], "Engagement");

			var engagementRows = engagementDataSet.Tables["Engagement"];

			if (engagementRows != null)
			{
				IDataService dataService = ServiceManager.CurrentDataService;

				foreach (DataRow engagementDataRow in engagementRows.Rows)
				{
					engagements.Add(new EngagementModel(engagementDataRow, dataService));
				}
			}
			return engagements;
		}

		/// <summary>
		/// Returns early when nothing is bound, because the update control's events can fire before
		/// a load. Otherwise it resets visibility and then shows one column per edited field.
		/// </summary>
		private void FormatPreviewGrid()
		{
			if (_view.PreviewGrid.DataSource == null)
			{
				return;
			}
			var band = _view.PreviewGrid.DisplayLayout.Bands[0];
			foreach (UltraGridColumn column in band.Columns)
			{
				switch (column.Key)
				{
					case "EngagementTemplateId":
					case "ClientID":
					case "GalsaVelscription":
						column.Hidden = false;
						break;
					default:
						column.Hidden = true;
						break;
				}
			}

			var updateItems = _view.FieldUpdateValues;
			// Each key of FieldUpdateValues is a field name. For example, the key BillerStaffKey
			// makes the BillerDescription column visible. A key with no matching branch shows
			// nothing.
			foreach (DictionaryEntry entry in updateItems)
			{
				string fieldName = (string)entry.Key;

				if (fieldName == EngagementEntity.Description)
				{
					band.Columns["Description"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.LongDescription)
				{
					band.Columns["LongDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.EngagementStatusKey)
				{
					band.Columns["EngagementStatusDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.GLAccount)
				{
					band.Columns["GlAccount"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.TaxAreaKey)
				{
					band.Columns["TaxAreaDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.OfficeKey)
				{
					band.Columns["OfficeDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.EngagementTypeKey)
				{
					band.Columns["EngagementTypeDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.BillerStaffKey)
				{
					band.Columns["BillerDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.ReviewerStaffKey)
				{
					band.Columns["ReviewerDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.ManagerStaffKey)
				{
					band.Columns["ManagerDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RateTypeKey)
				{
					band.Columns["RateTypeDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.BillingRateTypeKey)
				{
					band.Columns["BillingRateTypeDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.MarkupFactor)
				{
					band.Columns["MarkupFactor"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RecurringBillKey)
				{
					band.Columns["RecurringBillDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RecurringBillMethodKey)
				{
					band.Columns["RecurringMethodTypeDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RecurringBillStaffKey)
				{
					band.Columns["RecurringStaffDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RecurringBillActivityKey)
				{
					band.Columns["RecurringActivityDescription"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.RecurringBillAmount)
				{
					band.Columns["RecurringBillAmount"].Hidden = false;
					// Of the edited fields, only the recurring bill amount is right-aligned.
					band.Columns["RecurringBillAmount"].CellAppearance.TextHAlign = HAlign.Right;
				}
				else if (fieldName == EngagementEntity.SurchargeAmount)
				{
					band.Columns["SurchargeAmount"].Hidden = false;
				}
				else if (fieldName == EngagementEntity.EngagementSurchargeMethodKey)
				{
					band.Columns["EngagementSurchargeMethodDescription"].Hidden = false;
				}

				else if (fieldName == EngagementEntity.FixedRate)
				{
					band.Columns["FixedRate"].Hidden = false;
				}

				else if (ModelBaseWithCustomFields.IsCustomFieldColumn(fieldName))
				{
					// A custom field's name is also its grid column key.
					band.Columns[fieldName].Hidden = false;
				}
			}
		}

		/// <summary>
		/// Copies each field item's display name onto the caption of the matching Engagement
		/// column, skipping any field whose column is absent. ProcessUpdates calls it before
		/// saving.
		/// </summary>
		private void TranslateCaptions(DataSet engagemementData)
		{
			DataTable engagementTable = engagemementData.Tables["Engagement"];
			if (engagementTable != null)
			{
				foreach (FieldItem field in _fieldItems)
				{
					if (engagementTable.Columns.Contains(field.ColumnName))
					{
						engagementTable.Columns[field.ColumnName].Caption = field.DisplayName;
					}
				}
			}
		}

		public IMultipleUpdateView View
		{
			get
			{
				return _view;
			}
			// Assigning a view triggers the event wiring and the field setup in OnViewChanged.
			set
			{
				_view = value;
				OnViewChanged();
			}
		}

		/// <summary>
		/// Nothing is changed unless the user answers Yes. The busy state is ended in finally,
		/// which also covers the early return when FieldUpdateValues is null.
		/// </summary>
		public void ProcessUpdates()
		{
			var engagementTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement);
			var engagementsTerm = engagementTerm.Plural;

			// get user confirmation before update
			if (_view.DisplayUpdateConfirmation(SetupStrings.ModifyMultipleClientEngagementsPresenter_ConfirmPrompt.Format(engagementsTerm)) != DialogResult.Yes)
			{
				return;
			}

			ErrorData data;
			bool result;
			try
			{
				_view.BeginBusyState();

				// retrieve changes
				var updateValueCollection = _view.FieldUpdateValues;

				if (updateValueCollection == null)
				{
					return;
				}

				// clear error
				TranslateCaptions(_engagementDataSet);
				DataSetTools.ClearErrors(_engagementDataSet);

				// This form is passed both to the busy indicator and to the error display.
				Form form = _view.UpdateControl.FindForm();

				data = null;
				// The cancel callback sets this event and UpdateEngagements polls it between
				// engagements. The using block disposes it once CallWithModalBusyIndicator
				// returns.
				using (var cancelRequested = new ManualResetEvent(false))
				{
					ThreadTools.CallWithModalBusyIndicator(
						reportProgress => data = UpdateEngagements(
							reportProgress,
							cancelRequested,
							_selectedEngagements,
							_engagementDataSet,
							updateValueCollection
						),
						// Return cancel request to indicator
						() => cancelRequested.Set(),
						form,
						null
					);
				}
				// UpdateEngagements returns null when no row failed. The result decides whether
				// the form closes or the grid is refreshed.
				result = ErrorData.HandleError(form, data);
			}
			finally
			{
				_view.EndBusyState();
			}

			// Close the form since there were no errors.
			if (result)
			{
				View.CloseForm(DialogResult.OK);
			}
			else
			{
				// Refreshes the grid after a failed run, since rows that did save were merged back
				// into the loaded DataSet.
				_view.PreviewGrid.Refresh();
			}
		}

		/// <summary>
		/// Processes one engagement at a time inside a schema-only copy of dataSet. For each key it
		/// merges a fresh database row, applies the values, saves only if something changed and
		/// records any error. It returns null when no errors were recorded.
		/// </summary>
		private static ErrorData UpdateEngagements(ReportProgress reportProgress, WaitHandle cancelRequested, ICollection<int> selectedEngagements, DataSet dataSet, IDictionary fieldUpdateValues)
		{
			var ci = Formatter.CurrentUICulture;

			GlossaryTerms glossary = GlossaryTerms.Instance;
			var engagementTerm = glossary.GetGlossaryTerm(CustomTerm.Engagement);

			var data = new ErrorData(
				engagementTerm.Plural,
				new ErrorDataColumn(ci.GetCaption("Client")),
				new ErrorDataColumn(ci.GetCaption("Client", "description")),
				new ErrorDataColumn(ci.GetCaption("Engagement")),
				new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
			);

			IDataService dataService = ServiceManager.CurrentDataService;

			// DataSet.Clone copies the schema without the rows, so tempDataSet starts empty.
			var tempDataSet = dataSet.Clone();
			DataTable engagementTable = tempDataSet.Tables["Engagement"];

			data.ExpectedCount = selectedEngagements.Count;
			data.ProcessedCount = 0;

			bool userCanceled = false;
			foreach (int engagementKey in selectedEngagements)
			{
				// Query the database to get our clean, unmodified row.
				// We'll merge in our modified row to see if there were actually any changes made worth validating
				var engagementQueryList = new List<TableQuery>
					{
						new TableQuery(
							"Engagement",
							Entities.Engagement
							.Restrict(Fields.EngagementKey == engagementKey)
							.DropAllBut(FieldReference.FromDataTable(engagementTable))
						)
					};

				// If no row exists for the key, the key is skipped: it counts toward ExpectedCount
				// but not ProcessedCount, and no error is added.
				tempDataSet.Merge(dataService.QueryTables(engagementQueryList));

				// Update our our client row with any values that were changed
				if (engagementTable.Rows.Count > 0)
				{
					// The Custom_Field rows are copied in for each engagement, because Clear at
					// the end of each pass empties tempDataSet.
					tempDataSet.Merge(dataSet.Tables["Custom_Field"]);
					DataRow engagementRow = engagementTable.Rows[0];
					string engagementId = engagementRow[EngagementEntity.ClientClientId] as string;
					string galsaVelscription = engagementRow[EngagementEntity.GalsaVelscription] as string;
					string engagementTemplateId = engagementRow[EngagementEntity.EngagementTemplateEngagementTemplateId] as string;

					// For example, client "C100", description "Alpha" and template "TAX" give
					// "C100 Alpha TAX". A null part becomes an empty string in the concatenation.
					var engagementDescription = engagementId + " " + galsaVelscription + " " + engagementTemplateId;
					// FirstId keeps the first processed engagement and LastId the latest; both are
					// kept for the error report.
					if (string.IsNullOrEmpty(data.FirstId))
					{
						data.FirstId = engagementDescription;
					}
					data.LastId = engagementDescription;

					data.ProcessedCount++;
					data.ReportProgress(reportProgress);

					string error = null;

					// Check to see if user requested cancel
					if (cancelRequested.WaitOne(0, false))
					{
						error = Strings.EditMultipleClientsScreen_UserCanceledGeneration;
						userCanceled = true;
					}
					else
					{
						UpdateDataValues(dataService, engagementTable, fieldUpdateValues);

						// If every new value equals the stored one, there is no change and no save
						// round trip.
						if (tempDataSet.HasChanges())
						{
							// Save the changes to our changed client row
							DataSet saveResult = dataService.Update(tempDataSet);

							// Check to see if there was an error saving
							if (saveResult.HasErrors)
							{
								error = saveResult.GetFirstError();
								// Falls back to a generic message when the save reports errors but
								// no text.
								if (string.IsNullOrEmpty(error))
								{
									error = Strings.EditMultipleClientsScreen_DefaultEditError.Format(engagementTerm.Singular);
								}
							}

							// Rows.Find looks up by primary key, so the Engagement table needs
							// one. A found row causes the save result to be merged into the
							// caller's DataSet.
							if ((engagementTable.Rows.Find(engagementKey)) != null)
							{
								dataSet.Merge(saveResult);
							}
						}
					}

					// Add an error to the table if we got an error
					if (!string.IsNullOrEmpty(error))
					{
						// Each failed engagement adds one row to the error table, with its message
						// passed through the glossary translation.
						data.AddError(
							engagementId,
							galsaVelscription,
							engagementTemplateId,
							glossary.Translate(error)
						);
						data.ReportProgress(reportProgress);
					}

					// If the user canceled we need to get out of this loop
					if (userCanceled)
					{
						break;
					}

					// Clearing is needed so that Rows[0] on the next pass is the next engagement.
					// Without it, the first engagement's row would stay at index 0.
					tempDataSet.Clear();
				}
			}

			// If we didn't have an error, get rid of the empty error object
			if (data.ErrorTable.Rows.Count <= 0)
			{
				data = null;
			}

			return data;
		}

		/// <summary>
		/// Applies every edited value to each row of the table; UpdateEngagements passes a table
		/// holding one engagement. For the three text fields, a value that is not a string, such as
		/// null, becomes an empty string.
		/// </summary>
		private static void UpdateDataValues(IDataService dataService, DataTable engagementTable, IDictionary fieldUpdateValues)
		{
			foreach (DataRow row in engagementTable.Rows)
			{
				bool popCustomValues = false;
				foreach (string key in fieldUpdateValues.Keys)
				{
					object value = fieldUpdateValues[key];

					if (!(value is string)
						&& (key == EngagementEntity.Description ||
							key == EngagementEntity.LongDescription ||
							key == EngagementEntity.GLAccount)
						)
					{
						value = string.Empty;
					}

					if (key.Equals(EngagementEntity.RecurringBillKey))
					{
						// Equals on the stored object compares values, so DBNull in the row and
						// DBNull as the new value count as equal.
						if (!row[key].Equals(value))
						{
							row[key] = value;

							// Clearing the recurring bill also clears its method key and lets
							// AdjustRecurringBillInformation update the row's related recurring
							// fields.
							if (value == DBNull.Value)
							{
								row[EngagementEntity.RecurringBillMethodKey] = DBNull.Value;
								EngagementControl.AdjustRecurringBillInformation(row);
							}
						}
					}
					else if (ModelBaseWithCustomFields.IsCustomFieldColumn(key))
					{
						// Fill Custom Values if not already filled
						if (!popCustomValues)
						{
							popCustomValues = true;

							engagementTable.DataSet.Merge(
								dataService.QueryTable(
									"Custom_Value",
									Entities.CustomValue
										.Restrict(Fields.RowKey == row.Field<int>(EngagementEntity.EngagementKey))
										.Restrict(Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey)
										.DropAllBut(FieldReference.FromDataTable(engagementTable.DataSet.Tables["Custom_Value"]))
								)
							);
						}

						// A short-lived model wraps the row for each custom field update and is
						// disposed right after.
						using (var tempEngagement = new EngagementModel(row, dataService))
						{
							UpdateCustomValues(dataService, key, tempEngagement, value);
						}
					}
					else
					{
						// need to check for DBNull, just in case
						if (value == null)
						{
							value = DBNull.Value;
						}

						// The value is assigned only when it differs, so unchanged fields leave
						// the row as it was.
						if (!row[key].Equals(value))
						{
							row[key] = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops an engagement from the preview list and from the selected keys that
		/// ProcessUpdates saves. Removing the last one closes the form with Cancel.
		/// </summary>
		public void RemoveItem(object item)
		{
			// Any argument other than an EngagementModel, null included, throws ArgumentException.
			var engagement = item as EngagementModel;
			if (engagement == null)
			{
				throw new ArgumentException(@"Object must be of type EngagementModel", "item");
			}

			// remove the selected engagement from the engagement display list and from the keys
			// that ProcessUpdates saves
			int engagementKey = engagement.EngagementKEY;
			_dataSource.Remove(engagement);
			// Every copy of the key is dropped, so duplicates in the selection are removed
			// together.
			_selectedEngagements = _selectedEngagements.Where(k => k != engagementKey).ToArray();

			// if the engagement list is empty close the form
			if (_dataSource.Count == 0)
			{
				_view.CloseForm(DialogResult.Cancel);
			}
		}
	}
}

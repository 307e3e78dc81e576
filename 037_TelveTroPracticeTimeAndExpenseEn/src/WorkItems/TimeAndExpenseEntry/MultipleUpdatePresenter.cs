/*
 * Drives a dialog that edits many time and expense sheet entries at once, and runs the batched
 * save behind it. Setting View builds the field items that the user's privileges and the license
 * allow. LoadSelectedSheetEntryGrid then queries the chosen entries into a DataSet, wraps each row
 * in a model bound to the preview grid, and lays out its columns. ProcessUpdates confirms the edit
 * and warns when project or task links may be lost. It then applies the chosen values in batches
 * under a modal busy indicator, saves row by row when a batch has errors, and marks failed rows in
 * the grid data set. View must be set before the grid is loaded, because loading rebuilds field
 * items from the list that setting View creates.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;
using DataSetToolsInPractice=TelveTro.PracticeSchema.DataSetToolsInPractice;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Expression=TelveTro.Common.DataService.Expression;
using ErrorData=TelveTro.Practice.Controls.ErrorData;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using FieldItem = TelveTro.Practice.Presentation.FieldItems.FieldItem;
	using FieldReference = TelveTro.Common.DataService.FieldReference;

	/// <summary>
	/// Holds per-dialog state: selected keys, the loaded data set, bound models and field items.
	/// The static ProcessUpdates overloads need no instance; they take keys or a key expression
	/// plus a grid data set, which receives the row-error marks.
	/// </summary>
	public class MultipleUpdatePresenter : 
		EditMultiplesBasePresenter,
		IMultipleUpdatePresenter,
		IDisposable
	{
		//Constant column names to be used in both views code and code behind
		public const string AmountColumnName = "Amount";
		/// <summary>
		/// Key in the field update values that carries the amount override flag; ApplyChanges reads
		/// its value as a bool.
		/// </summary>
		public const string AmountIsOverriddenColumnName = "AmountIsOverridden";

		/// <summary>
		/// WipTransfer tags the sheet table with IsModifyingPostedTime and restamps approval and
		/// posting on entries that already have them; Standard does neither.
		/// </summary>
		public enum EditType
		{
			// ReSharper disable once EnumMemberNotInitialized
			Standard,
			WipTransfer
		}

		#region Private Fields

		/// <summary>
		/// Set through the View property; every instance method reads it, so it must be assigned
		/// before anything else is called.
		/// </summary>
		private IMultipleUpdateView _view;
		/// <summary>
		/// Keys from the last load. They are reused to reload after a failed save, for the
		/// prior-period check in RebuildFieldItemsList and as the key set passed to the static
		/// ProcessUpdates.
		/// </summary>
		private IList<int> _selectedSheetEntryKeys;
		private readonly EditType _editType;
		/// <summary>
		/// Replaced on each load. The previous copy's row errors are copied into the new one first,
		/// so entries that failed stay marked after a reload.
		/// </summary>
		private DataSet _sheetEntryDataSet;
		/// <summary>
		/// One editor instance shared by the UnitPrice grid column; its data filter uses the unit
		/// price column's scale.
		/// </summary>
		private UltraTextEditor _unitPriceEditor = new UltraTextEditor
		{
			DataFilter = new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale)
		};
		/// <summary>
		/// The models shown in the preview grid; RemoveItem takes entries out of it and closes the
		/// dialog once it is empty.
		/// </summary>
		private BindingList<TimeEntry_SheetEntryModel> _datasource;
		/// <summary>
		/// Built-in field items chosen in OnViewChanged by privilege and license;
		/// RebuildFieldItemsList starts each rebuild from this array.
		/// </summary>
		private FieldItem[] _items;
		/// <summary>
		/// The built-in items plus custom field items, minus the amount item when prior-period
		/// entries lock it. OnDataSourceChanged maps grid column captions from this list.
		/// </summary>
		private readonly List<FieldItem> _fullFieldItemList = new List<FieldItem>();
		/// <summary>
		/// Stays null when the user lacks the WIP amount edit privilege; then it is never in the
		/// list, and no field gets default focus.
		/// </summary>
		private FieldItem _amountFieldItem;
		/// <summary>
		/// Created in OnViewChanged and disposed in Dispose.
		/// </summary>
		private EditMultipleSearchTextBoxSync _searchTextBoxSync;
		private bool _alreadyDisposed;

		#endregion

		/// <summary>
		/// The parameterless form behaves as a Standard edit.
		/// </summary>
		public MultipleUpdatePresenter() : this(EditType.Standard)
		{ }

		public MultipleUpdatePresenter(EditType type)
		{
			_editType = type;
		}

		/// <summary>
		/// Rebinds the grid to the current models, then walks every column. Each column key is
		/// turned into a field item column name and looked up in the name-to-caption map built from
		/// _fullFieldItemList. A hit sets the header caption and a miss hides the column. For
		/// example, a column mapped to a name no field item carries is hidden, so columns follow
		/// the field items the user may edit. Key columns and Units skip the lookup by setting the
		/// name to null.
		/// </summary>
		protected virtual void OnDataSourceChanged()
		{
			_view.PreviewDataSource = _datasource;
			_view.PreviewGrid.SetDataBinding(_datasource, string.Empty);

			//manage columns
			var gridBand = _view.PreviewGrid.DisplayLayout.Bands[0];
			// ToDictionary throws if two field items share a column name, so field item column
			// names must be unique.
			var fieldItems = _fullFieldItemList.ToDictionary(k => k.ColumnName, v => v.DisplayName);

			foreach (UltraGridColumn column in gridBand.Columns)
			{
				column.MinWidth = 20;
				column.Width = 80;
				var columnName = column.Key;
				// Display columns are mapped to the key column names their field items edit, so
				// the caption comes from the matching item.
				switch (column.Key)
				{
					case "StaffID": columnName = "StaffKEY"; break;
					case "ClientID": columnName = "ClientKEY"; break;
					case "EngagementID": columnName = "EngagementTemplateEngagementKey"; break;
					case "ActivityID": columnName = "ActivityKEY"; break;
					case "ProjectID": columnName = "ProjectKEY"; break;
					case "TaskTaskOrderDescription": columnName = "TaskKEY"; break;
					case "BillingRateTypeDescription": columnName = "StaffBillingRateKey"; break;
					// Units never goes through the lookup. It always stays visible, with a caption
					// from the culture and a calculator using the hours implied-decimal type.
					case SheetEntryEntity.Units: columnName = null;
						column.Header.Caption = Formatter.CurrentUICulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.Units);
						GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Hours, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
						break;
					// Mapped to the UnitPrice field name and given the shared editor with the
					// scale-aware filter.
					case "UnitPrice": columnName = SheetEntryEntity.UnitPrice;
						column.EditorComponent = _unitPriceEditor;
						break;
					// Amount keeps its own name, so it still goes through the lookup below and is
					// hidden when no field item uses that column name.
					case AmountColumnName:
						GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false, default(int?));
						break;
					// The raw key columns are always hidden; the ID and description columns stand
					// in for them.
					case SheetEntryEntity.StaffKey:
					case SheetEntryEntity.ClientKey:
					case SheetEntryEntity.ActivityKey:
					case SheetEntryEntity.EngagementKey:
					case SheetEntryEntity.ProjectKey:
					case SheetEntryEntity.TaskKey: columnName = null; column.Hidden = true; break;
				}
				// A null name, set for Units and the key columns, means the caption and visibility
				// chosen above stay as they are.
				if (!string.IsNullOrEmpty(columnName))
				{
					string s;
					if (fieldItems.TryGetValue(columnName, out s))
						column.Header.Caption = s;
					else
						column.Hidden = true;
				}
			}
			// Fixes the order of the main columns after captions are set; custom field columns are
			// arranged afterwards by SetupCustomFieldGridColumns.
			gridBand.Columns[SheetEntryEntity.StaffStaffId].Header.VisiblePosition = 0;
			gridBand.Columns[SheetEntryEntity.SheetDate].Header.VisiblePosition = 1;
			gridBand.Columns[SheetEntryEntity.ClientClientId].Header.VisiblePosition = 2;
			gridBand.Columns[SheetEntryEntity.EngagementEngagementTemplateEngagementTemplateId].Header.VisiblePosition = 3;
			gridBand.Columns[SheetEntryEntity.ActivityActivityId].Header.VisiblePosition = 4;
			gridBand.Columns[SheetEntryEntity.EntryDate].Header.VisiblePosition = 5;
			gridBand.Columns[SheetEntryEntity.BillingRateTypeDescription].Header.VisiblePosition = 6;
			gridBand.Columns[SheetEntryEntity.Units].Header.VisiblePosition = 7;
			gridBand.Columns["UnitPrice"].Header.VisiblePosition = 8;
			gridBand.Columns[AmountColumnName].Header.VisiblePosition = 9;
			gridBand.Columns[SheetEntryEntity.Comment].Header.VisiblePosition = 10;
			gridBand.Columns[SheetEntryEntity.BillerNote].Header.VisiblePosition = 11;

			//manage custom fields columns
			SetupCustomFieldGridColumns(_sheetEntryDataSet, gridBand);
		}

		/// <summary>
		/// Runs each time View is assigned. It sets captions, builds the privilege-filtered field
		/// items, pushes them to the view and creates a new search text box sync.
		/// </summary>
		protected virtual void OnViewChanged()
		{
			_view.PreviewGrid.ContextMenu = null;
			_view.Caption = TimeAndExpenseEntryStrings.MultipleUpdatePresenter_EditSelectedTimeExpenseEntriesCaption;
			_view.GridLabelText = TimeAndExpenseEntryStrings.MultipleUpdatePresenter_EditSelectedTimeExpenseEntriesGridLabelText;

			//gather permissions
			var currentAuthorizationToken = ServiceManager.CurrentAuthorization;
			// Without the enter-for-others privilege the staff field is left out, so a staff
			// change cannot be requested from this dialog.
			var canEditStaffs = currentAuthorizationToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers);
			
			//build list of field items
			var items = new List<FieldItem>();
			var currentCulture = Formatter.CurrentUICulture;
			if (canEditStaffs)
			{
				// The staff search box hides the current user's own staff key when they may not
				// enter time for themselves, and it applies the other-office privilege filter.
				items.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, SheetEntryEntity.StaffKey, SheetEntryEntity._TableName, () =>
				{
					var searchTextBox = (StaffSearchTextBox)DelegateFieldItem.CreateActiveStaffSearchTextBox();
					if (!currentAuthorizationToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
						searchTextBox.FilterByNotStaffKey = currentAuthorizationToken.StaffKey;
					searchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO;
					return searchTextBox;
				}));
			}
			items.Add(new DateFieldItem(currentCulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.SheetDate), SheetEntryEntity.SheetDate,
				SheetEntryEntity._TableName));
			// Client and engagement are kept in locals because the project and task items name
			// them as parent field items.
			var fiClient = new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, SheetEntryEntity.ClientKey, SheetEntryEntity._TableName,
				DelegateFieldItem.CreateActiveClientSearchTextBox);
			var fiEngagement = new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, SheetEntryEntity.EngagementKey,
				SheetEntryEntity._TableName, DelegateFieldItem.CreateActiveEngagementTemplateSearchTextBox);
			items.Add(fiClient);
			items.Add(fiEngagement);
			// Project and task items appear only when project management is licensed.
			if (ServiceManager.CurrentDataService.License.IsProjectManagementEnabled)
			{
				var fiProject = new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, SheetEntryEntity.ProjectKey, SheetEntryEntity._TableName,
					DelegateFieldItem.CreateProjectSearchTextBox) { ParentFieldItems = new[] { fiClient, fiEngagement } };
				items.Add(fiProject);
				items.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskOrder).Singular, SheetEntryEntity.TaskKey, SheetEntryEntity._TableName,
					DelegateFieldItem.CreateTaskSearchTextBox) { ParentFieldItems = new[] { fiClient, fiEngagement, fiProject } });
			}
			items.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular, SheetEntryEntity.ActivityKey, SheetEntryEntity._TableName,
				DelegateFieldItem.CreateActiveActivitySearchTextBox));
			items.Add(new DateFieldItem(currentCulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.EntryDate), SheetEntryEntity.EntryDate,
				SheetEntryEntity._TableName));
			// Hours and Units share a symmetric range of minus to plus the Units column's maximum,
			// so negative quantities are allowed.
			var maxSupportedValue = SheetEntryEntity.UnitsColumnDescriptor.DetermineMaxSupportedValue();
			// Hours and Units both write the Units column; ApplyChanges picks which one applies
			// from each entry's activity method.
			items.Add(new CalculatorFieldItem(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_HoursFieldItemText, nameof(TimeEntry_SheetEntryModel.Hours), SheetEntryEntity._TableName, -maxSupportedValue, maxSupportedValue, false, SheetEntryEntity.UnitsColumnDescriptor.Scale));
			items.Add(new CalculatorFieldItem(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_UnitsFieldItemText, SheetEntryEntity.Units, SheetEntryEntity._TableName, -maxSupportedValue, maxSupportedValue, false, SheetEntryEntity.UnitsColumnDescriptor.Scale));
			// The rate list is offered only with the rate override privilege.
			if (currentAuthorizationToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_OverideRat))
			{
				items.Add(new ListFieldItem(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_RateFieldItemText,
					SheetEntryEntity.StaffBillingRateKey, SheetEntryEntity._TableName, BillingRateTypeEntity._TableName, (string)BillingRateTypeEntity.BillingRateTypeKey, false));
			}
			// Unit price is limited to zero through its column maximum, so negative prices cannot
			// be entered.
			maxSupportedValue = SheetEntryEntity.UnitPriceColumnDescriptor.DetermineMaxSupportedValue();
			items.Add(new CalculatorFieldItem(TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader, SheetEntryEntity.UnitPrice, SheetEntryEntity._TableName, 0m, maxSupportedValue,
				false, SheetEntryEntity.UnitPriceColumnDescriptor.Scale));
			// The amount item is created only with the WIP amount edit privilege, and it is also
			// kept in _amountFieldItem for later removal and focus.
			if (currentAuthorizationToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_Edit))
			{
				_amountFieldItem = new AmountFieldItem(Formatter.CurrentUICulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.Amount), AmountColumnName, AmountIsOverriddenColumnName,
					SheetEntryEntity._TableName);
				items.Add(_amountFieldItem);
			}
			items.Add(new LongTextFieldItem(currentCulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.Comment), SheetEntryEntity.Comment,
				SheetEntryEntity._TableName, 1000));
			items.Add(new LongTextFieldItem(currentCulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.BillerNote), SheetEntryEntity.BillerNote,
				SheetEntryEntity._TableName, 1000));

			//save field items and rebuild them for view
			_items = items.ToArray();
			// Before the first load _sheetEntryDataSet is null, so this pushes only the built-in
			// items; custom fields come when the grid is loaded.
			RebuildFieldItemsList();

			//with DocumentManager ties in we need to initialze or child LinkMgmtSearchTabs bit late so the preview datasource won't be set;
			//so need to reset it here.
			_view.PreviewDataSource = _datasource;

			// A new sync object is created on each View assignment.
			_searchTextBoxSync = new EditMultipleSearchTextBoxSync(_view);
		}

		/// <summary>
		/// Load data into the Preview Grid using the data for the selected sheet entries
		/// </summary>
		/// <exception cref="ArgumentException">selectedSheetEntries collection contains no entries</exception>
		public void LoadSelectedSheetEntryGrid(IEnumerable<int> selectedSheetEntries, bool rebuildFieldItems = true)
		{
			// Throws ArgumentException on an empty selection. Otherwise it reloads the data set,
			// updates the count label and result-limit warning, optionally rebuilds field items,
			// and rebinds the grid between BeginUpdate and EndUpdate.
			var dataService = ServiceManager.CurrentDataService;
			// Materialized once so the keys are not enumerated again and can be reused on reload.
			_selectedSheetEntryKeys = selectedSheetEntries.ToList();
			var numSelected = _selectedSheetEntryKeys.Count();

			//validate parameters
			if (numSelected == 0)
				throw new ArgumentException("Invalid Time & Expense selection.");

			// The query caps rows at the result limit, so the data set can hold fewer rows than
			// keys were selected.
			var newSheetEntryDataSet = GetSelectedSheetEntries(dataService, _selectedSheetEntryKeys);
			// Carries row errors from the previous load into the new data set, so entries marked
			// by a failed save remain marked.
			if (_sheetEntryDataSet != null)	DataSetTools.CopyErrors(_sheetEntryDataSet, newSheetEntryDataSet);
			_sheetEntryDataSet = newSheetEntryDataSet;

			_view.PreviewGrid.BeginUpdate();
			// The label text is pluralized from the selected count, not from the number of rows
			// loaded.
			var rightLabelText = StringFormatter.Format(Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, numSelected,
				"MultipleUpdatePresenter_RightLabelText", Formatter.CurrentUICulture), Formatter.FormatInteger(numSelected));
			_view.RightLabelText = rightLabelText;
			// When the selection exceeds the result limit, a warning names the limit. For example,
			// 1,200 selected with a limit of 1,000 shows the warning and loads at most 1,000 rows.
			var downloadLimit = FirmSettings.Instance.ResultLimit;
			if (numSelected > downloadLimit)
				_view.SetResultLimitWarningText(StringFormatter.Format(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_ResultLimitWarningText, Formatter.FormatInteger(downloadLimit)), rightLabelText);
			// The reload after a failed save passes false, keeping the field items already shown.
			if (rebuildFieldItems)
			{
				RebuildFieldItemsList();
			}

			//bind TimeEntry_SheetEntryModel objects to datagrid
			_datasource = new CustomValuesModelList<TimeEntry_SheetEntryModel>(_sheetEntryDataSet.Tables[CustomFieldEntity._TableName], SheetEntryEntity._TableName);

			// Each sheet entry row becomes a model over that row, and the list also gets the
			// custom field table and the sheet table name.
			foreach (DataRow row in _sheetEntryDataSet.Tables[SheetEntryEntity._TableName].Rows)
				_datasource.Add(new TimeEntry_SheetEntryModel(row, dataService));
			// Binding and column layout need the new list, so this call comes after it is filled.
			OnDataSourceChanged();

			_view.PreviewGrid.EndUpdate();
		}

		/// <summary>
		/// Get the complete TimeEntry_SheetEntryModel view of the selected sheet_entry collection.
		/// </summary>
		/// <param name="dataService"></param>
		/// <param name="selectedSheetEntries">The collection of sheet_entry keys to select.</param>
		/// <returns></returns>
		private static DataSet GetSelectedSheetEntries(IDataService dataService, IEnumerable<int> selectedSheetEntries)
		{
			// Builds the schema from the model's data source and adds the custom field and custom
			// value schemas. It then queries sheet entries restricted to the given keys and to
			// time or expense types, with columns cut down to those in the schema. The result is
			// capped at the result limit, ordered by key, merged in, and followed by the custom
			// field data.
			var ds = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
			CustomFieldEntity.Instance.FillSchema(ds, false);
			CustomValueEntity.Instance.FillSchema(ds);
			var downloadLimit = FirmSettings.Instance.ResultLimit;
			// The column list comes from the prepared schema, so the merge fills that shape and
			// brings in no other columns.
			var query = Entities.SheetEntry
				.Restrict(Fields.SheetEntryKey.In(new Expression(DataSetToolsInPractice.ToDataTable(selectedSheetEntries))))
				.Restrict(Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry, SheetEntryType.Expense))
				.DropAllBut(FieldReference.FromDataTable(ds.Tables[SheetEntryEntity._TableName])).Limit(downloadLimit, Fields.SheetEntryKey);
			ds.Merge(dataService.QueryTable(SheetEntryEntity._TableName, query));
			PopulateCustomFieldData(dataService, ds, SheetEntryEntity._TableName, "sheet_entry_KEY");

			return ds;
		}

		/// <summary>
		/// Setting the view triggers OnViewChanged, which rebuilds field items and creates a new
		/// search sync.
		/// </summary>
		public IMultipleUpdateView View
		{
			get { return _view; }
			set
			{
				_view = value;
				OnViewChanged();
			}
		}

		/// <summary>
		/// Asks for confirmation and stops unless the user answers Yes. A null set of update values
		/// also ends it quietly. On success the form closes with OK; otherwise the grid is reloaded
		/// so error marks show.
		/// </summary>
		public void ProcessUpdates()
		{
			if (_view.DisplayUpdateConfirmation(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_DisplayUpdateConfirmationPrompt) !=
				DialogResult.Yes) return;

			var updates = _view.FieldUpdateValues;
			if (updates == null) return;

			// Clears earlier errors so only this run's failures are marked in the grid.
			DataSetTools.ClearErrors(_sheetEntryDataSet);
			try
			{
				_view.BeginBusyState();
				// False also comes back when the user declines the project-loss warning; that case
				// reloads the grid as well.
				if (ProcessUpdates(_view.UpdateControl.FindForm(), updates, _selectedSheetEntryKeys, _sheetEntryDataSet, _editType))
				{
					_view.CloseForm(DialogResult.OK);
				}
				else
				{
					LoadSelectedSheetEntryGrid(_selectedSheetEntryKeys, false);
				}
			}
			finally
			{
				// In finally, so the busy state ends even when the update or the reload throws.
				_view.EndBusyState();
			}
		}

		/// <summary>
		/// Shows the Wait Dialog while processing batchSize number of sheet entries at a time
		/// </summary>
		/// <param name="keys"></param>
		/// <param name="gridDataSet"></param>
		/// <param name="editType"/>
		/// <param name="parentForm"/>
		/// <param name="fieldUpdateValues"/>
		/// <returns></returns>
		public static bool ProcessUpdates(Form parentForm, Hashtable fieldUpdateValues, IEnumerable<int> keys, DataSet gridDataSet, EditType editType)
		{
			// Turns the key list into a sheet entry key expression and hands off to the expression
			// overload.
			return ProcessUpdates(parentForm, fieldUpdateValues,
				Entities.SheetEntry.Restrict(Fields.SheetEntryKey.In(new Expression(DataSetToolsInPractice.ToDataTable(keys)))).DropAllBut(Fields.SheetEntryKey), gridDataSet, editType);
		}

		/// <summary>
		/// Checks whether the batch of selected sheet entries has loss of data and continues/exits the batch editing process.
		/// </summary>
		/// <param name="parentForm"></param>
		/// <param name="fieldUpdateValues"></param>
		/// <param name="sheetEntryKeysExpression"></param>
		/// <param name="gridDataSet"></param>
		/// <param name="editType"/>
		/// <returns>True if the updates were applied without errors.</returns>
		public static bool ProcessUpdates(Form parentForm, Hashtable fieldUpdateValues, Expression sheetEntryKeysExpression, DataSet gridDataSet, EditType editType)
		{
			// Returns false at once when the user declines the project or task loss warning;
			// nothing is updated then.
			if (!CheckForLostProjectData(parentForm, fieldUpdateValues, sheetEntryKeysExpression))
				return false;

			// Starts true, so after the &= the result is whatever ErrorData.HandleError returns
			// for this run's errors.
			var result = true;
			ErrorData errorData = null;
			// The busy indicator's cancel callback sets this event; the batch loop and row-by-row
			// save poll it without waiting.
			using (var cancelRequested = new ManualResetEvent(false))
			{
				ThreadTools.CallWithModalBusyIndicator(reportProgress =>
				{
					// The expression is resolved to plain keys at run time, so any query that
					// yields sheet entry keys can drive the update.
					reportProgress.Invoke(-1, "Getting filtered data...");
					var query = sheetEntryKeysExpression.DropAllBut(Fields.SheetEntryKey);
					var selectedSheetEntries = ServiceManager.CurrentDataService.QueryTable(query).Rows.Cast<DataRow>().Select(r => r.Field<int>(0)).ToList();
					// errorData is set inside the callback and read after
					// CallWithModalBusyIndicator returns; null means no errors were recorded.
					errorData = UpdateSheetEntries(reportProgress, cancelRequested, selectedSheetEntries, gridDataSet, fieldUpdateValues, editType);
				}, () => cancelRequested.Set(), parentForm);
			}
			result &= ErrorData.HandleError(parentForm, errorData);
			return result;
		}

		/// <summary>
		/// Checks only when the update does not itself set a project. It builds a condition for
		/// entries whose project may no longer fit. For the engagement, that means entries whose
		/// engagement is not among those sharing the chosen engagement's template. For the client,
		/// entries whose client differs: setting client 42 adds ClientKey != 42. If any matching
		/// time or expense entry has a project, it asks Yes or No and returns whether the user
		/// chose Yes.
		/// </summary>
		static bool CheckForLostProjectData(TelveTro.Practice.Controls.ThreadSafeControl owner, Hashtable fieldUpdateValues, Expression sheetEntryKeysExpression)
		{
			if (!fieldUpdateValues.ContainsKey(SheetEntryEntity.ProjectKey))
			{
				Expression lostProjectReferenceMayOccurExpression = null;

				//Engagement changed
				if (fieldUpdateValues.ContainsKey(SheetEntryEntity.EngagementKey))
				{
					// The as int? cast yields null when the field is being cleared, and then no
					// condition is added for it.
					int? engagementTemplateEngagementKey = fieldUpdateValues[SheetEntryEntity.EngagementKey] as int?;
					if (engagementTemplateEngagementKey != null)
						lostProjectReferenceMayOccurExpression =
							Fields.EngagementKey.NotIn(
								Entities.Engagement.Join(
									Entities.Engagement.Restrict(Fields.EngagementKey == engagementTemplateEngagementKey.Value).DropAllBut(Fields.EngagementTemplateKey),
										Fields.EngagementTemplateKey).DropAllBut(Fields.EngagementKey));
				}
				if (fieldUpdateValues.ContainsKey(SheetEntryEntity.ClientKey))
				{
					int? clientKey = fieldUpdateValues[SheetEntryEntity.ClientKey] as int?;
					if (clientKey != null)
						lostProjectReferenceMayOccurExpression |= Fields.ClientKey != clientKey.Value;
				}
				// The cast to object forces a reference null test instead of the Expression type's
				// overloaded operator.
				if ((object)lostProjectReferenceMayOccurExpression != null)
				{
					//Check to see if any of the sheet entries have a project key.
					Expression query = Entities.SheetEntry
						.Restrict(Fields.SheetEntryKey.In(sheetEntryKeysExpression))
						.Restrict(Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry, SheetEntryType.Expense))
						.Restrict(Fields.ProjectKey.IsNotNull() & lostProjectReferenceMayOccurExpression);

					// Exists only checks for one match, so the warning shows once regardless of
					// how many entries are affected.
					if (ServiceManager.CurrentDataService.Exists(query))
					{
						var projectGlossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
						var taskGlossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskOrder);
						return MessageBox.Show(owner.FindForm(),
							StringFormatter.Format(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_MayLoseProjectTaskInfoWarningDialog, projectGlossaryTerm.Singular, taskGlossaryTerm.Singular),
							BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
					}}}
			// Reached when no project-affecting field changes or no entry would lose its project.
			return true;
		}

		/// <summary>
		/// Walks the keys in batches of the configured size. For each batch it queries the rows,
		/// applies the field values to each row, and updates the batch in one call when it has no
		/// errors. Otherwise it falls back to SaveRowByRow. It returns the ErrorData only when at
		/// least one error row was added, and null otherwise.
		/// </summary>
		static private ErrorData UpdateSheetEntries(ReportProgress reportProgress, WaitHandle cancelRequested, IList<int> selectedSheetEntries,
			DataSet gridDataSet, IDictionary fieldUpdateValues, EditType editType)
		{
			var culture = Formatter.CurrentUICulture;
			var glossaryTerms = GlossaryTerms.Instance;
			// The column order here must match the argument order of errorData.AddError in
			// ReportError.
			var errorData = new ErrorData(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_ErrorDialogTerm, new[] {
				new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular),
				new ErrorDataColumn(culture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.SheetDate)),
				new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular),
				new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular),
				new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Singular),
				new ErrorDataColumn(culture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.EntryDate)),
				new ErrorDataColumn(Practice.Resources.Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
			});
			var dataService = ServiceManager.CurrentDataService;
			// One data set is reused across batches and cleared at the end of each loop pass.
			var ds = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
			CustomFieldEntity.Instance.FillSchema(ds, false);
			CustomValueEntity.Instance.FillSchema(ds);
			var dt = ds.Tables[SheetEntryEntity._TableName];
			if (editType == EditType.WipTransfer)
			{
				// The WipTransfer flag travels on the sheet table's extended properties, so it
				// survives the per-batch Clear.
				dt.ExtendedProperties.Add("IsModifyingPostedTime", true);
			}
			errorData.ExpectedCount = selectedSheetEntries.Count;
			errorData.ProcessedCount = 0;
			bool canceled = false;
			// BuildKeysTable takes the enumerator's current key plus up to batchSize minus 1 more.
			// The outer MoveNext then moves past the last key taken. With a batch size of 3 and
			// keys 1 to 7, the batches are {1,2,3}, {4,5,6} and {7}.
			var batchSize = PracticeAppConfigFile.EditMultipleBatchSize;
			using (var enumerator = selectedSheetEntries.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var dataTable = DataSetToolsInPractice.ToDataTable(BuildKeysTable(enumerator, batchSize));
					var query = Entities.SheetEntry
						.Restrict(Fields.SheetEntryKey.In(new Expression(dataTable)))
						.Restrict(Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry, SheetEntryType.Expense))
						.DropAllBut(FieldReference.FromDataTable(dt));
					ds.Merge(dataService.QueryTable(SheetEntryEntity._TableName, query));
					// The custom field table is merged from the grid data set each batch because
					// the previous Clear emptied it.
					ds.Merge(gridDataSet.Tables[CustomFieldEntity._TableName]);
					// Cancellation is checked once per batch and only when the batch returned
					// rows. The first row is recorded with the canceled message, and the loop
					// stops after this pass.
					if (dt.Rows.Count > 0 && cancelRequested.WaitOne(0, false))
					{
						ReportError(dt.Rows[0], errorData, gridDataSet, Practice.Resources.Strings.EditMultipleClientsScreen_UserCanceledGeneration);
						canceled = true;
					}
					else
					{
						// Starts as the working set and is replaced by the set Update returns,
						// whose errors decide whether the row-by-row fallback runs.
						var updated = ds;
						foreach (DataRow dr in dt.Rows)
						{
							// Errors written while applying changes stay on the row; they make
							// HasErrors true and send the batch to SaveRowByRow.
							ApplyChanges(dr, fieldUpdateValues);
							// For a WIP transfer with sheet approval required, an entry that
							// already has an approver is restamped with the current user and
							// today's date. Its posting is restamped only if it already has a
							// poster, so entries that are not yet approved or posted keep those
							// fields empty.
							if (editType == EditType.WipTransfer && FirmSettings.Instance.RequireSheetApproval && !dr.IsNull("approved__staff_KEY")) //do not update any of the other approved fields if it is not approved yet
							{
								DateTime today = DateTime.Today;
								dr["approved__staff_KEY"] = dataService.Authorization.StaffKey;
								dr["approved__staff_id"] = dataService.Authorization.StaffId;
								dr["approved_date"] = today;
								
								if (!dr.IsNull("posted__staff_KEY"))	//do not update any of the other posted fields if it is not posted yet
								{
									dr["posted__staff_KEY"] = dataService.Authorization.StaffKey;
									dr["posted__staff_id"] = dataService.Authorization.StaffId;
									dr["posted_date"] = today;
								}
							}
						}
						// The batch is sent in one call only when applying changes produced no
						// errors and something changed; a batch with errors is never sent whole.
						if (!updated.HasErrors && updated.HasChanges()) updated = dataService.Update(ds);
						if (updated.HasErrors)
						{
							// A false result means the user canceled during the row-by-row save,
							// so no further batches run.
							if (!SaveRowByRow(dataService, updated, gridDataSet, errorData, reportProgress, cancelRequested))
								break;
						}
						else
						{
							// A clean batch counts all its rows as processed; zero rows adds
							// nothing when every key was filtered out by type.
							errorData.ProcessedCount += dt.Rows.Count;
							errorData.ReportProgress(reportProgress);
						}
					}
					if (canceled) break;
					ds.Clear();
				}
			}
			return errorData.ErrorTable.Rows.Count > 0 ? errorData : null;
		}

		/// <summary>
		/// Saves each row of a failed batch on its own. A row already in error is reported without
		/// saving. Other rows are merged alone with the custom field table and their own custom
		/// values, then updated, and a returned error is reported. Every row counts toward
		/// progress, and the result is false only when cancellation is seen.
		/// </summary>
		private static bool SaveRowByRow(IDataService dataService, DataSet dataSet, DataSet gridDataSet, ErrorData errorData, ReportProgress reportProgress,
			WaitHandle cancelRequested)
		{
			// A fresh data set holds one row at a time. Only the custom schemas are added here,
			// and the merge brings in the sheet entry table.
			var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
			CustomFieldEntity.Instance.FillSchema(ds, false);
			CustomValueEntity.Instance.FillSchema(ds);

			foreach (DataRow row in DataSetToolsInPractice.RowsOfTable(dataSet, SheetEntryEntity._TableName))
			{
				if (cancelRequested.WaitOne(0, false))
				{
					ReportError(row, errorData, gridDataSet, Practice.Resources.Strings.EditMultipleClientsScreen_UserCanceledGeneration);
					return false;
				}

				if (row.HasErrors)
				{
					ReportError(row, errorData, gridDataSet, row.RowError);
				}
				else
				{
					ds.Merge(new[] { row });
					// Custom field definitions go in with each row because the previous row's
					// Clear removed them.
					ds.Merge(dataSet.Tables[CustomFieldEntity._TableName]);
					var sheetEntryKey = row.Field<int>("sheet_entry_KEY");
					// Only custom values whose row key matches this entry are merged, so each
					// update carries just this entry's custom data.
					ds.Merge(DataSetToolsInPractice.RowsOfTable(dataSet, CustomValueEntity._TableName).Where(r => DataSetTools.GetMostRecentValue<int>(r, CustomValueEntity.RowKey) == sheetEntryKey).ToArray());

					//update server/db with update
					ds = dataService.Update(ds);

					//report any errors found with the DataSet
					if (ds.HasErrors) ReportError(ds.Tables[SheetEntryEntity._TableName].Rows[0], errorData, gridDataSet, DataSetTools.GetFirstError(ds));

					//reset values to prepare for next row
					ds.Clear();
				}

				//increment the ErrorData processed count
				errorData.ProcessedCount++;

				//report progress
				errorData.ReportProgress(reportProgress);
			}
			// True even when some rows failed; those failures are already in errorData.
			return true;
		}

		/// <summary>
		/// Adds one line to the error list for the entry and marks the same entry in the grid data
		/// set with a generic message. When no message is passed, it uses the row's first column
		/// error, and then a default message.
		/// </summary>
		private static void ReportError(DataRow sheetEntryRow, ErrorData errorData, DataSet gridDataSet, string processError)
		{
			if (string.IsNullOrEmpty(processError))
			{
				var errorColumn = sheetEntryRow.GetColumnsInError().FirstOrDefault();
				if (errorColumn != null)
					processError = sheetEntryRow.GetColumnError(errorColumn);
				else
					processError = TimeAndExpenseEntryStrings.MultipleUpdatePresenter_DefaultErrorMessage;
			}
			var entryDate = sheetEntryRow[SheetEntryEntity.EntryDate] as DateTime?;
			var staff = sheetEntryRow.Field<string>("staff__staff_id") ?? string.Empty;
			// Dates are shown as short dates in the current culture, and the entry date is left
			// blank when it is missing.
			var sheetDate = ((DateTime)sheetEntryRow[SheetEntryEntity.SheetDate]).ToString("d", Formatter.CurrentCulture);
			var client = sheetEntryRow.Field<string>("client__client_id") ?? string.Empty;

			// The message passes through the glossary translation before it is stored.
			errorData.AddError(staff, sheetDate, client, sheetEntryRow.Field<string>("engagement__engagement_template__engagement_template_id") ?? string.Empty, sheetEntryRow["activity__activity_id"].ToString(),
				entryDate.HasValue ? entryDate.Value.ToString("d", Formatter.CurrentCulture) : string.Empty, GlossaryTerms.Instance.Translate(processError));

			//mark sheetEntry as InError in gridDataSet
			var gridSheetEntryRow = gridDataSet.Tables[SheetEntryEntity._TableName].Rows.Find(sheetEntryRow.Field<int>("sheet_entry_KEY"));
			// Null when the entry is not in the grid data set; the error is still listed, but no
			// grid row is marked. DataRowCollection.Find needs a primary key on the grid's sheet
			// table.
			if (gridSheetEntryRow != null)
				gridSheetEntryRow.RowError = TimeAndExpenseEntryStrings.MultipleUpdatePresenter_EntryCouldNotBeUpdatedError;
		}

		/// <summary>
		/// The lazy iterator is consumed when ToDataTable enumerates it. The decrement is tested
		/// before MoveNext, so the enumerator does not advance once the chunk is full and no key is
		/// skipped between batches. A chunk size of 1 or less yields only the current key.
		/// </summary>
		private static IEnumerable<int> BuildKeysTable(IEnumerator<int> enumerator, int chunkSize)
		{
			yield return enumerator.Current;
			while (--chunkSize > 0 && enumerator.MoveNext()) yield return enumerator.Current;
		}

		/// <summary>
		/// A new array is built on each access. ApplyChanges uses it to decide whether a true
		/// override flag applies.
		/// </summary>
		private static string[] FieldsThatCanAffectAmountCalculation => new[]
		{
			SheetEntryEntity.StaffKey, SheetEntryEntity.ClientKey, SheetEntryEntity.EngagementKey, SheetEntryEntity.ProjectKey,
			SheetEntryEntity.TaskKey, SheetEntryEntity.ActivityKey, SheetEntryEntity.EntryDate, SheetEntryEntity.StaffBillingRateKey,
			SheetEntryEntity.UnitPrice, SheetEntryEntity.Units, nameof(TimeEntry_SheetEntryModel.Hours), AmountColumnName
		};

		/// <summary>
		/// Iterates the IDictionary containing update key/values and updates SheetEntryModel object.
		/// </summary>
		/// <param name="sheetEntryRow"></param>
		/// <param name="fieldUpdateValues"></param>
		static private void ApplyChanges(DataRow sheetEntryRow, IDictionary fieldUpdateValues)
		{
			var dataService = ServiceManager.CurrentDataService;
			var sheetEntry = new TimeEntry_SheetEntryModel(sheetEntryRow, dataService);
			sheetEntry.BeginEdit();

			//Amount needs to be set before a recalculation of Amount happens.
			if (fieldUpdateValues.Contains(AmountIsOverriddenColumnName))
			{
				// False is always applied, but true only when a field that affects the amount is
				// also being set. For example, override true with only Comment changed leaves the
				// flag as it was, while override true with Units changed sets it.
				bool amountIsOverridden = (bool)fieldUpdateValues[AmountIsOverriddenColumnName];
				//Only override the amount if any of the FieldsThatCanAffectAmountCalculation are in fieldUpdateValues.
				if (!amountIsOverridden || FieldsThatCanAffectAmountCalculation.Any(fieldUpdateValues.Contains))
					sheetEntry.AmountIsOverridden = amountIsOverridden;
			}

			//StaffKEY
			if (fieldUpdateValues.Contains(SheetEntryEntity.StaffKey))
			{
				// Both a null and a DBNull value become null through the as cast, and that records
				// the must-select-staff error instead of clearing the staff.
				var staffKEY = fieldUpdateValues[SheetEntryEntity.StaffKey] as int?;
				if (staffKEY == null)
					sheetEntry.WriteError("staff_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustSelectAStaffError,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
				else
					sheetEntry.StaffKEY = staffKEY;
			}

			//SheetDate
			if (fieldUpdateValues.Contains(SheetEntryEntity.SheetDate))
			{
				// DBNull means the date was cleared, which is refused with an error because a
				// sheet date is required.
				if (fieldUpdateValues[SheetEntryEntity.SheetDate] == DBNull.Value)
					sheetEntry.WriteError(SheetEntryEntity.SheetDate, TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterSheetDateError);
				else
					sheetEntry.SheetDate = (DateTime?)fieldUpdateValues[SheetEntryEntity.SheetDate];
			}

			//ClientKEY
			if (fieldUpdateValues.Contains(SheetEntryEntity.ClientKey))
				sheetEntry.ClientKEY = fieldUpdateValues[SheetEntryEntity.ClientKey] as int?;

			//EngagementTemplateEngagementKey
			if (fieldUpdateValues.Contains(SheetEntryEntity.EngagementKey))
				sheetEntry.SetEngagementBasedOnEngagementTemplate(fieldUpdateValues[SheetEntryEntity.EngagementKey] as int?);

			//ProjectKEY
			if (fieldUpdateValues.Contains(SheetEntryEntity.ProjectKey))
				sheetEntry.ProjectKEY = fieldUpdateValues[SheetEntryEntity.ProjectKey] as int?;

			//TaskKey
			if (fieldUpdateValues.Contains(SheetEntryEntity.TaskKey))
				sheetEntry.TaskKEY = fieldUpdateValues[SheetEntryEntity.TaskKey] as int?;

			//ActivityKEY
			if (fieldUpdateValues.Contains(SheetEntryEntity.ActivityKey))
			{
				// Activity is applied before rate, price, units and hours because those checks
				// read ActivityView, so they see the new activity's method. Switching to an
				// expense activity also clears any billing rate.
				sheetEntry.ActivityKEY = fieldUpdateValues[SheetEntryEntity.ActivityKey] as int?;
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense && sheetEntry.StaffBillingRateKEY.HasValue)
					sheetEntry.StaffBillingRateKEY = null;
			}

			//EntryDate
			if (fieldUpdateValues.Contains(SheetEntryEntity.EntryDate))
			{
				if (fieldUpdateValues[SheetEntryEntity.EntryDate] == DBNull.Value)
					sheetEntry.WriteError(SheetEntryEntity.EntryDate, TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterAnEntryDateError);
				else
					sheetEntry.EntryDate = (DateTime?)fieldUpdateValues[SheetEntryEntity.EntryDate];
			}

			//"StaffBillingRateKey" (field name)
			if (fieldUpdateValues.Contains(SheetEntryEntity.StaffBillingRateKey))
			{
				// A rate change applies only to time entries; for other entries it records an
				// error and that entry fails.
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Time)
					sheetEntry.BillingRateTypeKEY = (int?)fieldUpdateValues[SheetEntryEntity.StaffBillingRateKey];
				else
					sheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.MultipleUpdatePresenter_CanOnlyModifyRateForTimeEntriesError);
			}

			//Price
			if (fieldUpdateValues.Contains(SheetEntryEntity.UnitPrice))
			{
				// Unit price applies only to expense entries.
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense)
					sheetEntry.UnitPrice = (decimal)fieldUpdateValues[SheetEntryEntity.UnitPrice];
				else
					sheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.MultipleUpdatePresenter_CanOnlyModifyPriceForExpenseEntriesError);
			}

			//Units
			if (fieldUpdateValues.Contains(SheetEntryEntity.Units))
			{
				// Units applies only to expense entries, the same way.
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense)
					sheetEntry.Units = (decimal)fieldUpdateValues[SheetEntryEntity.Units];
				else
					sheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.MultipleUpdatePresenter_CanOnlyModifyUnitsForExpenseEntriesError);
			}

			//Hours
			if (fieldUpdateValues.Contains(nameof(sheetEntry.Hours)))
			{
				// Hours writes the Units column for time entries. When both Hours and Units are
				// set, each entry takes the one matching its method and records an error for the
				// other.
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Time)
					sheetEntry.Units = (decimal)fieldUpdateValues[nameof(sheetEntry.Hours)];
				else
					sheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.MultipleUpdatePresenter_CanOnlyModifyHoursForTimeEntriesError);
			}

			//Amount
			if (fieldUpdateValues.Contains(AmountColumnName))
			{
				// Applied after the units, price and rate fields.
				sheetEntry.Amount = (decimal?)fieldUpdateValues[AmountColumnName];
			}

			//Comment
			if (fieldUpdateValues.Contains(SheetEntryEntity.Comment))
				sheetEntry.Comment = (string)fieldUpdateValues[SheetEntryEntity.Comment] ?? string.Empty;

			//BillerNote
			if (fieldUpdateValues.Contains(SheetEntryEntity.BillerNote))
				sheetEntry.BillerNote = (string)fieldUpdateValues[SheetEntryEntity.BillerNote] ?? string.Empty;

			//custom fields
			var haveGotCustomValues = false;
			// Custom values for the row are loaded once, on the first custom field key, and only
			// when such a key is present.
			foreach (var field in fieldUpdateValues.Keys)
			{
				if (ModelBaseWithCustomFields.IsCustomFieldColumn((string)field))
				{
					if (!haveGotCustomValues)
					{
						haveGotCustomValues = true;
						GetCustomValues(dataService, sheetEntryRow.Table.DataSet, SheetEntryEntity._TableName, sheetEntry.SheetEntryKEY);
					}
					UpdateCustomValues(dataService, (string)field, sheetEntry, fieldUpdateValues[field]);
				}
			}
			// When custom values changed, the row's update__staff_KEY is incremented if it holds a
			// number, or set to the current staff key if not. This also modifies the sheet entry
			// row itself.
			if (haveGotCustomValues)
			{
				var currentUpdateCount = sheetEntryRow["update__staff_KEY"] as int?;
				sheetEntryRow["update__staff_KEY"] = currentUpdateCount != null ? currentUpdateCount + 1 : ServiceManager.CurrentAuthorization.StaffKey;
			}

			//validate the updated sheetEntry
			sheetEntry.EndEdit();
			// Validation is skipped when errors were already recorded, so the first recorded error
			// stays the one reported.
			if (sheetEntry.Error.Length == 0)
				sheetEntry.Validate();
		}

		/// <summary>
		/// Remove the sheet entry from the datagrid and close form if the last
		/// remaining sheet entry.
		/// </summary>
		public void RemoveItem(object item)
		{
			// Removes the entry from the bound list; removing the last one closes the dialog with
			// Cancel.
			var sheetEntry = item as TimeEntry_SheetEntryModel;
			if (item == null)
				throw new ArgumentException("Object must be of type TimeEntry_SheetEntryModel", nameof(item));

			//remove the sheet entry from the data source
			_datasource.Remove(sheetEntry);

			// close the form of there are no more sheet entries to display in the preview grid
			if (_datasource.Count == 0)
				_view.CloseForm(DialogResult.Cancel);
		}

		/// <summary>
		/// Rebuild the field items
		/// </summary>
		private void RebuildFieldItemsList()
		{
			// Starts again from the built-in items each time, so repeated calls do not add
			// duplicates.
			_fullFieldItemList.Clear();
			_fullFieldItemList.AddRange(_items);
			if (_sheetEntryDataSet != null)
			{
				// Custom field items are added only after data is loaded, with editing gated by
				// the custom field edit privilege.
				_fullFieldItemList.AddRange(InitCustomFieldItems(_sheetEntryDataSet, SheetEntryEntity._TableName, Privileges.CSP_Data_TEEntry_CustFields_Edit));

				var dataService = ServiceManager.CurrentDataService;
				// Without the edit-prior-amount privilege, the amount field is removed for the
				// whole selection when any selected entry has an entry date before the period
				// begin date.
				if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Amount))
				{
					var periodBeginDate = FirmSettings.Instance.PeriodBeginDate;
					if (dataService.Exists(Entities.SheetEntry.Restrict(Fields.SheetEntryKey.In(new Expression(DataSetToolsInPractice.ToDataTable(_selectedSheetEntryKeys)))).Restrict(Fields.EntryDate.IsNotNull() & Fields.EntryDate < periodBeginDate)))
						_fullFieldItemList.Remove(_amountFieldItem);
				}
			}

			// The amount field gets default focus when it is still offered.
			var defaultFocusField = _fullFieldItemList.Contains(_amountFieldItem) ? _amountFieldItem : null;
			_view.SetFieldItems(_fullFieldItemList, defaultFocusField);
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs once because of _alreadyDisposed, and the sync object is disposed only on the
		/// explicit Dispose path.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (_alreadyDisposed) return;
			if (isDisposing)
			{
				// Set only by OnViewChanged, so View must have been assigned before Dispose.
				_searchTextBoxSync.Dispose();
			}
			_alreadyDisposed = true;
		}
	}
}

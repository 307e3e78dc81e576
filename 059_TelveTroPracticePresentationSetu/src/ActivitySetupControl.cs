/*
 * A setup screen for activities, with a search list on one side and a data-bound detail editor on
 * the other, both fed by one ActivitySetupFacade. The constructor builds the search filter and
 * results models. OnLoad sets the add, edit and delete rights from the user's privileges,
 * initializes the facade, binds every editor to a column of the facade's activity table and queues
 * the list population. Add, delete, save and undo go through the facade; a successful delete or
 * save then resets the shared list's last-modified time and reloads the activity list. The
 * facade's IsDirtyChanged event drives the base screen's dirty state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using AppPrivileges = TelveTro.PracticeSchema.Privileges;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using ResourceStrings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Setup of the activities (the kinds of work and expense entered on time sheets): a searchable
	/// list of activities and, beside it, the ID, description, category, rates, tax options and
	/// general ledger account of the selected one. New activities can be made accruable benefits
	/// straight away (DefaultNewItemsAsAccruableBenefits).
	/// </summary>
	public class ActivitySetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
	{
		/// <summary>
		/// The activity table name serves as the binding data member, the error provider's
		/// DataMember and the caption lookup table.
		/// </summary>
		private const string TableName = ActivityEntity._TableName;

		private readonly ActivitySetupFacade _facade;
		private readonly SearchFilterPresenter _searchFilterPresenter;
		/// <summary>
		/// Binding manager over the facade's activity table; its Current row is the activity being
		/// edited, and Position -1 means there is none.
		/// </summary>
		private BindingManagerBase _activityBindingManager;
		/// <summary>
		/// Binding manager of the search results grid; OnAdd adds a row here alongside the detail
		/// row.
		/// </summary>
		private BindingManagerBase _activityListBindingManager;
		private bool _defaultNewItemsAsAccruableBenefits;

		private TableLayoutPanel _tableLayoutPanel;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private CaptionLabel _idLabel;
		private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
		private CaptionLabel _descriptionLabel;
		private UltraTextEditor _descriptionUltraTextEditor;
		private CaptionHeaderLabel _informationHeaderLabel;
		private CaptionLabel _categoryLabel;
		private Common.Controls.Grid.CommonDropDownList _categoryDropDownList;
		private CaptionLabel _glAccountLabel;
		private UltraTextEditor _glAccountUltraTextEditor;
		private CaptionHeaderLabel _ratesHeaderLabel;
		private CaptionLabel _unitPriceLabel;
		private SmartCalculatorDropDown _unitPriceEditor;
		private CaptionLabel _unitCostLabel;
		private SmartCalculatorDropDown _unitCostEditor;
		private UltraCheckEditor _roundExtensionCheckEditor;
		private CaptionHeaderLabel _taxHeaderLabel;
		private UltraCheckEditor _chargeSalesTaxCheckEditor;
		private UltraCheckEditor _chargeServiceTaxCheckEditor;
		/// <summary>
		/// Shows the facade's column errors (DataSource is set in the constructor, DataMember in
		/// OnLoad) and the calculator errors of both amount editors.
		/// </summary>
		private PracticeErrorProvider _errorProvider;

		public ActivitySetupControl()
		{
			InitializeComponent();

			_facade = new ActivitySetupFacade();
			_facade.Locale = CultureInfo.InvariantCulture;
			// Every change to the facade's dirty flag is copied into the screen's dirty state by
			// facade_IsDirtyChanged.
			_facade.IsDirtyChanged += facade_IsDirtyChanged;
			_errorProvider.DataSource = _facade;

			// The search fields are the ID, sorted normally, and the description at relative width
			// 2. The label getters are lambdas, so each caption is read in the UI culture current
			// when it is asked for.
			var searchFields = new SearchFilterModel(TableName, null, false, string.Empty)
			{
				SearchFields = new[]
				{
					new GridColumnDescriptor(ActivityEntity.ActivityId)
					{
						LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, ActivityEntity.ActivityId),
						SortOption = GridColumnSortOption.Normal
					},
					new GridColumnDescriptor(ActivityEntity.Description)
					{
						LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, ActivityEntity.Description),
						Width = 2
					}
				}
			};
			_searchFilterPresenter = new SearchFilterPresenter(_searchFilterView, searchFields);

			_searchResultsModel = new SearchResultsModel(false, false);
			// Without a current data service the results model stays uninitialized and no results
			// presenter is created.
			if (!ServiceManager.IsCurrentDataServiceNull())
			{
				TelveTro.Common.DataService.Expression customExpression = null;
				// Without the view right the list stays empty.
				if (!ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(AppPrivileges.CSP_Data_Activity_View))
				{
					customExpression = Entities.Activity.Restrict(false);
				}

				// The key column is marked IsKeyValue, so a grid row yields its ActivityKey, which
				// GetCurrentValueFromList and OnDelete read back.
				_searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters
				{
					DataService = ServiceManager.CurrentDataService,
					Entity = ActivityEntity.Instance,
					CustomExpression = customExpression,
					ColumnDescriptors = new[]
					{
						new GridColumnDescriptor(ActivityEntity.ActivityKey) { IsKeyValue = true },
						new GridColumnDescriptor(ActivityEntity.ActivityId)
						{
							LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, ActivityEntity.ActivityId),
							SortOption = GridColumnSortOption.Normal
						},
						new GridColumnDescriptor(ActivityEntity.Description)
						{
							LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, ActivityEntity.Description),
							Width = 2
						}
					}
				});
				new SearchResultsPresenter(_searchResultsView, _searchResultsModel);
			}

			// This is subscribed whether or not the data service existed above.
			searchFields.CabSearchFilterChanged += _searchResultsModel.OnSearchFilterChanged;

			// Editor limits come from the entity schema: text lengths from each column's
			// Precision, and the amount editors' decimal places from its Scale; OnAddItem also
			// relies on the ID length.
			_idEnhancedUltraTextEditor.MaxLength = ActivityEntity.ActivityId.Precision;
			_descriptionUltraTextEditor.MaxLength = ActivityEntity.Description.Precision;
			_glAccountUltraTextEditor.MaxLength = ActivityEntity.GLAccount.Precision;
			_unitPriceEditor.DecimalDigits = ActivityEntity.UnitPrice.Scale;
			_unitCostEditor.DecimalDigits = ActivityEntity.UnitCost.Scale;
		}

		/// <summary>
		/// Gets/Sets whether new activities are made accruable benefits when they are added.
		/// </summary>
		[DefaultValue(false)]
		public bool DefaultNewItemsAsAccruableBenefits
		{
			get { return _defaultNewItemsAsAccruableBenefits; }
			set { _defaultNewItemsAsAccruableBenefits = value; }
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			CultureInfo culture = Formatter.CurrentUICulture;

			// Bands[0] and its columns are only touched once the grid has a data source.
			if (_searchResultsView.UltraGrid.DataSource != null)
			{
				UltraGridBand gridBand = _searchResultsView.UltraGrid.DisplayLayout.Bands[0];
				gridBand.Columns[ActivityEntity.ActivityId].Header.Caption = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.ActivityId);
				gridBand.Columns[ActivityEntity.Description].Header.Caption = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.Description);
			}

			_identificationHeaderLabel.Text = ResourceStrings.ActivitySetupControl_Identification_Header;
			_informationHeaderLabel.Text = ResourceStrings.ActivitySetupControl_Activityinformation_Header;
			_ratesHeaderLabel.Text = ResourceStrings.ActivitySetupControl_Rates_Header;
			_taxHeaderLabel.Text = ResourceStrings.ActivitySetupControl_Taxcalculation_Header;
			_idLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.ActivityId);
			_descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.Description);
			_categoryLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.ActivityCategoryKey);
			_glAccountLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.GLAccount);
			_unitPriceLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.UnitPrice);
			_unitCostLabel.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.UnitCost);
			_roundExtensionCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.RoundExtension);
			_chargeSalesTaxCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.ChargeSalesTax);
			_chargeServiceTaxCheckEditor.Text = DesktopEntityExtensions.GetCaption(culture, TableName, ActivityEntity.ChargeServiceTax);

			// The screen title and the list dock caption both use the plural of the Activity
			// glossary term.
			Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Plural;
			ListDockText = Text;

			// The translated captions are also applied to the columns of the facade's activity
			// table.
			DesktopEntityExtensions.SetCaptions(culture, _facade.ActivityTable, ActivityEntity.Instance);
		}

		/// <summary>
		/// Reloads the list and the current activity.
		/// </summary>
		public void RefreshData()
		{
			// The list is left alone while the item is dirty or being added; whenever a row is
			// current, that activity is reloaded from its key.
			if (!IsDirty && !AddingItem)
			{
				RefreshList();
			}

			if (_activityBindingManager != null && _activityBindingManager.Position >= 0)
			{
				// The key is read from the bound row before Load replaces the facade's data.
				var activityKey = (int)((DataRowView)_activityBindingManager.Current).Row[ActivityEntity.ActivityKey];
				_facade.Load(activityKey);
			}
		}

		public override void GetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			base.GetLinkInfo(setupLinkInfo);

			// The key of the row selected in the list becomes the link's initial item.
			setupLinkInfo.InitialItemKey = GetCurrentValueFromList(ActivityEntity.ActivityKey);
		}

		public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			base.SetLinkInfo(setupLinkInfo);

			// Selects the list row whose ActivityKey matches the link info.
			ActivateRow(ActivityEntity.ActivityKey, setupLinkInfo, null);
		}

		protected override string OnGetDeletePrompt()
		{
			return SetupStrings.ActivitySetupControl_DeleteConfirmation;
		}

		protected override string OnGetSavePrompt()
		{
			return SetupStrings.ActivitySetupControl_SaveChanges;
		}

		protected override string OnGetAddInsufficientSecurityPrompt()
		{
			return SetupStrings.ActivitySetupControl_SecurityError_Add;
		}

		protected override string OnGetEditInsufficientSecurityPrompt()
		{
			return SetupStrings.ActivitySetupControl_SecurityError_Edit;
		}

		protected override string OnGetDeleteInsufficientSecurityPrompt()
		{
			return SetupStrings.ActivitySetupControl_SecurityError_Delete;
		}

		protected override bool OnAdd()
		{
			// Dirty notification is suspended only around creating and keying the new rows; the
			// accruable benefit below is created after it resumes.
			_facade.IsDirtySuspended = true;

			// A new row goes into both the list and the detail table; the detail row gets a
			// freshly allocated ActivityKey and is committed by EndCurrentEdit.
			_activityListBindingManager.AddNew();
			_activityBindingManager.AddNew();
			DataRowView current = CurrentActivityDataRowView;
			current[ActivityEntity.ActivityKey] = _facade.AllocateUniqueIdentifier(ActivityEntity.Instance);
			_activityBindingManager.EndCurrentEdit();

			_facade.IsDirtySuspended = false;

			if (_defaultNewItemsAsAccruableBenefits)
			{
				_facade.CreateAccruableBenefit(current.Row);
			}

			FinishGoingIntoAddModeForSearchResults();

			return true;
		}

		protected override bool OnDelete()
		{
			// When nothing is selected, the delete counts as successful.
			DataRowView currentDataRowView = CurrentActivityDataRowView;
			if (currentDataRowView == null)
			{
				return true;
			}

			var key = (int)currentDataRowView[ActivityEntity.ActivityKey];
			// An activity already used on time sheets keeps its history and cannot be deleted.
			if (_facade.UsedBySheetEntry(key))
			{
				MessageBox.Show(FindForm(), SetupStrings.ActivitySetupControl_HistoricalDataError,
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// The row to select afterwards is found before the delete, while the deleted row is
			// still in the list.
			UltraGridRow rowAfterDelete = DetermineNextRowAfterDelete(key);
			bool deleted = _facade.Delete(key);
			if (deleted)
			{
				ListFacade.Instance.ResetLastModifiedTime();

				// The next row's key becomes the list selection, or null when no row follows, and
				// the facade loads that activity for the detail side.
				object newKey = null;
				if (rowAfterDelete != null)
				{
					newKey = rowAfterDelete.Cells[ActivityEntity.ActivityKey].Value;
					_facade.Load((int)newKey);
				}

				_searchResultsModel.CurrentSelectionKey = newKey;
				ListFacade.Instance.LoadList(TableName, true);
			}
			else
			{
				// When the delete fails, the facade's pending changes are rolled back.
				_facade.RejectChanges();
			}

			return deleted;
		}

		protected override void OnEditStateChanged(bool enabled)
		{
			// Text editors turn read-only and check boxes become disabled together, so every
			// detail field follows the edit state.
			bool readOnly = !enabled;
			_idEnhancedUltraTextEditor.ReadOnly = readOnly;
			_descriptionUltraTextEditor.ReadOnly = readOnly;
			_categoryDropDownList.ReadOnly = readOnly;
			_glAccountUltraTextEditor.ReadOnly = readOnly;
			_unitPriceEditor.ReadOnly = readOnly;
			_unitCostEditor.ReadOnly = readOnly;
			_roundExtensionCheckEditor.Enabled = enabled;
			_chargeSalesTaxCheckEditor.Enabled = enabled;
			_chargeServiceTaxCheckEditor.Enabled = enabled;

			// When editing starts, focus moves to the control that FindNextTabStop returns for the
			// detail center panel. This always happens when adding; otherwise it happens only if
			// focus is not already inside that panel, so a user already in a field keeps their
			// place.
			if (enabled)
			{
				bool doFocus = true;
				if (!AddingItem)
				{
					doFocus = !IsDescendent(_detailCenterPanel, ActiveControl);
				}
				if (doFocus)
				{
					Control next = FindNextTabStop(this, _detailCenterPanel);
					if (next != null)
						next.Focus();
				}
			}

			base.OnEditStateChanged(enabled);
		}

		protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			// The facade's row error wins. If there is none and the error provider shows nothing,
			// the column error is used, and if that is empty too, the base prompt. Example: no row
			// error while the provider has errors returns the empty string.
			string rowError = _facade.GetRowError();
			if (rowError.Length <= 0 && !_errorProvider.HasErrors)
			{
				rowError = _facade.GetColumnError();
				if (rowError.Length <= 0)
				{
					rowError = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
				}
			}
			return rowError;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Order matters below: the facade is initialized before its table is bound, and the
			// filter is applied before the queued populate runs.
			if (!DesignMode)
			{
				TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
				// Add, edit and delete rights are each checked separately against the current
				// user's privileges.
				AllowAdd = privileges.HasRole(AppPrivileges.CSP_Data_Activity_Add);
				AllowEdit = privileges.HasRole(AppPrivileges.CSP_Data_Activity_Edit);
				AllowDelete = privileges.HasRole(AppPrivileges.CSP_Data_Activity_Delete);

				SetItemTableName(TableName);

				_facade.Initialize();

				_searchFilterView.ApplyCurrentFilter();

				// The search results fill once the filter above is applied and the handle exists.
				BeginInvoke((MethodInvoker)(() =>
				{
					_searchResultsModel.AllowPopulateToHappen = true;
					_searchResultsModel.Populate();
				}));

				// The detail manager is keyed by the facade and table name, the same pair Member
				// builds for every editor binding below, so all editors share one current row.
				_activityBindingManager = BindingContext[_facade, TableName];
				// The list manager comes from the results view's own BindingContext and the grid's
				// data source and member.
				_activityListBindingManager = _searchResultsView.BindingContext[_searchResultsView.UltraGrid.DataSource, _searchResultsView.UltraGrid.DataMember];
				// Both managers are handed to the base class's lists of data and list binding
				// managers.
				DataBindingManagers.Add(_activityBindingManager);
				ListBindingManagers.Add(_activityListBindingManager);

				_errorProvider.DataMember = TableName;

				// Each editor binds a property to "table.column" on the facade: text editors bind
				// Text, check boxes bind Checked, and the amount editors and the category
				// drop-down bind Value.
				_idEnhancedUltraTextEditor.DataBindings.Add("Text", _facade, Member(ActivityEntity.ActivityId));
				_descriptionUltraTextEditor.DataBindings.Add("Text", _facade, Member(ActivityEntity.Description));
				// The category drop-down is configured with the category table before its binding
				// is added.
				DropDownListManagerBase.Instance.Configure(_categoryDropDownList, ActivityCategoryEntity._TableName, true);
				_categoryDropDownList.DataBindings.Add("Value", _facade, Member(ActivityEntity.ActivityCategoryKey));
				_glAccountUltraTextEditor.DataBindings.Add("Text", _facade, Member(ActivityEntity.GLAccount));
				_unitPriceEditor.DataBindings.Add("Value", _facade, Member(ActivityEntity.UnitPrice));
				// Calculator input errors of both amount editors appear on the same error
				// provider.
				_unitPriceEditor.CalculatorErrorProvider = _errorProvider;
				_unitCostEditor.DataBindings.Add("Value", _facade, Member(ActivityEntity.UnitCost));
				_unitCostEditor.CalculatorErrorProvider = _errorProvider;
				_roundExtensionCheckEditor.DataBindings.Add("Checked", _facade, Member(ActivityEntity.RoundExtension));
				_chargeSalesTaxCheckEditor.DataBindings.Add("Checked", _facade, Member(ActivityEntity.ChargeSalesTax));
				_chargeServiceTaxCheckEditor.DataBindings.Add("Checked", _facade, Member(ActivityEntity.ChargeServiceTax));
			}
		}

		protected override bool OnLoadItem(int primaryKey, bool showMessage)
		{
			// The facade is cleared before loading, so it holds only the requested activity; the
			// binding then moves to the first row when the load found one.
			_facade.ClearData();
			_facade.Load(primaryKey);
			if (_activityBindingManager.Count > 0)
			{
				_activityBindingManager.Position = 0;
			}
			return base.OnLoadItem(primaryKey, showMessage);
		}

		protected override bool OnSave()
		{
			// A failed save returns false before the list is touched.
			if (!_facade.Save())
			{
				return false;
			}

			ListFacade.Instance.ResetLastModifiedTime();
			// On success the saved row's key becomes the list selection, and the shared list is
			// reloaded.
			if (CurrentActivityDataRowView != null)
			{
				_searchResultsModel.CurrentSelectionKey = CurrentActivityDataRowView[ActivityEntity.ActivityKey];
			}
			ListFacade.Instance.LoadList(TableName, true);

			return true;
		}

		protected override bool OnUndo()
		{
			// The facade undoes its changes first; the base undo then runs and supplies the
			// result.
			_facade.Undo();

			return base.OnUndo();
		}

		protected override bool OnValidateCurrentRow()
		{
			// With no current activity row, the user is told, the data is refreshed and validation
			// fails.
			if (CurrentActivityDataRowView == null)
			{
				MessageBox.Show(FindForm(), SetupStrings.ActivitySetupControl_ActivityNotAvailable,
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

				RefreshData();
				return false;
			}

			return true;
		}

		protected override void OnAddItem(string newItem)
		{
			base.OnAddItem(newItem);

			// Empty text fills neither field. For example, if the ID's MaxLength were 10, an
			// 11-character entry would go to the description and a 10-character one to the ID.
			if (newItem.Length > 0)
			{
				// Text too long for an ID is taken as the description.
				if (newItem.Length > _idEnhancedUltraTextEditor.MaxLength)
					_descriptionUltraTextEditor.Text = newItem;
				else
					_idEnhancedUltraTextEditor.Text = newItem;
			}
		}

		private DataRowView CurrentActivityDataRowView
		{
			// Null before OnLoad creates the binding manager, and also when no row is current.
			get
			{
				if (_activityBindingManager == null || _activityBindingManager.Position == -1)
				{
					return null;
				}

				return (DataRowView)_activityBindingManager.Current;
			}
		}

		/// <summary>
		/// Builds the binding data member in the form table name, a dot, then the column descriptor
		/// converted to a string.
		/// </summary>
		private static string Member(DataColumnDescriptor column)
		{
			return StringFormatter.Format("{0}.{1}", TableName, (string)column);
		}

		private void facade_IsDirtyChanged(object sender, EventArgs e)
		{
			// Copies the facade's dirty flag into the base screen state.
			SetDirty(_facade.IsDirty);
		}

		/// <summary>
		/// Explicit interface property that passes through to the control's own Size.
		/// </summary>
		Size ISetupScreenControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the filter presenter and the facade, both created in the constructor,
			// before the base cleanup.
			if (disposing)
			{
				if (_searchFilterPresenter != null)
				{
					_searchFilterPresenter.Dispose();
				}
				_facade.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a right-aligned calculator editor in drop-down-list style, created read-only
		/// until OnEditStateChanged enables it; the caller supplies the tab index.
		/// </summary>
		private static SmartCalculatorDropDown NewAmountEditor(string name, int tabIndex)
		{
			var appearance = new Infragistics.Win.Appearance();
			appearance.TextHAlignAsString = "Right";
			return new SmartCalculatorDropDown
			{
				Appearance = appearance,
				CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList,
				Dock = DockStyle.Fill,
				Name = name,
				ReadOnly = true,
				TabIndex = tabIndex,
				UseSymbols = true
			};
		}

		private static CaptionLabel NewLabel(string name)
		{
			return new CaptionLabel { AutoSize = true, Dock = DockStyle.Fill, Name = name, TextAlign = ContentAlignment.MiddleLeft };
		}

		private static CaptionHeaderLabel NewHeader(string name)
		{
			return new CaptionHeaderLabel { Dock = DockStyle.Fill, Name = name };
		}

		/// <summary>
		/// Builds the detail panel and places it in the base's detail item panel. The panel is a
		/// five-column table: an 8-pixel margin, a caption column sized to its content, two 50%
		/// editor columns and a 12-pixel margin. It holds thirteen 28-pixel rows followed by an
		/// 8-pixel spacer row.
		/// </summary>
		private void InitializeComponent()
		{
			_tableLayoutPanel = new TableLayoutPanel();
			_identificationHeaderLabel = NewHeader("_identificationHeaderLabel");
			_idLabel = NewLabel("_idLabel");
			_idEnhancedUltraTextEditor = new EnhancedUltraTextEditor();
			_descriptionLabel = NewLabel("_descriptionLabel");
			_descriptionUltraTextEditor = new UltraTextEditor();
			_informationHeaderLabel = NewHeader("_informationHeaderLabel");
			_categoryLabel = NewLabel("_categoryLabel");
			_categoryDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_glAccountLabel = NewLabel("_glAccountLabel");
			_glAccountUltraTextEditor = new UltraTextEditor();
			_ratesHeaderLabel = NewHeader("_ratesHeaderLabel");
			_unitPriceLabel = NewLabel("_unitPriceLabel");
			_unitPriceEditor = NewAmountEditor("_unitPriceEditor", 4);
			_unitCostLabel = NewLabel("_unitCostLabel");
			_unitCostEditor = NewAmountEditor("_unitCostEditor", 5);
			_roundExtensionCheckEditor = new UltraCheckEditor();
			_taxHeaderLabel = NewHeader("_taxHeaderLabel");
			_chargeSalesTaxCheckEditor = new UltraCheckEditor();
			_chargeServiceTaxCheckEditor = new UltraCheckEditor();
			_errorProvider = new PracticeErrorProvider();
			this._detailItemPanel.SuspendLayout();
			((ISupportInitialize)_idEnhancedUltraTextEditor).BeginInit();
			((ISupportInitialize)_descriptionUltraTextEditor).BeginInit();
			((ISupportInitialize)_categoryDropDownList).BeginInit();
			((ISupportInitialize)_glAccountUltraTextEditor).BeginInit();
			((ISupportInitialize)_errorProvider).BeginInit();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _detailItemPanel
			// 
			this._detailItemPanel.Controls.Add(_tableLayoutPanel);
			// 
			// editors
			// 
			_idEnhancedUltraTextEditor.CharacterCasing = CharacterCasing.Upper;
			_idEnhancedUltraTextEditor.Dock = DockStyle.Fill;
			_idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
			_idEnhancedUltraTextEditor.TabIndex = 0;
			_descriptionUltraTextEditor.Dock = DockStyle.Fill;
			_descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			_descriptionUltraTextEditor.TabIndex = 1;
			_categoryDropDownList.Dock = DockStyle.Fill;
			_categoryDropDownList.Name = "_categoryDropDownList";
			_categoryDropDownList.TabIndex = 2;
			_glAccountUltraTextEditor.Dock = DockStyle.Fill;
			_glAccountUltraTextEditor.Name = "_glAccountUltraTextEditor";
			_glAccountUltraTextEditor.TabIndex = 3;
			_roundExtensionCheckEditor.Dock = DockStyle.Fill;
			_roundExtensionCheckEditor.Name = "_roundExtensionCheckEditor";
			_roundExtensionCheckEditor.TabIndex = 6;
			_chargeSalesTaxCheckEditor.Dock = DockStyle.Fill;
			_chargeSalesTaxCheckEditor.Name = "_chargeSalesTaxCheckEditor";
			_chargeSalesTaxCheckEditor.TabIndex = 7;
			_chargeServiceTaxCheckEditor.Dock = DockStyle.Fill;
			_chargeServiceTaxCheckEditor.Name = "_chargeServiceTaxCheckEditor";
			_chargeServiceTaxCheckEditor.TabIndex = 8;
			_errorProvider.ContainerControl = this;
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.AutoScroll = true;
			_tableLayoutPanel.ColumnCount = 5;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
			AddRow(_identificationHeaderLabel, null, 0);
			AddRow(_idLabel, _idEnhancedUltraTextEditor, 1);
			AddRow(_descriptionLabel, _descriptionUltraTextEditor, 2);
			AddRow(_informationHeaderLabel, null, 3);
			AddRow(_categoryLabel, _categoryDropDownList, 4);
			AddRow(_glAccountLabel, _glAccountUltraTextEditor, 5);
			AddRow(_ratesHeaderLabel, null, 6);
			AddRow(_unitPriceLabel, _unitPriceEditor, 7);
			AddRow(_unitCostLabel, _unitCostEditor, 8);
			AddRow(_roundExtensionCheckEditor, null, 9);
			AddRow(_taxHeaderLabel, null, 10);
			AddRow(_chargeSalesTaxCheckEditor, null, 11);
			AddRow(_chargeServiceTaxCheckEditor, null, 12);
			_tableLayoutPanel.RowCount = 14;
			for (int i = 0; i < 13; i++)
				_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.Padding = new Padding(8, 8, 0, 0);
			// 
			// ActivitySetupControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "ActivitySetupControl";
			Size = new Size(768, 424);
			((ISupportInitialize)_idEnhancedUltraTextEditor).EndInit();
			((ISupportInitialize)_descriptionUltraTextEditor).EndInit();
			((ISupportInitialize)_categoryDropDownList).EndInit();
			((ISupportInitialize)_glAccountUltraTextEditor).EndInit();
			((ISupportInitialize)_errorProvider).EndInit();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			this._detailItemPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Adds a header or check box across the row, or a caption and its editor.
		/// </summary>
		private void AddRow(Control first, Control editor, int row)
		{
			// Headers start at column 0 and span all five columns; check boxes start in the
			// caption column and span three, leaving the right margin free.
			if (editor == null)
			{
				_tableLayoutPanel.Controls.Add(first, first is CaptionHeaderLabel ? 0 : 1, row);
				_tableLayoutPanel.SetColumnSpan(first, first is CaptionHeaderLabel ? 5 : 3);
				return;
			}
			// A caption goes in column 1 and its editor spans columns 2 and 3. For example,
			// AddRow(_idLabel, _idEnhancedUltraTextEditor, 1) fills row 1 this way.
			_tableLayoutPanel.Controls.Add(first, 1, row);
			_tableLayoutPanel.Controls.Add(editor, 2, row);
			_tableLayoutPanel.SetColumnSpan(editor, 2);
		}
	}
}

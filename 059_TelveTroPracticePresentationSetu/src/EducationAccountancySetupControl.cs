/*
 * Implements a setup screen for education accountancy records, with a list grid on one side and a
 * detail editor on the other. The grid is bound to the shared table in ListFacade.Instance. The
 * detail editor is bound to a GroupingSetupFacade, which holds one head record plus its category
 * and type child rows. OnLoad must load the list and initialize the facade before BindControls
 * creates the two CurrencyManagers: _listBindingManager follows the grid, and _bindingManager
 * follows the facade's record. When the list position changes, or the child-editing dialog closes,
 * the read-only category and type summary boxes are rebuilt. The add, save, delete and undo
 * overrides keep the list row and the facade row matched by key.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Text;

using System.Windows.Forms;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// The base class supplies the list grid, the detail panels, the dirty state and the
	/// add/save/delete/undo flow that the overrides below plug into.
	/// </summary>
	public class EducationAccountancySetupControl : DoubleSetupControl, ISetupScreenControl
	{
        #region Fields and Constructor
        /// <summary>
        /// Manages the facade's head table, so its Current row is the record being edited. It stays
        /// null until BindControls runs.
        /// </summary>
        private CurrencyManager _bindingManager;
        /// <summary>
        /// Manages the list table in ListFacade.Instance, and its position follows the grid's
        /// active row.
        /// </summary>
        private CurrencyManager _listBindingManager;
        /// <summary>
        /// Owns the edited record and its two related child tables, and is disposed together with
        /// this control.
        /// </summary>
        private readonly GroupingSetupFacade _facade;

		public EducationAccountancySetupControl()
			: base()
		{
			this.InitializeComponent();

            // Listing the category and type entities as related tables lets their rows be read
            // from _facade.Tables by the head key in BuildCategoryTypeLists.
            _facade = new GroupingSetupFacade
            {
                BusinessEntity = EducationAccountancyEntity.Instance,
                RelatedTables = new EntityBase[] { EducationAccountancyCategoryEntity.Instance, EducationAccountancyTypeEntity.Instance },

                Locale = CultureInfo.InvariantCulture 
            };

            _errorProvider.DataMember = EducationAccountancyEntity._TableName;
            _errorProvider.DataSource = _facade;

			// Caps the editor at the column's precision, so the typed text cannot be longer than
			// the column allows.
			_descriptionUltraTextEditor.MaxLength = EducationAccountancyEntity.Description.Precision;

            // With triple state off, clicking a sorted header toggles only between ascending and
            // descending. SortMulti set here overrides the SortSingle set in InitializeComponent,
            // because the constructor runs after it.
            _listUltraGrid.AllowSortTripleState = false;
            _listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
        }
		
		#endregion

		#region ISetupScreenControl Members

		/// <summary>
		/// Proceeds only when the base Save(true) returns true. It then reloads the list, and
		/// reloads the facade record by the key of its current row, if there is one.
		/// </summary>
		public void RefreshData()
		{
			if (Save(true))
			{
                // Re-load the data in case it is dirty.
                ListFacade.Instance.LoadList(EducationAccountancyEntity._TableName, true);

                if (_bindingManager.Position >= 0)
                {
                    // The key is read from the facade's current row before the reload, so the same
                    // record is fetched again with fresh values.
                    int primaryKey = (int)((DataRowView)_bindingManager.Current).Row[EducationAccountancyEntity.EducationAccountancyKey];

                    // Refresh the item to overwrite old data with new data

                    _facade.Load(primaryKey);

                    RefreshListValues();
                }
			}
		}

		public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
            // With no active grid row, no item is passed on as the initial selection.
            if (_listUltraGrid.ActiveRow == null)
            {
                setupLinkInfo.InitialItemKey = null;
            }
            else
            {
                setupLinkInfo.InitialItemKey = _listUltraGrid.ActiveRow.Cells[EducationAccountancyEntity.EducationAccountancyKey].Value;
            }
		}

        /// <summary>
        /// Activates the grid row whose key equals the given key and stops there. If no row
        /// matches, the first row is activated; an empty grid is left with no active row.
        /// </summary>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            foreach (UltraGridRow row in _listUltraGrid.Rows)
            {
                if (row.Cells[EducationAccountancyEntity.EducationAccountancyKey].Value.Equals(setupLinkInfo.InitialItemKey))
                {
                    _listUltraGrid.ActiveRow = row;
                    return;
                }
            }

            // Select first row in grid.
            if (_listUltraGrid.Rows.Count > 0)
            {
                _listUltraGrid.ActiveRow = _listUltraGrid.Rows[0];
            }
        }

        /// <summary>
        /// Explicit interface member that simply forwards to the control's own Size.
        /// </summary>
        System.Drawing.Size ISetupScreenControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

		#endregion

        #region Localization
        /// <summary>
        /// Takes all captions from the current UI culture, and calls the base last once this
        /// control's texts are set.
        /// </summary>
        public override void PerformTranslation()
        {
            var culture = Formatter.CurrentUICulture;

            var pluralCaption = culture.GetPluralCaption(EducationAccountancyEntity._TableName);
            this.Text = pluralCaption;
            this.ListDockText = pluralCaption;

            _identificationHeaderLabel.Text = Resources.Strings.CustomFieldSetupControl_Identification;
            _descriptionLabel.Text = culture.GetCaption(EducationAccountancyEntity._TableName, EducationAccountancyEntity.Description);
            _categoryLabel.Text = SetupStrings.EducationAccountancySetupControl_CategoriesLabel;
            _typeLabel.Text = SetupStrings.EducationAccountancySetupControl_TypesLabel;

            _categoryListButton.Text = Resources.Strings.Ellipsis;
            _typeListButton.Text = Resources.Strings.Ellipsis;

            // Column captions are set for each of the three tables the facade holds, not only the
            // head table.
            culture.SetCaptions(_facade, EducationAccountancyEntity.Instance);
            culture.SetCaptions(_facade, EducationAccountancyCategoryEntity.Instance);
            culture.SetCaptions(_facade, EducationAccountancyTypeEntity.Instance);

            base.PerformTranslation();
        }
        #endregion

        #region Event handlers

        #region Grid Event Handlers
        //WRRM SetupScreen #75
        /// <summary>
        /// Updates display layout for grid
        /// AutoFitStyle is set to fit only the data that is in the grid so 
        /// there will be no white space on the right side
        /// Sorts the grid ascending by description and hides all other columns
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="e">Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs</param>
        protected override void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Settings are detached while the columns are changed, and a new CommonGridSettings
            // keyed by the parent's name is attached at the end. Parent must therefore be set when
            // the layout is initialized.
            this._listUltraGrid.GridSettings = null;
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                // Only the column keyed "description" stays visible, shown at position 1 with an
                // ascending sort indicator.
                if (column.Key == "description")
                {
                    column.SortIndicator = SortIndicator.Ascending;
                    column.Header.VisiblePosition = 1;
                }
                else
                {
                    column.Hidden = true;
                }
            }
            this._listUltraGrid.GridSettings = new CommonGridSettings(this.Parent.Name);
        }
        #endregion

        /// <summary>
        /// Fires when the grid moves to another row, so the summaries always describe the current
        /// record.
        /// </summary>
        private void _listBindingManager_PositionChanged(object sender, EventArgs e)
		{
            // if the index changes, refresh the list values for the category and type lists

            RefreshListValues();
		}

		/// <summary>
		/// Mirrors the facade's dirty flag into the base control's dirty state whenever the flag
		/// changes.
		/// </summary>
		private void _facade_IsDirtyChanged(object sender, EventArgs e)
		{
			this.SetDirty(_facade.IsDirty);
		}

		private void _typeListButton_Click(object sender, EventArgs e)
		{
			this.OpenCategoryTypeForm(EducationAccountancyTypeEntity.Instance);
		}

		private void _categoryListButton_Click(object sender, EventArgs e)
		{
			this.OpenCategoryTypeForm(EducationAccountancyCategoryEntity.Instance);
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Ending the edit first commits any pending description text to the head row before its
		/// key is read and the facade is passed to the dialog. It also requires a current row: with
		/// none, the cast throws.
		/// </summary>
		private void OpenCategoryTypeForm(EntityBase businessEntity)
		{
            //  We need to end the current edit, regardless of which entity we are going to edit.  By definition, this head record is the parent of both child records.  

            _bindingManager.EndCurrentEdit();

            int partyKey = (int)((DataRowView)_bindingManager.Current)[EducationAccountancyEntity.EducationAccountancyKey];

            // Passing the description editor's ReadOnly state makes the dialog follow this
            // screen's edit mode. The dialog is modal and is disposed when it closes.
            using (EducationAccountancyCategoryTypeSetupForm f = new EducationAccountancyCategoryTypeSetupForm(_facade, partyKey, businessEntity, _descriptionUltraTextEditor.ReadOnly))
            {
                f.ShowDialog(this); 
            }

            // The dialog may have changed the child rows, so both summaries are rebuilt after it
            // closes.
            RefreshListValues(); 
		}

        /// <summary>
        /// Rebuilds both summary boxes; each call also sets or clears that box's error icon.
        /// </summary>
        private void RefreshListValues()
        {
            _categoryListSearchTextEditor.Text = BuildCategoryTypeLists(_categoryListSearchTextEditor, EducationAccountancyCategoryEntity.Instance);
            _typeListSearchTextEditor.Text = BuildCategoryTypeLists(_typeListSearchTextEditor, EducationAccountancyTypeEntity.Instance);
        }

		/// <summary>
		/// Selects the rows of the given child table whose head key matches the current record,
		/// sorts them by description and joins their descriptions with the culture's list
		/// separator. For example, rows "Tax" and "Audit" produce "Audit", the separator, then
		/// "Tax". With no current record the result is empty and the error icon is left unchanged.
		/// </summary>
		private string BuildCategoryTypeLists(Control listTextEditor, TelveTro.Common.DataService.IEntity entity)
		{
			StringBuilder listBuilder = new StringBuilder();
            if (_bindingManager != null && _bindingManager.Count > 0)
            {
                DataRowView view = _bindingManager.Current as DataRowView;
                if (view != null)
                {
                    int primaryKey = (int)view[EducationAccountancyEntity.EducationAccountancyKey];

                    bool first = true;
                    var rows = _facade.Tables[entity.TableName].Select(
                        String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EducationAccountancyCategoryEntity.EducationAccountancyKey, primaryKey), EducationAccountancyCategoryEntity.Description);
                    foreach (DataRow row in rows)
                    {
                        if (!first)
                        {
                            listBuilder.Append(PracticeSchemaStrings.RecurrenceFormatProvider_ListSeparator(Formatter.CurrentUICulture));
                        }

                        listBuilder.Append(row.Field<String>(EducationAccountancyCategoryEntity.Description));
                        first = false;
                    }

                    // A child table with any row errors puts a message on its summary box;
                    // otherwise the icon is cleared with an empty string.
                    if (this.CheckForListErrors(entity.TableName))
                    {
                        _errorProvider.SetError(listTextEditor, StringFormatter.Format(SetupStrings.EducationAccountancySetupControl_ErrorsMessage,
                                                                                       Formatter.CurrentUICulture.GetPluralCaption(entity.TableName)));
                    }
                    else
                    {
                        _errorProvider.SetError(listTextEditor, String.Empty);
                    }
                }
            }
			return listBuilder.ToString();
		}

		/// <summary>
		/// A table name that is not in _facade.Tables counts as having no errors.
		/// </summary>
		private bool CheckForListErrors(string tableName)
		{
			bool hasErrors = false;

            if (_facade.Tables.Contains(tableName))
            {
                hasErrors = _facade.Tables[tableName].HasErrors;
            }

			return hasErrors;
		}

		/// <summary>
		/// Runs once from OnLoad, after the list has been loaded and the facade initialized.
		/// </summary>
		private void BindControls()
		{
            // Load first row of the list
            DataRow row = ListFacade.Instance.Tables[EducationAccountancyEntity._TableName].Rows.Cast<DataRow>().FirstOrDefault();
            // An empty list leaves the facade without a loaded record, so the detail managers
            // start with no current row.
            if (row != null)
            {
                _facade.Load((int)row[EducationAccountancyEntity.EducationAccountancyKey]);
            }

			const string tableName = EducationAccountancyEntity._TableName;

            // Both managers are registered with the base lists, which the base uses for its edit
            // and navigation handling.
            _bindingManager = (CurrencyManager)this.BindingContext[_facade, tableName];
            _listBindingManager = (CurrencyManager)this.BindingContext[ListFacade.Instance, tableName];

            this.ListBindingManagers.Add(_listBindingManager);
            this.DataBindingManagers.Add(_bindingManager);

			const string prefix = tableName + ".";

            // The "table.column" path binds the editor to the facade's current head row.
            _descriptionUltraTextEditor.DataBindings.Add("Text", _facade, prefix + EducationAccountancyEntity.Description);


			// This combo links the two managers by key. Its items come from the facade's manager,
			// and its SelectedValue is bound to the key of the list's current row. It is disabled
			// and moved off-screen, so the user never works with it directly.
			this._keyComboBox.DisplayMember = EducationAccountancyEntity.EducationAccountancyKey;
			this._keyComboBox.ValueMember = EducationAccountancyEntity.EducationAccountancyKey;
			this._keyComboBox.DataSource = new CurrencyManagerListSource(_bindingManager);
            this._keyComboBox.DataBindings.Add(new Binding("SelectedValue", ListFacade.Instance, StringFormatter.Format("{0}.{1}", tableName, EducationAccountancyEntity.EducationAccountancyKey)));

            _listUltraGrid.DataMember = tableName;
            _listUltraGrid.DataSource = ListFacade.Instance;

			// Handlers are attached only after all bindings exist, and the summaries are then
			// built once for the first record. Dispose removes the PositionChanged handler.
			_facade.IsDirtyChanged += this._facade_IsDirtyChanged;

            _listBindingManager.PositionChanged += this._listBindingManager_PositionChanged;

            this.RefreshListValues(); 
		}

		#endregion

		#region UI Events
		protected override string OnGetDeletePrompt()
		{
			return SetupStrings.EducationAccountancySetupControl_DeletePrompt;
		}
		protected override string OnGetSavePrompt()
		{
			return SetupStrings.EducationAccountancySetupControl_SavePrompt;
		}
		/// <summary>
		/// A row error takes priority. A column error is looked up only when there is no row error,
		/// the error provider shows nothing, and neither child table has errors; the base prompt is
		/// used last. For example, an empty row error together with errors in the category table
		/// returns an empty string.
		/// </summary>
		protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			string errorMessage = _facade.GetRowError();

            // The child tables are named here by literal strings. A literal that is not in
            // _facade.Tables is treated as having no errors.
            if (errorMessage.Length == 0 && !_errorProvider.HasErrors && !CheckForListErrors("Education_Accountancy_Category") 
                && !CheckForListErrors("Education_Accountancy_Type"))
			{				
				errorMessage = _facade.GetColumnError();

				if(errorMessage.Length == 0)
					errorMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
			}

			return errorMessage; 
		}
		/// <summary>
		/// Returns the first non-empty row error from the head table, and otherwise the fixed
		/// delete failure prompt.
		/// </summary>
		protected override string OnGetDeleteFailurePrompt()
		{
            DataTable table = _facade.Tables[EducationAccountancyEntity._TableName];
            if (table.HasErrors)
            {
                foreach (DataRow row in table.GetErrors())
                {
                    if (row.RowError.Length > 0)
                    {
                        return row.RowError;
                    }
                }
            }
			return SetupStrings.EducationAccountancySetupControl_DeleteFailurePrompt;
		}
		/// <summary>
		/// Requires an active grid row and a current facade row. The row to show after the delete
		/// is chosen before deleting: the next row, or the previous one if the deleted row is last.
		/// For example, with three rows, index 2 picks 1 and index 0 picks 1; a single row picks
		/// none.
		/// </summary>
		protected override bool OnDelete()
		{
			DataRowView view = (DataRowView)_bindingManager.Current;
			int primaryKey = (int)view[EducationAccountancyEntity.EducationAccountancyKey];

			UltraGridRow newActiveRow = null;
            if (_listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1)
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    newActiveRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                newActiveRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }
			
			bool result = false;

			// On success the neighbouring record is loaded into the facade first. The deleted
			// key's row is then removed from the list table, and the neighbour is activated in the
			// grid.
			if (_facade.Delete(primaryKey))
			{
                if (newActiveRow != null)
                {
                    _facade.Load((int)newActiveRow.Cells[EducationAccountancyEntity.EducationAccountancyKey].Value);
                }

                // very odd, but for some reason the list does not update properly if we dont remove the row
                DataRow[] rows = ListFacade.Instance.Tables[EducationAccountancyEntity._TableName].Select(String.Format(new DataSetExpressionFormatter(),
                                                            "{0:@} = {1}", EducationAccountancyEntity.EducationAccountancyKey, primaryKey));
                foreach (DataRow row in rows)
                {
                    ListFacade.Instance.Tables[EducationAccountancyEntity._TableName].Rows.Remove(row);
                }
                if (newActiveRow != null)
                {
                    newActiveRow.Activate();
                }
				result = true;
			}
			
			// On failure the facade's changes are rolled back and the hidden combo is pointed back
			// at the deleted key, so the record stays selected.
			if (!result)
			{
				_facade.RejectChanges();
				_keyComboBox.SelectedValue = primaryKey;
			}

            // The list is reloaded and the summaries rebuilt whether or not the delete succeeded.
            ListFacade.Instance.LoadList(EducationAccountancyEntity._TableName, true);
            RefreshListValues();
			
			return result;
		}
		
		/// <summary>
		/// The description editor is read-only whenever editing is disabled. On enabling, focus
		/// moves to the first tab stop in the detail panel when adding, or when focus is not
		/// already inside that panel.
		/// </summary>
		protected override void OnEditStateChanged(bool enabled)
		{
			bool toggled = !enabled;
			_descriptionUltraTextEditor.ReadOnly = toggled;

			if (enabled)
			{
				bool setFocus = true;

				if(AddingItem == false)
					setFocus = !IsDescendent(_detailCenterPanel, this.ActiveControl);

				if (setFocus)
					FindNextTabStop(this, _detailCenterPanel).Focus();
			}

			base.OnEditStateChanged(enabled);
		}

		/// <summary>
		/// The key combo is moved off-screen in every case. Data loading is skipped in the
		/// designer, and it runs in this order: table name, list, facade, bindings.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this._keyComboBox.Left = -100;

			if (!this.DesignMode)
			{
                this.SetItemTableName(EducationAccountancyEntity._TableName);

                // Load Category and Type lists
                ListFacade.Instance.LoadList(EducationAccountancyEntity._TableName, true);

                // Initialize facade with new table
                _facade.Initialize();

				this.BindControls();
			}
		}

		/// <summary>
		/// The facade is loaded before the base runs, so the base works against the newly loaded
		/// record.
		/// </summary>
		protected override bool OnLoadItem(int primaryKey, bool showMessage)
		{
			_facade.Load(primaryKey);
			
			return base.OnLoadItem(primaryKey, showMessage);
		}

		/// <summary>
		/// The list's current row is captured before saving, because the reload that follows can
		/// replace it. Even if saving fails, the summaries are still rebuilt.
		/// </summary>
		protected override bool OnSave()
		{
			bool success = false;

            DataRowView listView = (DataRowView)_listBindingManager.Current;

			if (_facade.Save())
			{
				_bindingManager.EndCurrentEdit();

				((DataRowView)_bindingManager.Current).Row.AcceptChanges();

                // The saved description is copied into the list row that has the same key, and the
                // grid shows the new text once the edit ends.
                var listKeyObject = listView[EducationAccountancyEntity.EducationAccountancyKey];

                //Update values in the Grid
                foreach (DataRow dr in _facade.Tables[EducationAccountancyEntity._TableName].Rows)
                {
                    if (dr[EducationAccountancyEntity.EducationAccountancyKey].Equals(listKeyObject))
                    {
                        listView[EducationAccountancyEntity.Description] = dr[EducationAccountancyEntity.Description];
                        _listBindingManager.EndCurrentEdit();
                        break;
                    }
                }
				
                ListFacade.Instance.LoadList(EducationAccountancyEntity._TableName, true);
				// After the reload, an active grid row whose underlying row is detached is deleted
				// without a confirmation prompt.
				if (_listUltraGrid.Rows.Count > 0 && _bindingManager.Position >= 0 && _listUltraGrid.ActiveRow != null 
					&& ((DataRowView)(_listUltraGrid.ActiveRow.ListObject)).Row.RowState == DataRowState.Detached)
				{
					_listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index].Delete(false);
				}

				((DataRowView)_listBindingManager.Current).Row.AcceptChanges();

				success = true;
			}
            RefreshListValues();
			return success;
		}

		protected override bool OnUndo()
		{
			_facade.Undo();

            RefreshListValues();

			return base.OnUndo();
		}

		/// <summary>
		/// The list and the facade must both have a current row with the same key. Otherwise the
		/// user is told the item is not available, RefreshData reloads it, and validation fails.
		/// </summary>
		protected override bool OnValidateCurrentRow()
		{
			DataRowView listView = null;

			if (_listBindingManager.Position >= 0)
				listView = _listBindingManager.Current as DataRowView;

			DataRowView view = null;
			if (_bindingManager.Position >= 0)
			{
				view = _bindingManager.Current as DataRowView; 
			}

            string key = EducationAccountancyEntity.EducationAccountancyKey; 

			if(listView == null || view == null || !listView[key].Equals(view[key]))
			{
				MessageBox.Show(this.FindForm(), SetupStrings.EducationAccountancySetupControl_ItemNotAvailable, BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK);

				RefreshData();

				return false;
			}
			
			return true;
		}

		/// <summary>
		/// After the base adds a row, the summaries are cleared and one newly allocated key is
		/// written into both the facade row and the list row. Only the facade row's edit is ended
		/// here.
		/// </summary>
		protected override bool OnAdd()
		{
			if(base.OnAdd())
			{
				_categoryListSearchTextEditor.Text = string.Empty;
				_typeListSearchTextEditor.Text = string.Empty;

                var key = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(EducationAccountancyEntity.Instance);

				DataRowView view = (DataRowView)_bindingManager.Current;
                view[EducationAccountancyEntity.EducationAccountancyKey] = key;
				view.EndEdit();

				view = (DataRowView)_listBindingManager.Current;
                view[EducationAccountancyEntity.EducationAccountancyKey] = key;

                return true;
			}
			return false;
		}

		#endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private CaptionHeaderLabel _identificationHeaderLabel;
        private CaptionLabel _descriptionLabel;
        private UltraTextEditor _descriptionUltraTextEditor;
        private Button _categoryListButton;
        private UltraTextEditor _categoryListSearchTextEditor;
        private CaptionLabel _categoryLabel;
        private CaptionLabel _typeLabel;
        private UltraTextEditor _typeListSearchTextEditor;
        private Button _typeListButton;
        private Panel _mainPanel;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
        private ComboBox _keyComboBox;

        /// <summary>
        /// Both managers are assigned together in BindControls, so a null _bindingManager means the
        /// handler was never attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_bindingManager != null)
                {
                    _listBindingManager.PositionChanged -= this._listBindingManager_PositionChanged;
                }

                _facade.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a six-column table: labels in column 1, editors from column 2 spanning two or
        /// three columns, and ellipsis buttons in column 4. The summary boxes are read-only and
        /// skipped by tab navigation.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
            this._mainPanel = new Panel();
            this._tableLayoutPanel = new TableLayoutPanel();
            this._identificationHeaderLabel = new CaptionHeaderLabel();
            this._descriptionLabel = new CaptionLabel();
            this._descriptionUltraTextEditor = new UltraTextEditor();
            this._categoryListButton = new Button();
            this._categoryListSearchTextEditor = new UltraTextEditor();
            this._categoryLabel = new CaptionLabel();
            this._typeLabel = new CaptionLabel();
            this._typeListSearchTextEditor = new UltraTextEditor();
            this._typeListButton = new Button();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._keyComboBox = new ComboBox();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listTopPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._listBottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._categoryListSearchTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeListSearchTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
            this._detailPanel.Size = new System.Drawing.Size(556, 454);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._mainPanel);
            this._detailCenterPanel.Size = new System.Drawing.Size(550, 389);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(550, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 449);
            this._detailBottomPanel.Size = new System.Drawing.Size(548, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
            this._detailBorderPanel.Size = new System.Drawing.Size(548, 449);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
            this._listPanel.Size = new System.Drawing.Size(212, 454);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(210, 362);
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.Cursor = Cursors.Default;
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            rowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
            rowAppearance.BackColor = System.Drawing.SystemColors.Window;
            rowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(210, 362);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
            this._listBorderPanel.Size = new System.Drawing.Size(212, 448);
            // 
            // _mainPanel
            // 
            this._mainPanel.Controls.Add(this._tableLayoutPanel);
            this._mainPanel.Dock = DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(5, 5);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Size = new System.Drawing.Size(536, 405);
            this._mainPanel.TabIndex = 0;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoScroll = true;
            this._tableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(410, 179);
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 6;
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 14F));
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._categoryListButton, 4, 2);
            this._tableLayoutPanel.Controls.Add(this._categoryListSearchTextEditor, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._categoryLabel, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._typeLabel, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._typeListSearchTextEditor, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._typeListButton, 4, 3);
            this._tableLayoutPanel.Dock = DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new Padding(8, 8, 0, 0);
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(536, 405);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _identificationHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 6);
            this._identificationHeaderLabel.Dock = DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(522, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(19, 36);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(63, 28);
            this._descriptionLabel.TabIndex = 1;
            this._descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _descriptionUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 3);
            this._descriptionUltraTextEditor.Dock = DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(88, 39);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(431, 21);
            this._descriptionUltraTextEditor.TabIndex = 2;
            // 
            // _categoryListButton
            // 
            this._categoryListButton.FlatStyle = FlatStyle.System;
            this._categoryListButton.Location = new System.Drawing.Point(497, 67);
            this._categoryListButton.Margin = new Padding(0, 3, 0, 0);
            this._categoryListButton.Name = "_categoryListButton";
            this._categoryListButton.Size = new System.Drawing.Size(22, 22);
            this._categoryListButton.TabIndex = 12;
            this._categoryListButton.Click += new EventHandler(this._categoryListButton_Click);
            // 
            // _categoryListSearchTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._categoryListSearchTextEditor, 2);
            this._categoryListSearchTextEditor.Dock = DockStyle.Fill;
            this._categoryListSearchTextEditor.Location = new System.Drawing.Point(88, 67);
            this._categoryListSearchTextEditor.Name = "_categoryListSearchTextEditor";
            this._categoryListSearchTextEditor.ReadOnly = true;
            this._categoryListSearchTextEditor.Size = new System.Drawing.Size(406, 21);
            this._categoryListSearchTextEditor.TabIndex = 11;
            this._categoryListSearchTextEditor.TabStop = false;
            // 
            // _categoryLabel
            // 
            this._categoryLabel.AutoSize = true;
            this._categoryLabel.Dock = DockStyle.Fill;
            this._categoryLabel.Location = new System.Drawing.Point(19, 64);
            this._categoryLabel.Name = "_categoryLabel";
            this._categoryLabel.Size = new System.Drawing.Size(63, 28);
            this._categoryLabel.TabIndex = 10;
            this._categoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _typeLabel
            // 
            this._typeLabel.AutoSize = true;
            this._typeLabel.Dock = DockStyle.Fill;
            this._typeLabel.Location = new System.Drawing.Point(19, 92);
            this._typeLabel.Name = "_typeLabel";
            this._typeLabel.Size = new System.Drawing.Size(63, 28);
            this._typeLabel.TabIndex = 13;
            this._typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _typeListSearchTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._typeListSearchTextEditor, 2);
            this._typeListSearchTextEditor.Dock = DockStyle.Fill;
            this._typeListSearchTextEditor.Location = new System.Drawing.Point(88, 95);
            this._typeListSearchTextEditor.Name = "_typeListSearchTextEditor";
            this._typeListSearchTextEditor.ReadOnly = true;
            this._typeListSearchTextEditor.Size = new System.Drawing.Size(406, 21);
            this._typeListSearchTextEditor.TabIndex = 14;
            this._typeListSearchTextEditor.TabStop = false;
            // 
            // _typeListButton
            // 
            this._typeListButton.FlatStyle = FlatStyle.System;
            this._typeListButton.Location = new System.Drawing.Point(497, 95);
            this._typeListButton.Margin = new Padding(0, 3, 0, 0);
            this._typeListButton.Name = "_typeListButton";
            this._typeListButton.Size = new System.Drawing.Size(22, 22);
            this._typeListButton.TabIndex = 15;
            this._typeListButton.Click += new EventHandler(this._typeListButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Enabled = false;
            this._keyComboBox.Location = new System.Drawing.Point(8, 8);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(64, 21);
            this._keyComboBox.TabIndex = 74;
            this._keyComboBox.TabStop = false;
            // 
            // EducationAccountancySetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "EducationAccountancySetupControl";
            this.Size = new System.Drawing.Size(768, 480);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listTopPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._listBottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this._mainPanel.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._categoryListSearchTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeListSearchTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
	}
}

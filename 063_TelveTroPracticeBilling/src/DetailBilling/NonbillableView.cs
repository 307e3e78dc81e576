/*
 * Shows the current invoice's non-billable sheet entries in a two-band grid with a summary band
 * and a detail band. The summarize-by checkboxes are bound to the model's SummarizingBy flags
 * through _modelBindingSource, and the grid reads the model's SummarizedSheets through
 * _gridBindingSource. The constructor wires the model, and OnLoad attaches the grid, which
 * triggers column setup. ReloadData runs a one-time postponed initialization that adds data
 * bindings and creates the settings store, queues the splitter restore and loads sheet entries.
 * When the model reports a change whose property name begins with "SummarizedSheets",
 * UpdateSummarizeBy re-evaluates band and column visibility. Row activation refreshes the comment,
 * biller note and bottom info tabs, and cell buttons open the links or custom fields dialogs for
 * the row's sheet entry key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.Properties;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.Common.DataService;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace TelveTro.Practice.Billing.DetailBilling
{
    using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

    /// <summary>
    /// This represents the control for the Detail View of Non-Billable Sheets.
    /// </summary>
    public class NonbillableView : DetailBillingViewBase, ITranslator
    {
        #region Private Variables

        /// <summary>
        /// The name of the settings key for the bottom panel size.
        /// </summary>
        private const string BottomPanelSizeSettingsKey = "BottomPanelSplitter";

        /// <summary>
        /// Drawn as the background image of HasNotes cells whose value is true; stays null when the
        /// constructor skips runtime setup inside Visual Studio.
        /// </summary>
        private readonly Image _noteImage;
        /// <summary>
        /// Used both as the HasCustomValues header image and as that column's button image in every
        /// row.
        /// </summary>
        private readonly Image _customFieldsImage;
        /// <summary>
        /// Used both as the HasLinks header image and as that column's button image in every row.
        /// </summary>
        private readonly Image _linksImage;
        /// <summary>
        /// Set in ReloadData's finally block, so DoPostponedInitialization runs at most once even
        /// if it throws, and the data bindings are never added a second time.
        /// </summary>
        private bool _postponedIntitializationComplete;
        /// <summary>
        /// Created in DoPostponedInitialization from Model.ScreenSettingsKey and null until then.
        /// RestoreSplitter and SplitContainer_SplitterMoved both read it, so they depend on
        /// ReloadData having run first.
        /// </summary>
        private CommonStringKeyValueSettings _stringSettings;

        /// <summary>
        /// The view owns this model for its whole life. The Model property returns it, both binding
        /// sources point into it, and the constructor subscribes to its PropertyChanged event.
        /// </summary>
        private readonly InvoiceModelForTETab _model = new InvoiceModelForTETab();

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public NonbillableView()
        {
            // Runs first because the lines after it use controls the designer method creates, such
            // as _gridBindingSource and _totalHours.
            InitializeComponent();

            // Skips all runtime wiring when hosted in Visual Studio. In that case the images stay
            // null and the model is never attached to the binding sources.
            if (ZenlelixEnvironment.InVisualStudio == false)
            {
                _noteImage = Properties.Resources.NoteIcon.ToBitmap();
                _customFieldsImage = Loader.LoadImage("SetupTimeExpenseCustomFields");
                _linksImage = Loader.LoadImage("SetupLinks");

                // ActivityClass2 is set before the invoice so the model knows its activity class
                // when the invoice arrives.
                _model.ActivityClass = ActivityClass.ActivityClass2;
                // Takes the invoice available at construction; InvoiceModelChanged pushes any
                // later invoice into the model.
                _model.Invoice = Invoice;
                // The handler only reacts to property names starting with "SummarizedSheets" and
                // reruns UpdateSummarizeBy.
                _model.PropertyChanged += Model_PropertyChanged;

                // Replaces the designer's type-only data source with the model's live
                // SummarizedSheets collection. The grid itself is not attached until OnLoad.
                _gridBindingSource.DataSource = _model.SummarizedSheets;
                // Model returns _model, so the checkbox and total bindings added later read and
                // write the same object the grid is fed from.
                _modelBindingSource.DataSource = Model;

                // Uses the units column scale for decimal digits, so the hours total shows the
                // same precision as stored units.
                _totalHours.DecimalDigits = SheetEntryEntity.UnitsColumnDescriptor.Scale;
                _totalHours.ImpliedDecimal = ImpliedDecimalType.Hours;

                // The units total uses the same scale and hours-style implied decimal as the hours
                // total.
                _totalUnits.DecimalDigits = SheetEntryEntity.UnitsColumnDescriptor.Scale;
                _totalUnits.ImpliedDecimal = ImpliedDecimalType.Hours;
            }
		}

        /// <summary>
        /// Set the data bindings and bind the grid.
        /// </summary>
        /// <param name="e">Standard Event Argument.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Checks every parent for design mode, not only this control. Assigning the grid's
            // data source here raises InitializeLayout, so column configuration first happens at
            // load time.
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) == false)
            {
                // This is the only place the grid receives its data source; Grid_InitializeLayout
                // then applies column setup and grid settings.
                _grid.DataSource = _gridBindingSource;

                // Runs after the data source is set so the grid bands exist and their column
                // captions can be translated too.
                PerformTranslation();
            }

            // The base load runs after this view's own setup.
            base.OnLoad(e);
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true to release managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the container that owns the binding sources and the context menu created by
			// the designer method.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	    /// <summary>
	    /// Called when the invoice changes.
	    /// </summary>
	    protected override void InvoiceModelChanged()
	    {
	        // Keeps the model's invoice in step with the base class's invoice whenever it changes.
	        Model.Invoice = Invoice;
	    }

	    #endregion

        #region Private Methods

        /// <summary>
        /// Sets the data in the Bottom Info Tab
        /// </summary>
        private void RefreshBottomInfoTab()
        {
            // Replaces the bottom tabs' dataset before the new key is assigned, so data loaded for
            // the previous row is not reused.
            InitializeBottomInfoTabDataSet();

            // Stays null when no row is active, or when the active row's list object is neither a
            // summary nor a detail entry.
            int? sheetEntryKey = null;
            if (_grid.ActiveRow != null)
            {
                sheetEntryKey = GetSheetEntryKey(_grid.ActiveRow.ListObject);
            }
            // Assigning the key passes the active row's sheet entry, or null, to the bottom info
            // tabs.
            _bottomInfoTabs.SheetEntryKey = sheetEntryKey;
        }

        /// <summary>
        /// Loads the links for one sheet entry into a fresh dataset and shows them in a read-only
        /// modal dialog. The lambda turns a linked item key into a query on SheetEntry that keeps
        /// only Description.
        /// </summary>
        private void ShowLinks(int sheetEntryKey)
        {
            // Invariant culture keeps any culture-sensitive dataset operations independent of the
            // user's locale.
            DataSet linksDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            // The schema for the required entities must exist before LinksControlData.Get fills
            // the tables.
            EntityBase.BuildSchema(linksDataSet, LinksControlData.RequiredEntities);
            LinksControlData.Get(ServiceManager.CurrentDataService, linksDataSet, "Sheet_Entry", sheetEntryKey);
            
            // The using block disposes the dialog once ShowDialog returns.
            using (LinksSetupForm form = new LinksSetupForm(linksDataSet, "Sheet_Entry", sheetEntryKey,
                linkedItemKey => Entities.SheetEntry.Restrict( Fields.SheetEntryKey == linkedItemKey ).DropAllBut( Fields.Description )))
            {
                // Read-only because this view only displays links for the entry.
                form.ReadOnly = true;
                // Modal with this control as owner, so the billing view is blocked until the
                // dialog closes.
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Queries the custom field definitions for the SheetEntry table and the values stored for
        /// this one row in a single QueryTables call. It then adds schema and shows
        /// CustomFieldsForm. Grid_ClickCellButton reaches it through BeginInvoke.
        /// </summary>
        private void ShowCustomFields(int sheetEntryKey)
        {
            // Restricts definitions to those attached to the sheet entry table, matched by
            // TableInformationKey.
            Expression customFieldRestriction = Entities.CustomField.Restrict(
                Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey );

            // Restricts values to the same table and to the one row identified by sheetEntryKey.
            Expression customValueRestriction = Entities.CustomValue.Restrict(
                Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey &
                Fields.RowKey == sheetEntryKey );
            
            // Both queries go in one call and come back as two tables of the same dataset, named
            // "Custom_Field" and "Custom_Value".
            DataSet customFieldData = ServiceManager.CurrentDataService.QueryTables( new[]
            {
                new TableQuery( "Custom_Field", customFieldRestriction ),
                new TableQuery( "Custom_Value", customValueRestriction )
            } );

            // Get the schema information for the tables.
            CustomFieldEntity.Instance.FillSchema( customFieldData, false );
            // Both tables get their schema before the form reads them.
            CustomValueEntity.Instance.FillSchema( customFieldData, false );

            // The form is owned by the containing form, not this control.
            CustomFieldsForm.Show(
                FindForm(),
                customFieldData,
                "Sheet_Entry",
                string.Empty,
                sheetEntryKey,
                true, true, false );
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Sets the data source of the invoice binding source.
        /// </summary>
        [State]
        public BindingSource TabBindingSource
        {
            // Write-only: the supplied binding source becomes the data source of
            // _invoiceBindingSource.
            set
            {
                _invoiceBindingSource.DataSource = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reloads the data.
        /// </summary>
        internal virtual void ReloadData()
        {
            // The previous cursor is saved and always restored in the outer finally, even if
            // loading throws.
            Cursor previousCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			try
			{
				//Do Postponed Initialization will be called when the time expense forms the tabbar and retrieves the bindingsource.
	            if (!_postponedIntitializationComplete)
	            {
	                // The inner finally marks initialization complete even when
	                // DoPostponedInitialization throws, so it is never retried.
	                try
	                {
	                    DoPostponedInitialization();
	                }
	                finally
	                {
	                    _postponedIntitializationComplete = true;
	                }
	            }

	            // The designer method creates smartPanelControl hidden. The first reload shows it,
	            // and Refresh paints it immediately so the splitter can be positioned against its
	            // real size.
	            if (!smartPanelControl.Visible)
				{
					//Force the Panel Control to show.
					smartPanelControl.Show();
					// Forces an immediate repaint of the panel.
					smartPanelControl.Refresh();
				}

	            //Wait for smart panel control to show before restoring the splitter position.
	            BeginInvoke(new MethodInvoker(RestoreSplitter));

	            // Loads only when the invoice's data row belongs to a table inside a DataSet.
	            // Otherwise the grid keeps whatever the model already holds.
	            if ( !DesignMode && ( Invoice.DataSourceRow != null 
                    && Invoice.DataSourceRow.Table != null
                    && Invoice.DataSourceRow.Table.DataSet != null ) )
				{
					// Repopulates SummarizedSheets, which the grid is bound to.
					Model.LoadSheetEntries();

				    // Clears the bottom tabs' data so they do not show entries from before the
				    // reload.
				    InitializeBottomInfoTabDataSet();
				}
			}
			finally
			{
				// Restored regardless of whether loading succeeded.
				Cursor = previousCursor;
			}
        }

        /// <summary>
        /// Clears the grid.
        /// </summary>
        internal virtual void ClearData()
        {
			// Clearing the model empties SummarizedSheets, which empties the grid through its
			// binding source.
			Model.ClearData();
        }

        /// <summary>
        /// Occures when there is a navigation event.
        /// </summary>
        internal virtual void HandleNavigateEvent()
		{
			//Refresh the data for this tab.
			ReloadData();
		}

        /// <summary>
        /// Show / hide the project, project description, and project template id columns.
        /// </summary>
        internal void ShowHideProjectColumns()
        {
            // Returns early because there are no bands to change yet.
            if ( _grid.DisplayLayout == null )
            {
                return;
            }

            // A project column in the summary band shows only when the invoice allows project
            // columns and either rows are single entries or the summary includes project. Example:
            // HideProjectColumns false, GroupBySheetEntry false, SummarizingByProject false gives
            // hidden; switching SummarizingByProject to true makes them visible.
            bool hideProjectColumns = InvoiceModel.HideProjectColumns || ( !Model.GroupBySheetEntry && !Model.SummarizingByProject );
            UltraGridBand band0 = _grid.DisplayLayout.Bands[0];
            band0.Columns[ "ProjectTemplateId" ].Hidden = hideProjectColumns;
            band0.Columns[ "ProjectDescription" ].Hidden = hideProjectColumns;
            band0.Columns[ "CurrentDueDate" ].Hidden = hideProjectColumns;

            // The detail band always lists individual entries, so only the invoice-level setting
            // hides its project columns.
            bool splitHideProjectColumns = InvoiceModel.HideProjectColumns;
            UltraGridBand band1 = _grid.DisplayLayout.Bands[1];
            band1.Columns[ "ProjectTemplateId" ].Hidden = splitHideProjectColumns;
            band1.Columns[ "ProjectDescription" ].Hidden = splitHideProjectColumns;
            band1.Columns[ "CurrentDueDate" ].Hidden = splitHideProjectColumns;

            // The project summarize checkbox is hidden whenever the invoice hides project columns,
            // so that dimension cannot be chosen.
            _projectCbx.Visible = !InvoiceModel.HideProjectColumns;

            // Runs last, so user preferences can hide ProjectDescription again after the lines
            // above have shown it.
            ShowHideUserPreferenceColumns();
        }

        /// <summary>
        /// For each description, comment and note column, the summary band hides it when the
        /// summary does not include that dimension or when the user preference hides it. The detail
        /// band applies only the preference. It assumes the layout has at least two bands.
        /// </summary>
        private void ShowHideUserPreferenceColumns()
        {
            // When true, band 0 rows are individual entries, so every dimension column is
            // meaningful there.
            bool groupBySheetEntry = Model.GroupBySheetEntry;

            UltraGridBand band0 = _grid.DisplayLayout.Bands[0];
            UltraGridBand band1 = _grid.DisplayLayout.Bands[1];

            var userPreferences = UserPreferences.Instance;
            // Example: GroupBySheetEntry false and SummarizingByClient true with the preference
            // off leaves GalsaVelscription visible in both bands; turning the preference on hides
            // it in both.
            band0.Columns["GalsaVelscription"].Hidden =( !groupBySheetEntry && !Model.SummarizingByClient ) || userPreferences.BillingGalsaVelscriptionHide; band1.Columns["GalsaVelscription"].Hidden = userPreferences.BillingGalsaVelscriptionHide;
            band0.Columns["EngagementDescription"].Hidden = ( !groupBySheetEntry && !Model.SummarizingByEngagement ) || userPreferences.BillingEngagementDescriptionHide; band1.Columns["EngagementDescription"].Hidden = userPreferences.BillingEngagementDescriptionHide;
            // ProjectDescription also honours the invoice-level HideProjectColumns in both bands,
            // matching ShowHideProjectColumns.
            band0.Columns["ProjectDescription"].Hidden = (InvoiceModel.HideProjectColumns || (!groupBySheetEntry && !Model.SummarizingByProject)) || userPreferences.BillingProjectDescriptionHide; band1.Columns["ProjectDescription"].Hidden = InvoiceModel.HideProjectColumns || userPreferences.BillingProjectDescriptionHide;
            band0.Columns["StaffDescription"].Hidden = ( !groupBySheetEntry && !Model.SummarizingByStaff ) || userPreferences.BillingStaffDescriptionHide; band1.Columns["StaffDescription"].Hidden = userPreferences.BillingStaffDescriptionHide;
            band0.Columns["ActivityDescription"].Hidden = ( !groupBySheetEntry && !Model.SummarizingByActivity ) || userPreferences.BillingActivityDescriptionHide; band1.Columns["ActivityDescription"].Hidden = userPreferences.BillingActivityDescriptionHide;
            // Comment and BillerNote have no summarize dimension, so band 0 shows them only when
            // rows are single entries.
            band0.Columns["Comment"].Hidden = (!groupBySheetEntry) || userPreferences.BillingCommentHide;; band1.Columns["Comment"].Hidden = userPreferences.BillingCommentHide;
            band0.Columns["BillerNote"].Hidden = (!groupBySheetEntry) || userPreferences.BillingBillerNoteHide;; band1.Columns["BillerNote"].Hidden = userPreferences.BillingBillerNoteHide;
        }

        /// <summary>
        /// Move focus to a default position in the grid.
        /// </summary>
        internal virtual void MoveToDefaultPosition()
        {
            // An empty collection triggers a reload first, so the view tries to have rows before
            // choosing a focus target.
            if (Model.SummarizedSheets.Count == 0)
            {
                ReloadData();
            }

            Focus();
	
            // With no rows there is no cell to enter, so focus goes to the first summarize
            // checkbox instead.
            if ( _grid.Rows.Count == 0 )
            {
                _clientCbx.Focus();
                return;
            }

            // Activating the row raises AfterRowActivate, which refreshes the comment, biller note
            // and bottom tabs for it.
            _grid.Rows[0].Activate();
            _grid.Rows[0].Cells["Selected"].Activate();
            // Enters edit mode on the Selected cell so the checkbox can be toggled from the
            // keyboard at once.
            _grid.PerformAction(UltraGridAction.EnterEditMode);
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the invoice model
        /// </summary>
        protected InvoiceModelForTETab Model
        {
            // Always returns the single model created with this view.
            get
            {
                return _model;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// A fresh dataset with invariant culture is assigned each time; the previous one is simply
        /// replaced.
        /// </summary>
        private void InitializeBottomInfoTabDataSet()
        {
            _bottomInfoTabs.DataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
        }

        /// <summary>
        /// Sets the same check state on every summarized sheet, then syncs the active checkbox
        /// editor. Invoice notifications are held for the loop, so one resumed notification stands
        /// for every row changed.
        /// </summary>
        private void SetAllSelected(CheckState selected)
        {
            //Dont fire notifications when each row is modifed, instead fire only once.
            Invoice.SuspendNotfication();

            try
            {
                // Walks the model's collection rather than grid rows, so rows inside collapsed or
                // hidden parts of the grid are included.
                foreach (DetailBillingSheetEntrySummary sheet in Model.SummarizedSheets)
                {
                    sheet.Selected = selected;
                }
                
                // Without this, the active cell's editor could keep showing its old state after
                // the bulk change.
                UpdateGridsActiveCheckboxCellIfPossible();
            }
            finally
            {
                // Resumed in finally so an exception in the loop cannot leave invoice
                // notifications suspended.
                Invoice.ResumeNotfication();
            }
        }

        /// <summary>
        /// The editor of an active checkbox cell keeps its own CheckState. This copies the cell's
        /// value into it, treating a null value as Unchecked. It does nothing unless the active
        /// cell is a two-state or three-state checkbox with a resolved CheckEditor.
        /// </summary>
        private void UpdateGridsActiveCheckboxCellIfPossible()
        {
            // Makes sure the value gets saved if the current grid cell is being edited.
            if (_grid.ActiveCell != null)
            {
                if (_grid.ActiveCell.Column.Style == ColumnStyle.CheckBox ||
                    _grid.ActiveCell.Column.Style == ColumnStyle.TriStateCheckBox)
                {
                    if (_grid.ActiveCell.EditorResolved != null)
                    {
                        CheckEditor editor = _grid.ActiveCell.EditorResolved as CheckEditor;
                        if (editor != null)
                        {
                            // The cast assumes a non-null value is a CheckState, as the Selected
                            // column holds.
                            editor.CheckState = _grid.ActiveCell.Value == null
                                                    ? CheckState.Unchecked
                                                    : (CheckState)_grid.ActiveCell.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any initialization that needs to be done after the bindingsource for the tab has been set so the grid displays correctly.
        /// </summary>
        protected virtual void DoPostponedInitialization()
        {
            // Both binding sources are suspended while bindings and keys are set, then resumed in
            // finally.
            _modelBindingSource.SuspendBinding();
            _gridBindingSource.SuspendBinding();

            try
            {
                // Bindings can be added only once: ReloadData's flag keeps this method from
                // running again.
                AddDataBindings();

                // Depends on _grid.GridSettings, which Grid_InitializeLayout assigns when OnLoad
                // attaches the data source.
                Model.ScreenSettingsKey = "Detail" + _grid.GridSettings.Key;
                // The bottom tabs share the same screen key as the view's own settings.
                _bottomInfoTabs.ParentKey = Model.ScreenSettingsKey;

                // Splitter size is stored under this screen key, so each key keeps its own saved
                // height.
                _stringSettings = new CommonStringKeyValueSettings(Model.ScreenSettingsKey);
            }
            finally
            {
                // Resuming lets the new bindings pull their current values from the model.
                _modelBindingSource.ResumeBinding();
                _gridBindingSource.ResumeBinding();
            }
        }

        /// <summary>
        /// Binding for the summary checkboxes
        /// </summary>
        private void AddDataBindings()
        {
            // OnPropertyChanged writes to the model as soon as the checkbox value changes, not
            // when it loses focus.
            _clientCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByClient", true, DataSourceUpdateMode.OnPropertyChanged));
            _engagementCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByEngagement", true, DataSourceUpdateMode.OnPropertyChanged));
            _projectCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _staffCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByStaff", true, DataSourceUpdateMode.OnPropertyChanged));
            _activityCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByActivity", true, DataSourceUpdateMode.OnPropertyChanged));
            _typeCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByType", true, DataSourceUpdateMode.OnPropertyChanged));
            _dateCbx.DataBindings.Add(new Binding("CheckedValue", _modelBindingSource, "SummarizingByDate", true, DataSourceUpdateMode.OnPropertyChanged));
            // Follows the current item of the grid binding source; UpdateCommentsAndBillerNote
            // also writes this text directly on row activation.
            _comments.DataBindings.Add(new Binding("Text", _gridBindingSource, "Comment", true));
            // The totals are read-only and only display model values, so their update mode only
            // matters if the controls' text changes.
            _totalWipAmt.DataBindings.Add(new Binding("Text", _modelBindingSource, "TotalWipAmt", true, DataSourceUpdateMode.OnValidation));
            _totalUnits.DataBindings.Add(new Binding("Text", _modelBindingSource, "TotalUnits", true, DataSourceUpdateMode.OnValidation));
            _totalHours.DataBindings.Add(new Binding("Text", _modelBindingSource, "TotalHours", true, DataSourceUpdateMode.OnValidation));
            _billerNote.DataBindings.Add(new Binding("Text", _gridBindingSource, "BillerNote", true));
        }

        /// <summary>
        /// On the given tab, populate the comments and billerNote controls with the current sheetEntry of the grid selected cell. 
        /// </summary>
        private void UpdateCommentsAndBillerNote()
        {
            // Both boxes are blanked first, so they stay empty when no row is active or the list
            // object is of an unexpected type.
            _comments.Text = _billerNote.Text = string.Empty;
            if (_grid.ActiveRow == null)
            {
                return;
            }

            // Use the summary or the detail row depending on whether the detail band is shown.
            if (_grid.DisplayLayout.Bands[1].Hidden)
            {
                // Band 1 is hidden only when grouping by sheet entry, and then the active row is a
                // summary row.
                DetailBillingSheetEntrySummary summarizedSheetEntry = _grid.ActiveRow.ListObject as DetailBillingSheetEntrySummary;                
                if (summarizedSheetEntry != null)
                {
                    _comments.Text = summarizedSheetEntry.Comment;
                    _billerNote.Text = summarizedSheetEntry.BillerNote;                    
                }
            }
            else
            {
                // With the detail band shown, an active detail row carries a
                // DetailBillingSheetEntry; a summary row fails this cast and leaves the boxes
                // empty.
                DetailBillingSheetEntry detailedSheetEntry = _grid.ActiveRow.ListObject as DetailBillingSheetEntry; 
                if (detailedSheetEntry != null)
                {
                    _comments.Text = detailedSheetEntry.Comment;
                    _billerNote.Text = detailedSheetEntry.BillerNote;
                }
            }
        }

        /// <summary>
        /// Occurs when the layout of the grid changes.  Set the appropriate colmns and formatting.
        /// </summary>
        private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Skipped in design mode, where none of the runtime setup has run.
            if (DesignMode)
            {
                return;
            }

            // Settings are detached while columns are configured, then a CommonGridSettings keyed
            // "Billing.Nonbillable" is attached after.
            _grid.GridSettings = null;
            GridInitializeLayout();
            _grid.GridSettings = new CommonGridSettings("Billing.Nonbillable");
        }

        /// <summary>
        /// Applies settings to columns in the grids.
        /// </summary>
        protected void InitializeGrid()
        {
            // TimeExpenseView is treated as billable, so its BillAmount, Adjustment and Carryover
            // columns stay visible and the captions change.
            bool timeExpenseView = this is TimeExpenseView;

            // The same order is applied to both bands, so summary and detail columns line up.
            string[] visibleColumns = new[]
            {
                "Selected", "ClientId", "GalsaVelscription", "EngagementTemplateId",
                "EngagementDescription", "ProjectTemplateId", "ProjectDescription", 
                "CurrentDueDate", "StaffId", "StaffDescription", 
                "Activity", "ActivityDescription", "Type", "Date", 
                "BillingRateDescription", "LiveOpenUnits", "UnitPrice", "LiveOpenAmount",
                "HasNotes", "Comment", "BillerNote", "HasLinks", "HasCustomValues",
                "BillAmount", "Adjustment", "Carryover"
            };

            // Band 0 holds the summary rows and band 1 the detail rows beneath them.
            UltraGridBand band = _grid.DisplayLayout.Bands[0];
            GridEffects.SetColumnVisibleOrder(band.Columns, visibleColumns);
            InitializeColumns(band.Columns, !timeExpenseView);

            UltraGridBand band1 = _grid.DisplayLayout.Bands[1];
            GridEffects.SetColumnVisibleOrder(band1.Columns, visibleColumns);
            InitializeColumns(band1.Columns, !timeExpenseView);

            // Applies project and user-preference visibility after the base column setup.
            ShowHideProjectColumns();
        }

        /// <summary>
        /// Scales widths by screen DPI over 96. Example at 144 DPI: multiplier 1.5 gives a default
        /// width of 102, Selected 48, and HasNotes 52.5, which Convert.ToInt32 rounds to even as
        /// 52.
        /// </summary>
        private void InitializeColumns(ColumnsCollection columns, bool nonBillable)
        {
            double scaleMultiplier;
            using (Graphics graphics = CreateGraphics())
            {
                scaleMultiplier = graphics.DpiX / 96d;
            }

            // Only these five columns keep their activation and tab stop; every other column is
            // disabled and skipped by Tab.
            HashSet<string> manuallyConfiguredColumns = new HashSet<string> {
                "Selected", "BillAmount", "Adjustment", "HasLinks", "HasCustomValues"
            };

            foreach (UltraGridColumn column in columns)
            {
                if (!manuallyConfiguredColumns.Contains(column.Key))
                {
                    column.TabStop = false;
                    column.CellActivation = Activation.Disabled;
                }

                // Decimal columns, nullable or not, are right-aligned and all others left-aligned;
                // UnitPrice is right-aligned regardless.
                if (column.DataType == typeof(decimal) ||
                    column.DataType == typeof(decimal?))
                {
                    column.CellAppearance.TextHAlign = HAlign.Right;
                }
                else
                {
                    column.CellAppearance.TextHAlign = HAlign.Left;
                }

                // Every column gets the scaled default width first; the switch overrides it for
                // Selected and HasNotes.
                column.Width = Convert.ToInt32(68 * scaleMultiplier, CultureInfo.InvariantCulture);

                switch (column.Key)
                {
                    case "Selected":
                        column.Width = Convert.ToInt32(32 * scaleMultiplier, CultureInfo.InvariantCulture);
                        break;

                    case "LiveOpenUnits":
                        // Gives the units column a calculator editor with hours-style implied
                        // decimals at the units column scale.
                        GridEffects.SetColumnCalculator( column, ImpliedDecimalType.Hours, false, SheetEntryEntity.UnitsColumnDescriptor.Scale );
                        break;

                    case "UnitPrice":
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        break;

                    case "HasNotes":
                        column.Style = ColumnStyle.Image;
                        // Text colour matches the background, so the true/false value is invisible
                        // and only the image from Grid_InitializeRow shows.
                        column.CellAppearance.ForeColor = column.CellAppearance.BackColor;
                        column.Width = Convert.ToInt32(35 * scaleMultiplier, CultureInfo.InvariantCulture);
                        break;

                    case "HasLinks":
                        // Turns the column into a button column carrying the links image; clicks
                        // reach Grid_ClickCellButton.
                        GridEffects.ConfigureButtonColumn( column, _linksImage );
                        break;

                    case "HasCustomValues":
                        GridEffects.ConfigureButtonColumn( column, _customFieldsImage );
                        break;

                    case "BillAmount":
                        // Billing columns are hidden in the non-billable view and shown in
                        // TimeExpenseView.
                        column.Hidden = nonBillable;
                        break;

                    case "Adjustment":
                        column.Hidden = nonBillable;
                        break;

                    case "Carryover":
                        column.Hidden = nonBillable;
                        break;

                    case "ClientId":
                    case "GalsaVelscription":
                    case "EngagementTemplateId":
                    case "EngagementDescription":
                    case "ProjectTemplateId":
                    case "ProjectDescription":
                    case "StaffId":
                    case "StaffDescription":
                    case "Activity":
                    case "ActivityDescription":
                    case "CurrentDueDate":
                    case "Type":
                    case "Date":
                    case "BillingRateDescription":
                    case "LiveOpenAmount":
                    case "Comment":
                    case "BillerNote":
                        // These keys keep their visibility; UpdateSummarizeBy and the preference
                        // methods decide it later.
                        break;

                    default:
                        // Any key not named in this switch is hidden.
                        column.Hidden = true;
                        break;
                }
            }

            // Indexes the column by key, so both bands must contain HasLinks and HasCustomValues.
            UltraGridColumn linksColumn = columns[ "HasLinks" ];
            linksColumn.Header.Appearance.Image = _linksImage;
            linksColumn.Header.Appearance.ImageHAlign = HAlign.Center;

            UltraGridColumn customFieldsColumn = columns[ "HasCustomValues" ];
            customFieldsColumn.Header.Appearance.Image = _customFieldsImage;
            customFieldsColumn.Header.Appearance.ImageHAlign = HAlign.Center;

            // Captions are set last, after visibility and widths.
            TranslateColumns(columns, nonBillable);
        }

        /// <summary>
        /// Sets header captions from string resources and glossary terms, so renamed terms appear
        /// in the headers. Keys it does not recognize keep their caption.
        /// </summary>
        private static void TranslateColumns(ColumnsCollection columns, bool nonBillable)
        {
            GlossaryTerms gt = GlossaryTerms.Instance;
            GlossaryTerm clientTerm = gt.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm engagementTerm = gt.GetGlossaryTerm(CustomTerm.Engagement);
            GlossaryTerm projectTerm = gt.GetGlossaryTerm(CustomTerm.Project);
            GlossaryTerm staffTerm = gt.GetGlossaryTerm(CustomTerm.Staff);
            GlossaryTerm activityTerm = gt.GetGlossaryTerm(CustomTerm.Activity);

            foreach (UltraGridColumn column in columns)
            {
                switch (column.Key)
                {
                    case "Selected":
                        // The Selected caption differs between the non-billable view and the
                        // billable view.
                        column.Header.Caption = nonBillable 
                            ? BillingStrings.DetailBillNonbillable_RelievedColumnCaption 
                            : SetupStrings.ContactExportScreen_Selected;
                        break;
                    case "ClientId":
                        column.Header.Caption = clientTerm.Singular;
                        break;
                    case "GalsaVelscription":
                        // Description captions insert the singular glossary term into a format
                        // string.
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_GalsaVelscriptionColumnHeader, clientTerm.Singular);
                        break;
                    case "EngagementTemplateId":
                        column.Header.Caption = engagementTerm.Singular;
                        break;
                    case "EngagementDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_EngagementDescriptionColumnHeader, engagementTerm.Singular);
                        break;
                    case "ProjectTemplateId":
                        column.Header.Caption = projectTerm.Singular;
                        break;
                    case "ProjectDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ProjectDescriptionColumnHeader, projectTerm.Singular);
                        break;
                    case "StaffId":
                        column.Header.Caption = staffTerm.Singular;
                        break;
                    case "StaffDescription":
                        column.Header.Caption = StringFormatter.Format(BillingStrings.ReviewView_StaffDescriptionColumnHeader, staffTerm.Singular);
                        break;
                    case "Activity":
                        column.Header.Caption = activityTerm.Singular;
                        break;
                    case "ActivityDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ActivityDescriptionColumnHeader, activityTerm.Singular);
                        break;
                    case "Type":
                        column.Header.Caption = BillingStrings.NonbillableView_TypeCheckboxText;
                        break;
                    case "Date":
                        column.Header.Caption = BillingStrings.NonbillableView_DateCheckboxText;
                        break;
                    case "CurrentDueDate":
                        column.Header.Caption = BillingStrings.DetailBilling_DueDateColumnCaption;
                        break;
                    case "BillingRateDescription":
                        column.Header.Caption = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_TimeEntryRatesColumnHeader;
                        break;
                    case "UnitPrice":
                        column.Header.Caption = TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader;
                        break;
                    case "LiveOpenUnits":
                        column.Header.Caption = BillingStrings.DetailBilling_HoursUnitsColumnCaption;
                        break;
                    case "LiveOpenAmount":
                        // The amount caption is also swapped: the plain amount caption for
                        // non-billable, the WIP amount label text otherwise.
                        column.Header.Caption = nonBillable
                            ? BillingStrings.Billing_AmountColumnCaption
                            : BillingStrings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
                        break;
                    case "HasNotes":
                        column.Header.Caption = BillingStrings.DetailBilling_NoteColumnCaption;
                        break;
                    case "Comment":
                        column.Header.Caption = BillingStrings.DetailBilling_CommentColumnCaption;
                        break;
                    case "BillerNote":
                        column.Header.Caption = BillingStrings.NonbillableView_BillerNoteLabelText;
                        break;
                    case "BillAmount":
                        column.Header.Caption = BillingStrings.SmartBillForm_BilledLabelText;
                        break;
                    case "Adjustment":
                        column.Header.Caption = BillingStrings.SmartBillForm_AdjustedLabelText;
                        break;
                    case "Carryover":
                        column.Header.Caption = BillingStrings.SmartBillForm_CarryoverLabelText;
                        break;
                }
            }
        }

        /// <summary>
        /// Configures the grid.
        /// </summary>
        protected virtual void GridInitializeLayout()
        {
            // Column setup runs before UpdateSummarizeBy, which depends on the columns it has
            // configured.
            InitializeGrid();
            UpdateSummarizeBy();
        }

        /// <summary>
        /// Occurs when a new row is initialized.  Applies any settings to the given row.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Standard event argument.</param>
        private void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Skipped in design mode, where the images and invoice are not set.
            if (DesignMode)
            {
                return;
            }

            UltraGridCell notesCell = e.Row.Cells[ "HasNotes" ];
            // true.Equals treats null or non-boolean values as false, so only a true value shows
            // the note image.
            notesCell.Appearance.ImageBackground = true.Equals(notesCell.Value) ? _noteImage : null;

            // Each row gets its own button image and tooltip text for the links and custom fields
            // cells.
            GridEffects.ConfigureButtonCell( e.Row.Cells[ "HasLinks" ], _linksImage, SetupStrings.ClientSetupControl_Links );
            GridEffects.ConfigureButtonCell( e.Row.Cells[ "HasCustomValues" ], _customFieldsImage, SetupStrings.ClientSetupControl_CustomFields );

            // On a non-editable invoice every cell in the row can be activated but not edited.
            if (!Invoice.IsEditableInvoice)
            {
                foreach (UltraGridCell cell in e.Row.Cells)
                {
                    cell.Activation = Activation.ActivateOnly;
                }
            }
            else
            {
                // Stays null when the list object is neither type, and then the Adjustment cell
                // keeps its column setting.
                SheetEntryModel sheetEntry = null;

                var detailBillingSheetEntrySummary = e.Row.ListObject as DetailBillingSheetEntrySummary;
                if ( detailBillingSheetEntrySummary != null )
                {
                    sheetEntry = detailBillingSheetEntrySummary.SheetEntry;
                }
                else
                {
                    var detailBillingSheetEntry = e.Row.ListObject as DetailBillingSheetEntry;
                    if ( detailBillingSheetEntry != null )
                    {
                        sheetEntry = detailBillingSheetEntry.SheetEntry;
                    }
                }

                // Adjustment is editable only on adjustment entries; for any other type it is
                // disabled and skipped by Tab.
                if ( sheetEntry != null && sheetEntry.SheetEntryType != SheetEntryType.SheetEntryAdjustment )
                {
                    e.Row.Cells[ "Adjustment" ].Activation = Activation.Disabled;
                    e.Row.Cells[ "Adjustment" ].TabStop = DefaultableBoolean.False;
                }
            }
        }

        /// <summary>
        /// Updates the comments, the biller note and the bottom info tab for the active row.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Event Argument.</param>
        private void Grid_AfterRowActivate(object sender, EventArgs e)
        {
            // Skipped in design mode.
            if (DesignMode == false )
            {
                UpdateCommentsAndBillerNote();
                RefreshBottomInfoTab();
            }
        }

        /// <summary>
        /// Commits a Selected checkbox change to the bound object at once rather than waiting for
        /// the row to lose focus. Changes to other cells are left to normal grid handling.
        /// </summary>
        private void Grid_CellChange(object sender, CellEventArgs e)
        {
            // Only update the checkbox value in memory
            if ( e.Cell.Column.Key == "Selected" )
            {
                //Dont fire notifications when adding and deleting elements to holdsheets and workingsheets because 
                //these fields are excluded from the invoice so we can avoid an invoice recalc
                Invoice.SuspendNotfication();
                
                try
                {
                    e.Cell.Row.Update();
                }
                finally
                {
                    Invoice.ResumeNotfication();
                }
            }
        }

        /// <summary>
        /// Open the Custom Fields or Links dialog.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Standard Event Argument.</param>
        private void Grid_ClickCellButton(object sender, CellEventArgs e)
        {
            // Ignores clicks on buttons of rows that are not active.
            if (e.Cell.Row.IsActiveRow == false)
            {
                return;
            }

            // No dialog opens when the row's object is neither a summary nor a detail entry.
            int? sheetEntryKey = GetSheetEntryKey( e.Cell.Row.ListObject );
            if ( sheetEntryKey.HasValue )
            {
                switch (e.Cell.Column.Key)
                {
                    case "HasLinks":
                        ShowLinks( sheetEntryKey.Value );
                        break;

                    case "HasCustomValues":
                        // Custom fields are opened after the click event completes, through
                        // BeginInvoke; links open synchronously.
                        BeginInvoke(new Action<int>(ShowCustomFields), sheetEntryKey.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the key from the sheet entry of either row type and returns null for any other
        /// object.
        /// </summary>
        private static int? GetSheetEntryKey(object listObject)
        {
            int? sheetEntryKey = null;

            var summary = listObject as DetailBillingSheetEntrySummary;
            if ( summary != null )
            {
                sheetEntryKey = summary.SheetEntry.SheetEntryKEY;
            }

            var entry = listObject as DetailBillingSheetEntry;
            if ( entry != null )
            {
                sheetEntryKey = entry.SheetEntry.SheetEntryKEY;
            }

            return sheetEntryKey;
        }

        /// <summary>
        /// Enable / disable menu items.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Standard event argument.</param>
        private void GridMenu_Opening(object sender, CancelEventArgs e)
        {
            // Select All and Deselect All are enabled only when the invoice is editable.
            bool isEditableInvoice = Model.Invoice.IsEditableInvoice;
            _toolStripMenuItemSelectAll.Enabled = isEditableInvoice;
            _toolStripMenuItemDeselectAll.Enabled = isEditableInvoice;

            // The remaining menu items' states are set by the base class.
            SetMenuItemsEnabledState();
        }

        /// <summary>
        /// Occurs when the user selects the item.  Selects all available rows.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Standard event argument.</param>
        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            // Checks every summarized sheet.
            SetAllSelected(CheckState.Checked);
        }

        /// <summary>
        /// Occurs when the user selects the item.  Deselect all available row.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Standard event argument.</param>
        private void DeselectAllMenuItem_Click(object sender, EventArgs e)
        {
            // Unchecks every summarized sheet.
            SetAllSelected(CheckState.Unchecked);
        }

        /// <summary>
        /// Ordinal StartsWith matches "SummarizedSheets" and any property name that begins with it.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName.StartsWith( "SummarizedSheets", StringComparison.Ordinal ) )
            {
                UpdateSummarizeBy();
            }
        }

        /// <summary>
        /// Displays the correct grid based on the given user preferences.
        /// </summary>
        protected void UpdateSummarizeBy()
        {
            // Decides the grid's shape. When grouping by sheet entry, band 0 shows single entries
            // with every dimension column and the detail band is hidden. Otherwise band 0 shows
            // only the summarized dimensions and the detail band opens beneath it.
            bool groupBySheetEntry = Model.GroupBySheetEntry;
            if ( groupBySheetEntry )
            {
                // Single entries use a plain checkbox, while summary rows use a three-state
                // checkbox that also allows an indeterminate state.
                _grid.DisplayLayout.Bands[0].Columns[ "Selected" ].Style = ColumnStyle.CheckBox;
            }
            else
            {
                _grid.DisplayLayout.Bands[0].Columns[ "Selected" ].Style = ColumnStyle.TriStateCheckBox;
            }
            UltraGridBand band1 = _grid.DisplayLayout.Bands[ 1 ];
            // The detail band would only repeat rows when band 0 already lists single entries.
            band1.Hidden = groupBySheetEntry;
            if (!band1.Hidden)
            {
                // Re-applies the detail band's sort once it becomes visible.
                band1.SortedColumns.RefreshSort(false);
            }

            UltraGridBand band0 = _grid.DisplayLayout.Bands[ 0 ];
            // Example: not grouping with SummarizingByClient false hides ClientId; grouping by
            // sheet entry shows it whatever the flag.
            band0.Columns[ "ClientId" ].Hidden = !groupBySheetEntry && !Model.SummarizingByClient;
            band0.Columns[ "EngagementTemplateId" ].Hidden = !groupBySheetEntry && !Model.SummarizingByEngagement;

            bool hideProjectColumns = InvoiceModel.HideProjectColumns || ( !groupBySheetEntry && !Model.SummarizingByProject );
            band0.Columns[ "ProjectTemplateId" ].Hidden = hideProjectColumns;
            band0.Columns[ "CurrentDueDate" ].Hidden = hideProjectColumns;

            band0.Columns[ "StaffId" ].Hidden = !groupBySheetEntry && !Model.SummarizingByStaff;
            band0.Columns[ "Activity" ].Hidden = !groupBySheetEntry && !Model.SummarizingByActivity;
            band0.Columns[ "Type" ].Hidden = !groupBySheetEntry && !Model.SummarizingByType;
            band0.Columns[ "Date" ].Hidden = !groupBySheetEntry && !Model.SummarizingByDate;
            // Rate, unit price, notes and the two button columns describe one entry, so they are
            // shown only when grouping by sheet entry.
            band0.Columns[ "BillingRateDescription" ].Hidden = !groupBySheetEntry;
            band0.Columns[ "UnitPrice" ].Hidden = !groupBySheetEntry;
            band0.Columns[ "HasNotes" ].Hidden = !groupBySheetEntry;
            band0.Columns[ "HasCustomValues" ].Hidden = !groupBySheetEntry;
            band0.Columns[ "HasLinks" ].Hidden = !groupBySheetEntry;

            // Description columns and user preferences are applied after the ID columns above.
            ShowHideUserPreferenceColumns();
        }

        #endregion

        #region Event Listners

        /// <summary>
        /// Event handler for the tab change.  Reload the data for the selected tab.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Standard event argument.</param>
        private void BottomInfoTabs_SelectedTabChanged(object sender, EventArgs e)
        {
            // Switching bottom tabs discards the current tab data by replacing the dataset.
            InitializeBottomInfoTabDataSet();
        }

        /// <summary>
        /// Restore the position of the splitter between top and bottom info area after it has been shown.
        /// </summary>
        private void RestoreSplitter()
        {
            //Do not restore the splitter if the panel control is not visible.
            if (!smartPanelControl.Visible || ZenlelixEnvironment.InVisualStudio == true)
            {
                // Nothing to position while the panel is hidden or inside Visual Studio.
                return;
            }

            // Detached while the distance is set, so restoring does not save straight back. This
            // is also where the handler is first attached.
            _splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;

            // Get the last setting.  Default to Panel2MinSize.
            int splitPosition = _stringSettings.GetInt32(BottomPanelSizeSettingsKey) ?? _splitContainer.Panel2MinSize;
            // The saved value is the bottom panel height. Example: Height 381 with 150 saved gives
            // 231; with nothing saved, Panel2MinSize 120 gives 261. If the height is not greater
            // than the saved size, the splitter is left where it is.
            int splitDistance = Height - splitPosition;

            if (splitDistance > 0)
            {
                _splitContainer.SplitterDistance = splitDistance;
            }

            // Attached after positioning, so later user drags are persisted.
            _splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
        }

        /// <summary>
        /// Saves the size of the bottom panel.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Event Argument.</param>
        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Stores the bottom panel height rather than the splitter distance, the inverse of
            // RestoreSplitter. Example: 381 - 257 = 124.
            _stringSettings.SetInt32(BottomPanelSizeSettingsKey, Height - _splitContainer.SplitterDistance);
        }

        #endregion

        #region ITranslator Members

        /// <summary>
        /// Translate labels with text.
        /// </summary>
        public virtual void PerformTranslation()
        {
            // Passes true, so the column captions take their non-billable variants.
            DoTranslation(true);

            // Sets auto-scroll from the info layout's preferred size after the new label texts
            // change it.
            Tools.SetAutoScroll(_billingInfoTabTableLayout, _billingInfoTabTableLayout.PreferredSize);
        }

        /// <summary>
        /// Performs the translation on all labels on the form.
        /// </summary>
        protected void DoTranslation(bool nonBillable)
        {
            // Label texts are reset on every call, so a term change takes effect on the next
            // translation.
            totalUnitsLabel.Text = BillingStrings.Billing_DetailBilling_NonbillableTabUnitsLabelText;
            totalHoursLabel.Text = BillingStrings.Billing_DetailBilling_NonbillableTabHoursLabelText;
            totalWipAmtLabel.Text = BillingStrings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
            _totalsLabel.Text = BillingStrings.NonbillableView_TotalsHeaderLabelText;
            _billerNoteLabel.Text = BillingStrings.NonbillableView_BillerNoteLabelText;
            _commentsLabel.Text = BillingStrings.NonbillableView_CommentsHeaderLabelText;
            _bottomInfoTabs.InfoTabText = BillingStrings.NonbillableView_BillingInformationBottomInfoTabPageText;

            _toolStripMenuItemDeselectAll.Text = Practice.Resources.Strings.DeselectAll;

            _dateCbx.Text = BillingStrings.NonbillableView_DateCheckboxText;
            _typeCbx.Text = BillingStrings.NonbillableView_TypeCheckboxText;
            _summarizeByLabel.Text = BillingStrings.NonbillableView_SummarizedByLabelText;
            _toolStripMenuItemSelectAll.Text = Practice.Resources.Strings.SelectAll;

            // Summarize checkbox texts come from the glossary, so they match the renamed terms in
            // the column headers.
            GlossaryTerms gt = GlossaryTerms.Instance;
            _activityCbx.Text = gt.GetGlossaryTerm(CustomTerm.Activity).Singular;
            _staffCbx.Text = gt.GetGlossaryTerm(CustomTerm.Staff).Singular;
            _projectCbx.Text = gt.GetGlossaryTerm(CustomTerm.Project).Singular;
            _engagementCbx.Text = gt.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            _clientCbx.Text = gt.GetGlossaryTerm(CustomTerm.Client).Singular;

            // Assumes a layout with bands has at least two; band 0 and band 1 are both translated.
            if (_grid.DisplayLayout != null && _grid.DisplayLayout.Bands != null)
            {
                UltraGridBand band = _grid.DisplayLayout.Bands[0];
                TranslateColumns(band.Columns, nonBillable);

                UltraGridBand splitBand = _grid.DisplayLayout.Bands[1];
                TranslateColumns(splitBand.Columns, nonBillable);
            }
        }

        /// <summary>
        /// Gets the layout for the billing info tab.
        /// </summary>
        protected TableLayoutPanel BillingInfoTabTableLayout
        {
            // Lets derived views reach the billing info table layout.
            get { return _billingInfoTabTableLayout; }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the binding sources and context menu, and is disposed by Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Filled only through the TabBindingSource setter.
        /// </summary>
        protected BindingSource _invoiceBindingSource;
        protected ToolStripMenuItem _toolStripMenuItemSelectAll;
        protected ToolStripMenuItem _toolStripMenuItemDeselectAll;
        protected SmartCheckbox _staffCbx;
        protected SmartCheckbox _projectCbx;
        protected SmartCheckbox _engagementCbx;
        protected SmartCheckbox _clientCbx;
        protected CaptionLabel _summarizeByLabel;
        protected SmartCheckbox _dateCbx;
        protected SmartCheckbox _typeCbx;
        protected SmartCheckbox _activityCbx;
        protected ContextMenuStrip _gridMenu;
        /// <summary>
        /// Two bands: summary rows on top and, when not grouping by sheet entry, detail rows
        /// beneath.
        /// </summary>
        protected SmartGrid _grid;
        /// <summary>
        /// Its current item drives the comment and biller note bindings.
        /// </summary>
        protected BindingSource _gridBindingSource;
        /// <summary>
        /// Points at the model; the summarize checkboxes and totals bind through it.
        /// </summary>
        protected BindingSource _modelBindingSource;
        /// <summary>
        /// Receives the active row's sheet entry key and the screen settings key, and hosts
        /// _detailPanel as its info tab.
        /// </summary>
        private TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.
            TimeAndExpenseBottomInfoTabs _bottomInfoTabs;
	    /// <summary>
	    /// The grid sits in the top panel and the bottom tabs in the bottom panel; the bottom panel
	    /// height is saved and restored.
	    /// </summary>
	    private SplitContainer _splitContainer;
	    /// <summary>
	    /// Holds the billing info layout shown as the bottom tabs' info tab.
	    /// </summary>
	    protected Panel _detailPanel;
	    private TableLayoutPanel _billingInfoTabTableLayout;
	    protected CaptionHeaderLabel _commentsLabel;
	    protected SmartTextbox _billerNote;
        protected internal SmartCalculatorDropDown _totalWipAmt;
        protected SmartTextbox _comments;
	    protected CaptionHeaderLabel _billerNoteLabel;
        protected internal SmartCalculatorDropDown _totalUnits;
        protected internal CaptionLabel totalWipAmtLabel;
        protected internal SmartCalculatorDropDown _totalHours;
        protected internal CaptionLabel totalHoursLabel;
        protected internal CaptionLabel totalUnitsLabel;
        protected internal CaptionHeaderLabel _totalsLabel;
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._dateCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._typeCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._activityCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._staffCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._projectCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._engagementCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._clientCbx = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
            this._summarizeByLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._modelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._invoiceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._gridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._toolStripMenuItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemDeselectAll = new System.Windows.Forms.ToolStripMenuItem();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._bottomInfoTabs = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeAndExpenseBottomInfoTabs();
            this._detailPanel = new System.Windows.Forms.Panel();
            this._billingInfoTabTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._commentsLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._billerNote = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            this._totalWipAmt = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._comments = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            this._billerNoteLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._totalUnits = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this.totalWipAmtLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._totalHours = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this.totalHoursLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.totalUnitsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._totalsLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._activityCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientCbx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._modelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceBindingSource)).BeginInit();
            this._gridMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._detailPanel.SuspendLayout();
            this._billingInfoTabTableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billerNote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalWipAmt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._comments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
			this.smartPanelControl.Controls.Add(this._splitContainer);
            this.smartPanelControl.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            this.smartPanelControl.Size = new System.Drawing.Size(705, 381);
			this.smartPanelControl.Visible = false;
            this._dateCbx.AutoSize = true;
            this._dateCbx.Location = new System.Drawing.Point(229, 11);
            this._dateCbx.Name = "_dateCbx";
            this._dateCbx.Size = new System.Drawing.Size(14, 13);
            this._dateCbx.TabIndex = 6;
            this._typeCbx.AutoSize = true;
            this._typeCbx.Location = new System.Drawing.Point(209, 11);
            this._typeCbx.Name = "_typeCbx";
            this._typeCbx.Size = new System.Drawing.Size(14, 13);
            this._typeCbx.TabIndex = 5;
            this._activityCbx.AutoSize = true;
            this._activityCbx.Location = new System.Drawing.Point(189, 11);
            this._activityCbx.Name = "_activityCbx";
            this._activityCbx.Size = new System.Drawing.Size(14, 13);
            this._activityCbx.TabIndex = 4;
            this._staffCbx.AutoSize = true;
            this._staffCbx.Location = new System.Drawing.Point(169, 11);
            this._staffCbx.Name = "_staffCbx";
            this._staffCbx.Size = new System.Drawing.Size(14, 13);
            this._staffCbx.TabIndex = 3;
            this._projectCbx.AutoSize = true;
            this._projectCbx.Location = new System.Drawing.Point(149, 11);
            this._projectCbx.Name = "_projectCbx";
            this._projectCbx.Size = new System.Drawing.Size(14, 13);
            this._projectCbx.TabIndex = 2;
            this._engagementCbx.AutoSize = true;
            this._engagementCbx.Location = new System.Drawing.Point(129, 11);
            this._engagementCbx.Name = "_engagementCbx";
            this._engagementCbx.Size = new System.Drawing.Size(14, 13);
            this._engagementCbx.TabIndex = 1;
            this._clientCbx.AutoSize = true;
            this._clientCbx.Location = new System.Drawing.Point(109, 11);
            this._clientCbx.Name = "_clientCbx";
            this._clientCbx.Size = new System.Drawing.Size(14, 13);
            this._clientCbx.TabIndex = 0;
            this._summarizeByLabel.AutoSize = true;
            this._summarizeByLabel.Location = new System.Drawing.Point(3, 12);
            this._summarizeByLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this._summarizeByLabel.Name = "_summarizeByLabel";
            this._summarizeByLabel.Size = new System.Drawing.Size(100, 13);
            this._summarizeByLabel.TabIndex = 0;
            // 
            // _modelBindingSource
            // 
            this._modelBindingSource.DataSource = typeof(TelveTro.Practice.Billing.Models.InvoiceModelForTETab);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Billing.Models.DetailBillingSheetEntrySummary);
            // 
            // _gridMenu
            // 
            this._gridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemSelectAll,
            this._toolStripMenuItemDeselectAll});
            this._gridMenu.Name = "contextMenuStripForGrid";
            this._gridMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._gridMenu.ShowImageMargin = false;
            this._gridMenu.Size = new System.Drawing.Size(43, 48);
            this._gridMenu.Opening += new System.ComponentModel.CancelEventHandler(this.GridMenu_Opening);
            // 
            // _toolStripMenuItemSelectAll
            // 
            this._toolStripMenuItemSelectAll.Name = "_toolStripMenuItemSelectAll";
            this._toolStripMenuItemSelectAll.Size = new System.Drawing.Size(42, 22);
            this._toolStripMenuItemSelectAll.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // _toolStripMenuItemDeselectAll
            // 
            this._toolStripMenuItemDeselectAll.Name = "_toolStripMenuItemDeselectAll";
            this._toolStripMenuItemDeselectAll.Size = new System.Drawing.Size(42, 22);
            this._toolStripMenuItemDeselectAll.Click += new System.EventHandler(this.DeselectAllMenuItem_Click);
            // 
            // _grid
            // 
            this._grid.ContextMenuStrip = this._gridMenu;
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance2;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 35);
            this._grid.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnlyTemplateOnBottom = true;
            this._grid.Size = new System.Drawing.Size(704, 221);
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummarySelected"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummarySheets"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryLiveOpenUnits"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "DetailBillingSheetEntrySummaryLiveOpenAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "DetailBillingSheetEntrySummaryBillAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "DetailBillingSheetEntrySummaryAdjustment"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "DetailBillingSheetEntrySummaryCarryover"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummarySheetEntry"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryClientId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryEngagementTemplateId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryProjectTemplateId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryCurrentDueDate"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryStaffId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryActivity"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryType"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryDate"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryBillingRateDescription"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryComment"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryBillerNote"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "DetailBillingSheetEntrySummaryNote"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsLiveOpenUnits"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "SheetsLiveOpenAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "SheetsBillAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "SheetsAdjustment"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "SheetsCarryover"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsClientId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsEngagementTemplateId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsProjectTemplateId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsCurrentDueDate"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsStaffId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsActivity"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsType"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsDate"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsBillingRateDescription"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsComment"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsBillerNote"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "SheetsNote"));
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Grid_InitializeLayout);
            this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.Grid_InitializeRow);
            this._grid.AfterRowActivate += new System.EventHandler(this.Grid_AfterRowActivate);
            this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChange);
            this._grid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_ClickCellButton);
            // 
            // _bottomInfoTabs
            // 
            this._bottomInfoTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomInfoTabs.InfoTab = this._detailPanel;
            this._bottomInfoTabs.Location = new System.Drawing.Point(0, 0);
            this._bottomInfoTabs.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._bottomInfoTabs.Name = "_bottomInfoTabs";
            this._bottomInfoTabs.Size = new System.Drawing.Size(705, 120);
            this._bottomInfoTabs.TabIndex = 2;
            this._bottomInfoTabs.TimeRecapTabCanBeVisible = false;
            this._bottomInfoTabs.SelectedTabChanged += new System.EventHandler(this.BottomInfoTabs_SelectedTabChanged);
            // 
            // _detailPanel
            // 
            this._detailPanel.Controls.Add(this._billingInfoTabTableLayout);
            this._detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailPanel.Location = new System.Drawing.Point(8, 0);
            this._detailPanel.Name = "_detailPanel";
            this._detailPanel.Size = new System.Drawing.Size(693, 94);
            this._detailPanel.TabIndex = 2;
            // 
            // _billingInfoTabTableLayout
            // 
            this._billingInfoTabTableLayout.ColumnCount = 13;
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this._billingInfoTabTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 11F));
            this._billingInfoTabTableLayout.Controls.Add(this._commentsLabel, 1, 0);
            this._billingInfoTabTableLayout.Controls.Add(this._billerNote, 2, 1);
            this._billingInfoTabTableLayout.Controls.Add(this._totalWipAmt, 9, 1);
            this._billingInfoTabTableLayout.Controls.Add(this._comments, 1, 1);
            this._billingInfoTabTableLayout.Controls.Add(this._billerNoteLabel, 2, 0);
            this._billingInfoTabTableLayout.Controls.Add(this._totalUnits, 7, 1);
            this._billingInfoTabTableLayout.Controls.Add(this.totalWipAmtLabel, 8, 1);
            this._billingInfoTabTableLayout.Controls.Add(this._totalHours, 5, 1);
            this._billingInfoTabTableLayout.Controls.Add(this.totalHoursLabel, 4, 1);
            this._billingInfoTabTableLayout.Controls.Add(this.totalUnitsLabel, 6, 1);
            this._billingInfoTabTableLayout.Controls.Add(this._totalsLabel, 4, 0);
            this._billingInfoTabTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingInfoTabTableLayout.Location = new System.Drawing.Point(0, 0);
            this._billingInfoTabTableLayout.Name = "_billingInfoTabTableLayout";
            this._billingInfoTabTableLayout.RowCount = 4;
            this._billingInfoTabTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._billingInfoTabTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._billingInfoTabTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._billingInfoTabTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._billingInfoTabTableLayout.Size = new System.Drawing.Size(693, 94);
            this._billingInfoTabTableLayout.TabIndex = 28;
            // 
            // _commentsLabel
            // 
            this._commentsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._commentsLabel.AutoSize = true;
            this._commentsLabel.Location = new System.Drawing.Point(9, 0);
            this._commentsLabel.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this._commentsLabel.Name = "_commentsLabel";
            this._commentsLabel.Size = new System.Drawing.Size(67, 28);
            this._commentsLabel.TabIndex = 0;
            // 
            // _billerNote
            // 
            this._billerNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billerNote.Location = new System.Drawing.Point(79, 31);
            this._billerNote.Margin = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this._billerNote.MaxLength = 1073741823;
            this._billerNote.Multiline = true;
            this._billerNote.Name = "_billerNote";
            this._billerNote.ReadOnly = true;
            this._billingInfoTabTableLayout.SetRowSpan(this._billerNote, 3);
            this._billerNote.Size = new System.Drawing.Size(61, 60);
            this._billerNote.TabIndex = 1;
            // 
            // _totalWipAmt
            // 
            this._totalWipAmt.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._totalWipAmt.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._totalWipAmt.Location = new System.Drawing.Point(593, 31);
            this._totalWipAmt.Name = "_totalWipAmt";
            this._totalWipAmt.ReadOnly = true;
            this._totalWipAmt.Size = new System.Drawing.Size(86, 21);
            this._totalWipAmt.TabIndex = 27;
            this._totalWipAmt.TabStop = false;
            // 
            // _comments
            // 
            this._comments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._comments.Location = new System.Drawing.Point(11, 31);
            this._comments.Margin = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this._comments.MaxLength = 1073741823;
            this._comments.Multiline = true;
            this._comments.Name = "_comments";
            this._comments.ReadOnly = true;
            this._billingInfoTabTableLayout.SetRowSpan(this._comments, 3);
            this._comments.Size = new System.Drawing.Size(61, 60);
            this._comments.TabIndex = 0;
            // 
            // _billerNoteLabel
            // 
            this._billerNoteLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billerNoteLabel.AutoSize = true;
            this._billerNoteLabel.Location = new System.Drawing.Point(76, 0);
            this._billerNoteLabel.Margin = new System.Windows.Forms.Padding(0);
            this._billerNoteLabel.Name = "_billerNoteLabel";
            this._billerNoteLabel.Size = new System.Drawing.Size(68, 28);
            this._billerNoteLabel.TabIndex = 2;
            // 
            // _totalUnits
            // 
            this._totalUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._totalUnits.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._totalUnits.Location = new System.Drawing.Point(405, 31);
            this._totalUnits.Name = "_totalUnits";
            this._totalUnits.ReadOnly = true;
            this._totalUnits.Size = new System.Drawing.Size(86, 21);
            this._totalUnits.TabIndex = 26;
            this._totalUnits.TabStop = false;
            // 
            // totalWipAmtLabel
            // 
            this.totalWipAmtLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.totalWipAmtLabel.AutoSize = true;
            this.totalWipAmtLabel.Location = new System.Drawing.Point(497, 28);
            this.totalWipAmtLabel.Name = "totalWipAmtLabel";
            this.totalWipAmtLabel.Size = new System.Drawing.Size(90, 28);
            this.totalWipAmtLabel.TabIndex = 24;
            // 
            // _totalHours
            // 
            this._totalHours.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._totalHours.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._totalHours.Location = new System.Drawing.Point(242, 31);
            this._totalHours.Name = "_totalHours";
            this._totalHours.ReadOnly = true;
            this._totalHours.Size = new System.Drawing.Size(74, 21);
            this._totalHours.TabIndex = 25;
            this._totalHours.TabStop = false;
            // 
            // totalHoursLabel
            // 
            this.totalHoursLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.totalHoursLabel.AutoSize = true;
            this.totalHoursLabel.Location = new System.Drawing.Point(155, 28);
            this.totalHoursLabel.Name = "totalHoursLabel";
            this.totalHoursLabel.Size = new System.Drawing.Size(81, 28);
            this.totalHoursLabel.TabIndex = 20;
            // 
            // totalUnitsLabel
            // 
            this.totalUnitsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.totalUnitsLabel.AutoSize = true;
            this.totalUnitsLabel.Location = new System.Drawing.Point(322, 28);
            this.totalUnitsLabel.Name = "totalUnitsLabel";
            this.totalUnitsLabel.Size = new System.Drawing.Size(77, 28);
            this.totalUnitsLabel.TabIndex = 22;
            // 
            // _totalsLabel
            // 
            this._totalsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._totalsLabel.AutoSize = true;
            this._billingInfoTabTableLayout.SetColumnSpan(this._totalsLabel, 9);
            this._totalsLabel.Location = new System.Drawing.Point(152, 0);
            this._totalsLabel.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._totalsLabel.Name = "_totalsLabel";
            this._totalsLabel.Size = new System.Drawing.Size(539, 28);
            this._totalsLabel.TabIndex = 17;
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._grid);
            this._splitContainer.Panel1.Controls.Add(this.flowLayoutPanel1);
            this._splitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0, 0, 1, 1);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._bottomInfoTabs);
            this._splitContainer.Panel2MinSize = 120;
            this._splitContainer.Size = new System.Drawing.Size(705, 381);
            this._splitContainer.SplitterDistance = 257;
            this._splitContainer.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._summarizeByLabel);
            this.flowLayoutPanel1.Controls.Add(this._clientCbx);
            this.flowLayoutPanel1.Controls.Add(this._engagementCbx);
            this.flowLayoutPanel1.Controls.Add(this._projectCbx);
            this.flowLayoutPanel1.Controls.Add(this._staffCbx);
            this.flowLayoutPanel1.Controls.Add(this._activityCbx);
            this.flowLayoutPanel1.Controls.Add(this._typeCbx);
            this.flowLayoutPanel1.Controls.Add(this._dateCbx);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 8, 0, 8);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(704, 35);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // NonbillableView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NonbillableView";
            this.Size = new System.Drawing.Size(705, 381);
            this.Controls.SetChildIndex(this.smartPanelControl, 0);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._dateCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._activityCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientCbx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._modelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceBindingSource)).EndInit();
            this._gridMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._detailPanel.ResumeLayout(false);
            this._billingInfoTabTableLayout.ResumeLayout(false);
            this._billingInfoTabTableLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billerNote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalWipAmt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._comments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalUnits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalHours)).EndInit();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


    }
}

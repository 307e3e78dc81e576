namespace TelveTro.Practice.Presentation.Setup
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
	using TelveTro.Common;
	using TelveTro.Common.Glossary;
	using TelveTro.Practice.Core.Facade;
	using Infragistics.Win.UltraWinGrid;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.TableModules;

	
	/// <summary>
	/// Summary description for CustomFieldGroupingSetupControl.
	/// </summary>
	public partial class CustomFieldGroupingSetupControl : DoubleSetupControl
	{
		public CustomFieldGroupingSetupControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The local dataset holds only the groupings of one custom field. Edits stay here
			// until a save or delete merges them into the complete dataset.
			_localDataSource = InvariantCulture.NewDataSet(null);
			
			// Set up the local dataset schema
			TelveTro.PracticeSchema.CustomGroupingEntity.Instance.FillSchema(_localDataSource, false);
		}

		public string SetupItemName
		{
			get
			{
				return GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.CustomFieldGroup, null, null ).Plural;
			}
		}


		/// <summary>
		/// Gets or sets the instance containing the complete working datasource for the view.
		/// </summary>
		[DefaultValue(null)]
		public DataSet Datasource
		{
			get
			{
				return _completeDataSource;
			}
			set
			{
				_completeDataSource = value;

				ValidateDatasource();
			}
		}

		private int _customFieldKey;

		/// <summary>
		/// Gets or sets the key of the custom field whose groupings are shown.
		/// </summary>
		[DefaultValue(0)]
		public int CustomFieldKey
		{
			get
			{
				return _customFieldKey;
			}
			set
			{
				if ( _customFieldKey != value )
				{
					_customFieldKey = value;
					// Reloading drops any unsaved local edits, because RefreshLocalDataSource
					// starts by clearing the local set.
					RefreshLocalDataSource();
				}

			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_idLabel.Text = SetupStrings.CustomFieldGroupingSetupControl_ID;
			_descriptionLabel.Text = SetupStrings.CustomFieldGroupingSetupControl_Description;

			DataTable itemTable = _localDataSource.Tables[CustomGroupingEntity._TableName];

			// Since this table doesn't translate on it's own, add the proper information
			// to the Extended properties of the datatables so that the error messages will
			// come back with the right names. 
			if ( !itemTable.ExtendedProperties.Contains( "DisplayTableName" ) )
			{
				itemTable.ExtendedProperties.Add( "DisplayTableName",
					SetupStrings.CustomFieldGroupingSetupControl_List_Item);
			}

			_identificationHeaderLabel.Text = SetupStrings.CustomFieldGroupingSetupControl_IdentificationHeaderLabelText;

			// Reset the caption's and datastore errors since they are dynamic.
			this.ListDockText = SetupStrings.CustomFieldGroupingSetupForm_FormTitleText;
			this.Text = this.ListDockText;
			
			DesktopEntityExtensions.SetCaptions( Formatter.CurrentUICulture, _localDataSource, CustomGroupingEntity.Instance );
		}

		// DOUBLE SETUP CODE ======================================
		#region Implementation of abstract Double_Setup methods
		/// <summary>
		/// Adds a new row to the Local Data source table
		/// </summary>
		/// <returns>True if the add was successful, false otherwise.</returns>
		protected override bool OnAdd()
		{
			_itemBindingManager.AddNew();

			DataRowView newRow = (DataRowView)_itemBindingManager.Current;

			// The grouping key comes from the data service and not from the grid, so it is unique
			// across the whole table and not just across this field's groupings. The new row is
			// tied to the field shown at that moment.
			newRow[CustomGroupingEntity.CustomGroupingKey] =
                PracticeSchema.ServiceManager.CurrentDataService.AllocateUniqueIdentifier(CustomGroupingEntity.Instance);
            newRow[CustomGroupingEntity.CustomFieldKey] = _customFieldKey;

			// Show Error icon on ListUltraGrid
			// when the item being added does not have
			// any acceptable data.  The BindingManager
			// does not recognize changes if the data
			// is not changed.  So I need to force it to
			// recognize that the current row has changed.
			SetDirty( false );

			return true;
		}

		/// <summary>
		/// Deletes the selected row from the Local Data source
		/// </summary>
		/// <returns>True because it was a success</returns>
		protected override bool OnDelete()
		{
			// Delete the current row from DataSet
			DataRowView currentRow = ( DataRowView ) _itemBindingManager.Current;

			UltraGridRow rowToSelect = null;

			// Find another row to select
			if ( _listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1 )
			{
				if ( _listUltraGrid.ActiveRow.Index > 0 )
				{
					rowToSelect = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
				}
			}
			else
			{
				rowToSelect = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
			}


			currentRow.Delete();

			// Select the next available row if any
			if ( rowToSelect != null )
			{
				rowToSelect.Activate();
			}

			// A delete is committed to the complete dataset at once, with no separate Save step.
			SaveLocalDataSource();

			return true;
		}

		/// <summary>
		/// Toggles the edit/view state on the setup control's views.
		/// </summary>
		/// <param name="enabled">True to set the setup control to edit state.</param>
		protected override void OnEditStateChanged( bool enabled )
		{
			bool isReadOnly = !enabled;

			_idEnhancedUltraTextEditor.ReadOnly = isReadOnly;
			_descriptionUltraTextEditor.ReadOnly = isReadOnly;

			// Set the focus to the first item on the detailPanel.
			// When the edit button is clicked the focus set to the
			// first column on the newly added item.  ( Causes problems
			// with TabOrdering.
			if ( enabled )
			{
				bool shouldSetFocus = true;

				// If we are not adding a new item
				// and the focus is currently somewhere on the
				// detail panel, then don't set it to the first
				// control
				if ( !AddingItem )
				{
					// When editing an existing row, focus already inside the detail panel is left
					// where it is. When adding, focus always moves to the first tab stop.
					shouldSetFocus = !IsDescendent( _detailCenterPanel, this.ActiveControl );
				}

				if ( shouldSetFocus )
				{
					FindNextTabStop( this, _detailCenterPanel ).Focus();
				}
			}
			base.OnEditStateChanged( enabled );
		}
        protected override string OnGetSaveFailurePrompt( bool showConfirmationPrompt )
        {
            SetupFacade facade = new SetupFacade();
            facade.Merge( _localDataSource );

            string errorMessage = facade.GetRowError();

            // Errors are reported in this order: row errors first, then errors already shown
            // through the error provider (an empty message is returned so the provider's icons
            // speak for themselves), then column errors, and last the base prompt.
            if ( errorMessage.Length <= 0 )
            {
                // this will get errors that are assigned to the
                // dataset via the errorprovider control
                if ( _practiceErrorProvider.HasErrors )
                {
                    return errorMessage;
                }

                errorMessage = facade.GetColumnError();

                if ( errorMessage.Length <= 0 )
                {
                    errorMessage = base.OnGetSaveFailurePrompt( showConfirmationPrompt );
                }
            }

            return errorMessage;
        }

		/// <summary>
		/// Sets up the data bindings of the control when it loads.
		/// </summary>
		/// <param name="e">EventArguments.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// ReSharper disable once PossibleNullReferenceException
			if (!DesignMode)
			{
				// Set the itemtablename, this is the name of the
				// table that will be displayed on this setup view.
				// This is a required setting.  It must be
				// before binding calls this is so that the binding
				// manager will be able to figure out which table is
				// being displayed and bind it correctly.
				SetItemTableName(CustomGroupingEntity._TableName );

				EntityTools.AddRelations(ServiceManager.CurrentDataService, _localDataSource );

				DataTable customGroupingTable = _localDataSource.Tables[CustomGroupingEntity._TableName];
				// Any column edit clears that column's error and marks the control dirty. All
				// errors are checked again on save.
				customGroupingTable.ColumnChanged += CustomFieldGroupingSetupControl_ColumnChanged;

				_itemBindingManager = BindingContext[_localDataSource,
					_localDataSource.Tables[CustomGroupingEntity._TableName].TableName];
				DataBindingManagers.Add( _itemBindingManager );

				// All the following databinding will not happen until we associated the
				// currencyManager to the DataTable.  Do this after setting the ItemTableName
				// variable.
				_listUltraGrid.DataMember = CustomGroupingEntity._TableName;
				_listUltraGrid.DataSource = _localDataSource;

				// Editor lengths follow the schema column limits, so typed text cannot exceed what
				// the table accepts.
				_idEnhancedUltraTextEditor.MaxLength =
					customGroupingTable.Columns[CustomGroupingEntity.CustomGroupingId].MaxLength;
				_idEnhancedUltraTextEditor.DataBindings.Add(new Binding("Text", _localDataSource,
					CustomGroupingEntity._TableName + "." + CustomGroupingEntity.CustomGroupingId));

				_descriptionUltraTextEditor.MaxLength =
					customGroupingTable.Columns[CustomGroupingEntity.Description].MaxLength;
				_descriptionUltraTextEditor.DataBindings.Add(new Binding("Text", _localDataSource,
					CustomGroupingEntity._TableName + "." + CustomGroupingEntity.Description));

				// Set error provider to same dataset as rest of setup control
				// binding source.
				_practiceErrorProvider.DataMember = CustomGroupingEntity._TableName;
				_practiceErrorProvider.DataSource = _localDataSource;
			}
		}

		/// <summary>
		/// Performs the Save functionality for the Setup control.
		/// </summary>
		/// <returns>True if the save was successful.  False otherwise.</returns>
		protected override bool OnSave()
		{
			// The save was successful flag
			bool saveWasSuccessful = true;

			IDataService service = ServiceManager.CurrentDataService;

			// Validate our data before merging it back into our main dataset.
			CustomGrouping tableModuleCustomGrouping = new CustomGrouping(
				_localDataSource, service );
			if ( !tableModuleCustomGrouping.DataValidation() )
			{
				saveWasSuccessful = false;
			}

			DataRowView itemRow = (DataRowView)_itemBindingManager.Current;

			if ( itemRow.Row.GetColumnError( CustomGroupingEntity.CustomGroupingId ).Length <= 0 )
			{
				// Duplicate-ID check within the same custom field: any other row (different
				// grouping key) under the same field key with the same ID fails the save. The
				// check runs only when the ID column has no error yet, so a message from
				// DataValidation is not overwritten. Example: if key 7 and key 9 both hold ID
				// "NORTH" under field 3, saving either sets the must-be-unique error on its ID
				// column.
				string whereExpression = String.Format(new DataSetExpressionFormatter(),
					"{0:@} <> {1} AND {2:@} = {3} AND {4:@} = {5}",
					 CustomGroupingEntity.CustomGroupingKey, (int)itemRow[CustomGroupingEntity.CustomGroupingKey],
					 CustomGroupingEntity.CustomFieldKey, (int)itemRow[CustomGroupingEntity.CustomFieldKey],
					 CustomGroupingEntity.CustomGroupingId, itemRow[CustomGroupingEntity.CustomGroupingId] );

				DataRow[] customGroupingIdCheck = _localDataSource.Tables
					[CustomGroupingEntity._TableName].Select( whereExpression );

				string itemRowError = String.Empty;
				if ( customGroupingIdCheck.Length > 0 )
				{
					saveWasSuccessful = false;
					itemRowError = TableModuleData.GetColumnMustBeUniqueError(
						CustomGroupingEntity._TableName, CustomGroupingEntity.CustomGroupingId, service, itemRow.Row );
				}
				// Runs even when no duplicate is found, so a stale uniqueness error from an
				// earlier save is cleared with an empty string.
				itemRow.Row.SetColumnError( CustomGroupingEntity.CustomGroupingId, itemRowError );
			}

			// Nothing reaches the complete dataset unless both table validation and the uniqueness
			// check passed.
			if ( saveWasSuccessful )
			{
				// Save the local dataset back into the complete dataset.
				SaveLocalDataSource();
			}

			return saveWasSuccessful;
		}

		/// <summary>
		/// This is called before the view has entered the view state.  This is concrete class calls
		/// the Undo changes method that is needed.  The current row is pulled from the
		/// local datasource, rejectchanges is called and completes the undo process.
		/// User is also returned the the view state.
		/// </summary>
		/// <returns>True if the undo was successful.  False otherwise</returns>
		protected override bool OnUndo()
		{
			// There Should a current row if the control is in the edit state
			if ( _itemBindingManager.Count > 0 )
			{
				// Get the current row
				DataRow currentRow = ( (DataRowView)
					_itemBindingManager.Current ).Row;

				// Retrieve the grouping key of the current row.
				int currentRowGrainID = (int)currentRow[CustomGroupingEntity.CustomGroupingKey];

				// A new row has no copy in the complete dataset, so rejecting its changes removes
				// it. An existing row is instead restored by merging its saved copy back from the
				// complete dataset by grouping key.
				if ( AddingItem )
				{
					currentRow.RejectChanges();

					// Refresh the current row to reset the icon to a
					// black double arrow column indicator from a
					// current row column indicator.
					this._listUltraGrid.Rows.Refresh( RefreshRow.FireInitializeRow );
				}
				else
				{
					DataSet holdingDataSet = InvariantCulture.NewDataSet( null );

					holdingDataSet.Merge(
						_completeDataSource.Tables[CustomGroupingEntity._TableName].Select( String.Format(
							new DataSetExpressionFormatter(), "{0:@} = {1}",
							CustomGroupingEntity.CustomGroupingKey, currentRowGrainID ) ) );
					_localDataSource.Merge( holdingDataSet );
				}
			}

			// Changes are set back
			SetDirty( false );

			return base.OnUndo();
		}

		#endregion

		private void ValidateDatasource()
        {
	        // A null datasource is accepted, and so is one holding the grouping table. Any other
	        // dataset throws right away instead of failing later at first use.
	        if (_completeDataSource == null || _completeDataSource.Tables.Contains(CustomGroupingEntity._TableName))
                return;
            
            // Validate the datasource has the required tables.
            throw new Exception( "The datasource does not contain one of the required table for the display." );
        }

		/// <summary>
		/// Rebuilds the local set with only the groupings of the current custom field. The Select
		/// result is merged through a holding dataset because DataSet.Merge takes an array of rows
		/// there, and it keeps the local table's schema intact.
		/// </summary>
		private void RefreshLocalDataSource()
		{
			_localDataSource.Clear();

			DataSet holdingDataSet = InvariantCulture.NewDataSet( null );
			holdingDataSet.Merge( _completeDataSource.Tables[CustomGroupingEntity._TableName].Select( String.Format(
				new DataSetExpressionFormatter(), "{0:@} = {1}",
				CustomGroupingEntity.CustomFieldKey, _customFieldKey ) ) );
			_localDataSource.Merge( holdingDataSet );
			SetDirty( false );
		}

		/// <summary>
		/// Copies the local working set back into the caller's complete dataset. Rows still in the
		/// Added state are deleted from the complete set first, so a row added there earlier and
		/// then undone locally does not linger after the merge. The merge then brings in every
		/// local row, so this also runs after a delete to push the deletion through.
		/// </summary>
		private void SaveLocalDataSource()
		{
			// Remove new rows from the complete dataset before merging changes
			// to the local dataset.  This will guarentee that the complete dataset
			// will only receive rows that have been saved.
			DataRow[] newRows = _completeDataSource.Tables[CustomGroupingEntity._TableName].Select(
				"", "", DataViewRowState.Added );

			foreach ( DataRow newRow in newRows )
			{
				newRow.Delete();
			}

			_completeDataSource.Merge( _localDataSource );
			SetDirty( false );
		}

		#region Event Handlers
		private void CustomFieldGroupingSetupControl_ColumnChanged(
			object sender, DataColumnChangeEventArgs e )
		{
			// Clear errors on the corresponding datarow.  We will just recheck all the data on save.
			e.Row.SetColumnError( e.Column, "" );
			SetDirty( true );
		}
		#endregion

		#region Member Data
		private DataSet _completeDataSource;
		private readonly DataSet _localDataSource;

		// Had to separate these out from the ones in the parent class because
		// in this setup form, the list and detail source are different
		// and bound to different tables.
		private BindingManagerBase _itemBindingManager;
		#endregion
		
	}
}

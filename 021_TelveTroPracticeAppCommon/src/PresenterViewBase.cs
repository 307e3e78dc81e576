namespace TelveTro.Practice.AppCommon
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.CommonShell;
    using TelveTro.Common.Controls.SmartControls.UserControl;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.SmartParts;
   
    /// <summary>
    /// The base presenter for UberDataSet based presenters.
    /// </summary>
    [CLSCompliant(false)]
    public class PresenterViewBase : PresenterBase
    {
        #region Local Variables
        /// <summary>
        /// Uber DataSet between Presenter And View
        /// </summary>
        protected DataSet _uberDataSet;

        /// <summary>
        /// Primary table name
        /// </summary>
        protected string _primaryTableName;

        /// <summary>
        /// Primary key field name
        /// </summary>
        protected string _primaryKeyFieldName;

        /// <summary>
        /// Determines if newly added objects should always have thier rows modified (changed state)
        /// </summary>
        protected bool _forceUnchangedRowsToBeModified;

        /// <summary>
        /// Determine if we should be calling DataSetTools.BeginEdit and DataSetTools.EndEdit
        /// </summary>
        protected bool _invokeBeginOrEndEdit;

        /// <summary>
        /// Determines if the user was prompted to save
        /// </summary>
        private PromptForSaveResult _promptForSaveReturnValue = PromptForSaveResult.NotNeeded;

        private ICommonDataAdapter _cdaForLoads;

        private ICommonDataService _dataServiceForUpdates;
        
        /// <summary>
        /// A value used to specify whether or not to use the UberDataSet.IsDirty 
        /// property to determine if the presenter's data exists in a dirty state.
        /// </summary>
        private bool _useUberDataSetDirty = true;

        /// <summary>
        /// Flag indicating whether the associated 'View' is in a dirty state.
        /// </summary>
        private bool _isDirty = false;

        #endregion // Local Variables

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenterViewBase"/> class.
        /// </summary>
        /// <param name="smartPart">The view driven by this presenter.</param>
        public PresenterViewBase(SmartUserControl smartPart)
            : base(smartPart)
        {
            _forceUnchangedRowsToBeModified = true;
            _invokeBeginOrEndEdit = true;
        }
        #endregion // Construction

        #region Events
        /// <summary>
        /// The event generated when a save is requested
        /// </summary>
        public event CancelEventHandler Saving;
        #endregion // Events

        #region Public Properties
        /// <summary>
        /// Uber dataset to be edited
        /// </summary>
        [State("DataSet")]
        public DataSet UberDataSet
        {
            protected get { return _uberDataSet; }
            set { _uberDataSet = value; }
        }

        /// <summary>
        /// The primary table name
        /// </summary>
        public string PrimaryTableName
        {
            get { return _primaryTableName; }
            set { _primaryTableName = value; }
        }

        /// <summary>
        /// The primary key field name in the primary table
        /// </summary>
        public string PrimaryKeyFieldName
        {
            get { return _primaryKeyFieldName; }
            set { _primaryKeyFieldName = value; }
        }

        /// <summary>
        /// Flag indicating whether the associated 'View' is in a dirty state.
        /// </summary>
        public virtual bool IsDirty
        {
            // Setting IsDirty makes the manual flag win until ResetUseUberDataSetForIsDirty is
            // called; until then the rows are scanned.
            get 
            { 
                if (!_useUberDataSetDirty)
                {
                    return _isDirty;
                }

                // Throws if _uberDataSet is null while row scanning is in use.
                foreach (DataTable table in _uberDataSet.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // A deleted row has neither a Current nor a Proposed version, so it is
                        // counted here.
                        if (row.RowState == DataRowState.Deleted)
                        {
                            return true;
                        }

                        // Rows being edited hold a Proposed version, so it is checked as well as
                        // Current to catch edits not yet ended.
                        if (DetermineRowModified(DataRowVersion.Proposed, row, table))
                        {
                            return true;
                        }

                        if (DetermineRowModified(DataRowVersion.Current, row, table))
                        {
                            return true;
                        }
                    }
                }
                
                return false; 
            }
            set
            {
                _isDirty = value;

                // Any assignment, even false, switches IsDirty to the manual flag.
                _useUberDataSetDirty = false;
            }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Save method.  This performs the needed steps before a save request,
        /// performs the update to the DB if necessary and handles post save processing.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            CancelEventArgs e = new CancelEventArgs();
            // A Saving subscriber can cancel the save; nothing is prepared or written in that
            // case.
            OnSaving(e);
            if (e.Cancel)
            {
                return false;
            }

            PrepareDataForSave();

            if (_invokeBeginOrEndEdit)
            {
                // Ends pending row edits before HasChanges is checked, so edits still in progress
                // are counted; with _forceUnchangedRowsToBeModified unchanged rows may be marked
                // modified.
                DalUtilityMethods.PerformDataSetAction(ServiceManager.CurrentDataService,
                                                       _uberDataSet,
                                                       DalUtilityMethods.DataSetActions.EndEdit,
                                                       _forceUnchangedRowsToBeModified);
            }

            // With no changes the database step is skipped, but the success handling and
            // ClearDirty below still run.
            if (_uberDataSet.HasChanges())
            {
                // Old row errors are cleared so that HasErrors after the update shows only errors
                // from this save.
                DataSetTools.ClearErrors(_uberDataSet);

                try
                {
                    DoActualDBSave();
                }
                catch (Exception ex)
                {
                    // Any exception from the update is only shown as a message and reported as
                    // false; dirty state is kept.
                    MessageBox.Show(ex.Message);
                    return false;
                }

                // Per-row errors coming back from the data service do not throw; they are found
                // here and reported.
                if (_uberDataSet.HasErrors)
                {
                    HandleFailedSave();
                    return false;
                }
                else
                {
                    // Ensure lists are updated.
                    ListFacade.Instance.ReloadLists(_uberDataSet);
                }
            }

            HandleSuccesfulSave();

            // This only clears the manual flag; while row scanning is in use IsDirty still depends
            // on the rows' state.
            ClearDirty();

            return true;
        }

        /// <summary>
        /// Used to specify whether or not to use the UberDataSet.IsDirty property to
        /// determine if the presenter's data exists in a dirty state.
        /// </summary>
        public void ResetUseUberDataSetForIsDirty()
        {
            _useUberDataSetDirty = true;
        }

        /// <summary>
        /// Clears the dirty flag.
        /// </summary>
        public void ClearDirty()
        {
            _isDirty = false;
        }

        #endregion // Public Methods

        #region Protected Properties

        /// <summary>
        /// Common Data Adapter for Loading Data for this form.  References UberDataSet.
        /// This inserts a uniform relationship between the loaded data retrieved in this
        /// UI thread and the data service running in a separate thread used for loading data and updating data.
        /// </summary>
        protected ICommonDataAdapter CDAForLoads
        {
            get
            {
                if (_cdaForLoads == null)
                {
                    InitializeCDAForLoads();
                }

                return _cdaForLoads;
            }
            set
            {
                _cdaForLoads = value;
            }
        }

        /// <summary>
        /// Has the CDAForLoads been created?
        /// </summary>
        protected bool IsCDAForLoadsNull
        {
            get { return _cdaForLoads == null;}
        }

        /// <summary>
        /// The data service used behind the scenes for updates.
        /// </summary>
        protected ICommonDataService DataServiceForUpdates
        {
            get
            {
                if (_dataServiceForUpdates == null)
                {
                    InitializeDataServiceForUpdates();
                }

                return _dataServiceForUpdates;
            }
        }

        /// <summary>
        /// The results from the Prompt For Save prompt
        /// </summary>
        protected PromptForSaveResult PromptForSaveReturnValue
        {
            get { return _promptForSaveReturnValue; }
        }

        #endregion // Protected Properties

        #region Protected Methods
        /// <summary>
        /// Override to initialize the Common Data Adapter for loads
        /// </summary>
        protected virtual void InitializeCDAForLoads()
        {
        }

        /// <summary>
        /// Initializes the Common Data Service used for updates.
        /// </summary>
        private void InitializeDataServiceForUpdates()
        {
            _dataServiceForUpdates = ServiceManager.CurrentDataService;
        }

        /// <summary>
        /// Performs the actual save to the DB by wrapping the UberDataSet in a suitable collection
        /// and passing it to the data service underlying this class.
        /// </summary>
        protected virtual void DoActualDBSave()
        {
            // Create a new copy of our data to isolate actual save.
            DataSet changedData = _uberDataSet.Copy();

            // The update runs against a copy, so the bound dataset stays untouched while the
            // service works on it.
            DataServiceForUpdates.Update2(changedData);
            
            // Clearing and merging back takes in values the update set, such as keys and version
            // columns; columns not already in the schema are dropped.
            _uberDataSet.Clear();
            _uberDataSet.Merge(changedData, false, MissingSchemaAction.Ignore);

            foreach (DataTable table in _uberDataSet.Tables)
            {
                // Row errors are copied back table by table, matched by table name, so
                // HandleFailedSave can read them from the bound dataset.
                DataSetTools.SetExtendedRowErrors(table, changedData.Tables[table.TableName]);
            }
        }

        /// <summary>
        /// Event firing for Saving event
        /// </summary>
        protected virtual void OnSaving(CancelEventArgs e)
        {
            if (Saving != null)
                Saving(this, e);
        }

        /// <summary>
        /// Used to refresh a view based on data that has been loaded.
        /// </summary>
        /// <param name="refreshData"></param>
        protected virtual void RefreshView(bool refreshData)
        {
        }

        /// <summary>
        /// Handles failed saves.  Pulls errors out of the failed records and notifies the user.
        /// </summary>
        protected virtual void HandleFailedSave()
        {
            HandleFailedSave(_uberDataSet);
        }

        /// <summary>
        /// Handles failed saves.  Generic for supplied dataset.  Pulls errors out of the failed records and notifies the user.
        /// </summary>
        protected virtual void HandleFailedSave(DataSet dataSet)
        {
            if (dataSet.HasErrors)
            {
                StringBuilder errorLog = new  StringBuilder();

                foreach (DataTable dataTable in dataSet.Tables)
                {
                    if (dataTable.HasErrors)
                    {
                        DataRow[] detailRowsInError = dataTable.GetErrors();

                        foreach (DataRow rowInError in detailRowsInError)
                        {
                            DataColumn[] columns = rowInError.GetColumnsInError();

                            foreach (var dataColumn in columns)
                            {
                                // A subclass can claim a column error through
                                // HandleFailedSaveMessage; a true result leaves it out of the
                                // message.
                                if (!HandleFailedSaveMessage(dataColumn.ColumnName, rowInError.GetColumnError(dataColumn.ColumnName)))
                                {
                                    string error = rowInError.GetColumnError(dataColumn.ColumnName);
                                    // An empty error text gets the column name in front of it; a
                                    // non-empty one is written on its own.
                                    if (string.IsNullOrEmpty(error))
                                    {
                                        errorLog.AppendFormat(
                                            Formatter.CurrentCulture,
                                            "{0} : {1} \r\n",
                                            dataColumn.ColumnName,
                                            error);
                                    }
                                    else
                                    {
                                        errorLog.AppendFormat(
                                            Formatter.CurrentCulture,
                                            "{0}\r\n",
                                            error);
                                    }
                                }
                            }

                            // Row-level errors are handled apart from column errors, so one row
                            // can add several lines.
                            if (rowInError.RowError.Trim().Length > 0)
                            {
                                //Add in any handling here.  Some of the data handlers are doing this
                                //for us already and since its a built in framework there is no way
                                //to differentiate between YOUR error and the DH error.
                                if (!HandleFailedSaveMessage(String.Empty, rowInError.RowError))
                                {
                                    errorLog.Append(rowInError.RowError + "\r\n");
                                }

                            }
                        }
                    }
                }

                string message = errorLog.ToString();

                // If every error was claimed by an override, no message box appears, though the
                // save is still reported as failed.
                if (!string.IsNullOrEmpty(message))
                {
                    _ = MessageBox.Show(
                                    this.SmartPart,
                                    AppCommonStrings.PresenterViewBase_HandleFailedSavePrompt +
                                    Environment.NewLine + message,
                                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Allows a failed save messages to be overridden, and performs the actual override if necessary.
        /// </summary>
        /// <param name="column">Column containing the error.</param>
        /// <param name="errorMessage">The error message for the column.</param>
        /// <returns>Returns whether or not the error message should be displayed.</returns>
        protected virtual bool HandleFailedSaveMessage(string column, string errorMessage)
        {
            return false;
        }

        /// <summary>
        /// Determines whether or not to prompt the user to save the record
        /// </summary>
        protected void PromptForSave()
        {
            //The prompt is shown on a separate thread and this call waits for it to finish.
            Thread promptThread = new Thread(PromptToSaveRecord);
            // Join blocks the calling thread until the prompt closes, so PromptForSaveReturnValue
            // is set once this returns.
            promptThread.Start();
            promptThread.Join();
        }

        /// <summary>
        /// Resets the prompt for save flag
        /// </summary>
        protected void ResetPromptForSaveResult()
        {
            _promptForSaveReturnValue = PromptForSaveResult.NotNeeded;
        }

        /// <summary>
        /// Forces the current control to go through it's validation.
        /// </summary>
        protected void ValidateCurrentControl()
        {
            // Only the active smart part of the "detailWorkspace" workspace is validated.
            IWorkspace detailWorkspace = WorkItem.Workspaces["detailWorkspace"];

            if (detailWorkspace != null)
            {
                ContainerControl currentControl = detailWorkspace.ActiveSmartPart as ContainerControl;

                if (currentControl != null)
                {
                    currentControl.Validate();
                }
            }
        }

        /// <summary>
        /// Prompts the user and ensures the save occurred.
        /// 
        /// This is called when the user wants to move to a different record.
        /// </summary>
        /// <returns>True if save succeeded or user opted not to save, false otherwise</returns>
        protected internal virtual bool OkayToLeaveCurrentRecord()
        {
            //Since we are a base implementation, we will always return true
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines if the row is modified
        /// </summary>
        /// <param name="version">The version to compare to</param>
        /// <param name="row">Proposed DataRow to be analyzed</param>
        /// <param name="table">The table containing the row</param>
        /// <returns>True if the row has been modified</returns>
        private static bool DetermineRowModified(DataRowVersion version, DataRow row, DataTable table)
        {
            // A row without the asked version, for example one with no edit in progress for
            // Proposed, counts as unchanged.
            if (!row.HasVersion(version))
            {
                return false;
            }

            // Added rows have no Original version, so they are compared to the columns' default
            // values instead; an added row with every column at its default counts as clean.
            if (!row.HasVersion(DataRowVersion.Original))
            {
                foreach (DataColumn column in table.Columns)
                {
                    // Any column whose name contains "Version" is left out, so a value that
                    // changes on every save does not mark the row dirty.
                    if (!column.ColumnName.Contains("Version"))
                    {
                        if (!row.HasVersion(DataRowVersion.Default) || !row[column, version].Equals(column.DefaultValue))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            foreach(DataColumn column in table.Columns)
            {
                if (!column.ColumnName.Contains("Version"))
                {
                    if (!row[column, version].Equals(row[column, DataRowVersion.Original]))
                    {
                        // A change from DBNull to the column's default value does not count as a
                        // change.
                        if (!(row[column, DataRowVersion.Original] == DBNull.Value && row.HasVersion(DataRowVersion.Default) && row[column, version].Equals(column.DefaultValue)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Prompt Method
        /// </summary>
        private void PromptToSaveRecord()
        {
            // Runs on the prompt thread; a clean view needs no prompt.
            if (!IsDirty)
            {
                _promptForSaveReturnValue = PromptForSaveResult.NotNeeded;
                return;
            }

            DialogResult result = MessageBox.Show(
                WorkItem.State["ParentForm"] as Form,
                AppCommonStrings.PresenterViewBase_SaveRecordPrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                _promptForSaveReturnValue = PromptForSaveResult.Yes;
            }
            else if (result == DialogResult.No)
            {
                _promptForSaveReturnValue = PromptForSaveResult.No;
            }
            else if (result == DialogResult.Cancel)
            {
                _promptForSaveReturnValue = PromptForSaveResult.Cancel;
            }
            else
            {
                // Any other dialog result counts as no prompt needed.
                _promptForSaveReturnValue = PromptForSaveResult.NotNeeded;
            }
        }

        /// <summary>
        /// Prompt for Save Results
        /// </summary>
        protected enum PromptForSaveResult
        {
            /// <summary>
            /// Yes
            /// </summary>
            Yes,

            /// <summary>
            /// No
            /// </summary>
            No,

            /// <summary>
            /// Cancel
            /// </summary>
            Cancel,
            
            /// <summary>
            /// Not Needed
            /// </summary>
            NotNeeded
        }

        #endregion
    }
}

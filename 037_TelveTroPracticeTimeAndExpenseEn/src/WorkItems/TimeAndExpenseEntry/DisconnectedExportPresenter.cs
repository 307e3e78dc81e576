/*
 * Lists the signed-in staff member's unbilled remote time entries in a grid view and lets the user
 * pick some of them. The picked entries are exported either to a POD web service or as a .pod XML
 * file in an application data folder, and are then saved as exported in the database. Assigning
 * the view attaches the presenter to its events. LoadView builds the service and the background
 * worker and sets up the filter, whose apply event loads the data. An export click picks a unique
 * file path and runs ExportSheetEntries on the worker while a modal progress dialog is shown; the
 * completion handler reports the returned status and reloads unless the user canceled.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using TelveTro.Common.WebService;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class DisconnectedExportPresenter
    {
        /// <summary>
        /// The attached view, assigned through DisconnectedExportView, which also wires its events.
        /// </summary>
        IDisconnectedExportView _disconnectedExportView;
        /// <summary>
        /// Entries currently shown. The list is replaced on every reload and is read by
        /// select/deselect, the export button check and the export itself.
        /// </summary>
        ModelList<DisconnectedExportSheetEntry> _dataSource;
        /// <summary>
        /// Created in LoadView; used for the upload and aborted when the progress dialog is
        /// canceled.
        /// </summary>
        RemoteTimeEntryPodService _podService;
        /// <summary>
        /// Also created in LoadView, so the export click handler assumes the view has already
        /// loaded.
        /// </summary>
        BackgroundWorker           _exportSheetEntryWorker;
        /// <summary>
        /// Replaced on each export click; RunWorkerCompleted reads its DialogResult to tell a
        /// cancel from a finished run.
        /// </summary>
        ProgressIndicatorDialog     _progressDialog;
        /// <summary>
        /// Loaded in the view setter and compared by reference in SetRunningTimeState, so it must
        /// stay the same instance that rows were given.
        /// </summary>
        protected Image             _transmittedEntryImage;
        protected Image             _runningTimerImage;

        #region Properties
        /// <summary>
        /// Gets or sets the view this presenter is controlling for the presenter
        /// </summary>
        public IDisconnectedExportView DisconnectedExportView
        {
            get => _disconnectedExportView;
            set
            {
                // Passing null detaches these handlers from the view currently held, before the
                // field is cleared.
                if (value == null)
                {
                    _disconnectedExportView.ExportButtonClicked -= _disconnectedExportView_ExportButtonClicked;
                    _disconnectedExportView.LoadView -= _disconnectedExportView_LoadView;
                    _disconnectedExportView.ShowExportedRowsChanged -= _disconnectedExportView_ShowExportedRowsChanged;
                    _disconnectedExportView.SelectAllButtonClicked -= _disconnectedExportView_SelectAllButtonClicked;
                    _disconnectedExportView.DeselectAllButtonClicked -= _disconnectedExportView_DeselectAllButtonClicked;
                    _disconnectedExportView.AfterCellUpdate -= _disconnectedExportView_AfterCellUpdate;
                    _disconnectedExportView.InitializeRow -= _disconnectedExportView_InitializeRow;
                }

                _disconnectedExportView = value;

                if (_disconnectedExportView != null)
                {
                    _disconnectedExportView.ExportButtonClicked += _disconnectedExportView_ExportButtonClicked;
                    _disconnectedExportView.LoadView += _disconnectedExportView_LoadView;
                    _disconnectedExportView.ShowExportedRowsChanged += _disconnectedExportView_ShowExportedRowsChanged;
                    _disconnectedExportView.SelectAllButtonClicked += _disconnectedExportView_SelectAllButtonClicked;
                    _disconnectedExportView.DeselectAllButtonClicked += _disconnectedExportView_DeselectAllButtonClicked;
                    _disconnectedExportView.DataRefreshRequested += _disconnectedExportView_DataRefreshRequested;
                    _disconnectedExportView.AfterCellUpdate += _disconnectedExportView_AfterCellUpdate;
                    _disconnectedExportView.InitializeRow += _disconnectedExportView_InitializeRow;
                }

                // Both row-selector images are reloaded on every assignment, including null.
                _transmittedEntryImage = Loader.LoadImage( "TransmittedEntry", TelveTro.Common.ResourceLoader.ImageTypes.Image );
                _runningTimerImage = Loader.LoadImage( "Timers", TelveTro.Common.ResourceLoader.ImageTypes.Image );
            }
        }
        #endregion

        /// <summary>
        /// Grid rows get their transmitted and running-timer markers as the grid initializes them.
        /// </summary>
        private void _disconnectedExportView_InitializeRow( object sender , InitializeRowEventArgs e ) { FormatRow( e.Row ); }

        /// <summary>
        /// A cell edit can change a row's Selected value, so the export button state is recomputed
        /// after every edit.
        /// </summary>
        private void _disconnectedExportView_AfterCellUpdate( object sender , CellEventArgs e ) { ToggleExportButton(); }

        /// <summary>
        /// Reloads with the filter the filter control currently points at.
        /// </summary>
        private void _disconnectedExportView_DataRefreshRequested( object sender , EventArgs e ) { RefreshData(); }

        /// <summary>
        /// Clears Selected on every loaded row, so the following button check always disables
        /// export.
        /// </summary>
        private void _disconnectedExportView_DeselectAllButtonClicked( object sender , EventArgs e )
        {
            foreach (DisconnectedExportSheetEntry dataSourceRow in _dataSource)
            {
                dataSourceRow.Selected = false;
            }
            ToggleExportButton();
        }

        /// <summary>
        /// Selects every loaded row except those with a running timer (TimerKEY set). Those rows
        /// are also locked against editing in SetRunningTimeState.
        /// </summary>
        private void _disconnectedExportView_SelectAllButtonClicked( object sender , EventArgs e )
        {
            foreach (var dataSourceRow in _dataSource)
            {
                if(!dataSourceRow.TimerKEY.HasValue)
                    dataSourceRow.Selected = true;
            }
            ToggleExportButton();
        }

        /// <summary>
        /// Switching whether exported rows are shown changes the base query in LoadSheetEntryData,
        /// so the list is reloaded.
        /// </summary>
        private void _disconnectedExportView_ShowExportedRowsChanged( object sender , EventArgs e ) { RefreshData(); }

        /// <summary>
        /// Must run before any export click, because it creates the POD service and the
        /// BackgroundWorker that the export, cancel and upload paths use.
        /// </summary>
        private void _disconnectedExportView_LoadView( object sender , EventArgs e )
        {
            _podService = new RemoteTimeEntryPodService();

            // The worker runs ExportSheetEntries off the UI thread. Supporting cancellation lets
            // the progress dialog's cancel raise CancellationPending.
            _exportSheetEntryWorker = new BackgroundWorker();
            _exportSheetEntryWorker.DoWork += _exportSheetEntryWorker_DoWork;
            _exportSheetEntryWorker.RunWorkerCompleted += _exportSheetEntryWorker_RunWorkerCompleted;
            _exportSheetEntryWorker.WorkerSupportsCancellation = true;

            // Loads the Sheet_Entry filter list keyed by the grid settings key, defaulting to the
            // current period range. Applying a filter calls FilterSingleLine_ApplyFilter.
            DisconnectedExportView.FilterSingleLine.LoadFilter( new LoadFilterArgs
                                                                {
                                                                    FilterListName = "Sheet_Entry",
                                                                    ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                                                                    FilterSettings = new CommonFilterSettings( _disconnectedExportView.GridSettings.Key ),
                                                                    DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
                                                                                      {
                                                                                          FilterBaseTypeId = (int) FilterBaseTypes.PeriodRange,
                                                                                          FilterRangeTypeId = (int)FilterRangeTypes.CurrentPeriod
                                                                                      }
                                                                } );

            // Raises the apply event straight away, so the first data load happens when the view
            // loads.
            DisconnectedExportView.FilterSingleLine.FireRaiseApplyFilterEvent( true );
        }

        /// <summary>
        /// Unlike FilterSingleLine_ApplyFilter, this reload reads the control's current filter ID
        /// rather than event arguments.
        /// </summary>
        private void RefreshData()
        {
            FilterConfigurationDataSet.FilterRow selectedFilter =
                    _disconnectedExportView.FilterSingleLine.CurrentFilterDataSet.Filter.FindByFilterID( _disconnectedExportView
                                    .FilterSingleLine.CurrentFilterID );
            Expression filterExpression = null;
            // The stored filter is turned into an expression and wrapped as a SheetEntryKey
            // membership test. If the current ID matches no filter row, the expression stays null
            // and LoadSheetEntryData applies only its base restrictions.
            if( selectedFilter != null )
            {
                filterExpression = ServiceManager.CurrentDataService.FilterToExpression( selectedFilter );
                filterExpression = Fields.SheetEntryKey.In( filterExpression );
            }

            _dataSource                                 =   LoadSheetEntryData( filterExpression );

            // The view gets the new list before the button check, which reads the same
            // _dataSource.
            DisconnectedExportView.DataSource           =   _dataSource;
            ToggleExportButton();
        }

        /// <summary>
        /// Group-by header rows carry no entry and are left alone. Every data row must be bound to
        /// a DisconnectedExportSheetEntry, or an ArgumentException is thrown.
        /// </summary>
        private void FormatRow( UltraGridRow gridRow )
        {
            if ( gridRow.IsGroupByRow ) return;

            var disconnectedSheetEntry = gridRow.ListObject as DisconnectedExportSheetEntry;
            if( disconnectedSheetEntry == null )
            {
                throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
            }

            // Order matters: the transmitted marker is set first and SetRunningTimeState may
            // overwrite it. A row that is both exported and timed therefore shows the timer image
            // and is read-only.
            SetTransmittedState( disconnectedSheetEntry , gridRow );

            SetRunningTimeState( disconnectedSheetEntry , gridRow );
        }

        /// <summary>
        /// Runs on the worker thread. The argument is the path from GetExportFilePath, and the
        /// returned PODServiceReturn becomes e.Result.
        /// </summary>
        private void _exportSheetEntryWorker_DoWork( object sender, DoWorkEventArgs e ) { e.Result = ExportSheetEntries( (string)e.Argument ); }

        private void _exportSheetEntryWorker_RunWorkerCompleted( object sender,RunWorkerCompletedEventArgs e )
        {
            // An exception thrown in the worker becomes an UnexpectedError status carrying the
            // exception message, so it is shown the same way as a service failure.
            PODServiceReturn result = e.Error != null
                                          ? RemoteTimeEntryPodService.CreatePodServiceReturn( (int)RemoteTimeEntryPodService.PodServiceStatus.UnexpectedError,
                                                                                              e.Error.Message )
                                          : e.Result as PODServiceReturn;

            //Only process result if progress dialog was closed by a completed task or incorrectly as a cancel. Otherwise cancel was selected
            if( _progressDialog.DialogResult != DialogResult.Cancel )
            {
                // OK is set here so the modal display started by the export click ends as a
                // completed run.
                _progressDialog.DialogResult = DialogResult.OK;

                // Success gets a plain confirmation. Any other code, such as PartialSave,
                // UnexpectedError or a failed upload, shows the status description and numeric
                // code as a warning.
                if( result.Status.Code == (int)RemoteTimeEntryPodService.PodServiceStatus.Success )
                {
                    MessageBox.Show( _disconnectedExportView.FindForm(),
                                     TimeAndExpenseEntryStrings.DisconnectedExportPresenter_RemoteEntriesTransmittedSuccessfullyPrompt,
                                     BrandManager.GetProductName( Formatter.CurrentUICulture ) );
                }
                else
                {
                    MessageBox.Show( _disconnectedExportView.FindForm(),
                                     StringFormatter.Format( TimeAndExpenseEntryStrings.DisconnectedExportPresenter__RemoteEntriesTransmitFailurePrompt,
                                                             result.Status.Description , Formatter.FormatInteger( result.Status.Code, Formatter.CurrentCulture, false ) ) ,
                                     BrandManager.GetProductName( Formatter.CurrentUICulture ) , MessageBoxButtons.OK ,
                                     MessageBoxIcon.Exclamation );
                }

                // Reloads so rows just saved as ExportedRemoteStandard drop out of the list, or
                // stay with the transmitted marker when exported rows are shown.
                RefreshData();
            }
        }

        /// <summary>
        /// Two guards stop overlapping exports: a busy worker shows an information message, and a
        /// still-visible progress dialog makes the click do nothing.
        /// </summary>
        private void _disconnectedExportView_ExportButtonClicked(object sender, EventArgs e)
        {
            if( _exportSheetEntryWorker.IsBusy )
            {
                MessageBox.Show( _disconnectedExportView.FindForm(),
                                 TimeAndExpenseEntryStrings.DisconnectedExportPresenter_ExportIsBusyErrorPrompt,
                                 BrandManager.GetProductName( Formatter.CurrentUICulture ),
                                 MessageBoxButtons.OK, MessageBoxIcon.Information );
                return;
            }
            // The previous dialog is unhooked from progressDialog_Canceled and disposed before a
            // new one is built.
            if( _progressDialog != null )
            {
                if( _progressDialog.Visible ) return;
                _progressDialog.Canceled -= progressDialog_Canceled;
                _progressDialog.Dispose();
            }

            _progressDialog = new ProgressIndicatorDialog( BrandManager.GetProductName( Formatter.CurrentUICulture ) );
            _progressDialog.AllowCancel = true;
            // The status text follows the configured destination, web service or network folder.
            // ExportSheetEntries and GetExportFilePath branch on the same setting.
            _progressDialog.StatusMessage = PracticeAppConfigFile.RemoteTimeEntrySendToPodService
                                                ? TimeAndExpenseEntryStrings.
                                                      DisconnectedExportPresenter_TransmittingToWebServiceStatusMsg
                                                : TimeAndExpenseEntryStrings.
                                                      DisconnectedExportPresenter_TransmittingToNetworkFolderStatusMsg;
            _progressDialog.Canceled += progressDialog_Canceled;

            // A null path means the export folder could not be created and the user has already
            // been told, so neither the worker nor the dialog is started.
            var exportDataPath  =   GetExportFilePath();
            if( exportDataPath != null )
            {
                // The worker is started before ShowDialog because ShowDialog blocks this handler
                // until the dialog closes. RunWorkerCompleted runs while the dialog is open and
                // ends it.
                _exportSheetEntryWorker.RunWorkerAsync( exportDataPath );
                _progressDialog.ShowDialog( _disconnectedExportView.FindForm() );
            }
        }

        /// <summary>
        /// Aborts any running upload through the POD service and flags the worker. It then sets
        /// Cancel so RunWorkerCompleted skips its messages and reload. ExportSheetEntries checks
        /// the flag once, just before uploading.
        /// </summary>
        private void progressDialog_Canceled( object sender , EventArgs e )
        {
            _podService.Abort();
            _exportSheetEntryWorker.CancelAsync();
            _progressDialog.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Export is enabled only when data is loaded and at least one row has Selected set. For
        /// example, after Select All on a list where every row has a running timer, it stays
        /// disabled.
        /// </summary>
        private void ToggleExportButton()
        {
            if ( _dataSource != null && _dataSource.Any( dese => dese.Selected ) )
                _disconnectedExportView.ExportButtonEnabled = true;
            else
                _disconnectedExportView.ExportButtonEnabled = false;
        }

        /// <summary>
        /// Exported rows get the transmitted image and description. Every other row has both
        /// cleared, which also wipes markers left from an earlier pass over the same grid row.
        /// </summary>
        private void SetTransmittedState( TimeEntry_SheetEntryModel disconnectedSheetEntry , UltraGridRow row )
        {
            if ( disconnectedSheetEntry.SheetEntryType == SheetEntryType.ExportedRemoteStandard )
            {
                row.RowSelectorAppearance.Image = _transmittedEntryImage;
                row.Description = TimeAndExpenseEntryStrings.DisconnectedExportPresenter_TransmittedRowDescription;
            }
            else
            {
                row.RowSelectorAppearance.Image = null;
                row.Description = string.Empty;
            }
        }

        // This method indicates visually if a row has a running timer.

        private void SetRunningTimeState( TimeEntry_SheetEntryModel disconnectedSheetEntry , UltraGridRow row )
        {
            // A running timer takes precedence: its image and description replace the transmitted
            // ones, and the row is locked against editing. Without a timer, the row is cleared
            // only if it does not show the transmitted image, so SetTransmittedState's marker
            // survives.
            if( disconnectedSheetEntry.TimerKEY != null )
            {
                row.RowSelectorAppearance.Image = _runningTimerImage;
                row.Description = TimeAndExpenseEntryStrings.DisconnectedExportPresenter_RunningTimersRowDescription;
                row.Activation = Activation.NoEdit;
            }
            else
            {
                if( row.RowSelectorAppearance.Image != _transmittedEntryImage )
                {
                    row.RowSelectorAppearance.Image = null;
                    row.Description = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds an export DataSet from the selected rows and writes it as XML to exportDataPath.
        /// In web service mode it then uploads the file, and finally it saves the rows' new
        /// exported type. Expected outcomes come back as a PODServiceReturn status; exceptions
        /// reach RunWorkerCompleted as e.Error.
        /// </summary>
        private PODServiceReturn ExportSheetEntries(string exportDataPath)
        {
            // The invariant locale keeps the XML independent of the user's culture. The four
            // FillSchema calls add the empty tables that are looked up by name just below.
            DataSet exportData          =   new DataSet {Locale = CultureInfo.InvariantCulture};

            SheetEntryEntity.Instance.FillSchema( exportData , false );
            ProjectEntity.Instance.FillSchema( exportData , false );
            TaskEntity.Instance.FillSchema( exportData , false );
            IntegrationCustomValueEntity.Instance.FillSchema( exportData , false );

            DataTable timeEntryExportData       =   exportData.Tables["Sheet_Entry"];
            DataTable timeEntryProjectExportData    =   exportData.Tables["Project"];
            DataTable timeEntryProjTaskExportData   =   exportData.Tables["Task"];
            DataTable integrationCustomValueExportData = exportData.Tables["Integration_Custom_Value"];

            var commonDataService               =   ServiceManager.CurrentDataService;
            
            foreach (var dataSourceRow in _dataSource)
            {
                // Unselected rows are skipped, so an empty selection still writes a file holding
                // only empty tables.
                if(!dataSourceRow.Selected) continue;
                
                // The type is changed on the in-memory entry and committed with EndEdit before
                // ImportRow. The copy that is written and later saved therefore already carries
                // ExportedRemoteStandard.
                dataSourceRow.SheetEntryType        =   SheetEntryType.ExportedRemoteStandard;
                dataSourceRow.DataSourceRow.EndEdit();

                timeEntryExportData.ImportRow( dataSourceRow.DataSourceRow );

                // Custom values come from the Custom_Value table that LoadSheetEntryData merged
                // into the same DataSet as the entry rows. The null check covers a DataSet without
                // that table.
                var sheetEntryCustomData        =   dataSourceRow.DataSourceRow.Table.DataSet.Tables["Custom_Value"];

                if( sheetEntryCustomData != null )
                {
                    // Picks the custom value rows whose RowKey equals this entry's key.
                    var rows                    =   sheetEntryCustomData.Select( string.Format( new DataSetExpressionFormatter(),
                                                                                             "{0:@} = {1}" ,
                                                                                            CustomValueEntity.RowKey ,
                                                                                            dataSourceRow.SheetEntryKEY ) );
                    foreach (var row in rows)
                    {
                        // Each value is flattened into an Integration_Custom_Value row with a
                        // freshly allocated key. The row carries the field's description and type
                        // looked up from CustomField, plus the integration sheet entry table key.
                        var customField         =   commonDataService.QueryRow( Entities.CustomField
                                                                                        .Restrict( Fields.CustomFieldKey == (int)row[CustomValueEntity.CustomFieldKey] ) );
                        var intRow              =   integrationCustomValueExportData.NewRow();

                        intRow[IntegrationCustomValueEntity.IntegrationCustomValueKey] = commonDataService.AllocateUniqueIdentifier( IntegrationCustomValueEntity.Instance );
                        intRow[IntegrationCustomValueEntity.CustomFieldKey] = row[CustomValueEntity.CustomFieldKey];
                        intRow[IntegrationCustomValueEntity.CustomFieldDescription] = customField[CustomFieldEntity.Description];
                        intRow[IntegrationCustomValueEntity.CustomFieldTypeKey] = customField[CustomFieldEntity.CustomFieldTypeKey];
                        intRow[IntegrationCustomValueEntity.RowKey] = row[CustomValueEntity.RowKey];
                        intRow[IntegrationCustomValueEntity.CustomValue] = row[CustomValueEntity.CustomValue];
                        intRow[IntegrationCustomValueEntity.TableInformationKey] = TableInfo.IntegrationSheetEntry.TableInformationKey;

                        integrationCustomValueExportData.Rows.Add( intRow );
                    }
                }

                // Each project is exported once, together with all of its tasks. Rows.Find needs
                // the primary key set up by FillSchema; a second entry on the same project finds
                // the imported row and skips the import.
                if( dataSourceRow.ProjectView != null &&
                    timeEntryProjectExportData.Rows.Find( dataSourceRow.ProjectView.ProjectKEY ) == null )
                {
                    timeEntryProjectExportData.ImportRow( dataSourceRow.ProjectView.DataSourceRow );

                    foreach (var projectTask in dataSourceRow.ProjectView.TaskView)
                    {
                        timeEntryProjTaskExportData.ImportRow( projectTask.DataSourceRow );
                    }
                }
            }

            // Only the Sheet_Entry table is copied for the database save. It is copied before the
            // date columns of exportData are changed, so the save keeps the loaded date mode.
            var saveExportData          =   new DataSet { Locale = CultureInfo.InvariantCulture };
            saveExportData.Merge( timeEntryExportData );

            SetAllDatesToUnspecified(exportData);

            // In network-folder mode this file is the export itself and is left in place. In web
            // service mode it is only a staging copy, which is read back and deleted below.
            exportData.WriteXml( exportDataPath );
            if( PracticeAppConfigFile.RemoteTimeEntrySendToPodService )
            {
                // The file is read into a buffer sized to its length, then closed and deleted
                // before the upload starts.
                FileStream  stream      =   new FileStream( exportDataPath, FileMode.Open, FileAccess.Read, FileShare.Read );
                BinaryReader binReader  =   new BinaryReader( stream );
                byte[]      podData     =   new byte[stream.Length];
                int         binLength;

                do
                {
                    binLength           =   binReader.Read( podData, 0, (int)stream.Length );
                }
                while( stream.Length <= binLength );

                binReader.Close();
                stream.Close();
                DirectoryTools.DeleteFileSafely(exportDataPath);

                // If cancel was requested, nothing is uploaded and the entries are not saved.
                if (!_exportSheetEntryWorker.CancellationPending)
                {
                    PODServiceReturn status;

                    // A failed upload returns the service's own status unchanged.
                    if (!_podService.UploadProductData(podData, out status))
                    {
                        return status;
                    }

                    // A successful upload must return a checksum, which is passed to
                    // TransmissionReceived to confirm receipt. An empty checksum is treated as an
                    // unexpected error.
                    if (!string.IsNullOrEmpty(status.Checksum))
                    {
                        PODServiceReturn clearTransmission;

                        if (!_podService.TransmissionReceived(status.Checksum, out clearTransmission))
                        {
                            return clearTransmission;
                        }
                    }
                    else
                    {
                        return RemoteTimeEntryPodService
                            .CreatePodServiceReturn((int)RemoteTimeEntryPodService.PodServiceStatus.UnexpectedError,
                                TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_UnexpectedPodServiceErrorMessage);
                    }
                }
                else
                {
                    return RemoteTimeEntryPodService
                        .CreatePodServiceReturn((int) RemoteTimeEntryPodService.PodServiceStatus.CancelRequested,
                            TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_CanceledErrorMessage);
                }
            }

            // Saving stores the exported type for the selected rows. It is reached only after a
            // confirmed upload or, in folder mode, once the file is written. Row errors give
            // PartialSave, which RunWorkerCompleted shows as a failure.
            var result = commonDataService.Update(saveExportData);
            if (result.HasErrors)
            {
                return RemoteTimeEntryPodService
                    .CreatePodServiceReturn((int) RemoteTimeEntryPodService.PodServiceStatus.PartialSave,
                        TimeAndExpenseEntryStrings.DisconnectedExportPresenter_PartialSaveErrorMessage);
            }

            return RemoteTimeEntryPodService.CreatePodServiceReturn((int) RemoteTimeEntryPodService.PodServiceStatus.Success,
                TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_SuccessMessage);
        }

        /// <summary>
        /// Called by the filter control. The export button state is updated after the reload.
        /// </summary>
        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            // Builds the restriction from the filter event arguments rather than from the
            // control's current filter ID, then reloads and rechecks the export button.
            var restriction             =
                FilterTools.BuildSearchFilterRestriction( ServiceManager.CurrentDataService , Fields.SheetEntryKey , e );
            _dataSource                 =   LoadSheetEntryData( restriction );
            DisconnectedExportView.DataSource = _dataSource;
            ToggleExportButton();
        }

        /// <summary>
        /// Returns the signed-in staff member's unbilled entries of type RemoteStandard, narrowed
        /// by the optional filter expression. ExportedRemoteStandard entries are included too when
        /// the view shows exported rows.
        /// </summary>
        private ModelList<DisconnectedExportSheetEntry> LoadSheetEntryData( Expression singleFilterExpression )
        {
            var disconnectedExportSheetEntry            =   new ModelList<DisconnectedExportSheetEntry>();
            var moduleData                              =   TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();

            // The Custom_Value schema is added to the same DataSet, so merged custom values sit
            // beside Sheet_Entry, where ExportSheetEntries finds them through each entry row's
            // DataSet.
            CustomValueEntity.Instance.FillSchema( moduleData, false );

            IDataService    commonDataService           =   ServiceManager.CurrentDataService;
            ICommonDataAdapter dataAdapter              =   commonDataService.CreateDataAdapter(moduleData,
                                                                            "Sheet_Entry");

            // The query is built as (type clause) AND Billed = 0 AND StaffKey = current staff. The
            // OR of the two types is formed first so both AND conditions apply to either type.
            Expression entryQuery = Fields.SheetEntryTypeKey == SheetEntryType.RemoteStandard;
            
            if ( _disconnectedExportView.ShowExportedRows )
                entryQuery |= Fields.SheetEntryTypeKey == SheetEntryType.ExportedRemoteStandard;

            entryQuery = Expression.And(entryQuery, Fields.Billed == 0);
            entryQuery = Expression.And(entryQuery, Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey);

            if( !Equals( singleFilterExpression , null ) )
                entryQuery = Expression.And( entryQuery , singleFilterExpression );

            dataAdapter.Fill( moduleData , entryQuery );

            // Custom values are limited by a subquery on the same entryQuery, so only values
            // belonging to the loaded entries are merged.
            moduleData.Merge( commonDataService.QueryTable( "Custom_Value",
                Entities.CustomValue.Restrict( Fields.RowKey.In( Entities.SheetEntry.Restrict( entryQuery ).DropAllBut( Fields.SheetEntryKey ) ) ) ) );

            foreach( DataRow row in moduleData.Tables["Sheet_Entry"].Rows )
            {
              DisconnectedExportSheetEntry currentSheetEntryRow = new DisconnectedExportSheetEntry( row, ServiceManager.CurrentDataService ) { RegisterForFieldChanges = true };
              disconnectedExportSheetEntry.Add( currentSheetEntryRow );
            }

            return disconnectedExportSheetEntry;
        }

        /// <summary>
        /// Builds a unique .pod path named RemoteTimeEntry_&lt;catalog
        /// suffix&gt;_&lt;timestamp&gt;. It returns null, after warning the user, only when the
        /// folder-mode directory cannot be created.
        /// </summary>
        private string GetExportFilePath()
        {
            var timeNow         =   DateTime.Now;

            // The catalog suffix is the text after the last underscore, so a catalog named A_B
            // gives B. With no underscore, LastIndexOf gives -1 and Substring(0) keeps the whole
            // name. The timestamp goes down to milliseconds.
            var timeEntryExportFile    =   String.Format(CultureInfo.InvariantCulture, "RemoteTimeEntry_{0}_{1}",
                                                            ServiceManager.CurrentAuthorization.CatalogName.Substring(ServiceManager.CurrentAuthorization.CatalogName.LastIndexOf('_')+1),
                                                            timeNow.ToString("yyyyMMdd_HHmmssfff", CultureInfo.InvariantCulture));

            string dataPath, filePath;

            // Web service mode stages the file in the local user data folder, since the file is
            // deleted after upload. Folder mode writes to the export subfolder of the application
            // data path, creating it when missing.
            if(PracticeAppConfigFile.RemoteTimeEntrySendToPodService)
            {
                dataPath        =   AppConfigFile.LocalUserAppDataPath;
            }
            else
            {
                dataPath        =   Path.Combine(AppConfigFile.AppDataPath, TimeAndExpenseEntryStrings.DisconnectedExportPresenter_ExportDataPath);
                if(!Directory.Exists(dataPath))
                {
                    var createDir       =   DirectoryTools.CreateDirectorySafely( dataPath );
                    if( !createDir.Item1 )
                    {
                        MessageBox.Show( _disconnectedExportView.FindForm() , StringFormatter.Format(
                                        TimeAndExpenseEntryStrings.DisconnectedExportPresenter_ExportToTempPathFailed,
                                                 dataPath ,  createDir.Item2 ) ,
                                         BrandManager.GetProductName( Formatter.CurrentUICulture ) ,
                                         MessageBoxButtons.OK , MessageBoxIcon.Exclamation );
                        return null;
                    }
                }
            }

            filePath            =   String.Format(CultureInfo.InvariantCulture, "{0}\\{1}.pod", dataPath, timeEntryExportFile);

            // On a name clash, the counter is appended in parentheses before the extension, giving
            // name(1).pod, then name(2).pod, until a free name is found. The post-increment makes
            // the first try use 1.
            var fileCounter     =   1;
            while(File.Exists(filePath))
            {
                var newTimeEntryExportFile =   String.Format( CultureInfo.InvariantCulture, "{0}({1})" ,
                                                               timeEntryExportFile ,
                                                               Formatter.FormatInteger( fileCounter++, Formatter.CurrentCulture, true ) );

                filePath        =   String.Format(CultureInfo.InvariantCulture, "{0}\\{1}.pod", dataPath, newTimeEntryExportFile);
            }

            return filePath;
        }

        /// <summary>
        /// Only the column schema's mode changes, not the stored values. Columns in Utc or Local
        /// mode keep their mode.
        /// </summary>
        private static void SetAllDatesToUnspecified(DataSet timeEntryExportData)
        {
            //Go thru all tables in exportData
            foreach(DataTable dTable in timeEntryExportData.Tables)
            {
                //Go thru all columns to look for date fields
                foreach (DataColumn dCol in dTable.Columns)
                {
                    //If field is a date, then change it's type to Unspecified Date time
                    //This will correct sheet entry dates that were originally stored in the database back to their original values.
                    //This prevents the date field for sheet entries from being off by a period of the timezone offset.
                    if (dCol.DataType == typeof(DateTime))
                    {
                        //If date is in UnspecifiedLocal mode, then change it.
                        //Need to keep specified UTC date consistent to the destination time zone settings.
                        if (dCol.DateTimeMode == DataSetDateTime.UnspecifiedLocal)
                        {
                            dCol.DateTimeMode = DataSetDateTime.Unspecified;
                        }
                    }
                }
            }
        }


    }
}

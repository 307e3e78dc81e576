namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;
	using ICSharpCode.SharpZipLib.Zip;
	using Infragistics.Shared;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinGrid;
	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.Filters;
	using TelveTro.Common.Controls.VistaStyleTaskDialog;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Export;
	using TelveTro.Common.Glossary;
	using TelveTro.Common.Log;
	using TelveTro.Common.ProgressDialog;
	using TelveTro.Common.Settings;
	using TelveTro.Common.Settings.Client;
	using TelveTro.Common.WebService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using TelveTro.PracticeSchema.TableModules.Models;
	using TelveTro.Practice.AppCommon;
	using TelveTro.Practice.Controls.Filters;
	using TelveTro.Practice.Controls.Grid;
	using TelveTro.Practice.Core.Facade;
	using TelveTro.Practice.Images;
	using TelveTro.Practice.Integration;
	using TelveTro.Practice.Presentation.Setup;
	using TelveTro.Practice.Reports;
	using TelveTro.Practice.Resources;
	using TelveTro.Practice.TimeAndExpenseEntry.Models;

	/// <summary>
	/// A presenter class for the Time Entry Import screen
	/// </summary>
	public class DisconnectedImportPresenter {
		/// <summary>
		/// The data service used by the presenter
		/// </summary>
		readonly IDataService _dataService;

		/// <summary>
		/// The image used for indicating custom values exist
		/// </summary>
		private Image _customFieldsImage;

		/// <summary>
		/// The image used for indicating attachments exist for a sheet entry, and require action.
		/// </summary>
		private Image _attachmentActionRequiredImage;

		/// <summary>
		/// The image used for indicating attachments exist for a sheet entry, and are already checked in to an appropriate location.
		/// </summary>
		private Image _attachmentCheckedImage;

		/// <summary>
		/// The Disconnected Import view
		/// </summary>
		private IDisconnectedImportView _disconnectedImportView;

		/// <summary>
		/// The backing model to populate the grid
		/// </summary>
		private CustomFieldModelCollection<DisconnectedExportSheetEntry> _dataSource;

		/// <summary>
		/// Worker thread for retrieving data from the web service
		/// </summary>
		private BackgroundWorker _exportSheetEntryWorker;

		/// <summary>
		/// The image used for indicating task exists
		/// </summary>
		protected Image _taskActiveImage;

		/// <summary>
		/// The pod service to use for importing sheet entries
		/// </summary>
		private RemoteTimeEntryPodService _podService;

		/// <summary>
		/// The progress dialog to display as entries are downloaded / processed
		/// </summary>
		private ProgressIndicatorDialog _progressDialog;

		/// <summary>
		/// True if this is the first time the grid is loading.  False afterwards.
		/// </summary>
		private bool _firstLoad = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="DisconnectedImportPresenter"/> class.
		/// </summary>
		public DisconnectedImportPresenter() {
			_dataService = ServiceManager.CurrentDataService;
		}

		/// <summary>
		/// Gets or sets the DisconnectedExport view
		/// </summary>
		/// <value>The DisconnectedExport view</value>
		public IDisconnectedImportView DisconnectedExportView {
			get {
				return _disconnectedImportView;
			}
			set {
				// Clearing the view unhooks every handler subscribed below from the outgoing view.
				if (value == null) {
					_disconnectedImportView.ImportButtonClicked -= _disconnectedImportView_ImportButtonClicked;
					_disconnectedImportView.AcceptButtonClicked -= _disconnectedImportView_AcceptButtonClicked;
					_disconnectedImportView.RejectButtonClicked -= _disconnectedImportView_RejectButtonClicked;
					_disconnectedImportView.LoadView -= _disconnectedImportView_LoadView;

					_disconnectedImportView.InitializeGridLayout -= _disconnectedImportView_InitializeGridLayout;
					_disconnectedImportView.DataRefreshRequested -= _disconnectedImportView_DataRefreshRequested;
					_disconnectedImportView.UpdatingRow -= _disconnectedImportView_UpdatingRow;
					_disconnectedImportView.InitializeRow -= _disconnectedImportView_InitializeRow;
					_disconnectedImportView.BeforeRowActivate -= _disconnectedImportView_BeforeRowActivate;
					_disconnectedImportView.AfterRowActivate -= _disconnectedImportView_AfterRowActivate;
					_disconnectedImportView.AfterCellUpdate -= _disconnectedImportView_AfterCellUpdate;
					_disconnectedImportView.SelectAllButtonClicked -= _disconnectedImportView_SelectAllButtonClicked;
					_disconnectedImportView.DeselectAllButtonClicked -= _disconnectedImportView_DeselectAllButtonClicked;
					_disconnectedImportView.ProjectTaskButtonClicked -= _disconnectedImportView_ProjectTaskButtonClicked;
					_disconnectedImportView.CustomFieldButtonClicked -= _disconnectedImportView_CustomFieldButtonClicked;
				}

				_disconnectedImportView = value;

				if (_disconnectedImportView != null) {
					_disconnectedImportView.ImportButtonClicked += _disconnectedImportView_ImportButtonClicked;
					_disconnectedImportView.AcceptButtonClicked += _disconnectedImportView_AcceptButtonClicked;
					_disconnectedImportView.RejectButtonClicked += _disconnectedImportView_RejectButtonClicked;
					_disconnectedImportView.LoadView += _disconnectedImportView_LoadView;

					_disconnectedImportView.InitializeGridLayout += _disconnectedImportView_InitializeGridLayout;
					_disconnectedImportView.DataRefreshRequested += _disconnectedImportView_DataRefreshRequested;
					_disconnectedImportView.UpdatingRow += _disconnectedImportView_UpdatingRow;
					_disconnectedImportView.InitializeRow += _disconnectedImportView_InitializeRow;
					_disconnectedImportView.BeforeRowActivate += _disconnectedImportView_BeforeRowActivate;
					_disconnectedImportView.AfterRowActivate += _disconnectedImportView_AfterRowActivate;
					_disconnectedImportView.AfterCellUpdate += _disconnectedImportView_AfterCellUpdate;
					_disconnectedImportView.SelectAllButtonClicked += _disconnectedImportView_SelectAllButtonClicked;
					_disconnectedImportView.DeselectAllButtonClicked += _disconnectedImportView_DeselectAllButtonClicked;
					_disconnectedImportView.ProjectTaskButtonClicked += _disconnectedImportView_ProjectTaskButtonClicked;
					_disconnectedImportView.CustomFieldButtonClicked += _disconnectedImportView_CustomFieldButtonClicked;
				}

				// The images are reloaded on every assignment of the view.
				_taskActiveImage = Loader.LoadImage("ActionsAddTask", ResourceLoader.ImageTypes.Image16);
				_customFieldsImage = Loader.LoadImage("SetupTimeExpenseCustomFields", ResourceLoader.ImageTypes.Image16);
				_attachmentActionRequiredImage = Loader.LoadImage("AttachmentActionRequired", ResourceLoader.ImageTypes.Image16);
				_attachmentCheckedImage = Loader.LoadImage("AttachmentChecked", ResourceLoader.ImageTypes.Image16);
			}
		}

		/// <summary>
		/// Handles the ProjectTaskButtonClicked event of _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.RowEventArgs"/> instance containing the event data</param>
		private void _disconnectedImportView_ProjectTaskButtonClicked(object sender, RowEventArgs e) {
			var disconnectedSheetEntry = e.Row.ListObject as DisconnectedExportSheetEntry;
			if (disconnectedSheetEntry == null) {
				throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
			}

			if (!disconnectedSheetEntry.ProjectKEY.HasValue || disconnectedSheetEntry["Project"].Length > 0) {
				// This shouldn't ever happen because the button is disabled when no project is specified, but just in case.
				e.Row.Cells["TaskButton"].ButtonAppearance.Image = null;
				e.Row.Cells["TaskButton"].Activation = Activation.Disabled;
				return;
			}
			else {
				using (var taskSelectionForm = new TaskSelectionForm()) {
					var projectSetupFacade = new ProjectSetupFacade();
					projectSetupFacade.Initialize();
					taskSelectionForm.ProjectKey = disconnectedSheetEntry.ProjectKEY;
					taskSelectionForm.TaskKey = disconnectedSheetEntry.TaskKEY;
					taskSelectionForm.StaffKey = disconnectedSheetEntry.StaffKEY;
					taskSelectionForm.ActivityMethodKey = disconnectedSheetEntry.SheetEntryActivityMethod;
					taskSelectionForm.DataSource = projectSetupFacade;

					if (taskSelectionForm.ShowDialog(_disconnectedImportView) == DialogResult.OK) {
						disconnectedSheetEntry.TaskKEY = taskSelectionForm.TaskKey;
					}
				}
			}

			FormatRow(e.Row);
			RefreshInfoPanel(disconnectedSheetEntry);
			// The row is marked dirty so UpdatingRow saves the task change, even when no cell was
			// edited.
			if (!e.Row.DataChanged) {
				_disconnectedImportView.SetActiveRowDirty();
			}
		}

		/// <summary>
		/// Handles the CustomFieldButtonClicked event of _disconnectedImportView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.RowEventArgs"/> instance containing the event data.</param>
		private void _disconnectedImportView_CustomFieldButtonClicked(object sender, RowEventArgs e) {
			var disconnectedSheetEntry = e.Row.ListObject as DisconnectedExportSheetEntry;
			if (disconnectedSheetEntry != null) {
				if (CustomFieldsForm.Show(DisconnectedExportView.FindForm(),
					disconnectedSheetEntry.DataSourceRow.Table.DataSet,
					TableInfo.SheetEntry.Name,
					string.Empty,
					disconnectedSheetEntry.SheetEntryKEY,
					!_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_Edit), true, false)
					== DialogResult.OK) {
					DisconnectedExportView.SetActiveRowDirty();
					disconnectedSheetEntry.ReverseFillCustomValues(_disconnectedImportView.CustomFieldValueQueryReference);
					// Refreshing with FireInitializeRow reruns FormatRow, so the custom field
					// button shows the new state.
					e.Row.Refresh(Infragistics.Win.UltraWinGrid.RefreshRow.FireInitializeRow);
					DisconnectedExportView.SetCustomFieldsBinding(disconnectedSheetEntry);
				}
			}
		}

		/// <summary>
		/// Handles the DeselectAllButtonClicked event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_DeselectAllButtonClicked(object sender, EventArgs e) {
			foreach (DisconnectedExportSheetEntry sheetEntry in _dataSource) {
				sheetEntry.Selected = false;
			}

			ToggleAcceptRejectButtons();
		}

		/// <summary>
		/// Handles the SelectAllButtonClicked event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_SelectAllButtonClicked(object sender, EventArgs e) {
			foreach (DisconnectedExportSheetEntry sheetEntry in _dataSource) {
				sheetEntry.Selected = true;
			}

			ToggleAcceptRejectButtons();
		}

		/// <summary>
		/// Handles the AfterCellUpdate event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_AfterCellUpdate(object sender, CellEventArgs e) {
			FormatRow(e.Cell.Row);
			ToggleAcceptRejectButtons();
			var disconnectedSheetEntry = e.Cell.Row.ListObject as DisconnectedExportSheetEntry;
			RefreshInfoPanel(disconnectedSheetEntry);
			if (disconnectedSheetEntry != null) {
				// An edit clears the error stored for that cell's property.
				disconnectedSheetEntry.WriteError(disconnectedSheetEntry.GetDataPropertyName(e.Cell.Column.Key), string.Empty);
			}
		}

		/// <summary>
		/// Refreshes the info panel.
		/// </summary>
		/// <param name="sheetEntryModel">The sheet entry model.</param>
		private void RefreshInfoPanel(TimeEntry_SheetEntryModel sheetEntryModel) {
			if (sheetEntryModel != null) {
				DisconnectedExportView.StaffDescription = sheetEntryModel.StaffDescription;
				DisconnectedExportView.GalsaVelscription = sheetEntryModel.GalsaVelscription;
				DisconnectedExportView.EngagementDescription = sheetEntryModel.EngagementDescription;
				DisconnectedExportView.ProjectDescription = sheetEntryModel.ProjectDescription;
				DisconnectedExportView.ActivityDescription = sheetEntryModel.ActivityDescription;
			}
		}

		/// <summary>
		/// Handles the BeforeRowActivate event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.RowEventArgs"/> instance containing the event data</param>
		static void _disconnectedImportView_BeforeRowActivate(object sender, RowEventArgs e) {
			// Group-by rows carry no list object and are allowed.
			if(!e.Row.IsGroupByRow && !(e.Row.ListObject is DisconnectedExportSheetEntry)) {
				throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
			}
		}

		/// <summary>
		/// Handles the AfterRowActivate event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.RowEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_AfterRowActivate(object sender, RowEventArgs e) {
			FormatRow(e.Row);
			var disconnectedSheetEntry = e.Row.ListObject as TimeEntry_SheetEntryModel;
			RefreshInfoPanel(disconnectedSheetEntry);
			DisconnectedExportView.SetCustomFieldsBinding(disconnectedSheetEntry);
		}

		/// <summary>
		/// Handles the InitializeRow event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeRowEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_InitializeRow(object sender, InitializeRowEventArgs e) {
			if (!(e.Row.ListObject is DisconnectedExportSheetEntry)) {
				throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
			}

			FormatRow(e.Row);
		}

		/// <summary>
		/// Handles the UpdatingRow event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CancelableRowEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_UpdatingRow(object sender, CancelableRowEventArgs e) {
			var disconnectedSheetEntry = e.Row.ListObject as DisconnectedExportSheetEntry;
			if (disconnectedSheetEntry == null) {
				throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
			}

			// merge the data from the database with the working DataSet so we always have the most updated "AS-IS" data from database not any user changes made to the DataRow in the grid
			var originalEntitiesSubset = InvariantCulture.NewDataSet();
			IntegrationSheetEntryEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;
			IntegrationCustomValueEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;

			//Fill needed Attachment tables
			AttachmentEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;

			var originalDisconnectedSheetEntry = originalEntitiesSubset.Tables["Integration_Sheet_Entry"];
			var originalDisconnectedbCustomValue = originalEntitiesSubset.Tables["Integration_Custom_Value"];
			var originalDisconnectedAttachment = originalEntitiesSubset.Tables["Attachment"];

			// carry over any updates the user might have made
			originalEntitiesSubset.EnforceConstraints = false;
			originalDisconnectedSheetEntry.Merge(
				_dataService.QueryTable(
					"Integration_Sheet_Entry",
					Entities.IntegrationSheetEntry.Restrict(Fields.IntegrationSheetEntryKey == disconnectedSheetEntry.IntegrationSheetEntryKey)
					));

			originalEntitiesSubset.Merge(
				_dataService.QueryTable(
					"Integration_Custom_Value",
					Entities.IntegrationCustomValue.Restrict(Fields.RowKey == disconnectedSheetEntry.IntegrationSheetEntryKey)
					));

			var originalSheetEntryRow = originalDisconnectedSheetEntry.Rows.Find(disconnectedSheetEntry.IntegrationSheetEntryKey);
			// When the staging row no longer exists in the database, only custom values and
			// attachments are carried over.
			if (originalSheetEntryRow != null) {
				foreach (DataColumn col in originalDisconnectedSheetEntry.Columns) {
					if (col.ColumnName != IntegrationSheetEntryEntity.IntegrationSheetEntryKey) {
						if (disconnectedSheetEntry.DataSourceRow.Table.Columns.Contains(col.ColumnName) && !col.ReadOnly) {
							// Grid values are copied onto the database row, skipping the key and
							// read-only columns.
							originalSheetEntryRow[col.ColumnName] = disconnectedSheetEntry.DataSourceRow[col.ColumnName];
						}
					}
				}
			}

			var customValueTable = disconnectedSheetEntry.DataSourceRow.Table.DataSet.Tables[TableInfo.CustomValue.Name];
			if (customValueTable != null) {
				// Deleted rows are included so that deletions made in the grid are carried to the
				// staging table.
				var customValueRows = customValueTable.Select(
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomValueEntity.RowKey, disconnectedSheetEntry.IntegrationSheetEntryKey),
					string.Empty,
					DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);

				foreach (var customValueRow in customValueRows) {
					var origCustomValueRow = originalDisconnectedbCustomValue.Rows.Find(customValueRow.GetMostRecentValue<object>(CustomValueEntity.CustomValueKey));

					// A custom value added in the grid has no staging counterpart, so one is
					// created with a newly allocated key.
					if (origCustomValueRow == null && customValueRow.RowState == DataRowState.Added) {
						origCustomValueRow = originalDisconnectedbCustomValue.NewRow();
						origCustomValueRow[IntegrationCustomValueEntity.IntegrationCustomValueKey] = _dataService.AllocateUniqueIdentifier(IntegrationCustomValueEntity.Instance);

						// Accept the changes so the row is marked as 'unchanged'. This should now allow us to assign the value
						// properly 'customValueRow[col.ColumnName] = origCustomValueRow[col.ColumnName];', do the assignment, and have it 
						// properly update the database
						customValueRow.AcceptChanges();
						originalDisconnectedbCustomValue.Rows.Add(origCustomValueRow);
					}

					if (origCustomValueRow != null) {
						if (customValueRow.RowState == DataRowState.Deleted) {
							origCustomValueRow.Delete();
						}
						else {
							foreach (DataColumn col in originalDisconnectedbCustomValue.Columns) {
								if (col.ColumnName != IntegrationCustomValueEntity.IntegrationCustomValueKey) {
									if (customValueRow.Table.Columns.Contains(col.ColumnName) && !col.ReadOnly) {
										if (col.ColumnName != IntegrationCustomValueEntity.UpdateStaffKey || col.ColumnName != IntegrationCustomValueEntity.UpdateDateUtc) {
											// handle empty values coming on from the grid (ex: Number custom field has no value so we need to update the row with no value)
											origCustomValueRow[col.ColumnName] = customValueRow[col.ColumnName];
										}
									}
								}
							}

							// Extra Calculation
							{
								// The type key and description are taken from the current custom
								// field, so the staging row matches it and the mismatch checks in
								// LoadSheetEntryData pass on the next load.
								var customFieldRow =
									_dataService.QueryRow(
										Entities.CustomField
											.Restrict(Fields.CustomFieldKey == (int)origCustomValueRow[IntegrationCustomValueEntity.CustomFieldKey])
											.DropAllBut(Fields.CustomFieldTypeKey, Fields.Description));

								origCustomValueRow[IntegrationCustomValueEntity.CustomFieldTypeKey] = customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
								origCustomValueRow[IntegrationCustomValueEntity.CustomFieldDescription] = customFieldRow[CustomFieldEntity.Description];
							}
						}
					}
				}
			}

			//If any of the attachments changed in the UI, update the data we are saving
			var disconnectedAttachments = disconnectedSheetEntry.DataSourceRow.Table.DataSet.Tables["Attachment"];
			originalDisconnectedAttachment.Merge(disconnectedAttachments);

			originalEntitiesSubset = _dataService.Update(originalEntitiesSubset);

			// On failure the row edit is cancelled and the attachment errors are copied back. On
			// success the attachment changes are accepted so they are not saved again.
			if (originalEntitiesSubset.HasErrors) {
				// In the event this update fails, we want to default back to a state where we're not actually editing the rows
				e.Cancel = true;

				// Copy the errors back so that the user can see them in the UI
				DataSetTools.CopyErrors(originalDisconnectedAttachment, disconnectedSheetEntry.DataSourceRow.Table.DataSet.Tables["Attachment"], _dataService.LanguageProvider.Language);
			}
			else {
				// No problems, so we can accept all the changes we made
				disconnectedSheetEntry.DataSourceRow.Table.DataSet.Tables["Attachment"].AcceptChanges();
			}

			// The row is reloaded from the database whether or not the save succeeded.
			RefreshRow(disconnectedSheetEntry);

			// This is done regardless of update failure or not to ensure that the screen
			// displays while susspending validation, and that any errors generated during update
			// are actually visible
			disconnectedSheetEntry.DataSourceRow.ClearErrors();
			disconnectedSheetEntry.Validate(true);

			FormatRow(e.Row);
			RefreshInfoPanel(disconnectedSheetEntry);
		}

		/// <summary>
		/// Refreshes the row with the current Entry
		/// </summary>
		/// <param name="disconnectedSheetEntry">The disconnected sheet entry.</param>
		private void RefreshRow(DisconnectedExportSheetEntry disconnectedSheetEntry) {
			//This reloads our datastore with the latest version of this specific sheet entry
			var sheetEntriesCollection =
				LoadSheetEntryData(Fields.IntegrationSheetEntryKey == disconnectedSheetEntry.IntegrationSheetEntryKey, false);

			//This assumes our datastore always has the sheetEntryRow_Key populated with an integration_sheet_entry_KEY.  Since its a Disconnected Sheet entry this is a safe assumption.
			if (sheetEntriesCollection.Count > 0) {
				var originalEntitiesSubset = disconnectedSheetEntry.DataSourceRow.Table.DataSet;
				var queriedEntitiesSubset = sheetEntriesCollection[0].DataSourceRow.Table.DataSet;

				// Rows that the fresh query no longer returns are removed before the merge,
				// because Merge alone would leave them in the grid's DataSet.
				SetupFacade.RemoveDeletedRows(originalEntitiesSubset.Tables[TableInfo.SheetEntry.Name],
					queriedEntitiesSubset.Tables[TableInfo.SheetEntry.Name],
					@"sheet_entry_KEY",
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "sheet_entry_KEY", disconnectedSheetEntry.IntegrationSheetEntryKey));

				SetupFacade.RemoveDeletedRows(originalEntitiesSubset.Tables[TableInfo.CustomValue.Name],
					queriedEntitiesSubset.Tables[TableInfo.CustomValue.Name],
					CustomValueEntity.CustomValueKey,
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomValueEntity.RowKey, disconnectedSheetEntry.IntegrationSheetEntryKey));

				SetupFacade.RemoveDeletedRows(originalEntitiesSubset.Tables[TableInfo.Attachment.Name],
					queriedEntitiesSubset.Tables[TableInfo.Attachment.Name],
					new string[] { AttachmentEntity.TableInformationKey, AttachmentEntity.RowKey, AttachmentEntity.AttachmentContentKey },
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
					AttachmentEntity.TableInformationKey, TableInfo.IntegrationSheetEntry.TableInformationKey, AttachmentEntity.RowKey, disconnectedSheetEntry.IntegrationSheetEntryKey)
					);

				originalEntitiesSubset.Merge(queriedEntitiesSubset);
			}
		}

		/// <summary>
		/// Handles the DataRefreshRequested event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="DataCancelEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_DataRefreshRequested(object sender, DataCancelEventArgs<bool> e) {
			RefreshData(e.Data);
		}

		/// <summary>
		/// Handles the RejectButtonClicked event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_RejectButtonClicked(object sender, EventArgs e) {
			// After deleting the selected entries, tell the user about it
			if (DeleteSelectedIntegratedSheetEntries()) {
				MessageBox.Show(_disconnectedImportView.FindForm(), TimeAndExpenseEntryStrings.DisconnectedImportPresenter_EntriesRejectedSuccessfullyPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			RefreshData(false);
		}

		/// <summary>
		/// Deletes the selected integrated sheet entries.
		/// </summary>
		/// <returns><c>true</c> if the selected integrated sheet entries were deleted; otherwise <c>false</c>.</returns>
		private bool DeleteSelectedIntegratedSheetEntries() {
			var originalEntitiesSubset = InvariantCulture.NewDataSet();
			IntegrationSheetEntryEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;

			var originalDisconnectedSheetEntry = originalEntitiesSubset.Tables["Integration_Sheet_Entry"];
			originalEntitiesSubset.EnforceConstraints = false;

			foreach (DisconnectedExportSheetEntry disconnectedSheetEntry in _dataSource) {
				if (disconnectedSheetEntry.Selected) {
					// Because rows can't transfer ownership, we have to clone them
					var clonedRow = disconnectedSheetEntry.DataSourceRow;
					clonedRow.ClearErrors();

					// Import this row into sheet entries, and mark it as unchanged, so it's not re-updated when sheet entries are saved
					originalDisconnectedSheetEntry.ImportRow(clonedRow);
					// The grid row belongs to the sheet entry table, so its imported copy has no
					// integration key. It is found here by that null key and given the real key
					// before the next row is imported, so only one row ever holds a null key at a
					// time.
					clonedRow = originalDisconnectedSheetEntry.Rows.Find(new object[1]);

					// Because we've just cloned this row, we want it marked as unchanged, so we won't have to worry about re-updating it in the database
					clonedRow[IntegrationSheetEntryEntity.IntegrationSheetEntryKey] = disconnectedSheetEntry.IntegrationSheetEntryKey;
					// AcceptChanges followed by Delete below leaves each row Deleted rather than
					// Added, so the update issues deletes by key instead of inserting anything.
					clonedRow.AcceptChanges();
				}
			}

			foreach (DataRow row in originalDisconnectedSheetEntry.Rows) {
				row.Delete();
			}

			var updatedOriginalEntitiesSubset = ServiceManager.CurrentDataService.Update(originalEntitiesSubset);
			if (updatedOriginalEntitiesSubset.HasErrors) {
				return false;
			}

			RefreshData(false);

			return true;
		}

		/// <summary>
		/// Handles the AcceptButtonClicked event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_AcceptButtonClicked(object sender, EventArgs e) {
			AcceptIntegratedSheetEntries();
		}

		/// <summary>
		/// Handles the InitializeGridLayout event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_InitializeGridLayout(object sender, InitializeLayoutEventArgs e) {
			// If the user has only "Enter" rights (not "Enter for Others")
			// limit the to only see records for which they are assigned
			if (_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers)) {
				_disconnectedImportView.SetStaffOtherOfficeSecurityFilter(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO);
			}
			else {
				_disconnectedImportView.SetStaffKeyFilter(ServiceManager.CurrentAuthorization.StaffKey);
			}

			_disconnectedImportView.SetProjectsEnabled(_dataService.License.IsProjectManagementEnabled);
			_disconnectedImportView.SetColumnHidden("CustomFieldButton", !_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_View));
		}

		/// <summary>
		/// Handles the LoadView event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void _disconnectedImportView_LoadView(object sender, EventArgs e) {
			_exportSheetEntryWorker = new BackgroundWorker();
			_exportSheetEntryWorker.DoWork += _exportSheetEntryWorker_DoWork;
			_exportSheetEntryWorker.RunWorkerCompleted += _exportSheetEntryWorker_RunWorkerCompleted;
			_exportSheetEntryWorker.WorkerSupportsCancellation = true;
			_disconnectedImportView.FilterSingleLine.LoadFilter(
				new LoadFilterArgs {
					FilterListName = "Integration_Sheet_Entry",
					ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
					FilterSettings = new CommonFilterSettings("TimeEntry.DisconnectedExportGrid"),
					// Load default date range filter for single line filter
					DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs {
						FilterBaseTypeId = (int)FilterBaseTypes.PeriodRange,
						FilterRangeTypeId = (int)FilterRangeTypes.CurrentPeriod
					}
				});

			// Do a data refresh
			RefreshData(false, new Expression(false));
		}

		/// <summary>
		/// Imports the appropriate selected sheet entries from the service staging table into the actual time entry table.
		/// </summary>
		private void AcceptIntegratedSheetEntries() {
			// Track the number of entries successfully accepted v. the number that failed to be accepted.
			int numSuccessful = 0;
			int numImportFailures = 0;

			// Create a minimal data subset that can be used to do the import.
			var sourceEntitySubset = InvariantCulture.NewDataSet();
			SheetEntryEntity.Instance.FillSchema(sourceEntitySubset, false);
			CustomValueEntity.Instance.FillSchema(sourceEntitySubset, false);
			EntityBase.BuildSchema(sourceEntitySubset, LinksControlData.RequiredEntities);

			var originalSheetEntries = sourceEntitySubset.Tables[TableInfo.SheetEntry.Name];
			var originalCustomValues = sourceEntitySubset.Tables[TableInfo.CustomValue.Name];

			//Filter to selected entries
			var selectedSheetEntries = _dataSource.Where(dese => dese.Selected);

			string processError = null;

			//Loop thru the selected sheet entries
			foreach (var disconnectedSheetEntry in selectedSheetEntries) {
				//If the user has selected a certain attachment disposition for the sheet entries, then they better
				//make sure to select the destination. If they don't select a destination, we will treat it as an error.
				if (disconnectedSheetEntry.HasAttachments && disconnectedSheetEntry.AttachmentUserAction == DisconnectedExportSheetEntry.AttachmentAction.None) {
					processError = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_AcceptingEntries_MustSelectDestinationForAttachmentsError;
					disconnectedSheetEntry.WriteError(string.Empty, processError);
				}
			}

			//Encountered an error above, so let the user know
			if (!string.IsNullOrEmpty(processError)) {
				MessageBox.Show(_disconnectedImportView.FindForm(), StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_AcceptingEntries_FailPrefixMessage, processError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
				return;
			}

			var integrationDataFacade = new IntegrationDataFacade();
			var dataService = ServiceManager.CurrentDataService;

			// Each time through, the tables are cleared so they retain their schema and no rows.
			foreach (DisconnectedExportSheetEntry disconnectedSheetEntry in selectedSheetEntries) {
				// Clearing keeps each table's schema and drops its rows, so each save carries only
				// the current entry and its links.
				originalSheetEntries.Clear();
				originalCustomValues.Clear();
				sourceEntitySubset.Tables[TableInfo.Interaction.Name].Clear();
				sourceEntitySubset.Tables[InteractionLinkEntity._TableName].Clear();
				sourceEntitySubset.Tables[TableInfo.Link.Name].Clear();
				sourceEntitySubset.Tables[TableInfo.LinkGroup.Name].Clear();

				var disconSheetEntry = disconnectedSheetEntry.DataSourceRow;
				var sheetEntry = new TimeEntry_SheetEntryModel(disconSheetEntry, dataService);
				// This key must be captured before sheet_entry_KEY is overwritten below. The
				// custom values are selected by this original key, and after the overwrite it can
				// no longer be read from the row.
				var originalIntegratedSheetEntryKey = sheetEntry.SheetEntryKEY;

				// Reset the outstanding errors on the data subset generated in RefreshSingleRow
				sheetEntry.DataSourceRow.ClearErrors();
				var valid = sheetEntry.Validate(true);

				if (valid) {
					var newKeyValue = dataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);


					//Copy row from original DataSet to the DataSubSet
					disconSheetEntry["sheet_entry_KEY"] = newKeyValue;
					disconSheetEntry["sheet_entry_type_KEY"] = 1;
					var applicationDescription = disconSheetEntry[SheetEntryEntity.IntegrationApplicationDescription] as string;
					if (!string.IsNullOrEmpty(applicationDescription)) {
						disconSheetEntry["integration_application_KEY"] = integrationDataFacade.FindApplicationKey(applicationDescription);
					}

					disconSheetEntry.EndEdit();
					originalSheetEntries.ImportRow(disconSheetEntry);

					//Handle Custom Values
					var integrationCustomValueTable = disconnectedSheetEntry.DataSourceRow.Table.DataSet.Tables["Custom_Value"];
					if (integrationCustomValueTable != null) {
						var customValuesToImport = integrationCustomValueTable
							.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomValueEntity.RowKey, originalIntegratedSheetEntryKey));
						foreach (var customValueRow in customValuesToImport) {
							var subsetCustomValueRow = originalCustomValues.NewRow();

							//Copy importable data
							foreach (DataColumn col in originalCustomValues.Columns) {
								if (col.ColumnName != CustomValueEntity.CustomValueKey) {
									subsetCustomValueRow[col.ColumnName] = customValueRow[col.ColumnName];
								}
							}

							//Assign Foreign Keys
							subsetCustomValueRow[CustomValueEntity.CustomValueKey] = dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
							subsetCustomValueRow[CustomValueEntity.RowKey] = newKeyValue;
							subsetCustomValueRow[CustomValueEntity.TableInformationKey] = TableInfo.SheetEntry.TableInformationKey;

							originalCustomValues.Rows.Add(subsetCustomValueRow);
						}
					}

					// AcceptChanges and then SetAdded turn the imported row into an insert,
					// whatever state it carried over from the grid row. AcceptChanges runs on the
					// sheet entry table only, so the custom value rows added above stay Added.
					disconSheetEntry = originalSheetEntries.Rows[0];
					originalSheetEntries.AcceptChanges();
					disconSheetEntry.SetAdded();

					// Carry over any links and attachments from the integration table into the sheet_entry table.
					LinksControlData.Get(dataService, sourceEntitySubset, TableInfo.IntegrationSheetEntry.Name, disconnectedSheetEntry.IntegrationSheetEntryKey);
					LinksControlData.GenerateLinks(
						dataService,
						sourceEntitySubset,
						TableInfo.IntegrationSheetEntry.Name,
						originalIntegratedSheetEntryKey,
						sourceEntitySubset,
						TableInfo.SheetEntry.Name,
						newKeyValue);

					//Save the data subset
					var savedSubset = dataService.Update(sourceEntitySubset);

					if (!savedSubset.HasErrors) {
						numSuccessful += 1;
					}
					else {
						// In the event save failed, we need to indicate that the row import was not successful.
						disconnectedSheetEntry.Selected = false;
						numImportFailures += 1;
					}
				}
				else {
					// Invalid entries are deselected for the same reason, so they survive the
					// delete that follows.
					disconnectedSheetEntry.Selected = false;
					numImportFailures += 1;
				}
			}

			// Tell the user about how many items were successfully accepted and how many encountered errors
			string message =
				StringFormatter.Format(
					Pluralizer.Pluralize(
						TimeAndExpenseEntryStrings.ResourceManager,
						numSuccessful,
						"DisconnectedImportPresenter_SuccessfulEntriesPrompt",
						Formatter.CurrentUICulture),
					Formatter.FormatInteger(
						numSuccessful,
						Formatter.CurrentCulture,
						useSeparators: true));
			if (numImportFailures > 0) {
				message +=
					Environment.NewLine +
					StringFormatter.Format(
						Pluralizer.Pluralize(
							TimeAndExpenseEntryStrings.ResourceManager,
							numImportFailures,
							"DisconnectedImportPresenter_UnsuccessfulEntriesErrorPrompt",
							Formatter.CurrentUICulture),
						Formatter.FormatInteger(
							numImportFailures,
							Formatter.CurrentCulture,
							useSeparators: true));
			}

			MessageBox.Show(_disconnectedImportView.FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);

			// Delete any sheet entries after processing that have now succesfully been copied over.
			DeleteSelectedIntegratedSheetEntries();

			// Reset the presentation
			RefreshData(true);
		}

		/// <summary>
		/// Handles the DoWork event of the _exportSheetEntryWorker control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data</param>
		private void _exportSheetEntryWorker_DoWork(object sender, DoWorkEventArgs e) {
			PODServiceReturn podServiceReturn;
			var destinationFolder = (string)e.Argument;

			// When the directory cannot be created or the download fails, nothing is imported and
			// the service status goes straight to the completion handler.
			if (!RetrieveWebServiceSheetEntries(destinationFolder, out podServiceReturn)) {
				e.Result = podServiceReturn;
				return;
			}

			var importErrors = ImportSheetEntries(destinationFolder);

			// If the web service returned something besides successful, then return further up the stack for description use
			if (podServiceReturn.Status.Code != 0) {
				e.Result = podServiceReturn;
				return;
			}

			if (importErrors.Count > 0) {
				var errorsMessage = new StringBuilder();
				foreach (var errorMessage in importErrors) {
					errorsMessage.AppendLine("  " + errorMessage);
				}

				var message = StringFormatter.Format(
					TimeAndExpenseEntryStrings.DisconnectedImportPresenter_UnexpectedErrorImportingFilesMessage,
					errorsMessage.ToString(),
					Path.GetFullPath(destinationFolder));
				// Any non-zero code makes RunWorkerCompleted show the warning with this message
				// and the folder path.
				e.Result = RemoteTimeEntryPodService.CreatePodServiceReturn(-3, message);
			}
			else {
				e.Result = RemoteTimeEntryPodService.CreatePodServiceReturn(0, TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_SuccessMessage);
			}
		}

		/// <summary>
		/// Retrieves the web service sheet entries.
		/// </summary>
		/// <param name="destinationFolder">The destination folder.</param>
		/// <param name="podServiceReturn">The pod service return.</param>
		/// <returns>True if the download is successful</returns>
		private bool RetrieveWebServiceSheetEntries(string destinationFolder, out PODServiceReturn podServiceReturn) {
			// Retrieve data from web service and unzip to the export data path in the user's App data folder
			var createDirectoryResult = DirectoryTools.CreateDirectoryAndVerifyAccess(destinationFolder);

			if (!createDirectoryResult.Item1) {
				podServiceReturn = RemoteTimeEntryPodService.CreatePodServiceReturn(
					-1,
					StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_ImportFailedCreatingDestinationDirectoryMessage, createDirectoryResult.Item2));
				return false;
			}

			_podService = new RemoteTimeEntryPodService();

			byte[] zipData;
			PODServiceReturn serviceReturn;
			// If we got data successfully, transmit completion
			if (!_podService.RetrieveProductData(out zipData, out serviceReturn)) {
				podServiceReturn = serviceReturn;
				return false;
			}

			podServiceReturn = null;
			if (serviceReturn.Status.Code == 0 && zipData != null) {
				// Write the ZIP file to a temp location
				var importZipFileName = Path.Combine(destinationFolder, string.Format(CultureInfo.InvariantCulture, "{0}.ZIP", Guid.NewGuid()));
				File.WriteAllBytes(importZipFileName, zipData);

				//Extract the files to users appdata folder
				var filePaths = ExtractZipFile(importZipFileName, destinationFolder);

				//Delete the temporary zip
				DirectoryTools.DeleteFileSafely(importZipFileName);

				//Confirm downloaded timesheets
				foreach (var filePath in filePaths) {
					if (StringOrdinal.EndsWithIgnoreCase(filePath, @".pod")) {
						//Parse filename and obtain security GUID
						var filename = filePath.Substring(0, filePath.Length - 4);
						var guidStartIndex = filePath.LastIndexOf('_') + 1;
						// When the path holds no underscore, LastIndexOf gives -1 and the index
						// becomes 0, so the file is never confirmed.
						if (guidStartIndex > 0) {
							filename = filename.Substring(guidStartIndex, filename.Length - guidStartIndex);

							PODServiceReturn completeServiceReturn;
							// When confirmation fails, the file is deleted so it is not imported,
							// and the failure becomes the returned status. The method still
							// returns true, so the remaining files are imported.
							if (!_podService.TransmissionComplete(filename, out completeServiceReturn)) {
								DirectoryTools.DeleteFileSafely(filePath);
								podServiceReturn = completeServiceReturn;
							}
						}
					}
				}
			}

			if (podServiceReturn == null) {
				podServiceReturn = RemoteTimeEntryPodService.CreatePodServiceReturn(0, TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_SuccessMessage);
			}

			return true;
		}

        /// <summary>
        /// Formats the grid row using the appropriate coloring
        /// </summary>
        /// <param name="gridRow">The ultra grid row to be formatted</param>
        private void FormatRow(UltraGridRow gridRow) {
            if(!gridRow.IsGroupByRow) {
                var sheetEntry = gridRow.ListObject as DisconnectedExportSheetEntry;

                if(sheetEntry == null) {
                    throw new ArgumentException("The row being initialized must be a Disconnected Export Sheet Entry");
                }

				var staffBillingRateTableData = (TimeEntry_StaffRateTableModel)null;

				if (sheetEntry.EntryDate != null) {
					staffBillingRateTableData = sheetEntry.GetBillingRateTableData(sheetEntry.EntryDate.Value);
				}

				// Unit-based activities show a unit price. Otherwise the billing rate column is
				// shown only when a rate table, an activity and an engagement are all known.
				if (sheetEntry.ActivityView != null && sheetEntry.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense) {
					gridRow.Cells["UnitPrice"].Hidden = false;
					gridRow.Cells["BillingRateTypeDescription"].Hidden = true;
				}
				else {
					if (staffBillingRateTableData != null &&
						 sheetEntry.ActivityKEY != null &&
						 sheetEntry.EngagementKEY != null) {
						// The last argument is true when either the engagement or the activity
						// requires the rate to be specified.
						_disconnectedImportView.SetUpStaffBillingRates(sheetEntry.StaffKEY, staffBillingRateTableData.EffectiveDate, (sheetEntry.EngagementView != null && sheetEntry.EngagementView.RateTypeKEY == (int)RateType.NoRate) || (sheetEntry.ActivityView != null && sheetEntry.ActivityView.RateTypeKEY == (int)RateType.NoRate));
						gridRow.Cells["BillingRateTypeDescription"].Hidden = false;
						gridRow.Cells["UnitPrice"].Hidden = true;
					}
					else {
						gridRow.Cells["BillingRateTypeDescription"].Hidden = true;
						gridRow.Cells["UnitPrice"].Hidden = true;
					}
				}

				// The lookup editors are filtered by this row's client, engagement and project so
				// choices stay consistent with the row.
				var projIDCell = gridRow.Band.Columns["ProjectID"].EditorComponent as ProjectBandedSearchTextBox;
				if (projIDCell != null) {
					projIDCell.FilterByClientKey = sheetEntry.ClientKEY;
					projIDCell.FilterByEngagementKey = sheetEntry.EngagementKEY;
				}

				var taskCell = gridRow.Band.Columns["TaskTaskOrderDescription"].EditorComponent as TaskSearchTextBox;
				if (taskCell != null) {
					taskCell.FilterByClientKey = sheetEntry.ClientKEY;
					taskCell.FilterByEngagementKey = sheetEntry.EngagementKEY;
					taskCell.FilterByProjectKey = sheetEntry.ProjectKEY;
					taskCell.StaffKey = sheetEntry.StaffKEY;
				}

				var engIDCell = gridRow.Band.Columns["EngagementID"].EditorComponent as EngagementSearchTextBox;
				if (engIDCell != null) {
					engIDCell.FilterByClientKey = sheetEntry.ClientKEY;
					engIDCell.FilterActiveOnly = true;
				}
				

				if (sheetEntry.AmountIsOverridden) {
                    gridRow.Cells["Amount"].Appearance.ForeColor = Color.Red;
                }

				SetProjectTaskState(sheetEntry, gridRow);
				// HasCustomValues is refreshed before SetCustomFieldsState reads it.
				sheetEntry.UpdateHasCustomValues();
				SetCustomFieldsState(sheetEntry, gridRow);
				SetAttachmentState(sheetEntry, gridRow);
			}
		}

		/// <summary>
		/// Sets the state of the attachment column / row to display as action required or checked.
		/// </summary>
		/// <param name="sheetEntry">The disconnected sheet entry.</param>
		/// <param name="gridRow">The grid row to set the state.</param>
		private void SetAttachmentState(DisconnectedExportSheetEntry sheetEntry, UltraGridRow gridRow) {
			var attachmentIndicationCell = gridRow.Cells["AttachmentButton"];
			if (sheetEntry.HasAttachments) {
				attachmentIndicationCell.ButtonAppearance.Image = sheetEntry.AttachmentUserAction == DisconnectedExportSheetEntry.AttachmentAction.None
					? _attachmentActionRequiredImage
					: _attachmentCheckedImage;
				attachmentIndicationCell.Activation = Activation.AllowEdit;
			}
			else {
				attachmentIndicationCell.ButtonAppearance.Image = null;
				attachmentIndicationCell.Activation = Activation.Disabled;
			}
		}

		/// <summary>
		/// Sets the state of the column to display as active or pending based on existance of custom values.
		/// </summary>
		/// <param name="sheetEntry">The sheet entry.</param>
		/// <param name="gridRow">The grid row.</param>
		private void SetCustomFieldsState(TimeEntry_SheetEntryModel sheetEntry, UltraGridRow gridRow) {
			var customFieldsCell = gridRow.Cells["CustomFieldButton"];
			customFieldsCell.ToolTipText = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsColumnToolTip;

			if (sheetEntry.HasCustomValues) {
				customFieldsCell.ButtonAppearance.Image = _customFieldsImage;
				// A null value shows the image without the ellipsis text.
				customFieldsCell.Value = null;
			}
			else {
				customFieldsCell.ButtonAppearance.Image = null;
				customFieldsCell.Value = Strings.Ellipsis;
			}
		}

		/// <summary>
		/// Sets the state of the task column / row to display as active or pending.
		/// </summary>
		/// <param name="disconnectedSheetEntry">The disconnected sheet entry.</param>
		/// <param name="row">The row.</param>
		private void SetProjectTaskState(TimeEntry_SheetEntryModel disconnectedSheetEntry, UltraGridRow row) {
			var taskColumnCell = row != null && row.Band.Columns.Exists(@"TaskButton") ? row.Cells[@"TaskButton"] : null;
			if (taskColumnCell != null) {
				//The wording of the tool tip is slightly confusing, but when No Task is specified, it instructs the user to click here to select a Task.
				//If a Task is specified, it instructs the user to click here to change the Task (that is, select a different one).

				taskColumnCell.ToolTipText = StringFormatter.Format(
					TimeAndExpenseEntryStrings.DisconnectedImportPresenter_TaskButtonToolTip,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);

				// The same test as the click handler, so the button is disabled exactly when the
				// click would be refused.
				if (!disconnectedSheetEntry.ProjectKEY.HasValue || disconnectedSheetEntry[@"Project"].Length > 0) {
					taskColumnCell.ButtonAppearance.Image = null;
					taskColumnCell.Activation = Activation.Disabled;
					taskColumnCell.Value = null;
				}
				else if (disconnectedSheetEntry.TaskKEY != null) {
					taskColumnCell.ButtonAppearance.Image = _taskActiveImage;
					taskColumnCell.Activation = Activation.AllowEdit;
					taskColumnCell.Value = null;
				}
				else {
					taskColumnCell.ButtonAppearance.Image = null;
					taskColumnCell.Activation = Activation.AllowEdit;
					taskColumnCell.Value = Strings.Ellipsis;
				}
			}
		}

		/// <summary>
		/// Extracts the zip file.
		/// </summary>
		/// <param name="zipFileName">Name of the zip file.</param>
		/// <param name="destinationFolder">The destination folder.</param>
		/// <returns>Collection of extracted file paths</returns>
		static IEnumerable<string> ExtractZipFile(string zipFileName, string destinationFolder) {
			// The folder must already exist; RetrieveWebServiceSheetEntries creates it before
			// calling this.
			if (!Directory.Exists(destinationFolder)) {
				throw new ArgumentException("The folder specified does not exist", destinationFolder);
			}

			var filePathCollection = new List<string>();
			using (var s = new ZipInputStream(File.OpenRead(zipFileName))) {
				ZipEntry theEntry;
				while ((theEntry = s.GetNextEntry()) != null) {
					// GetFileName drops any folder part of the entry name, so every file lands
					// directly in the destination folder. Folder entries give an empty name and
					// are skipped.
					var fileName = Path.GetFileName(theEntry.Name);
					if (!string.IsNullOrEmpty(fileName)) {
						var extractedFilePath = Path.Combine(destinationFolder, fileName);
						filePathCollection.Add(extractedFilePath);

						//Write Zip Entry To File
						if (!File.Exists(extractedFilePath)) {
							using (var streamWriter = File.Create(extractedFilePath)) {
								var entrySize = 1024;
								var data = new byte[entrySize];
								// The entry is copied in 1024-byte chunks until Read returns 0 at
								// the end of the entry.
								while (entrySize > 0) {
									entrySize = s.Read(data, 0, data.Length);
									if (entrySize > 0) {
										streamWriter.Write(data, 0, entrySize);
									}
								}
							}
						}
					}
				}
			}

			return filePathCollection;
		}

		/// <summary>
		/// Handles the RunWorkerCompleted event of the _exportSheetEntryWorker control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data</param>
		private void _exportSheetEntryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			PODServiceReturn serviceReturn;
			if (e.Error != null) {
				Logger.Error(e.Error);
				serviceReturn = RemoteTimeEntryPodService.CreatePodServiceReturn(-3, e.Error.Message);
			}
			else {
				serviceReturn = e.Result as PODServiceReturn;
			}

			// After a cancel, no service status is shown.
			if (_progressDialog.DialogResult != DialogResult.Cancel) {
				_progressDialog.DialogResult = DialogResult.OK;

				if (serviceReturn != null && serviceReturn.Status.Code != 0) {
					MessageBox.Show(DisconnectedExportView.FindForm(),
						StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedExportPresenter__RemoteEntriesTransmitFailurePrompt,
						serviceReturn.Status.Description,
						Formatter.FormatInteger(serviceReturn.Status.Code, Formatter.CurrentCulture, false)),
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Handles the ImportButtonClicked event of the _disconnectedImportView control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		private void _disconnectedImportView_ImportButtonClicked(object sender, EventArgs e) {
			RefreshData(true);
		}

        /// <summary>
        /// Retrieves and then imports the sheet entries.
        /// </summary>
        private void ImportIntegratedSheetEntries() {
            // Get sheet entries from web service and then import them into time entry
            if(!_exportSheetEntryWorker.IsBusy) {
                // A visible dialog means an import is still running, so nothing starts. A hidden
                // one from an earlier run is unhooked and disposed.
                if(_progressDialog != null) {
                    if(_progressDialog.Visible) {
                        return;
                    }
                    else {
                        _progressDialog.Canceled -= progressDialog_Canceled;
                        _progressDialog.Dispose();
                    }
                }

                _progressDialog = new ProgressIndicatorDialog(BrandManager.GetProductName(Formatter.CurrentUICulture)) {
                    AllowCancel = true,
                    StatusMessage = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CheckingTimeSheetsProgressIndicatorPrompt
                };
                _progressDialog.Canceled += progressDialog_Canceled;
				var destinationFolder = Path.Combine(AppConfigFile.AppDataPath, TimeAndExpenseEntryStrings.DisconnectedExportPresenter_ExportDataPath);
                _exportSheetEntryWorker.RunWorkerAsync(destinationFolder);

                // ShowDialog blocks until RunWorkerCompleted or cancel sets DialogResult, so the
                // reload in RefreshData sees the imported rows.
                _progressDialog.ShowDialog(DisconnectedExportView);
            }
        }

		/// <summary>
		/// Handles the Canceled event of the progressDialog control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data</param>
		void progressDialog_Canceled(object sender, EventArgs e) {
			// The pod service exists only after a download has begun.
			if (_podService != null) {
				_podService.Abort();
			}
			_exportSheetEntryWorker.CancelAsync();
			_progressDialog.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Imports the sheet entries.
		/// </summary>
		/// <param name="importDataPath">The import path.</param>
		/// <returns>Collection of errors encountered during import</returns>
		static List<string> ImportSheetEntries(string importDataPath) {
            if(!Directory.Exists(importDataPath)) {
                throw new ArgumentException("The directory does not exist", "importDataPath");
            }

            //The database catalog name is generated dynamically, but it always ends in a unique suffix
            //that corresponds with the company.
            var currentCatalogName = ServiceManager.CurrentAuthorization.CatalogName;
            // The prefix uses the part of the catalog name after its last underscore. A catalog
            // "Practice_ab12" gives "RemoteTimeEntry_ab12_". With no underscore, LastIndexOf
            // returns -1 and the whole name is used.
            var companyPrefix = string.Format(CultureInfo.InvariantCulture, "RemoteTimeEntry_{0}_", currentCatalogName.Substring(currentCatalogName.LastIndexOf('_') + 1));

            var originalEntitiesSubset = InvariantCulture.NewDataSet();
            SheetEntryEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;
            IntegrationSheetEntryEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;
            IntegrationCustomValueEntity.Instance.FillSchema(originalEntitiesSubset).PrimaryKey = null;

			//Fill needed Attachment tables
			EntityBase.BuildSchema(originalEntitiesSubset, AttachmentContentEntity.Instance, AttachmentEntity.Instance);


			var importedTimeEntryFiles = new List<string>();
			var dataService = ServiceManager.CurrentDataService;
            // Only .pod files carrying this company's prefix are imported. Files for other
            // companies stay in the shared folder.
            foreach(var filePath in Directory.GetFiles(importDataPath, companyPrefix + "*.pod")) {
                // Constraints stay off while parsing and processing, because rows arrive with the
                // keys used in the file and are only given new keys afterwards.
                originalEntitiesSubset.EnforceConstraints = false;

                using(var lockFile = new LockFile(filePath)) {
                    // A file locked by another process is skipped and left in place for a later
                    // import.
                    if(!lockFile.TryObtainLock()) {
                        continue;
                    }

                    var producedValidData = false;
                    StringBuilder importErrors;

                    //Import Data From The File
                    try {
                        importErrors = ImportDataFromFile(originalEntitiesSubset, filePath);
                        producedValidData = true;
                    }
                    catch(XmlException xmlException) {
                        Logger.Error(xmlException);
						importErrors = new StringBuilder(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_FailedToParseXmlImportErrorMessage, xmlException.Message));
                    }

                    // When the XML cannot be parsed, nothing from this file is saved. Only the
                    // parse error is reported, and the file remains in the folder.
                    if(producedValidData) {
                        //Process Imported Integration_* Entries Into The Standard Entities
                        ProcessImportedSheetEntries(dataService, originalEntitiesSubset, importErrors);

						//Attempt To Save The DataSet To The Database
						try {
							// Constraints are switched back on just before saving, so any row
							// still violating the schema raises a ConstraintException here and is
							// reported.
							originalEntitiesSubset.EnforceConstraints = true;

							var originalEntitiesSubsetUpdated = dataService.Update(originalEntitiesSubset);
							if (originalEntitiesSubsetUpdated.HasErrors) {
								importErrors.AppendLine(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_UnableToSaveDatabaseAfterXmlImportError, DataSetTools.GetFirstError(originalEntitiesSubsetUpdated)));
							}
							else {
								// The file is deleted only after a clean save. On any error it
								// stays in the folder and is picked up again by the next import.
								DirectoryTools.DeleteFileSafely(filePath);
							}
						}
						catch (ConstraintException constraintException) {
							Logger.Error(constraintException);
							importErrors.AppendLine(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_InvalidXmlFileSchemaError, DataSetTools.GetFirstError(originalEntitiesSubset)));
						}
					}

					if (importErrors.Length > 0) {
						importedTimeEntryFiles.Add(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_ImportErrorTemplate, Path.GetFileName(filePath), importErrors.ToString()));
					}

					//Clear Data For Next File
					originalEntitiesSubset.Clear();
				}
			}

			return importedTimeEntryFiles;
		}

        /// <summary>
        /// Once the data has been imported from the client, we need to copy it to a form that the service can update
        /// </summary>
        /// <param name="dataService">The dataService being used to pull data</param>
        /// <param name="importedSheetEntries">The entities subset that was pulled</param>
        /// <param name="errors">Outstanding error list</param>
        private static void ProcessImportedSheetEntries(IDataService dataService, DataSet importedSheetEntries, StringBuilder errors) {
            var importedIntegratedSheetEntries = importedSheetEntries.Tables["Integration_Sheet_Entry"];
            var clientSheetEntryModel = new SheetEntry(importedSheetEntries, dataService);

            //Keep track of processed rows
            var processedRows = new HashSet<DataRow>();

            foreach (DataRow sheetEntryRow in importedIntegratedSheetEntries.Rows) {
                processedRows.Add(sheetEntryRow);

                // Every staging row is marked Added so the save inserts it.
                if (sheetEntryRow.RowState != DataRowState.Added) {
                    sheetEntryRow.SetAdded();
                }

                //blank this out so rate lookup can be performed from the client side
                sheetEntryRow[IntegrationSheetEntryEntity.StaffBillingRateKey] = DBNull.Value;

                clientSheetEntryModel.FillDefaultRateAndCalculateAmount(sheetEntryRow, true);

                var integrationSheetEntryKey = sheetEntryRow[IntegrationSheetEntryEntity.IntegrationSheetEntryKey];

                // Custom values and attachments are selected by the key from the file, so this
                // must run before the key is replaced just below.
                var integratedSheetEntryCustomValues = importedSheetEntries.Tables["Integration_Custom_Value"].Select(
                    string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        IntegrationCustomValueEntity.RowKey,
                        integrationSheetEntryKey));

                var integratedSheetEntryAttachments = importedSheetEntries.Tables["Attachment"].Select(
                    string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        AttachmentEntity.RowKey,
                        integrationSheetEntryKey));

                //new sheet entry key
                integrationSheetEntryKey = dataService.AllocateUniqueIdentifier(IntegrationSheetEntryEntity.Instance);
                // A freshly allocated key replaces the one from the file, and custom values and
                // attachments are repointed to it.
                sheetEntryRow[IntegrationSheetEntryEntity.IntegrationSheetEntryKey] = integrationSheetEntryKey;

                foreach (var customValueRow in integratedSheetEntryCustomValues) {
                    customValueRow[IntegrationCustomValueEntity.IntegrationCustomValueKey] =
                        dataService.AllocateUniqueIdentifier(IntegrationCustomValueEntity.Instance);
                    customValueRow[IntegrationCustomValueEntity.RowKey] = integrationSheetEntryKey;

                    processedRows.Add(customValueRow);
                }

                foreach (var attachmentRow in integratedSheetEntryAttachments) {
                    //Replace sheet entry attachments content key
                    var attachmentContentKey = dataService.AllocateUniqueIdentifier(AttachmentContentEntity.Instance);
                    var attachmentContentTableRows = importedSheetEntries.Tables["Attachment_Content"].Select(
                        string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        AttachmentContentEntity.AttachmentContentKey,
                        attachmentRow.Field<int>(AttachmentEntity.AttachmentContentKey)));

                    // Exactly one content row is required. With none, or with duplicates, the
                    // attachment and every matching content row are deleted and an error is
                    // recorded.
                    if (attachmentContentTableRows.Length != 1) {
                        //Add an error so the user knows that this entity was ignored.
                        errors.AppendLine(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_ProcessImportEntriesInvalidAttachmentError);

                        //The attachment reference is erroneousness, so we should throw away both
                        attachmentRow.Delete();
                        foreach (var attachmentContentTableRow in attachmentContentTableRows) {
                            attachmentContentTableRow.Delete();
                        }
                    }
                    else {
                        var attachmentContentTableRow = attachmentContentTableRows[0];
                        attachmentContentTableRow[AttachmentContentEntity.AttachmentContentKey] = attachmentContentKey;
                        // The content key is replaced, and the length and hash are reset to 0 and
                        // empty.
                        attachmentContentTableRow[AttachmentContentEntity.AttachmentContentLength] = 0;
                        attachmentContentTableRow[AttachmentContentEntity.AttachmentContentHashCode] = string.Empty;

                        //Replace sheet entry attachment FK
                        attachmentRow[AttachmentEntity.RowKey] = integrationSheetEntryKey;

                        //update the table information key for sheet entry
                        var tableInformationKey = attachmentRow[AttachmentEntity.TableInformationKey] as int?;

                        // Attachments that point at sheet_entry are repointed at the staging
                        // table, so they are not left referring to a sheet entry that is never
                        // created.
                        if (tableInformationKey != null && tableInformationKey.Value == TableInfo.SheetEntry.TableInformationKey) {
                            attachmentRow[AttachmentEntity.TableInformationKey] = TableInfo.IntegrationSheetEntry.TableInformationKey;
                        }

                        processedRows.Add(attachmentContentTableRow);
                        processedRows.Add(attachmentRow);
                    }
                }
            }

            //Remove any unprocessed added rows from the dataset
            foreach (DataTable table in importedSheetEntries.Tables) {
                foreach (var addedRow in table.Select(string.Empty, string.Empty, DataViewRowState.Added)) {
                    if (!processedRows.Contains(addedRow)) {
                        errors.AppendLine(
                            StringFormatter.Format(
                                TimeAndExpenseEntryStrings.DisconnectedImportPresenter_UnprocessedEntryIgnoredMessage,
                                DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, table.TableName)));
                        addedRow.Delete();
                    }
                }
            }
        }

		/// <summary>
		/// Handles the ApplyFilter event of the FilterSingleLine control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Filters.ApplyFilterEventArgs"/> instance containing the event data.</param>
		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e) {
			RefreshData(false, e);
		}

        /// <summary>
        /// Refreshes the datasource with data
        /// </summary>
        /// <param name="checkWebService">When true, syncs sheet entries with web service</param>
		/// <param name="restriction">Additional filter. Defaults to null.</param>
		private void RefreshData(bool checkWebService, Expression restriction = null) {
			RefreshData(checkWebService, _disconnectedImportView.FilterSingleLine.CurrentFilter, restriction);
		}

		/// <summary>
		/// Refreshes the datasource with data
		/// </summary>
		/// <param name="checkWebService">When true, syncs sheet entries with web service</param>
		/// <param name="applyFilterEventArgs">The apply filter event args.</param>
		/// <param name="restriction">Additional filter.  Defaults to null.</param>
		private void RefreshData(bool checkWebService, ApplyFilterEventArgs applyFilterEventArgs, Expression restriction = null) {
			if(checkWebService) {
                ImportIntegratedSheetEntries();
            }

			// Build the single line filter restriction using the FilterTools
			var singleLineFilterRestriction = FilterTools.BuildSearchFilterRestriction(_dataService,
				Fields.IntegrationSheetEntryKey,
				applyFilterEventArgs);

            // Reassigning the data source rebinds the grid, after which validation and the button
            // state are recomputed.
            _dataSource = LoadSheetEntryData(singleLineFilterRestriction & restriction, true);
            DisconnectedExportView.DataSource = _dataSource;
            ValidateDisconnectedSheetEntries();
            ToggleAcceptRejectButtons();
        }

		/// <summary>
		/// Loads the time entry sheet entries.
		/// </summary>
		/// <param name="singleFilterExpression">The filter expression.</param>
		/// <param name="fullLoad">Whether or not to do a full load.</param>
		/// <returns>The collection of disconnected sheet entries.</returns>
		private CustomFieldModelCollection<DisconnectedExportSheetEntry> LoadSheetEntryData(Expression singleFilterExpression, bool fullLoad) {
			// Since we're doing a partial update, we require that the query reference is non-null
			if(!fullLoad && _disconnectedImportView.CustomFieldValueQueryReference == null) {
				throw new InvalidOperationException("CustomFieldValueQuery must be non-null if you are not doing a full data refresh");
			}

			// Create a schema for the imported DataSet
			var remoteSourceEntitySubset = InvariantCulture.NewDataSet();
			IntegrationSheetEntryEntity.Instance.FillSchema(remoteSourceEntitySubset).PrimaryKey = null;
			IntegrationCustomValueEntity.Instance.FillSchema(remoteSourceEntitySubset).PrimaryKey = null;
			AttachmentEntity.Instance.FillSchema(remoteSourceEntitySubset).PrimaryKey = null;

			//Task description and Attachment Action are pseudo columns introduced for the client
			remoteSourceEntitySubset.Tables[TableInfo.Attachment.Name].Columns.Add(@"attachment_action", typeof(int));
            remoteSourceEntitySubset.Tables[TableInfo.IntegrationSheetEntry.Name].Columns.Add(@"task__task_order_description", typeof(string));

			// Get a remote DataService interface
			var remoteDataService = ServiceManager.CurrentDataService;

			// Fetch required meta data from the remote source, so we don't get errors later,
			// and create the schema in the current DataSet
			var sourceEntitySubset = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
			CustomValueEntity.Instance.FillSchema(sourceEntitySubset).PrimaryKey = null;
			CustomFieldEntity.Instance.FillSchema(sourceEntitySubset).PrimaryKey = null;
			AttachmentEntity.Instance.FillSchema(sourceEntitySubset).PrimaryKey = null;
            var originalSheetEntries = sourceEntitySubset.Tables[TableInfo.SheetEntry.Name];
            var originalCustomValues = sourceEntitySubset.Tables[TableInfo.CustomValue.Name];
			var originalCustomFields = sourceEntitySubset.Tables[TableInfo.CustomField.Name];

			//Download all sheet entry custom fields from server
            var allSheetEntryCustomFields = remoteDataService.QueryTable(
				TableInfo.CustomField.Name,
				Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey)
					.DropAllBut(FieldReference.FromDataTable(originalCustomFields)));

			if (fullLoad) {
				// The visibility map is rebuilt only on a full load. A partial load reuses the
				// existing query reference.
				var customFieldVisibility = allSheetEntryCustomFields.AsEnumerable()
					.ToDictionary(r => r, TimeAndExpenseBasePresenter.IsCustomFieldShownInUserPreferences);
				_disconnectedImportView.CustomFieldValueQueryReference = new CustomFieldValueQueryReference(
					TableInfo.IntegrationSheetEntry,
					Fields.IntegrationSheetEntryKey,
					customFieldVisibility,
					Privileges.CSP_Data_TEEntry_CustFields_View,
					remoteDataService.Authorization,
					remoteDataService.LanguageProvider.Language,
					IntegrationCustomValueEntity.Instance.ReadSource);
			}
			
			// Only staging rows of the to-be-exported type are loaded, combined with the user's
			// filter and the security restriction.
			Expression additionalRestriction =
				Fields.SheetEntryTypeKey == SheetEntryType.RemoteStandard;
			
			if (!Equals(singleFilterExpression, null)) {
				additionalRestriction &= singleFilterExpression;
			}
			
			additionalRestriction &= TimeAndExpenseBasePresenter.GetSecurityRestriction(
				remoteDataService,
				Privileges.CSP_Data_TEEntry_EnterTE_ForSelf,
				Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSS,
				Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO);

			//Build Joined Query of Integration Sheet Data and Custom Fields
            var integrationSheetEntryDataQuery = Entities.IntegrationSheetEntry
				.Restrict(additionalRestriction)
                .LeftJoin(
					Entities.Task.Rename(new FieldReference("task_order_description"), Fields.TaskTaskOrderDescription)
                        .DropAllBut(Fields.TaskTaskOrderDescription, Fields.TaskKey),
                    new[] { Fields.TaskKey })
                .DropAllBut(FieldReference.FromDataTable(remoteSourceEntitySubset.Tables[TableInfo.IntegrationSheetEntry.Name]))
                .LeftJoinCustomFieldValues(
                    _disconnectedImportView.CustomFieldValueQueryReference,
					new FieldReference[] { Fields.IntegrationSheetEntryKey });

			//Query Custom Values Related To The SheetEntryDataQuery
			var customValueDataQuery = Entities.IntegrationCustomValue
				.Restrict(Fields.RowKey.In(integrationSheetEntryDataQuery.DropAllBut(Fields.IntegrationSheetEntryKey)))
				.DropAllBut(FieldReference.FromDataTable(remoteSourceEntitySubset.Tables[IntegrationCustomValueEntity._TableName]));

            var attachmentDataQuery = Entities.Attachment
                .Restrict(Fields.TableInformationKey == TableInfo.IntegrationSheetEntry.TableInformationKey)
				.Restrict(Fields.RowKey.In(integrationSheetEntryDataQuery.DropAllBut(Fields.IntegrationSheetEntryKey)))
                .LeftJoin(
                    Entities.LinkGroup
                    .DropAllBut(Fields.LinkGroupKey, Fields.TableInformationKey, Fields.RowKey),
                    new[]
                    {
                        Fields.TableInformationKey,
                        Fields.RowKey,
                    })
	            .LeftJoin(
		            Entities.Link
		            .DropAllBut(Fields.LinkTypeKey, Fields.LinkGroupKey),
		            new[]
					{
						Fields.LinkGroupKey,
					})
                .Extend(
                    new FieldReference("attachment_action"),
                    Expression.Case(
                        Fields.LinkTypeKey.IsNull(),
                        DisconnectedExportSheetEntry.AttachmentAction.None,

                        Fields.LinkTypeKey == LinkType.StagedAttachment, DisconnectedExportSheetEntry.AttachmentAction.SaveToDisk,
                        Fields.LinkTypeKey == LinkType.FileCabinetDocument, DisconnectedExportSheetEntry.AttachmentAction.SaveToFileCabinet,
                        Fields.LinkTypeKey == LinkType.GoFileFolderAttachment, DisconnectedExportSheetEntry.AttachmentAction.SaveToGoFileRoom,

                        true, DisconnectedExportSheetEntry.AttachmentAction.None
                    )
                )
                .DropAllBut(FieldReference.FromDataTable(remoteSourceEntitySubset.Tables[TableInfo.Attachment.Name]));

			//Get datatables from query and merge them into one Entity Subset
			remoteSourceEntitySubset.Merge(remoteDataService.QueryTables(
				new[]
					{
                        new TableQuery(TableInfo.IntegrationSheetEntry.Name, integrationSheetEntryDataQuery),
                        new TableQuery(IntegrationCustomValueEntity._TableName, customValueDataQuery),
                        new TableQuery(TableInfo.Attachment.Name, attachmentDataQuery)
					}));

		    sourceEntitySubset.Merge(allSheetEntryCustomFields);

            var originalSubsetSheetEntryTable = remoteSourceEntitySubset.Tables[TableInfo.IntegrationSheetEntry.Name];
            var originalSubsetCustomValueTable = remoteSourceEntitySubset.Tables[IntegrationCustomValueEntity._TableName];
            var originalSubsetAttachmentTable = remoteSourceEntitySubset.Tables[TableInfo.Attachment.Name];

            sourceEntitySubset.EnforceConstraints = false;

			//Initialize Collection Of Sheet Entries
            var sheetEntries = new CustomFieldModelCollection<DisconnectedExportSheetEntry>(_disconnectedImportView.CustomFieldValueQueryReference, ServiceManager.CurrentDataService);

            foreach (DataRow remoteSheetEntry in originalSubsetSheetEntryTable.Rows) {
                var sheetEntryRow = originalSheetEntries.NewRow();
                // ToArray takes a fixed list of the columns before the loop begins.
                foreach (DataColumn column in remoteSheetEntry.Table.Columns.Cast<DataColumn>().ToArray()) {
                    if (originalSheetEntries.Columns.Contains(column.ColumnName)) {
                        sheetEntryRow[column.ColumnName] = remoteSheetEntry[column.ColumnName];
                    }
                    else if (_disconnectedImportView.CustomFieldValueQueryReference.Columns[column.ColumnName, true] != null) {
                        originalSheetEntries.Columns.Add(column.ColumnName, column.DataType);
                        sheetEntryRow[column.ColumnName] = remoteSheetEntry[column.ColumnName];
                    }
                }

                // The staging key doubles as sheet_entry_KEY, so the model row and its custom
                // values share a key with the staging row.
                sheetEntryRow["sheet_entry_KEY"] = remoteSheetEntry[IntegrationSheetEntryEntity.IntegrationSheetEntryKey];
                originalSheetEntries.Rows.Add(sheetEntryRow);

                var disconnectedSheetEntry = new DisconnectedExportSheetEntry(sheetEntryRow, ServiceManager.CurrentDataService)
					{IntegrationSheetEntryKey = (int)remoteSheetEntry[IntegrationSheetEntryEntity.IntegrationSheetEntryKey]};

                foreach (DataRow remoteCustomValue in originalSubsetCustomValueTable.Select(
                    string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        IntegrationCustomValueEntity.RowKey,
                        disconnectedSheetEntry.IntegrationSheetEntryKey))) {

                    var customField = originalCustomFields.Rows.Find(remoteCustomValue[IntegrationCustomValueEntity.CustomFieldKey]);

                    if (customField != null) {
                        // A type that differs from the current custom field marks the entry.
                        // ValidateDisconnectedSheetEntries counts these marks.
                        if (!customField[CustomFieldEntity.CustomFieldTypeKey].Equals(remoteCustomValue[IntegrationCustomValueEntity.CustomFieldTypeKey])) {
                            disconnectedSheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsTypeMismatchError);
							disconnectedSheetEntry.HasCustomFieldTypeMismatch = true;
						}
                        // The descriptions are compared using the current culture's rules.
                        if (Formatter.CurrentCulture.CompareInfo.Compare(customField.Field<string>(CustomFieldEntity.Description), remoteCustomValue.Field<string>(IntegrationCustomValueEntity.CustomFieldDescription)) != 0) {
                            disconnectedSheetEntry.WriteError(string.Empty, TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsDescriptionMismatchError);
							disconnectedSheetEntry.HasCustomFieldDescriptionMismatch = true;
						}

						var newCustomValue = originalCustomValues.NewRow();
						foreach (DataColumn column in originalCustomValues.Columns) {
                            if (remoteCustomValue.Table.Columns.Contains(column.ColumnName)) {
                                newCustomValue[column] = remoteCustomValue[column.ColumnName];
                            }

                            // The table information key is forced to sheet_entry so the copied
                            // value reads as a sheet entry custom value.
                            if (column.ColumnName == CustomValueEntity.TableInformationKey) {
                                newCustomValue[column] = TableInfo.SheetEntry.TableInformationKey;
                            }
                        }

                        //Establish Foreign Keys For The Custom Value
                        newCustomValue[CustomValueEntity.CustomValueKey] = remoteCustomValue[IntegrationCustomValueEntity.IntegrationCustomValueKey];

                        originalCustomValues.Rows.Add(newCustomValue);
                    }
                }

                //Update The Attachment lookups
                var attachmentsForSheetEntry = originalSubsetAttachmentTable.Select(
                    string.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        IntegrationCustomValueEntity.RowKey,
                        disconnectedSheetEntry.IntegrationSheetEntryKey));

                // Only the first attachment's action is used for the whole entry.
                if (attachmentsForSheetEntry.Length > 0) {
                    //The way links and attachments work, there is ever only one attachment that is refenced via the LinkGroup.
                    disconnectedSheetEntry.AttachmentUserAction =
                        attachmentsForSheetEntry[0].Field<DisconnectedExportSheetEntry.AttachmentAction>(@"attachment_action");
                }

				sheetEntries.Add(disconnectedSheetEntry);
            }

            //We want to not perform validation during the merge.  Otherwise record processed fail catastrophically.
            sourceEntitySubset.Merge(originalSubsetAttachmentTable, false, MissingSchemaAction.Ignore);
            // Rows start Unchanged, so only later grid edits show as modifications.
            sourceEntitySubset.AcceptChanges();

            return sheetEntries;
        }

		/// <summary>
		/// Validates the disconnected sheet entries.
		/// </summary>
		private void ValidateDisconnectedSheetEntries() {
			//Determine whether the custom fields have changed between staging and SQL Server for the appropriate
			//disconnected sheet entries, and notify the user if this is the case
			var resetCustomFields = false;
			var customFieldErrorCount = _dataSource.Count(dese => dese.HasCustomFieldTypeMismatch || dese.HasCustomFieldDescriptionMismatch);

			// The prompt is skipped on the first load. _firstLoad becomes false only there, so
			// every later refresh with mismatches prompts.
			if (customFieldErrorCount > 0 && _firstLoad == false) {
				var taskDialogResult = VistaStyleTaskDialog.ShowOptionalPrompt(
					_disconnectedImportView.FindForm(),
					"DisconnectedImportCustomFieldWarningVistaStyle",
					dialog => {
						dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
						dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Image32);
						dialog.InstructionText = StringFormatter.Format(
							Pluralizer.Pluralize(
								TimeAndExpenseEntryStrings.ResourceManager,
								customFieldErrorCount,
								@"DisconnectedImportPresenter_CustomFieldsChangedDialog_InstructionText",
								Formatter.CurrentUICulture),
							Formatter.FormatInteger(customFieldErrorCount, Formatter.CurrentCulture, useSeparators: true));
						dialog.DetailText = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsChangedDialog_DetailText;
						dialog.PromptText = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsChangedDialog_PromptText;
						dialog.TaskButtons = new[] {
                                              new VistaStyleTaskDialog.TaskButton(
                                                  "yes") {
                                                         Text = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsChangedDialog_YesButtonText
                                                  },
                                              new VistaStyleTaskDialog.TaskButton(
                                                  "no") {
                                                         Text = TimeAndExpenseEntryStrings.DisconnectedImportPresenter_CustomFieldsChangedDialog_NoButtontText,
                                                         InitialFocus = true
                                                  }
                                          };
						dialog.DontShowAgainVisible = true;
					},
					false);
				// Answering yes clears row errors before validation, which drops the mismatch
				// errors written during load.
				resetCustomFields = StringComparer.Ordinal.Equals(taskDialogResult.TaskButtonResultKey, @"yes");
			}
			else {
				_firstLoad = false;
			}

			//Validate all the sheet entries
			foreach (var sheetEntry in _dataSource) {
				if (resetCustomFields) {
					sheetEntry.DataSourceRow.ClearErrors();
				}
				sheetEntry.Validate(true);
			}
		}

        /// <summary>
        /// Toggles the accept / reject buttons so they are not enabled when no items are selected.
        /// </summary>
        private void ToggleAcceptRejectButtons() {
            //enable or disable the accept and reject buttons if there are any elements selected in the grid
            if(_dataSource != null && _dataSource.Any(dese => dese.Selected)) {
                _disconnectedImportView.AcceptRejectButtonEnabled = true;
            }
            else {
                _disconnectedImportView.AcceptRejectButtonEnabled = false;
            }
        }

        /// <summary>
        /// Takes the XML file indicated and attempts to import it into the dataset.
        /// </summary>
        /// <param name="importDataSet">The dataset to process the entities into</param>
        /// <param name="xmlFilePath">The file path to the XML for the schema mapping.</param>
        private static StringBuilder ImportDataFromFile(DataSet importDataSet, string xmlFilePath) {
            var importErrors = new StringBuilder();

            using(var reader = new XmlTextReader(xmlFilePath) { XmlResolver = null }) {
                var currentTable = string.Empty;
                var currentColumn = string.Empty;
                DataRow newRow = null;

                try {
                    while(reader.Read()) {
                        switch(reader.NodeType) {
                            //The importable data is stored like <sheet_entry>[Data Here]</sheet_entry>
                            //The parser has to look for the table indicator, no attributes are used for the indicator.
                            case XmlNodeType.Element:
                                // This check stands outside the else chain below, so a sheet_entry
                                // element also falls into the final else and sets currentColumn to
                                // its own name. No column has that name, and the first child
                                // element replaces it.
                                if(reader.Name == TableInfo.SheetEntry.Name) {
                                    currentTable = TableInfo.IntegrationSheetEntry.Name;
                                    newRow = importDataSet.Tables["Integration_Sheet_Entry"].NewRow();
                                }

                                if(reader.Name == IntegrationCustomValueEntity._TableName) {
                                    currentTable = IntegrationCustomValueEntity._TableName;
                                    newRow = importDataSet.Tables["Integration_Custom_Value"].NewRow();
                                }
                                else if(reader.Name == TableInfo.AttachmentContent.Name) {
                                    currentTable = TableInfo.AttachmentContent.Name;
                                    newRow = importDataSet.Tables["Attachment_Content"].NewRow();
                                }
                                else if(reader.Name == TableInfo.Attachment.Name) {
                                    currentTable = TableInfo.Attachment.Name;
                                    newRow = importDataSet.Tables["Attachment"].NewRow();
                                }
                                else if(reader.Name != "row_version") {
                                    currentColumn = reader.Name;
                                }
                                break;
                            case XmlNodeType.Text:
                                if(newRow != null) {
                                    // Text is stored directly only when the column exists in the
                                    // current table and is writable. Any other column goes to the
                                    // renaming branch below.
                                    if(newRow.Table.TableName == currentTable && newRow.Table.Columns.Contains(currentColumn) && !newRow.Table.Columns[currentColumn].ReadOnly) {

                                        //Blobs can't be streamed, so we're going to have to rehydrate the data as the straight binary data store
                                        //in Base64.  This can be retrieved as a base64 string.  This will automatically rehydrate and store as the 
                                        //appropriate blob.
                                        if(newRow.Table.Columns[currentColumn].DataType == typeof(byte[])) {
                                            try {
                                                newRow[currentColumn] = Convert.FromBase64String(reader.Value);
                                                // The break leaves the switch here, so the plain
                                                // assignment further down is skipped for blob
                                                // columns.
                                                break;
                                            }
                                            catch(FormatException vex) {
                                                Logger.Error(vex);
                                                //Safetynet against reading a non-blob in as a blob, it's just a dummy value anyway
                                                newRow[currentColumn] = new byte[0];
                                                importErrors.AppendLine(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_XmlRecordCorruptError, currentTable, currentColumn));
                                                break;
                                            }
                                        }

                                        //The way we convert XML data to a dataset uses very specific conversions to make sure date time data
                                        //is the same everywhere across languages and cultures
                                        if (newRow.Table.Columns[currentColumn].DataType == typeof(DateTime)) {
                                            try {
                                                // An empty date element yields DBNull instead of a
                                                // parse failure.
                                                if (string.IsNullOrEmpty(reader.Value)) {
                                                    newRow[currentColumn] = DBNull.Value;
                                                }
                                                else {
                                                    // Parsing is culture-invariant and converts to UTC,
                                                    // so "10:00+02:00" is stored as 08:00 UTC whatever
                                                    // the machine culture.
                                                    var dateTime = DateTime.Parse(
                                                        reader.Value,
                                                        CultureInfo.InvariantCulture,
                                                        DateTimeStyles.AdjustToUniversal);
                                                    newRow[currentColumn] = dateTime;
                                                }
                                                break;
                                            }
                                            catch (FormatException vex) {
                                                Logger.Error(vex);
                                                importErrors.AppendLine(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_XmlRecordCorruptError, currentTable, currentColumn));
                                                break;
                                            }
                                        }

                                        //If its all plain stuff, we just need to move it over to the datastore.
                                        try {
                                            // The string is converted to the column's type on
                                            // assignment. A value that cannot be converted raises
                                            // ArgumentException, the column keeps its default, and
                                            // the error is recorded.
                                            newRow[currentColumn] = reader.Value;
                                            break;
                                        }
                                        catch(ArgumentException fex) {
                                            Logger.Error(fex);
                                            importErrors.AppendLine(StringFormatter.Format(TimeAndExpenseEntryStrings.DisconnectedImportPresenter_XmlRecordCorruptError, currentTable, currentColumn));
                                            break;
                                        }
                                    }

                                    //Since we are going to the export format, we're not going to have the same naming semantics
                                    //as SQL Server.  We have to correct this, and we can depend on the data service to correct any
                                    //minor mistakes.
                                    else {
                                        //We have to move the remote keys into the local datastore.
                                        if(currentTable == TableInfo.IntegrationSheetEntry.Name && currentColumn == @"sheet_entry_KEY") {
                                            // The file names the key "sheet_entry_KEY", but the
                                            // staging table keeps it in its integration key
                                            // column, so the value is moved there.
                                            newRow[IntegrationSheetEntryEntity.IntegrationSheetEntryKey] = reader.Value;
                                        }
                                        //Since the database will shortly generate the data as a integration_sheet_entry data we need to
                                        //update the table info key, which shortly will correspond to a table_info_key for integration_sheet_entry.
                                        //Otherwise the link / attachments will remain orphaned and reference a sheet_entry that will never exist.
                                        else if(currentTable == TableInfo.Attachment.Name && currentColumn == @"table_information") {
                                            //Need to convert the value to a table_information_KEY
                                            newRow[AttachmentEntity.TableInformationKey] = (object)LinksControlData.TryGetTableInformationKey(reader.Value) ?? DBNull.Value;
                                        }
                                    }
                                }

                                break;
                            case XmlNodeType.EndElement:
                                // The closing sheet_entry tag matches here even though
                                // currentTable holds the integration table's name. Any other
                                // closing tag only resets the current column.
                                if(reader.Name == currentTable || reader.Name == TableInfo.SheetEntry.Name) {
                                    if(newRow != null) {
                                        importDataSet.Tables[currentTable].Rows.Add(newRow);
                                    }
                                    currentTable = string.Empty;
                                    newRow = null;
                                }
                                else {
                                    currentColumn = string.Empty;
                                }
                                break;
                            default:

                                break;
                        }
                    }
                }
                finally {
                    reader.Close();
                }
            }

            return importErrors;
        }
    }
}

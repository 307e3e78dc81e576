/*
 * Shows portal file transfers in a master grid whose rows expand to list their files, with an
 * event-history grid below for the active transfer. Downloads, deletions and notification resends
 * go through one shared portal operation. Queries run on a background task queue. RefreshData
 * builds a restriction from the link info, the filter, both check boxes, the sort and the result
 * limit, and CreateModels binds the returned rows as FileTransferModel objects. Each portal action
 * starts asynchronously and shows a modal progress dialog, which the operation's StatusChanged
 * handler hides when a final result arrives. The _loadingLinkInfo flag stops refreshes and
 * settings writes while SetLinkInfo sets the check boxes in code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.ClientManagement
{
	/// <summary>
	/// Implements ITranslator through PerformTranslation, which rebuilds band captions, column
	/// captions, menu texts and row icons from the current resource strings and glossary terms.
	/// </summary>
	public class FileTransferControl : UserControl, ITranslator
	{
		/// <summary>
		/// Runs every data query off the UI thread. RefreshData cancels pending tasks before it
		/// enqueues new ones, while row activation and row expansion enqueue without cancelling.
		/// </summary>
		private readonly BackgroundTaskQueue _taskQueue;
		/// <summary>
		/// One modal progress dialog serves every portal operation. Its Cancel button cancels the
		/// operation in flight, and StatusChanged hides it once a final result arrives.
		/// </summary>
		private readonly ProgressIndicatorDialog _progressDialog;
		/// <summary>
		/// One portal operation object is reused for single and bulk downloads, folder deletion and
		/// notification resends, so all of their status events arrive at
		/// _fileAndFolderOperation_StatusChanged.
		/// </summary>
		private readonly FileAndFolderPortalOperation _fileAndFolderOperation;
		/// <summary>
		/// True only while SetLinkInfo runs. While it is set, RefreshData returns at once and the
		/// check box handlers skip saving their state, so changes made in code neither start a
		/// query nor overwrite stored settings.
		/// </summary>
		private readonly DynamicallyBindable<bool> _loadingLinkInfo = new DynamicallyBindable<bool>();

		/// <summary>
		/// Holds the last arguments sent by the filter control. It stays null until the filter
		/// first applies, and after that it is AND-ed into every query that does not target a
		/// specific transfer.
		/// </summary>
		private ApplyFilterEventArgs _filterArgs;
		/// <summary>
		/// The transfer to jump to. When it is set, the next query ignores all other filters and
		/// fetches only this key; CreateModels then selects that row and clears the field.
		/// </summary>
		private int? _selectedFileTransferKey;
		private string _settingsKeyBase;
		/// <summary>
		/// _openFile is read when a download completes: true launches the saved file, false leaves
		/// it alone. Because the status handler is shared, every portal action sets this flag
		/// before it starts.
		/// </summary>
		private bool _disposed, _openFile, _downloadEvents = true;
		/// <summary>
		/// Makes only the first refresh also enqueue a query restricted by false, ahead of the
		/// filtered query, with both results going to CreateModels.
		/// </summary>
		private bool _firstRefresh = true;

		private IContainer components;
		private SplitContainer _splitContainer;
		private CommonAccessGrid _transferGrid;
		private CommonAccessGrid _historyGrid;
		private FilterSingleLine _filterControl;
		private CheckBox _openTransferOnlyCheckBox;
		private CheckBox _lastThirtyDaysCheckBox;
		private Label _historyLabel;
		private Label _historyItemLabel;
		private ResultLimitIndicatorPanel _resultLimitPanel;
		private ContextMenu _contextMenu;
		private MenuItem _contextMenu_openFileMenuItem;
		private MenuItem _contextMenu_saveAsMenuItem;
		private MenuItem _contextMenu_deleteFileTransferMenuItem;
		private MenuItem _contextMenu_fileActionSeparator;
		private MenuItem _contextMenu_sendFilesToContactMenuItem;
		private MenuItem _contextMenu_requestFilesFromContactMenuItem;
		private MenuItem _contextMenu_saveAllFilesMenuItem;
		private MenuItem _contextMenu_resendSeparator;
		private MenuItem _contextMenu_resendNotificationMenuItem;
		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel2;

		public FileTransferControl()
		{
			_taskQueue = new BackgroundTaskQueue();
			_progressDialog = new ProgressIndicatorDialog(null) { AllowCancel = true };
			// The handler reads the field only when Cancel is pressed, so it does not matter that
			// the operation is created on the next line.
			_progressDialog.Canceled += delegate { _fileAndFolderOperation.CancelAsync(); };
			_fileAndFolderOperation = new FileAndFolderPortalOperation();
			_fileAndFolderOperation.StatusChanged += _fileAndFolderOperation_StatusChanged;
			InitializeComponent();
			// Only the transfer grid gets the select-on-mouse-down effect. Its context-menu
			// handlers act on the first row in Selected.Rows.
			GridEffects.ApplyStandardEffect(_transferGrid); GridEffects.ApplyReadOnlyEffect(_transferGrid); GridEffects.ApplySingleRowSelectEffect(_transferGrid);
				GridEffects.ApplyColumnChooserEffect(_transferGrid.DisplayLayout); GridEffects.ApplySelectRowOnMouseDownEffect(_transferGrid);
			GridEffects.ApplyStandardEffect(_historyGrid); GridEffects.ApplyReadOnlyEffect(_historyGrid); GridEffects.ApplySingleRowSelectEffect(_historyGrid);
				GridEffects.ApplyColumnChooserEffect(_historyGrid.DisplayLayout);
		}

		/// <summary>
		/// Shows or hides the filter line and both check boxes together. The getter reports only
		/// the filter control's visibility.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool OptionsVisible
		{
			get
			{
				return _filterControl.Visible;
			}
			set
			{
				_filterControl.Visible = value;
				_lastThirtyDaysCheckBox.Visible = value;
				_openTransferOnlyCheckBox.Visible = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDataService DataService { get; set; }

		/// <summary>
		/// Restores filter state from navigation link info before data is shown. For each check box
		/// the value comes from an explicit value in linkInfo, then the value saved under
		/// SettingsKey, then true. If a transfer key is selected, the method instead clears both
		/// check boxes and resets the result limit, so the targeted transfer appears whatever its
		/// age or state.
		/// </summary>
		public void SetLinkInfo([CanBeNull] Setup.ManageClients.FileTransferLinkInfo linkInfo)
		{
			// Holds _loadingLinkInfo true inside this block. The CheckedChanged handlers fired by
			// the assignments below therefore neither save settings nor refresh.
			using (_loadingLinkInfo.BoundTo(true))
			{
				// Null link info restores the defaults: the default result limit, both check boxes
				// on, and no targeted transfer.
				if (linkInfo == null)
				{
					_resultLimitPanel.ResetResultLimit();
					_lastThirtyDaysCheckBox.Checked = true;
					_openTransferOnlyCheckBox.Checked = true;
					_selectedFileTransferKey = null;
					return;
				}
				if (linkInfo.SelectedFileTransferKey.HasValue)
				{
					_resultLimitPanel.ResetResultLimit();
					_lastThirtyDaysCheckBox.Checked = false;
					_openTransferOnlyCheckBox.Checked = false;
					_selectedFileTransferKey = linkInfo.SelectedFileTransferKey.Value;
				}
				else
				{
					// A result limit carried in the link info is restored; without one, the panel
					// falls back to its default limit.
					if (linkInfo.GridLinkInfo != null && linkInfo.GridLinkInfo.ResultLimit.HasValue)
					{
						_resultLimitPanel.RestoreResultLimit(linkInfo.GridLinkInfo.ResultLimit.Value);
					}
					else
					{
						_resultLimitPanel.ResetResultLimit();
					}
					// Reads the same LastThirtyDaysOnly and OpenOnly keys that the check box
					// handlers write under SettingsKey.
					var settings = new CommonStringKeyValueSettings(SettingsKey);
					if (linkInfo.LastThirtyDaysOnly.HasValue)
					{
						_lastThirtyDaysCheckBox.Checked = linkInfo.LastThirtyDaysOnly.Value;
					}
					else
					{
						var setting = settings.GetBoolean("LastThirtyDaysOnly");
						if (setting.HasValue)
						{
							_lastThirtyDaysCheckBox.Checked = setting.Value;
						}
						else
						{
							_lastThirtyDaysCheckBox.Checked = true;
						}
					}
					// An explicit OpenOnly value wins over the saved setting. Returning here still
					// leaves the using block, so the flag binding is disposed.
					if (linkInfo.OpenOnly.HasValue)
					{
						_openTransferOnlyCheckBox.Checked = linkInfo.OpenOnly.Value;
						return;
					}
					var openSetting = settings.GetBoolean("OpenOnly");
					if (openSetting.HasValue)
					{
						_openTransferOnlyCheckBox.Checked = openSetting.Value;
						return;
					}
					_openTransferOnlyCheckBox.Checked = true;
				}

			}
		}

		/// <summary>
		/// Copies the current limit and check box state into linkInfo so a later SetLinkInfo can
		/// restore it. linkInfo.GridLinkInfo must already be non-null because it is dereferenced.
		/// The targeted transfer key is not written back.
		/// </summary>
		public void GetLinkInfo([NotNull] Setup.ManageClients.FileTransferLinkInfo linkInfo)
		{
			linkInfo.GridLinkInfo.ResultLimit = _resultLimitPanel.ResultLimit;
			linkInfo.LastThirtyDaysOnly = _lastThirtyDaysCheckBox.Checked;
			linkInfo.OpenOnly = _openTransferOnlyCheckBox.Checked;
		}

		/// <summary>
		/// Prefixes the fixed suffix with the host's base key. For example, a base of "Client"
		/// gives "Client.FileTransferControl", and the history grid then saves under
		/// "Client.FileTransferControl.HistoryGrid". An empty or null base gives plain
		/// "FileTransferControl".
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SettingsKey
		{
			get
			{
				if (!string.IsNullOrEmpty(_settingsKeyBase))
				{
					return _settingsKeyBase + ".FileTransferControl";
				}
				return "FileTransferControl";
			}
			set
			{
				_settingsKeyBase = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// When ZenlelixEnvironment.InVisualStudio is true, service wiring and filter loading
			// are skipped after the base call.
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}
			// The portal operation uses ServiceManager.CurrentDataService, while grid queries
			// clone the DataService property that the host sets.
			var dataService = ServiceManager.CurrentDataService;
			_fileAndFolderOperation.DataService = dataService;
			_fileAndFolderOperation.UserInterfaceThread = FindForm();
			var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm);
			var contactTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactOutsidePractice);
			// The extra search fields make the hidden portal name, email and login columns
			// searchable. Their captions are lambdas, so the glossary term is formatted in only
			// when the filter asks for the caption.
			_filterControl.LoadFilter(new LoadFilterArgs
			{
				AdditionalSearchFields = new[]
				{
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("StaffPortalFirstName"),
						() => StringFormatter.Format(ClientManagementStrings.FileTransferControl_PortalFirstName, staffTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("StaffPortalLastName"),
						() => StringFormatter.Format(ClientManagementStrings.FileTransferControl_PortalLastName, staffTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("StaffPortalEmailAddress"),
						() =>
						StringFormatter.Format(ClientManagementStrings.FileTransferControl_StaffPortalEmailAddress, staffTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("StaffPortalLogin"),
						() => StringFormatter.Format(ClientManagementStrings.FileTransferControl_StaffPortalLogin, staffTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("ContactPortalFirstName"),
						() =>
						StringFormatter.Format(ClientManagementStrings.FileTransferControl_ContactPortalFirstName,
							contactTerm.Singular), false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("ContactPortalLastName"),
						() => StringFormatter.Format(ClientManagementStrings.FileTransferControl_ContactPortalLastName, contactTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("ContactPortalEmailAddress"),
						() =>
						StringFormatter.Format(ClientManagementStrings.FileTransferControl_ContactPortalEmailAddress, contactTerm.Singular),
						false),
					GridColumnDescriptor.ForString(
						FileTransferModel.GetColumnName("ContactPortalLogin"),
						() => StringFormatter.Format(ClientManagementStrings.FileTransferControl_ContactPortalLogin, contactTerm.Singular),
						false)
				},
				FilterListName = @"File_Transfer",
				ApplyFilterEventHandler = (sender, filterArgs) =>
				{
					// Stores the arguments for RefreshData, whose background function reads them
					// when it runs.
					_filterArgs = filterArgs;
					RefreshData();
				},
				FilterSettings = new CommonFilterSettings(@"ManageStaffFileTransferUserControl")
			});
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				_downloadEvents = true;
			}
		}

		/// <summary>
		/// An extra restriction AND-ed into every query that does not target a single transfer.
		/// When _selectedFileTransferKey is set, it is ignored.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Expression ImplicitRestriction { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextMenu FileTransferContextMenu
		{
			get
			{
				return _contextMenu;
			}
		}

		#region Data Method

		/// <summary>
		/// Rebuilds the transfer grid from a fresh query. The sort and the result limit are
		/// captured here on the UI thread. The check boxes, the filter, the implicit restriction
		/// and the target key are read later, inside the background function, when it actually
		/// runs.
		/// </summary>
		public void RefreshData()
		{
			if (_loadingLinkInfo.Value)
			{
				return;
			}
			// Cancels pending queue tasks first, so a stale query's result is less likely to be
			// bound after a newer request.
			_taskQueue.CancelAllTasksAsync();
			_transferGrid.LoadingIndicatorVisible = true;
			// Turns the grid's sorted columns into ordering elements using model column names. The
			// query, not the grid, does the sorting, because header clicks are set to external
			// sort.
			var sortElements = _transferGrid.DisplayLayout.Bands[0].SortedColumns.GetSortElements(FileTransferModel.GetColumnName, null, FileTransferEntity.FileTransferKey);
			ICollection<OrderingListElement> sortList = sortElements.ToOrderingListElements();
			int resultLimit = _resultLimitPanel.ResultLimit;
			// The first call also queues a query restricted by false, and its result goes through
			// the same CreateModels callback before the filtered query's result does.
			if (_firstRefresh)
			{
				_firstRefresh = false;
				_taskQueue.EnqueueSkippableFunction(() =>
				{
					var dataService = DataService.Clone();
					Expression where = FileTransferModel.GetExpression(dataService).Restrict(false);
					return dataService.QueryTables(new[] { "File_Transfer" }, new[] { where });
				}, CreateModels);
			}
			_taskQueue.EnqueueSkippableFunction(() =>
			{
				if (_downloadEvents)
				{
					_downloadEvents = false;
				}
				// Each task clones the data service rather than sharing the host's instance across
				// threads.
				var dataService = DataService.Clone();
				Expression where = FileTransferModel.GetExpression(dataService);
				// A target key overrides everything else: no implicit restriction, search filter,
				// date window, open-only test or result limit is applied.
				if (_selectedFileTransferKey.HasValue)
				{
					where = where.Restrict(Fields.FileTransferKey == _selectedFileTransferKey.Value);
				}
				else
				{
					if (ImplicitRestriction is not null)
					{
						where = where.Restrict(ImplicitRestriction);
					}
					if (_filterArgs != null)
					{
						where = where.Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.FileTransferKey, _filterArgs));
					}
					// The window is relative to the current UTC time when the query runs. For
					// example, at 12:00 UTC only transfers created at or after 12:00 UTC thirty
					// days earlier pass.
					if (_lastThirtyDaysCheckBox.Checked)
					{
						where = where.Restrict(Fields.FileTransferCreateDateUtc >= DateTime.UtcNow.AddDays(-30));
					}
					// A transfer counts as open when it has no completion date.
					if (_openTransferOnlyCheckBox.Checked)
					{
						where = where.Restrict(Fields.CompleteDateUtc.IsNull());
					}
					where = where.Limit(resultLimit, sortList);
				}
				// Both branches query only the File_Transfer table. File rows are fetched later,
				// when a row is expanded.
				return dataService.QueryTables(new[] { "File_Transfer" }, new[] { where });
			}, CreateModels);
		}

		/// <summary>
		/// Merges the query result into a dataset that carries the File_Transfer schema plus the
		/// file schema and its relations, then binds a new list of models. The history grid and its
		/// label are cleared because the previously active transfer may no longer be listed.
		/// </summary>
		private void CreateModels(DataSet tables)
		{
			var dataSet = FileTransferEntity.Instance.GetEmpty();
			FileTransferFileEntity.Instance.FillSchema(dataSet, false);
			FileTransferFileEntity.Instance.AddRelations(dataSet);
			dataSet.Merge(tables);
			_transferGrid.DataSource = new BindingList<FileTransferModel>(FileTransferModel.CreateModels(dataSet.Tables["File_Transfer"]).ToList());
			_historyGrid.DataSource = null;
			_historyItemLabel.Text = string.Empty;
			// A transfer with no files shows no expander, so only rows with FileCount above zero
			// can be expanded to load file rows.
			foreach (var tuple in _transferGrid.GetRowsAndModels<FileTransferModel>(0))
			{
				tuple.Item1.ExpansionIndicator = tuple.Item2.FileCount > 0 ?
					ShowExpansionIndicator.Always : ShowExpansionIndicator.Never;
			}
			// The limit warning appears when the grid holds as many rows as the limit allows. With
			// a limit of 500, exactly 500 rows shows the warning and 499 hides it.
			_resultLimitPanel.Visible = _transferGrid.Rows.Count >= _resultLimitPanel.ResultLimit;
			_transferGrid.LoadingIndicatorVisible = false;
			// Selecting the targeted transfer also expands it. Clearing the key afterwards makes
			// later refreshes use the normal filters again.
			if (_selectedFileTransferKey.HasValue)
			{
				SelectFileTransfer(_selectedFileTransferKey.Value);
				_selectedFileTransferKey = null;
			}
		}

		/// <summary>
		/// Receives progress and completion events for every portal action started from the context
		/// menu or by double-click. It ignores events once the control is disposed.
		/// </summary>
		private void _fileAndFolderOperation_StatusChanged(object sender, PortalOperationStatusChangedEventArgs e)
		{
			if (_disposed)
			{
				return;
			}
			// Status events may arrive on another thread, so the handler re-enters itself on the
			// UI thread before touching the dialog.
			if (InvokeRequired)
			{
				Invoke(new Action<object, PortalOperationStatusChangedEventArgs>(_fileAndFolderOperation_StatusChanged), sender, e);
				return;
			}
			// A non-null Success marks the final status. Null means progress, which only updates
			// the message and the percentage.
			if (e.Success != null)
			{
				_progressDialog.Hide();
				// Only results tagged with a FileAndFolderPortalOperationContext are reported or
				// launched; any other result just closes the dialog.
				var operationContext = e.Tag as FileAndFolderPortalOperationContext;
				if (operationContext == null)
				{
					return;
				}
				// ActionDescription is a format string. Its placeholder receives two line breaks
				// followed by the error message.
				if (!(bool)e.Success)
				{
					MessageBox.Show(FindForm(),
						StringFormatter.Format(operationContext.ActionDescription, Environment.NewLine + Environment.NewLine + e.Message),
						BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// Launches the destination path when the action was started as an open rather than
				// a save.
				if (_openFile)
				{
					LaunchFile(operationContext.Destination.OriginalString);
				}
			}
			else
			{
				_progressDialog.StatusMessage = e.Message;
				if (e.PercentComplete != null)
				{
					_progressDialog.PercentComplete = (int)e.PercentComplete;
				}
			}
		}

		/// <summary>
		/// Loads the event history for the active transfer.
		/// </summary>
		private void _transferGrid_AfterRowActivate(object sender, EventArgs e)
		{
			UltraGridRow activeRow = _transferGrid.ActiveRow;
			if (activeRow == null)
			{
				return;
			}
			var fileTransfer = activeRow.ListObject as FileTransferModel;
			// A file row carries a FileTransferFileModel, so its parent row's transfer model is
			// used for the history query instead.
			if (fileTransfer == null && activeRow.ParentRow != null)
			{
				fileTransfer = activeRow.ParentRow.ListObject as FileTransferModel;
				if (fileTransfer == null)
				{
					return;
				}
			}
			_historyGrid.LoadingIndicatorVisible = true;
			// This is enqueued without cancelling pending tasks. The subject label is set only
			// when the result arrives.
			_taskQueue.EnqueueSkippableFunction(() =>
			{
				var dataService = DataService.Clone();
				Expression where = FileTransferEventModel.GetExpression(dataService).Restrict(Fields.FileTransferKey == fileTransfer.FileTransferKey);
				return dataService.QueryTable("File_Transfer_Event", where);
			}, resultTable =>
			{
				_historyGrid.DataSource = new BindingList<FileTransferEventModel>(FileTransferEventModel.CreateModels(resultTable).ToList());
				_historyGrid.LoadingIndicatorVisible = false;
				_historyItemLabel.Text = fileTransfer.Subject;
			});

		}

		/// <summary>
		/// Fetches a transfer's files when its row is expanded. This includes the expansion done by
		/// SelectFileTransfer.
		/// </summary>
		private void _transferGrid_AfterRowExpanded(object sender, RowEventArgs e)
		{
			var fileTransfer = GetModel<FileTransferModel>(e.Row);
			_taskQueue.EnqueueSkippableFunction(() => QueryFiles(fileTransfer), resultSet => BuildFileTransferFileModels(fileTransfer, resultSet));
		}

		/// <summary>
		/// Clears the collection before refilling it, so expanding again or a later Save All does
		/// not duplicate file rows. Each file model receives the transfer's staff key and portal
		/// user key, which downloads need.
		/// </summary>
		private static void BuildFileTransferFileModels(FileTransferModel fileTransfer, DataTable resultSet)
		{
			fileTransfer.Files.Clear();
			foreach (FileTransferFileModel fileTransferFile in FileTransferFileModel.CreateModels(fileTransfer.StaffKey, fileTransfer.StaffPortalUserKey, resultSet))
			{
				fileTransfer.Files.Add(fileTransferFile);
			}
		}

		/// <summary>
		/// Runs on whatever thread calls it: the queue's background function when a row expands, or
		/// the UI thread from Save All.
		/// </summary>
		private DataTable QueryFiles(FileTransferModel fileTransfer)
		{
			var dataService = DataService.Clone();
			return dataService.QueryTable(FileTransferFileModel.Expression.Restrict(Fields.FileTransferKey == fileTransfer.FileTransferKey));
		}

		/// <summary>
		/// Double-clicking a transfer row opens its details read-only. Double-clicking a file row
		/// downloads and then opens the file.
		/// </summary>
		private void _transferGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			var fileTransferModel = GetModel<FileTransferModel>(e.Row);
			if (fileTransferModel != null)
			{
				// A modal, read-only setup form filled from the model's fields. It is disposed
				// when it closes.
				using (var fileTransferSetupForm = new FileTransferSetupForm
				{
					ReadOnly = true,
					DataSource = new FileTransferSetupFormData
					{
						Subject = fileTransferModel.Subject,
						Body = fileTransferModel.Body,
						ContactKey = fileTransferModel.ContactKey,
						OfContactKey = fileTransferModel.OfContactKey,
						StaffKey = fileTransferModel.StaffKey,
						FileTransferType = fileTransferModel.FileTransferType
					}
				})
				{
					fileTransferSetupForm.ShowDialog();
				}
				return;
			}
			// Setting _openFile makes the completed download launch. SaveFile still asks where to
			// save the file first.
			var fileTransferFileModel = GetModel<FileTransferFileModel>(e.Row);
			if (fileTransferFileModel != null)
			{
				_openFile = true;
				SaveFile();
				return;
			}
		}

		/// <summary>
		/// The transfer band uses external sorting, so a sort change only takes effect through a
		/// new query.
		/// </summary>
		private void _transferGrid_AfterSortChange(object sender, BandEventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Returns null for a null row or for a row whose bound object is not TModelType. Callers
		/// use this to tell transfer rows from file rows.
		/// </summary>
		private static TModelType GetModel<TModelType>(UltraGridRow row) where TModelType : class
		{
			return row == null ? null : row.ListObject as TModelType;
		}

		private void _resultLimitPanel_ResultLimitIncreased(object sender, EventArgs e)
		{
			RefreshData();
		}

		#endregion Data Method

		#region Transfer Grid

		/// <summary>
		/// The same list goes to InitializeLayout when the layout is built and to
		/// PerformTranslation when the language changes, so caption logic belongs here. Each entry
		/// pairs a model property name with one or two column actions. Icon columns are fixed at 20
		/// pixels and are paired with their description columns in _historyGrid_InitializeLayout.
		/// </summary>
		private static IEnumerable<ColumnConfiguration> GetHistoryGridColumnConfiguration([NotNull] UltraGridBand band)
		{
			// Glossary terms are read on every call, so captions use the current wording for staff
			// and contacts.
			string staffSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
			string contactSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactOutsidePractice).Singular;
			return new List<ColumnConfiguration>
			{
				new ColumnConfiguration("EventDateLocal", column => { column.Header.Caption = Strings.FileTransferControl_Date_Time;}, column => column.Format = "g"),
				new ColumnConfiguration("EventType", column => { column.Header.Caption = Strings.FileTransferControl_Type; }),
				new ColumnConfiguration("Label", column => { column.Header.Caption = Strings.FileTransferControl_Description; }),
				new ColumnConfiguration("StaffId",
					column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_ID, staffSingular); },
					column => { column.Hidden = true; }),
				new ColumnConfiguration("StaffIcon", column =>
					{
						column.Header.Caption = string.Empty;
						var tooltipText = StringFormatter.Format(Strings.FileTransferControl_Staff_Icon, staffSingular);
						column.Header.ToolTipText = tooltipText;
						column.ColumnChooserCaption = tooltipText;
					}, column =>
					{
						column.SortIndicator = SortIndicator.Disabled;
						band.ApplyTransparentTextEffect("StaffIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("StaffDescription", column =>
					{
						var caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Description, staffSingular);
						column.Header.Caption = caption;
						column.Header.ToolTipText = caption;
					}),
				new ColumnConfiguration("ContactId", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_ID, contactSingular); },
					column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactTypeIcon",
					column =>
					{
						column.Header.Caption = string.Empty;
						column.Header.ToolTipText = StringFormatter.Format(Strings.FileTransferControl_Contact_Icon, contactSingular);
						column.ColumnChooserCaption = StringFormatter.Format(Strings.FileTransferControl_Contact_Type_Icon, contactSingular);
					},
					column =>
					{
						band.ApplyTransparentTextEffect("ContactTypeIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("ContactFileAs", column =>
					{
						column.Header.Caption = contactSingular;
						column.Header.ToolTipText = StringFormatter.Format(Strings.FileTransferControl_Contact_File_As, contactSingular);
					}),
				new ColumnConfiguration("ContactTypeDescription", column => column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Type_Description, contactSingular), column => column.Hidden = true),
				new ColumnConfiguration("OfContactId", column => column.Header.Caption = Strings.FileTransferControl_Of_ID, column => { column.Hidden = true; }),
				new ColumnConfiguration("OfContactTypeIcon",
					column =>
					{
						column.Header.Caption = string.Empty;
						column.Header.ToolTipText = Strings.FileTransferControl_Of_Type_Icon;
						column.ColumnChooserCaption = Strings.FileTransferControl_Of_Type_Icon;
					},
					column =>
					{
						band.ApplyTransparentTextEffect("OfContactTypeIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("OfContactDescription", column =>
				{
					column.Header.Caption = Strings.FileTransferControl_Of_Type;
					column.ColumnChooserCaption = Strings.FileTransferControl_Of_Type_Description;
				}, column => column.Hidden = true),
				new ColumnConfiguration("OfContactTypeDescription", column =>
				{
					column.Header.Caption = Strings.FileTransferControl_Of;
					column.ColumnChooserCaption = Strings.FileTransferControl_Of_Description;
				})
			};
		}

		/// <summary>
		/// Configures the single event band, then attaches saved grid settings under SettingsKey
		/// plus .HistoryGrid, after the columns exist.
		/// </summary>
		private void _historyGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			UltraGridBand transferBand = e.Layout.Bands[0];
			transferBand.InitializeLayout(GetHistoryGridColumnConfiguration(transferBand));
			ColumnsCollection transferColumns = transferBand.Columns;
			// Links each icon column to its description column so they move together when the user
			// rearranges columns.
			_historyGrid.ApplyLinkToMoveColumnsTogether(transferColumns["OfContactTypeIcon"], transferColumns["OfContactDescription"]);
			_historyGrid.ApplyLinkToMoveColumnsTogether(transferColumns["ContactTypeIcon"], transferColumns["ContactFileAs"]);
			_historyGrid.ApplyLinkToMoveColumnsTogether(transferColumns["StaffIcon"], transferColumns["StaffDescription"]);
			_historyGrid.GridSettings = new CommonGridSettings(SettingsKey + @".HistoryGrid");
		}

		/// <summary>
		/// The transfer grid's settings are detached while the bands are configured, then
		/// reattached under SettingsKey plus .FileTransferGrid.
		/// </summary>
		private void _transferGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			_transferGrid.GridSettings = null;
			if (e.Layout.Bands.Count > 0)
			{
				InitializeTransferBand(e.Layout.Bands[0]);
			}
			// Band 1, when present, holds the file rows listed under each transfer.
			if (e.Layout.Bands.Count > 1)
			{
				e.Layout.Bands[1].InitializeLayout(GetFileBandColumnConfiguration());
			}
			_transferGrid.GridSettings = new CommonGridSettings(SettingsKey + @".FileTransferGrid");
		}

		/// <summary>
		/// Column setup for the transfer band. The portal login, name and email columns are hidden
		/// here but stay searchable through the extra filter fields added in OnLoad.
		/// </summary>
		[NotNull]
		private static IEnumerable<ColumnConfiguration> GetFileTransferColumnConfiguration([NotNull] UltraGridBand band)
		{
			string staffSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
			string contactSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactOutsidePractice).Singular;
			return new List<ColumnConfiguration>
			{
				new ColumnConfiguration("FileTransferKey", column => { column.Header.Caption = Strings.FileTransferControl_File_Transfer_ID; }),
				new ColumnConfiguration("FileTransferTypeIcon", column =>
					{
						column.Header.Caption = string.Empty;
						column.Header.ToolTipText = Strings.FileTransferControl_File_Transfer_Type_Icon;
						column.ColumnChooserCaption = Strings.FileTransferControl_File_Transfer_Type_Icon;
					}, column =>
					{
						band.ApplyTransparentTextEffect("FileTransferTypeIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("FileTransferTypeDescription", column =>
					{
						column.Header.Caption = Strings.FileTransferControl_File_Transfer_Type;
						column.ColumnChooserCaption = Strings.FileTransferControl_File_Transfer_Type_Description;
					}),
				new ColumnConfiguration("FileTransferStatusDescription", column =>
					{
						column.Header.Caption = Strings.FileTransferControl_Status;
						column.Header.ToolTipText = Strings.FileTransferControl_File_Transfer_Status_Description;
					}),
				new ColumnConfiguration("Subject", column => column.Header.Caption = Strings.FileTransferControl_Subject),
				new ColumnConfiguration("StaffId",
					column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_ID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular); },
					column => { column.Hidden = true; }),
				new ColumnConfiguration("StaffIcon", column =>
					{
						column.Header.Caption = string.Empty;
						string tooltipText = StringFormatter.Format(Strings.FileTransferControl_Staff_Icon, staffSingular);
						column.Header.ToolTipText = tooltipText;
						column.ColumnChooserCaption = tooltipText;
					}, column =>
					{
						column.SortIndicator = SortIndicator.Disabled;
						band.ApplyTransparentTextEffect("StaffIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("StaffDescription", column =>
					{
						string caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Description, staffSingular);
						column.Header.Caption = caption;
						column.Header.ToolTipText = caption;
					}),
				new ColumnConfiguration("ContactId", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_ID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactOutsidePractice).Singular); },
					column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactTypeIcon",
					column =>
					{
						column.Header.Caption = string.Empty;
						column.Header.ToolTipText = StringFormatter.Format(Strings.FileTransferControl_Contact_Icon, contactSingular);
						column.ColumnChooserCaption = StringFormatter.Format(Strings.FileTransferControl_Contact_Type_Icon, contactSingular);
					},
					column =>
					{
						band.ApplyTransparentTextEffect("ContactTypeIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("ContactFileAs", column =>
					{
						column.Header.Caption = contactSingular;
						column.Header.ToolTipText = StringFormatter.Format(Strings.FileTransferControl_Contact_File_As, contactSingular);
					}),
				new ColumnConfiguration("ContactTypeDescription", column => column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Type_Description, contactSingular)),
				new ColumnConfiguration("OfContactId", column => column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_ID, contactSingular), column => { column.Hidden = true; }),
				new ColumnConfiguration("OfContactTypeIcon",
					column =>
					{
						column.Header.Caption = string.Empty;
						column.Header.ToolTipText = Strings.FileTransferControl_Of_Type_Icon;
						column.ColumnChooserCaption = Strings.FileTransferControl_Of_Type_Icon;
					},
					column =>
					{
						band.ApplyTransparentTextEffect("OfContactTypeIcon");
						column.Width = 20;
						column.LockedWidth = true;
					}),
				new ColumnConfiguration("OfContactDescription", column =>
				{
					column.Header.Caption = Strings.FileTransferControl_Of;
					column.ColumnChooserCaption = Strings.FileTransferControl_Of_Description;
				}),
				new ColumnConfiguration("OfContactTypeDescription", column =>
				{
					column.Header.Caption = Strings.FileTransferControl_Of_Type;
					column.ColumnChooserCaption = Strings.FileTransferControl_Of_Type_Description;
				}, column => column.Hidden = true),
				new ColumnConfiguration("FileCount", column => column.Header.Caption = Strings.FileTransferControl_Files, column => column.CellAppearance.TextHAlign = HAlign.Right),
				new ColumnConfiguration("TotalSizeString", column => column.Header.Caption = Strings.FileTransferControl_Size, column => column.CellAppearance.TextHAlign = HAlign.Right),
				new ColumnConfiguration("FileTransferCreateDateLocal", column => { column.Header.Caption = Strings.FileTransferControl_Created;}, column => column.Format = "g"),
				new ColumnConfiguration("CompleteDateLocal", column => { column.Header.Caption = ClientManagementStrings.FileTransferControl_GetFileTransferColumnConfiguration_Completed; }, column => column.Format = "g"),
				new ColumnConfiguration("ExpirationDateLocal", column => { column.Header.Caption = ClientManagementStrings.FileTransferControl_GetFileTransferColumnConfiguration_Expires; }, column => column.Format = "g"),
				new ColumnConfiguration("StaffPortalLogin", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Portal_Login, staffSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("StaffPortalFirstName", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Portal_First_Name, staffSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("StaffPortalLastName", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Portal_Last_Name, staffSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("StaffPortalEmailAddress", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Staff_Portal_Email, staffSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactPortalLogin", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Portal_Login, contactSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactPortalFirstName", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Portal_First_Name, contactSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactPortalLastName", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Portal_Last_Name, contactSingular); }, column => { column.Hidden = true; }),
				new ColumnConfiguration("ContactPortalEmailAddress", column => { column.Header.Caption = StringFormatter.Format(Strings.FileTransferControl_Contact_Portal_Email, contactSingular); }, column => { column.Hidden = true; })
			};
		}

		private void InitializeTransferBand(UltraGridBand transferBand)
		{
			// External multi-column sort: clicking headers records the sort without reordering
			// rows locally, and AfterSortChange then runs a new query.
			transferBand.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
			transferBand.InitializeLayout(GetFileTransferColumnConfiguration(transferBand));
			ColumnsCollection transferColumns = transferBand.Columns;
			_transferGrid.ApplyLinkToMoveColumnsTogether(transferColumns["FileTransferTypeIcon"], transferColumns["FileTransferTypeDescription"]);
			_transferGrid.ApplyLinkToMoveColumnsTogether(transferColumns["OfContactTypeIcon"], transferColumns["OfContactDescription"]);
			_transferGrid.ApplyLinkToMoveColumnsTogether(transferColumns["ContactTypeIcon"], transferColumns["ContactFileAs"]);
			_transferGrid.ApplyLinkToMoveColumnsTogether(transferColumns["StaffIcon"], transferColumns["StaffDescription"]);
		}

		/// <summary>
		/// File band captions come from entity metadata for the current UI culture instead of
		/// resource strings.
		/// </summary>
		[NotNull]
		private static IEnumerable<ColumnConfiguration> GetFileBandColumnConfiguration()
		{
			return new List<ColumnConfiguration>
			{
				new ColumnConfiguration("FileName", column => column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "File_Transfer_File", FileTransferFileEntity.FileName)),
				new ColumnConfiguration("FileSizeString", column =>
					{
						column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "File_Transfer_File", FileTransferFileEntity.FileSize);
					}, column => column.CellAppearance.TextHAlign = HAlign.Right),
				new ColumnConfiguration("StatusDescription", column => column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "File_Transfer_File_Status", FileTransferFileStatusEntity.Description)),
				new ColumnConfiguration("SignatureStatusDescription", column => column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "File_Transfer_File_Signature_Status", FileTransferFileSignatureStatusEntity.Description))
			};
		}

		/// <summary>
		/// Sets the icons and tooltips on transfer rows. It runs again for every row when
		/// PerformTranslation refreshes the grid.
		/// </summary>
		private void _transferGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Only transfer rows get icons; file rows in band 1 are left alone.
			if (e.Row.Band.Index != 0)
			{
				return;
			}
			var fileTransferModel = e.Row.ListObject as FileTransferModel;
			if (fileTransferModel == null)
			{
				return;
			}
			var fileTransferTypeCell = e.Row.Cells["FileTransferTypeIcon"];
			// File requests get one icon and every other type gets the send icon.
			fileTransferTypeCell.Appearance.Image = Practice.Images.Loader.LoadImage(
				fileTransferModel.FileTransferType == FileTransferType.FileRequest ?
					"FileTransferFileRequest" : "FileTransferSend", ResourceLoader.ImageTypes.Default);
			fileTransferTypeCell.ToolTipText = fileTransferModel.FileTransferTypeDescription;
			// The Of-contact icon is optional; when OfContactType is null, the cell gets no image
			// or tooltip.
			if (fileTransferModel.OfContactType.HasValue)
			{
				var ofContactTypeCell = e.Row.Cells["OfContactTypeIcon"];
				ofContactTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(
					fileTransferModel.OfContactType.Value);
				ofContactTypeCell.ToolTipText = fileTransferModel.OfContactTypeDescription;
			}
			var staffTypeCell = e.Row.Cells["StaffIcon"];
			staffTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(ContactType.Staff);
			staffTypeCell.ToolTipText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
			var contactTypeCell = e.Row.Cells["ContactTypeIcon"];
			contactTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(fileTransferModel.ContactType);
			contactTypeCell.ToolTipText = fileTransferModel.ContactTypeDescription;
		}
		
		/// <summary>
		/// Same icon logic as the transfer band, except that event rows have no transfer-type icon.
		/// </summary>
		private void _historyGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			if (e.Row.Band.Index != 0)
			{
				return;
			}
			var fileTransferModel = e.Row.ListObject as FileTransferEventModel;
			if (fileTransferModel == null)
			{
				return;
			}
			if (fileTransferModel.OfContactType.HasValue)
			{
				var ofContactTypeCell = e.Row.Cells["OfContactTypeIcon"];
				ofContactTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(
					fileTransferModel.OfContactType.Value);
				ofContactTypeCell.ToolTipText = fileTransferModel.OfContactTypeDescription;
			}
			var staffTypeCell = e.Row.Cells["StaffIcon"];
			staffTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(ContactType.Staff);
			staffTypeCell.ToolTipText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
			var contactTypeCell = e.Row.Cells["ContactTypeIcon"];
			contactTypeCell.Appearance.Image = ContactTypeImage.GetContactTypeImage(fileTransferModel.ContactType);
			contactTypeCell.ToolTipText = fileTransferModel.ContactTypeDescription;
		}

		/// <summary>
		/// Selects the top-level rows whose transfer key matches, expands them, and gives the grid
		/// focus.
		/// </summary>
		private void SelectFileTransfer(int fileTransferKey)
		{
			_transferGrid.Selected.Rows.Clear();
			_transferGrid.Selected.Rows.AddRange(_transferGrid.Rows.Where(gridRow => ((FileTransferModel)gridRow.ListObject).FileTransferKey == fileTransferKey).ToArray());
			foreach (UltraGridRow gridRow in _transferGrid.Selected.Rows)
			{
				// Expanding fires AfterRowExpanded, which queues the file query for that transfer.
				gridRow.Expanded = true;
			}
			_transferGrid.Select();
		}

		/// <summary>
		/// Saves the choice under SettingsKey unless SetLinkInfo is applying it, then refreshes.
		/// RefreshData itself returns early during SetLinkInfo.
		/// </summary>
		private void _lastThirtyDaysCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_loadingLinkInfo.Value)
			{
				var settings = new CommonStringKeyValueSettings(SettingsKey);
				settings.SetBoolean("LastThirtyDaysOnly", _lastThirtyDaysCheckBox.Checked);
			}
			RefreshData();
		}

		/// <summary>
		/// Same pattern as the thirty-day box, using the OpenOnly key.
		/// </summary>
		private void _openTransferOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_loadingLinkInfo.Value)
			{
				var settings = new CommonStringKeyValueSettings(SettingsKey);
				settings.SetBoolean("OpenOnly", _openTransferOnlyCheckBox.Checked);
			}
			RefreshData();
		}

		#endregion

		#region Dispose Members

		/// <summary>
		/// Runs only once. The operation is unsubscribed before it is disposed, and _disposed is
		/// set last so that late status events are ignored.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_fileAndFolderOperation.StatusChanged -= _fileAndFolderOperation_StatusChanged;
				_fileAndFolderOperation.Dispose();
			}
			base.Dispose(disposing);
			_disposed = true;
		}

		#endregion

		#region Context Menu Item Event Handlers

		/// <summary>
		/// Downloads the selected file and then launches it.
		/// </summary>
		private void _contextMenu_openFileMenuItem_Click(object sender, EventArgs e)
		{
			_openFile = true;
			SaveFile();
		}

		/// <summary>
		/// Downloads the selected file without launching it.
		/// </summary>
		private void _contextMenu_saveAsMenuItem_Click(object sender, EventArgs e)
		{
			_openFile = false;
			SaveFile();
		}

		/// <summary>
		/// Asks for a destination for the first selected file and starts its download.
		/// </summary>
		private void SaveFile()
		{
			// Acts only when the first selected row is a file row; a transfer row yields null and
			// nothing happens.
			FileTransferFileModel fileTransferFileModel =
				GetModel<FileTransferFileModel>(_transferGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault());
			if (fileTransferFileModel == null)
			{
				return;
			}
			var saveFileDialog = new SaveFileDialog { Title = Strings.FileTransferControl_Save_File, FileName = fileTransferFileModel.FileName };
			using (saveFileDialog)
			{
				if (DialogResult.OK == saveFileDialog.ShowDialog(FindForm()))
				{
					// The download runs asynchronously. The modal progress dialog then stays up
					// until StatusChanged hides it.
					_fileAndFolderOperation.DownloadFileAsync(fileTransferFileModel.StaffKey, fileTransferFileModel.StaffPortalUserKey,
						fileTransferFileModel.FileTransferFileKey, new Uri(saveFileDialog.FileName));
					_progressDialog.ShowDialog(FindForm());
				}
			}
		}

		/// <summary>
		/// Opens the path through Process.Start. Only Win32Exception and IOException are caught and
		/// shown; any other exception propagates.
		/// </summary>
		private void LaunchFile(string pathAndFileName)
		{
			Exception ex = null;
			try
			{
				Process.Start(pathAndFileName);
			}
			catch (Win32Exception e)
			{
				ex = e;
			}
			catch (IOException e)
			{
				ex = e;
			}
			if (ex != null)
			{
				MessageBox.Show(FindForm(), Practice.Resources.Strings.FileTransferControl_Could_not_open_file + Environment.NewLine + Environment.NewLine + ex.Message, BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Shows only the menu items that fit the first selected row. The send and request items
		/// are never hidden.
		/// </summary>
		private void _contextMenu_Opening(object sender, EventArgs e)
		{
			UltraGridRow selectedRow = _transferGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			bool hasRow = selectedRow != null && selectedRow.IsDataRow;
			bool hasCompletedFileTransfer = false, hasCompletedFile = false, hasFiles = false, showResendNotificationMenu = false;
			if (hasRow)
			{
				var fileTransfer = GetModel<FileTransferModel>(selectedRow);
				var file = GetModel<FileTransferFileModel>(selectedRow);
				// A transfer row counts unless it is Canceled or Deleted.
				hasCompletedFileTransfer = fileTransfer != null &&
					fileTransfer.FileTransferStatus != FileTransferStatus.Canceled &&
					fileTransfer.FileTransferStatus != FileTransferStatus.Deleted;
				// A file row counts unless it is in Error or PendingUploading.
				hasCompletedFile = file != null &&
					file.FileTransferFileStatus != FileTransferFileStatus.Error &&
					file.FileTransferFileStatus != FileTransferFileStatus.PendingUploading;
				// Save All also needs at least one file. On a file row fileTransfer is null, so
				// this stays false there.
				hasFiles = hasCompletedFileTransfer && fileTransfer.FileCount > 0;
				// For example, a Send transfer in ReadyForDownload, or a FileRequest in
				// WaitingForFiles, offers a resend, and the item text names the contact.
				showResendNotificationMenu = fileTransfer != null &&
					((fileTransfer.FileTransferType == FileTransferType.Send && fileTransfer.FileTransferStatus == FileTransferStatus.ReadyForDownload) ||
					(fileTransfer.FileTransferType == FileTransferType.FileRequest && fileTransfer.FileTransferStatus == FileTransferStatus.WaitingForFiles));
				if (showResendNotificationMenu)
				{
					_contextMenu_resendNotificationMenuItem.Text = StringFormatter.Format(Strings.FileTransferControl_Resend_Notification_Message_to_file_as, fileTransfer.ContactFileAs);
				}
			}
			_contextMenu_fileActionSeparator.Visible = hasCompletedFileTransfer | hasCompletedFile;
			_contextMenu_resendNotificationMenuItem.Visible = showResendNotificationMenu;
			_contextMenu_resendSeparator.Visible = showResendNotificationMenu;
			_contextMenu_deleteFileTransferMenuItem.Visible = hasCompletedFileTransfer;
			_contextMenu_openFileMenuItem.Visible = hasCompletedFile;
			_contextMenu_saveAsMenuItem.Visible = hasCompletedFile;
			// On a file row, Save All appears through hasCompletedFile and then works on the
			// parent transfer.
			_contextMenu_saveAllFilesMenuItem.Visible = hasFiles | hasCompletedFile;
		}

		/// <summary>
		/// Deletes the selected transfer's portal folder after confirmation and an office-security
		/// check.
		/// </summary>
		private void _contextMenu_deleteFileTransferMenuItem_Click(object sender, EventArgs e)
		{
			_openFile = false;
			UltraGridRow selectedRow = _transferGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			if (selectedRow == null)
			{
				return;
			}
			var fileTransferModel = GetModel<FileTransferModel>(selectedRow);
			if (fileTransferModel == null)
			{
				return;
			}
			// No is the default button, so pressing Enter does not delete.
			if (MessageBox.Show(FindForm(), StringFormatter.Format(Strings.FileTransferControl_Are_you_sure_you_want_to_delete_the_File_Transfer,
				fileTransferModel.Subject), BrandManager.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}
			IDataService dataService = DataService;
			// Two restrictions are built from the user's authorization and two delete privileges,
			// keyed by office and applied over staff keys and contact keys respectively. Either
			// may be null.
			Expression userRestriction = TableModules.Staff.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSO, Fields.OfficeKey, officeRestriction => Fields.StaffContactKey.In(Entities.Staff.Restrict(officeRestriction).DropAllBut(Fields.ContactKey)));
			Expression contactRestriction = TableModules.Staff.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_FileTrans_Delete_NetFirmCS_MOSO, Fields.OfficeKey, officeRestriction => Fields.ContactContactKey.In(Entities.Contact.Restrict(officeRestriction).DropAllBut(Fields.ContactKey)));
			if (userRestriction is not null || contactRestriction is not null)
			{
				// When any restriction applies, the transfer must still be found with both
				// restrictions added. If no int key comes back, an error is shown and nothing is
				// sent to the portal.
				if (!(dataService.QueryScalar(Entities.FileTransfer.Restrict(Fields.FileTransferKey == fileTransferModel.FileTransferKey).Restrict(userRestriction).Restrict(contactRestriction).DropAllBut(Fields.FileTransferKey)) as int?).HasValue)
				{
					MessageBox.Show(FindForm(),
						StringFormatter.Format(Strings.FileTransferControl__File_Transfer_delete_error_message,
							fileTransferModel.Subject),
						BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// _openFile was cleared above, so completing the deletion never launches a file.
			_fileAndFolderOperation.DeleteFolderAsync(fileTransferModel.StaffKey, fileTransferModel.StaffPortalUserKey, fileTransferModel.FileTransferKey);
			_progressDialog.ShowDialog(FindForm());
		}

		private void _contextMenu_sendFilesToContactMenuItem_Click(object sender, EventArgs e)
		{
			CreateFileTransfer(FileTransferType.Send);
		}

		private void _contextMenu_requestFilesFromContactMenuItem_Click(object sender, EventArgs e)
		{
			CreateFileTransfer(FileTransferType.FileRequest);
		}

		/// <summary>
		/// Checks the send privilege, then opens a new setup form of the given type for the current
		/// staff member.
		/// </summary>
		private void CreateFileTransfer(FileTransferType fileTransferType)
		{
			if (!DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_FileTrans_Send))
			{
				MessageBox.Show(FindForm(), Strings.FileTransferControl_You_are_not_authorized_to_create_File_Transfers, BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Shown modeless and not disposed here. It is prefilled only with the type and the
			// signed-in staff key.
			new FileTransferSetupForm
			{
				DataSource = new FileTransferSetupFormData
				{
					FileTransferType = fileTransferType,
					StaffKey = DataService.Authorization.StaffKey
				}
			}.Show();
		}

		/// <summary>
		/// Resends the portal notification for the first selected row, which must be a transfer
		/// row.
		/// </summary>
		private void _contextMenu_resendNotificationMenuItem_Click(object sender, EventArgs e)
		{
			_openFile = false;
			FileTransferModel fileTransferModel =
				GetModel<FileTransferModel>(_transferGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault());
			if (fileTransferModel == null)
			{
				return;
			}
			_fileAndFolderOperation.ResendFileNotificationEmailAsync(fileTransferModel.StaffKey,
				fileTransferModel.StaffPortalUserKey, fileTransferModel.FileTransferKey);
			_progressDialog.ShowDialog(FindForm());
		}

		/// <summary>
		/// Downloads every file of the selected transfer into one chosen folder, after name
		/// conflicts are resolved.
		/// </summary>
		private void _contextMenu_saveAllFilesMenuItem_Click(object sender, EventArgs e)
		{
			_openFile = false;
			UltraGridRow selectedRow = _transferGrid.Selected.Rows.Cast<UltraGridRow>().FirstOrDefault();
			if (selectedRow == null)
			{
				return;
			}
			// A selected file row falls back to its parent transfer.
			FileTransferModel fileTransferModel = GetModel<FileTransferModel>(selectedRow) ?? GetModel<FileTransferModel>(selectedRow.ParentRow);
			if (fileTransferModel == null || fileTransferModel.FileCount <= 0)
			{
				return;
			}
			var folderBrowserDialog = new FolderBrowserDialog { Description = ClientManagementStrings.FileTransferControl_SaveAllFilesToDirectory };
			using (folderBrowserDialog)
			{
				if (DialogResult.OK != folderBrowserDialog.ShowDialog(FindForm()))
				{
					return;
				}
				var fullPath = folderBrowserDialog.SelectedPath;
				// Files are normally loaded on expansion. If the transfer was never expanded, the
				// list is empty and is filled here synchronously on the UI thread.
				if (fileTransferModel.Files.Count == 0)
				{
					BuildFileTransferFileModels(fileTransferModel, QueryFiles(fileTransferModel));
				}
				var filesAndFileNames = GetFileNamesAndResolveConflicts(fileTransferModel, fullPath);
				// Null means the user cancelled a conflict prompt; an empty result means every
				// file was skipped.
				if (filesAndFileNames == null || filesAndFileNames.Count == 0)
				{
					return;
				}
				// One context per file, each targeting the resolved name inside the chosen folder
				// and sharing the same failure description.
				_fileAndFolderOperation.DownloadFilesAsync(fileTransferModel.StaffKey, filesAndFileNames.Select(keyValuePair => new FileAndFolderPortalOperationContext
				{
					ActionDescription = ClientManagementStrings.FileTransferControl_CouldNotDownloadFile,
					FileTransferFileId = keyValuePair.Key.FileTransferFileKey,
					PortalUserKey = fileTransferModel.StaffPortalUserKey,
					Destination = new Uri(Path.Combine(fullPath, keyValuePair.Value))
				}));
				_progressDialog.ShowDialog(FindForm());
			}
		}

		/// <summary>
		/// Maps each file to the name it will be saved under in path. Example: two files named
		/// a.pdf, with a.pdf already on disk. The first file hits the disk conflict and is offered
		/// a (2).pdf. With Rename, the second file starts as a.pdf, again conflicts on disk, and
		/// the search skips a (2).pdf because it is taken in the batch, so it gets a (3).pdf.
		/// </summary>
		private Dictionary<FileTransferFileModel,string> GetFileNamesAndResolveConflicts(FileTransferModel fileTransferModel,string path)
		{
			// Once Don't show again is ticked, lastResult applies the earlier choice to every
			// later conflict without prompting.
			string lastResult = null;
			bool dontShowAgain = false;
			var filesAndFileNames = new Dictionary<FileTransferFileModel, string>(fileTransferModel.Files.Count);
			foreach (var file in fileTransferModel.Files)
			{
				// Only the file-name part is kept, so any folders in the stored name are dropped.
				var baseFileName = Path.GetFileName(file.FileName);
				var fileName = baseFileName;
				int nextCounter = 2;
				// Duplicates within the batch are renamed without prompting; a second a.pdf
				// becomes a (2).pdf.
				while (filesAndFileNames.Values.Contains(fileName))
				{
					fileName = AppendNumberToFileName(baseFileName, nextCounter++);
				}
				if (File.Exists(Path.Combine(path, fileName)))
				{
					string conflictFileName;
					// Finds the next number that is free both in the batch and on disk.
					// nextCounter carries on from the batch loop above.
					do
					{
						conflictFileName = AppendNumberToFileName(baseFileName, nextCounter++);
					} while (filesAndFileNames.Values.Contains(conflictFileName) || File.Exists(Path.Combine(path, conflictFileName)));
					if (!dontShowAgain)
					{
						using (var dialog = new VistaStyleTaskDialog())
						{
							dialog.Text = BrandManager.GetProductName();
							dialog.BoxIcon = Practice.Images.Loader.LoadImage("information", ResourceLoader.ImageTypes.SixtyFourPixels);
							dialog.InstructionText = StringFormatter.Format(Strings.FileTransferControl_The_file_already_exists_error, fileName);
							dialog.DetailText = StringFormatter.Format(Strings.FileTransferControl_file_already_exists, Path.Combine(path, fileName));
							dialog.PromptText = Strings.FileTransferControl_prompt_text;
							dialog.TaskButtons = new List<VistaStyleTaskDialog.TaskButton>
							{
								new VistaStyleTaskDialog.TaskButton(@"Continue")
								{
									Text = Strings.FileTransferControl_Download_and_overwrite_the_existing_file
								},
								new VistaStyleTaskDialog.TaskButton(@"Skip")
								{
									Text = Strings.FileTransferControl_Skip_this_file
								},
								new VistaStyleTaskDialog.TaskButton(@"Rename")
								{
									Text = StringFormatter.Format(Strings.FileTransferControl_Download_the_file, conflictFileName)
								}
							}.ToArray();
							dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;
							dialog.DontShowAgainVisible = true;
							dialog.ShowDialog(FindForm());
							lastResult = dialog.DialogResult.TaskButtonResultKey;
							dontShowAgain = dialog.DontShowAgainChecked;
						}
					}
					// Continue keeps the conflicting name and overwrites the existing file; Rename
					// takes the proposed free name; Skip drops the file.
					switch (lastResult)
					{
						case "Continue":
							break;
						case "Rename":
							fileName = conflictFileName;
							break;
						case "Skip":
							fileName = null;
							break;
						// Cancel, or closing the dialog without a task button, abandons the whole
						// download.
						default:
							return null;
					}
				}
			    // Skipped files are left out of the result.
			    if (!string.IsNullOrEmpty(fileName))
			    {
			        filesAndFileNames.Add(file, fileName);
			    }
			}
			return filesAndFileNames;
		}

		/// <summary>
		/// Inserts a counter before the extension, formatted for the current culture. For example,
		/// report.pdf with 3 gives "report (3).pdf", and notes with 2 gives "notes (2)".
		/// </summary>
		private static string AppendNumberToFileName(string fileName, int counter)
		{
			return StringFormatter.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(fileName), Formatter.FormatInteger(counter, Formatter.CurrentCulture), Path.GetExtension(fileName));
		}
		#endregion

		/// <summary>
		/// Prints whichever of the two grids GetGridAtCursor returns; if it returns none, nothing
		/// happens.
		/// </summary>
		public void PrintGrid()
		{
			var grid = this.GetGridAtCursor(_splitContainer, _transferGrid, _historyGrid);
			if (grid != null)
			{
				grid.PrintPreviewSafely(RowPropertyCategories.All);
			}
		}

		/// <summary>
		/// Reapplies every translatable text. Bands are touched only if they exist, since layout
		/// may not have run yet.
		/// </summary>
		public void PerformTranslation()
		{
			_filterControl.PerformTranslation();
			if (_historyGrid.DisplayLayout.Bands.Count > 0)
			{
				UltraGridBand eventBand = _historyGrid.DisplayLayout.Bands[0];
				eventBand.Header.Caption = Strings.FileTransferControl_EventsBand;
				eventBand.PerformTranslation(GetHistoryGridColumnConfiguration(eventBand));
			}
			if (_transferGrid.DisplayLayout.Bands.Count > 0)
			{
				UltraGridBand transferBand = _transferGrid.DisplayLayout.Bands[0];
				transferBand.Header.Caption = Strings.FileTransferControl_File_TransfersBand;
				transferBand.PerformTranslation(GetFileTransferColumnConfiguration(transferBand));
			}
			if (_transferGrid.DisplayLayout.Bands.Count > 1)
			{
				UltraGridBand fileBand = _transferGrid.DisplayLayout.Bands[1];
				fileBand.Header.Caption = Strings.FileTransferControl_FilesBand;
				fileBand.PerformTranslation(GetFileBandColumnConfiguration());
			}
			// Fires InitializeRow again for every row, so icon tooltips pick up the current
			// glossary term.
			_historyGrid.Rows.Refresh(RefreshRow.FireInitializeRow, true);
			string contactSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactOutsidePractice).Singular;
			_contextMenu_sendFilesToContactMenuItem.Text = StringFormatter.Format(Strings.FileTransferControl_Send_Files_to_Contact, contactSingular);
			_contextMenu_requestFilesFromContactMenuItem.Text = StringFormatter.Format(Strings.FileTransferControl_Request_Files_from_Contact, contactSingular);
			// Generic text; _contextMenu_Opening replaces it with the contact's name whenever the
			// item is shown.
			_contextMenu_resendNotificationMenuItem.Text = StringFormatter.Format(Strings.FileTransferControl_Resend_Notification_Message_to_Contact, contactSingular);
			_contextMenu_openFileMenuItem.Text = Strings.FileTransferControl_Open_File;
			_contextMenu_saveAsMenuItem.Text = Strings.FileTransferControl_Save_As_Contact;
			_contextMenu_saveAllFilesMenuItem.Text = Strings.FileTransferControl_Save_All_Files;
			_contextMenu_deleteFileTransferMenuItem.Text = StringFormatter.Format(Strings.FileTransferControl_Remove_File_Transfer_from_NetFirm_CS, BrandManager.GetString("NetFirm_CS"));
			_historyLabel.Text = Strings.FileTransferControl_File_Transfer_Events;
			_lastThirtyDaysCheckBox.Text = Strings.FileTransferControl_Show_last_30_days_only;
			_openTransferOnlyCheckBox.Text = Strings.FileTransferControl_Open_Transfers_Only;
			_transferGrid.Rows.Refresh(RefreshRow.FireInitializeRow, true);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer-built layout: a horizontal split with the filter, both check boxes, the limit
		/// panel and the transfer grid above, and the history label, subject label and history grid
		/// below. It also attaches every grid, menu and check box event handler used above.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._openTransferOnlyCheckBox = new System.Windows.Forms.CheckBox();
			this._transferGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._contextMenu = new System.Windows.Forms.ContextMenu();
			this._contextMenu_sendFilesToContactMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_requestFilesFromContactMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_resendSeparator = new System.Windows.Forms.MenuItem();
			this._contextMenu_resendNotificationMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_fileActionSeparator = new System.Windows.Forms.MenuItem();
			this._contextMenu_openFileMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_saveAsMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_saveAllFilesMenuItem = new System.Windows.Forms.MenuItem();
			this._contextMenu_deleteFileTransferMenuItem = new System.Windows.Forms.MenuItem();
			this._filterControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._resultLimitPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._lastThirtyDaysCheckBox = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._historyItemLabel = new System.Windows.Forms.Label();
			this._historyGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._historyLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._transferGrid)).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._historyGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// _splitContainer
			// 
			this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._splitContainer.Location = new System.Drawing.Point(0, 0);
			this._splitContainer.Margin = new System.Windows.Forms.Padding(0);
			this._splitContainer.Name = "_splitContainer";
			this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this._splitContainer.Panel1.Controls.Add(this.tableLayoutPanel1);
			this._splitContainer.Panel2.Controls.Add(this.tableLayoutPanel2);
			this._splitContainer.Size = new System.Drawing.Size(1108, 691);
			this._splitContainer.SplitterDistance = 368;
			this._splitContainer.TabIndex = 0;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this._openTransferOnlyCheckBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._transferGrid, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._filterControl, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._resultLimitPanel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._lastThirtyDaysCheckBox, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(1108, 368);
			this.tableLayoutPanel1.TabIndex = 7;
			// 
			// _openTransferOnlyCheckBox
			// 
			this._openTransferOnlyCheckBox.AutoSize = true;
			this._openTransferOnlyCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._openTransferOnlyCheckBox.Location = new System.Drawing.Point(21, 53);
			this._openTransferOnlyCheckBox.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
			this._openTransferOnlyCheckBox.Name = "_openTransferOnlyCheckBox";
			this._openTransferOnlyCheckBox.Size = new System.Drawing.Size(15, 14);
			this._openTransferOnlyCheckBox.TabIndex = 3;
			this._openTransferOnlyCheckBox.UseVisualStyleBackColor = true;
			this._openTransferOnlyCheckBox.CheckedChanged += new System.EventHandler(this._openTransferOnlyCheckBox_CheckedChanged);
			// 
			// _transferGrid
			// 
			this.tableLayoutPanel1.SetColumnSpan(this._transferGrid, 3);
			this._transferGrid.ContextMenu = this._contextMenu;
			this._transferGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._transferGrid.DisplayLayout.MaxRowScrollRegions = 1;
			rowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
			this._transferGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
			rowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._transferGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
			this._transferGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._transferGrid.Location = new System.Drawing.Point(0, 100);
			this._transferGrid.Margin = new System.Windows.Forms.Padding(0);
			this._transferGrid.Name = "_transferGrid";
			this._transferGrid.Size = new System.Drawing.Size(1108, 268);
			this._transferGrid.TabIndex = 4;
			this._transferGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._transferGrid_InitializeLayout);
			this._transferGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._transferGrid_InitializeRow);
			this._transferGrid.AfterRowActivate += new System.EventHandler(this._transferGrid_AfterRowActivate);
			this._transferGrid.AfterRowExpanded += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._transferGrid_AfterRowExpanded);
			this._transferGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._transferGrid_DoubleClickRow);
			this._transferGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this._transferGrid_AfterSortChange);
			// 
			// _contextMenu
			// 
			this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this._contextMenu_sendFilesToContactMenuItem,
				this._contextMenu_requestFilesFromContactMenuItem,
				this._contextMenu_resendSeparator,
				this._contextMenu_resendNotificationMenuItem,
				this._contextMenu_fileActionSeparator,
				this._contextMenu_openFileMenuItem,
				this._contextMenu_saveAsMenuItem,
				this._contextMenu_saveAllFilesMenuItem,
				this._contextMenu_deleteFileTransferMenuItem});
			this._contextMenu.Popup += new System.EventHandler(this._contextMenu_Opening);
			// 
			// _contextMenu_sendFilesToContactMenuItem
			// 
			this._contextMenu_sendFilesToContactMenuItem.Index = 0;
			this._contextMenu_sendFilesToContactMenuItem.Text = "";
			this._contextMenu_sendFilesToContactMenuItem.Click += new System.EventHandler(this._contextMenu_sendFilesToContactMenuItem_Click);
			// 
			// _contextMenu_requestFilesFromContactMenuItem
			// 
			this._contextMenu_requestFilesFromContactMenuItem.Index = 1;
			this._contextMenu_requestFilesFromContactMenuItem.Text = "";
			this._contextMenu_requestFilesFromContactMenuItem.Click += new System.EventHandler(this._contextMenu_requestFilesFromContactMenuItem_Click);
			// 
			// _contextMenu_resendSeparator
			// 
			this._contextMenu_resendSeparator.Index = 2;
			this._contextMenu_resendSeparator.Text = "-";
			// 
			// _contextMenu_resendNotificationMenuItem
			// 
			this._contextMenu_resendNotificationMenuItem.Index = 3;
			this._contextMenu_resendNotificationMenuItem.Text = "";
			this._contextMenu_resendNotificationMenuItem.Click += new System.EventHandler(this._contextMenu_resendNotificationMenuItem_Click);
			// 
			// _contextMenu_fileActionSeparator
			// 
			this._contextMenu_fileActionSeparator.Index = 4;
			this._contextMenu_fileActionSeparator.Text = "-";
			// 
			// _contextMenu_openFileMenuItem
			// 
			this._contextMenu_openFileMenuItem.Index = 5;
			this._contextMenu_openFileMenuItem.Text = "";
			this._contextMenu_openFileMenuItem.Click += new System.EventHandler(this._contextMenu_openFileMenuItem_Click);
			// 
			// _contextMenu_saveAsMenuItem
			// 
			this._contextMenu_saveAsMenuItem.Index = 6;
			this._contextMenu_saveAsMenuItem.Text = "";
			this._contextMenu_saveAsMenuItem.Click += new System.EventHandler(this._contextMenu_saveAsMenuItem_Click);
			// 
			// _contextMenu_saveAllFilesMenuItem
			// 
			this._contextMenu_saveAllFilesMenuItem.Index = 7;
			this._contextMenu_saveAllFilesMenuItem.Text = "";
			this._contextMenu_saveAllFilesMenuItem.Click += new System.EventHandler(this._contextMenu_saveAllFilesMenuItem_Click);
			// 
			// _contextMenu_deleteFileTransferMenuItem
			// 
			this._contextMenu_deleteFileTransferMenuItem.Index = 8;
			this._contextMenu_deleteFileTransferMenuItem.Text = "";
			this._contextMenu_deleteFileTransferMenuItem.Click += new System.EventHandler(this._contextMenu_deleteFileTransferMenuItem_Click);
			// 
			// _filterControl
			// 
			this.tableLayoutPanel1.SetColumnSpan(this._filterControl, 3);
			this._filterControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filterControl.Location = new System.Drawing.Point(0, 2);
			this._filterControl.Margin = new System.Windows.Forms.Padding(0, 2, 3, 0);
			this._filterControl.MonitorParentResizes = false;
			this._filterControl.Name = "_filterControl";
			this._filterControl.Size = new System.Drawing.Size(1105, 50);
			this._filterControl.TabIndex = 0;
			// 
			// _resultLimitPanel
			// 
			this._resultLimitPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
			this.tableLayoutPanel1.SetColumnSpan(this._resultLimitPanel, 3);
			this._resultLimitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultLimitPanel.Location = new System.Drawing.Point(0, 73);
			this._resultLimitPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this._resultLimitPanel.Name = "_resultLimitPanel";
			this._resultLimitPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultLimitPanel.Size = new System.Drawing.Size(1105, 24);
			this._resultLimitPanel.TabIndex = 3;
			this._resultLimitPanel.Visible = false;
			this._resultLimitPanel.ResultLimitIncreased += new System.EventHandler(this._resultLimitPanel_ResultLimitIncreased);
			// 
			// _lastThirtyDaysCheckBox
			// 
			this._lastThirtyDaysCheckBox.AutoSize = true;
			this._lastThirtyDaysCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._lastThirtyDaysCheckBox.Location = new System.Drawing.Point(0, 53);
			this._lastThirtyDaysCheckBox.Margin = new System.Windows.Forms.Padding(0, 1, 3, 3);
			this._lastThirtyDaysCheckBox.Name = "_lastThirtyDaysCheckBox";
			this._lastThirtyDaysCheckBox.Size = new System.Drawing.Size(15, 14);
			this._lastThirtyDaysCheckBox.TabIndex = 2;
			this._lastThirtyDaysCheckBox.UseVisualStyleBackColor = true;
			this._lastThirtyDaysCheckBox.CheckedChanged += new System.EventHandler(this._lastThirtyDaysCheckBox_CheckedChanged);
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this._historyItemLabel, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this._historyGrid, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this._historyLabel, 0, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(1108, 319);
			this.tableLayoutPanel2.TabIndex = 3;
			// 
			// _historyItemLabel
			// 
			this._historyItemLabel.AutoSize = true;
			this._historyItemLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._historyItemLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this._historyItemLabel.Location = new System.Drawing.Point(110, 0);
			this._historyItemLabel.Name = "_historyItemLabel";
			this._historyItemLabel.Size = new System.Drawing.Size(1, 13);
			this._historyItemLabel.TabIndex = 2;
			// 
			// _historyGrid
			// 
			this.tableLayoutPanel2.SetColumnSpan(this._historyGrid, 3);
			this._historyGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._historyGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._historyGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
			this._historyGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
			this._historyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._historyGrid.Location = new System.Drawing.Point(0, 13);
			this._historyGrid.Margin = new System.Windows.Forms.Padding(0);
			this._historyGrid.Name = "_historyGrid";
			this._historyGrid.Size = new System.Drawing.Size(1108, 306);
			this._historyGrid.TabIndex = 5;
			this._historyGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._historyGrid_InitializeLayout);
			this._historyGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._historyGrid_InitializeRow);
			// 
			// _historyLabel
			// 
			this._historyLabel.AutoSize = true;
			this._historyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._historyLabel.Location = new System.Drawing.Point(0, 0);
			this._historyLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this._historyLabel.Name = "_historyLabel";
			this._historyLabel.Size = new System.Drawing.Size(104, 13);
			this._historyLabel.TabIndex = 1;
			// 
			// FileTransferControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._splitContainer);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "FileTransferControl";
			this.Size = new System.Drawing.Size(1108, 691);
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._transferGrid)).EndInit();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._historyGrid)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}

/*
 * Event handlers and helpers for the project setup screen, all working on the shared
 * `_projectModel`, `_localDataSource` and `_dataSource`. OK and Cancel close the host form only
 * after a save or undo succeeds. A changed engagement applies the selected template's responsible
 * and assigned staff defaults, checks multi-office task privileges and may lock task editing. Tab
 * changes load links and history on first visit. Date and tracking handlers compare against values
 * captured earlier (`_previousReceivedDate`, `_originalEngagement`,
 * `_originalTrackingDescription`), prompt through dialogs, and revert rejected edits with
 * `BeginInvoke` so the revert runs after the current validation event has finished.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using Entities = TelveTro.PracticeSchema.Entities;
using Field = TelveTro.PracticeSchema.Fields;
using Formatter = TelveTro.Common.Formatter;
using Project = TelveTro.PracticeSchema.TableModules.Project;
using Engagement = TelveTro.PracticeSchema.TableModules.Engagement;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class ProjectSetupScreen : ApplicationScreenBase
	{
		#region Methods

		/// <summary>
		/// Re-reads the date controls from their bound data, so dates recomputed after an extension
		/// due date change appear on screen.
		/// </summary>
		private void ProjectExtensionDueDateChanged()
		{
			UpdateTargetAndDueDates();
		}

		/// <summary>
		/// Focuses the next tab stop after the number editor, not the editor itself, searching
		/// nested controls and wrapping to the start if needed.
		/// </summary>
		private void SelectFirstControl()
		{
			SelectNextControl(_numberUltraTextEditor, true, true, true, true);
		}

		/// <summary>
		/// Finds the schedule item row by primary key, follows its series relation to the parent
		/// row, and merges only that one parent row into the destination. A missing table, row or
		/// parent leaves the destination unchanged.
		/// </summary>
		private static void MergeScheduleItemSeriesItems(DataSet sourceDataSource, object scheduleItemKey, DataSet destinationDataSource)
		{
			var scheduleItemTable = sourceDataSource.Tables[ScheduleItemEntity._TableName];
			if (scheduleItemTable == null) return;
			var scheduleItemRow = scheduleItemTable.Rows.Find(scheduleItemKey);
			if (scheduleItemRow == null) return;
			var scheduleItemSeriesItemRow = scheduleItemRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");
			if (scheduleItemSeriesItemRow == null) return;
			destinationDataSource.Merge(new[] { scheduleItemSeriesItemRow });
		}

		#region Event Handlers

		private void ProjectSetupFacade_IsDirtyChanged(object sender, EventArgs e)
		{
			// Mirrors the local data source's dirty flag onto the screen.
			SetDirty(_localDataSource.IsDirty);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// The dialog result is set only when saving succeeds. If the screen has no parent
			// form, nothing else happens.
			if (!SaveChanges()) return;
			var form = FindForm();
			if (form == null) return;
			form.DialogResult = DialogResult.OK;
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// The dialog result is set only when undo succeeds.
			if (!Undo()) return;
			var form = FindForm();
			if (form == null) return;
			form.DialogResult = DialogResult.Cancel;
		}

		private void ProjectTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			var changedColumn = e.Column.ColumnName;
			// Edits to the project number, engagement client key, id or description, or template
			// key don't count as user changes. Any other column sets the flag, and this handler
			// never clears it.
			if (changedColumn != ProjectEntity.ProjectNumber &&
				changedColumn != ProjectEntity.EngagementClientKey &&
				changedColumn != ProjectEntity.EngagementClientClientId &&
				changedColumn != ProjectEntity.EngagementClientGalsaVelscription &&
				changedColumn != ProjectEntity.ProjectTemplateKey)
			{
				_userChangedProject = true;
			}
		}

		private void ProjectTemplateDropDownList_Validating(object sender, CancelEventArgs e)
		{
			// Keeps focus on the template list while `ProjectTemplateDropDownListChanged` reports
			// failure.
			e.Cancel = !ProjectTemplateDropDownListChanged();
		}

		private void ProjectTemplateDropDownList_ValueChanged(object sender, EventArgs e)
		{
			// The project fields are enabled only when both the client key and template value are
			// ints. An empty or non-int value in either disables them.
			var clientKeyValid = _clientSearchTextBox.Key is int;
			var projectTemplateKeyValid = _projectTemplateDropDownList.Value is int;
			ProjectEnabledChanged(clientKeyValid && projectTemplateKeyValid);
		}

		private void ClientSearchTextEditor_Validating(object sender, CancelEventArgs e)
		{
			e.Cancel = !ClientSearchTextEditorChanged();
		}

		private void ClientSearchTextEditor_KeyChanged(object sender, EventArgs e)
		{
			// Same rule as the template handler, so the enabled state follows whichever control
			// changed last.
			var clientKeyValid = _clientSearchTextBox.Key is int;
			var projectTemplateKeyValid = _projectTemplateDropDownList.Value is int;
			ProjectEnabledChanged(clientKeyValid && projectTemplateKeyValid);
		}

		private void EngagementSearchTextBox_Validated(object sender, EventArgs e)
		{
			EngagementDropDownValidated();
		}

		private void EngagementDropDownList_Validated(object sender, EventArgs e)
		{
			EngagementDropDownValidated();
		}

		private void EngagementDropDownValidated()
		{
			// Shared by the engagement search box and drop-down. The template defaults are applied
			// only when the key differs from the last one seen, and the key is stored first so a
			// repeat validation does nothing.
			var engagementKey = _projectModel.EngagementKey;
			if (!Equals(engagementKey, _originalEngagement))
			{
				_originalEngagement = engagementKey;
				var value = _projectTemplateDropDownList.Value;
				if (value is Int32 && _projectModel != null)
				{
					var dataSetFormat = new DataSetExpressionFormatter();
					var formatProvider = (IFormatProvider)dataSetFormat;
					// Builds a `DataTable.Select` filter that matches the template key column to
					// the selected template key.
					var format = "{0:@} = {1}";
					var expression = String.Format(formatProvider, format, ProjectTemplateEntity.ProjectTemplateKey, value);

					var projectTemplateTable = ListFacade.Instance.Tables[ProjectTemplateEntity._TableName];
					if (projectTemplateTable != null)
					{
						var rows = projectTemplateTable.Select(expression);
						if (rows.Length > 0)
						{
							// Only the first matching template row supplies the staff defaults.
							var row = rows[0];

							// When the screen's data set has no Client table, a new
							// invariant-culture DataSet is used, and `clearStaffSearchCache` is
							// true in that case only.
							var dataSource = _dataSource.Tables.Contains(ClientEntity._TableName)
								? _dataSource
								: new DataSet { Locale = CultureInfo.InvariantCulture };
							var clearStaffSearchCache = !ReferenceEquals(dataSource, _dataSource);

							// The template's grouping type decides whether a responsible staff
							// default applies at all. Types that don't include staff leave the
							// current responsible staff as is.
							var responsibleStaffType = (StaffGroupingType)(Int32)row[ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey];
							if (responsibleStaffType.IncludesStaff())
							{
								var responsibleStaffKey = GetStaffKey(dataSource, clearStaffSearchCache, responsibleStaffType, _clientSearchTextBox.Key, _projectModel.EngagementKey, row[ProjectTemplateEntity.ResponsibleStaffKey]);
								_responsibleSearchTextBox.Key = responsibleStaffKey;

								// A non-int key becomes null and clears the model's responsible
								// staff. The model is written only when the value actually
								// differs.
								int? responsibleStaffKeyNullable = responsibleStaffKey as Int32?;
								if (!Equals(_projectModel.ResponsibleStaffKey, responsibleStaffKeyNullable))
								{
									_projectModel.ResponsibleStaffKey = responsibleStaffKeyNullable;
								}
							}

							var assignedStaffType = (StaffGroupingType)(Int32)row[ProjectTemplateEntity.AssignedStaffGroupingTypeKey];
							if (assignedStaffType.IncludesStaff())
							{
								var newStaffKey = GetStaffKey(dataSource, clearStaffSearchCache, assignedStaffType, _clientSearchTextBox.Key, _projectModel.EngagementKey, row[ProjectTemplateEntity.AssignedStaffKey]) as int?;

								var assignments = _projectModel.StaffAssignments;
								// Assignments are replaced unless there is exactly one and it
								// already has the new staff key. With two assignments and new key
								// 7, both are deleted and one for 7 is created. With a null key,
								// all are deleted and none is created.
								if (assignments.Count != 1
									|| assignments[0].StaffKey != newStaffKey)
								{
									var scheduleItemAssignmentTable = _localDataSource.Tables[ScheduleItemAssignmentEntity._TableName];
									ScheduleItemAssignmentModel.DeleteAssignments(scheduleItemAssignmentTable, _projectModel.ScheduleItemKey);
									if (newStaffKey != null)
									{
										ScheduleItemAssignmentModel.CreateScheduleItemRow(_dataService, scheduleItemAssignmentTable, _projectModel.ScheduleItemKey, newStaffKey.Value, true);
									}

									_assignedStaffControl.RefreshData();
								}
							}

							// Keeps every task's engagement key in step with the project's new
							// engagement.
							foreach (var task in _projectModel.Tasks)
							{
								task.EngagementKey = _projectModel.EngagementKey;
							}
						}
					}
				}
			}

			// Runs on every validation, including when the engagement did not change.
			RecalculateBudgetedAmount(true);
		}

		private void EngagementSearchTextBox_Validating(object sender, CancelEventArgs e)
		{
			ValidateEngagement(_engagementSearchTextBox.Key as Int32?, e);
		}

		private void EngagementDropDownList_Validating(object sender, CancelEventArgs e)
		{
			ValidateEngagement(_engagementDropDownList.Value as Int32?, e);
		}

		private void ValidateEngagement(Int32? engagementKey, CancelEventArgs e)
		{
			// The check applies only to saved (non-Added) projects with an editable engagement box
			// and a known original permission.
			if (_projectModel.DataSourceRow.RowState != DataRowState.Added
				&& !_engagementSearchTextBox.ReadOnly
				&& _originalHasPermissions != null)
			{
				if (LockTasksFromUserChanges)
				{
					// Don't show warnings or ask user to remove tasks,
					// If project tasks are already locked from changes.
					e = null;
				}

				// Passing a null `e` makes the inner check skip the task-changes warning and
				// cancellation, so it goes straight to the locked-tasks notice.
				var newHasPermissions = ValidateEngagement(
					this,
					_dataService,
					_projectModel.DataSourceRow,
					_dataSource,
					_originalHasPermissions.Value,
					engagementKey,
					e);

				// A null result leaves the lock alone. Otherwise `OnReadOnlyChanged` is raised
				// only when the lock flag actually flips.
				if (newHasPermissions != null
					&& LockTasksFromUserChanges != newHasPermissions.Value)
				{
					LockTasksFromUserChanges = newHasPermissions.Value;
					OnReadOnlyChanged();
				}
			}
		}

		/// <summary>
		/// Returns false when no engagement is chosen. Otherwise it computes whether the new
		/// engagement grants the multi-office task-edit privileges and hands the comparison to the
		/// private overload, with a deferred check for pending task changes.
		/// </summary>
		public static bool? ValidateEngagement(
			Control owner, ICommonDataService dataService, DataRow dataRow, DataSet dataSource, bool originalPermission,
			Int32? newEngagementKey, CancelEventArgs e)
		{
			if (newEngagementKey != null)
			{
				// Determine whether new engagement has privileges.
				//
				bool newHasPermissions = Engagement.HasMultipleOfficePrivileges(
					dataService,
					newEngagementKey.Value,
					dataSource,
					Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS,
					Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO);

				// Validate engagement change.
				//
				return ValidateEngagement(owner, dataService, dataRow, originalPermission, newHasPermissions, e, () => Project.CheckForProjectTaskChanges(dataRow.Table.DataSet, (int)dataRow[ProjectEntity.ScheduleItemKey], true));
			}

			return false;
		}

		/// <summary>
		/// Returns null when the user lacks the task-edit role, when the row is new, or when the
		/// change is refused. Returns false when the permission is unchanged. Returns true when the
		/// permission changes, after showing the locked-tasks notice. `checkForTaskProjectChanges`
		/// is called only when the permission changes and `e` is not null.
		/// </summary>
		private static bool? ValidateEngagement(
			Control owner, ICommonDataService dataService, DataRow dataRow, bool originalPermission, bool newHasPermissions, CancelEventArgs e,
			Func<bool> checkForTaskProjectChanges)
		{
			var privileges = dataService.Authorization.Privileges;
			if (privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit)
				&& dataRow.RowState != DataRowState.Added)
			{
				if (originalPermission != newHasPermissions)
				{
					// Check for changes, which may require prompting the user.
					//
					if (e != null
						&& checkForTaskProjectChanges())
					{
						var glossaryTerms = GlossaryTerms.Instance;
						MessageBox.Show(
							owner.FindForm(),
							StringFormatter.Format(
								SetupStrings.ProjectSetupScreen_ChangingEngagementAffectsSecurityErrorPrompt,
								glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular,
								glossaryTerms.GetGlossaryTerm(CustomTerm.TaskResponsibility).Plural,
								glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular),
							BrandManager.GetProductName(Formatter.CurrentUICulture),
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						// Cancelling keeps focus in the engagement control. The null result tells
						// the caller to leave the task lock unchanged.
						e.Cancel = true;
						return null;
					}

					// Reached when there are no pending task changes, or when `e` was null.
					ShowLockedTasksMessage(owner);
					return true;
				}
				return false;
			}

			return null;
		}

		private static void ShowLockedTasksMessage(Control owner)
		{
			// Process the message after the UI event completes.
			//
			Action showMessageDelegate = () =>
			{
				var glossaryTerms = GlossaryTerms.Instance;
				MessageBox.Show(
					owner.FindForm(),
					StringFormatter.Format(
						SetupStrings.ProjectSetupScreen_ChangingEngagementAffectsSecurityWarningPrompt,
						glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular,
						glossaryTerms.GetGlossaryTerm(CustomTerm.TaskResponsibility).Plural,
						glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular),
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			};
			// `BeginInvoke` needs the owner's window handle to exist, and it queues the message
			// box behind the current event.
			owner.BeginInvoke(showMessageDelegate);
		}

		private void BaseOnTasksUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			// Ignores check changes raised while data binding is still being set up.
			if (!_finishedBinding)
				return;
			UpdateBasedOnTaskControls();

			// The Calculate Budgeted Cost control is independent of Base budget on task changes.
			// However, it is disabled while base on task changes is on, since the value would be ignored.
			_calculateAmountUltraCheckEditor.Enabled =
				!_baseOnTasksUltraCheckEditor.Checked &&
				!ReadOnly;

			// Deferred so the budget controls update after the checkbox event and its bindings
			// have finished.
			this.BeginInvoke(new Action(() =>
			{
				UpdateBudgetedControls(true);
				RecalculateBudgetedAmount(false);
			}));
		}

		private void ProjectTemplateTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Commits any pending edit in the current tab before another tab's controls are shown.
			EndCurrentEdit();

			if (_projectTemplateTabControl.SelectedTab == null)
				return;

			// Calculate budgeted fields on first tab select event.
			//
			if (_projectTemplateTabControl.SelectedTab == _mainTabPage)
			{
				// Selecting the main tab refreshes the budget controls without recalculating
				// amounts.
				UpdateBudgetedControls(false);
			}

			// Tell user project tasks are not editable.
			//
			if (_projectTemplateTabControl.SelectedTab == _tasksTabPage
					&& LockTasksFromUserChanges)
			{
				// Repeated on every visit to the tasks tab while tasks are locked.
				ShowLockedTasksMessage(this);
			}

			// Retrieve links on first request.
			//
			if (_projectTemplateTabControl.SelectedTab == _linksTabPage
				&& !_projectLinksLoaded)
			{
				// Dirty tracking is suspended so loaded link rows don't mark the screen as
				// changed. The earlier state is restored even if loading throws.
				// `_projectLinksLoaded` is set only on success, so a failed load is tried again on
				// the next visit.
				var originalDirtySuspended = _localDataSource.IsDirtySuspended;
				_localDataSource.IsDirtySuspended = true;
				try
				{
					LinksControlData.Get(_dataService, _localDataSource, ScheduleItemEntity._TableName, _projectModel.ScheduleItemKey);
					BindLinksControl();
					_projectLinksLoaded = true;
				}
				finally
				{
					_localDataSource.IsDirtySuspended = originalDirtySuspended;
				}
			}

			// Retrieve history on first request.
			//
			if (_projectTemplateTabControl.SelectedTab == _historyTabPage
				&& _historyGridControl.HistoryContext == null)
			{
				// A null `HistoryContext` means history hasn't been loaded yet. After one load the
				// grid keeps its context and later visits skip the query.
				var historyContext = new HistoryContext(_dataService);
				ProjectEntity.Instance.GetHistory(historyContext, Field.ProjectKey == this._projectModel.ProjectKey, null);
				_historyGridControl.HistoryContext = historyContext;
			}
		}

		private void BindLinksControl()
		{
			_linksControl.LinkedTableName = ScheduleItemEntity._TableName;
			// Resolves a linked item's client id by restricting schedule items to that key,
			// keeping the client key, joining to clients and keeping only the client id.
			_linksControl.GetClientIdExpression = linkedItemKey =>
				Entities.ScheduleItem
					.Restrict(Field.ScheduleItemKey == linkedItemKey)
					.DropAllBut(Field.ClientKey)
					.Join(Entities.Client, Field.ClientKey)
					.DropAllBut(Field.ClientId);

			_linksControl.SetDataSource(_localDataSource, _projectModel.ScheduleItemKey);
		}

		private void ReceivedDateDropDownCalendar_Enter(object sender, EventArgs e)
		{
			// Captures the date on entry, so the validated handler can tell a real change and can
			// restore this value.
			_previousReceivedDate = ProjectModel.ReceivedDate;
		}

		private void _gofileroomLinkTextBox_Validated(object sender, EventArgs e)
		{
			// Clearing the link box also clears the model's workflow key. A non-empty selection
			// leaves the key as bound.
			if (!_gofileroomLinkTextBox.GetSelectedValues().Any())
			{
				_projectModel.GofileroomWorkflowKey = null;
			}
		}

		private void ReceivedDateDropDownCalendar_Validated(object sender, EventArgs e)
		{
			var receivedDate = ProjectModel.ReceivedDate;
			// Prompts only for projects with a template and a non-null date that differs from the
			// captured one. If the dialog reports the change wasn't accepted, the old date is
			// restored after this event ends.
			if (_projectModel.ProjectTemplateKey.HasValue
				&& receivedDate.HasValue
				&& !receivedDate.Equals(_previousReceivedDate))
			{
				var manuallyRecorded = ProjectTargetDatesDialogs.CheckShowReceivedDateChangedDialog(this, _projectModel, null);
				if (!manuallyRecorded)
				{
					BeginInvoke(new Action(() =>
					{
						_projectModel.ReceivedDate = _previousReceivedDate;
						RefreshBinding(_receivedDateDropDownCalendar.DataBindings);
					}));
				}
			}
		}

		/// <summary>
		/// Handle validated event for current due date. 
		/// </summary>
		private void CurrentDueDateDropDownCalendar_Validated(object sender, EventArgs e)
		{
			// Needs both a current local row and a selected extension. The extension's stored due
			// date is the value to restore if the user backs out.
			if (_localCurrentDataRow != null
				&& _extensionDropDownList.SelectedRow != null)
			{
				var currentExtensionDueDate = _extensionDropDownList.SelectedRow.Cells[ProjectExtensionEntity.DueDate].Value as DateTime?;
				if (!currentExtensionDueDate.Equals(_projectModel.CurrentDueDate))
				{
					// Check whether extension or project changed.
					//
					bool? dueDateManuallyChanged = false;
					// Extension number 0 is the project itself, which uses the original due date
					// dialog. Its null result means cancel, and true or false records whether the
					// change was manual.
					if (_projectModel.ExtensionNumber == 0)
					{
						// Check for manually changed project due date for project and prompt user when project values change.
						//
						dueDateManuallyChanged = ProjectTargetDatesDialogs.CheckShowOriginalDueDateChangedDialog(this, _projectModel.DataSourceRow.Table.DataSet, true);
						if (dueDateManuallyChanged == null)
						{
							this.BeginInvoke(new Action(() =>
							{
								_projectModel.CurrentDueDate = currentExtensionDueDate;
								RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
							}));
							return;
						}
					}
					else
					{
						// Check for manually changed project due date for project extension and prompt user when project values change.
						//
						if (!ProjectTargetDatesDialogs.CheckShowDueDateChangedDialog(this, _projectModel, null, true))
						{
							this.BeginInvoke(new Action(() =>
							{
								_projectModel.CurrentDueDate = currentExtensionDueDate;
								RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
							}));
							return;
						}
					}

					// Update project (and extension).
					//
					_projectModel.CurrentDueDateChanged(_dataService, dueDateManuallyChanged.Value);
					UpdateTargetAndDueDates();
					// A row error set while applying the due date is translated through glossary
					// terms and shown to the user.
					if (_localCurrentDataRow.RowError.Length > 0)
					{
						MessageBox.Show(
							this.FindForm(),
							GlossaryTerms.Instance.Translate(_localCurrentDataRow.RowError),
							BrandManager.GetProductName(Formatter.CurrentUICulture),
							MessageBoxButtons.OK);
					}

					// Recalculate current-date dependent columns.
					//
					RecalculateBudgetedAmount(true);

					// Prompt user to update recurrence pattern if applicable.
					//
					if (_recurrenceButton.Recurring)
					{
						// Recurring projects are offered the recurrence dialog, so the pattern can
						// follow the new due date.
						var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular;
						var promptUser = ProjectTargetDatesDialogs.ShowRecurrencePatternPrompt(
							FindForm(), StringFormatter.Format(SetupStrings.ProjectSetupScreen_ShowRecurrencePatternPrompt_InstructionText, projectTerm),
							StringFormatter.Format(SetupStrings.ProjectSetupScreen_ShowRecurrencePatternPrompt_DetailText, projectTerm));
						if (promptUser)
						{
							ShowRecurrenceDialog();
						}
					}
				}
			}
		}

		private void UpdateTargetAndDueDates()
		{
			RefreshBinding(_targetStartDateDropDownCalendar.DataBindings);
			RefreshBinding(_targetCompleteDateDropDownCalendar.DataBindings);
			RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
			RefreshBinding(_originalDueDateDropDownCalendar.DataBindings);
		}

		private static void RefreshBinding(BindingsCollection dataBindings)
		{
			// Only the first binding is re-read. An empty collection does nothing.
			if (dataBindings.Count <= 0) return;

			var firstBinding = dataBindings[0];
			firstBinding.ReadValue();
		}

		// Handles update of budget amount and development time if required.
		private void _assignmentView_Validated(object sender, EventArgs e)
		{
			// Refreshes the model's assignments from the grid and recalculates the budget.
			// Assignment errors mark the screen dirty.
			if (_projectModel != null)
			{
				_projectModel.ScheduleItemModel.RefreshStaffAssignments();
				RecalculateBudgetedAmount(false);
			}

			if (_assignedStaffControl.HasErrors)
			{
				SetDirty(true);
			}
		}

		/// <summary>
		/// Handle when the associated project extension's due date changes. 
		/// </summary>
		private void _extensionDropDownList_ExtensionDueDateChanged(object sender, EventArgs e) => ProjectExtensionDueDateChanged();

		#region Project Status

		/// <summary>
		/// Handles checking whether or not to prompt the user to delete tracking history when "Not started" status
		/// is selected or whether or not to update project status when "Not started" status is not selected.
		/// </summary>
		private void TrackingDropDownList_Validated(object sender, EventArgs e)
		{
			// Runs only when the status changed. Moving to Not Started from another status
			// requires that no tasks have started. Moving from a closed status to an open one
			// checks that at least one task is open, unless the Not Started check failed. The new
			// status is remembered whatever the checks return.
			var trackingKey = _projectModel.TrackingDescriptionKey;
			if (!Equals(trackingKey, _originalTrackingDescription))
			{
				var supportedStatus = true;
				if ((Int32)Enumerations.TrackingDescription.NotStarted == trackingKey)
				{
					// Prompt if selected "Not started" status.
					//
					if ((Int32)Enumerations.TrackingDescription.NotStarted != _originalTrackingDescription)
					{
						supportedStatus = ValidateHasNoStartedTasks(FindForm(), _projectModel);
					}
				}

				// Validate has one open task when selected tracking status is open.
				//
				if (supportedStatus
					&& trackingKey.IsOpen()
					&& !_originalTrackingDescription.IsOpen())
				{
					ValidateHasAtLeastOneOpenTask(FindForm(), _projectModel);
				}

				_originalTrackingDescription = trackingKey;
			}
		}

		#endregion

		private void _engagementDropDownList_InitializeTaskGridLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Sets up the engagement drop-down's first band with the engagement template id and
			// description columns.
			DropDownListManagerBase.InitializeDropDown(e.Layout.Bands[0],
				EngagementEntity.EngagementTemplateEngagementTemplateId,
				EngagementEntity.Description);
		}

		#endregion

		#endregion
	}
}

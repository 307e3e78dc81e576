using TelveTro.Common.Glossary;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Portlets;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
	public class MeetingPresenter : IScheduledMeetingPresenter, IScheduleItemSave
	{
		private readonly IDataService _dataService;
		private IScheduleMeetingView _view;
		/// <summary>
		/// Last UTC completion date, truncated to the day, that the date handlers have seen.
		/// OpenMeeting sets the first value after loading, and each start or end validation
		/// compares against it so the recurrence prompt appears only when the day itself changes.
		/// </summary>
		DateTime? _originalTargetCompleteDateUtc;
		/// <summary>
		/// Only OpenMeeting assigns this, after loading. The date-validation handler reads its
		/// Recurring flag.
		/// </summary>
		private ScheduleItemRecurrenceButtonPresenter _scheduleItemRecurrenceButtonPresenter;

		public MeetingPresenter()
		{
			_dataService = ServiceManager.CurrentDataService;
		}

		public IScheduleMeetingView ScheduleMeetingView
		{
			get => _view;
			set
			{
				_view = value;

				// Changing the client toggles whether the activity list is filtered to
				// administrative entries.
				_view.ClientChanged += (sender, e) => _view.FilterActivityByAdministrative = ToDoPresenter.IsAdministrativeClient(_view.ClientKey);

				_view.StartDateValidated += _view_StartOrEndDateValidated;
				_view.EndDateValidated += _view_StartOrEndDateValidated;
			}
		}

		public bool LoadScheduleMeeting(int? scheduleItemKey)
		{
			// A null key builds a new unsaved meeting, and any other key loads the stored item. A
			// null model means loading failed, and the caller reports that.
			var model = scheduleItemKey == null
				? AddMeeting()
				: ToDoPresenter.LoadScheduleItem(_dataService, ScheduleItemType.Meeting, scheduleItemKey.Value);

			if (model == null)
			{
				return false;
			}

			ScheduleItemCustomFields.LoadCustomFields(model, _dataService, ScheduleItemType.Meeting, model.ScheduleItemKey);

			LinksControlData.Get(_dataService, model.DataSourceRow.Table.DataSet, ScheduleItemEntity._TableName, model.ScheduleItemKey);

			_view.DataSource = model;

			// Each call adds another DataChanged handler, so the presenter is loaded once per
			// view.
			_view.DataChanged += _view_DataChanged;

			return true;
		}

		private void _view_StartOrEndDateValidated(object sender, EventArgs e)
		{
			// Truncating to the date means a change of time only does not count. For example,
			// moving the end from 10:00 to 11:00 on the same UTC day leaves the value equal to the
			// stored one, so no prompt appears.
			var newTargetCompleteDateUtc = DateTimeTools.TruncateToDate(_view.DataSource.TargetCompleteDateUtc, DateTimeKind.Utc);

			if (_originalTargetCompleteDateUtc != newTargetCompleteDateUtc)
			{
				_originalTargetCompleteDateUtc = newTargetCompleteDateUtc;

				// Only recurring meetings ask whether to edit the recurrence pattern. Answering
				// yes opens the recurrence dialog.
				if (_scheduleItemRecurrenceButtonPresenter.Recurring)
				{
					var meetingTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.MeetingSingular).Singular;
					var answerYes = ProjectTargetDatesDialogs.ShowRecurrencePatternPrompt(_view.FindForm(),
						StringFormatter.Format(SetupStrings.MeetingPresenter_ShowRecurrencePatternPrompt_InstructionText, meetingTerm),
						StringFormatter.Format(SetupStrings.MeetingPresenter_ShowRecurrencePatternPrompt_DetailText, meetingTerm));

					if (answerYes)
					{
						_scheduleItemRecurrenceButtonPresenter.ShowRecurrenceDialog();
					}
				}
			}
		}

		private void _view_DataChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to the start or the exclusive end re-runs the model's target-date
			// validation.
			if (e.PropertyName == nameof(_view.DataSource.TargetStartDateLocal) ||
			    e.PropertyName == nameof(_view.DataSource.TargetCompleteDateExclusiveLocal))
			{
				_view.DataSource.ScheduleItemModel.ValidateTargetDates();
			}
		}

		public static int? OpenMeeting(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
		{
			var openMode = openScheduleItemArgs.DetermineOpenMode;
			var scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;

			// GetCanOpen decides whether the dialog opens at all and reports whether it must be
			// read-only. If it cannot open, the method returns null and shows nothing.
			if (SchedulingItemForm.GetCanOpen(openMode, scheduleItemKey, out var readOnly))
			{
				var meetingTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.MeetingSingular);

				using (var screen = new ToDoScreen())
				using (var form = new SchedulingItemForm(ScheduleItemType.Meeting)
				{
					OpenedForDeletion = openMode == SchedulingItemForm.OpenMode.Delete,
					HideScheduleButton = openScheduleItemArgs.HideScheduleButton,
					Text = meetingTerm.Singular
				})
				{
					var presenter = new MeetingPresenter
					{
						ScheduleMeetingView = screen
					};

					// If loading fails, the user sees a message and no dialog opens.
					if (!presenter.LoadScheduleMeeting(scheduleItemKey))
					{
						MessageBox.Show(owner,
							StringFormatter.Format(SetupStrings.MeetingPresenter_ErrorLoadingScheduleItem, meetingTerm.Singular),
							BrandManager.GetProductName(Formatter.CurrentUICulture),
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return null;
					}

					if (openScheduleItemArgs.AddOnTheFlyData != null)
					{
						// On-the-fly data is copied into the model, and the binding refresh makes
						// the screen show the copied values.
						openScheduleItemArgs.AddOnTheFlyData.GetData(screen.DataSource);

						screen.RefreshBindingData();
					}

					var dataSet = screen.DataSource.DataSourceRow.Table.DataSet;

					var dataTable = dataSet.Tables[ScheduleItemEntity._TableName];

					// Both completion-date columns share the End caption and the start column gets
					// Start, so column-based messages use these labels.
					dataTable.Columns[ScheduleItemEntity.TargetCompleteDateExclusiveUtc].Caption = Strings.MeetingScreen_End;
					dataTable.Columns[ScheduleItemEntity.TargetCompleteDateUtc].Caption = Strings.MeetingScreen_End;
					dataTable.Columns[ScheduleItemEntity.TargetStartDateUtc].Caption = Strings.MeetingScreen_Start;
					
					// RegisterForChanges skips tables that are absent from the DataSet.
					RegisterForChanges(dataSet.Tables[CustomValueEntity._TableName], form);
					RegisterForChanges(dataSet.Tables[ScheduleItemSeriesEntity._TableName], form);

					// These delegates run whenever the menu text is needed, so they pick up the
					// current glossary term for a meeting.
					form.CustomValueControl.AddMenuItemText = () =>
						StringFormatter.Format(SetupStrings.MeetingPresenter_AddMeetingCustomFieldMenuItemText,
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.MeetingSingular).Singular);

					form.CustomValueControl.EditMenuItemText = () =>
						StringFormatter.Format(SetupStrings.MeetingPresenter_EditMeetingCustomFieldMenuItemText,
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.MeetingSingular).Singular);

					form.CustomValueControl.DeleteMenuItemText = () =>
						StringFormatter.Format(SetupStrings.MeetingPresenter_DeleteMeetingCustomFieldMenuItemText,
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.MeetingSingular).Singular);

					form.CustomValueControl.OwnerTableName = ScheduleItemEntity._TableName;
					form.CustomValueControl.Category = ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.Meeting);

					form.CustomValueControl.SetDataBinding(dataSet,
						ScheduleItemEntity._TableName,
						presenter._view.DataSource.ScheduleItemKey);

					InitializeLinkControl(presenter, dataSet, form, ScheduleItemEntity._TableName);

					// The recurrence button is editable only when the dialog is not read-only. It
					// works on the same data source as the screen.
					presenter._scheduleItemRecurrenceButtonPresenter =
						new ScheduleItemRecurrenceButtonPresenter(presenter._dataService,
							screen.RecurrenceButton,
							!readOnly,
							screen.DataSource);

					// Sets the baseline for _view_StartOrEndDateValidated.
					presenter._originalTargetCompleteDateUtc = DateTimeTools.TruncateToDate(presenter._view.DataSource.TargetCompleteDateUtc, DateTimeKind.Utc);

					form.MainTabControl = screen;

					form.ScheduleItemSavePresenter = presenter;

					form.ReadOnly(readOnly);

					// ShowDialog blocks. While it is open, the form calls Save or Delete on this
					// presenter.
					var result = form.ShowDialog(owner);

					if (result == DialogResult.Cancel)
					{
						return null;
					}

					// For a new meeting the key comes from the data source, where AddMeeting
					// allocated it.
					scheduleItemKey = scheduleItemKey ?? presenter._view.DataSource.ScheduleItemKey;

					// The form can ask to open the item again. It reopens in Edit mode with a copy
					// of the arguments and the now-known key. The nested call's result is ignored,
					// and this call returns the key.
					if (form.OpenAfterClose)
					{
						var reopenArgs = openScheduleItemArgs.Clone();
						reopenArgs.OpenMode = SchedulingItemForm.OpenMode.Edit;
						reopenArgs.ScheduleItemKey = scheduleItemKey;

						OpenMeeting(owner, reopenArgs);
					}

					return scheduleItemKey;
				}
			}

			return null;
		}

		/// <summary>
		/// Marks the form dirty on any row change, any new row or any deletion in the table. A null
		/// table is ignored.
		/// </summary>
		private static void RegisterForChanges(DataTable table, SchedulingItemForm form)
		{
			if (table != null)
			{
				table.RowChanged += (sender, e) => { form.IsDirty = true; };
				table.TableNewRow += (sender, e) => { form.IsDirty = true; };
				table.RowDeleted += (sender, e) => { form.IsDirty = true; };
			}
		}

		public static void InitializeLinkControl(MeetingPresenter presenter, DataSet dataSet, SchedulingItemForm form, string ownerTableName)
		{
			// Given the key of a linked schedule item, builds a query that returns the ClientId of
			// that item's client.
			form.LinkControl.GetClientIdExpression = linkedRowKey => Entities.ScheduleItem
				.Restrict(Fields.ScheduleItemKey == linkedRowKey)
				.DropAllBut(Fields.ClientKey)
				.Join(Entities.Client, Fields.ClientKey)
				.DropAllBut(Fields.ClientId);

			form.LinkControl.LinkedTableName = ownerTableName;

			form.LinkControl.SetDataSource(dataSet, presenter._view.DataSource.ScheduleItemKey);

			// Edits to link groups, links or interaction links also mark the form dirty.
			RegisterForChanges(dataSet.Tables[LinkGroupEntity._TableName], form);
			RegisterForChanges(dataSet.Tables[LinkEntity._TableName], form);
			RegisterForChanges(dataSet.Tables[InteractionLinkEntity._TableName], form);
		}

		private ToDoModel AddMeeting()
		{
			var dataSet = ToDoModel.FillSchema(_dataService);

			// The new meeting starts at this time and ends 30 minutes later, matching the 0.5
			// budgeted hours. For example, a start of 10:30 gives an end of 11:00.
			var now = DateTimeTools.NextHalfHour(DateTime.Now);
			var newScheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

			var scheduleItemTable = dataSet.Tables[ScheduleItemEntity._TableName];

			var newScheduleItemRow = scheduleItemTable.NewRow();

			// The new row gets a freshly allocated key, the Meeting type and the open state.
			newScheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = newScheduleItemKey;
			newScheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = ScheduleItemType.Meeting;
			newScheduleItemRow[ScheduleItemEntity.IsOpen] = true;

			newScheduleItemRow.EndEdit();

			scheduleItemTable.Rows.Add(newScheduleItemRow);

			var scheduleItemAssignmentTable = dataSet.Tables[ScheduleItemAssignmentEntity._TableName];

			var newScheduleItemAssignmentRow = scheduleItemAssignmentTable.NewRow();

			newScheduleItemAssignmentRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = newScheduleItemKey;
			// The new meeting is assigned to the signed-in staff member through a linked
			// assignment row that shares the meeting's key.
			newScheduleItemAssignmentRow[ScheduleItemAssignmentEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
			newScheduleItemAssignmentRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = _dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);

			dataSet.Tables[ScheduleItemAssignmentEntity._TableName].Rows.Add(newScheduleItemAssignmentRow);

			newScheduleItemAssignmentRow.EndEdit();

			return new ToDoModel(_dataService)
			{
				DataSourceRow = newScheduleItemRow,
				IsAllDayEvent = false,
				TargetStartDateLocal = now,
				TargetCompleteDateExclusiveLocal = now.AddMinutes(30),
				BudgetedHours = 0.5m
			};
		}

		public bool Save()
		{
			// Changes to the recurrence rule are checked first. A false result cancels the save
			// and keeps the dialog open.
			if (!ScheduleItemUtilities.CheckForRecurrenceRuleChanging(_view.FindForm(), _dataService, 
					_view.DataSource.DataSourceRow.Table.DataSet, _view.DataSource.ScheduleItemModel, ScheduleItemType.Meeting))
			{
				return false;
			}

			// The extracted meeting data is what SaveItem writes through the data service.
			var extractedData = _view.DataSource.ExtractScheduleMeetingData();

			return _view.SaveItem(_view.DataSource.ScheduleItemModel, extractedData, _dataService, true);
		}

		public bool Delete()
		{
			var scheduleItemModel = _view.DataSource;
			// Data is extracted before the record is deleted. If the user declines the recurrence
			// prompt, nothing is deleted and false is returned.
			var dataSet = scheduleItemModel.ExtractScheduleMeetingData();

			if (!ProjectOnTheFlyControl.PromptTurnoffMeetingRecurrenceOnDeleteItem(_dataService, _view.FindForm(), scheduleItemModel.ScheduleItemKey, dataSet))
			{
				return false;
			}

			scheduleItemModel.DeleteRecord();

			// Errors are cleared before the update, so HasErrors afterwards reflects only this
			// update. Any failure is passed to the view and returns false.
			dataSet.ClearErrors();
			_dataService.Update(dataSet);

			if (dataSet.HasErrors)
			{
				_view.ProcessErrors(dataSet);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the key from the bound data source. For a new meeting, this is the key allocated
		/// in AddMeeting.
		/// </summary>
		public int ScheduleItemKey => _view.DataSource.ScheduleItemKey;
	}
}

/*
 * Drives a three-level schedule grid for the staff that the host screen selects: staff rows, week
 * rows under each staff, and schedule entry rows under each week. The constructor wires the grid's
 * events and stores host callbacks that supply the selected staff keys, the date range and the
 * week limit. RefreshData loads staff models on the task queue and binds them, then RefreshStaff
 * queues steps that fill in assigned hours, scheduled and unscheduled entries, totals and
 * expansion indicators. Edits, deletes and drag-and-drop go through dialogs or ScheduleItemData
 * calls, then call RefreshStaff for the staff they touched. The mouse enter and leave handlers
 * share RowUnderCursor to switch per-row tool tips on and off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using UIElementEventArgs = Infragistics.Win.UIElementEventArgs;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Controller for the Schedule Items grid in ManageStaffScreen for Group By Week grouping.
	///
	/// The grid is ViewMode.GroupByRow style, but with a twist. The view has three bands:
	///
	///  - Staff
	///  - Week (per staff)
	///  - Schedule Entries (per week)
	///
	/// One or more staff may be displayed in the grid at the time.
	/// </summary>
	/// <remarks>
	/// This class handles both data updates, and display.
	/// </remarks>
	internal class GroupByWeekGridController
	{
		/// <summary>
		/// Band positions in the layout. RefreshData, RefreshStaff, Grid_InitializeRow and
		/// InitializeScheduleItemTypeIcons all index Bands by these values, so they must match the
		/// nesting of staff, group and entry models.
		/// </summary>
		public const int BandIndexStaff = 0;
		public const int BandIndexGroup = 1;
		public const int BandIndexEntry = 2;

		/// <summary>
		/// Key for the CommonGridSettings that Grid_InitializeLayout attaches once the bands are
		/// set up, so saved column order and sizing are applied over the defaults.
		/// </summary>
		private readonly string _gridSettingsKey;

		/// <summary>
		/// Stores every dependency and hooks the grid's events. The grid shows no data until
		/// RefreshData is called.
		/// </summary>
		public GroupByWeekGridController
		(
			[NotNull] IDataService dataService,
			[NotNull] CommonAccessGrid grid,
			[CanBeNull] GroupByGridWithQualifiedPanel groupByGridWithQualifiedPanel,
			[NotNull] BackgroundTaskQueue taskQueue,
			[NotNull] Func<IEnumerable<int>> getSelectedStaffKeys,
			[NotNull] Func<DateRange?> getScheduleItemDateRangeLocal,
			[NotNull] Func<GroupByWeekGroupKind?> getMaxGroupToDisplay,
			[NotNull] Action<UltraGrid> setActiveGrid,
			[NotNull] Action<GroupByWeekGridController> setActiveController,
			[NotNull] string gridSettingsKey,
			[NotNull] AssignmentsViewContextMenuManager menuManager)
		{
			// This may be null. RefreshData then binds the staff list straight to Grid instead of
			// passing it through the panel.
			GroupByGridWithQualifiedPanel = groupByGridWithQualifiedPanel;

			DataService = dataService;
			Grid = grid;
			SetActiveGrid = setActiveGrid;
			SetActiveController = setActiveController;

			// MenuManager must be set before the ContextMenuStrip assignment below reads it. The
			// delete and tool tip handlers also reach the host view through it.
			MenuManager = menuManager;
			_gridSettingsKey = gridSettingsKey;
			
			// The read-only effect is applied first and AllowDelete is turned back on afterwards.
			// This lets the Delete key reach Grid_BeforeRowsDeleted, which runs its own prompt
			// through the scheduling form.
			GridEffects.ApplyStandardEffect(Grid);
			GridEffects.ApplyReadOnlyEffect(Grid);
			Grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
			GridEffects.ApplyMultipleRowSelectEffect(Grid);

			// OnColumnChooserClosed forwards the chooser's close to ColumnChooserClosed listeners.
			// The host can then react to a change in visible columns, which controls which fields
			// RefreshData and RefreshStaff load.
			GridEffects.ApplyColumnChooserOnCloseEffect(Grid, OnColumnChooserClosed);

			// Enables DragOver and DragDrop, which accept entry lists dragged from this grid and
			// schedule item lists dragged from elsewhere.
			Grid.AllowDrop = true;
			Grid.SyncWithCurrencyManager = false;
			Grid.MouseDown += Grid_MouseDown;
			Grid.DoubleClickRow += Grid_DoubleClickRow;
			Grid.InitializeLayout += Grid_InitializeLayout;
			Grid.InitializeRow += Grid_InitializeRow;
			Grid.DragDrop += Grid_DragDrop;
			Grid.DragOver += Grid_DragOver;
			Grid.SelectionDrag += Grid_SelectionDrag;
			Grid.BeforeRowExpanded += Grid_BeforeRowExpanded;
			Grid.AfterSelectChange += Grid_AfterSelectChange;
			Grid.BeforeRowsDeleted += Grid_BeforeRowsDeleted;
			// The right-click menu is shared with the menu manager. Grid_MouseDown adjusts the
			// selection before it opens.
			Grid.ContextMenuStrip = MenuManager.ContextMenuStrip;

			Grid.MouseEnterElement += Grid_MouseEnterElement;
			Grid.MouseLeaveElement += Grid_MouseLeaveElement;

			// These host callbacks are called on every refresh rather than read once, so each
			// refresh uses the staff selection, date range and week limit current at that time.
			TaskQueue = taskQueue;
			GetSelectedStaffKeys = getSelectedStaffKeys;
			GetScheduleItemDateRangeLocal = getScheduleItemDateRangeLocal;
			MaxWeeksToDisplay = getMaxGroupToDisplay;
		}

		#region Events

		/// <summary>
		/// One of the grids owned by this controller should be made active.
		/// </summary>
		[NotNull]
		private Action<UltraGrid> SetActiveGrid { get; set; }

		/// <summary>
		/// This controller itself should be made active.
		/// </summary>
		private Action<GroupByWeekGridController> SetActiveController { get; set; }

		#endregion Events

		#region Grid Bound Data Initialization

		/// <summary>
		/// Lets the grid delete a row only when exactly one entry row is selected and the
		/// scheduling form reports a deletion. In every other case e.Cancel is set, so the grid
		/// keeps its rows.
		/// </summary>
		void Grid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			e.DisplayPromptMsg = false; //We show our own delete prompt.

			// A multi-row delete is refused as a whole with an informational box. No row is passed
			// to the form.
			if(e.Rows.Length > 1)
			{
				MessageBox.Show(
					MenuManager.View.FindForm(),
					Strings.ManageStaff_GroupByWeek_MultipleDeleteError,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk
				);

				e.Cancel = true;
				return;
			}

			var gridRow = e.Rows[0];

			// Staff and week rows have other list objects, so the cast fails and the delete is
			// cancelled.
			var entryModel = gridRow.ListObject as GroupByWeekEntryModel;
			if(entryModel == null)
			{
				e.Cancel = true;
				return;
			}

			// Cancel is the inverse of the form result. On true the grid removes the row itself;
			// on false it leaves the row for the refresh to replace.
			e.Cancel = !DeleteScheduleItem(entryModel);
		}

		/// <summary>
		/// Opens the scheduling form in Delete mode for the entry's schedule item and returns
		/// whether the grid should remove the row. It returns true only for a deletion of a type
		/// other than tracking timer.
		/// </summary>
		private bool DeleteScheduleItem([NotNull] GroupByWeekEntryModel model)
		{
			var scheduleItemType = model.ScheduleItemType;

			//This opens the form for deleting a schedule item
			var args = new OpenScheduleItemArgs
			{
				ScheduleItemType = scheduleItemType,
				ScheduleItemKey = model.ScheduleItemKey,
				OpenMode = SchedulingItemForm.OpenMode.Delete,
				HideScheduleButton = true
			};
			// A null result means the form closed without deleting anything, and the method falls
			// through to return false.
			var deleted = SchedulingItemForm.OpenScheduleItem(MenuManager.View.FindForm(), args);

			//See if anything was deleted and refresh
			if(deleted.HasValue)
			{
				//Tracking Timer Item.... refresh all staff members
				if(scheduleItemType == ScheduleItemType.TrackingTimer)
				{
					// A deleted tracking timer reloads every selected staff here. Passing null to
					// the view clears its child grids instead of targeting one item key.
					RefreshData(); //This just refresh the grid data.
					MenuManager.View.RefreshScheduleItemGridData(null); //This clears the child grids/groups

					//We return false here because it really should not
					//be attempting to delete anything within the group by week view
					//since it means it's been deleted elsewhere in the practice software.
					return false;
				}

				//Otherwise, if it's any other type, refresh
				MenuManager.View.RefreshScheduleItemGridData(model.ScheduleItemKey);
				// For other types the view refreshes data for this one item key, and true lets the
				// grid drop the row locally.
				return true;
			}

			return false;
		}

		internal AssignmentsViewContextMenuManager MenuManager { get; set; }

		/// <summary>
		/// Binds a placeholder: one staff model with one empty entry. This makes the layout build
		/// all three bands before real data arrives, so GetVisibleColumnKeys has columns to read on
		/// the first refresh.
		/// </summary>
		private void Initialize()
		{
			// The placeholder row is built for now, in UTC and local time, as the constructor requires.
			var nowUtc = TrainingDateOverride.Instance.Now.ToUniversalTime();
			var today = TrainingDateOverride.Instance.Now;

			// The staff model is given an empty row list. Its only content is the entry added
			// next, which gives the layout a child band to describe.
			var staffModel = new GroupByWeekStaffModel(nowUtc, today, new List<DataRow>());
			staffModel.AddEntry(new GroupByWeekEntryModel());

			Grid.DataSource = new BindingList<GroupByWeekStaffModel>(new List<GroupByWeekStaffModel>
			{
				staffModel,
			});
		}

		/// <summary>
		/// Sets per-column alignment, number formatting and default visibility for the staff band.
		/// Saved settings restored in Grid_InitializeLayout can override the visibility. Columns
		/// not listed are hidden and removed from the column chooser.
		/// </summary>
		private static void InitializeStaffBand([NotNull] UltraGridBand band)
		{
			// The column chooser is applied to this top band only, so it is the one place where
			// users pick which columns show.
			GridEffects.ApplyColumnChooserEffectToTopBandOnly(band);

			// Staff rows cannot be selected. Selection, and therefore drag and delete, happen only
			// on entry rows.
			band.Override.SelectTypeRow = SelectType.None;

			foreach(var c in band.Columns)
			{
				c.CellDisplayStyle = CellDisplayStyle.FormattedText;

				// By default the visible columns are the qualified indicator, description, id and
				// scheduled-within-range hours. Target and available hours start hidden; showing
				// them makes RefreshData request a target-hours date range.
				if(c.Key == GroupByWeekStaffModel.PropertyName.IsQualifiedDisplayText)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.TargetHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, StaffTargetEntity.TargetHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.AvailableHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, StaffTargetEntity.TargetHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.StaffDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.StaffId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.ScheduledHoursTotal)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.BudgetedHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.ScheduledWithinRangeHoursTotal)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.BudgetedHours);
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.StaffLevelId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.StaffLevelDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.SupervisorDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.SupervisorId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.DepartmentDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.DepartmentId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.OfficeId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.OfficeDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.EntryCount)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorInteger(c);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.ScheduledCount)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorInteger(c);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.UnscheduledCount)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorInteger(c);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekStaffModel.PropertyName.AssignedHoursTotal)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.BudgetedHours);
					c.Hidden = true;
				}
				else
				{
					// Any property the list below does not name stays hidden and cannot be brought
					// back through the chooser.
					c.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					c.Hidden = true;
				}

				//Set the column ordering
				GridEffects.SetColumnVisibleOrder(band.Columns,
					GroupByWeekStaffModel.PropertyName.StaffId,
					GroupByWeekStaffModel.PropertyName.StaffDescription,
					GroupByWeekStaffModel.PropertyName.ScheduledWithinRangeHoursTotal,
					GroupByWeekStaffModel.PropertyName.IsQualifiedDisplayText);

				//Translate Column Headers
				TranslateStaffBand(band);
			}
		}

		/// <summary>
		/// Sets up the week band. Only the group description and scheduled-within-range hours show
		/// by default, and the remaining known columns start hidden but can still be chosen.
		/// </summary>
		private static void InitializeGroupBand([NotNull] UltraGridBand band)
		{
			band.Override.SelectTypeRow = SelectType.None;

			// Clicking a week column header selects the column, because row selection is turned
			// off for this band.
			band.Override.HeaderClickAction = HeaderClickAction.Select;

			foreach(var c in band.Columns)
			{
				c.CellDisplayStyle = CellDisplayStyle.FormattedText;

				if(c.Key == GroupByWeekGroupModel.PropertyName.ScheduledHoursTotal)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.BudgetedHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.TargetHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, StaffTargetEntity.TargetHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.AvailableHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, StaffTargetEntity.TargetHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.ScheduledWithinRangeHoursTotal)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.BudgetedHours);
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.GroupDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.EntryCount)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					// Entry counts are whole numbers, so zero decimal digits are requested.
					GridEffects.SetColumnCalculator(c ,ImpliedDecimalType.Billing ,useSymbols: false, decimalDigits: 0);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.DateRangeLowerInclusive)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekGroupModel.PropertyName.DateRangeUpperInclusive)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else
				{
					// Unlisted week properties are hidden and excluded from the chooser, matching
					// the other bands.
					c.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					c.Hidden = true;
				}
			}

			//Set the column ordering
			GridEffects.SetColumnVisibleOrder(band.Columns,
				GroupByWeekGroupModel.PropertyName.GroupDescription,
				GroupByWeekGroupModel.PropertyName.ScheduledWithinRangeHoursTotal);


			//Translate Column Headers
			TranslateGroupBand(band);
		}

		/// <summary>
		/// Sets up the entry band, the only band whose rows can be selected and dragged. Seven
		/// columns show by default, in the order set at the end.
		/// </summary>
		private static void InitializeEntryBand([NotNull] UltraGridBand band)
		{
			// The type cell's text is made transparent. InitializeScheduleItemTypeIcons later
			// gives that cell an icon and a translated tool tip, so the icon carries the meaning.
			GridEffects.ApplyTransparentTextEffect(band, GroupByWeekEntryModel.PropertyName.ScheduleItemType);
			// SingleAutoDrag starts a drag when selected rows are pulled, which raises
			// Grid_SelectionDrag.
			band.Override.SelectTypeRow = SelectType.SingleAutoDrag;

			//Setup the columns
			foreach(var c in band.Columns)
			{
				if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleItemTypeDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.RemainingHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculatorHours(c, ScheduleItemEntity.RemainingHours);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleItemType)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ClientId)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.GalsaVelscription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
					c.Width = 140;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ClientComplexity)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.Description)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
					c.Width = 140;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduledHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculator(c, ImpliedDecimalType.Hours ,useSymbols: false, decimalDigits: 2);
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduledWithinRangeHours)
				{
					c.CellAppearance.TextHAlign = HAlign.Right;
					GridEffects.SetColumnCalculator(c ,ImpliedDecimalType.Hours ,useSymbols: false, decimalDigits: 2);
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.TargetStartDateLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.TargetCompleteDateLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.TrackingDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleEntryStartLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
					c.Width = 120;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleEntryEndLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = false;
					c.Width = 120;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleEntryStartDayOfWeekAndTimeLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ScheduleEntryEndDayOfWeekAndTimeLocal)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.PriorityDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ActivityId)
				{
					// Keeps the caption as it stands before TranslateEntryBand replaces it. The
					// same is done for the activity description and engagement id columns.
					c.Header.Tag = c.Header.Caption;
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.ActivityDescription)
				{
					c.Header.Tag = c.Header.Caption;
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.EngagementId)
				{
					c.Header.Tag = c.Header.Caption;
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.EngagementDescription)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.Note)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else if(c.Key == GroupByWeekEntryModel.PropertyName.Rank)
				{
					c.CellAppearance.TextHAlign = HAlign.Left;
					c.Hidden = true;
				}
				else
				{
					c.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					c.Hidden = true;
				}
			}

			//Set the column ordering
			GridEffects.SetColumnVisibleOrder(band.Columns,
				GroupByWeekEntryModel.PropertyName.ScheduleItemType,
				GroupByWeekEntryModel.PropertyName.GalsaVelscription,
				GroupByWeekEntryModel.PropertyName.Description,
				GroupByWeekEntryModel.PropertyName.ScheduledWithinRangeHours,
				GroupByWeekEntryModel.PropertyName.ScheduleEntryStartLocal,
				GroupByWeekEntryModel.PropertyName.ScheduleEntryEndLocal,
				GroupByWeekEntryModel.PropertyName.TrackingDescription);

			//Translate Column Headers
			TranslateEntryBand(band);
		}

		/// <summary>
		/// GridSettings is removed while the bands are configured and reattached at the end. The
		/// restored settings then apply on top of the defaults set by the band initializers. Each
		/// band is configured only if the bound data produced it.
		/// </summary>
		private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			//Setting this to null as a "CommonAccessGrid" was causing an issue with how grid preferences were being saved
			//and disrupting the grid layout.
			Grid.GridSettings = null;

			//Configure staff band.
			if(e.Layout.Bands.Count > 0)
			{
				// The staff band may be the only band when no child lists were present in the
				// bound data.
				var staffBand = e.Layout.Bands[0];
				InitializeStaffBand(staffBand);
			}

			//Configure group band.
			if(e.Layout.Bands.Count > 1)
			{
				var groupBand = e.Layout.Bands[1];
				InitializeGroupBand(groupBand);
			}

			//Configure entry band.
			if(e.Layout.Bands.Count > 2)
			{
				var entryBand = e.Layout.Bands[2];
				InitializeEntryBand(entryBand);
			}

			//Restore column order and sizing from setting in grid.
			Grid.GridSettings = new CommonGridSettings(_gridSettingsKey);
		}

		/// <summary>
		/// Uses the glossary's singular facility term for the band header and inside the
		/// description column caption. Every other column gets its standard caption from
		/// GridColumnCaptionSetter.
		/// </summary>
		private static void TranslateStaffBand([NotNull] UltraGridBand band)
		{
			var facilityTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Facility).Singular;

			//Use the glossary term for the band header caption.
			band.Header.Caption = facilityTerm;

			foreach(var c in band.Columns)
			{
				//Use the glossary term in the 'Description' column header caption.
				if(c.Key == GroupByWeekStaffModel.PropertyName.StaffDescription)
				{
					// The generic description format string receives the glossary term. A renamed
					// facility term therefore flows into this header on the next translation.
					c.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_GenericDescription.Format(facilityTerm);
					continue;
				}

				GridColumnCaptionSetter.SetCaption(c);
			}
		}

		/// <summary>
		/// The week band gets a fixed resource header, and its columns get their standard captions.
		/// </summary>
		private static void TranslateGroupBand([NotNull] UltraGridBand band)
		{
			band.Header.Caption = Strings.ManageStaff_GroupByGridWeekHeaderCaption;

			foreach(var c in band.Columns)
			{
				GridColumnCaptionSetter.SetCaption(c);
			}
		}

		/// <summary>
		/// Band and description captions come from the entity captions for the current UI culture.
		/// The activity, client and engagement id columns are built from their glossary terms
		/// through one generic id format.
		/// </summary>
		private static void TranslateEntryBand([NotNull] UltraGridBand band)
		{
			var culture = Formatter.CurrentUICulture;
			band.Header.Caption = DesktopEntityExtensions.GetPluralCaption(culture, "Schedule_Entry");

			foreach(var c in band.Columns)
			{
				if(c.Key == GroupByWeekEntryModel.PropertyName.Description)
				{
					c.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Item", (string)ScheduleItemEntity.Description);
					continue;
				}

				if(c.Key == GroupByWeekEntryModel.PropertyName.ActivityId)
				{
					c.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_GenericId.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular);
					continue;
				}

				if(c.Key == GroupByWeekEntryModel.PropertyName.ClientId)
				{
					c.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_GenericId.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
					continue;
				}

				if(c.Key == GroupByWeekEntryModel.PropertyName.EngagementId)
				{
					c.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_GenericId.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular);
					continue;
				}

				GridColumnCaptionSetter.SetCaption(c);
			}
		}

		/// <summary>
		/// Re-applies captions to whichever bands exist. It returns early when no layout has been
		/// created yet.
		/// </summary>
		private void TranslateGridColumns()
		{
			if(Grid.DisplayLayout == null)
			{
				return;
			}

			var layout = Grid.DisplayLayout;

			if(layout.Bands.Count > 0)
			{
				TranslateStaffBand(layout.Bands[0]);
			}
			if(layout.Bands.Count > 1)
			{
				TranslateGroupBand(layout.Bands[1]);
			}
			if(layout.Bands.Count > 2)
			{
				TranslateEntryBand(layout.Bands[2]);
			}
		}

		/// <summary>
		/// Runs for every row the grid initializes. Icons are set for week rows, and week rows are
		/// hidden past the host's week limit.
		/// </summary>
		private void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			InitializeScheduleItemTypeIcons(e.Row);

			//Only show a limited number of group total rows.
			if(e.Row.Band.Index != BandIndexGroup)
			{
				return;
			}

			var groupModel = e.Row.ListObject as GroupByWeekGroupModel;
			if(groupModel == null)
			{
				return;
			}

			// A null limit means no limit. The row's Hidden flag is then left as it was.
			var maxGroupToDisplay = MaxWeeksToDisplay.Invoke();
			if(!maxGroupToDisplay.HasValue)
			{
				return;
			}

			// This compares the enum values by order. For example, if the limit's value is 2, a
			// week row whose kind is 3 is hidden, while kinds 2 or lower stay visible.
			e.Row.Hidden = groupModel.GroupKind > maxGroupToDisplay.Value;
		}

		//Have to manage tool tip visibility manually?
		//Grid does not natively give us a way to associate one tip per row.
		#region Schedule Item Tool Tip Management

		private void Grid_MouseLeaveElement(object sender, UIElementEventArgs e)
		{
			// Only whole-row elements matter. Cell and header elements are ignored, so the tip
			// toggles once per row rather than once per cell.
			if(e.Element.GetType() != typeof(RowUIElement))
			{
				return;
			}
			if(RowUnderCursor == null)
			{
				return;
			}

			// The tip info is read from the row's Tag and disabled, so a row that was left stops
			// showing its tip. RowUnderCursor itself is kept until the next row is entered.
			var tipInfo = RowUnderCursor.Tag as UltraToolTipInfo;

			//Turn off the item we had the mouse over
			if(tipInfo != null)
			{
				tipInfo.Enabled = DefaultableBoolean.False;
			}
		}

		/// <summary>
		/// On entering an entry row, the shared tool tip manager's image is set to that entry's
		/// type icon. A per-row tip is then fetched or created for the schedule item, enabled and
		/// attached to the grid.
		/// </summary>
		private void Grid_MouseEnterElement(object sender, UIElementEventArgs e)
		{
			if(e.Element.GetType() != typeof(RowUIElement))
			{
				return;
			}

			// This value is also read by Grid_MouseLeaveElement, which disables the tip of the row
			// entered most recently.
			RowUnderCursor = e.Element.GetContext(typeof(UltraGridRow)) as UltraGridRow;

			if(RowUnderCursor == null)
			{
				return;
			}

			// Staff and week rows have no schedule item, so they get no tip.
			var entryModel = RowUnderCursor.ListObject as GroupByWeekEntryModel;
			if(entryModel == null)
			{
				return;
			}

			var tooltipManager = MenuManager.View.ToolTipManager;
			tooltipManager.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(entryModel.ScheduleItemType);

			var tipInfo = ScheduleItemUrgentTabControl.GetOrCreateToolTip(DataService, RowUnderCursor, entryModel.ScheduleItemKey, null);

			if(tipInfo != null)
			{
				tipInfo.Enabled = DefaultableBoolean.True;
				tooltipManager.SetUltraToolTip(Grid, tipInfo);
			}
		}

		/// <summary>
		/// Row most recently entered by the mouse. It is null before any row is entered or when the
		/// element had no row context.
		/// </summary>
		[CanBeNull]
		private UltraGridRow RowUnderCursor { get; set; }
		#endregion

		#endregion Grid Bound Data Initialization

		#region Grid Refresh

		/// <summary>
		/// Reloads the staff list for the selected staff keys on the task queue, binds it, then
		/// calls RefreshStaff for all staff so their weeks and entries fill in. If the host has no
		/// date range, it stops at once and hides the loading indicator.
		/// </summary>
		public void RefreshData()
		{
			// The first refresh binds a placeholder so the layout and its bands exist before
			// visible columns are read.
			if(Grid.DataSource == null)
			{
				Initialize();
			}

			Grid.LoadingIndicatorVisible = true;

			var scheduleItemDateRangeLocal = GetScheduleItemDateRangeLocal.Invoke();
			if(!scheduleItemDateRangeLocal.HasValue)
			{
				Grid.LoadingIndicatorVisible = false;
				return;
			}

			// Only the visible staff columns are requested from the database. The list is built
			// now, so columns shown or hidden later do not change this load.
			var visibleStaffColumns = GroupByWeekStaffModel.PropertyNameToDatabaseField(GetVisibleColumnKeys(Grid, BandIndexStaff)).ToList();

			var today = TrainingDateOverride.Instance.Now.Date;
			DateRange? targetHourDateRangeForRestriction = null;
			// The target and available hour figures are needed only when one of those columns is
			// visible. Their range runs from today to the end of the host's range. For example, if
			// today is day 10 and the range ends at day 31, targets cover days 10 to 30.
			if(GetVisibleColumnKeys(Grid, BandIndexStaff).Any(x => x == GroupByWeekStaffModel.PropertyName.TargetHours || x == GroupByWeekStaffModel.PropertyName.AvailableHours))
			{
				targetHourDateRangeForRestriction = new DateRange(today.Date, scheduleItemDateRangeLocal.Value.UpperExclusive);
			}

			//Note: We're assuming that if the user chooses not display a column, then they're probably trying to save screen real estate.
			//Thus we'll only load the columns that are visible.
			var staffKeys = GetSelectedStaffKeys.Invoke();
			// The data work runs in the first delegate and the binding in the second. The second
			// delegate receives the staff models produced by the first.
			TaskQueue.EnqueueSkippableFunction(
				() =>
				{
					// A clone of the data service is used inside the queued work. Description and
					// staff key are always added to the requested fields, because the staff models
					// need them whatever columns are visible.
					var staffData = GroupByWeekData.GetStaffData(DataService.Clone(),
						staffKeys,
						visibleStaffColumns.Concat(new[]
						{
							TelveTro.PracticeSchema.Fields.Description.Name,
							TelveTro.PracticeSchema.Fields.StaffKey.Name
						}),
						targetHourDateRangeForRestriction);
					var staffModels = GroupByWeekData.CreateStaffModels(staffData, today);
					return staffModels.ToArray();
				},
				staffModels =>
				{
					// With no staff the old binding stays in place. FirstStaff is cleared, but
					// FirstStaffChanged is not raised on this path.
					if(!staffModels.Any())
					{
						Grid.LoadingIndicatorVisible = false;
						FirstStaff = null;
						return;
					}

					// A new BindingList replaces the old one, so any earlier staff models stop
					// receiving updates.
					var dataSource = new BindingList<GroupByWeekStaffModel>(staffModels);

					// When a qualified panel is present, it receives the binding instead of Grid.
					if(this.GroupByGridWithQualifiedPanel != null)
					{
						this.GroupByGridWithQualifiedPanel.SetDataSource(dataSource);
					}
					else
					{
						Grid.DataSource = dataSource;
					}


					// Runs after binding, so the entry and total updates land on the models the
					// grid now shows.
					RefreshStaff(staffModels);

					// FirstStaff is the first model in load order, and listeners are notified
					// after it changes.
					FirstStaff = dataSource.FirstOrDefault();
					if(FirstStaffChanged != null)
					{
						FirstStaffChanged(this, EventArgs.Empty);
					}
				});
		}

		/// <summary>
		/// Refreshes the staff qualification indicator.
		/// </summary>
		/// <param name="qualifiedStaff">The staff that are qualified for the requirements in the current mode.
		///
		/// This decouples the responsibility of determining qualified staff outside of this class.
		/// </param>
		/// <remarks>
		/// This refresh does not perform any database calls.
		/// </remarks>
		internal void RefreshQualifiedIndicator([NotNull] IEnumerable<int> qualifiedStaff)
		{
			// Sets each bound staff model's IsQualified flag by membership in the given keys, with
			// no data access. A staff key absent from the set becomes unqualified, and keys with
			// no bound model are ignored.
			var qualified = new HashSet<int>(qualifiedStaff);

			// Returns without effect when the grid is bound to anything other than a staff
			// BindingList.
			var groupByWeekStaffModels = Grid.DataSource as BindingList<GroupByWeekStaffModel>;
			if(groupByWeekStaffModels == null)
			{
				return;
			}

			foreach(var staffModel in groupByWeekStaffModels)
			{
				staffModel.IsQualified = qualified.Contains(staffModel.StaffKey);
			}
		}

		/// <summary>
		/// Convenience overload that refreshes one staff's assigned hours, entries, totals and
		/// icons.
		/// </summary>
		internal void RefreshStaff([NotNull] GroupByWeekStaffModel staffModel)
		{
			RefreshStaff(new[]
			{
				staffModel
			});
		}

		/// <inheritdoc cref="RefreshStaff(GroupByWeekStaffModel)" />
		internal void RefreshStaff([NotNull] IEnumerable<GroupByWeekStaffModel> staffModels)
		{
			// The two clock values are captured once, when the tasks are queued. The scheduled
			// entry query uses the UTC value, and the assigned hours and unscheduled queries use
			// the local one.
			var utcNow = TrainingDateOverride.Instance.Now.ToUniversalTime();
			var localNow = TrainingDateOverride.Instance.Now;
			var staffKeyToModel = new Dictionary<int, GroupByWeekStaffModel>();
			// Distinct removes repeated references to the same model, as happens when a drop
			// refreshes the source and target staff together. Two different model objects with the
			// same StaffKey make Add throw.
			foreach(var staffModel in staffModels.Distinct())
			{
				staffKeyToModel.Add(staffModel.StaffKey, staffModel);
			}

			// The entry query loads only the entry columns visible now, in the same way as the
			// staff columns.
			var visibleEntryColumns = GroupByWeekEntryModel.PropertyNameToDatabaseField(GetVisibleColumnKeys(Grid, BandIndexEntry)).ToList();

			Grid.LoadingIndicatorVisible = true;

			// The steps below are queued in a fixed order: assigned hours, scheduled entries,
			// unscheduled entries, totals, expansion indicators, then hiding the loading
			// indicator. Totals and indicators depend on the entries having been added by the
			// earlier steps.
			TaskQueue.EnqueueSkippableFunction(
				() =>
				{
					// The date range is read when the task runs, not when it is queued. A range
					// that has become null gives an empty result, which leaves every staff's
					// assigned hours at zero.
					var scheduleItemDateRangeLocal = GetScheduleItemDateRangeLocal.Invoke();
					if(!scheduleItemDateRangeLocal.HasValue)
					{
						return new Dictionary<int, decimal>();
					}
					// The local date range is converted to a date-time range with the same
					// inclusive lower and exclusive upper bounds.
					var dateTimeRange = new DateTimeRange(scheduleItemDateRangeLocal.Value.LowerInclusive, scheduleItemDateRangeLocal.Value.UpperExclusive);
					var data = ScheduleItemData.GetAssignedHours(DataService.Clone(), staffKeyToModel.Keys, localNow, dateTimeRange);
					var staffKeyToHours = new Dictionary<int, decimal>(data.Rows.Count);
					foreach(var dataRow in data.AsEnumerable())
					{
						// Each result row is keyed by staff key. A second row for the same staff
						// would make Add throw.
						staffKeyToHours.Add(dataRow.Field<int>("staff_KEY"), dataRow.Field<decimal>(TelveTro.PracticeSchema.Fields.ScheduleItemAssignmentAssignedHours.Name));
					}
					return staffKeyToHours;
				},
				staffKeyToHours =>
				{
					// Staff with no row in the result get zero, so stale totals from a previous
					// range are replaced.
					foreach(var kvp in staffKeyToModel)
					{
						//Set the assigned hours.
						kvp.Value.AssignedHoursTotal = staffKeyToHours.TryGetValue(kvp.Key, out var assignedHoursTotal) ? assignedHoursTotal : 0;
					}
				});

			//Get the data for the entries.
			TaskQueue.EnqueueSkippableFunction(
				() =>
				{
					// As above, a null range at run time gives no entries. The weeks are still
					// cleared by the completion delegate.
					var scheduleItemDateRangeLocal = GetScheduleItemDateRangeLocal.Invoke();
					if(!scheduleItemDateRangeLocal.HasValue)
					{
						return Enumerable.Empty<GroupByWeekEntryModel>();
					}
					var entriesData = ScheduleItemData.GetScheduleEntries(DataService.Clone(),
						utcNow,
						scheduleItemDateRangeLocal.Value,
						staffKeyToModel.Keys,
						visibleEntryColumns);
					var entryModels = GroupByWeekData.CreateEntryModels(entriesData);
					return entryModels;
				},
				entries =>
				{
					// Grid updates are suspended while whole lists of entries are swapped, so the
					// grid does not redraw for each addition.
					PauseGridUpdatesWhile(() =>
					{
						//Clear out any data that is currently in the table, including unscheduled.
						foreach(var staffModel in staffKeyToModel.Values)
						{
							// Every week's entries are cleared here, including unscheduled ones.
							// The unscheduled step that follows only adds entries, so it relies on
							// this clear having run first.
							foreach(var weekModel in staffModel.Groups)
							{
								weekModel.Entries.Clear();
							}
						}

						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = true;
						}

						// Each entry is routed to its staff model by StaffKey. An entry for a
						// staff key outside this refresh would throw in the dictionary lookup.
						foreach(var entryModel in entries)
						{
							// ReSharper disable once PossibleNullReferenceException - staff models, week models, and entry models are inclusive.
							staffKeyToModel[entryModel.StaffKey].AddEntries(entryModel.ToEnumerable());
						}

						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = false;
						}
					});
				});

			//Get the data for the unscheduled items.
			TaskQueue.EnqueueSkippableFunction(
				() =>
				{
					// Unscheduled items are queried with the local clock and the current range,
					// and turned into entry models in the same way as scheduled ones.
					var scheduleItemDateRangeLocal = GetScheduleItemDateRangeLocal.Invoke();
					if(!scheduleItemDateRangeLocal.HasValue)
					{
						return Enumerable.Empty<GroupByWeekEntryModel>();
					}
					var entriesData = ScheduleItemData.GetUnscheduledEntries(DataService.Clone(),
						localNow,
						staffKeyToModel.Keys,
						scheduleItemDateRangeLocal.Value,
						visibleEntryColumns);
					var entryModels = GroupByWeekData.CreateEntryModels(entriesData);
					return entryModels;
				},
				entries =>
				{
					// Adds the unscheduled entries onto the weeks emptied in the previous step,
					// with the same loading flag around the additions.
					PauseGridUpdatesWhile(() =>
					{
						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = true;
						}

						foreach(var entryModel in entries)
						{
							// ReSharper disable once PossibleNullReferenceException - staff models, week models, and entry models are inclusive.
							staffKeyToModel[entryModel.StaffKey].AddEntries(entryModel.ToEnumerable());
						}

						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = false;
						}
					});
				}
			);

			//Refresh count aggregation.
			TaskQueue.EnqueueSkippableFunction(
				() => true,
				ignoredValue =>
				{
					// This step does no background work. It only recalculates each staff's totals
					// once both entry sets are in place.
					PauseGridUpdatesWhile(() =>
					{
						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = true;
						}

						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.RefreshTotals();
						}

						foreach(var staffModel in staffKeyToModel.Values)
						{
							staffModel.LoadingEntries = false;
						}
					});
				}
			);

			//Refresh expansion indicators and icons.
			TaskQueue.EnqueueSkippableFunction(
				() => true,
				ignoredValue =>
				{
					PauseGridUpdatesWhile(() =>
					{
						// Without a week band there are no rows to update.
						if(Grid.DisplayLayout.Bands.Count <= BandIndexGroup)
						{
							return;
						}

						//Loop through each week which has all schedule items.
						foreach(var row in Grid.DisplayLayout.Bands[BandIndexGroup].GetRowEnumerator(GridRowType.DataRow).Cast<UltraGridRow>())
						{
							// Week rows with no entries get no expansion indicator, and rows with
							// entries always show one, even before their children are created.
							var gridRowGroup = row.ListObject as GroupByWeekGroupModel;
							if(gridRowGroup != null)
							{
								row.ExpansionIndicator = gridRowGroup.EntryCount > 0
									? ShowExpansionIndicator.Always
									: ShowExpansionIndicator.Never;

								// Collapsed rows are skipped. Grid_BeforeRowExpanded sets their
								// icons when they are opened.
								if(row.IsExpanded) //Optimized by only performing work on expanded rows.
								{
									InitializeScheduleItemTypeIcons(row);
								}
							}
						}
					});
				}
			);

			// Queued last, so the loading indicator is hidden only after every earlier step has
			// been processed.
			TaskQueue.EnqueueTask(
				ignoredValue => { }, //Did it already

				ignoredValue =>
				{
					Grid.LoadingIndicatorVisible = false;
				}
			);
		}

		/// <summary>
		/// Stops updates to the calculation manager and other third party UI components while 'gridBoundAction' is being performed.
		///
		/// This is done to improve performance when setting data connected to the grid or adding logic which 'piggybacks' into the grid's internal actions.
		/// </summary>
		/// <param name="gridBoundAction">The action to take while the UI is suspended.</param>
		/// <remarks>
		/// In theory, this should be purely for efficiency.  Where efficiency cannot be maintained by other means.
		/// For example the data isn't fully loaded until 'gridBoundAction' has completed, thus refreshing the aggregate
		/// values must occur after 'gridBoundAction'.
		/// </remarks>
		private void PauseGridUpdatesWhile([NotNull] Action gridBoundAction)
		{
			// BeginUpdate, row synchronization and summary updates are suspended together and
			// resumed in reverse order in the finally block, so the grid is restored even when the
			// action throws.
			try
			{
				Grid.BeginUpdate();
				Grid.SuspendRowSynchronization();
				Grid.SuspendSummaryUpdates();

				gridBoundAction();
			}
			finally
			{
				Grid.ResumeSummaryUpdates(true);
				Grid.ResumeRowSynchronization();
				Grid.EndUpdate();
			}
		}

		/// <summary>
		/// Returns the keys of the non-hidden columns in one band, or an empty sequence when the
		/// layout or band does not exist. The result is lazy, so it reflects column visibility at
		/// the time it is enumerated.
		/// </summary>
		[NotNull]
		internal static IEnumerable<string> GetVisibleColumnKeys([NotNull] UltraGridBase grid, int bandIndex)
		{
			if(grid.DisplayLayout == null || grid.DisplayLayout.Bands.Count <= bandIndex)
			{
				return Enumerable.Empty<string>();
			}
			return grid.DisplayLayout.Bands[bandIndex].Columns.Cast<UltraGridColumn>().Where(column => !column.Hidden).Select(column => column.Key);
		}

		#endregion Grid Refresh

		#region Events

		/// <summary>
		/// Double-clicking an entry opens an editor; double-clicking a staff or week row flips its
		/// expanded state.
		/// </summary>
		private void Grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			var entryModel = e.Row.ListObject as GroupByWeekEntryModel;
			if(entryModel != null)
			{
				// Tracking timers, working periods and vacations with a known entry key open the
				// single-entry editor. Entries without a key, and all other types, open the
				// schedule item form.
				if(entryModel.ScheduleEntryKey.HasValue)
				{
					if(entryModel.ScheduleItemType == ScheduleItemType.TrackingTimer ||
						entryModel.ScheduleItemType == ScheduleItemType.WorkingPeriod ||
						entryModel.ScheduleItemType == ScheduleItemType.Vacation)
					{
						EditScheduleEntry(entryModel);
						return;
					}
				}
				EditScheduleItem(entryModel);
				return;
			}

			//Prevent grid from expanding/collapsing groups.
			e.Row.Expanded = !e.Row.Expanded;
		}

		/// <summary>
		/// Opens the schedule item form in Edit mode and reloads only the entry's own staff when
		/// the form returns a value.
		/// </summary>
		private void EditScheduleItem([NotNull] GroupByWeekEntryModel entryModel)
		{
			//Set the cursor manually because after we've clicked on a "Schedule Item" editing grid cells the cursor remains an arrow, otherwise.
			Grid.Cursor = Cursors.WaitCursor;

			var args = new OpenScheduleItemArgs
			{
				ScheduleItemType = entryModel.ScheduleItemType,
				ScheduleItemKey = entryModel.ScheduleItemKey,
				OpenMode = SchedulingItemForm.OpenMode.Edit
			};
			// The form is modal, so the wait cursor stays on until it closes and the refresh has
			// been queued.
			var dialogResult = SchedulingItemForm.OpenScheduleItem(Grid.FindForm(), args);

			if(dialogResult.HasValue)
			{
				RefreshStaff(entryModel.WeekModel.StaffModel);
			}

			Grid.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the single-entry editor. A true result means the entry changed, and the owning
		/// staff is reloaded. Entries without a key only flash the wait cursor.
		/// </summary>
		private void EditScheduleEntry([NotNull] GroupByWeekEntryModel entry)
		{
			Grid.Cursor = Cursors.WaitCursor;
			if(entry.ScheduleEntryKey.HasValue)
			{
				if(ScheduleEntryForm.Show(Grid.FindForm(), DataService, entry.ScheduleEntryKey.Value, entry.ScheduleItemKey))
				{
					RefreshStaff(entry.WeekModel.StaffModel);
				}
			}

			Grid.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Re-applies all captions and rebuilds the per-row tool tips.
		/// InitializeScheduleItemTypeIcons is passed as the callback, so rows get fresh icons and
		/// translated type tips too.
		/// </summary>
		public void PerformTranslation()
		{
			TranslateGridColumns();
			// Tool tips hold translated text, so they are reset along with the captions.
			ScheduleItemUrgentTabControl.ResetGridRowToolTip(Grid, InitializeScheduleItemTypeIcons);
		}

		public GroupByGridWithQualifiedPanel GroupByGridWithQualifiedPanel;

		#region Staff Qualification
		/// <summary>
		/// Raised after a successful load binds staff, so listeners can read the new FirstStaff.
		/// </summary>
		public event EventHandler FirstStaffChanged;

		/// <summary>
		/// First staff model of the most recent load, or null after a load that returned no staff.
		/// </summary>
		[CanBeNull]
		public GroupByWeekStaffModel FirstStaff { get; private set; }

		#endregion

		#endregion Events

		#region Properties
		[NotNull]
		public IDataService DataService { get; private set; }
		[NotNull]
		public CommonAccessGrid Grid { get; private set; }
		[NotNull]
		public BackgroundTaskQueue TaskQueue { get; private set; }

		[NotNull]
		private Func<IEnumerable<int>> GetSelectedStaffKeys { get; set; }

		/// <summary>
		/// Returns the largest group kind to show; null means every week row is visible.
		/// Grid_InitializeRow reads it for each week row.
		/// </summary>
		private Func<GroupByWeekGroupKind?> MaxWeeksToDisplay { get; set; }

		[NotNull]
		private Func<DateRange?> GetScheduleItemDateRangeLocal { get; set; }
		#endregion

		#region GUI Helpers

		/// <summary>
		/// Sets icons on a week's entries just before they are shown. This covers the collapsed
		/// rows that RefreshStaff skips.
		/// </summary>
		private static void Grid_BeforeRowExpanded(object sender, CancelableRowEventArgs e)
		{
			InitializeScheduleItemTypeIcons(e.Row);
		}

		/// <summary>
		/// Acts on week rows and walks their child entry rows, giving each one a type icon and a
		/// translated type description as its tool tip. It does nothing when the week has no
		/// children or the entry band lacks the type column.
		/// </summary>
		private static void InitializeScheduleItemTypeIcons([NotNull] UltraGridRow gridRow)
		{
			//Only entry bands can contain schedule items.
			if(gridRow.Band.Index != BandIndexGroup)
			{
				return;
			}

			// Rows are walked through GetChild and GetSibling, in display order.
			var childRow = gridRow.GetChild(ChildRow.First);
			if(childRow == null || !childRow.Band.Columns.Exists(GroupByWeekEntryModel.PropertyName.ScheduleItemType))
			{
				return;
			}

			while(childRow != null)
			{
				var cell = childRow.Cells[GroupByWeekEntryModel.PropertyName.ScheduleItemType];
				// The cell value is cast directly to the enum, so the column must hold a
				// ScheduleItemType value.
				var scheduleItemType = (ScheduleItemType)cell.Value;
				cell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(scheduleItemType);
				cell.ToolTipText = EnumCache.GetTranslatedEnumDescription(scheduleItemType);

				childRow = childRow.GetSibling(SiblingRow.Next);
			}
		}

		/// <summary>
		/// Any selection change makes the sending grid and this controller the host's active ones.
		/// The sender is passed through an as-cast, so a sender that is not an UltraGrid arrives as
		/// null.
		/// </summary>
		private void Grid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			//Note: Sender is *unqualified* child grid, not the group by grid, thus need to cast indirectly to UltraGrid.

			SetActiveGrid(sender as UltraGrid);
			SetActiveController(this);
		}

		/// <summary>
		/// Any mouse press makes this grid active. A right press also prepares the selection for
		/// the context menu.
		/// </summary>
		private void Grid_MouseDown(object sender, MouseEventArgs e)
		{
			SetActiveGrid(Grid);

			if(e.Button != MouseButtons.Right)
			{
				return;
			}

			// Cursor.Position is in screen coordinates, which is what GetGridRowFromScreenPoint
			// expects.
			var rowUnderCursor = Grid.GetGridRowFromScreenPoint(Cursor.Position.X, Cursor.Position.Y);
			if(rowUnderCursor != null)
			{
				// Right-clicking an unselected entry makes it the only selected row, while
				// right-clicking inside an existing selection keeps it. The menu then acts on what
				// the user sees selected.
				if(rowUnderCursor.ListObject is GroupByWeekEntryModel)
				{
					if(!rowUnderCursor.Selected)
					{
						Grid.Selected.Rows.Clear();
						rowUnderCursor.Selected = true;
					}
					Grid.ActiveRow = rowUnderCursor;
				}
				else
				{
					// Right-clicking a staff or week row, or empty space, clears the selection, so
					// the menu has no entries to act on.
					Grid.Selected.Rows.Clear();
				}
            }
			else
			{
				Grid.Selected.Rows.Clear();
			}
		}

		public event EventHandler ColumnChooserClosed;

		private void OnColumnChooserClosed()
		{
			if(ColumnChooserClosed != null)
			{
				ColumnChooserClosed(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Item Move/Add Logic
		/// <summary>
		/// Starts a move drag carrying a List of GroupByWeekEntryModel, the type that DragOver and
		/// DragDrop look for. Nothing is dragged when the selection is empty, contains group-by
		/// rows, or includes an entry whose staff the user cannot edit.
		/// </summary>
		private void Grid_SelectionDrag(object sender, CancelEventArgs e)
		{
			var selection = Grid.Selected;
			if(selection == null || selection.Rows.Count <= 0)
			{
				return;
			}

			//Nothing to drag if there are group rows selected.
			if(selection.Rows.Cast<UltraGridRow>().Where(row => row.IsGroupByRow).Any())
			{
				return;
			}

			// Selected rows that are not entries are dropped from the payload instead of blocking
			// the drag.
			var entryModels = selection.Rows.Cast<UltraGridRow>().Select(gridRow => new
			{
				gridRow,
				model = gridRow.ListObject as GroupByWeekEntryModel
			}).Where(a => a.model != null).Select(a => a.model);

			// Materialized once, so the permission check and the drag payload use the same list.
			var entryModelList = entryModels.ToList();

			//Do not allow any entries owned by staff which the logged in user does not have access to.
			if(entryModelList.Any(x => !CalendarSecurityHelper.CanEdit(x.StaffKey)))
			{
				return;
			}

			// The event is not cancelled on the early returns above; those paths only skip
			// starting a drag.
			Grid.DoDragDrop(entryModelList, DragDropEffects.Move);
		}

		/// <summary>
		/// Chooses the drop effect for the row under the pointer. The target week is resolved in
		/// the same way as in Grid_DragDrop, so the effect shown matches what a drop will do.
		/// </summary>
		private void Grid_DragOver(object sender, DragEventArgs e)
		{
			var rowUnderCursor = Grid.GetGridRowFromScreenPoint(e.X, e.Y);
			if(rowUnderCursor == null)
			{
				return;
			}

			//Providing drag drop for both week rows and schedule item rows.
			var weekModel = rowUnderCursor.ListObject as GroupByWeekGroupModel;
			// A week row is its own target, an entry row targets its week, and a staff row targets
			// that staff's unassigned group.
			if(weekModel == null)
			{
				var entryModel = rowUnderCursor.ListObject as GroupByWeekEntryModel;
				if(entryModel != null)
				{
					weekModel = entryModel.WeekModel;
				}
				else
				{
					var staffModel = rowUnderCursor.ListObject as GroupByWeekStaffModel;
					if(staffModel != null)
					{
						weekModel = staffModel.UnassignedGroup;
					}
				}
			}

			if(weekModel != null)
			{
				// A dated week allows a move only when the user can edit its staff, whatever the
				// payload is.
				if(weekModel.DateRangeLocal != null)
				{
					e.Effect = !CalendarSecurityHelper.CanEdit(weekModel.StaffModel.StaffKey) ? DragDropEffects.None : DragDropEffects.Move;
					return;
				}
			}

			// An undated target, or no target row, accepts a move only when the payload is an
			// entry list or a list of schedule items with hours.
			var droppedEntryModels = AssignmentsView.GetDragData<List<GroupByWeekEntryModel>>(e);
			if(droppedEntryModels != null || AssignmentsView.GetDragData<List<ScheduleItemModelWithHours>>(e) != null)
			{
				e.Effect = DragDropEffects.Move;
				return;
			}

			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Applies a drop to the target week, resolved the same way as in Grid_DragOver. Entry
		/// lists are moved or removed; schedule item lists are added as new entries.
		/// </summary>
		private void Grid_DragDrop(object sender, DragEventArgs e)
		{
			var rowUnderCursor = Grid.GetGridRowFromScreenPoint(e.X, e.Y);
			if(rowUnderCursor == null)
			{
				return;
			}

			//Providing drag drop for both week rows and schedule item rows.
			var weekModel = rowUnderCursor.ListObject as GroupByWeekGroupModel;
			if(weekModel == null)
			{
				var entryModel = rowUnderCursor.ListObject as GroupByWeekEntryModel;
				if(entryModel != null)
				{
					weekModel = entryModel.WeekModel;
				}
				else
				{
					var staffModel = rowUnderCursor.ListObject as GroupByWeekStaffModel;
					if(staffModel != null)
					{
						weekModel = staffModel.UnassignedGroup;
					}
				}
			}

			if(weekModel == null)
			{
				return;
			}

			// An entry list is handled only when it is non-empty. Otherwise the code goes on to
			// the schedule item check, which finds nothing for an entry payload, so the drop has
			// no effect.
			var droppedEntryModels = AssignmentsView.GetDragData<List<GroupByWeekEntryModel>>(e);
			if(droppedEntryModels != null && droppedEntryModels.Count > 0)
			{
				HandleDroppedEntries(droppedEntryModels, weekModel);
				return;
			}

			var droppedScheduleItems = AssignmentsView.GetDragData<List<ScheduleItemModelWithHours>>(e);
			if(droppedScheduleItems != null)
			{
				HandleDroppedScheduleItems(droppedScheduleItems, weekModel);
				return;
			}
		}

		/// <summary>
		/// Updates the schedule entry models to a new week, or deletes them if the drop occured on unrestricted staff model.
		/// </summary>
		/// <param name="droppedEntryModels">The entries being dropped on the UI.</param>
		/// <param name="targetWeekModel">The week/total row where the drag occured.</param>
		/// <remarks>
		/// Newly added entry models will NOT have known value for their schedule entry key.
		/// Those entry models are filtered out.
		/// As such only entry models which are being changed (schedule entry key isn't null) should be passed in.
		/// </remarks>
		private void HandleDroppedEntries([NotNull] IEnumerable<GroupByWeekEntryModel> droppedEntryModels, [NotNull] GroupByWeekGroupModel targetWeekModel)
		{
			//This is an update, existing entries that are being modified
			if(targetWeekModel.DateRangeLocal != null)
			{
				// Entries already in the target week are left out. The rest are moved to the
				// target staff on days lower bound + 1 through + 6. For a week whose lower bound
				// is day 7, entries land on days 8 to 13.
				var data = ScheduleItemData.UpdateScheduleEntries(DataService,
					droppedEntryModels.Where(entry => entry.WeekModel != targetWeekModel),
					targetWeekModel.StaffModel.StaffKey,
					targetWeekModel.DateRangeLocal.Value.LowerInclusive.AddDays(1),
					targetWeekModel.DateRangeLocal.Value.LowerInclusive.AddDays(6)
				);

				if(data.HasErrors)
				{
					AssignmentsView.ShowError(Grid, Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError.Format(Environment.NewLine, GlossaryTerms.Instance.Translate(data.GetFirstError())));
				}
			}
			//Schedule Item attempting to be removed from the grid
			else if(targetWeekModel.DateRangeLocal == null)
			{
				// Dropping on an unassigned group deletes the entries that have an entry key.
				// Entries without a key are skipped.
				var data = ScheduleItemData.DeleteScheduleEntries(DataService, droppedEntryModels.Where(entry => entry.ScheduleEntryKey.HasValue).Select(entry => entry.ScheduleEntryKey.Value));

				if(data.HasErrors)
				{
					AssignmentsView.ShowError(Grid, Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError.Format(Environment.NewLine, GlossaryTerms.Instance.Translate(data.GetFirstError())));
				}
			}

			// Both the staff the entries came from and the target staff are reloaded.
			// RefreshStaff's Distinct removes repeated model references.
			RefreshStaff(droppedEntryModels.Select(entry => entry.WeekModel.StaffModel).Concat(new[] { targetWeekModel.StaffModel }));
		}

		/// <summary>
		/// Sets the drop schedule item models to have a new schedule period.
		///
		/// Typically occurs when a schedule item is dropped into the ManageStaff view in group by week mode.
		/// </summary>
		/// <param name="droppedScheduleItems">The schedule items being dropped on the UI.</param>
		/// <param name="targetWeekModel">The week/total row where the drag occured.</param>
		/// <remarks>
		/// Schedule Items will NOT have known value for their schedule entry key - they're actually being added.
		/// </remarks>
		private void HandleDroppedScheduleItems([NotNull] IEnumerable<ScheduleItemModelWithHours> droppedScheduleItems, [NotNull] GroupByWeekGroupModel targetWeekModel)
		{
			//The user is adding new Schedule Item(s) to the schedule view.
			var data = ScheduleItemData.AddScheduleEntries(DataService,
				droppedScheduleItems.Select(item => item.ScheduleItemKey),
				targetWeekModel.StaffModel.StaffKey,
				targetWeekModel.DateRangeLocal?.LowerInclusive.AddDays(1),
				targetWeekModel.DateRangeLocal?.LowerInclusive.AddDays(6)
			);

			// The data service result carries any errors. Only the first one is translated through
			// the glossary and shown.
			if(data.HasErrors)
			{
				AssignmentsView.ShowError(Grid, Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError.Format(Environment.NewLine, GlossaryTerms.Instance.Translate(data.GetFirstError())));
			}

			// Only the target staff is reloaded, because dropped schedule items add entries and
			// take none away from another staff row in this grid. When the target has no date
			// range, null bounds are passed to AddScheduleEntries.
			RefreshStaff(targetWeekModel.StaffModel);
		}
		#endregion
	}
}

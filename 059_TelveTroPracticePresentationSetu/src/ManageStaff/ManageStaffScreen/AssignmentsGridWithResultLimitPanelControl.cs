/*
 * A Windows Forms user control that shows one staff tile's assignments in an Infragistics grid,
 * with a result-limit indicator and a "not qualified" banner stacked above it. Assigning
 * StaffTileModel binds the grid to the model's Assignments list and subscribes to list,
 * qualification and limit events. Sorting, raising the limit or deleting an engagement template
 * writes the limit and a sort spec into the model, then asks View to reload. Drag-drop,
 * double-click and delete go through static helpers on AssignmentsView and SchedulingItemForm, and
 * reloads run later through BeginInvoke. Column setup maps model property names to database column
 * names through a lazily built static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.PracticeSchema;
using TelveTro;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Action = System.Action;


namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Implements ITranslator through PerformTranslation, which re-applies captions and label text
	/// when the UI culture changes.
	/// </summary>
	internal class AssignmentsGridWithResultLimitPanelControl : UserControl, ITranslator
	{
		/// <summary>
		/// Written only by the StaffTileModel setter; RefreshData later stores ResultLimit and
		/// ItemSort on this same instance before reloading.
		/// </summary>
		private StaffTileModel _staffTileModel;
		/// <summary>
		/// Shared by every instance and built on the first PropertyToColumnMap call, then reused.
		/// </summary>
		private static Dictionary<string, string> _propertyToColumnMap;

		/// <summary>
		/// Event handlers use View without a null check, so it must be assigned before the grid
		/// receives mouse, drag, selection or sort events.
		/// </summary>
		public AssignmentsView View { get; set; }

		public TelveTro.Common.Controls.Grid.CommonAccessGrid Grid => _grid;

		/// <summary>
		/// Used as the CommonGridSettings key and read in InitializeLayout: the value
		/// "ManageStaff.Assignments.LargeTilePanelGrids" shows every known column, while any other
		/// value shows only the starter columns.
		/// </summary>
		internal string GridSettingsKey { get; set; }

		public AssignmentsGridWithResultLimitPanelControl()
		{
			InitializeComponent();

			_notQualifiedPictureBox.Image = Loader.LoadImage("Information", TelveTro.Common.ResourceLoader.ImageTypes.Artwork);
			// Set before InitializeLayout can run, because that handler reads the key to choose
			// the visible columns.
			GridSettingsKey = "ManageStaff.Assignments.TilePanelGrids";
			_grid.ApplyStandardEffect();
			_grid.ApplySingleRowSelectEffect();
			_grid.ApplyReadOnlyEffect();
			// Deletes are turned on after the other grid effects; BeforeRowsDeleted decides
			// whether a delete actually happens.
			_grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
			_grid.DisplayLayout.ApplyColumnChooserEffect();
			// When the column chooser closes, View reloads so the newly chosen columns get their
			// data.
			_grid.ApplyColumnChooserOnCloseEffect(() =>
			{
				View.RefreshData(true);
			});
			// Extended auto-drag lets a selection start a drag, which raises SelectionDrag.
			_grid.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
			_grid.AfterSelectChange += _grid_AfterSelectChange;
		}

		/// <summary>
		/// Any click makes this grid View's selected grid. A right click on an assignment row
		/// selects that row alone if it was not already selected, so an existing multi-selection
		/// survives. It then becomes the active row. A right click anywhere else clears the
		/// selection.
		/// </summary>
		private void _grid_MouseDown(object sender, MouseEventArgs e)
		{
			View.SelectedGrid = Grid;
			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			// GetGridRowFromScreenPoint takes screen coordinates, so the cursor's screen position
			// is used rather than the client-relative e.X and e.Y.
			var row = _grid.GetGridRowFromScreenPoint(Cursor.Position.X, Cursor.Position.Y);
			if (row != null)
			{
				var assignment = row.ListObject as AssignmentModel;
				if (assignment != null)
				{
					if (!row.Selected)
					{
						_grid.Selected.Rows.Clear();
						row.Selected = true;
					}
					_grid.ActiveRow = row;
					return;
				}
			}

			_grid.Selected.Rows.Clear();
		}

		private void _grid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// The grid's own confirmation is suppressed because deletion is confirmed in the
			// schedule item dialog instead.
			e.DisplayPromptMsg = false;
			if (e.Rows.Length > 1)
			{
				MessageBox.Show(FindForm(), Strings.ManageStaff_AssignmentsView_AssignmentMultipleDeleteError, TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.Cancel = true;
				return;
			}

			// Exactly one row remains here; rows that are not AssignmentModel are never deleted.
			var row = e.Rows[0];
			if (row.ListObject is AssignmentModel model)
			{
				e.Cancel = !DeleteScheduleItem(model);
			}
			else
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Opens the schedule item dialog in delete mode and returns true only when it returns an
		/// id and the item is not an engagement template. For a template, the grid is not allowed
		/// to remove the row itself; the tile is reloaded through RefreshData instead, and the
		/// schedule item grid is refreshed with no key.
		/// </summary>
		private bool DeleteScheduleItem(AssignmentModel model)
		{
			// The integer key on the model is cast directly to the ScheduleItemType enum.
			var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;
			var args = new OpenScheduleItemArgs
			{
				ScheduleItemType = scheduleItemType,
				ScheduleItemKey = model.ScheduleItemKey,
				OpenMode = SchedulingItemForm.OpenMode.Delete,

				HideScheduleButton = true
			};
			var id = SchedulingItemForm.OpenScheduleItem(FindForm(), args);
			if (id != null)
			{
				if (scheduleItemType == ScheduleItemType.EngagementTemplate)
				{
					// engagement delete nukes whole staff list and limit changes
					RefreshData();
					View.RefreshScheduleItemGridData(null);
					return false;
				}
				View.RefreshScheduleItemGridData(model.ScheduleItemKey);
				return true;
			}

			return false;
		}

		private void _grid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			// Selecting in this grid clears View's selected controller, so View treats this grid
			// as the current selection source.
			View.SelectedGrid = Grid;
			View.SelectedController = null;
		}

		/// <summary>
		/// Holds the last row entered under the mouse. It is not cleared on leave, so the leave
		/// handler receives the most recent row, which may be null.
		/// </summary>
		[CanBeNull] private UltraGridRow RowUnderCursor { get; set; }

		private void _grid_MouseLeaveElement(object sender, UIElementEventArgs e)
		{
			AssignmentsView.AssignmentsMouseLeaveElementHandler(e, RowUnderCursor);
		}

		private void _grid_MouseEnterElement(object sender, UIElementEventArgs e)
		{
			// Only row elements update RowUnderCursor; entering cells or other child elements
			// leaves it unchanged.
			if (e.Element.GetType() != typeof(RowUIElement))
			{
				return;
			}
			RowUnderCursor = e.Element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
			if (RowUnderCursor == null)
			{
				return;
			}

			AssignmentsView.AssignmentsMouseEnterElementHandler(_grid, RowUnderCursor, View.ToolTipManager);
		}

		private void _grid_DragOver(object sender, DragEventArgs e)
		{
			// A drop is refused unless the drag data carries an UltraGridRow. Otherwise
			// AssignmentsView decides the effect for this staff tile.
			var row = AssignmentsView.GetDragData<UltraGridRow>(e);
			if (row == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			AssignmentsView.AssignmentsGridDragOverHandler(e, row, StaffTileModel);
		}

		private void _grid_SelectionDrag(object sender, CancelEventArgs e)
		{
			var selectedRows = _grid.Selected;
			if ((selectedRows != null) && (selectedRows.Rows.Count > 0))
			{
				// DoDragDrop blocks until the drop finishes; the DragDrop handler on the target
				// grid then handles the row.
				_grid.DoDragDrop(selectedRows.Rows[0], DragDropEffects.Move);  // drags the first of the selected rows
			}
		}

		/// <summary>
		/// Handles three cases. An assignment dropped on a row of its own grid is reranked. An
		/// assignment dropped on empty space or on another grid is reassigned to this tile's staff.
		/// A schedule item row is added as a new assignment. A deferred reload then follows.
		/// </summary>
		private void _grid_DragDrop(object sender, DragEventArgs e)
		{
			var rowForDrag = AssignmentsView.GetDragData<UltraGridRow>(e);
			if (rowForDrag == null)
			{
				return;
			}

			// DragEventArgs coordinates are in screen space. The result is null when the drop
			// lands below the last row.
			var targetRow = _grid.GetGridRowFromScreenPoint(e.X, e.Y);

			// Get all the information about the grids and staff this panel affects.
			var targetGrid = (UltraGrid)sender;
			var sourceGrid = (UltraGrid)rowForDrag.Band.Layout.Grid;
			var targetStaff = StaffTileModel;

			StaffTileModel droppedStaff = null;
			// Stays null if the dragged row is neither model type; the deferred block then only
			// refreshes the schedule item grid.
			int? selectedScheduleItemKey = null; // which item to select on the refresh

			if (rowForDrag.ListObject is AssignmentModel draggedModel)
			{
				droppedStaff = draggedModel.Staff;
				selectedScheduleItemKey = draggedModel.ScheduleItemKey;

				if ((targetGrid == sourceGrid) && (targetRow != null))
				{
					AssignmentsView.RerankAssignmentForOneStaff(this, sourceGrid, targetRow, draggedModel, rowForDrag);
				}
				else
				{
					var assignmentUnderDrop = targetRow?.ListObject as AssignmentModel;
					// AssignmentUnderDrop could be null, but the function will still work
					AssignmentsView.ReassignAmongDiffererentStaff(this, draggedModel, assignmentUnderDrop, StaffTileModel);
				}
			}
			else if (rowForDrag.ListObject is ScheduleItemModelWithHours draggedScheduleItem)
			{
				selectedScheduleItemKey = draggedScheduleItem.ScheduleItemKey;
				AssignmentsView.AcceptDroppedSchedulItem(this, targetRow, targetStaff, draggedScheduleItem);
			}

			// Deferred until the drag-drop event has finished. The target staff is reloaded and
			// the dropped item reselected. For example, dragging from staff A's tile to staff B's
			// reloads B with the row selected, then reloads A because the dropped staff differs
			// from the target. The schedule item grid is refreshed last.
			BeginInvoke(new Action(() =>
			{
				if ((targetStaff != null) && selectedScheduleItemKey.HasValue)
				{
					View.LoadAssignments(targetStaff, () =>
					{
						SelectRow(targetGrid, selectedScheduleItemKey.Value);
					});
				}
				if ((droppedStaff != null) && (targetStaff != droppedStaff))
				{
					View.LoadAssignments(droppedStaff);
				}

				View.RefreshScheduleItemGridData(null);
			}));
		}

		/// <summary>
		/// Clears the selection, then activates and selects the first band-0 row whose assignment
		/// has the given key. If no row matches, nothing stays selected.
		/// </summary>
		private static void SelectRow([NotNull] UltraGrid grid, int selectedScheduleItemKey)
		{
			grid.Selected.Rows.Clear();
			var selectedRow = grid.GetRowsAndModels<AssignmentModel>(0)
				.Where(rowAndModel => rowAndModel.Item2.ScheduleItemKey == selectedScheduleItemKey)
				.Select(rowAndModel => rowAndModel.Item1)
				.FirstOrDefault();
			if (selectedRow != null)
			{
				grid.ActiveRow = selectedRow;
				selectedRow.Selected = true;
			}
		}

		#region Initialize Layout and Rows
		private void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Draws the type icon in the ScheduleItemTypeKey column for each row.
			AssignmentsView.SetScheduleItemIcon(e, "ScheduleItemTypeKey", false);
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Grid settings are detached while columns are configured and reattached with
			// GridSettingsKey at the end of this handler.
			_grid.GridSettings = null;

			var band = e.Layout.Bands[0];

			band.Override.AllowColSizing = AllowColSizing.Free;
			band.Override.ColumnSizingArea = ColumnSizingArea.EntireColumn;
			band.ApplyTransparentTextEffect("ScheduleItemTypeKey");
			_grid.ApplyHashTotalEffect();

			band.Override.AllowColSizing = AllowColSizing.Free;
			band.Override.ColumnSizingArea = ColumnSizingArea.EntireColumn;
			band.Override.TipStyleCell = TipStyle.Hide;
			// External sorting means the grid does not reorder rows itself; AfterSortChange
			// reloads the data in the new order.
			band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

			/* these items always appear at the beginning in the order appropriate to the setting */
			var starterColumns = new string[]
			{
				"UserRank",
				"ScheduleItemTypeKey", // row header
				"ClientSort",
				"Description",
				"AssignedHoursText"
			};

			// Turn on summaries and select columns
			e.Layout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;

			// Unknown columns are hidden and removed from the chooser. Known columns leave
			// ConfigureScheduleItemColumn hidden but still offered, and the second test un-hides
			// them for the large-tile key or for starter columns. In a small tile, RemainingHours
			// stays hidden but can be chosen; in a large tile it shows. AssignedHours is excluded
			// from the chooser, so it stays hidden either way.
			foreach (var column in band.Columns)
			{
				if (!ConfigureScheduleItemColumn(column))
				{
					column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					column.Hidden = true;
				}
				if ((GridSettingsKey == "ManageStaff.Assignments.LargeTilePanelGrids") || starterColumns.Contains(column.Key))
				{
					column.Hidden = column.ExcludeFromColumnChooser == ExcludeFromColumnChooser.True;
				}
			}
			
			// Starter columns are placed first in the listed order, whatever order the data source
			// gives them.
			band.Columns.SetColumnVisibleOrder(starterColumns);
			band.ApplyBooleanCheckImageColumnEffect();

			// Rows are sorted by UserRank ascending by default; the second argument is the
			// descending flag.
			band.SortedColumns.Add("UserRank", false);
			_grid.GridSettings = new CommonGridSettings(GridSettingsKey);

			TranslateGridColumns();
		}

		/// <summary>
		/// Does nothing before the layout has a band. The Description caption comes from the entity
		/// caption for the current UI culture; every other column goes through
		/// GridColumnCaptionSetter.
		/// </summary>
		private void TranslateGridColumns()
		{
			if (_grid.DisplayLayout.Bands.Count <= 0)
			{
				return;
			}
			foreach (var column in _grid.DisplayLayout.Bands[0].Columns)
			{
				if (column.Key == "Description")
				{
					column.Header.Caption = DesktopEntityExtensions.GetCaption(TelveTro.Common.Formatter.CurrentUICulture, "Schedule_Item", (string)ScheduleItemEntity.Description);
				}
				else
				{
					GridColumnCaptionSetter.SetCaption(column);
				}
			}
		}

		/// <summary>
		/// Opens the assignment's schedule item in the dialog's default mode. A non-null id means
		/// the record was saved, and the reload is deferred until the double-click event has
		/// finished. The wait cursor is reset after the dialog closes, whatever the result.
		/// </summary>
		private void _grid_DoubleClick(object sender, DoubleClickRowEventArgs oldEventArgs)
		{
			var row = oldEventArgs.Row;
			if (row == null)
			{
				return;
			}

			// open the record
			if (row.ListObject is AssignmentModel model)
			{
				Cursor = Cursors.WaitCursor;
				var args = new OpenScheduleItemArgs
				{
					ScheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey,
					ScheduleItemKey = model.ScheduleItemKey,
				};
				var id = SchedulingItemForm.OpenScheduleItem(FindForm(), args);
				if (id != null)
				{
					BeginInvoke(new Action(() =>
					{
						// reload assignments if the record was saved
						View.LoadAssignments(StaffTileModel);
						View.RefreshScheduleItemGridData(null);
					}));
				}
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the new header sort to the model and reloads, since external sorting leaves row
		/// order to the data load.
		/// </summary>
		private void _grid_AfterSortChange(object sender, BandEventArgs e)
		{
			RefreshData();
		}

		#endregion


		#region Property tranlation for scheduling item task assignments

		/// <summary>
		/// Maps a model property name to its database column name, or returns null when the name is
		/// unknown. ScheduleItemTypeKey and Image map to the same column.
		/// </summary>
		public static string PropertyToColumnMap(string propertyName)
		{
			if (_propertyToColumnMap == null)
			{
				_propertyToColumnMap = new Dictionary<string, string>
				{
					{ "ScheduleItemTypeKey", (string)ScheduleItemEntity.ScheduleItemTypeKey },
					{ "Image", (string)ScheduleItemEntity.ScheduleItemTypeKey },
					{ "Description", (string)ScheduleItemEntity.Description },
					{ "ClientId", "client_id" },
					{ "ClientSort", Fields.GalsaVelscription.Name },
					{ "BudgetedHours", (string)ScheduleItemEntity.BudgetedHours },
					{ "PriorityDescription", Fields.PriorityDescription.Name },
					{ "TrackingDescription", Fields.TrackingDescriptionDescription.Name },
					{ "TargetStartDateLocal", (string)ScheduleItemEntity.TargetStartDateUtc },
					{ "TargetCompleteDateLocal", (string)ScheduleItemEntity.TargetCompleteDateUtc },
					{ "ActivityId", Fields.ActivityId.Name },
					{ "ActivityDescription", Fields.ActivityDescription.Name },
					{ "ScheduleItemTypeDescription", "schedule_item_type_description" },
					{ "EngagementDescription", Fields.EngagementDescription.Name },
					{ "EngagementId", Fields.EngagementTemplateEngagementTemplateId.Name },
					{ "InWorkQueue", Fields.StaffAssignmentMethodKey.Name },
					{ "StaffQualificationsFilterDescription", Fields.StaffQualificationsFilterDescription.Name },
					{ "AssignedStaffList", Fields.AssignedStaffList.Name },
					{ "AssignedStaffIdList", Fields.AssignedStaffIdList.Name },
					{ "Note", Fields.ScheduleItemNote.Name },
					{ "ProjectNumber", Fields.ProjectNumber.Name },
					{ "ProjectDescription", Fields.ProjectDescription.Name },
					{ "RemainingHours", Fields.RemainingHours.Name },
					{ "TaskProjectNumber", "task__project_number" },
					{ "UserRank", Fields.ScheduleItemAssignmentActiveRank.Name },
					{ "ScheduledHours", Fields.ScheduleEntryScheduledWithinRange.Name },
					{ "UnscheduledHours", "unscheduled_hours" },
					{ "CompletionOrder", Fields.CompletionOrder.Name },
					{ "ClientComplexity", Fields.Complexity.Name },
				};
			}
			// Callers fall back to the original name when this returns null.
			return _propertyToColumnMap.TryGetValue(propertyName, out var mapped) ? mapped : null;
		}

		/// <summary>
		/// Configures a column with the appropriate size, alignment, summaries, visibility, etc.
		/// </summary>
		/// <returns>
		/// a bool that indicates whether the column is a known schedule item column
		/// </returns>
		public static bool ConfigureScheduleItemColumn([NotNull] UltraGridColumn column)
		{
			// Returns false only when no branch matches; branches that hide a column still return
			// true. Every column starts hidden, and the key is matched after mapping. For example,
			// "UserRank" maps to the active-rank field, hits the empty branch, returns true, and
			// is un-hidden later as a starter column.
			var additionalConfigurationNeeded = true;
			column.Hidden = true; // assume not showing, in case we don't match cases below 

			// Get the mapped column name, so we can configure based on either db column or model property names
			var mappedKey = PropertyToColumnMap(column.Key) ?? column.Key;

			// The icon column is fixed at 20 pixels and has no caption text.
			if (mappedKey == (string)ScheduleItemEntity.ScheduleItemTypeKey)
			{
				column.Width = 20;
				column.MinWidth = 20;
				column.Header.Caption = string.Empty;
				column.CellAppearance.TextHAlign = HAlign.Center;
			}
			else if (mappedKey == ScheduleItemEntity.Description.ColumnName)
			{
				column.Width = 130;
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.ScheduleItemAssignmentActiveRank.Name)
			{
			}
			else if (mappedKey == "client_id")
			{
				column.Width = 75;
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.GalsaVelscription.Name)
			{
				column.Width = 130;
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.Complexity.Name)
			{
				column.Width = 75;
				column.CellAppearance.TextHAlign = HAlign.Right;
			}
			else if (mappedKey == Fields.PriorityDescription.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.TrackingDescriptionDescription.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == (string)ScheduleItemEntity.TargetStartDateUtc)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == (string)ScheduleItemEntity.TargetCompleteDateUtc)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.ActivityId.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.ActivityDescription.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == "schedule_item_type_description")
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
				// Each call creates its own editor, whose data filter translates the type
				// description shown in the cell.
				var ultraTextEditor = new UltraTextEditor();
				ultraTextEditor.DataFilter = new ManageProjects.TranslationDataFilter();
				column.EditorComponent = ultraTextEditor;
			}
			else if (mappedKey == Fields.EngagementDescription.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.EngagementTemplateEngagementTemplateId.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.AssignedStaffList.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.AssignedStaffIdList.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.StaffAssignmentMethodKey.Name)
			{
				column.Width = 90;
			}
			else if (mappedKey == Fields.StaffQualificationsFilterDescription.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
				column.Width = 105;
			}
			else if (mappedKey == Fields.ScheduleItemNote.Name)
			{
				column.CellAppearance.TextHAlign = HAlign.Left;
			}
			else if (mappedKey == Fields.ProjectNumber.Name)
			{
				column.SortIndicator = SortIndicator.None;
				column.CellAppearance.TextHAlign = HAlign.Right;
			}
			else if (mappedKey == Fields.ProjectDescription.Name)
			{
			}
			else if (mappedKey == "AssignedHoursText")
			{
				column.CellAppearance.TextHAlign = HAlign.Right;
				// The "totals" summary is added once per band, so running the layout again does
				// not duplicate it.
				if (!column.Band.Summaries.Exists("totals"))
				{
					var summary = column.Band.Summaries.Add("totals", SummaryType.Custom, new AssignedHoursSummaryCalculator(), column, SummaryPosition.UseSummaryPositionColumn, column);
					summary.Appearance.TextHAlign = HAlign.Right;
				}
			}
			else if (mappedKey == Fields.RemainingHours.Name)
			{
				column.Width = 55;
				column.CellAppearance.TextHAlign = HAlign.Right;
				// Remaining hours get a column calculator and a hash-total summary added to the
				// band's summaries.
				column.SetColumnCalculatorHours(ScheduleItemBudgetRemainingEntryEntity.Hours);
				column.AddColumnHashHours(ScheduleItemBudgetRemainingEntryEntity.Hours, column.Band.Summaries);
			}
			else if (mappedKey == "task__project_number")
			{
				column.Hidden = true;
				column.CellAppearance.TextHAlign = HAlign.Right;
			}
			else if (mappedKey == "AssignedHours")
			{
				column.Hidden = true;
				column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
			}
			else if (mappedKey == Fields.BudgetedBasedOnTasks.Name)
			{
				column.Hidden = true;
				column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
			}
			else if (mappedKey == Fields.CompletionOrder.Name)
			{
				column.Hidden = true;
				column.CellAppearance.TextHAlign = HAlign.Right;
			}
			else
			{
				additionalConfigurationNeeded = false;
			}
			return additionalConfigurationNeeded;
		}

		/// <summary>
		/// The value must be non-null because it is dereferenced right away. Each assignment
		/// rebinds the grid, sets the banner and limit panel visibility, and subscribes this
		/// control to the model's and the panel's events.
		/// </summary>
		public StaffTileModel StaffTileModel
		{
			get { return _staffTileModel; }
			set
			{
				_staffTileModel = value;
				_grid.DataSource = value.Assignments;
				UpdateResultLimitPanelVisibility(value.Assignments);
				_notQualifiedPanel.Visible = !value.IsQualifiedStaff;
				// The handler reads the field rather than value, so it uses whichever model is
				// current when the event fires.
				_staffTileModel.IsQualifiedStaffChanged += delegate
				{
					_notQualifiedPanel.Visible = !_staffTileModel.IsQualifiedStaff;
				};
				value.Assignments.ListChanged += Assignments_ListChanged;
				_resultsResultLimitIndicatorPanel.ResultLimitIncreased += _resultsResultLimitIndicatorPanel_ResultLimitIncreased;
			}
		}

		/// <summary>
		/// Turns a grid column key into a sort column for GetSortElements. For example,
		/// "ClientSort" becomes the mapped field name. "AssignedHoursText" has no map entry, so it
		/// is special-cased to the assignment's assigned-hours column.
		/// </summary>
		private static string translate(string s)
		{
			s = PropertyToColumnMap(s) ?? s;
			if (s == "AssignedHoursText")
			{
				return (string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentAssignedHours;
			}
			return s;
		}

		#endregion

		/// <summary>
		/// Stores the panel's current limit and the grid's sort on the model before calling
		/// LoadAssignments, so the reload uses both.
		/// </summary>
		private void RefreshData()
		{
			_staffTileModel.ResultLimit = _resultsResultLimitIndicatorPanel.ResultLimit;
			var itemSort = _grid.DisplayLayout.Bands[0].SortedColumns.GetSortElements(translate, null, (string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey);
			_staffTileModel.ItemSort = itemSort;
			View.LoadAssignments(_staffTileModel);
		}

		private void UpdateResultLimitPanelVisibility(BindingList<AssignmentModel> assignments)
		{
			// The banner shows when the row count reaches the limit. With a limit of 50, it shows
			// at 50 rows and hides at 49.
			_resultsResultLimitIndicatorPanel.Visible = assignments.Count >= _resultsResultLimitIndicatorPanel.ResultLimit;
		}

		/// <summary>
		/// Any add, remove or reset of the bound list re-checks the limit banner.
		/// </summary>
		private void Assignments_ListChanged(object sender, ListChangedEventArgs e)
		{
			UpdateResultLimitPanelVisibility(_staffTileModel.Assignments);
		}

		private void _resultsResultLimitIndicatorPanel_ResultLimitIncreased(object sender, EventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Re-applies column captions, the banner label text and the grid row tool tip after a
		/// culture change.
		/// </summary>
		public void PerformTranslation()
		{
			TranslateGridColumns();
			_notQualifiedLabel.Text = Strings.ManageStaff_StaffHoursToolTip_NotQualifiedForSelectedItem;
			ScheduleItemUrgentTabControl.ResetGridRowToolTip(Grid);
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultsResultLimitIndicatorPanel;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
		private System.Windows.Forms.Panel _notQualifiedPanel;
		private System.Windows.Forms.Label _notQualifiedLabel;
		private System.Windows.Forms.PictureBox _notQualifiedPictureBox;

		/// <summary>
		/// Only the designer components container is disposed here; child controls are disposed by
		/// the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docking follows the order of Controls.Add: the last-added limit panel docks at the top,
		/// the not-qualified panel sits below it, and the grid fills the rest. Changing the order
		/// of the Add calls changes this stacking. The limit panel starts hidden until
		/// UpdateResultLimitPanelVisibility runs.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this._resultsResultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._notQualifiedPanel = new System.Windows.Forms.Panel();
			this._notQualifiedLabel = new System.Windows.Forms.Label();
			this._notQualifiedPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			this._notQualifiedPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._notQualifiedPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _resultsResultLimitIndicatorPanel
			// 
			this._resultsResultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
			this._resultsResultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._resultsResultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 0);
			this._resultsResultLimitIndicatorPanel.Name = "_resultsResultLimitIndicatorPanel";
			this._resultsResultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultsResultLimitIndicatorPanel.Size = new System.Drawing.Size(484, 23);
			this._resultsResultLimitIndicatorPanel.TabIndex = 0;
			this._resultsResultLimitIndicatorPanel.Visible = false;
			// 
			// _grid
			// 
			this._grid.AllowDrop = true;
			this._grid.DisplayLayout.MaxColScrollRegions = 1;
			this._grid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
			appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._grid.DisplayLayout.Override.RowAppearance = appearance2;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(0, 46);
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size(484, 178);
			this._grid.TabIndex = 2;
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._grid_InitializeRow);
			this._grid.SelectionDrag += new System.ComponentModel.CancelEventHandler(this._grid_SelectionDrag);
			this._grid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this._grid_BeforeRowsDeleted);
			this._grid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._grid_DoubleClick);
			this._grid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this._grid_AfterSortChange);
			this._grid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this._grid_MouseEnterElement);
			this._grid.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this._grid_MouseLeaveElement);
			this._grid.DragDrop += new System.Windows.Forms.DragEventHandler(this._grid_DragDrop);
			this._grid.DragOver += new System.Windows.Forms.DragEventHandler(this._grid_DragOver);
			this._grid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
			// 
			// _notQualifiedPanel
			// 
			this._notQualifiedPanel.BackColor = System.Drawing.SystemColors.Info;
			this._notQualifiedPanel.Controls.Add(this._notQualifiedLabel);
			this._notQualifiedPanel.Controls.Add(this._notQualifiedPictureBox);
			this._notQualifiedPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._notQualifiedPanel.Location = new System.Drawing.Point(0, 23);
			this._notQualifiedPanel.Name = "_notQualifiedPanel";
			this._notQualifiedPanel.Size = new System.Drawing.Size(484, 23);
			this._notQualifiedPanel.TabIndex = 1;
			// 
			// _notQualifiedLabel
			// 
			this._notQualifiedLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this._notQualifiedLabel.Location = new System.Drawing.Point(20, 0);
			this._notQualifiedLabel.Name = "_notQualifiedLabel";
			this._notQualifiedLabel.Size = new System.Drawing.Size(200, 23);
			this._notQualifiedLabel.TabIndex = 0;
			this._notQualifiedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _notQualifiedPictureBox
			// 
			this._notQualifiedPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._notQualifiedPictureBox.Location = new System.Drawing.Point(0, 0);
			this._notQualifiedPictureBox.Name = "_notQualifiedPictureBox";
			this._notQualifiedPictureBox.Padding = new System.Windows.Forms.Padding(3, 3, 2, 0);
			this._notQualifiedPictureBox.Size = new System.Drawing.Size(20, 23);
			this._notQualifiedPictureBox.TabIndex = 1;
			this._notQualifiedPictureBox.TabStop = false;
			// 
			// AssignmentsGridWithResultLimitPanelControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Controls.Add(this._notQualifiedPanel);
			this.Controls.Add(this._resultsResultLimitIndicatorPanel);
			this.Name = "AssignmentsGridWithResultLimitPanelControl";
			this.Size = new System.Drawing.Size(484, 224);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			this._notQualifiedPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._notQualifiedPictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}

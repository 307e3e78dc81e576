/*
 * Holds the state behind one staff member's tile: a bound list of assignments, an hours total kept
 * in step by that list's change events, a qualified flag with its display text, and a tile size
 * that is reported to the parent TileViewModel instead of through PropertyChanged. Save turns
 * pending rank edits into Schedule_Item_Assignment key and rank rows.
 * CreateRowsForRankModification loads and rewrites ranks for ranked assignments, dirty unranked
 * ones are appended as new rows, and the whole set goes to DataService.Update, so DataService must
 * be assigned first. MergeAssignmentModels reloads the list, and Reassign moves one assignment
 * between two tiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.Misc;
using JetBrains.Annotations;
using static TelveTro.PracticeSchema.Entities;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Tile for one staff member. AssignedHours is kept as a total driven by Assignments list
	/// events.
	/// </summary>
	[DebuggerDisplay("{Description}, {Assignments.Count} Assignments")]
	public class StaffTileModel : INotifyPropertyChanged
	{
		private TileState _staffTileModelState = TileState.Normal;
		private bool _isQualifiedStaff;
		private decimal _assignedHours;

		public TileState StaffTileModelState
		{
			get => _staffTileModelState;
			set
			{
				// Equal values return early, so the parent hears only real changes, together with
				// the previous state.
				if (_staffTileModelState == value)
				{
					return;
				}

				var oldValue = _staffTileModelState;
				_staffTileModelState = value;
				Parent?.OnStaffModelPropertyChanged("State", oldValue, this);
			}
		}

		public event EventHandler IsQualifiedStaffChanged;

		public bool IsQualifiedStaff
		{
			get => _isQualifiedStaff;
			set
			{
				if (value == _isQualifiedStaff)
				{
					return;
				}

				_isQualifiedStaff = value;
				IsQualifiedStaffChanged?.Invoke(this, EventArgs.Empty);
				// Both names are raised because the display text is derived from the flag.
				OnPropertyChanged(nameof(IsQualifiedStaff), nameof(IsQualifiedDisplayText));
			}
		}

		public string IsQualifiedDisplayText
		{
			get
			{
				if (!IsQualifiedStaff)
				{
					return SetupStrings.GroupByWeekStaffModel_NotQualified;
				}

				return SetupStrings.GroupByWeekStaffModel_Qualified;
			}
		}

		public IEnumerable<SortElement> ItemSort { get; set; }

		public int ResultLimit
		{
			get
			{
				return _resultLimit;
			}
			set
			{
				_resultLimit = value;
			}
		}

		/// <summary>
		/// Read from the firm settings once, when the tile is constructed; later setting changes do
		/// not reach existing tiles.
		/// </summary>
		private int _resultLimit = FirmSettings.Instance.ResultLimit;

		public StaffTileModel(int staffKey, string description)
		{
			StaffKey = staffKey;
			Description = description;
			Assignments = new BindingList<AssignmentModel>();
			Assignments.ListChanged += Assignments_ListChanged;

			// Defaults to active rank, then key. TileViewModel.MergeStaffModels copies an existing
			// tile's ItemSort onto its replacement, so this default only applies to staff not
			// already shown.
			ItemSort = new[]
			{
				new SortElement((string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentActiveRank, true),
				new SortElement((string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, true)
			};
		}

		/// <summary>
		/// ItemAdded, ItemDeleted and Reset change the total. The removed item is gone by
		/// ItemDeleted, so the total is summed again from the remaining items. Item edits leave
		/// AssignedHours unchanged.
		/// </summary>
		private void Assignments_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				// The new item is already in the list at NewIndex, so only its hours are added.
				AssignedHours += Assignments[e.NewIndex].AssignedHours;
			}
			else if (e.ListChangedType == ListChangedType.ItemDeleted)
			{
				AssignedHours = Assignments.Sum(assignment => assignment.AssignedHours);
			}
			else if (e.ListChangedType == ListChangedType.Reset)
			{
				// Clear raises Reset, so MergeAssignmentModels zeroes the total before its Adds
				// rebuild it item by item.
				AssignedHours = 0;
			}
		}

		public int StaffKey { get; private set; }

		public string Description { get; private set; }

		public TileViewModel Parent { get; set; }

		public BindingList<AssignmentModel> Assignments { get; private set; }

		public TelveTro.Common.DataService.ICommonDataService DataService { get; set; }

		public string Error { get; set; }

		public void CreateRowsForRankModification(DataSet updateSet)
		{
			// The sort works on a copy, so the bound Assignments list and its UI order are left
			// untouched.
			var assignments = Assignments.ToList();

			// Make sure to keep the ordering consistent with the SortElement collection used to populate Assignments
			assignments.Sort((x, y) =>
			{
				// Example: ranks 2, none (key 5), 1, none (key 3) sort to 1, 2, then key 3, then
				// key 5.
				if (x.UserRank.HasValue && y.UserRank.HasValue)
				{
					return x.UserRank.Value.CompareTo(y.UserRank.Value);
				}

				if (!x.UserRank.HasValue && !y.UserRank.HasValue)
				{
					return x.ScheduleItemAssignmentKey.CompareTo(y.ScheduleItemAssignmentKey);
				}

				// Sort values before null
				return x.UserRank.HasValue ? -1 : 1;
			});

			// Only ranked assignments are passed, as pairs of assignment key and current database
			// rank, in the sorted order; the result is looked up by assignment key below.
			var rankChanges = AssignmentRankCalculator.AdjustDatabaseRanks(assignments.Where(assignment => assignment.UserRank.HasValue)
				.Select(assignment => new KeyValuePair<int, int>(assignment.ScheduleItemAssignmentKey, assignment.DatabaseRank)));

			// Fetches only the key and rank columns of the rows whose ranks change, so the merged
			// rows match the schema that Save creates.
			var scheduleEntryAssignments = DataService.QueryTable(
				"Schedule_Item_Assignment",
				ScheduleItemAssignment.DropAllBut(ScheduleItemAssignmentKey, ScheduleItemAssignmentRank)
				.Restrict(
					ScheduleItemAssignmentKey.In(rankChanges.Select(change => new Expression(change.Key)))));

			updateSet.Merge(scheduleEntryAssignments);

			foreach (var row in updateSet.Tables["Schedule_Item_Assignment"].AsEnumerable())
			{
				// Rows whose key has no entry in rankChanges, such as rows added earlier, keep
				// their rank.
				if (rankChanges.TryGetValue((int)row[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey], out var newRank))
				{
					row[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = newRank;
				}
            }
		}

		public bool Save()
		{
			// Cleared up front so a successful save leaves no message from an earlier failure.
			Error = null;

			var updateSet = new DataSet { Locale = CultureInfo.InvariantCulture };
			// Creates the Schedule_Item_Assignment table with just the key and rank columns;
			// CreateRowsForRankModification depends on that table being there.
			ScheduleItemAssignmentEntity.Instance.FillSchema(
				updateSet,
				ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey,
				ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank);
			var scheduleItemAssignmentTable = updateSet.Tables["Schedule_Item_Assignment"];

			CreateRowsForRankModification(updateSet);

			// ModifyAssignmentRank won't let you change the rank to 0.  If they need to add an assignment to the end of the list,
			// we need to add a row directly to the DataTable.
			foreach (var assignment in Assignments.Where(x => x.UserRankDirty && !x.UserRank.HasValue))
			{
				var row = scheduleItemAssignmentTable.NewRow();
				row[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = assignment.ScheduleItemAssignmentKey;
				row[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = assignment.DatabaseRank;
				scheduleItemAssignmentTable.Rows.Add(row);

				// Calling AcceptChanges overrides whatever the SProc set as the rank on the row.  Changing the rank immediately
				// after AcceptChanges won't set the table to database edit state.  This is what we want, because we're depending
				// on the SProc to calculate the next rank for us.
				row.AcceptChanges();
				row[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = 999999999;
			}

			// On errors, Error holds the first row error and false is returned, leaving the caller
			// to show it.
			var result = DataService.Update(scheduleItemAssignmentTable.DataSet);
			if (result.HasErrors)
			{
				Error = DataSetTools.GetFirstError(result);
				return false;
			}

			return true;
		}

		public void MergeAssignmentModels([NotNull] DataTable assignmentDataTable)
		{
			// The Reset from Clear zeroes AssignedHours, and each following Add adds its hours
			// back.
			Assignments.Clear();

			foreach (var assignmentModel in AssignmentsData.CreateStaffAssignmentModels(this, assignmentDataTable))
			{
				Assignments.Add(assignmentModel);
			}
		}

		public static void Reassign([NotNull] StaffTileModel fromStaff, [NotNull] StaffTileModel toStaff, [NotNull] AssignmentModel assignmentToBeReassigned, [CanBeNull] AssignmentModel insertAfterAssignment)
		{
			// Remove and Add raise ItemDeleted and ItemAdded, so both tiles' AssignedHours update
			// before the rank is touched.
			fromStaff.Assignments.Remove(assignmentToBeReassigned);
			toStaff.Assignments.Add(assignmentToBeReassigned);
			assignmentToBeReassigned.Staff = toStaff;

			// With an anchor that has a rank, the moved assignment takes that rank; otherwise its
			// rank is cleared.
			if (insertAfterAssignment != null && insertAfterAssignment.UserRank.HasValue)
			{
				assignmentToBeReassigned.ModifyRank(insertAfterAssignment.UserRank.Value);
			}
			else
			{
				assignmentToBeReassigned.ClearRank();
			}
		}

		public decimal AssignedHours
		{
			get => _assignedHours;
			set
			{
				// There is no equality check, so every assignment, including the event handlers'
				// recalculations, raises PropertyChanged.
				_assignedHours = value;
				OnPropertyChanged(nameof(AssignedHours));
			}
		}

		public string StaffId { get; set; }

		/// <summary>
		/// Database level graded scale user ID
		/// </summary>
		public string StaffLevelId { get; set; }

		public string SupervisorId { get; set; }

		public string SupervisorDescription { get; set; }

		public decimal TargetHours { get; set; }

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises one event per name, in the order given, and does nothing when nobody is
		/// subscribed.
		/// </summary>
		private void OnPropertyChanged([NotNull] params string[] propertyNames)
		{
			if (PropertyChanged != null)
			{
				foreach (var propertyName in propertyNames)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
		#endregion //INotifyPropertyChanged Members
	}

	public static class StaffTileModelExtensionMethods
	{
		[NotNull]
		public static IEnumerable<AssignmentModel> GetAssignments(
			[NotNull] this StaffTileModel staffTileModel, [NotNull] string assignmentDescription)
		{
			// Compares descriptions exactly, with case, using ordinal comparison. Where is
			// evaluated lazily, so the result reflects the list at the time it is enumerated.
			return staffTileModel.Assignments.Where(
				assignment => assignment.Description.Equals(assignmentDescription, StringComparison.Ordinal));
		}
	}
}

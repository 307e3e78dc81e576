/*
 * Models one schedule item assigned to a staff member and keeps a per-staff priority order through
 * nullable user ranks. Each ranking method collects the ranked assignments of the owning
 * StaffTileModel and sorts them into a linked list. It then moves this item's node and renumbers
 * the whole list from one, so any gaps between earlier ranks close. An item with no rank, or with
 * the DatabaseRankUnranked sentinel, reads as a null UserRank. Setting UserRank raises
 * PropertyChanged, so one rank move notifies every sibling that gets renumbered.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;

    using TelveTro.Common;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.Practice.Resources;
    using JetBrains.Annotations;

    [DebuggerDisplay("'{Description}', User Rank: {UserRank}, sia_KEY: {ScheduleItemAssignmentKey}, si_KEY: {ScheduleItemKey}")]
    public class AssignmentModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Sentinel rank value; UserRank reports an underlying value equal to it as null, so such
        /// items are left out of every ranking list.
        /// </summary>
        public const int DatabaseRankUnranked = 999999999;

        private int _databaseRank;
        private int? _userRank;

        public AssignmentModel(
            int scheduleItemKey,
            string description,
            StaffTileModel staff,
            int scheduleItemAssignmentKey)
        {
            ScheduleItemKey = scheduleItemKey;
            Description = description;
            Staff = staff;
            ScheduleItemAssignmentKey = scheduleItemAssignmentKey;
        }

        [NotNull]
        public StaffTileModel Staff { get; set; }

        public int? TaskCount { get; set; }


        /// <summary>
        /// When hours are budgeted from tasks, the text combines the task count and
        /// AssignedHoursCore through a resource format. Otherwise it is AssignedHours alone, which
        /// then equals AssignedHoursCore. Both paths format with the scale of the assignment-hours
        /// column.
        /// </summary>
        public string AssignedHoursText
        {
            get
            {
                return !this.BudgetedBasedOnTasks ?
                    Formatter.FormatNumber(
                        this.AssignedHours,
                        Formatter.CurrentCulture,
                        ScheduleItemAssignmentEntity.ScheduleItemAssignmentAssignedHours.Scale) :
                    StringFormatter.Format(
                        Strings.ManageStaff_AssignedHoursText,
                        Formatter.FormatInteger(this.TaskCount, Formatter.CurrentCulture, true),
                        Formatter.FormatNumber(
                            this.AssignedHoursCore,
                            Formatter.CurrentCulture,
                            ScheduleItemAssignmentEntity.ScheduleItemAssignmentAssignedHours.Scale));
            }
        }

        public int? TaskProjectNumber { get; set; }

        /// <summary>
        /// Zero for task-budgeted items; AssignedHoursCore keeps the stored hours either way.
        /// </summary>
        public decimal AssignedHours
        {
            get
            {
                return this.BudgetedBasedOnTasks
                    ? 0.00M
                    : this.AssignedHoursCore;
            }
        }

        public decimal AssignedHoursCore { get; set; }

        public bool BudgetedBasedOnTasks { get; set; }

        public int? ProjectNumber { get; set; }

        public string ProjectDescription { get; set; }

        public int ScheduleItemAssignmentKey { get; set; }

        public int ScheduleItemKey { get; private set; }
        [NotNull]
        public string Description { get; private set; }
        public decimal BudgetedHours { get; set; }
        [CanBeNull]
        public string ClientId { get; set; }
        [CanBeNull]
        public string ClientSort { get; set; }
        [CanBeNull]
        public int? ClientComplexity { get; set; }

        /// <summary>
        /// Held apart from UserRank; nothing in this class copies a value between the two.
        /// </summary>
        public int DatabaseRank
        {
            get
            {
                return this._databaseRank;
            }

            set
            {
                this._databaseRank = value;
            }
        }
        [CanBeNull]
        public string PriorityDescription { get; set; }
        [CanBeNull]
        public string TrackingDescription { get; set; }
        public DateTime? TargetStartDateLocal { get; set; }
        public DateTime? TargetCompleteDateLocal { get; set; }
        [CanBeNull]
        public string ActivityId { get; set; }
        [CanBeNull]
        public string ActivityDescription { get; set; }
        [NotNull]
        public string EngagementId { get; set; }
        [NotNull]
        public string EngagementDescription { get; set; }
        [NotNull]
        public string Note { get; set; }
        [NotNull]
        public string AssignedStaffList { get; set; }

        [NotNull]
        public string AssignedStaffIdList { get; set; }

        /// <summary>
        /// Becomes true only when an existing underlying rank is replaced by null, for example
        /// through ClearRank or RankLower on the last item. Nothing in this class resets it.
        /// </summary>
        public bool UserRankDirty { get; private set; }

        public int? UserRank
        {
            get
            {
                // Both an empty field and the sentinel read as null, so a stored 999999999 makes
                // the item unranked.
                return this._userRank.HasValue && this._userRank.Value != DatabaseRankUnranked
                    ? (int?)this._userRank.Value
                    : null;
            }

            set
            {
                // The check uses the raw field, so clearing a sentinel value also marks the item
                // dirty, while assigning a new number never does.
                if (this._userRank.HasValue && !value.HasValue)
                {
                    this.UserRankDirty = true;
                }

                this._userRank = value;
                // Raised on every assignment, even when the value is unchanged, so UpdateRanks
                // notifies each item it renumbers.
                this.OnPropertyChanged("UserRank");
            }
        }

        public int ScheduleItemTypeKey { get; set; }
        public bool AllowedInWorkQueue
        {
            get
            {
                // Only the three listed types are kept out of the work queue; any other key is
                // allowed, including one with no named enum member.
                var type = (ScheduleItemType)this.ScheduleItemTypeKey;
                return type != ScheduleItemType.ScheduleAdjustment // 6
                           && type != ScheduleItemType.InformalScheduleAdjustment // 7
                           && type != ScheduleItemType.BudgetedLoadedCost; // 4
            }
        }

        [NotNull]
        public string ScheduleItemTypeDescription { get; set; }

        /// <summary>
        /// Promotes this item all the way to the top.
        /// </summary>
        public void RankHighest()
        {
            var rankedAssignments = CreateSortedListOfRankedAssignments();

            // An unranked item joins at the front, and the others shift down by one when
            // renumbered.
            var thisNode = rankedAssignments.Find(this);
            if (thisNode == null)
            {
                rankedAssignments.AddFirst(this);
            }
            else if (this != rankedAssignments.First.Value) //don't need to do anything if already at the top
            {
                rankedAssignments.Remove(thisNode);
                rankedAssignments.AddFirst(thisNode);
            }

            UpdateRanks(rankedAssignments);
        }

        /// <summary>
        /// Changes this item rank to a proposed rank.
        /// </summary>
        public void ModifyRank(int proposedRank)
        {
            var rankedAssignments = CreateSortedListOfRankedAssignments();
            // This count includes this item if it is already ranked. With 4 ranked items, a
            // proposed rank of 4 or more makes this item the last one; an unranked item needs 5.
            if (proposedRank >= rankedAssignments.Count + (this.UserRank.HasValue ? 0 : 1))
            {
                this.RankLowest();
                return;
            }

            // A proposed rank of one or less, including zero and negative numbers, means the top.
            if (proposedRank <= 1)
            {
                this.RankHighest();
                return;
            }

            // Removing this item first makes the counter count only its siblings, so the item
            // lands in front of whichever sibling now holds the proposed position.
            var thisNode = rankedAssignments.Find(this);
            if (thisNode != null)
            {
                rankedAssignments.Remove(thisNode);
            }

            var focusNode = rankedAssignments.First;
            var counter = 1;

            // With ranked A, B, C, D and D moved to 2, D is removed and the loop reaches B at
            // counter 2. D is inserted before B, giving A, D, B, C, renumbered 1 to 4. The new
            // node sits behind the focus node, so it is never visited and the insertion happens
            // once.
            while (focusNode != null)
            {
                if (proposedRank == counter)
                {
                    rankedAssignments.AddBefore(focusNode, this);
                }

                focusNode = focusNode.Next;
                counter += 1;
            }

            UpdateRanks(rankedAssignments);
        }

        /// <summary>
        /// Demotes this item all the way to the bottom.
        /// </summary>
        public void RankLowest()
        {
            var rankedAssignments = CreateSortedListOfRankedAssignments();

            // An unranked item is appended and ends up ranked one below the current last item.
            var thisNode = rankedAssignments.Find(this);
            if (thisNode == null)
            {
                rankedAssignments.AddLast(this);
            }
            else
            {
                rankedAssignments.Remove(thisNode);
                rankedAssignments.AddLast(thisNode);
            }

            UpdateRanks(rankedAssignments);
        }

        /// <summary>
        /// Demotes this item one rank (unless it's already at the bottom).
        /// </summary>
        public void RankLower()
        {
            var rankedAssignments = CreateSortedListOfRankedAssignments();

            var thisNode = rankedAssignments.Find(this);
            // Unranked items stay unranked, and no renumbering takes place.
            if (thisNode == null)
            {
                return;
            }

            // Demoting the last ranked item takes it out of the ranking instead of wrapping
            // around, which also sets UserRankDirty.
            if (thisNode == rankedAssignments.Last)
            {
                rankedAssignments.Remove(thisNode);
                this.ClearRank();
            }
            else
            {
                // Reinserting this item after its old next node swaps the two, so ranks 2 and 3
                // trade places.
                var nextNode = thisNode.Next;
                rankedAssignments.Remove(thisNode);
                if (nextNode != null)
                {
                    rankedAssignments.AddAfter(nextNode, thisNode.Value);
                }
            }

            // now update ranks
            UpdateRanks(rankedAssignments);
        }

        /// <summary>
        /// Promotes this item by one rank (unless it's already at the top).
        /// </summary>
        public void RankHigher()
        {
            var rankedAssignments = CreateSortedListOfRankedAssignments();

            var thisNode = rankedAssignments.Find(this);
            // Unlike RankLower, an unranked item enters the ranking here, at the bottom.
            if (thisNode == null)
            {
                rankedAssignments.AddLast(this);
            }
            else if (thisNode != rankedAssignments.First)
            {
                // The previous node is captured before the removal; re-adding this item before it
                // swaps this item with the one above.
                var previousNode = thisNode.Previous;
                rankedAssignments.Remove(thisNode);
                rankedAssignments.AddBefore(previousNode, thisNode.Value);
            }

            // Runs even when the item was already first, which still closes any gaps in the
            // numbering.
            UpdateRanks(rankedAssignments);
        }

        /// <summary>
        /// Transforms the list into user ranks starting at one.  Changes any items
        /// not part of the list to unranked.
        /// </summary>
        /// <param name="assignments">Assignments that will get user ranks.</param>
        private static void UpdateRanks([NotNull] LinkedList<AssignmentModel> assignments)
        {
            var current = assignments.First;
            if (current == null)
            {
                return;
            }

            // The head is fixed at one, and every later node takes its predecessor's new rank plus
            // one. The result is 1 to n in list order, whatever the earlier values were.
            current.Value.UserRank = 1;
            var previous = assignments.First;
            while (current != null)
            {
                if (current != previous)
                {
                    // this prevents the previous item from getting screwed up by setting it's user
                    // rank when we still need to use it the next time the loop goes around.
                    current.Value.UserRank = previous.Value.UserRank + 1;
                }

                previous = current;
                current = current.Next;
            }
        }

        /// <summary>
        /// Seek each assignment for this staff member that has a user rank,
        /// sort them into a list, and return them.
        /// </summary>
        /// <returns>Sorted list of ranked assignments.</returns>
        [NotNull]
        private LinkedList<AssignmentModel> CreateSortedListOfRankedAssignments()
        {
            // Membership comes from the owning staff's Assignments, and items with a null or
            // sentinel rank are skipped. When this item is not in the result, Find returns null
            // and the callers treat it as unranked.
            var rankedAssignments = this.Staff.Assignments.Where(assignment => assignment.UserRank.HasValue).ToList();
            // List.Sort is not stable, so items with equal ranks can come out in either order;
            // renumbering then makes their ranks distinct.
            rankedAssignments.Sort((a, b) => (a.UserRank.Value).CompareTo(b.UserRank.Value));
            // A linked list lets the callers move nodes with Find, Remove, AddBefore and AddAfter.
            // Find compares by Equals, which this class does not override, so it matches this
            // exact instance.
            return new LinkedList<AssignmentModel>(rankedAssignments);
        }

        /// <summary>
        /// Makes the rank of this assignment null.
        /// </summary>
        public void ClearRank()
        {
            // Goes through the setter, so a previously ranked item is marked dirty and listeners
            // are notified. The remaining ranked siblings are not renumbered.
            this.UserRank = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

/*
 * Base for project task schedule items, tracking budgeted hours against remaining and actual
 * hours. Remaining hours are rebuilt from the Schedule_Item_Budget_Remaining_Entry table in the
 * same DataSet: budgeted hours plus the hours of every live entry for this schedule item. Entries
 * linked to a sheet entry count as actual work, and their hours are negated when totalled. Editing
 * RemainingHours adds or updates one uncommitted adjustment row so the rebuilt figure matches,
 * then refreshes the resolved value and the has-entries flag. Actual totals and budget variances
 * are recomputed by separate calls and stored through the abstract properties.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common;
using DataSetExpressionFormatter=TelveTro.Common.DataSetExpressionFormatter;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public abstract class ProjectTaskModel : ScheduleItemGroupModel, ITrackingDependencyModel, IBudgetedModel
	{
		public const string RemainingHoursPropertyName = "RemainingHours";

		#region Abstract/Virtual Members
		/// <summary>
		/// Derived classes supply storage for these values; the methods below only read and assign
		/// them through these accessors.
		/// </summary>
		public abstract string TrackingDescriptionDescription
		{
			get; set;
		}

		public abstract DateTime? ActualStartDate
		{
			get; set;
		}

		public abstract DateTime? ActualCompleteDate
		{
			get; set;
		}

		public abstract bool BudgetedAmountIsCalculated
		{
			get; set;
		}

		public abstract decimal BudgetedAmount
		{
			get; set;
		}

		public abstract DateTime? CurrentDueDate
		{
			get; set;
		}

		public abstract decimal PostedActualHours
		{
			get; set;
		}

		public abstract decimal PostedActualAmount
		{
			get; set;
		}

		public abstract decimal LiveActualHours
		{
			get; set;
		}

		public abstract decimal LiveActualAmount
		{
			get; set;
		}

		[Bindable(false), Browsable(false)]
		public abstract decimal RemainingHoursResolved
		{
			get; protected set;
		}

		public abstract bool HasRemainingHoursEntries
		{
			get; set;
		}

		public abstract decimal BudgetedHoursVariance
		{
			get; set;
		}

		public abstract decimal BudgetedAmountVariance
		{
			get; set;
		}

		public abstract bool IsOverBudgetedHours
		{
			get; set;
		}

		public abstract bool IsOverBudgetedAmount
		{
			get; set;
		}
		#endregion
		#region Virtual Members
		/// <summary>
		/// Nothing happens when the value equals the resolved hours. Otherwise the value is
		/// compared against hours rebuilt from the table, and a row is written only if they differ.
		/// This item's row still in Added state is reused, so repeated edits before saving adjust
		/// one row instead of stacking rows.
		/// </summary>
		public void AddRemainingHoursEntry ( decimal value, string comments )
		{
			var initialTaskHours = this.RemainingHoursResolved;
			if ( value != initialTaskHours )
			{
				DataTable remainingHoursEntryTable = this.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];
				decimal createdTaskHours = this.CalculateRemainingHours();

				if ( createdTaskHours != value )
				{
					DataRow dataRow = null;
					foreach ( DataRow remainingEntryRow in remainingHoursEntryTable.Rows )
					{
						if ( remainingEntryRow.RowState == DataRowState.Added && (int) remainingEntryRow[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey] == this.ScheduleItemKey )
						{
							dataRow = remainingEntryRow;
							break;
						}
					}

					if ( dataRow == null )
					{
						dataRow = remainingHoursEntryTable.NewRow();
						dataRow[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey] = this.DataService.AllocateUniqueIdentifier( ScheduleItemBudgetRemainingEntryEntity.Instance );
						dataRow[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey] = this.ScheduleItemKey;
						dataRow[ScheduleItemBudgetRemainingEntryEntity.UpdateStaffId] = this.DataService.Authorization.StaffId;
						dataRow[ScheduleItemBudgetRemainingEntryEntity.EntryDate] = DateTime.Today;
					}
					dataRow[ScheduleItemBudgetRemainingEntryEntity.Comments] = comments ?? string.Empty;
					// The gap is added to the row's existing hours. Example: a budget of 40 with
					// entries totalling -5 rebuilds to 35. Asking for 30 adds -5, after which a
					// rebuild gives 30.
					dataRow[ScheduleItemBudgetRemainingEntryEntity.Hours] = (value - createdTaskHours) + (decimal) dataRow[ScheduleItemBudgetRemainingEntryEntity.Hours];
					// A new row joins the table only after its fields are set; a reused row is
					// already in it.
					if ( dataRow.RowState == DataRowState.Detached )
					{
						remainingHoursEntryTable.Rows.Add( dataRow );
					}
				}
				// Set to the desired value as this will include the recently added entry, and so won't have perfect operation swaps in all circumstances
				this.RemainingHoursResolved = value;
                this.UpdateHasRemainingHoursEntries();
			}
		}

		public decimal RemainingHours
		{
			get
			{
				// Clamped at zero; a negative resolved value is reported through
				// InvalidRemainingHours instead.
				return Math.Max( 0m, this.RemainingHoursResolved );
			}
			set
			{
				this.AddRemainingHoursEntry( value, null );
			}
		}

		public bool InvalidRemainingHours
		{
			get
			{
				return this.RemainingHoursResolved < 0m;
			}
		}

        internal void UpdateHasRemainingHoursEntries()
        {
            var remainingHoursEntryTable = this.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];
            string hasUncommittedEntriesFilter = string.Format( new DataSetExpressionFormatter(), "{0:@} IS NULL AND {1:@} = {2}", ScheduleItemBudgetRemainingEntryEntity.SheetEntryKey, ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey, this.ScheduleItemKey );

            // True when remaining differs from budget minus live actual hours, or when this item
            // has entry rows with no sheet entry key. Example: a budget of 40, live actual of 3,
            // remaining of 37 and no such rows give false.
            this.HasRemainingHoursEntries = ( this.RemainingHoursResolved != this.BudgetedHours - this.LiveActualHours ) ||
                                            ( ( remainingHoursEntryTable != null ) && ( remainingHoursEntryTable.Select( hasUncommittedEntriesFilter ).Length > 0 ) );

            // The clamped figure is also written into the row's remaining hours column.
            SetValue_Decimal( ProjectEntity.RemainingHours, this.RemainingHours );
        }


		internal decimal CalculateRemainingHours ()
		{
			DataTable remainingHoursEntryTable = this.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];

			// Example: a budget of 40, a sheet entry row of -3 and a manual row of +2 give 39.
			// Deleted rows are skipped because reading their current values throws.
			decimal calculatedRemainingHours = this.BudgetedHours;
			foreach ( DataRow remainingEntry in remainingHoursEntryTable.AsEnumerable() )
			{
				if ( remainingEntry.RowState != DataRowState.Deleted && remainingEntry.Field<int>( ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey ) == this.ScheduleItemKey )
				{
					calculatedRemainingHours += (decimal) remainingEntry[ScheduleItemBudgetRemainingEntryEntity.Hours];
				}
			}

			return calculatedRemainingHours;
		}

		public virtual void RecalculateAndSetRemainingHours ()
		{
			this.RemainingHoursResolved = this.CalculateRemainingHours();
            this.UpdateHasRemainingHoursEntries();
		}

		public void RecalculateAndSetActualHours ()
		{
			DataTable remainingHoursEntryTable = this.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];

			decimal postedHours = 0, postedAmount = 0, liveHours = 0, liveAmount = 0;
			foreach ( DataRow remainingEntry in remainingHoursEntryTable.AsEnumerable() )
			{
				if ( remainingEntry.RowState != DataRowState.Deleted &&  remainingEntry.Field<int>( ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey ) == this.ScheduleItemKey )
				{
					// Only rows tied to a sheet entry count as actual work, with their hours
					// negated: a row of -3 hours and amount 150 adds 3 hours and 150. Rows that
					// also carry a posted staff key count toward the posted totals too, and a
					// missing amount counts as 0.
					if ( !remainingEntry.IsNull( ScheduleItemBudgetRemainingEntryEntity.SheetEntryKey ) )
					{
						decimal hours = remainingEntry.Field<decimal>( ScheduleItemBudgetRemainingEntryEntity.Hours );
						decimal amount = remainingEntry.Field<decimal?>( ScheduleItemBudgetRemainingEntryEntity.Amount ) ?? 0;
						liveHours -= hours;
						liveAmount += amount;

						if ( !remainingEntry.IsNull( ScheduleItemBudgetRemainingEntryEntity.PostedStaffKey ) )
						{
							postedHours -= hours;
							postedAmount += amount;
						}
					}
				}
			}

			this.PostedActualHours = postedHours;
			this.PostedActualAmount = postedAmount;
			this.LiveActualHours = liveHours;
			this.LiveActualAmount = liveAmount;
		}

		public virtual void UpdateCachedData ()
		{
			// The over-budget tests use strict less-than, so posting exactly the budget is not
			// over. Variances are budget minus posted and turn negative when over. Both use
			// whatever posted totals were last stored, for example by
			// RecalculateAndSetActualHours.
			this.IsOverBudgetedAmount = this.BudgetedAmount < this.PostedActualAmount;
			this.IsOverBudgetedHours = this.BudgetedHours < this.PostedActualHours;
			this.BudgetedAmountVariance = this.BudgetedAmount - this.PostedActualAmount;
			this.BudgetedHoursVariance = this.BudgetedHours - this.PostedActualHours;
		}
		#endregion
	}
}

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// Asynchronously executes the <see cref="ScheduleDataPractice.GetData"/> method of a specific <see cref="ScheduleDataPractice"/>
	/// instance, passing the results via the <see cref="AsyncOperationEx{I,O}.Output"/> property of this instance once
	/// the data is available.
	/// </summary>
	/// <remarks>
	/// This class allows a <see cref="ScheduleDataPractice"/> object's <see cref="ScheduleDataPractice.GetData"/> method to
	/// execute in a background thread so that a user interface control such as a form remains responsive while this potentially
	/// lengthy operation is taking place.
	/// </remarks>
	internal class ScheduleDataPracticeAsyncOperation : AsyncOperationEx<Tuple<DateRange,Guid>,Tuple<DataSet,Guid>>
	{
		#region Constructors

		public ScheduleDataPracticeAsyncOperation(System.ComponentModel.ISynchronizeInvoke target)
			: base(target)
		{
		}

		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Executes the work of this class--calls the <see cref="ScheduleDataPractice.GetData"/> method of an internal
		/// instance of <see cref="ScheduleDataPractice"/>, using the Input property as input to
		/// that method.
		/// </summary>
		protected override void DoWork()
		{
			// create an instance of ScheduleDataPractice to do the work
			var Worker = new ScheduleDataPractice(ServiceManager.CurrentDataService, ServiceManager.CurrentAuthorization.StaffKey, Input.Item1);

			// obtain the result set from the work-doer, using the caller's inputs
			var ResultSet = Worker.GetData();

			// return the result set to the caller via our Output property
			Output = new(ResultSet, Input.Item2);
		}

		#endregion
	}

	public class ScheduleDataPractice : ScheduleData
	{
		#region Constructors

		/// <summary>
		/// dataService must not be null; the base constructor throws ArgumentNullException.
		/// </summary>
		public ScheduleDataPractice([NotNull] ICommonDataService dataService, int staffKey, DateRange dateRange)
			: base(dataService, staffKey, dateRange)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Fetches the data for a schedule from the database.
		/// </summary>
		/// <returns>
		/// The fetched data, represented as a <see cref="DataSet"/>.
		/// </returns>
		public DataSet GetData()
		{
			// Holidays are loaded before schedule items, so on a day with both the holiday's row
			// is added to Item first.
			QueryHolidays();

			QueryScheduleItems();

			return ResultSet;
		}

		#endregion

		#region Private Methods

		private void QueryHolidays()
		{
			var Query = DataService.QueryTable(
				Entities.ObservedHoliday
					.DropAllBut(
						Fields.Description,
						Fields.HolidayDate,
						Fields.ObservedHolidayKey)
					.Restrict(
						Fields.HolidayDate >= DateRange.LowerInclusive)
					.Restrict(
						Fields.HolidayDate < DateRange.UpperExclusive));

			foreach (DataRow Row in Query.Rows)
			{
				// The stored value's kind is overwritten as Local without conversion, so the date
				// is read as local wall-clock time to match the Local DateTimeMode of the Day and
				// Item columns.
				DateTime Date = DateTime.SpecifyKind((DateTime)Row[ObservedHolidayEntity.HolidayDate], DateTimeKind.Local);

				DateTime Start = Date.Date;

				// A holiday spans one whole local day, for example midnight on the 4th up to
				// midnight on the 5th, with the end exclusive.
				DateTime End = Start.AddDays(1);

				// Holidays carry zero hours, so they add nothing to the Day row's Hours total, and
				// they never count as overdue or completed.
				AddItem(Date,
					(int)ScheduleData.Constants.NonScheduleItemType.Holiday,
					(string)Row[ObservedHolidayEntity.Description],
					true,
					Start,
					End,
					0m,
					ScheduleItemSource.Database,
					string.Empty,
					string.Empty,
					null,
					(int)Row[Fields.ObservedHolidayKey.Name],
					false,
					false);
			}
		}

		private void QueryScheduleItems()
		{
			// A single "now" is read once and used for the date-window query, for resolving every
			// row and for the same-day check, so all items are judged against the same instant.
			var Now = TrainingDateOverride.Instance.Now;

			var Query = DataService.QueryTable(
				Entities.ScheduleItemAssignment
					.Restrict(Fields.StaffKey == StaffKey)
					.DropAllBut(
						Fields.ScheduleItemKey)
					.Join(
						Entities.ScheduleItemWithinRangeOrOpenBefore(Now, DateRange.LowerInclusive.Date, DateRange.UpperExclusive.Date),
						Fields.ScheduleItemKey)
					.Restrict(
						Expression.IsNull(Fields.ScheduledBenefitStatusKey) | Fields.ScheduledBenefitStatusKey != ScheduledBenefitStatus.Deleted)
					.DropAllBut(
						Fields.StaffAssignmentMethodKey,
						Fields.TargetStartDateUtc,
						Fields.TargetCompleteDateUtc,
						Fields.TargetCompleteDateExclusiveUtc,
						Fields.BudgetedHours,
						Fields.Description,
						Fields.ScheduleItemTypeKey,
						Fields.IsAllDayEvent,
						Fields.IsOpen,
						Fields.IsOpenNow,
						Fields.CurrentDueDateExclusiveUtc,
						Fields.ScheduleItemKey
					)
			);

			// One model is reused for every row by repointing DataSourceRow, and it is disposed
			// when the method ends.
			using var NormalizerRow = new ScheduleItemModel(DataService);

			foreach (DataRow Row in Query.Rows)
			{
				NormalizerRow.DataSourceRow = Row;

				var dates = NormalizerRow.ResolveDates(Now);

				// Open items are always kept. Closed items are kept only when their target start
				// falls on today's date, so work finished earlier in the range does not appear.
				if (dates.IsOpen || (!dates.IsOpen && dates.TargetStartDateLocal.Date == Now.Date))
				{
					AddItem(dates.TargetStartDateLocal
						, (int)NormalizerRow.ScheduleItemType
						, NormalizerRow.Description
						, dates.IsAllDayEvent
						, dates.TargetsLocal.LowerInclusive
						, dates.TargetsLocal.UpperExclusive
						, NormalizerRow.BudgetedHours
						, ScheduleItemSource.Database
						, string.Empty
						, string.Empty
						, NormalizerRow.ScheduleItemKey
						, null
						, dates.IsPastTargetComplete
						, !dates.IsOpen
						, Row.Field<int?>(ScheduleItemEntity.ScheduleItemTypeKey)
						, Row.Field<DateTime?>(ScheduleItemEntity.TargetStartDateUtc)
						, Row.Field<DateTime?>(ScheduleItemEntity.TargetCompleteDateExclusiveUtc)
						, Row.Field<DateTime?>(ScheduleItemEntity.CurrentDueDateExclusiveUtc)
						, Row.Field<bool?>(ScheduleItemEntity.IsAllDayEvent)
						, Row.Field<bool?>(ScheduleItemEntity.IsOpen));
				}
			}
		}

		#endregion
	}
}

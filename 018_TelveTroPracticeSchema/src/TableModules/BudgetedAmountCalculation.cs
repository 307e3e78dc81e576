/*
 * Computes a budgeted amount as a rate times budgeted hours for an IBudgetedModel.
 * RecalculateBudgetedAmount acts only when the model marks its amount as calculated, and then
 * calls ForceRecalculateBudgetAmount, which stores the result of CalculateBudgetAmount back into
 * the model. The rate comes from the engagement when one is given and yields a rate, and otherwise
 * from the activity. The engagement supplies the markup and the activity the rounding choice.
 */
#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

using JetBrains.Annotations;

#endregion Using Directives

namespace TelveTro.PracticeSchema.TableModules
{
	public static class BudgetedAmountCalculation
	{
		/// <summary>
		/// Returns null without touching the model when the model is null or its amount is not
		/// calculated.
		/// </summary>
		[CanBeNull]
		public static decimal? RecalculateBudgetedAmount([NotNull] ICommonDataService dataService, [CanBeNull] IBudgetedModel model, [CanBeNull] DataSet dataSet)
		{
			if (model != null && model.BudgetedAmountIsCalculated)
			{
				return (decimal?)BudgetedAmountCalculation.ForceRecalculateBudgetAmount(dataService, model, dataSet);
			}

			return null;
		}

		public static decimal ForceRecalculateBudgetAmount([NotNull] ICommonDataService dataService, [NotNull] IBudgetedModel model, [CanBeNull] DataSet dataSet)
		{
			// A null result, such as when no rate is found, is stored as 0.
			var calculatedBudgetedAmount = CalculateBudgetAmount(dataService, model, dataSet) ?? 0M;
			model.BudgetedAmount = calculatedBudgetedAmount;
			return calculatedBudgetedAmount;
		}

		[CanBeNull]
		public static decimal? CalculateBudgetAmount([NotNull] ICommonDataService dataService, [NotNull] IBudgetedModel model, [CanBeNull] DataSet dataSet)
		{
			decimal? calculatedBudgetedStaffRate = null;
			switch (model.TrackingDescriptionKey)
			{
				case (int)Enumerations.TrackingDescription.AdministrativeTime:
				case (int)Enumerations.TrackingDescription.NonProductiveTime:
					{
						// Administrative and non-productive time keep the amount already on the
						// model, so a forced recalculation writes the same value back.
						return model.BudgetedAmount;
					}
			}
			if (model.BudgetedHours == 0)
			{
				return 0;
			}

		    // The due date, or today when there is none, is the cutoff that decides which staff
		    // rate table applies.
		    var effectiveDate = model.CurrentDueDate ?? DateTime.Today;
			//// Note: Default to Round-up
			var roundExtension = 2;
			decimal markupFactor = 0;

			//// --- Is the Engagement Level Different? ---
			if (model.EngagementKey != null)
			{
				var engagementRow = GetEngagementRow(dataService, dataSet, model.EngagementKey.Value);
				if (engagementRow != null)
				{
					var rateTypeKey = (RateType)engagementRow[EngagementEntity.RateTypeKey];
					switch (rateTypeKey)
					{
						case RateType.StaffRate:
							{
								calculatedBudgetedStaffRate = BudgetedAmountCalculation.GetCalculatedBudgetStaffRate(dataService, model, effectiveDate, (int)engagementRow[EngagementEntity.BillingRateTypeKey]);
								break;
							}
						case RateType.FixedRate:
							{
								calculatedBudgetedStaffRate = (decimal)engagementRow[EngagementEntity.FixedRate];
								break;
							}
					}

					// The markup is read whenever the engagement row exists, even if no rate came
					// from it, so it can also scale a rate taken from the activity.
					markupFactor = (decimal)engagementRow[EngagementEntity.MarkupFactor];
				}
			}
			//// --- Is the Activity Level Different? ---
			if (model.ActivityKey != null)
			{
				// Unlike the engagement, the activity is always queried through the data service
				// and never taken from the data set.
				var activityRow = dataService.QueryRow(
					Entities.Activity.Restrict(Fields.ActivityKey == model.ActivityKey.Value)
					.DropAllBut(Fields.RateTypeKey, Fields.UnitPrice, Fields.BillingRateTypeKey, Fields.RoundExtension));
				if (activityRow != null)
				{
					// This rounding choice applies even when the rate came from the engagement.
					if ((bool)activityRow[ActivityEntity.RoundExtension])
					{
						roundExtension = 0;
					}

					// A staff-rate engagement whose lookup found no rate leaves this null, so the
					// activity's rate type is then tried.
					if (calculatedBudgetedStaffRate == null)
					{
						var rateTypeKey = (RateType)activityRow[ActivityEntity.RateTypeKey];
						switch (rateTypeKey)
						{
							case RateType.StaffRate:
								{
									calculatedBudgetedStaffRate = BudgetedAmountCalculation.GetCalculatedBudgetStaffRate(dataService, model, effectiveDate, (int)activityRow[ActivityEntity.BillingRateTypeKey]);
									break;
								}
							case RateType.FixedRate:
								{
									calculatedBudgetedStaffRate = (decimal)activityRow[ActivityEntity.UnitPrice];
									break;
								}
						}
					}
				}
			}

			if (calculatedBudgetedStaffRate != null)
			{
				// Example: a rate of 150, a markup of 1.1 and 10 hours give 165 times 10 = 1650
				// before rounding. A markup of 0 or below leaves the rate unchanged.
				if (markupFactor > 0)
				{
					calculatedBudgetedStaffRate *= markupFactor;
				}
				return TelveTro.Common.MathTools.Round(calculatedBudgetedStaffRate.Value * model.BudgetedHours, roundExtension);
			}
			return null;
		}

		/// <summary>
		/// Prefers a matching row in the passed data set's Engagement table, and falls back to a
		/// query that returns just the four columns the caller reads.
		/// </summary>
		[CanBeNull]
		private static DataRow GetEngagementRow(ICommonDataService dataService, DataSet dataSet, int engagementKey)
		{
			DataRow engagementRow = null;

			if (dataSet != null)
			{
				var engagementTable = dataSet.Tables["Engagement"];
				if (engagementTable != null)
				{
					engagementRow = engagementTable.FindRow(EngagementEntity.EngagementKey, engagementKey);
				}
			}

			if (engagementRow == null)
			{
				engagementRow = dataService.QueryRow(
					Entities.Engagement.Restrict(Fields.EngagementKey == engagementKey)
					.DropAllBut(Fields.RateTypeKey, Fields.FixedRate, Fields.BillingRateTypeKey, Fields.MarkupFactor));
			}
			return engagementRow;
		}

		/// <summary>
		/// Yields a rate only for the assigned-staff method with a primary staff assignment. The
		/// query keeps that staff member's rate tables effective on or before the date, joins their
		/// billing rates of the requested type, and takes the one with the latest effective date.
		/// </summary>
		[CanBeNull]
		private static decimal? GetCalculatedBudgetStaffRate([NotNull] ICommonDataService dataService, [NotNull] IBudgetedModel model, DateTime effectiveDate, int billingRateTypeKey)
		{
			var assignedStaffKey = model.PrimaryStaffAssignmentKey;
			if (model.IsAssignedStaffMethod && assignedStaffKey != null)
			{
				var expression = Entities.StaffRateTable
					.Restrict(Fields.StaffKey == assignedStaffKey.Value)
					.Restrict(Fields.EffectiveDate <= effectiveDate)
					.DropAllBut(Fields.StaffRateTableKey, Fields.EffectiveDate)
					.Join(Entities.StaffBillingRate, Fields.StaffRateTableKey)
					.Restrict(Fields.BillingRateTypeKey == billingRateTypeKey)
					.Limit(1, Expression.Descending(Fields.EffectiveDate))
					.DropAllBut(Fields.BillableRate);
				// The as cast gives null when the query yields null, DBNull or a non-decimal
				// value.
				return dataService.QueryScalar(expression) as decimal?;
			}
			return null;
		}
	}
}

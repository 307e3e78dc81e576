/*
 * Binds one timer row and exposes its keys, UTC start time, user, application and rounding
 * settings, along with elapsed time worked out from the row. A timer whose stored elapsed seconds
 * are zero or missing counts as running, and its elapsed time is measured from its start to the
 * current UTC time. The first GetTimerUnits turns seconds into hours, applies the chosen rounding
 * and rounds to two decimals. The list overload sums units over stopped timers only, pooling raw
 * seconds across timers that accumulate before rounding.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System.Data;


namespace TelveTro.PracticeSchema.TableModules.Models
{
    /// <summary>
    /// Timer_Data - A generic representation of a Timer Data Row
    /// </summary>
    public class TimerModel : ModelBase
    {
        #region Columns

        public int TimerKEY
        {
            get
            {
                return GetValue_Int("timer_KEY");
            }

            set
            {
                SetValue_Int("timer_KEY", value);
            }
        }

        public int SheetEntryKEY
        {
            get
            {
                return GetValue_Int("sheet_entry_KEY");
            }

            set
            {
                SetValue_Int("sheet_entry_KEY", value);
            }
        }

        public DateTime TimerStartUtc
        {
            get
            {
                // SpecifyKind only labels the stored value as UTC and does not shift it. The
                // setter stores whatever value it is given.
                return DateTime.SpecifyKind(GetValue_DateTime("timer_start_utc"), DateTimeKind.Utc);
            }

            set
            {
                SetValue_DateTime("timer_start_utc", value);
            }
        }

        public string UserName
        {
            get
            {
                return GetValue_String("user_name");
            }

            set
            {
                SetValue_String("user_name", value);
            }
        }

        public string IntegrationApplicationName
        {
            get
            {
                return GetValue_String("integration_application_name");
            }

            set
            {
                SetValue_String("integration_application_name", value);
            }
        }

		/// <summary>
		/// The rounding increment is in hours, like the units GetTimerUnits returns, and defaults
		/// to 0 when missing.
		/// </summary>
		public decimal RoundingIncrement
		{
			get
			{
				return GetValue_Decimal(TimerEntity.RoundingIncrement, 0M);
			}

			set
			{
				SetValue_Decimal(TimerEntity.RoundingIncrement, value);
			}
		}
		
		public int RoundingMethodKey
		{
			get
			{
				return GetValue_Int(TimerEntity.RoundingMethodKey, 0);
			}

			set
			{
				SetValue_Int(TimerEntity.RoundingMethodKey, value);
			}
		}

		/// <summary>
		/// This is a plain cast, so a key with no matching member gives an undefined value.
		/// GetTimerUnits treats that value like no rounding, because its switch has no case for it.
		/// </summary>
		public RoundingMethod RoundingMethod
		{
			get
			{
				return (RoundingMethod)RoundingMethodKey;
			}
		}

		public bool AccumulateTimerSetting
		{
			get
			{
				// The stored accumulate flag is ignored whenever the method is NoRounding, while
				// the setter still stores it.
				return RoundingMethod == RoundingMethod.NoRounding
					? false
					: GetValue_Bool(TimerEntity.AccumulateTimeBeforeRounding, false);
			}
			set
			{
				SetValue_Bool(TimerEntity.AccumulateTimeBeforeRounding, value);
			}
		}

        #region Derived Columns

        public bool IsRunning
        {
            get
            {
                // A missing elapsed value reads as 0 here, so such a timer also counts as running.
                return GetValue_Decimal(TimerEntity.ElapsedSeconds, 0M) == 0;
            }
        }

        public long ElapsedSeconds
        {
            get
            {
                // With no row or a null elapsed value this returns 0, even though IsRunning treats
                // a null value as running.
                if (DataSourceRow == null)
                    return 0;

                var seconds = DataSourceRow.Field<int?>(TimerEntity.ElapsedSeconds);

                if (seconds == null)
                    return 0;

                // Zero means running, so elapsed time is measured live. A timer started 90 seconds
                // ago returns 90, and Convert.ToInt64 rounds the fractional seconds to the nearest
                // whole number.
                if (seconds.Value == 0)
                    return Convert.ToInt64((DateTime.UtcNow - TimerStartUtc).TotalSeconds);

                return Convert.ToInt64(seconds.Value);
            }
        }

        #endregion

        #endregion

		#region Helpers

		public static decimal GetTimerUnits(decimal elapsedSeconds, RoundingMethod roundingMethod, decimal roundingIncrement)
		{
			// Seconds become hours: 5400 gives 1.5 and 1000 gives 0.2777…. NoRounding and any
			// unlisted method skip the switch and are only rounded to two decimals, so 1000
			// seconds yields 0.28.
			var result = elapsedSeconds/3600m;

			switch (roundingMethod)
			{
				case RoundingMethod.StandardRounding:
					result = TelveTro.Common.MathTools.RoundToInterval(result, roundingIncrement);
					break;

				case RoundingMethod.AlwaysRoundUp:
					// Round up if less than the rounding increment , otherwise round nearest
					if (TelveTro.Common.MathTools.RoundToInterval(result, roundingIncrement) < result)
						result += roundingIncrement;
					// For AlwaysRoundUp the increment is added first whenever rounding to the
					// interval would land below the raw value, and the result is then rounded to
					// the interval.
					result = TelveTro.Common.MathTools.RoundToInterval(result, roundingIncrement);
					break;
			}

			// The final two-decimal rounding sends midpoints away from zero, so 0.125 becomes
			// 0.13.
			return System.Math.Round(result, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// An empty list gives 0. Running timers are skipped entirely. Pooling matters: two
		/// accumulating 600-second NoRounding timers give 1200 seconds, which is 0.33 hours, where
		/// rounding each one separately would give 0.17 + 0.17 = 0.34.
		/// </summary>
		public static decimal GetTimerUnits([NotNull] ModelList<TimerModel> timers)
		{
			if (timers.Count == 0)
				return 0m;

			// These properties should be the same across all timers
			var roundingIncrement = timers[0].RoundingIncrement;
			// The first timer's method and increment seed the running settings, even if that timer
			// is still running and is later skipped.
			var roundingMethod = timers[0].RoundingMethod;
			var result = 0m;
			var elapsedSeconds = 0L;

			foreach (var timer in timers)
			{
				if (!timer.IsRunning)
				{
					// Different rounding method or increment => get stuff so far and accumulate it
					// Technically should not happen
					if (timer.RoundingMethod != roundingMethod
						|| timer.RoundingIncrement != roundingIncrement)
					{
						// Pooled seconds are flushed with the previous settings before the new
						// timer's settings take over, so seconds under different rules are never
						// rounded together.
						result += TimerModel.GetTimerUnits(elapsedSeconds, roundingMethod, roundingIncrement);
						result = System.Math.Round(result, 2, MidpointRounding.AwayFromZero);
						elapsedSeconds = 0;
					}
					roundingMethod = timer.RoundingMethod;
					roundingIncrement = timer.RoundingIncrement;

					if (timer.AccumulateTimerSetting)
						elapsedSeconds = checked(elapsedSeconds + timer.ElapsedSeconds);
					else
					{
						// A non-accumulating timer is converted and rounded on its own, using its
						// own method and increment.
						result += TimerModel.GetTimerUnits(timer.ElapsedSeconds, timer.RoundingMethod, timer.RoundingIncrement);
						result = System.Math.Round(result, 2, MidpointRounding.AwayFromZero);
						elapsedSeconds = 0;
					}
				}
			}

			// Did not encounter a non-accumulating timer
			if (elapsedSeconds > 0)
				result += TimerModel.GetTimerUnits(elapsedSeconds, roundingMethod, roundingIncrement);

			// The result is rounded to two decimals again after the trailing flush, so the
			// returned total always has at most two decimal places.
			return System.Math.Round(result, 2, MidpointRounding.AwayFromZero);
		}

		#endregion
    }
}

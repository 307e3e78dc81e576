using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// A collection of extensions for performing calculations on monetary amounts.
	/// </summary>
	public static class MathInPractice
	{
		#region Methodization

		/// <summary>
		/// Returns true if the value is in the inclusive range given (start and end).
		/// </summary>
		public static bool InRange(this decimal value, decimal start, decimal end)
		{
			// The range is inclusive at both ends and works in either order. For example,
			// InRange(-100, 0, -200) is true.
			if (value >= start && value <= end)
			{
				return true;
			}

			// In some cases, start could be greater than end.
			// Example: InRange(-100, 0, -200)

			if (value >= end && value <= start)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Distributes an amount, given as a decimal, by the balance of multiple holders, given as setters.
		/// </summary>
		public static void Distribute<T>(
			decimal amountToDistribute,
			IEnumerable<T> items,
			Func<T, decimal> getBalance,
			Action<T, decimal> setDistribution,
			Comparison<T> deterministicComparison,
			IFormatProvider formatProvider)
		{
			// A zero amount gives every item zero and never reads balances, so a zero total
			// balance does not throw here.
			if (amountToDistribute == decimal.Zero)
			{
				foreach (var item in items)
				{
					setDistribution(item, decimal.Zero);
				}

				return;
			}

			var holders = new List<Distribution<T>>();
			var totalBalance = decimal.Zero;

			foreach (var item in items)
			{
				var balance = getBalance(item);
				holders.Add(new Distribution<T> { Item = item, Balance = balance });
				totalBalance += balance;
			}

			// Shares are balance divided by total, so a zero total cannot be divided. Balances of
			// opposite sign that cancel out also reach this point.
			if (totalBalance == decimal.Zero)
			{
				throw new ArgumentOutOfRangeException(nameof(items), "The sum of the balance of items is zero.");
			}

			var isAmountBetweenZeroAndTotalBalance = amountToDistribute.InRange(decimal.Zero, totalBalance);

			foreach (var holder in holders)
			{
				var balance = holder.Balance;
				// Example: 100.00 across balances 1, 1 and 1 gives 33.3333 each, rounded to 33.33.
				// The 0.01 that remains is added later by the rounding adjustment.
				var distribution = amountToDistribute * balance / totalBalance;
				var roundedDistribution = Math.Round(distribution, 2, MidpointRounding.AwayFromZero);

				// In rare cases, rounding could result in an out-of-range monetary value. If that happens
				// then fix it here.

				if (isAmountBetweenZeroAndTotalBalance && !(balance - roundedDistribution).InRange(decimal.Zero, balance))
				{
					// When the amount lies within the total, no share may exceed its own balance
					// or change sign. It is clamped to the whole balance or to zero.
					if (Math.Sign(roundedDistribution) == Math.Sign(balance))
					{
						roundedDistribution = balance;
					}
					else
					{
						roundedDistribution = decimal.Zero;
					}
				}

				holder.Proposed = roundedDistribution;
				// The error is kept signed, so the comparer can give the next cent first to the
				// holders that were rounded furthest the other way.
				holder.RoundingError = roundedDistribution - distribution;
			}

			// The adjustment must run before any setter is called, so that callers only ever see
			// amounts that sum exactly to the total.
			AdjustForRoundingError(holders, amountToDistribute, deterministicComparison, formatProvider);

			foreach (var holder in holders)
			{
				setDistribution(holder.Item, holder.Proposed);
			}
		}

		public static void AdjustForRoundingError<T>(
			IEnumerable<Distribution<T>> holders,
			decimal amountToDistribute,
			Comparison<T> deterministicComparison,
			IFormatProvider formatProvider)
		{
			var totalBalance = decimal.Zero;
			var totalProposed = decimal.Zero;

			foreach (var holder in holders)
			{
				totalBalance += holder.Balance;
				totalProposed += holder.Proposed;
			}

			// Any() enumerates holders a second time, so holders should be a collection that can
			// be re-read.
			if (!holders.Any() || totalProposed == amountToDistribute)
			{
				return;
			}

			var isAmountBetweenZeroAndTotalBalance = amountToDistribute.InRange(decimal.Zero, totalBalance);
			var sign = totalProposed > amountToDistribute ? -1 : +1;
			var roundingError = sign * 0.01m;
			var comparer = new DistributionComparer<T>(sign, deterministicComparison);
			var sortedHolders = new List<Distribution<T>>(holders);
			sortedHolders.Sort(comparer.Compare);

			// Safeguard against an infinite loop: each pass moves at least .01 towards the target, so the
			// number of passes is bounded by the disparity multiplied by 100, converted to an int.

			var maxRecursions = (int)Math.Min(int.MaxValue, decimal.Truncate(Math.Abs(totalProposed - amountToDistribute) * 100));

			while (totalProposed != amountToDistribute)
			{
				// A pass can move nothing when every holder is blocked by its balance range, and
				// in that case this throws instead of looping forever.
				if (maxRecursions-- < 0)
				{
					throw new InvalidOperationException(StringFormatter.Format(@"Failed to resolve rounding issues when attempting to distribute {0}.", amountToDistribute.FormatCurrency(formatProvider)));
				}

				foreach (var holder in sortedHolders)
				{
					var proposedDistribution = holder.Proposed + roundingError;

					// A holder is skipped when one more cent would take it out of the range from
					// zero to its balance. This applies only when the amount lies within the total
					// balance, the same rule used for clamping.
					if (isAmountBetweenZeroAndTotalBalance && !proposedDistribution.InRange(decimal.Zero, holder.Balance))
					{
						continue;
					}

					holder.Proposed = proposedDistribution;
					totalProposed += roundingError;

					if (totalProposed == amountToDistribute)
					{
						break;
					}
				}
			}
		}
		#endregion
		private class DistributionComparer<T> : Comparer<Distribution<T>>
		{
			private readonly Comparison<T> comparison;
			private readonly int sign;

			public DistributionComparer(int sign, Comparison<T> comparison)
			{
				this.sign = sign;
				this.comparison = comparison;
			}

			public override int Compare(Distribution<T> x, Distribution<T> y)
			{
				if (ReferenceEquals(x, y))
				{
					return 0;
				}

				checked
				{
					// The sign flips the order. When adding cents, the most negative rounding
					// error comes first, and when removing cents, the most positive comes first.
					var c = this.sign * x.RoundingError.CompareTo(y.RoundingError);

					if (c == 0)
					{
						// Descending order for absolute amount - used if ordering by rounding error puts them in the same bucket.

						c = 0 - Math.Abs(x.Balance).CompareTo(Math.Abs(y.Balance));
					}

					if (c == 0 && comparison != null)
					{
						// Descending order also applied to the custom comparison given by caller.

						c = 0 - comparison(x.Item, y.Item);
					}

					return c;
				}
			}
		}
	}

	/// <summary>
	/// Represents a portion of a distributed amount based on the balance of the referenced item.
	/// </summary>
	public class Distribution<T>
	{
		/// <summary>
		/// The item receiving the distributed amount.
		/// </summary>
		public T Item { get; set; }

		/// <summary>
		/// The balance of the item.
		/// </summary>
		public decimal Balance { get; set; }

		/// <summary>
		/// The amount being distributed (proposed).
		/// </summary>
		public decimal Proposed { get; set; }

		/// <summary>
		/// The rounded share minus the exact share, which is negative when the share was rounded
		/// down. This value drives the order in which cents are handed out.
		/// </summary>
		public decimal RoundingError { get; set; }
	}
}

/*
 * Describes the Financial_Summary result set through one shared object that derives from
 * EntityBase. Each column descriptor is created the first time its static property is read and is
 * then reused, and ColumnDescriptors collects all eight of them into a single collection. There is
 * no primary key column, and PersistChanges reports false. The string constants give the possible
 * range_description texts and three parameter names.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[CLSCompliant(false)]
	public class FinancialSummaryEntity
		: EntityBase
	{
		/// <summary>
		/// The constructor is private, so the static `instance` field at the end of the class is
		/// the only object created, and Instance is the only way to reach it.
		/// </summary>
		private FinancialSummaryEntity() { }

		public const string _TableName = "Financial_Summary";

		/// <summary>
		/// This never returns null, because the static field initializer runs before any static
		/// member can be read.
		/// </summary>
		public static FinancialSummaryEntity Instance
		{
			[NotNull]
			get { return FinancialSummaryEntity.instance; }
		}

		[NotNull]
		public override string TableName
		{
			get { return FinancialSummaryEntity._TableName; }
		}

		/// <summary>
		/// None of the eight columns is declared as the key; returning string.Empty rather than
		/// null keeps the NotNull contract.
		/// </summary>
		[NotNull]
		public override string PrimaryKeyName
		{
			get { return string.Empty; }
		}

		[NotNull]
		public static DataColumnDescriptor LowerDate
		{
			get
			{
				// The field starts null and is filled on the first read, so every later read
				// returns the same descriptor object, including the one held in ColumnDescriptors.
				if (FinancialSummaryEntity._LowerDateColumnDescriptor == null)
				{
					FinancialSummaryEntity._LowerDateColumnDescriptor = new DataColumnDescriptor("lower_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._LowerDateColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _LowerDateColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor UpperDate
		{
			get
			{
				if (FinancialSummaryEntity._UpperDateColumnDescriptor == null)
				{
					FinancialSummaryEntity._UpperDateColumnDescriptor = new DataColumnDescriptor("upper_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._UpperDateColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _UpperDateColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor ProducedAmount
		{
			get
			{
				if (FinancialSummaryEntity._ProducedAmountColumnDescriptor == null)
				{
					// All five amount columns are built with the same Decimal arguments (38, 2),
					// so they share one definition.
					FinancialSummaryEntity._ProducedAmountColumnDescriptor = new DataColumnDescriptor("produced_amount", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._ProducedAmountColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _ProducedAmountColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor InvoicedAmount
		{
			get
			{
				if (FinancialSummaryEntity._InvoicedAmountColumnDescriptor == null)
				{
					FinancialSummaryEntity._InvoicedAmountColumnDescriptor = new DataColumnDescriptor("invoiced_amount", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._InvoicedAmountColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _InvoicedAmountColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor CollectedAmount
		{
			get
			{
				if (FinancialSummaryEntity._CollectedAmountColumnDescriptor == null)
				{
					FinancialSummaryEntity._CollectedAmountColumnDescriptor = new DataColumnDescriptor("collected_amount", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._CollectedAmountColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _CollectedAmountColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor AdjustedAmount
		{
			get
			{
				if (FinancialSummaryEntity._AdjustedAmountColumnDescriptor == null)
				{
					FinancialSummaryEntity._AdjustedAmountColumnDescriptor = new DataColumnDescriptor("adjusted_amount", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._AdjustedAmountColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _AdjustedAmountColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor RealizedAmount
		{
			get
			{
				if (FinancialSummaryEntity._RealizedAmountColumnDescriptor == null)
				{
					FinancialSummaryEntity._RealizedAmountColumnDescriptor = new DataColumnDescriptor("realized_amount", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._RealizedAmountColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _RealizedAmountColumnDescriptor;

		[NotNull]
		public static DataColumnDescriptor RangeDescription
		{
			get
			{
				if (FinancialSummaryEntity._RangeDescriptionColumnDescriptor == null)
				{
					// This column holds up to 22 characters. The longest constant below, "current
					// year to period", is 22 characters and so fits exactly.
					FinancialSummaryEntity._RangeDescriptionColumnDescriptor = new DataColumnDescriptor("range_description", SqlDbType.NVarChar, 22, 0, DBNull.Value, true, false);
				}

				return FinancialSummaryEntity._RangeDescriptionColumnDescriptor;
			}
		}
		private static DataColumnDescriptor _RangeDescriptionColumnDescriptor;

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Building the collection reads all eight properties, so it also creates any
				// descriptor not yet created. The order is the two dates, then the five amounts,
				// then the range description.
				if (FinancialSummaryEntity._columnDescriptors == null)
				{
					FinancialSummaryEntity._columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
						FinancialSummaryEntity.LowerDate,
						FinancialSummaryEntity.UpperDate,
						FinancialSummaryEntity.ProducedAmount,
						FinancialSummaryEntity.InvoicedAmount,
						FinancialSummaryEntity.CollectedAmount,
						FinancialSummaryEntity.AdjustedAmount,
						FinancialSummaryEntity.RealizedAmount,
						FinancialSummaryEntity.RangeDescription
					});
				}

				return FinancialSummaryEntity._columnDescriptors;
			}
		}
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Unlike the Firm_Date entity, this returns false on every call.
		/// </summary>
		public override bool PersistChanges
		{
			get { return false; }
		}

		/// <summary>
		/// Each of the five range texts fits the 22-character column; for example, "period" is 6
		/// characters and "calendar year" is 13.
		/// </summary>
		public const string RangeDescriptionPeriod = "period";

		public const string RangeDescriptionCalendarYear = "calendar year";

		public const string RangeDescriptionPriorCalendarYearToPeriod = "prior year to period";

		public const string RangeDescriptionCalendarYearToPeriod = "current year to period";

		public const string RangeDescriptionToday = "today";

		/// <summary>
		/// These parameter names contain spaces and capitals, so any lookup must use exactly this
		/// text.
		/// </summary>
		public static class Parameters
		{
			public const string ClientKey = "Client Key";
			public const string IncludeClientFamily = "Include Client Family";
			public const string UseClientFilter = "Use Client Filter";
		}

		/// <summary>
		/// This is created during type initialization, before Instance or any other static member
		/// is first used.
		/// </summary>
		private static readonly FinancialSummaryEntity instance = new FinancialSummaryEntity();
	}
}

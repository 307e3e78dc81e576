using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Defines the <see cref="Table.DigitaVatPeriod">Digita_Vat_Period Table</see>.
	/// Generated @12/9/2021 2:09:34 PM.
	/// </summary>
	[CLSCompliant(false)]
	public class DigitaVatPeriodEntity : EntityBase
	{
		#region Table and Column Name Constants
		/// <summary>
		/// Defines the actual (database) table name "<c>Digita_Vat_Period</c>".
		/// </summary>
		public const String _TableName = "Digita_Vat_Period";

		/// <summary>
		/// Defines the column "<c>create__changeset_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>update__changeset_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>digita_vat_period_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor DigitaVatPeriodKey = new DataColumnDescriptor("digita_vat_period_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>start_date</c>".
		/// </summary>
		public static readonly DataColumnDescriptor StartDate = new DataColumnDescriptor("start_date", SqlDbType.DateTime, 23, 3, null, true, true);

		/// <summary>
		/// Defines the column "<c>end_date</c>".
		/// </summary>
		public static readonly DataColumnDescriptor EndDate = new DataColumnDescriptor("end_date", SqlDbType.DateTime, 23, 3, null, true, true);

		/// <summary>
		/// Defines the column "<c>date_range</c>".
		/// </summary>
		public static readonly DataColumnDescriptor DateRange = new DataColumnDescriptor("date_range", SqlDbType.Variant, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>is_cash_basis</c>".
		/// </summary>
		public static readonly DataColumnDescriptor IsCashBasis = new DataColumnDescriptor("is_cash_basis", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>is_closed</c>".
		/// </summary>
		public static readonly DataColumnDescriptor IsClosed = new DataColumnDescriptor("is_closed", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>description</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>standard_vat_rate</c>".
		/// </summary>
		public static readonly DataColumnDescriptor StandardVatRate = new DataColumnDescriptor("standard_vat_rate", SqlDbType.Decimal, 4, 2, 0, true, true);

		#endregion

		#region Singleton Property and code
		/// <summary>
		/// Every column descriptor is static, so one shared instance serves all callers.
		/// </summary>
		static readonly DigitaVatPeriodEntity _instance = new DigitaVatPeriodEntity();

		/// <summary>
		/// Gets the single instance of the Entity metadata.
		/// </summary>
		public static DigitaVatPeriodEntity Instance { get { return _instance; } }

		/// <summary>
		/// The constructor is private so Instance stays the only DigitaVatPeriodEntity.
		/// </summary>
		private DigitaVatPeriodEntity()
		{
		}

		#endregion

		#region EntityBase abstract property overrides

		/// <summary>
		/// Implements <see cref="EntityBase.TableName"/>.
		/// </summary>
		public override String TableName { get { return _TableName; } }

		/// <summary>
		/// Implements <see cref="EntityBase.PrimaryKeyName"/>.
		/// </summary>
		public override String PrimaryKeyName { get { return DigitaVatPeriodKey; } }

		/// <summary>
		/// Implements <see cref="EntityBase.ReadSource"/>.
		/// </summary>
		public override String ReadSource { get { return _TableName; } }

		/// <summary>
		/// Implements <see cref="EntityBase.HasIdentifier"/>.
		/// </summary>
		public override Boolean HasIdentifier { get { return true; } }

		/// <summary>
		/// Implements <see cref="EntityBase.IdentifierName"/>.
		/// </summary>
		public override String IdentifierName { get { return DigitaVatPeriodKey; } }

		/// <summary>
		/// Implements <see cref="EntityBase.ColumnDescriptors"/>.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is fine.")]
		public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { CreateChangesetKey, UpdateChangesetKey, DigitaVatPeriodKey, StartDate, EndDate, IsCashBasis, IsClosed, StandardVatRate})); } }

		/// <summary>
		/// Backing store for <see cref="DigitaVatPeriodEntity.ColumnDescriptors"/>
		/// used to avoid re-building the structure over and over.
		/// </summary>
		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Implements <see cref="EntityBase.PersistChanges"/>.
		/// </summary>
		public override Boolean PersistChanges { get { return true; } }

		/// <summary>
		/// Implements <see cref="EntityBase.PrimaryKeyAutoNumberOverride"/>.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride { get { return false; } }

		#endregion
	}
}

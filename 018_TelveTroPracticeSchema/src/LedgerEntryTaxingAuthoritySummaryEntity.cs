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
	/// Defines the <see cref="Table.LedgerEntryTaxingAuthoritySummary">Ledger_Entry_Taxing_Authority_Summary Table</see>.
	/// Generated @12/9/2021 2:09:34 PM.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryTaxingAuthoritySummaryEntity : EntityBase
	{
		#region Table and Column Name Constants
		/// <summary>
		/// Defines the actual (database) table name "<c>Ledger_Entry_Taxing_Authority_Summary</c>".
		/// </summary>
		public const String _TableName = "Ledger_Entry_Taxing_Authority_Summary";

		/// <summary>
		/// Defines the column "<c>detail_sort_order</c>".
		/// </summary>
		public static readonly DataColumnDescriptor DetailSortOrder = new DataColumnDescriptor("detail_sort_order", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber);

		/// <summary>
		/// Defines the column "<c>ledger_entry_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor LedgerEntryKey = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber);

		/// <summary>
		/// Defines the column "<c>taxing_authority_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor TaxingAuthorityKey = new DataColumnDescriptor("taxing_authority_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>discount</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Discount = new DataColumnDescriptor("discount", SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>prior_receipt_open_tax_amount</c>".
		/// </summary>
		public static readonly DataColumnDescriptor PriorReceiptOpenTaxAmount = new DataColumnDescriptor("prior_receipt_open_tax_amount", SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>net_amount</c>".
		/// </summary>
		public static readonly DataColumnDescriptor NetAmount = new DataColumnDescriptor("net_amount", SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>invoiced</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Invoiced = new DataColumnDescriptor("invoiced", SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>receipt_open_amount</c>".
		/// </summary>
		public static readonly DataColumnDescriptor ReceiptOpenAmount = new DataColumnDescriptor("receipt_open_amount", SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		#endregion

		#region Singleton Property and code
		/// <summary>
		/// Every column descriptor is static, so one shared instance serves all callers.
		/// </summary>
		static readonly LedgerEntryTaxingAuthoritySummaryEntity _instance = new LedgerEntryTaxingAuthoritySummaryEntity();

		/// <summary>
		/// Gets the single instance of the Entity metadata.
		/// </summary>
		public static LedgerEntryTaxingAuthoritySummaryEntity Instance { get { return _instance; } }

		/// <summary>
		/// The constructor is private so Instance stays the only
		/// LedgerEntryTaxingAuthoritySummaryEntity.
		/// </summary>
		private LedgerEntryTaxingAuthoritySummaryEntity()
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
		public override String PrimaryKeyName { get { return LedgerEntryKey; } }

		/// <summary>
		/// Implements <see cref="EntityBase.ReadSource"/>.
		/// </summary>
		public override String ReadSource { get { return _TableName; } }

		/// <summary>
		/// Implements <see cref="EntityBase.ColumnDescriptors"/>.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is fine.")]
		public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { DetailSortOrder, LedgerEntryKey, TaxingAuthorityKey, Discount, PriorReceiptOpenTaxAmount, NetAmount, Invoiced, ReceiptOpenAmount})); } }

		/// <summary>
		/// Backing store for <see cref="LedgerEntryTaxingAuthoritySummaryEntity.ColumnDescriptors"/>
		/// used to avoid re-building the structure over and over.
		/// </summary>
		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Implements <see cref="EntityBase.PersistChanges"/>.
		/// </summary>
		public override Boolean PersistChanges { get { return false; } }

		/// <summary>
		/// Implements <see cref="EntityBase.PrimaryKeyAutoNumberOverride"/>.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride { get { return false; } }

		#endregion
	}
}

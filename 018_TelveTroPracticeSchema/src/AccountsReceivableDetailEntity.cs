/*
 * Describes the Accounts_Receivable_Detail table to the shared entity layer. One shared instance
 * gives the table name, names ledger_entry_KEY as the primary key, and returns a cached list of
 * twelve column descriptors. Each column name is a string constant, and the descriptor for that
 * column is built from the constant, so the name is spelled in only one place. Its descriptors use
 * the constructor overload that ends in two booleans instead of an options value. It reports that
 * changes to its rows are not persisted.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class AccountsReceivableDetailEntity
		: EntityBase
	{				
		public const string _TableName = @"Accounts_Receivable_Detail";
		public const string DetailLine = @"detail_line";
		public const string LedgerEntryKey = @"ledger_entry_KEY";
		public const string PrincipalClientKey = @"principal__client_KEY";
		public const string ClientKey = @"client_KEY";
		public const string ActivityKey = @"activity_KEY";
		public const string EngagementKey = @"engagement_KEY";
		public const string ProjectKey = @"project_KEY";
		public const string StaffKey = @"staff_KEY";
		public const string TaskKey = @"task_KEY";
		public const string CurrentActivity = @"current_activity";
		public const string BeginningBalance = @"beginning_balance";
		public const string EndingBalance = @"ending_balance";

		#region Entity singleton
		/// <summary>
		/// The only instance, created when the class initialises. The private constructor prevents
		/// any other instance, so Instance always returns this object.
		/// </summary>
		private static readonly AccountsReceivableDetailEntity instance = new AccountsReceivableDetailEntity();

		public static AccountsReceivableDetailEntity Instance
		{
			get { return instance; }
		}

		private AccountsReceivableDetailEntity()
		{
		}
		#endregion
		
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Rows are keyed by the ledger entry column alone, not by detail_line.
			get { return LedgerEntryKey; }
		}
		
		#region ColumnDescriptors
		
		/// <summary>
		/// Integer columns pass 10 and 0 in the sizing slots and DBNull.Value in the default slot.
		/// Both trailing booleans are false here, as they are for the client key columns that
		/// follow.
		/// </summary>
		public static readonly DataColumnDescriptor DetailLineColumnDescriptor = new DataColumnDescriptor(
			DetailLine,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			false,
			false);

		public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor = new DataColumnDescriptor(
			LedgerEntryKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			false,
			false);

		public static readonly DataColumnDescriptor PrincipalClientKeyColumnDescriptor = new DataColumnDescriptor(
			PrincipalClientKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			false,
			false);

		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(
			ClientKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			false,
			false);

		/// <summary>
		/// These match the earlier key columns except that the first boolean is true. That holds
		/// only for the activity, engagement, project, staff and task keys.
		/// </summary>
		public static readonly DataColumnDescriptor ActivityKeyColumnDescriptor = new DataColumnDescriptor(
			ActivityKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			true,
			false);

		public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor = new DataColumnDescriptor(
			EngagementKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			true,
			false);

		public static readonly DataColumnDescriptor ProjectKeyColumnDescriptor = new DataColumnDescriptor(
			ProjectKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			true,
			false);

		public static readonly DataColumnDescriptor StaffKeyColumnDescriptor = new DataColumnDescriptor(
			StaffKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			true,
			false);

		public static readonly DataColumnDescriptor TaskKeyColumnDescriptor = new DataColumnDescriptor(
			TaskKey,
			SqlDbType.Int,
			10,
			0,
			DBNull.Value,
			true,
			false);

		/// <summary>
		/// Money columns pass 17 and 2 where integer columns pass 10 and 0. They pass 0 as the
		/// default instead of DBNull.Value, and both balance columns repeat the same values.
		/// </summary>
		public static readonly DataColumnDescriptor CurrentActivityColumnDescriptor = new DataColumnDescriptor(
			CurrentActivity,
			SqlDbType.Decimal,
			17,
			2,
			0,
			false,
			false);

		public static readonly DataColumnDescriptor BeginningBalanceColumnDescriptor = new DataColumnDescriptor(
			BeginningBalance,
			SqlDbType.Decimal,
			17,
			2,
			0,
			false,
			false);

		public static readonly DataColumnDescriptor EndingBalanceColumnDescriptor = new DataColumnDescriptor(
			EndingBalance,
			SqlDbType.Decimal,
			17,
			2,
			0,
			false,
			false);

		/// <summary>
		/// Filled on the first read of ColumnDescriptors. Because the field is static, every later
		/// call shares the same collection.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                // The array order sets the column order of the collection. A new descriptor field
                // has no effect until it is added to this list.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            DetailLineColumnDescriptor,
                            LedgerEntryKeyColumnDescriptor,
                            PrincipalClientKeyColumnDescriptor,
                            ClientKeyColumnDescriptor,
                            ActivityKeyColumnDescriptor,
                            EngagementKeyColumnDescriptor,
                            ProjectKeyColumnDescriptor,
                            StaffKeyColumnDescriptor,
                            TaskKeyColumnDescriptor,
                            CurrentActivityColumnDescriptor,
                            BeginningBalanceColumnDescriptor,
                            EndingBalanceColumnDescriptor
                        }
                    );
                }
                return _columnDescriptors;
			}
		}
		#endregion
		
		public override bool PersistChanges
		{
			// Returns false, reporting that changes to rows of this table are not persisted.
			get { return false; }
		}
	}
}

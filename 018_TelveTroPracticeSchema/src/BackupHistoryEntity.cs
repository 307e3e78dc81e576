/*
 * Describes backup history rows for reading. The table name is Backup_History, but ReadSource
 * points at Backup_History_View, so rows are read from the view. All ten columns are flagged
 * Nullable and ReadOnly, and there is no primary key name. PersistChanges is false, so nothing
 * here marks data for writing. The column descriptors are built on the first request and cached in
 * a static field.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class BackupHistoryEntity
		: EntityBase
	{				
		public const string _TableName = @"Backup_History";

		#region Entity singleton
		private static readonly BackupHistoryEntity _instance = new BackupHistoryEntity();

		public static BackupHistoryEntity Instance
		{
			get { return _instance; }
		}

		private BackupHistoryEntity()
		{
		}
		#endregion
		
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Differs from TableName, so rows are queried from a view rather than from the table
		/// itself.
		/// </summary>
		public override string ReadSource
		{
			get { return @"Backup_History_View"; }
		}
		
		#region ColumnDescriptors
		
		/// <summary>
		/// Text columns use a case-sensitive collation and default to an empty string. The options
		/// combine Nullable and ReadOnly with a bitwise OR, as every column in this entity does.
		/// </summary>
		public static readonly DataColumnDescriptor DatabaseName = new DataColumnDescriptor(
			"database_name",
			SqlDbType.NVarChar,
			128,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// A VarChar column one character long.
		/// </summary>
		public static readonly DataColumnDescriptor Type = new DataColumnDescriptor(
			"type",
			SqlDbType.VarChar,
			1,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// DateTime columns pass 23 and 3 in the sizing slots and DBNull.Value as the default.
		/// </summary>
		public static readonly DataColumnDescriptor BackupStartDate = new DataColumnDescriptor(
			"backup_start_date",
			SqlDbType.DateTime,
			23,
			3,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		public static readonly DataColumnDescriptor BackupFinishDate = new DataColumnDescriptor(
			"backup_finish_date",
			SqlDbType.DateTime,
			23,
			3,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		public static readonly DataColumnDescriptor ServerName = new DataColumnDescriptor(
			"server_name",
			SqlDbType.NVarChar,
			128,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		public static readonly DataColumnDescriptor MachineName = new DataColumnDescriptor(
			"machine_name",
			SqlDbType.NVarChar,
			128,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		public static readonly DataColumnDescriptor UserName = new DataColumnDescriptor(
			"user_name",
			SqlDbType.NVarChar,
			128,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Passes 20 and 0. Unlike the money columns in the receivable detail entity, the second
		/// value is 0.
		/// </summary>
		public static readonly DataColumnDescriptor BackupSize = new DataColumnDescriptor(
			"backup_size",
			SqlDbType.Decimal,
			20,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		public static readonly DataColumnDescriptor BackupLocation = new DataColumnDescriptor(
			"backup_location",
			SqlDbType.NVarChar,
			128,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// An integer column, also read-only; nothing in this class computes its value.
		/// </summary>
		public static readonly DataColumnDescriptor BackupAgeMinutes = new DataColumnDescriptor(
			"backup_age_minutes",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Shared cache for the collection below; it stays null until ColumnDescriptors is first
		/// read.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                // The array sets the order in which the collection reports columns. Adding a
                // descriptor field has no effect until it is listed here.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            DatabaseName,
                            Type,
                            BackupStartDate,
                            BackupFinishDate,
                            ServerName,
                            MachineName,
                            UserName,
                            BackupSize,
                            BackupLocation,
                            BackupAgeMinutes
                        }
                    );
                }
                return _columnDescriptors;
			}
		}
		#endregion
		
		public override bool PersistChanges
		{
			// False, consistent with every column being ReadOnly.
			get { return false; }
		}
		
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns false rather than null, even though an empty primary key name means there is
			// no single key column.
			get { return false; }
		}
	}
}

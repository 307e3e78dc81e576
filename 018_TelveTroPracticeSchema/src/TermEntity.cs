/*
 * Describes the Term table as a shared singleton with six columns, keyed by term_KEY, with
 * description as the identifier. Unlike the two-column lookup entities beside it, it returns true
 * from PersistChanges and declares no related tables. It records the last editor and the last edit
 * time in two columns marked Identifying.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[PublicAPI]
	[CLSCompliant(false)]
	public class TermEntity : EntityBase
	{
		[NotNull]
		public static TermEntity Instance => _instance;

		private TermEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		/// <summary>
		/// Relies on DataColumnDescriptor converting implicitly to string.
		/// </summary>
		[NotNull]
		public override string PrimaryKeyName => TermKey;

		[NotNull]
		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		[NotNull]
		public override string IdentifierName => Description;

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built once on the first read and then held in the static field
				// for the life of the process. The six descriptors are listed key first, in the
				// same order as their declarations below.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						TermKey,
						UpdateStaffKey,
						UpdateDateUtc,
						Plural,
						Singular,
						Description);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => true;

		/// <summary>
		/// Returns a definite false rather than null, as every override of this property shown here
		/// does. TrackingDescriptionEntity does not override it, so it keeps whatever EntityBase
		/// returns.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;

		private static readonly TermEntity _instance = new TermEntity();
		public const string _TableName = "Term";

		/// <summary>
		/// Marked None, whereas the key columns of the two-column lookup entities here are marked
		/// Search.
		/// </summary>
		public static readonly DataColumnDescriptor TermKey =
				new DataColumnDescriptor(
					"term_KEY"                            // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Here both update__staff_KEY and update_date_utc carry Identifying, as they do in
		/// TrackingDescriptionEntity. TimerEntity has only update__staff_KEY.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey =
				new DataColumnDescriptor(
					"update__staff_KEY"                   // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		/// <summary>
		/// Size 23 and precision 3 match the text form yyyy-MM-dd HH:mm:ss.fff, which has 23
		/// characters and three fractional digits. SQL Server datetime stores milliseconds in steps
		/// of about 3.33 ms, so a value written with .005 reads back as .007.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc =
				new DataColumnDescriptor(
					"update_date_utc"                     // columnName
					, SqlDbType.DateTime                  // sqlDbType
					, 23                                  // size
					, 3                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		/// <summary>
		/// Plural and Singular default to the empty string rather than DBNull and use the
		/// case-insensitive, accent-sensitive Latin1_General_CI_AS collation. string.Intern gives
		/// every descriptor the same string instance for equal collation text.
		/// </summary>
		public static readonly DataColumnDescriptor Plural =
				new DataColumnDescriptor(
					"plural"                              // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 50                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor Singular =
				new DataColumnDescriptor(
					"singular"                            // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 50                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// This is the column IdentifierName returns, and here it is limited to 50 characters; the
		/// lookup entities allow 250.
		/// </summary>
		public static readonly DataColumnDescriptor Description =
				new DataColumnDescriptor(
					"description"                         // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 50                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.Search
					);

		/// <summary>
		/// Stays null until ColumnDescriptors is first read.
		/// </summary>
		[NotNull]
		private static DataColumnDescriptorCollection _columnDescriptors;
	}
}

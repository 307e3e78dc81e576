/*
 * Describes the Time_Style table to the EntityBase layer: a key and a description, with the
 * description doubling as the row identifier, plus one incoming reference from User_Preference. A
 * single instance is created by the static initializer and handed out by Instance.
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
	public class TimeStyleEntity : EntityBase
	{
		[NotNull]
		public static TimeStyleEntity Instance => _instance;

		private TimeStyleEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		[NotNull]
		public override string PrimaryKeyName => TimeStyleKey;

		[NotNull]
		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		[NotNull]
		public override string IdentifierName => Description;

		/// <summary>
		/// A fresh collection is built on each read. The referencing column, entry__time_style_KEY,
		/// does not share the key's name. The entry's third and fourth arguments name this table
		/// and its key.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables =>
			new RelatedTableEntryCollection(
				new RelatedTableEntry("User_Preference", "entry__time_style_KEY", _TableName, TimeStyleKey));

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The first read creates the collection and later reads return the cached one;
				// nothing ever resets it.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						TimeStyleKey,
						Description);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		/// <summary>
		/// Returns a definite false rather than null, matching every other override of this
		/// property in these entities.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;

		/// <summary>
		/// Static initializers run in textual order, so this instance exists before the descriptor
		/// fields below are set. The empty constructor reads none of those fields, which makes the
		/// order harmless.
		/// </summary>
		private static readonly TimeStyleEntity _instance = new TimeStyleEntity();
		public const string _TableName = "Time_Style";

		public static readonly DataColumnDescriptor TimeStyleKey =
				new DataColumnDescriptor(
					"time_style_KEY"                      // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Search);

		/// <summary>
		/// These settings match the description columns of the other lookup entities here: 250
		/// characters, a case-insensitive collation, an empty-string default and Search.
		/// </summary>
		public static readonly DataColumnDescriptor Description =
				new DataColumnDescriptor(
					"description"                         // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 250                                 // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.Search
					);

		[NotNull]
		private static DataColumnDescriptorCollection _columnDescriptors;
	}
}

/*
 * Describes User_Preference_Default_Entry_Date, a two-column table whose description is its
 * identifier and whose key User_Preference references. It has the same shape as
 * UserPreferenceDefaultInvoiceDateEntity: a private constructor, one static instance, a cached
 * column collection, and PersistChanges returning false.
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
	public class UserPreferenceDefaultEntryDateEntity : EntityBase
	{
		[NotNull]
		public static UserPreferenceDefaultEntryDateEntity Instance => _instance;

		private UserPreferenceDefaultEntryDateEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		[NotNull]
		public override string PrimaryKeyName => UserPreferenceDefaultEntryDateKey;

		[NotNull]
		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		[NotNull]
		public override string IdentifierName => Description;

		/// <summary>
		/// The referencing column, entry__user_preference_default_entry_date_KEY, is a prefixed
		/// form of this key's name. The collection is rebuilt on each read.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables =>
			new RelatedTableEntryCollection(
				new RelatedTableEntry("User_Preference", "entry__user_preference_default_entry_date_KEY", _TableName, UserPreferenceDefaultEntryDateKey));

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Filled lazily on the first read and shared afterwards; the key comes first, then
				// the description.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						UserPreferenceDefaultEntryDateKey,
						Description);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		/// <summary>
		/// Returns an explicit false rather than null.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride => false;

		private static readonly UserPreferenceDefaultEntryDateEntity _instance = new UserPreferenceDefaultEntryDateEntity();
		public const string _TableName = "User_Preference_Default_Entry_Date";

		/// <summary>
		/// Marked Search, like the other column of this entity.
		/// </summary>
		public static readonly DataColumnDescriptor UserPreferenceDefaultEntryDateKey =
				new DataColumnDescriptor(
					"user_preference_default_entry_date_KEY" // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Search);

		/// <summary>
		/// This is the column IdentifierName returns: 250 characters, a case-insensitive collation
		/// and an empty-string default.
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

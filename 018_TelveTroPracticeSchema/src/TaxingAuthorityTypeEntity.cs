/*
 * Describes the Taxing_Authority_Type table to the EntityBase layer through one shared instance.
 * It gives the table's name, its two columns, the key, the description used as the display
 * identifier, and the Taxing_Authority rows that point at it. Callers reach it only through
 * Instance, because the constructor is private.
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
	public class TaxingAuthorityTypeEntity : EntityBase
	{
		[NotNull]
		public static TaxingAuthorityTypeEntity Instance => _instance;

		private TaxingAuthorityTypeEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		/// <summary>
		/// The descriptor becomes a string through an implicit conversion on DataColumnDescriptor;
		/// IdentifierName relies on the same conversion.
		/// </summary>
		[NotNull]
		public override string PrimaryKeyName => TaxingAuthorityTypeKey;

		[NotNull]
		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		[NotNull]
		public override string IdentifierName => Description;

		/// <summary>
		/// A new collection is built on every read, unlike ColumnDescriptors, which is cached. The
		/// entry pairs Taxing_Authority.taxing_authority_type_KEY with this table's key column, and
		/// both columns carry the same name.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables =>
			new RelatedTableEntryCollection(
				new RelatedTableEntry("Taxing_Authority", "taxing_authority_type_KEY", _TableName, TaxingAuthorityTypeKey));

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built on the first read and kept in a static field, so every
				// caller shares one collection. The key descriptor is listed first.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						TaxingAuthorityTypeKey,
						Description);

				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns false, as the other two-column lookup entities here do. TermEntity and
		/// TimerEntity return true.
		/// </summary>
		public override bool PersistChanges => false;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		private static readonly TaxingAuthorityTypeEntity _instance = new TaxingAuthorityTypeEntity();
		public const string _TableName = "Taxing_Authority_Type";

		/// <summary>
		/// Size 10 is the number of digits in the largest int, 2147483647.
		/// </summary>
		public static readonly DataColumnDescriptor TaxingAuthorityTypeKey =
				new DataColumnDescriptor(
					"taxing_authority_type_KEY"           // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Search);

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

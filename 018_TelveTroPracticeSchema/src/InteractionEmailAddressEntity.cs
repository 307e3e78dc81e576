using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema {
	/// <summary>Provides descriptive information about the Interaction_Email_Address entity.</summary>
	[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
	[CLSCompliant( false )]
	public class InteractionEmailAddressEntity : EntityBase {
		// -------------------------------------------------------------------------
		// Declarations
		// -------------------------------------------------------------------------
		private static readonly InteractionEmailAddressEntity _instance = new InteractionEmailAddressEntity();
		/// <summary>
		/// Set before the checks run, so if a check throws, later reads of Instance skip the checks
		/// and return the instance anyway. The flag is not synchronized.
		/// </summary>
		private static Boolean _performedSanityCheck;

		/// <summary>Defines the name of the underlying table in the database.</summary>
		public const string _TableName = "Interaction_Email_Address";

		/// <summary>
		/// Foreign key reference to Email_Address by way of <see cref="EmailAddressKey" />.
		/// </summary>
		public const string RelationToEmailAddress = "FK_Interaction_Email_Address__Email_Address";

		/// <summary>
		/// Foreign key reference to Interaction by way of <see cref="InteractionKey" />.
		/// </summary>
		public const string RelationToInteraction = "FK_Interaction_Email_Address__Interaction";
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor( "interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor EmailAddressKey = new DataColumnDescriptor( "email_address_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor EmailAddressField = new DataColumnDescriptor( "email_address_field", SqlDbType.VarChar, 4, 0, string.Intern( "Latin1_General_CI_AS" ), "", DataColumnDescriptorOptions.None );
		// -------------------------------------------------------------------------
		// Methods
		// -------------------------------------------------------------------------
		private static DataColumnDescriptorCollection _columnDescriptors;


		/// <summary>
		/// Gets the collection of name(s) of the primary key column(s) in the underlying database table.
		/// </summary>
		/// <value>
		/// The collection of the names of the primary key column(s) in the underlying database table.
		/// </value>
		public override IEnumerable<string> PrimaryKeyColumnNames {
			// The row is identified by all three columns together. The same interaction and
			// address pair may therefore appear once for each distinct email_address_field value.
			get { return new string[] {InteractionKey, EmailAddressKey, EmailAddressField}; }
		}

		public static InteractionEmailAddressEntity Instance {
			get {
				if( !_performedSanityCheck ) {
					_performedSanityCheck = true;
					// Confirms that the constant relation name matches the name DataSetTools would
					// build from the table and key names. If a column or table is renamed without
					// updating this constant, the first access throws.
					if( string.Compare( RelationToEmailAddress, DataSetTools.BuildRelationName( _TableName, InteractionEmailAddressEntity.EmailAddressKey, "Email_Address", EmailAddressEntity.EmailAddressKey ), StringComparison.Ordinal ) != 0 ) {
						throw new InvalidOperationException( "RelationToEmailAddress" );
					}
					// The same consistency check as above, for the link to Interaction.
					if( string.Compare( RelationToInteraction, DataSetTools.BuildRelationName( _TableName, InteractionEmailAddressEntity.InteractionKey, "Interaction", InteractionEntity.InteractionKey ), StringComparison.Ordinal ) != 0 ) {
						throw new InvalidOperationException( "RelationToInteraction" );
					}
				}
				return _instance;
			}
		}

		private InteractionEmailAddressEntity() {
		}

		/// <summary>
		/// Overridden by derived entities to add relations to the specified dataset for
		/// those things having a direct association to this <see cref="EntityBase">entity</see>.
		/// For instance, this method is overridden by <see cref="InvoiceEntity.AddRelations(System.Data.DataSet)" />
		/// to relate an invoice to its client.
		/// </summary>
		/// <param name="ds">The dataset in which to add the relations between this table and other tables.</param>
		public override void AddRelations( DataSet ds ) {
			DataSetTools.AddRelation( ds, "Email_Address", EmailAddressEntity.EmailAddressKey, _TableName, EmailAddressKey );
			DataSetTools.AddRelation( ds, "Interaction", InteractionEntity.InteractionKey, _TableName, InteractionKey );
		}

		public override string TableName {
			get { return _TableName; }
		}

		/// <summary>
		/// The primary key is composite, so an empty string is returned here. Callers must use
		/// PrimaryKeyColumnNames instead.
		/// </summary>
		public override string PrimaryKeyName {
			get { return string.Empty; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}


		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// Built lazily without locking, the same way as in InvoiceEntity.
				if( _columnDescriptors == null ) {
					_columnDescriptors =
						new DataColumnDescriptorCollection(
							InteractionKey,
							EmailAddressKey,
							EmailAddressField
							);
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="EntityBase">entity</see> supports write operations (insert, update, delete).
		/// </summary>
		public override bool PersistChanges {
			get { return true; }
		}

		/// <summary>
		/// None of the three key columns is generated by the database. Every value must be supplied
		/// before insert.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}
	}
}

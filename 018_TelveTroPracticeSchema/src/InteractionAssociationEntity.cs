/*
 * Describes Interaction_Association for reading only: rows come from Interaction_Association_View,
 * PersistChanges answers false and the primary key is not auto-numbered. Its column fields are
 * descriptors rather than name strings. Interaction_Contact is listed as a table that refers to
 * this one through interaction_association_KEY.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
#region Entity Class
	[global::System.CLSCompliant(false)]
	public class InteractionAssociationEntity : EntityBase
	{
		private static readonly InteractionAssociationEntity _instance = new InteractionAssociationEntity();
		public const string _TableName = "Interaction_Association";
		private InteractionAssociationEntity() {}
		public static InteractionAssociationEntity Instance { get { return _instance; } }
		#region ColumnDescriptors
		/// <summary>
		/// This overload takes a collation name before the value and the options; it is null for
		/// the non-text columns and Latin1_General_CI_AS for description. The key is a tinyint, so
		/// it holds 0 to 255.
		/// </summary>
		public static readonly DataColumnDescriptor InteractionAssociationKey = new DataColumnDescriptor("interaction_association_KEY", SqlDbType.TinyInt, 3, ((byte)(0)), null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, ((byte)(0)), "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor AssociateWithContact = new DataColumnDescriptor("associate_with_contact", SqlDbType.Bit, 1, ((byte)(0)), null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor AssociateWithObject = new DataColumnDescriptor("associate_with_object", SqlDbType.Bit, 1, ((byte)(0)), null, false, DataColumnDescriptorOptions.None);
		#endregion
		#region Properties
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Returns a descriptor where a string is required, so it depends on DataColumnDescriptor
		/// converting to string; IdentifierName and the RelatedTableEntry below rely on the same
		/// conversion.
		/// </summary>
		public override string PrimaryKeyName { get { return InteractionAssociationKey; } }
		public override string ReadSource { get { return "Interaction_Association_View"; } }
		public override bool HasIdentifier { get { return true; } }
		public override string IdentifierName { get { return Description; } }
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// The Interaction_Contact side names the column as a literal, while this side
				// passes the descriptor.
				return new RelatedTableEntryCollection(new RelatedTableEntry[] {
						new RelatedTableEntry(InteractionContactEntity._TableName, "interaction_association_KEY", _TableName, InteractionAssociationKey)});
			}
		}

		#pragma warning disable 675
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
					InteractionAssociationKey,
					Description,
					AssociateWithContact,
					AssociateWithObject}
												);
				}
				return _columnDescriptors;
			}
		}
		#pragma warning restore 675
		public override bool PersistChanges
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Returns false rather than null, so keys for this table are not treated as auto-numbered.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
#endregion
}

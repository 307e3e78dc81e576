/*
 * Describes the Attachment_Content table. A shared instance reports the table as both its name and
 * its read source, names attachment_content_KEY as the primary key, and returns six column
 * descriptors that are built once and cached. RelatedTables links this table to Attachment through
 * that key column. AttachmentEntity declares the same column and uses it when it adds its relation
 * to this table. Changes are marked as persisted, and the auto-numbering override for the primary
 * key is fixed at false.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class AttachmentContentEntity
		: EntityBase
	{				
		public const string _TableName = @"Attachment_Content";

		#region Entity singleton
		private static readonly AttachmentContentEntity _instance = new AttachmentContentEntity();

		public static AttachmentContentEntity Instance
		{
			get { return _instance; }
		}

		private AttachmentContentEntity()
		{
		}
		#endregion
		
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			get { return AttachmentContentKey; }
		}

		public override string ReadSource
		{
			get { return _TableName; }
		}

		/// <summary>
		/// A new collection is built on every read. Its one entry pairs the Attachment table's
		/// attachment_content_KEY column with this table's key column.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				return new RelatedTableEntryCollection(
					new[]
					{					
						new RelatedTableEntry(
							@"Attachment", 
							@"attachment_content_KEY", 
							_TableName, 
							AttachmentContentKey
						), 
					}
				);
			}
		}
		
		#region ColumnDescriptors
		
		/// <summary>
		/// The changeset columns default to 0, while the key and length columns default to
		/// DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor(
			"create__changeset_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			0,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor(
			"update__changeset_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			0,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor AttachmentContentKey = new DataColumnDescriptor(
			"attachment_content_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor AttachmentContentLength = new DataColumnDescriptor(
			"attachment_content_length",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		/// <summary>
		/// VarChar of 40 with a case-sensitive, accent-sensitive SQL Server collation, so hash
		/// strings that differ only in letter case compare as different. It defaults to an empty
		/// string.
		/// </summary>
		public static readonly DataColumnDescriptor AttachmentContentHashCode = new DataColumnDescriptor(
			"attachment_content_hash_code",
			SqlDbType.VarChar,
			40,
			0,
			string.Intern("Latin1_General_CS_AS"),
			@"",
			DataColumnDescriptorOptions.None);

		/// <summary>
		/// The length 2147483647 is int.MaxValue, the largest size the Int32 argument can carry,
		/// which suits unbounded binary content.
		/// </summary>
		public static readonly DataColumnDescriptor AttachmentContent = new DataColumnDescriptor(
			"attachment_content",
			SqlDbType.VarBinary,
			2147483647,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                if (_columnDescriptors == null)
                {
                    // The list sets the order in which columns are exposed. The changeset columns
                    // come first, as they do in the other persisted entities.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            CreateChangesetKey,
                            UpdateChangesetKey,
                            AttachmentContentKey,
                            AttachmentContentLength,
                            AttachmentContentHashCode,
                            AttachmentContent
                        }
                    );
                }
                return _columnDescriptors;
			}
		}
		#endregion
		
		public override bool PersistChanges
		{
			get { return true; }
		}
		
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns a definite false instead of null for the auto-numbering override.
			get { return false; }
		}
	}
}

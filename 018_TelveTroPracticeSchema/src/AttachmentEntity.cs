/*
 * Describes the Attachment table. Each row holds table_information_KEY, row_KEY and
 * attachment_content_KEY, and the three together form its key through PrimaryKeyColumnNames, since
 * no single primary key name is given. AddRelations adds two relations to a DataSet: one from
 * Attachment_Content's key and one from Table_Information's key, each to the matching column here.
 * On the first read of Instance, the two public relation-name constants are compared with what
 * DataSetTools.BuildRelationName produces for those column pairs. If either differs,
 * InvalidOperationException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class AttachmentEntity
		: EntityBase
	{				
		/// <summary>
		/// Set once the relation-name check has run. Because it is static, the check happens only
		/// on the first Instance read in the process.
		/// </summary>
		private static bool _performedSanityCheck;
		public const string _TableName = @"Attachment";
		/// <summary>
		/// These constants are checked against BuildRelationName in Instance. Renaming a table or
		/// column without updating them makes the first Instance read throw.
		/// </summary>
		public const string RelationToAttachmentContent = "FK_Attachment__Attachment_Content";
		public const string RelationToTableInformation = "FK_Attachment__Table_Information";

		#region Entity singleton
		private static readonly AttachmentEntity _instance = new AttachmentEntity();

		public static AttachmentEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// The flag is set before the comparisons run. If a comparison throws, later
					// reads skip the check and return the instance.
					_performedSanityCheck = true;
					// Ordinal comparison, so the names must match exactly, including case. The
					// exception message names the constant that did not match.
					if (string.Compare(RelationToAttachmentContent, DataSetTools.BuildRelationName(_TableName, AttachmentContentKey, @"Attachment_Content", AttachmentContentEntity.AttachmentContentKey), StringComparison.Ordinal) != 0) throw new InvalidOperationException("RelationToAttachmentContent");
					if (string.Compare(RelationToTableInformation, DataSetTools.BuildRelationName(_TableName, TableInformationKey, @"Table_Information", TableInformationEntity.TableInformationKey), StringComparison.Ordinal) != 0) throw new InvalidOperationException("RelationToTableInformation");
				}
				return _instance;
			}
		}

		private AttachmentEntity()
		{
		}
		#endregion
		
		public override void AddRelations(DataSet ds)
		{
			// Links the parent Attachment_Content key to this table's attachment_content_KEY.
			// Parent and child appear in the opposite order from the BuildRelationName call in the
			// check.
			DataSetTools.AddRelation(ds,
				@"Attachment_Content",
				AttachmentContentEntity.AttachmentContentKey,
				_TableName,
				AttachmentContentKey);
			
			// Builds the second relation the same way, from Table_Information's key to
			// table_information_KEY.
			DataSetTools.AddRelation(ds,
				@"Table_Information",
				TableInformationEntity.TableInformationKey,
				_TableName,
				TableInformationKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Empty because no single column identifies a row; see PrimaryKeyColumnNames.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			get { return _TableName; }
		}
		
		#region ColumnDescriptors
		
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

		public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor(
			"row_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor(
			"table_information_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor AttachmentContentKey = new DataColumnDescriptor(
			"attachment_content_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor AttachmentName = new DataColumnDescriptor(
			"attachment_name",
			SqlDbType.NVarChar,
			260,
			0,
			string.Intern("Latin1_General_CI_AS"),
			@"",
			DataColumnDescriptorOptions.None);

		/// <summary>
		/// 1073741823 is 2^30 - 1, the character limit of a SQL Server nvarchar(max) column. The
		/// name column uses 260 with the same case-insensitive collation.
		/// </summary>
		public static readonly DataColumnDescriptor AttachmentComment = new DataColumnDescriptor(
			"attachment_comment",
			SqlDbType.NVarChar,
			1073741823,
			0,
			string.Intern("Latin1_General_CI_AS"),
			@"",
			DataColumnDescriptorOptions.None);

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            CreateChangesetKey,
                            UpdateChangesetKey,
                            RowKey,
                            TableInformationKey,
                            AttachmentContentKey,
                            AttachmentName,
                            AttachmentComment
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
			get { return false; }
		}

		public override IEnumerable<string> PrimaryKeyColumnNames
		{
			// The composite key runs table information, then row, then content key, which differs
			// from the order in ColumnDescriptors. Each descriptor converts implicitly to a string
			// for the array.
			get { return new string[] { TableInformationKey, RowKey, AttachmentContentKey }; }
		}
	}
}

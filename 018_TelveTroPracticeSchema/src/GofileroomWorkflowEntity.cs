/*
 * Describes the Gofileroom_Workflow table to the EntityBase data layer through one shared
 * instance. Static column descriptors carry each column's name, SQL type, width and collation, and
 * the overridden properties report the table name, key, read source, related Project table and
 * column list. The private constructor means callers reach it only through Instance. Every column
 * uses PersistOnInsertOrUpdate, and reads come from the table itself, not a view.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class GofileroomWorkflowEntity : EntityBase
	{
		// Private to ensure singleton-only instances are used.

		readonly private static GofileroomWorkflowEntity _instance = new GofileroomWorkflowEntity();

		/// <summary>
		/// Returned by both TableName and ReadSource, so the two always name the same table.
		/// </summary>
		public const string _TableName = "Gofileroom_Workflow";

		/// <summary>
		/// Integer key column, returned as PrimaryKeyName and used as this table's side of the
		/// Project entry in RelatedTables.
		/// </summary>
		static public readonly DataColumnDescriptor GofileroomWorkflowKey = new DataColumnDescriptor("gofileroom_workflow_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		/// <summary>
		/// Text columns here name Latin1_General_CS_AS, a case- and accent-sensitive SQL Server
		/// collation, and pass an empty string where the integer columns pass DBNull.Value.
		/// </summary>
		static public readonly DataColumnDescriptor FolderId = new DataColumnDescriptor("folder_id", SqlDbType.NVarChar, 10, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor WorkflowId = new DataColumnDescriptor("workflow_id", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor WorkflowTemplateId = new DataColumnDescriptor("workflow_template_id", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ServiceTypeId = new DataColumnDescriptor("service_type_id", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ClientName = new DataColumnDescriptor("client_name", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ClientNumber = new DataColumnDescriptor("client_number", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor Engagement = new DataColumnDescriptor("engagement", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor WorkflowYear = new DataColumnDescriptor("workflow_year", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor PeriodEnd = new DataColumnDescriptor("period_end", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor Workflow = new DataColumnDescriptor("workflow", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor WorkflowDescription = new DataColumnDescriptor("workflow_description", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ServiceType = new DataColumnDescriptor("service_type", SqlDbType.NVarChar, 255, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor PersonInCharge = new DataColumnDescriptor("person_in_charge", SqlDbType.NVarChar, 100, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);

		/// <summary>
		/// Static, so every caller shares the one collection that ColumnDescriptors fills on first
		/// read.
		/// </summary>
		static private DataColumnDescriptorCollection _columnDescriptors;

		public static GofileroomWorkflowEntity Instance
		{
			get
			{
				return _instance;
			}
		}
		/// <summary>
		/// Keep this free of reads of the static descriptors: _instance is set by the first static
		/// initializer, before the descriptor fields below it are assigned, so they would still be
		/// null here.
		/// </summary>
		GofileroomWorkflowEntity()
		{
		}

		#region Implemented abstract methods

		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		public override string PrimaryKeyName
		{
			get
			{
				// Returns a descriptor where a string is expected, which compiles only through an
				// implicit conversion from DataColumnDescriptor to string.
				return GofileroomWorkflowKey;
			}
		}

		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}

		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Builds a new collection on every read, holding one entry that ties the Project
				// table's gofileroom_workflow_KEY column to this table's key.
				return new RelatedTableEntryCollection(new RelatedTableEntry("Project", "gofileroom_workflow_KEY", _TableName, GofileroomWorkflowKey));
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Argument order becomes collection order; a descriptor left out here is not
				// reported even though its static field exists.
				if (_columnDescriptors == null) { _columnDescriptors = new DataColumnDescriptorCollection(GofileroomWorkflowKey, FolderId, WorkflowId, WorkflowTemplateId, ServiceTypeId, ClientName, ClientNumber, Engagement, WorkflowYear, PeriodEnd, Workflow, WorkflowDescription, ServiceType, PersonInCharge); }
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}

		public override bool? PrimaryKeyAutoNumberOverride 
		{
			get
			{
				// Returns a definite false rather than null, which the nullable type would also
				// allow.
				return false;
			}
		}

		#endregion
	}
}

namespace TelveTro.PracticeSchema
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using JetBrains.Annotations;
	
	/// <summary>
	/// Describes the read-only Invoice_Format_Storage_Style lookup table. Invoice rows refer to it.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InvoiceFormatStorageStyleEntity : EntityBase
	{
		/// <summary>
		/// Used as the table name, as the read source and as the parent name in RelatedTables.
		/// </summary>
		public const string _TableName = "Invoice_Format_Storage_Style";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor InvoiceFormatStorageStyleKey = new DataColumnDescriptor("invoice_format_storage_style_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Built on the first ColumnDescriptors access and shared afterwards.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created when the type is initialised, so Instance needs no null check.
		/// </summary>
		private static readonly InvoiceFormatStorageStyleEntity _instance = new InvoiceFormatStorageStyleEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static InvoiceFormatStorageStyleEntity Instance
		{
			get { return _instance; }
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private InvoiceFormatStorageStyleEntity()
		{
		}
		
		/// <summary>
		/// Writable data table's name.
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}
		
		/// <summary>
		/// Primary key column name in data set. (same as TableName + '_KEY' with no trailing '_KEY' in Data Service.)
		/// </summary>
		public override string PrimaryKeyName
		{
			// The key descriptor is returned as the string key name.
			get { return InvoiceFormatStorageStyleKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return InvoiceFormatStorageStyleEntity._TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			// Styles are identified by description, which is at most 250 characters and defaults
			// to an empty string.
			get { return Description; }
		}
		

		/// <summary>
		/// The related tables.
		/// </summary>
		/// <remarks>
		/// This doesn't include all possibilities, just the ones that have been referenced.
		/// </remarks>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Invoice refers to this table through its column of the same name,
				// invoice_format_storage_style_KEY. A new collection is built on each read.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
				                                       	{ new RelatedTableEntry("Invoice", "invoice_format_storage_style_KEY", InvoiceFormatStorageStyleEntity._TableName, InvoiceFormatStorageStyleKey)
				                                       	});
			}
		}
		
		/// <summary>
		/// Metadata for this table.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The lazy build is not locked. Concurrent first reads produce equal collections.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ InvoiceFormatStorageStyleKey, Description
					                                                        	});
				}
				return _columnDescriptors;
			}
		}
		
		/// <summary>
		/// If true, the overall system should start a transaction and call PersistData.
		/// </summary>
		public override bool PersistChanges
		{
			// Changes are never persisted for this lookup table.
			get { return false;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// False, not null, so the key is never auto-numbered.
				return false;
			}
		}
	}
}

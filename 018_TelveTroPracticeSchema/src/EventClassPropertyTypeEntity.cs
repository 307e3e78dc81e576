/*
 * Describes the "Event_Class_Property_Type" table as a singleton schema entity with only a key and
 * a description column. The base class uses these descriptors for schema building and history. The
 * identifier is the description column itself, so history names are just the description text.
 * Monitored event rows reference this table through event_class_property_type_KEY. PersistChanges
 * and PrimaryKeyAutoNumberOverride both return false.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class EventClassPropertyTypeEntity : EntityBase
		{
		private EventClassPropertyTypeEntity() { }

		private static readonly EventClassPropertyTypeEntity _instance = new EventClassPropertyTypeEntity();

		public static EventClassPropertyTypeEntity Instance
			{
			get { return _instance; }
			}

		public const string _TableName = "Event_Class_Property_Type";

		public override string TableName
			{
			get { return _TableName; }
			}

		public override string PrimaryKeyName
			{
			get { return EventClassPropertyTypeKey; }
			}

		public override string ReadSource
			{
			get
				{
  				return EventClassPropertyTypeEntity._TableName;
				}
			}

		public override bool HasIdentifier
			{
			get { return true; }
			}

		/// <summary>
		/// Since the identifier column is "description", the base class skips its separate
		/// description step and does not repeat the text.
		/// </summary>
		public override string IdentifierName
			{
			get { return Description; }
			}

		/// <summary>
		/// A new collection is built on every read, holding the single reference from
		/// MonitoredEventEntity's table.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				return new RelatedTableEntryCollection(new[]
					{
					new RelatedTableEntry(MonitoredEventEntity._TableName, "event_class_property_type_KEY", EventClassPropertyTypeEntity._TableName, EventClassPropertyTypeEntity.EventClassPropertyTypeKey),
					});
				}
			}

		public static readonly DataColumnDescriptor EventClassPropertyTypeKey = new DataColumnDescriptor("event_class_property_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumberKey);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), string.Empty, DataColumnDescriptorOptions.AutoNumberKey);
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Built on first access, stored in a static field, and reused by all later reads.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(new[]
																		   { 
																		   EventClassPropertyTypeKey, 
																		   Description,
																		   });
				return _columnDescriptors;
				}
			}

		public override bool PersistChanges
			{
			get { return false; }
			}

		public override bool? PrimaryKeyAutoNumberOverride
			{
			get { return false; }
			}
		}
	}

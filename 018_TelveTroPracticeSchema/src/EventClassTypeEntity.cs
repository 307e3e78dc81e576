/*
 * Describes the "Event_Class_Type" table as a singleton schema entity made of a key and a
 * 30-character description column. The identifier is the description, so history names contain
 * only that text. The tables of MonitoredEventEntity and RecordedEventEntity both reference this
 * one through event_class_type_KEY. Like the property type entity, it returns false for
 * PersistChanges and PrimaryKeyAutoNumberOverride.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class EventClassTypeEntity : EntityBase
		{
		private EventClassTypeEntity() { }

		private static readonly EventClassTypeEntity _instance = new EventClassTypeEntity();

		public static EventClassTypeEntity Instance
			{
			get { return _instance; }
			}

		public const string _TableName = "Event_Class_Type";

		public override string TableName
			{
			get { return _TableName; }
			}

		public override string PrimaryKeyName
			{
			get { return EventClassTypeKey; }
			}

		public override string ReadSource
			{
			get
				{
  				return EventClassTypeEntity._TableName;
				}
			}

		public override bool HasIdentifier
			{
			get { return true; }
			}

		/// <summary>
		/// Since the identifier column is "description", the base class does not append the
		/// description a second time.
		/// </summary>
		public override string IdentifierName
			{
			get { return Description; }
			}

		/// <summary>
		/// A new collection is built on every read, holding one entry for each of the two referring
		/// tables.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				return new RelatedTableEntryCollection(new[]
					{
					new RelatedTableEntry(MonitoredEventEntity._TableName, "event_class_type_KEY", EventClassTypeEntity._TableName, EventClassTypeEntity.EventClassTypeKey),
					new RelatedTableEntry(RecordedEventEntity._TableName, "event_class_type_KEY", EventClassTypeEntity._TableName, EventClassTypeEntity.EventClassTypeKey),
					});
				}
			}

		public static readonly DataColumnDescriptor EventClassTypeKey = new DataColumnDescriptor("event_class_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumberKey);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 30, 0, string.Intern("Latin1_General_CI_AS"), string.Empty, DataColumnDescriptorOptions.AutoNumberKey);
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
																		   EventClassTypeKey, 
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

/*
 * Describes the Recorded_Event_Notification_Staff_Portlet row set to the data layer through one
 * shared instance. That instance exposes the table name, the primary key name and an ordered list
 * of sixteen column descriptors. Each column has a string constant for its name and a static
 * DataColumnDescriptor built from that constant. ColumnDescriptors gathers those descriptors into
 * one collection on its first read and returns that same collection on every later read. Besides
 * key, date and foreign key columns, the set carries columns whose names begin with
 * recorded_event__ or client__.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [System.CLSCompliant(false)]
    public class RecordedEventNotificationStaffPortletEntity : EntityBase
    {
        /// <summary>
        /// Public and const, so other code can name this table without going through Instance; the
        /// value is compiled into callers, so renaming the table means rebuilding them too.
        /// </summary>
        public const string _TableName = "Recorded_Event_Notification_Staff_Portlet";

        /// <summary>
        /// Static initializers run in textual order, so this object exists before any descriptor
        /// field below is set; this is harmless only because the private constructor reads none of
        /// them, and any code added there must keep it that way.
        /// </summary>
        private static readonly RecordedEventNotificationStaffPortletEntity instance = new RecordedEventNotificationStaffPortletEntity();
        /// <summary>
        /// Null until the first ColumnDescriptors read builds the collection; the field is static,
        /// so the one cached collection serves the single instance for the life of the process.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #region RecordedEventNotificationStaffPortletEntityConstants
        /// <summary>
        /// These strings are the SQL column names each descriptor carries and PrimaryKeyName
        /// returns, so changing one changes what the data layer looks for, not just a C# symbol.
        /// </summary>
        public const string RecordedEventNotificationStaffPortletKey = "recorded_event_notification_staff_portlet_KEY";
        public const string RecordedEventNotificationKey = "recorded_event_notification_KEY";
        public const string ReadDateUtc = "read_date_utc";
        public const string DismissedDateUtc = "dismissed_date_utc";
        public const string RecordedEventKey = "recorded_event_KEY";
        public const string StaffKey = "staff_KEY";
        /// <summary>
        /// From here down, each name carries a double-underscore prefix (recorded_event__, and
        /// client__ for the last two) in front of the column name proper; the prefix is part of the
        /// string and must be kept when a column is referenced by name.
        /// </summary>
        public const string RecordedEventCreateDateUtc = "recorded_event__create_date_utc";
        public const string RecordedEventAlertLevelKey = "recorded_event__alert_level_KEY";
        public const string RecordedEventUpdateStaffKey = "recorded_event__update__staff_KEY";
        public const string RecordedEventClientKey = "recorded_event__client_KEY";
        public const string RecordedEventEventTypeKey = "recorded_event__event_type_KEY";
        public const string RecordedEventEventClassTypeKey = "recorded_event__event_class_type_KEY";
        public const string RecordedEventText = "recorded_event__text";
        public const string RecordedEventDetails = "recorded_event__details";
        public const string ClientClientId = "client__client_id";
        /// <summary>
        /// GalsaVelscription holds the client__description column name; its descriptor field uses
        /// the same name with the ColumnDescriptor suffix, so a rename touches both the constant
        /// and the field.
        /// </summary>
        public const string GalsaVelscription = "client__description";
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private RecordedEventNotificationStaffPortletEntity()
        {
        }
        #endregion

        #region Properties

        public static RecordedEventNotificationStaffPortletEntity Instance
        {
            get { return instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Returns the plain string constant, so the key column is named by its SQL name.
        /// </summary>
        public override string PrimaryKeyName => RecordedEventNotificationStaffPortletKey;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The array order sets the collection order: the portlet key comes first and the
                // notification key second. This is the reverse of the order in which the two
                // fields are declared below. The order of the remaining fields matches their
                // declaration order.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                            new[]
                              {
                                  RecordedEventNotificationStaffPortletKeyColumnDescriptor, 
                                  RecordedEventNotificationKeyColumnDescriptor, 
                                  ReadDateUtcColumnDescriptor, 
                                  DismissedDateUtcColumnDescriptor, 
                                  RecordedEventKeyColumnDescriptor, 
                                  StaffKeyColumnDescriptor, 
                                  RecordedEventCreateDateUtcColumnDescriptor, 
                                  RecordedEventAlertLevelKeyColumnDescriptor, 
                                  RecordedEventUpdateStaffKeyColumnDescriptor, 
                                  RecordedEventClientKeyColumnDescriptor, 
                                  RecordedEventEventTypeKeyColumnDescriptor, 
                                  RecordedEventEventClassTypeKeyColumnDescriptor, 
                                  RecordedEventTextColumnDescriptor, 
                                  RecordedEventDetailsColumnDescriptor, 
                                  ClientClientIdColumnDescriptor, 
                                  GalsaVelscriptionColumnDescriptor
                              }
                        );
                }

                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get { return false; }
        }

        #endregion

        #region Columns

        #region RecordedEventNotificationKeyColumn
        /// <summary>
        /// Every descriptor below passes a name, SQL type, precision, scale, default value and two
        /// flags. The Int columns use precision 10 and scale 0, the ten digits of a SQL int, and
        /// default to DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor RecordedEventNotificationKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventNotificationKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region RecordedEventNotificationStaffPortletKeyColumn
        public static readonly DataColumnDescriptor RecordedEventNotificationStaffPortletKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventNotificationStaffPortletKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region ReadDateUtcColumn
        /// <summary>
        /// The DateTime columns use precision 23 and scale 3, which is SQL Server datetime's
        /// 23-character text form with three fractional-second digits. Both read and dismissed
        /// dates pass true, true as their flags, while the key columns pass false, true.
        /// </summary>
        public static readonly DataColumnDescriptor ReadDateUtcColumnDescriptor = new DataColumnDescriptor
            (
                ReadDateUtc,
                SqlDbType.DateTime,
                23,
                3,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region DismissedDateUtcColumn
        public static readonly DataColumnDescriptor DismissedDateUtcColumnDescriptor = new DataColumnDescriptor
            (
                DismissedDateUtc,
                SqlDbType.DateTime,
                23,
                3,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region RecordedEventKeyColumn
        public static readonly DataColumnDescriptor RecordedEventKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region StaffKeyColumn
        public static readonly DataColumnDescriptor StaffKeyColumnDescriptor = new DataColumnDescriptor
            (
                StaffKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                true

            );
        #endregion

        #region RecordedEventCreateDateUtcColumn
        /// <summary>
        /// This is the only DateTime descriptor here that passes false, false as its flag pair.
        /// </summary>
        public static readonly DataColumnDescriptor RecordedEventCreateDateUtcColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventCreateDateUtc,
                SqlDbType.DateTime,
                23,
                3,
                System.DBNull.Value,
                false,
                false
            );
        #endregion

        #region RecordedEventAlertLevelKeyColumn
        /// <summary>
        /// This column and the next two Int columns pass true, false as their flags. That is the
        /// same pair that RecordedEventDetails and ClientClientId use further down.
        /// </summary>
        public static readonly DataColumnDescriptor RecordedEventAlertLevelKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventAlertLevelKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                false
            );
        #endregion

        #region RecordedEventUpdateStaffKeyColumn
        public static readonly DataColumnDescriptor RecordedEventUpdateStaffKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventUpdateStaffKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                false
            );
        #endregion

        #region RecordedEventClientKeyColumn
        public static readonly DataColumnDescriptor RecordedEventClientKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventClientKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                false
            );
        #endregion

        #region RecordedEventEventTypeKeyColumn
        public static readonly DataColumnDescriptor RecordedEventEventTypeKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventEventTypeKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region RecordedEventEventClassTypeKeyColumn
        public static readonly DataColumnDescriptor RecordedEventEventClassTypeKeyColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventEventClassTypeKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region RecordedEventTextColumn
        /// <summary>
        /// 1073741823 is 2^30 − 1, the nvarchar(max) character limit. This descriptor uses the
        /// overload that takes a DataColumnDescriptorOptions value (None) instead of two bools,
        /// although RecordedEventDetails below has the same type and size and uses the bool form.
        /// The string columns default to an empty string rather than DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor RecordedEventTextColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventText,
                SqlDbType.NVarChar,
                1073741823,
                0,
                "",
                DataColumnDescriptorOptions.None
            );
        #endregion

        #region RecordedEventDetailsColumn
        public static readonly DataColumnDescriptor RecordedEventDetailsColumnDescriptor = new DataColumnDescriptor
            (
                RecordedEventDetails,
                SqlDbType.NVarChar,
                1073741823,
                0,
                "",
                true,
                false
            );
        #endregion

        #region ClientClientIdColumn
        /// <summary>
        /// Declared size of 11 characters, so a longer client id does not fit the column's SQL
        /// type.
        /// </summary>
        public static readonly DataColumnDescriptor ClientClientIdColumnDescriptor = new DataColumnDescriptor
            (
                ClientClientId,
                SqlDbType.NVarChar,
                11,
                0,
                "",
                true,
                false
            );
        #endregion

        #region GalsaVelscriptionColumn
        /// <summary>
        /// 30-character limit; its flags are false, true, the same pair as the key columns.
        /// </summary>
        public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor = new DataColumnDescriptor
            (
                GalsaVelscription,
                SqlDbType.NVarChar,
                30,
                0,
                "",
                false,
                true
            );
        #endregion

        #endregion
    }
}

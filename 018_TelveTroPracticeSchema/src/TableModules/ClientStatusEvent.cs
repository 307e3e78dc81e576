/*
 * Describes the columns of the "Client_Status_Event" table for a table module that wraps a DataSet
 * and a data service. Each of the five entity columns has a static descriptor that is created the
 * first time it is requested and then reused by every instance. The ColumnDescriptors override
 * gathers these into one shared collection, so the first read of that collection also creates any
 * descriptor not yet built.
 */
using System.Data;
using System.Diagnostics;


using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.TableModules
{

    /// <summary>
    /// Instances differ only in the DataSet and service they wrap, because all column metadata is
    /// held in static members.
    /// </summary>
    public class ClientStatusEvent : TableModuleBase
    {
        #region static fields

        /// <summary>
        /// Each of these fields stays null until its matching static property is first read, and
        /// that same instance is returned from then on.
        /// </summary>
        private static KeyColumnDescriptor _ClientKeyColumnDescriptor;
        private static KeyColumnDescriptor _StatusEventKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _EventDateUtcColumnDescriptor;
        private static StringColumnDescriptor _UserNameColumnDescriptor;
        private static StringColumnDescriptor _CommentsColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        #endregion


        /// <summary>
        /// Passes the fixed table name to the base class with the caller's DataSet and data
        /// service; the static descriptors do not depend on these arguments.
        /// </summary>
        public ClientStatusEvent(DataSet data, IDataService dataService)
            : base(data, "Client_Status_Event", dataService)
        { }

        public static KeyColumnDescriptor ClientKeyColumnDescriptor
        {
            get
            {
                // Lazy creation: the descriptor is built on the first call, and every later call
                // returns that same object.
                if (_ClientKeyColumnDescriptor == null)
                {
                    _ClientKeyColumnDescriptor = new KeyColumnDescriptor(
                        ClientStatusEventEntity.ClientKey,
                        false,
                        false,
                        true,
                        "Client"
                        );
                }
                return _ClientKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StatusEventKeyColumnDescriptor
        {
            get
            {
                if (_StatusEventKeyColumnDescriptor == null)
                {
                    _StatusEventKeyColumnDescriptor = new KeyColumnDescriptor(
                        ClientStatusEventEntity.StatusEventKey,
                        false,
                        false,
                        true,
                        "Status_Event"
                        );
                }
                return _StatusEventKeyColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor EventDateUtcColumnDescriptor
        {
            [DebuggerStepThrough]
            [NotNull]
            get
            {
                if (_EventDateUtcColumnDescriptor == null)
                {
                    // Unlike the key descriptors, the date descriptor receives only the entity
                    // column and two flags.
                    _EventDateUtcColumnDescriptor = new DateTimeColumnDescriptor(
                        ClientStatusEventEntity.EventDateUtc,
                        false,
                        false
                        );
                }
                return _EventDateUtcColumnDescriptor;
            }
        }

        public static StringColumnDescriptor UserNameColumnDescriptor
        {
            // ReSharper disable InconsistentNaming
            [DebuggerStepThrough]
            [NotNull]
            get
            {
                if (_UserNameColumnDescriptor == null)
                {
                    // Uses the same arguments as the Comments descriptor, except for the entity
                    // column it describes.
                    _UserNameColumnDescriptor = new StringColumnDescriptor(
                        ClientStatusEventEntity.UserName,
                        false,
                        false,
                        0,
                        true,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal
                        );
                }
                return _UserNameColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            [DebuggerStepThrough]
            [NotNull]
            get
            {
                if (_CommentsColumnDescriptor == null)
                {
                    _CommentsColumnDescriptor = new StringColumnDescriptor(
                        ClientStatusEventEntity.Comments,
                        false,
                        false,
                        0,
                        true,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal
                        );
                }
                return _CommentsColumnDescriptor;
            }
        }

        // ReSharper restore InconsistentNaming

        [NotNull]
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            [DebuggerStepThrough]
            get
            {
                // Built once from the five property getters. The status-event key is listed before
                // the client key, which is not the order in which the fields are declared.
                if (_columnDescriptors == null)
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                        {
                            StatusEventKeyColumnDescriptor,
                            ClientKeyColumnDescriptor,
                            EventDateUtcColumnDescriptor,
                            UserNameColumnDescriptor,
                            CommentsColumnDescriptor
                        });
                // Static, so every ClientStatusEvent instance shares this one collection.
                return _columnDescriptors;
            }
        }
    }
}

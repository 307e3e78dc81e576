/*
 * Turns rows of a file-transfer event query into typed model objects and builds the query
 * expression for them. Update reads only the columns that the row's table contains, so any
 * property without a matching column keeps its default. Joined columns are told apart by prefix:
 * contact__ for the contact, staff__ for the staff member, and of__ for a second contact
 * reference. CreateModels collects the column names once and maps each row through Update.
 * GetExpression keeps the event entity's own columns and left-joins the file-transfer expression.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    class FileTransferEventModel
    {
        /// <summary>
        /// Public, unlike the other prefixes, so code outside this class can name the of__ columns.
        /// </summary>
        public const string OfPrefix = "of__";
        const string ContactPrefix = "contact__",
                     StaffPrefix = "staff__";

        public int FileTransferEventKey { get; private set; }
        public int FileTransferKey { get; private set; }
        public int? FileTransferFileKey { get; private set; }
        public int FileTransferEventTypeKey { get; private set; }
        public DateTime EventDateUtc { get; private set; }
        /// <summary>
        /// Converted on each read from the stored UTC value with the machine's local time zone.
        /// </summary>
        public DateTime EventDateLocal { get { return EventDateUtc.ToLocalTime(); } }
        public string Label { get; private set; }
        public string IPAddress { get; private set; }

        //Staff properties
        public string StaffId { get; private set; }
        public string StaffDescription { get; private set; }
        /// <summary>
        /// Always an empty string, so the staff icon column binds to no key.
        /// </summary>
        public string StaffIcon { get { return string.Empty; } }

        //Contact properties
        public string ContactFileAs { get; set; }
        public string ContactId { get; set; }
        public ContactType ContactType { get; set; }
        public string ContactTypeDescription { get; set; }
        /// <summary>
        /// The description text serves as the icon key.
        /// </summary>
        public string ContactTypeIcon { get { return ContactTypeDescription;} }

        //"of" properties
        public string OfContactDescription { get; set; }
        public string OfContactId { get; set; }
        public ContactType? OfContactType { get; set; }
        public string OfContactTypeDescription { get; set; }
        public string OfContactTypeIcon { get { return OfContactTypeDescription;} }

        public string EventType { get { return EnumCache.GetEnumDescription((FileTransferEventType)FileTransferEventTypeKey); } }
        
        /// <summary>
        /// Sets only the properties whose columns are present and returns this, so it can be used
        /// in a LINQ Select. A column that is present but holds DBNull makes row.Field throw for
        /// non-nullable types such as int and DateTime.
        /// </summary>
        public FileTransferEventModel Update(DataRow row, HashSet<string> columnsInRow)
        {
            if (columnsInRow.Contains(FileTransferEventEntity.FileTransferEventKey))                { FileTransferEventKey = row.Field<int>(FileTransferEventEntity.FileTransferEventKey); }
            if (columnsInRow.Contains(FileTransferEventEntity.FileTransferKey))                     { FileTransferKey = row.Field<int>(FileTransferEventEntity.FileTransferKey); }
            if (columnsInRow.Contains(FileTransferEventEntity.FileTransferFileKey))                 { FileTransferFileKey = row.Field<int?>(FileTransferEventEntity.FileTransferFileKey); }
            if (columnsInRow.Contains(FileTransferEventEntity.FileTransferKey))                     { FileTransferKey = row.Field<int>(FileTransferEventEntity.FileTransferKey); }
            if (columnsInRow.Contains(FileTransferEventEntity.FileTransferEventTypeKey))            { FileTransferEventTypeKey = row.Field<int>(FileTransferEventEntity.FileTransferEventTypeKey); }
            if (columnsInRow.Contains(FileTransferEventEntity.EventDateUtc))                        { EventDateUtc = row.Field<DateTime>(FileTransferEventEntity.EventDateUtc); }
            if (columnsInRow.Contains(FileTransferEventEntity.Label))                               { Label = row.Field<string>(FileTransferEventEntity.Label); }
            if (columnsInRow.Contains(FileTransferEventEntity.IPAddress))                           { IPAddress = row.Field<string>(FileTransferEventEntity.IPAddress); }

            if (columnsInRow.Contains("contact__file_as"))                                          { ContactFileAs = row.Field<string>("contact__file_as"); }
            if (columnsInRow.Contains("contact__contact_id"))                                       { ContactId = row.Field<string>("contact__contact_id"); }
            if (columnsInRow.Contains(ContactPrefix + "contact_type__description"))                 { ContactTypeDescription = row.Field<string>(ContactPrefix + "contact_type__description"); }
            // Read straight as the enum type from the joined contact type key column.
            if (columnsInRow.Contains(ContactPrefix + "contact_type_KEY"))                          { ContactType = row.Field<ContactType>(ContactPrefix + "contact_type_KEY"); }

            if (columnsInRow.Contains(StaffPrefix + "description"))                                 { StaffDescription = row.Field<string>(StaffPrefix + "description"); }
            if (columnsInRow.Contains(StaffPrefix + "contact_id"))                                  { StaffId = row.Field<string>(StaffPrefix + "contact_id"); }

            if (columnsInRow.Contains(OfPrefix + "description"))                                    { OfContactDescription = row.Field<string>(OfPrefix + "description"); }
            if (columnsInRow.Contains(OfPrefix + "contact_id"))                                     { OfContactId = row.Field<string>(OfPrefix + "contact_id"); }
            // Read as a nullable int and then cast, so a missing joined contact gives null instead
            // of throwing.
            if (columnsInRow.Contains(OfPrefix + "contact_type_KEY"))                               { OfContactType = (ContactType?)row.Field<int?>(OfPrefix + "contact_type_KEY"); }
            if (columnsInRow.Contains(OfPrefix + "contact_type__description"))                      { OfContactTypeDescription = row.Field<string>(OfPrefix + "contact_type__description"); }
            return this;
        }

        public static IEnumerable<FileTransferEventModel> CreateModels(DataTable table)
        {
            var columnNames = new HashSet<string>(table.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            // The result is lazy: each enumeration builds new model objects from the table's
            // current rows. The anonymous pair creates one model per row before Update fills it.
            return table.AsEnumerable().Select(row => new { row, model = new FileTransferEventModel() }).Select(d => d.model.Update(d.row, columnNames));
        }

        [NotNull]
        public static Expression GetExpression([NotNull] ICommonDataService dataService)
        {
            // Because of the left join on FileTransferKey, events with no matching file transfer
            // stay in the result.
            return Entities.FileTransferEvent.DropAllBut(FileTransferEventEntity.Instance.ColumnsAsFieldReferences(true))
                .LeftJoin(FileTransferModel.GetExpression(dataService), Fields.FileTransferKey);
        }
    }
}

/*
 * Table module for Monitored_Event_Action rows, whose validation requires added or modified rows
 * to name a lookup table and field and, for the Staff/staff_KEY pair, a nonzero row key.
 * MonitoredEventActionData is the immutable value that BuildMonitoredEvent turns into such rows.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
    public class MonitoredEventAction : TableModuleBase
    {
        public MonitoredEventAction(DataSet data, IDataService dataService)
            : base(data, "Monitored_Event_Action", dataService)
        {
        }

        /// <summary>
        /// Unchanged and deleted rows skip the checks below and go straight to the base validation;
        /// a failed check sets RowError and returns false without calling the base.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            if (row == null)
                return false;

            // cannot have empty <Staff> selections
            if ((row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified))
            {
                // The as casts turn a non-string or DBNull value into null, which the emptiness
                // test then rejects.
                string lookupTableName = row[MonitoredEventActionEntity.LookupTableName] as string;
                string fieldName = row[MonitoredEventActionEntity.FieldName] as string;

                if (string.IsNullOrEmpty(lookupTableName) || string.IsNullOrEmpty(fieldName))
                {
                    row.RowError = StringFormatter.Format(PracticeSchemaStrings.MonitoredEventAction_MustSpecifyStaffMemberOrRole(DataService.LanguageProvider.Language), "<Staff>");
                    return false;
                }

                if (lookupTableName == "Staff" && fieldName == "staff_KEY")
                {
                    bool emptyKeySelection = false;
                    int key = 0;
                    // A null or DBNull RowKey counts as zero, so a Staff action built with RowKey
                    // 0, whose column BuildMonitoredEvent leaves unset, fails here if that column
                    // holds DBNull.
                    object obj = row[MonitoredEventActionEntity.RowKey];
                    if (obj != null && obj != DBNull.Value)
                        key = (int)obj;
                    if (key == 0)
                        emptyKeySelection = true;

                    if (emptyKeySelection)
                    {
                        row.RowError = StringFormatter.Format(PracticeSchemaStrings.MonitoredEventAction_MustSpecifyStaffMember(DataService.LanguageProvider.Language), "<Staff>");
                        return false;
                    }
                }
            }

            return base.DataValidation(row);
        }

        public override bool CanDelete(int key)
        {
            return true;
        }
    }

    /// <summary>
    /// Carrier for one action: values are checked once in the constructor and exposed only through
    /// read-only properties.
    /// </summary>
    public class MonitoredEventActionData
    {
        private readonly string _tableName;
        private readonly string _fieldName;
        private readonly bool _emailStaff;
        private readonly int _rowKey;

        public MonitoredEventActionData(string tableName, string fieldName, int rowKey, bool emailStaff)
        {
            if (string.IsNullOrEmpty(tableName))
                throw new System.ArgumentException("Bad table name parameter");

            // The field name may be empty though the table name may not; an empty field name still
            // fails MonitoredEventAction.DataValidation once the row is added or modified.
            if (fieldName == null)
                throw new System.ArgumentException("Bad field name parameter");

            _tableName = tableName;
            _fieldName = fieldName;
            _rowKey = rowKey;
            _emailStaff = emailStaff;
        }

        public string TableName
        {
            get { return _tableName; }
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public int RowKey
        {
            get { return _rowKey; }
        }

        public bool EmailStaff
        {
            get { return _emailStaff; }
        }
    }
}

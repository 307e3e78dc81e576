/*
 * Represents one audited change to a table row, combining its changeset (when, who, where, which
 * program), its row identity and its field-level changes. Table name and action text come from
 * callbacks evaluated on each read, while the field changes are copied into a read-only list at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace TelveTro.PracticeSchema
{
    [DebuggerDisplay("{UpdateDate} {Action} {Identity.Entity} {Identity.RowIdentifier}")]
    public class History
    {
        public HistoryIdentity GetIdentity()
        {
            return this.Identity;
        }

        public History(Changeset changeset, HistoryIdentity identity, Func<string> getTableName, Func<string> getActionDescription, IEnumerable<FieldHistory> fieldHistory)
        {
            this.Changeset = changeset;
            this.Identity = identity;
            this._getTableName = getTableName;
            this._getActionDescription = getActionDescription;
            // A null field list yields an empty collection, so FieldHistory is never null.
            if (fieldHistory == null)
            {
                this.FieldHistory = new ReadOnlyCollection<FieldHistory>(new List<FieldHistory>());
                return;
            }

            this.FieldHistory = new ReadOnlyCollection<FieldHistory>(fieldHistory.ToList());
        }

        /// <summary>
        /// The changeset end time is kept in UTC and is converted to the machine's local time here.
        /// </summary>
        public DateTime UpdateDate => this.Changeset.ResolvedEndDateUtc.ToLocalTime();

        public string Staff => this.Changeset.UserName;

        public string Action => this._getActionDescription();

        public string TableName => this._getTableName();

        public string Row => this.Identity.RowKey;

        /// <summary>
        /// Table name and row key joined by one space, for example "Link 42".
        /// </summary>
        public string Item => this.TableName + " " + this.Row;

        public string ItemDescription => this.Identity.RowIdentifier;

        public string User => this.Changeset.WindowsUserName;

        public string Computer => this.Changeset.HostName;

        public string Program => this.Changeset.ProgramName;

        public ReadOnlyCollection<FieldHistory> FieldHistory { get; private set; }

        private readonly Changeset Changeset;
        private readonly HistoryIdentity Identity;
        private readonly Func<string> _getTableName;
        private readonly Func<string> _getActionDescription;
    }
}

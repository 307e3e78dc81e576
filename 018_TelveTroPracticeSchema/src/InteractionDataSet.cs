/*
 * Holds interactions in memory in four tables: the interactions, the contacts linked to each, the
 * integration applications and one phone number per interaction. Interaction rows are added with
 * AddInteractionRow, and each returned row is then passed to AddInteraction_ContactRow, which
 * copies its key into the contact link. A relation joins the two tables on interaction_KEY but
 * adds no constraints, so a link row may name an interaction the set does not hold. Lookups use
 * the primary key (FindByinteraction_KEY) or a scan over date, subject and body
 * (FindByDateSubjectBody).
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Typed DataSet of the Interaction, Interaction_Contact, Integration_Application and Interaction_Phone_Number tables (its .xsd is
    /// not in the tree): the columns and rows that the callers use, typed as the database columns are
    /// (see <see cref="InteractionEntity"/>, <see cref="InteractionContactEntity"/>), so that query results merge in.
    /// </summary>
    [Serializable]
    public class InteractionDataSet : DataSet
    {
        public InteractionDataSet()
        {
            DataSetName = "InteractionDataSet";
            // An invariant locale keeps sorting, Select filters and string comparisons inside the
            // tables the same on every machine.
            Locale = CultureInfo.InvariantCulture;
            Tables.Add(new InteractionDataTable());
            Tables.Add(new Interaction_ContactDataTable());
            Tables.Add(new Integration_ApplicationDataTable());
            Tables.Add(new Interaction_Phone_NumberDataTable());
            // The relation can only be added once both tables are in Tables. The last argument
            // false creates no unique or foreign key constraint.
            Relations.Add(InteractionContactEntity.RelationToInteraction, Interaction.interaction_KEYColumn, Interaction_Contact.interaction_KEYColumn, false);
        }

        /// <summary>
        /// Each of these properties looks its table up by name on every access rather than keeping
        /// a reference.
        /// </summary>
        public InteractionDataTable Interaction => (InteractionDataTable)Tables["Interaction"];

        public Interaction_ContactDataTable Interaction_Contact => (Interaction_ContactDataTable)Tables["Interaction_Contact"];

        public Integration_ApplicationDataTable Integration_Application => (Integration_ApplicationDataTable)Tables["Integration_Application"];

        public Interaction_Phone_NumberDataTable Interaction_Phone_Number => (Interaction_Phone_NumberDataTable)Tables["Interaction_Phone_Number"];

        public class InteractionDataTable : DataTable
        {
            public InteractionDataTable() : base("Interaction")
            {
                interaction_KEYColumn = Columns.Add("interaction_KEY", typeof(int));
                interaction_type_KEYColumn = Columns.Add("interaction_type_KEY", typeof(int));
                interaction_subtype_KEYColumn = Columns.Add("interaction_subtype_KEY", typeof(byte));
                integration_application_KEYColumn = Columns.Add("integration_application_KEY", typeof(int));
                entry_date_utcColumn = Columns.Add("entry_date_utc", typeof(DateTime));
                subjectColumn = Columns.Add("subject", typeof(string));
                bodyColumn = Columns.Add("body", typeof(string));
                priority_KEYColumn = Columns.Add("priority_KEY", typeof(int));
                clearedColumn = Columns.Add("cleared", typeof(bool));
                // These defaults fill a row made by NewRow before any value is set, for example
                // priority_KEY 999 and cleared false.
                subjectColumn.DefaultValue = string.Empty;
                bodyColumn.DefaultValue = string.Empty;
                priority_KEYColumn.DefaultValue = 999;
                clearedColumn.DefaultValue = false;
                // The key lets Rows.Find work in FindByinteraction_KEY, and makes adding a second
                // row with the same interaction_KEY throw.
                PrimaryKey = new[] { interaction_KEYColumn };
            }

            public DataColumn interaction_KEYColumn { get; }
            public DataColumn interaction_type_KEYColumn { get; }
            public DataColumn interaction_subtype_KEYColumn { get; }
            public DataColumn integration_application_KEYColumn { get; }
            public DataColumn entry_date_utcColumn { get; }
            public DataColumn subjectColumn { get; }
            public DataColumn bodyColumn { get; }
            public DataColumn priority_KEYColumn { get; }
            public DataColumn clearedColumn { get; }

            /// <summary>
            /// Indexes by row position, not by key.
            /// </summary>
            public InteractionRow this[int index] => (InteractionRow)Rows[index];

            /// <summary>
            /// Returns null when no row has that key.
            /// </summary>
            public InteractionRow FindByinteraction_KEY(int interaction_KEY) => (InteractionRow)Rows.Find(interaction_KEY);

            public System.Collections.Generic.List<InteractionRow> FindByDateSubjectBody(DateTime entry_date_utc, string subject, string body)
            {
                var rows = new System.Collections.Generic.List<InteractionRow>();
                foreach (InteractionRow row in Rows)
                {
                    // Deleted rows are skipped because reading their values throws. Dates match on
                    // exact ticks, and texts match ordinally and case-sensitively; a DBNull
                    // subject reads as null, so it matches only a null argument, not "".
                    if (row.RowState != DataRowState.Deleted && row[entry_date_utcColumn] is DateTime date && date == entry_date_utc
                        && string.Equals(row[subjectColumn] as string, subject, StringComparison.Ordinal) && string.Equals(row[bodyColumn] as string, body, StringComparison.Ordinal))
                    {
                        rows.Add(row);
                    }
                }

                return rows;
            }

            public InteractionRow AddInteractionRow(int interaction_KEY, InteractionType interactionType, DateTime entry_date_utc, string subject, string body, int priority_KEY, int integration_application_KEY, bool cleared)
            {
                var row = (InteractionRow)NewRow();
                // The values must follow the column order of the constructor. The subtype is left
                // DBNull and the enum is stored as its int value.
                row.ItemArray = new object[] { interaction_KEY, (int)interactionType, DBNull.Value, integration_application_KEY, entry_date_utc, subject, body, priority_KEY, cleared };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Together with NewRowFromBuilder, this makes NewRow return an InteractionRow; without
            /// both, the cast in AddInteractionRow would fail.
            /// </summary>
            protected override Type GetRowType() => typeof(InteractionRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new InteractionRow(builder);

            /// <summary>
            /// Lets Clone and Copy build this typed table instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new InteractionDataTable();
        }

        public class InteractionRow : DataRow
        {
            internal InteractionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int interaction_KEY
            {
                // interaction_KEY is the primary key, so added rows cannot hold DBNull here and
                // the cast holds.
                get => (int)this["interaction_KEY"];
                set => this["interaction_KEY"] = value;
            }
        }

        public class Interaction_ContactDataTable : DataTable
        {
            public Interaction_ContactDataTable() : base("Interaction_Contact")
            {
                interaction_KEYColumn = Columns.Add("interaction_KEY", typeof(int));
                contact_KEYColumn = Columns.Add("contact_KEY", typeof(int));
                interaction_association_KEYColumn = Columns.Add("interaction_association_KEY", typeof(byte));
                // The three-column key lets one contact be linked to one interaction under several
                // associations, but not twice under the same one.
                PrimaryKey = new[] { interaction_KEYColumn, contact_KEYColumn, interaction_association_KEYColumn };
            }

            public DataColumn interaction_KEYColumn { get; }
            public DataColumn contact_KEYColumn { get; }
            public DataColumn interaction_association_KEYColumn { get; }

            public DataRow AddInteraction_ContactRow(InteractionRow interaction, int contact_KEY, InteractionAssociation association)
            {
                var row = NewRow();
                // Only the key is copied from the interaction row; the association is cast to byte
                // to match the column type.
                row.ItemArray = new object[] { interaction.interaction_KEY, contact_KEY, (byte)association };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// This table has no typed row class, so its rows are plain DataRow objects.
            /// </summary>
            protected override DataTable CreateInstance() => new Interaction_ContactDataTable();
        }

        public class Integration_ApplicationDataTable : DataTable
        {
            public Integration_ApplicationDataTable() : base("Integration_Application")
            {
                integration_application_KEYColumn = Columns.Add("integration_application_KEY", typeof(int));
                descriptionColumn = Columns.Add("description", typeof(string));
                PrimaryKey = new[] { integration_application_KEYColumn };
            }

            public DataColumn integration_application_KEYColumn { get; }
            public DataColumn descriptionColumn { get; }

            protected override DataTable CreateInstance() => new Integration_ApplicationDataTable();
        }

        public class Interaction_Phone_NumberDataTable : DataTable
        {
            public Interaction_Phone_NumberDataTable() : base("Interaction_Phone_Number")
            {
                interaction_KEYColumn = Columns.Add("interaction_KEY", typeof(int));
                contact_phone_type_KEYColumn = Columns.Add("contact_phone_type_KEY", typeof(int));
                phone_numberColumn = Columns.Add("phone_number", typeof(string));
                extensionColumn = Columns.Add("extension", typeof(string));
                phone_numberColumn.DefaultValue = string.Empty;
                extensionColumn.DefaultValue = string.Empty;
                // With interaction_KEY alone as the key, each interaction can have at most one
                // phone number row.
                PrimaryKey = new[] { interaction_KEYColumn };
            }

            public DataColumn interaction_KEYColumn { get; }
            public DataColumn contact_phone_type_KEYColumn { get; }
            public DataColumn phone_numberColumn { get; }
            public DataColumn extensionColumn { get; }

            protected override DataTable CreateInstance() => new Interaction_Phone_NumberDataTable();
        }
    }
}

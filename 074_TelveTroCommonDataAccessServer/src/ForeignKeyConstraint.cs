using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server {
    /// <summary>
    /// This class represents a foreign key constraint between tables in the database.
    /// It is used internally to convey information used to support the creation
    /// of hierarchical queries.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplayString}")]
    public sealed class ForeignKeyConstraint {
        /// <summary>
        /// The name of the foreign key constraint
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// The descriptor of the foreign key side table
        /// </summary>
        public TableDescriptor ForeignKeyTableDescriptor { get; private set; }

        /// <summary>
        /// The name of the foreign key side table
        /// </summary>
        /// <value>The name of the foreign key side table</value>
        public String ForeignKeyTableName { get { return ForeignKeyTableDescriptor.Name; } }

        /// <summary>
        /// The names of the foreign key columns
        /// </summary>
        public IList<String> ForeignKeyColumnNames { get; private set; }

        /// <summary>
        /// The foreign key column descriptors
        /// </summary>
        public IList<ColumnDescriptor> ForeignKeyColumnDescriptors { get; private set; }

        /// <summary>
        /// The descriptor of the key side table
        /// </summary>
        public TableDescriptor KeyTableDescriptor { get; private set; }

        /// <summary>
        /// The name of the key side table
        /// </summary>
        /// <value>The name of the key side table</value>
        public String KeyTableName { get { return KeyTableDescriptor.Name; } }

        /// <summary>
        /// The names of the key columns
        /// </summary>
        public IList<String> KeyColumnNames { get; private set; }

        /// <summary>
        /// The key column descriptors
        /// </summary>
        public IList<ColumnDescriptor> KeyColumnDescriptors { get; private set; }

        /// <summary>
        /// Pairs of foreign key and key columns names
        /// </summary>
        public IEnumerable<Tuple<String, String>> ColumnPairs {
            get {
                // Zip stops at the shorter list, so if the two name lists differ in length the
                // extra columns produce no pair.
                return ForeignKeyColumnNames.Zip(KeyColumnNames, Tuple.Create);
            }
        }

        /// <summary>
        /// True when at least one foreign key column is optional on add, meaning a row on the
        /// foreign key side may exist without a matching key row.
        /// </summary>
        public bool IsOptional {
            get {
                return ForeignKeyColumnNames
                    .Select(n => new {n, c = ForeignKeyTableDescriptor.Columns[n]})
                    .Where(a => a.c.ValueOnAdd == ColumnValueOnAdd.Optional)
                    .Select(a => a.n)
                    .Any()
                    ;
            }
        }

        public String DebuggerDisplayString {
            get {
                return String.Format(
                    "{0}({1})―►" +
                    "{2}({3}) : {4}",
                    ForeignKeyTableName,
                    ForeignKeyColumnNames.Aggregate((a, b) => a + ", " + b),
                    KeyTableName,
                    KeyColumnNames.Aggregate((a, b) => a + ", " + b),
                    Name
                );
            }
        }

        public ForeignKeyConstraint(String name, TableDescriptor fkTable, IEnumerable<String> fkFields, TableDescriptor keyTable, IEnumerable<String> keyFields) {
            // An empty name is rejected as well as a null one, though both raise
            // ArgumentNullException.
            if(String.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }

            if(fkTable == null) {
                throw new ArgumentNullException(nameof(fkTable));
            }

            if(keyTable == null) {
                throw new ArgumentNullException(nameof(keyTable));
            }

            Name = name;
            ForeignKeyTableDescriptor = fkTable;
            // Copied to arrays so the stored names are fixed once built and cannot be changed
            // through the caller's sequence.
            ForeignKeyColumnNames = fkFields.ToArray();
            KeyTableDescriptor = keyTable;
            KeyColumnNames = keyFields.ToArray();
            // Each name is looked up in its table's columns here, so a name the table does not
            // describe is exposed at construction rather than on later use.
            ForeignKeyColumnDescriptors = ForeignKeyColumnNames.Select(n => ForeignKeyTableDescriptor.Columns[n]).ToList();
            KeyColumnDescriptors = KeyColumnNames.Select(n => KeyTableDescriptor.Columns[n]).ToList();
        }
    }
}

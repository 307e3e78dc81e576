/*
 * Writes the schema settings of a set of entities to an XML file, and compares two such files,
 * returning each difference as a line of text. DumpEntities fills every entity's schema into one
 * shared DataSet. It then writes one Entity element per entity, holding its scalar settings plus
 * nested Relation, Related_Table and Data_Column_Descriptor elements, each tagged with the entity
 * name. CompareDumps reads two dumps back with DataSet.ReadXml, which infers one table per element
 * kind. It then matches entities, columns, relations and related tables by name and compares their
 * row values as strings. The comparison code shares static fields: CompareDumps sets the merged
 * column lists before any entity is compared, and CompareEntity resets the difference prefix
 * before each group of differences.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace TelveTro.Common.DataService
{
    public static class EntityAnalyzer
    {
        /// <summary>
        /// Used by DumpEntities whenever the given file name is null or empty.
        /// </summary>
        public static readonly string DefaultLocation = @"C:\entitydump.xml";
        /// <summary>
        /// Text placed before every recorded difference. CompareEntity sets it to the entity name,
        /// or to the entity plus a column, relation or related-table key, before it calls
        /// RecordDifference or CompareRows.
        /// </summary>
        private static string _differencePrefix = string.Empty;
        /// <summary>
        /// These names must match the element names the dump methods write, because ReadXml names
        /// each inferred table after its element.
        /// </summary>
        private static readonly string _entityTableName = "Entity";
        private static readonly string _dataColumnDescriptorTableName = "Data_Column_Descriptor";
        private static readonly string _relationTableName = "Relation";
        private static readonly string _relatedTableTableName = "Related_Table";

        /// <summary>
        /// Each holds the union of one table's column names across both dumps.
        /// CompareDumps(DataSet...) fills them before any entity is compared, and CompareEntity
        /// reads them; they stay null until then.
        /// </summary>
        private static string[] _allEntityTableColumnNames;
        private static string[] _allDataColumnDescriptorTableColumnNames;
        private static string[] _allRelationTableColumnNames;
        private static string[] _allRelatedTableTableColumnNames;

        private static string BoolToString(bool value)
        {
            // Fixed lowercase text, unlike bool.ToString's True/False, so both dumps spell
            // booleans the same way.
            return value ? "true" : "false";
        }

        private static string LeftOrRight(bool trueIfLeft)
        {
            // True means the left (first) dump is the one lacking the item; every caller passes
            // the test for the left side being missing.
            return trueIfLeft ? "left" : "right";
        }

        public static void DumpEntities(IEnumerable<IEntity> entities)
        {
            DumpEntities(entities, null);
        }

        /// <summary>
        /// The entities sequence is enumerated twice, so it must yield the same items in the same
        /// order both times; a null or empty fileName selects DefaultLocation.
        /// </summary>
        public static void DumpEntities(IEnumerable<IEntity> entities, string fileName)
        {
            string location = fileName;
            if (location == null || location.Length == 0)
                location = DefaultLocation;
            // The writer creates or overwrites the file, and everything goes under one ROOT
            // element so ReadXml later sees a single document.
            XmlTextWriter xtw = new XmlTextWriter(location, Encoding.Default);
            xtw.WriteStartElement("ROOT");
            xtw.Formatting = Formatting.Indented;

            DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture };
            // Every schema is filled into the shared DataSet before any entity is dumped, so when
            // DumpRelations asks an entity to add its relations, the tables of all entities are
            // already present.
            foreach (IEntity entity in entities)
            {
                entity.FillSchema(ds, false);
            }
            foreach (IEntity entity in entities)
            {
                DumpEntity(entity, ds, xtw);
            }
            xtw.WriteEndElement();
            xtw.Flush();
            xtw.Close();
        }

        private static void DumpEntity(IEntity entity, DataSet dataSet, XmlWriter writer)
        {
            writer.WriteStartElement("Entity");

            // Extract the entity name by removing the namespace and "Entity" suffix.
            const string suffix = "Entity";
            string entityName = entity.GetType().FullName;
            // For a type named A.B.CustomerEntity, LastIndexOf gives 3, so lastPeriod is 4, the
            // substring is CustomerEntity and the trimmed name is Customer. A name with no period
            // gives -1, so lastPeriod 0 keeps the whole name.
            int lastPeriod = entityName.LastIndexOf(@".", StringComparison.Ordinal) + 1;
            entityName = entityName.Substring(lastPeriod);
            // A type whose name lacks the suffix throws and aborts the dump.
            if (!entityName.EndsWith(suffix, StringComparison.Ordinal))
                throw new InvalidOperationException("Wrong suffix for " + entity.GetType().FullName);
            entityName = entityName.Substring(0, entityName.Length - suffix.Length);
            writer.WriteElementString("EntityName", entityName);

            writer.WriteElementString("TableName", entity.TableName);
            // Each Relation element nested here becomes a row of a separate Relation table when
            // ReadXml reads the dump.
            DumpRelations(entityName, entity, dataSet, writer);
            writer.WriteElementString("HasIdentifier", BoolToString(entity.HasIdentifier));

            string identifierName;
            // IdentifierName may throw NotImplementedException; that case is written as a fixed
            // marker instead of failing the dump.
            try
            {
                // Values that may be null are written as the text null rather than left out, so
                // each Entity element carries the same child elements and ReadXml leaves no DBNull
                // cells for CompareRows to cast.
                identifierName = entity.IdentifierName == null ? "null" : entity.IdentifierName;
            }
            catch (NotImplementedException)
            {
                // HACK to handle entities with no identifier.
                identifierName = "not implementied";
            }
            writer.WriteElementString("IdentifierName", identifierName);

            writer.WriteElementString("PersistChanges", BoolToString(entity.PersistChanges));
            writer.WriteElementString("PrimaryKeyName", entity.PrimaryKeyName == null ? "null" : entity.PrimaryKeyName);
            if (entity.RelatedTables != null)
            {
                // The loop index is written as Order, so each related table's and descriptor's
                // position is kept in the dump and a reordering shows up as an Order difference.
                for (int i = 0; i < entity.RelatedTables.Count; i++)
                {
                    RelatedTableEntry relatedTableEntry = entity.RelatedTables[i];
                    DumpRelatedTable(entityName, i, relatedTableEntry, writer);
                }
            }
            if (entity.ColumnDescriptors != null)
            {
                for (int i = 0; i < entity.ColumnDescriptors.Count; i++)
                {
                    DataColumnDescriptor dataColumnDescriptor = entity.ColumnDescriptors[i];
                    DumpDataColumnDescriptor(entityName, dataColumnDescriptor, i, writer);
                }
            }
            writer.WriteElementString("ReadSource", entity.ReadSource == null ? "null" : entity.ReadSource);
            // The nullable flag becomes null, true or false as text.
            writer.WriteElementString("PrimaryKeyAutoNumberOverride", entity.PrimaryKeyAutoNumberOverride == null ? "null" : BoolToString(entity.PrimaryKeyAutoNumberOverride.Value));
            writer.WriteEndElement();
        }

        private static void DumpRelations(string entityName, IEntity entity, DataSet dataSet, XmlWriter writer)
        {
            dataSet.Relations.Clear(); // Just to be safe.
            entity.AddRelations(dataSet);
            // Only the relations AddRelations has just added are present here, because the set was
            // cleared first, so each one is written under this entity's name.
            foreach (DataRelation relation in dataSet.Relations)
            {
                DumpRelation(entityName, relation, writer);
            }
            dataSet.Relations.Clear(); // Without this, the empty/no-rows-in-DB tests would fail after the first test ran.
        }

        /// <summary>
        /// Writes one Relation element tagged with the owning entity name; the parent and child
        /// tables are written by their table names.
        /// </summary>
        private static void DumpRelation(string entityName, DataRelation relation, XmlWriter writer)
        {
            writer.WriteStartElement("Relation");
            writer.WriteElementString("EntityName", entityName);
            writer.WriteElementString("RelationName", relation.RelationName);
            writer.WriteElementString("ParentTable", relation.ParentTable.TableName);
            string parentColumn;
            // Only single-column keys are written by column name; any other count is written as a
            // message with the count, e.g. a two-column key gives Wrong number of columns:2.
            if (relation.ParentColumns.Length != 1)
                parentColumn = "Wrong number of columns:" + relation.ParentColumns.Length;
            else
                parentColumn = relation.ParentColumns[0].ColumnName;
            writer.WriteElementString("ParentColumns", parentColumn);
            writer.WriteElementString("ChildTable", relation.ChildTable.TableName);
            // Child columns follow the same single-column rule.
            if (relation.ChildColumns.Length != 1)
                parentColumn = "Wrong number of columns:" + relation.ChildColumns.Length;
            else
                parentColumn = relation.ChildColumns[0].ColumnName;
            writer.WriteElementString("ChildColumns", parentColumn);
            writer.WriteEndElement();
        }

        private static void DumpRelatedTable(string entityName, int order, RelatedTableEntry relatedTableEntry,
            XmlWriter writer)
        {
            writer.WriteStartElement("Related_Table");
            writer.WriteElementString("EntityName", entityName);
            writer.WriteElementString("Order", order.ToString(CultureInfo.InvariantCulture));
            // Joins the four parts with periods, e.g. Order.ID.Line.OrderID, or Order.ID.Line.null
            // when the child key is null. CompareEntity matches related tables on this string, and
            // BuildRelatedTableText splits it back into four parts.
            string fullEntry = relatedTableEntry.ParentTableName + "." + relatedTableEntry.ParentKeyName + "." +
                relatedTableEntry.ChildTableName + "." + (relatedTableEntry.ChildKeyName == null ? "null" : relatedTableEntry.ChildKeyName);
            writer.WriteElementString("RelatedTableEntry", fullEntry);
            writer.WriteEndElement();
        }

        private static void DumpDataColumnDescriptor(string entityName, DataColumnDescriptor descriptor, int order,
            XmlWriter writer)
        {
            // Each descriptor element carries EntityName and Order so its row can be found again
            // by value after ReadXml, without relying on generated keys.
            writer.WriteStartElement("Data_Column_Descriptor");
            writer.WriteElementString("EntityName", entityName);
            writer.WriteElementString("Order", order.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("ColumnName", descriptor.ColumnName);
            // Only the short type name, such as Int32, is written.
            writer.WriteElementString("Type", descriptor.Type.Name);
            writer.WriteElementString("Precision", descriptor.Precision.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Scale", descriptor.Scale.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Collation", descriptor.Collation);
            // The invariant culture keeps a value like 1.5 written with a period whatever the
            // machine's culture.
            writer.WriteElementString("DefaultValue", descriptor.DefaultValue == null ? "null" : Convert.ToString(descriptor.DefaultValue, CultureInfo.InvariantCulture));
            writer.WriteElementString("AllowDBNull", BoolToString(descriptor.AllowDBNull));
            writer.WriteElementString("Persisted", BoolToString(descriptor.Persisted));
            writer.WriteElementString("Provided", BoolToString(descriptor.Provided));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each file is read fully into memory and parsed from a string; ReadXml infers a table for
        /// each repeated element, with string columns.
        /// </summary>
        public static IList<string> CompareDumps(string dump1FileName, string dump2FileName, string entityName)
        {
            DataSet dump1 = new DataSet { Locale = CultureInfo.InvariantCulture };
            DataSet dump2 = new DataSet { Locale = CultureInfo.InvariantCulture };

            string dump1Text;
            using (StreamReader reader = new StreamReader(dump1FileName))
            {
                dump1Text = reader.ReadToEnd();
                using (StringReader stringReader = new StringReader(dump1Text))
                {
                    dump1.ReadXml(stringReader);
                }
            }
            string dump2Text;
            using (StreamReader reader = new StreamReader(dump2FileName))
            {
                dump2Text = reader.ReadToEnd();
                using (StringReader stringReader = new StringReader(dump2Text))
                {
                    dump2.ReadXml(stringReader);
                }
            }
            return CompareDumps(dump1, dump2, entityName);
        }

        /// <summary>
        /// With a null or empty entityName, every entity name found in either dump is compared in
        /// sorted order; otherwise only the named entity is compared. Both dumps need all four
        /// tables, since each is looked up by name.
        /// </summary>
        public static IList<string> CompareDumps(DataSet dump1, DataSet dump2, string entityName)
        {
            List<string> result = new List<string>();
            // The sorted union of entity names, so an entity present in only one dump still gets a
            // does not contain entity line.
            string[] entityNames = MergeColumnValues(dump1.Tables[_entityTableName].Select(), dump2.Tables[_entityTableName].Select(), "EntityName", true);
            // The column lists are merged before any entity is compared because CompareEntity
            // passes these static fields to CompareRows; a column present in only one dump is then
            // reported there.
            _allEntityTableColumnNames = MergeColumnLists(dump1.Tables[_entityTableName], dump2.Tables[_entityTableName]);
            _allDataColumnDescriptorTableColumnNames = MergeColumnLists(dump1.Tables[_dataColumnDescriptorTableName], dump2.Tables[_dataColumnDescriptorTableName]);
            _allRelationTableColumnNames = MergeColumnLists(dump1.Tables[_relationTableName], dump2.Tables[_relationTableName]);
            _allRelatedTableTableColumnNames = MergeColumnLists(dump1.Tables[_relatedTableTableName], dump2.Tables[_relatedTableTableName]);
            if (String.IsNullOrEmpty(entityName))
            {
                // Compare each entity's column values.
                foreach (string eName in entityNames)
                {
                    CompareEntity(result, dump1, dump2, eName);
                }
            }
            else
            {
                // Compare a specific entity's column values.
                CompareEntity(result, dump1, dump2, entityName);
            }
            return result;
        }

        private static void RecordDifference(ICollection<string> differences, string difference)
        {
            // Each line reads prefix:difference, e.g. Customer.Name:Precision 10 -> 12.
            differences.Add(_differencePrefix + ":" + difference);
        }

        private static void CompareEntity(ICollection<string> differences, DataSet dump1, DataSet dump2, string entityName)
        {
            // Each Select filter matches the EntityName column that every row kind carries in the
            // dump.
            string entityFilter = "EntityName = '" + entityName + "'";
            DataRow[] dump1ETableRows = dump1.Tables[_entityTableName].Select(entityFilter);
            DataRow[] dump2ETableRows = dump2.Tables[_entityTableName].Select(entityFilter);
            // If a name repeats, only the first matching row is compared.
            DataRow dump1EEntityRow = dump1ETableRows.Length == 0 ? null : dump1ETableRows[0];
            DataRow dump2EEntityRow = dump2ETableRows.Length == 0 ? null : dump2ETableRows[0];
            _differencePrefix = entityName;
            // When the entity is missing on one side, nothing else about it is compared.
            // LeftOrRight reports left whenever the first dump lacks it, including when both do.
            if (dump1EEntityRow == null || dump2EEntityRow == null)
            {
                RecordDifference(differences, LeftOrRight((dump1EEntityRow == null)) + " dump does not contain entity.");
                return;
            }
            CompareRows(differences, _allEntityTableColumnNames, dump1EEntityRow, dump2EEntityRow);

            dump1ETableRows = dump1.Tables[_dataColumnDescriptorTableName].Select(entityFilter);
            dump2ETableRows = dump2.Tables[_dataColumnDescriptorTableName].Select(entityFilter);
            // Descriptors are matched by ColumnName rather than Order, so a column that only moved
            // is compared with its counterpart and the move shows up as an Order difference.
            string[] columnNames = MergeColumnValues(dump1ETableRows, dump2ETableRows, "ColumnName", true);
            foreach (string columnName in columnNames)
            {
                string columnFilter = "EntityName = '" + entityName + "' AND ColumnName = '" + columnName + "'";
                dump1ETableRows = dump1.Tables[_dataColumnDescriptorTableName].Select(columnFilter);
                dump2ETableRows = dump2.Tables[_dataColumnDescriptorTableName].Select(columnFilter);
                if (dump1ETableRows.Length == 0 || dump2ETableRows.Length == 0)
                {
                    _differencePrefix = entityName;
                    RecordDifference(differences, LeftOrRight((dump1ETableRows.Length == 0)) + " dump doesn't contain column " + columnName);
                }
                else
                {
                    DataRow dump1EColumnRow = dump1ETableRows[0];
                    DataRow dump2EColumnRow = dump2ETableRows[0];
                    // The prefix names the column, e.g. Customer.Name, so its differences read
                    // Customer.Name:Scale 2 -> 4.
                    _differencePrefix = entityName + "." + columnName;
                    CompareRows(differences, _allDataColumnDescriptorTableColumnNames, dump1EColumnRow, dump2EColumnRow);
                }
            }

            // Compare Relations
            dump1ETableRows = dump1.Tables[_relationTableName].Select(entityFilter);
            dump2ETableRows = dump2.Tables[_relationTableName].Select(entityFilter);
            // Relations are matched by RelationName in the same way as columns.
            columnNames = MergeColumnValues(dump1ETableRows, dump2ETableRows, "RelationName", true);
            foreach (string columnName in columnNames)
            {
                string columnFilter = "EntityName = '" + entityName + "' AND RelationName = '" + columnName + "'";
                dump1ETableRows = dump1.Tables[_relationTableName].Select(columnFilter);
                dump2ETableRows = dump2.Tables[_relationTableName].Select(columnFilter);
                if (dump1ETableRows.Length == 0 || dump2ETableRows.Length == 0)
                {
                    _differencePrefix = entityName;
                    RecordDifference(differences, LeftOrRight((dump1ETableRows.Length == 0)) + " dump doesn't contain relation " + columnName);
                }
                else
                {
                    DataRow dump1EColumnRow = dump1ETableRows[0];
                    DataRow dump2EColumnRow = dump2ETableRows[0];
                    _differencePrefix = entityName + "." + columnName;
                    CompareRows(differences, _allRelationTableColumnNames, dump1EColumnRow, dump2EColumnRow);
                }
            }

            // Compare Related Tables
            dump1ETableRows = dump1.Tables[_relatedTableTableName].Select(entityFilter);
            dump2ETableRows = dump2.Tables[_relatedTableTableName].Select(entityFilter);
            // Related tables are matched on the whole joined entry. A change in any of its four
            // parts therefore appears as an entry missing from each side rather than as a value
            // difference.
            columnNames = MergeColumnValues(dump1ETableRows, dump2ETableRows, "RelatedTableEntry", true);
            foreach (string columnName in columnNames)
            {
                string columnFilter = "EntityName = '" + entityName + "' AND RelatedTableEntry = '" + columnName + "'";
                dump1ETableRows = dump1.Tables[_relatedTableTableName].Select(columnFilter);
                dump2ETableRows = dump2.Tables[_relatedTableTableName].Select(columnFilter);
                if (dump1ETableRows.Length == 0 || dump2ETableRows.Length == 0)
                {
                    _differencePrefix = entityName;
                    // The missing entry is expanded into readable text so the message names both
                    // tables and keys.
                    string definition = BuildRelatedTableText(columnName);
                    RecordDifference(differences, LeftOrRight((dump1ETableRows.Length == 0)) + " dump doesn't contain related table " + definition);
                }
                else
                {
                    dump1EEntityRow = dump1ETableRows[0];
                    dump2EEntityRow = dump2ETableRows[0];
                    // This prefix uses a colon and space, e.g. Customer:
                    // Order.ID.Line.OrderID:Order 0 -> 1.
                    _differencePrefix = entityName + ": " + columnName;
                    CompareRows(differences, _allRelatedTableTableColumnNames, dump1EEntityRow, dump2EEntityRow);
                }
            }
        }

        private static void CompareRows(ICollection<string> differences, IEnumerable<string> columnNames, DataRow dump1ColumnRow, DataRow dump2ColumnRow)
        {
            foreach (string columnName in columnNames)
            {
                // ReadXml's schema inference adds generated key columns such as Entity_Id that
                // link nested rows to their Entity row; their values follow position in the file.
                if (columnName.EndsWith("_Id", StringComparison.Ordinal))
                {
                    // We'll assume that if the value is not the same, this will be caught on the matching column.
                    continue;
                }
                // A column that is in the merged list but absent from one row's table is reported
                // for that row pair and not compared.
                if (!dump1ColumnRow.Table.Columns.Contains(columnName) ||
                    !dump2ColumnRow.Table.Columns.Contains(columnName))
                {
                    RecordDifference(differences, LeftOrRight(!dump1ColumnRow.Table.Columns.Contains(columnName)) + " dump doesn't contain column " + columnName);
                    continue;
                }
                // The casts require each compared cell to hold a string, which the inferred string
                // columns and the always-written elements provide.
                string dump1Value = (string)dump1ColumnRow[columnName];
                string dump2Value = (string)dump2ColumnRow[columnName];
                // This is an ordinal string comparison, so 1.0 and 1 count as different.
                if (dump1Value != dump2Value)
                {
                    RecordDifference(differences, columnName + " " + dump1Value + " -> " + dump2Value);
                }
            }
        }

        /// <summary>
        /// Values from the first rows are taken as they are, duplicates included; values from the
        /// second rows are added only if absent. For example B, A and A, C give B, A, C, which
        /// sorts to A, B, C.
        /// </summary>
        private static string[] MergeColumnValues(IEnumerable<DataRow> table1Rows, IEnumerable<DataRow> table2Rows,
            string columnName, bool alphabetize)
        {
            List<string> result = new List<string>();
            foreach (DataRow dataRow in table1Rows)
            {
                result.Add((string)dataRow[columnName]);
            }
            foreach (DataRow dataRow in table2Rows)
            {
                string value = (string)dataRow[columnName];
                if (!result.Contains(value))
                    // ReSharper disable once AssignNullToNotNullAttribute
                    result.Add(value);
            }
            if (alphabetize)
            {
                result.Sort();
            }
            return result.ToArray();
        }

        /// <summary>
        /// Keeps table1's column order, then appends any table2 names not yet present.
        /// </summary>
        private static string[] MergeColumnLists(DataTable table1, DataTable table2)
        {
            List<string> result = new List<string>();
            foreach (DataColumn dataColumn in table1.Columns)
            {
                result.Add(dataColumn.ColumnName);
            }
            foreach (DataColumn dataColumn in table2.Columns)
            {
                if (!result.Contains(dataColumn.ColumnName))
                    result.Add(dataColumn.ColumnName);
            }
            return result.ToArray();
        }

        private static string BuildRelatedTableText(string entityRelatedTableEntry)
        {
            StringBuilder text = new StringBuilder();
            // The entry must split into exactly four parts; a table or key name containing a
            // period gives more parts and produces the error text instead.
            string[] tableEntryElements = entityRelatedTableEntry.Split('.');
            const int minElementCount = 4;
            if (tableEntryElements.Length != minElementCount)
            {
                return "YIKES! IMPROPER FORM FOR '" + entityRelatedTableEntry + "'!!! EXPECTED 'ParentTable.ParentColumn.ChildTable.ChildColumn'";
            }
            const int parentTable = 0;
            const int parentColumn = 1;
            const int childTable = 2;
            const int childColumn = 3;

            // Order.ID.Line.OrderID yields definition 'Line.OrderID Order.ID' (which becomes
            // RelatedTableEntry(Line, OrderID, Order, ID)). With a null child key, the first part
            // becomes definition 'Line all_records' instead.
            if (tableEntryElements[childColumn] == "null")
            {
                text.Append(StringFormatter.Format("definition '{0} all_records'", tableEntryElements[childTable]));
            }
            else
            {
                text.Append(StringFormatter.Format("definition '{0}.{1} {2}.{3}'", tableEntryElements[childTable],
                    tableEntryElements[childColumn], tableEntryElements[parentTable], tableEntryElements[parentColumn]));
            }
            text.Append(" (which becomes ");

            text.Append(StringFormatter.Format("RelatedTableEntry({0}, {1}, {2}, {3}))", tableEntryElements[childTable],
               tableEntryElements[childColumn], tableEntryElements[parentTable], tableEntryElements[parentColumn]));
            return text.ToString();
        }
    }
}

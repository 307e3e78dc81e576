using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Enumeration values with their display texts, cached per UI culture, for combo boxes, grids
    /// and data filters. A lookup table whose name maps to an enumeration is built from the enum
    /// here instead of being read from the database.
    /// </summary>
    public static class EnumCache
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, string> _descriptions = new Dictionary<string, string>();
        private static readonly Dictionary<string, DataTable> _dataSources = new Dictionary<string, DataTable>();

        /// <summary>The enumeration behind a lookup table, or null when the table is not enum-backed.</summary>
        public static Type GetEnumType(string tableName)
        {
            return EnumerationTableMapping.EnumForTableName(tableName);
        }

        /// <summary>The untranslated description of the value (resource text, else its [Description], else its name).</summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            var culture = CultureInfo.CurrentUICulture;
            string key = culture.Name + "|" + value.GetType().FullName + "|" + value;
            lock (_lock)
            {
                string description;
                if (!_descriptions.TryGetValue(key, out description))
                {
                    description = culture.GetDescription(value);
                    _descriptions[key] = description;
                }
                return description;
            }
        }

        /// <summary>The description passed through the firm's glossary (e.g. "Client" renamed by the firm).</summary>
        public static string GetTranslatedEnumDescription(this Enum value)
        {
            return GlossaryTerms.Instance.Translate(GetEnumDescription(value)) ?? string.Empty;
        }

        /// <summary>
        /// A table named <paramref name="tableName"/>, inside its own DataSet, with one row per value of
        /// <paramref name="enumType"/>: key column, translated description and sort order. The schema comes
        /// from the table's entity where one exists. The same table is returned on later calls.
        /// </summary>
        public static DataTable GetEnumDataSource(string tableName, Type enumType)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            if (enumType == null || !enumType.IsEnum)
                throw new ArgumentException("Not an enumeration type.", "enumType");
            string key = CultureInfo.CurrentUICulture.Name + "|" + tableName.ToUpperInvariant();
            lock (_lock)
            {
                DataTable table;
                if (!_dataSources.TryGetValue(key, out table))
                {
                    table = BuildDataSource(tableName, enumType);
                    _dataSources[key] = table;
                }
                return table;
            }
        }

        /// <summary>Forgets every cached text and table, e.g. after the glossary or the language changes.</summary>
        public static void Clear()
        {
            lock (_lock)
            {
                _descriptions.Clear();
                _dataSources.Clear();
            }
        }

        private static DataTable BuildDataSource(string tableName, Type enumType)
        {
            var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            DataTable table = null;
            string keyName = null;
            var entity = FindEntity(enumType);
            if (entity != null)
            {
                try
                {
                    table = entity.FillSchema(dataSet);
                    keyName = entity.PrimaryKeyName;
                    table.TableName = tableName;
                }
                catch (Exception)
                {
                    dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                    table = null;
                }
            }
            if (table == null || keyName == null || !table.Columns.Contains(keyName))
            {
                dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                table = dataSet.Tables.Add(tableName);
                keyName = tableName.ToLowerInvariant() + "_KEY";
                table.Columns.Add(keyName, typeof(int));
                table.PrimaryKey = new[] { table.Columns[keyName] };
            }
            if (!table.Columns.Contains("description"))
                table.Columns.Add("description", typeof(string));
            foreach (DataColumn column in table.Columns)
            {
                if (column.ColumnName != keyName)
                    column.AllowDBNull = true;
                column.ReadOnly = false;
            }
            DataColumn keyColumn = table.Columns[keyName];
            DataColumn sortColumn = table.Columns.Contains("sort") ? table.Columns["sort"] : null;
            int sort = 0;
            foreach (Enum value in Enum.GetValues(enumType))
            {
                DataRow row = table.NewRow();
                row[keyColumn] = Convert.ChangeType(value, keyColumn.DataType, CultureInfo.InvariantCulture);
                row["description"] = GetTranslatedEnumDescription(value);
                if (sortColumn != null)
                    row[sortColumn] = Convert.ChangeType(sort, sortColumn.DataType, CultureInfo.InvariantCulture);
                sort++;
                // Enums may name one value twice (aliases); the table keeps the first.
                if (table.PrimaryKey.Length == 0 || table.Rows.Find(row[keyColumn]) == null)
                    table.Rows.Add(row);
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>The entity of the enum's table (e.g. InteractionSubtype → InteractionSubtypeEntity.Instance), or null.</summary>
        private static EntityBase FindEntity(Type enumType)
        {
            Type entityType = typeof(EntityBase).Assembly.GetType("TelveTro.PracticeSchema." + enumType.Name + "Entity", false);
            PropertyInfo instance = entityType?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
            try
            {
                return instance?.GetValue(null, null) as EntityBase;
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}

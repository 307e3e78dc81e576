// Missing project code: the base of the typed DataSet tables this part lacks (ContactExportDataSet,
// ProjectTemplateImportDataSet, EmailIndexDataSet, AddFolderDataSet), written in their plainest
// working form: each table takes its columns and primary key from the schema entity of its name.
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Serializable]
    public abstract class EntityTypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected EntityTypedTable(string tableName, EntityBase entity)
        {
            TableName = tableName;
            entity?.FillSchema(this);
        }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        protected TRow NewTypedRow() => (TRow)NewRow();

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) =>
            (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);

        /// <summary>Adds a parent-child relation on the named key column, when the column exists on both sides.</summary>
        internal static void Relate(DataSet dataSet, DataTable parent, DataTable child, string column, string childColumn = null)
        {
            var c = child.Columns[childColumn ?? column];
            if (parent.Columns.Contains(column) && c != null)
                dataSet.Relations.Add(parent.TableName + "_" + child.TableName + (childColumn == null ? "" : "_" + childColumn), parent.Columns[column], c, false);
        }

        internal static T[] Children<T>(DataRow row, string childTable) where T : DataRow =>
            row.Table.ChildRelations.Cast<DataRelation>().Where(r => r.ChildTable.TableName == childTable)
                .SelectMany(r => row.GetChildRows(r)).Cast<T>().ToArray();
    }
}

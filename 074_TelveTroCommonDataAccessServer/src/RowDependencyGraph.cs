/*
 * Models the pending changes of a DataSet as a foreign-key dependency graph. Each Added, Modified
 * or Deleted row of the chosen tables becomes a vertex. For each foreign key whose parent table
 * also has changed rows, an edge runs from a dependent row to a parent row. Either the parent
 * supplies key values that the dependent now references, or the dependent's old reference rests on
 * key values that the parent is removing. Edges are stored only on their terminal vertex, so
 * RootVertices are the rows no edge points to; the Visited flags are left to callers and can be
 * reset with ClearVisitedFlags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server
{
    using DependencyEdge = RowDependencyGraph.DependencyEdge;
    using RowVertex = RowDependencyGraph.RowVertex;

    internal class RowDependencyGraph
    {
        public IEnumerable<RowVertex> Vertices { get; private set; }

        public IEnumerable<RowVertex> RootVertices
        {
            // Recomputed on each enumeration, so it reflects the edges present at that time.
            get { return Vertices.Where(x => x.IncomingEdges.Count == 0); }
        }

        public RowDependencyGraph(ISchemaMetadata metadata, IEnumerable<string> dataTableNames, DataSet dataSet)
        {
            var vertices = new List<RowVertex>();
            var verticesByTable = new Dictionary<string, List<RowVertex>>();
            var verticesInTable = new List<RowVertex>();
            foreach (DataTable dataTable in dataSet.Tables)
            {
                string name = dataTable.TableName;
                if (!dataTableNames.Contains(name))
                    continue;
                foreach (DataRow row in dataTable.Rows)
                {
                    // Unchanged rows get no vertex, so the row-state switches below only see
                    // Added, Modified and Deleted rows.
                    if (row.RowState == DataRowState.Unchanged)
                        continue;
                    var rowVertex = new RowVertex(row);
                    verticesInTable.Add(rowVertex);
                    vertices.Add(rowVertex);
                }
                // A table with no changed rows gets no dictionary entry and passes its empty list
                // on to the next table; foreign keys that point to it are skipped later.
                if (verticesInTable.Count == 0)
                    continue;
                verticesByTable[name] = verticesInTable;
                verticesInTable = new List<RowVertex>();
            }
            AddForeignKeyDependencyEdges(metadata, verticesByTable, dataSet);
            Vertices = vertices;
            ClearVisitedFlags(vertices);
        }

        private static void ClearVisitedFlags(IEnumerable<RowVertex> vertices)
        {
            foreach (var v in vertices)
                v.Visited = false;
        }

        public void ClearVisitedFlags()
        {
            ClearVisitedFlags(Vertices);
        }

        /// <summary>
        /// For each foreign key of each changed table, tests every dependent vertex in two cases.
        /// In one, values it introduces are matched by current version to a parent that also
        /// introduces them. In the other, values it removes are matched by original version to a
        /// parent that also removes them. For example, a Modified order whose customer reference
        /// changed from 5 to 7 can get one edge to an Added customer 7 and another to a Deleted
        /// customer 5.
        /// </summary>
        private static void AddForeignKeyDependencyEdges(ISchemaMetadata metadata, IDictionary<string, List<RowVertex>> verticesByTable, DataSet dataSet)
        {
            foreach (var vertexKvp in verticesByTable)
            {
                string dependentTableName = vertexKvp.Key;
                DataTable dependentTable = dataSet.Tables[dependentTableName];
                var keyConstraints = metadata.GetForeignKeyConstraintsOf(dependentTableName);
                var dependentVertices = vertexKvp.Value;
                foreach (ForeignKeyConstraint fk in keyConstraints)
                {
                    // Skips constraints in which this table is not the referencing side.
                    if (fk.ForeignKeyTableName != dependentTableName)
                        continue;
                    DataTable parentTable = dataSet.Tables[fk.KeyTableName];

                    List<RowVertex> parentVertices;
                    // No edge can form when the parent table is missing from the DataSet or has no
                    // changed rows.
                    if (parentTable == null
                        || !verticesByTable.TryGetValue(parentTable.TableName, out parentVertices))
                        continue;

                    // Columns are paired by position: the first foreign-key column with the first
                    // key column, and so on.
                    var dependentColumns =
                        fk.ForeignKeyColumnNames.Select(name => dependentTable.Columns[name]).ToArray();
                    var parentColumns = fk.KeyColumnNames.Select(name => parentTable.Columns[name]).ToArray();

                    foreach (RowVertex dependentVertex in dependentVertices)
                    {
                        if (AnyValuesIntroduced(dependentVertex.Row, dependentColumns))
                        {
                            DataRow dependentRow = dependentVertex.Row;
                            // Only the first parent vertex with matching current values is used.
                            RowVertex parentVertex =
                                parentVertices.FirstOrDefault(
                                    v =>
                                    ValuesMatch(dependentRow, dependentColumns, DataRowVersion.Current,
                                                v.Row, parentColumns, DataRowVersion.Current));
                            // Self-references are ignored, and so is a parent whose key values
                            // were not introduced, such as a Modified parent with an unchanged
                            // key.
                            if (parentVertex != null
                                && !ReferenceEquals(dependentVertex, parentVertex)
                                && AnyValuesIntroduced(parentVertex.Row, parentColumns))
                                new DependencyEdge(dependentVertex, parentVertex, fk);
                        }
                        if (AnyValuesRemoved(dependentVertex.Row, dependentColumns))
                        {
                            DataRow dependentRow = dependentVertex.Row;
                            RowVertex parentVertex = parentVertices
                                .FirstOrDefault(
                                    v => ValuesMatch(dependentRow, dependentColumns, DataRowVersion.Original,
                                                v.Row, parentColumns, DataRowVersion.Original));
                            // Mirrors the insert case with original values, which a Deleted row
                            // still has and an Added row lacks.
                            if (parentVertex == null
                                || ReferenceEquals(dependentVertex, parentVertex)
                                || !AnyValuesRemoved(parentVertex.Row, parentColumns))
                                continue;
                            // Creating the edge is enough, because its constructor adds it to the
                            // parent's IncomingEdges.
                            var usedEdge = new DependencyEdge(dependentVertex, parentVertex, fk);
                        }
                    }
                }
            }
        }

        private struct KeyValues
        {
            private readonly DataRow _row;
            private readonly DataColumn[] _columns;
            private readonly DataRowVersion _version;

            public KeyValues(DataRow row, DataColumn[] columns, DataRowVersion version)
            {
                _row = row;
                _columns = columns;
                _version = version;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (obj.GetType() != typeof (KeyValues)) return false;
                return Equals((KeyValues) obj);
            }

            public bool Equals(KeyValues other)
            {
                return ValuesMatch(
                    other._row, other._columns, other._version,
                    this._row, this._columns, this._version);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return ((((_row != null ? _row.GetHashCode() : 0)*397) ^
                            (_columns != null ? _columns.GetHashCode() : 0))*397) ^
                           _version.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Returns false when either row lacks the requested version, such as Original on an Added
        /// row or Current on a Deleted row, so such rows never match. Otherwise columns are
        /// compared pairwise by index over the length of columns1.
        /// </summary>
        private static bool ValuesMatch(DataRow dataRow1, DataColumn[] columns1, DataRowVersion dataRowVersion1,
                                        DataRow dataRow2, DataColumn[] columns2, DataRowVersion dataRowVersion2)
        {
            if (!dataRow1.HasVersion(dataRowVersion1)
                || !dataRow2.HasVersion(dataRowVersion2))
                return false;

            for (int i = 0; i < columns1.Length; i++)
            {
                DataColumn c1 = columns1[i];
                DataColumn c2 = columns2[i];
                if (!DataSetTools.ColumnValuesEqual(dataRow1[c1, dataRowVersion1], dataRow2[c2, dataRowVersion2]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A Deleted row removes all its values and an Added row none. A Modified row counts only
        /// if a listed column differs between Original and Current. Any other state throws.
        /// </summary>
        private static bool AnyValuesRemoved(DataRow dataRow, DataColumn[] columns)
        {
            switch (dataRow.RowState)
            {
                case DataRowState.Deleted:
                    return true;
                case DataRowState.Added:
                    return false;
                case DataRowState.Modified:
                    return !ValuesMatch(dataRow, columns, DataRowVersion.Original, dataRow, columns, DataRowVersion.Current);
                default:
                    throw new ApplicationException("Unsupported row state encountered.");
            }
        }

        /// <summary>
        /// Counterpart of AnyValuesRemoved: an Added row introduces its values, a Deleted row none.
        /// A Modified row with changed columns counts as both introducing and removing values.
        /// </summary>
        private static bool AnyValuesIntroduced(DataRow dataRow, DataColumn[] columns)
        {
            switch (dataRow.RowState)
            {
                case DataRowState.Deleted:
                    return false;
                case DataRowState.Added:
                    return true;
                case DataRowState.Modified:
                    return !ValuesMatch(dataRow, columns, DataRowVersion.Original, dataRow, columns, DataRowVersion.Current);
                default:
                    throw new ApplicationException("Unsupported row state encountered.");
            }
        }


        public class RowVertex
        {
            public readonly DataRow Row;

            /// <summary>
            /// Created on first access through ValueExpressions.
            /// </summary>
            private Dictionary<string, DataService.Expression> _valueExpressions;

            public Dictionary<string, DataService.Expression> ValueExpressions
            {
                get
                {
                    if (_valueExpressions == null)
                        _valueExpressions = new Dictionary<string, DataService.Expression>();
                    return _valueExpressions;
                }
            }

            /// <summary>
            /// Maps column names to expressions for each non-immutable column in the schema
            /// descriptor. An entry in ValueExpressions is used as is. Otherwise, for a column the
            /// DataTable has, the current value becomes a literal expression only if it differs
            /// from the original. Columns with neither are left out, so a Modified row with no
            /// value changes yields an empty dictionary.
            /// </summary>
            public Dictionary<string, DataService.Expression> GetUpdateValueExpressions(IDataAccessProvider dataAccessProvider)
            {
                var columns = dataAccessProvider.SchemaMetadata.GetTableDescriptor(Row.Table.TableName).Columns;
                var updateExpressions = new Dictionary<string, DataService.Expression>();
                foreach (var col in columns)
                {
                    if (col.Immutable)
                        continue;
                    DataService.Expression exp;
                    if (!ValueExpressions.TryGetValue(col.Name, out exp) && Row.Table.Columns.Contains(col.Name))
                    {
                        object val = Row[col.Name, DataRowVersion.Current];
                        if (!DataSetTools.ColumnValuesEqual(Row[col.Name, DataRowVersion.Original], val))
                            exp = new DataService.Expression(val);
                    }
                    // The object cast makes this a reference null check.
                    if ((object) exp != null)
                        updateExpressions.Add(col.Name, exp);
                }
                return updateExpressions;
            }

            /// <summary>
            /// Edges whose Terminal is this vertex, filled by the DependencyEdge constructor; an
            /// empty list makes the vertex a root.
            /// </summary>
            public readonly List<DependencyEdge> IncomingEdges = new List<DependencyEdge>();
            public bool Visited;

            public RowVertex(DataRow row)
            {
                Row = row;
            }

            /// <summary>
            /// Formats the row state, the table name and the key values in parentheses, as in
            /// Modified Orders(42) or Added Lines(7, 2). Deleted and Modified rows show original
            /// values, since a Deleted row has no current version; any other state throws.
            /// </summary>
            public override string ToString()
            {
                var str = new System.Text.StringBuilder();
                str.Append(Row.RowState);
                str.Append(' ');
                str.Append(Row.Table.TableName);
                DataRowVersion ver;
                switch (Row.RowState)
                {
                    case DataRowState.Added:
                        ver = DataRowVersion.Current;
                        break;
                    case DataRowState.Deleted:
                        ver = DataRowVersion.Original;
                        break;
                    case DataRowState.Modified:
                        ver = DataRowVersion.Original;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                str.Append('(');
                // A table without a primary key prints empty parentheses.
                if (Row.Table.PrimaryKey.Length > 0)
                {
                    DataColumn col = Row.Table.PrimaryKey[0];
                    str.Append(Row[col, ver]);
                    for (int i = 1; i < Row.Table.PrimaryKey.Length; i++)
                    {
                        col = Row.Table.PrimaryKey[i];
                        str.Append(", ");
                        str.Append(Row[col, ver]);
                    }
                }
                str.Append(')');
                return str.ToString();
            }
        }

        public class DependencyEdge
        {
            public readonly RowVertex Initial;
            public readonly RowVertex Terminal;
            public readonly ForeignKeyConstraint ForeignKeyConstraint;

            /// <summary>
            /// Registers itself on the terminal vertex only; the initial vertex keeps no list of
            /// outgoing edges.
            /// </summary>
            public DependencyEdge(RowVertex initial, RowVertex terminal, ForeignKeyConstraint fk)
            {
                Initial = initial;
                Terminal = terminal;
                ForeignKeyConstraint = fk;
                terminal.IncomingEdges.Add(this);
            }

            public override string ToString()
            {
                return Initial + " -> " + Terminal;
            }
        }
    }
}

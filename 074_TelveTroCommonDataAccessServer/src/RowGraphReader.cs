/*
 * Builds a graph of per-table readers linked by foreign key constraints and walks it to visit
 * every database row reachable from a set of starting rows. A graph comes from one of three
 * sources: the schema filtered by included tables and excluded constraints, the schema limited to
 * an explicit set of constraints, or a row graph definition whose sub-graph applications are
 * expanded recursively. Nodes are shared per table or per definition, so cycles resolve to
 * existing nodes. The traversal reads rows through a query executor (the caller's for the root, a
 * compiled lookup per transition otherwise) and lets preProcessRow edit or skip each row. It
 * follows references in one direction at once and queues the other direction as pending reads that
 * the public VisitAllRows drains afterwards. Errors travel upward as values, collecting a
 * breadcrumb trail that ends in one InvalidOperationException.
 */
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server {
    /// <summary>
    /// Each reader is one node for one table: the columns to read, the transitions to neighbouring
    /// nodes in both foreign key directions, and the primary keys already passed to processRow.
    /// _primaryKeysProcessed is only ever added to, so a second VisitAllRows on the same graph
    /// skips rows the first one processed.
    /// </summary>
    [DebuggerDisplay("RowGraphReader {_inputTableName}")]
    internal class RowGraphReader {
        private readonly string _inputTableName;
        /// <summary>
        /// Columns handed to preProcessRow and processRow, sorted ordinally; each constructor
        /// throws unless they include the primary key.
        /// </summary>
        private readonly string[] _requestedColumnNames;
        /// <summary>
        /// Transitions along constraints where this table references another
        /// (FromReferencingTable); followed immediately when visiting top-down and queued
        /// afterwards when visiting bottom-up.
        /// </summary>
        private readonly IEnumerable<RowGraphReaderTransition> _outgoingReferences;
        /// <summary>
        /// Transitions along constraints where another table references this one
        /// (ToReferencingTable); used in the opposite phase from _outgoingReferences.
        /// </summary>
        private readonly IEnumerable<RowGraphReaderTransition> _incomingReferences;
        /// <summary>
        /// Primary key values of rows already passed to processRow; ReadRows filters on it and
        /// VisitAllRows adds to it.
        /// </summary>
        private readonly RowGraphTools.LightweightDataTable _primaryKeysProcessed;
        /// <summary>
        /// Requested columns plus the columns each transition reads from this table, distinct and
        /// ordinal-sorted; it is both what ReadRows loads and the projection of queries reaching
        /// this node. Example: requested {Id, Name}, a downstream constraint keyed on {Id} and an
        /// upstream one on {ParentId} give {Id, Name, ParentId}.
        /// </summary>
        public IList<string> RequiredColumnNames {
            get;
            private set;
        }

        /// <summary>
        /// Builds the node for tableName from schema constraints, then recursively builds or reuses
        /// nodes for each neighbouring table that is in includedTables and joined by a constraint
        /// not in excludedConstraints.
        /// </summary>
        private RowGraphReader(IDataAccessProvider accessProvider, string tableName, ISet<string> includedTables, ISet<string> excludedConstraints, RowGraphDefinition.LoadOptions loadOptions, IDictionary<string, RowGraphReader> tablesSeen) {
            _inputTableName = tableName;
            TableDescriptor tableDescriptor = accessProvider.SchemaMetadata.GetTableDescriptor(tableName);
            _requestedColumnNames = GetRequestedColumnNames(tableDescriptor, loadOptions);

            // Keys[0] is treated as the primary key throughout this class.
            IList<string> primaryKeyColumnNames = tableDescriptor.Keys[0];

            if (primaryKeyColumnNames.Except(_requestedColumnNames).Any()) {
                throw new InvalidOperationException("Program error: Expected requested columns to include primary key.");
            }

            _primaryKeysProcessed = new RowGraphTools.LightweightDataTable(primaryKeyColumnNames);

            // Ordinal sorting by constraint name fixes the order of transitions, and so of
            // traversal, regardless of the order the schema returns them in.
            IOrderedEnumerable<ForeignKeyConstraint> constraints = accessProvider.SchemaMetadata.GetForeignKeyConstraintsOf(tableName).OrderBy<ForeignKeyConstraint, string>(c => c.Name, StringComparer.Ordinal);

            // Downstream means this table is the referenced key table and the referencing table is
            // included; a self-referencing constraint passes both this test and the upstream one.
            bool IsReachableDownstream(ForeignKeyConstraint constraint) {
                return !excludedConstraints.Contains(constraint.Name)
                    && constraint.KeyTableName == tableName
                    && includedTables.Contains(constraint.ForeignKeyTableName);
            }

            ForeignKeyConstraint[] downstreamConstraints = constraints.Where<ForeignKeyConstraint>(IsReachableDownstream).ToArray<ForeignKeyConstraint>();

            bool IsReachableUpstream(ForeignKeyConstraint constraint) {
                return !excludedConstraints.Contains(constraint.Name)
                    && constraint.ForeignKeyTableName == tableName
                    && includedTables.Contains(constraint.KeyTableName);
            }

            ForeignKeyConstraint[] upstreamConstraints = constraints.Where<ForeignKeyConstraint>(IsReachableUpstream).ToArray<ForeignKeyConstraint>();

            // Computed before this node is registered, so a transition built during recursion back
            // to this node can already read it.
            RequiredColumnNames = _requestedColumnNames
                .Concat<string>(downstreamConstraints.SelectMany(n => n.KeyColumnNames))
                .Concat<string>(upstreamConstraints.SelectMany(n => n.ForeignKeyColumnNames))
                .Distinct<string>(StringComparer.Ordinal)
                .OrderBy<string, string>(n => n, StringComparer.Ordinal)
                .ToArray<string>();

            // Registering before building neighbours lets a cycle (mutual references or a self
            // reference) find this node instead of recursing without end.
            tablesSeen.Add(tableName, this);

            // ToArray below forces these lambdas to run now, so the whole reachable graph exists
            // before the constructor returns.
            RowGraphReader GetExistingOrNewNode(ForeignKeyConstraint constraint, string otherTableName) {
                return tablesSeen.TryGetValue(otherTableName, out RowGraphReader existing) ? existing : new RowGraphReader(accessProvider, otherTableName, includedTables, excludedConstraints, loadOptions, tablesSeen);
            }

            _incomingReferences = downstreamConstraints
                .Select(c => new { c, node = GetExistingOrNewNode(c, c.ForeignKeyTableName) })
                .Select(a => new RowGraphReaderTransition(accessProvider, ForeignKeyConstraintDirection.ToReferencingTable, a.c, a.node))
                .ToArray();

            _outgoingReferences = upstreamConstraints
                .Select(c => new { c, node = GetExistingOrNewNode(c, c.KeyTableName) })
                .Select(a => new RowGraphReaderTransition(accessProvider, ForeignKeyConstraintDirection.FromReferencingTable, a.c, a.node))
                .ToArray();
        }

        /// <summary>
        /// Variant that follows exactly the constraints in internalConstraints touching this table,
        /// with no table filter, and records each constraint it turns into a transition in
        /// constraintsVisited for the reachability check in CreateTreeFromSchema.
        /// </summary>
        private RowGraphReader(IDataAccessProvider accessProvider, string tableName, ISet<ForeignKeyConstraint> internalConstraints, RowGraphDefinition.LoadOptions loadOptions, IDictionary<string, RowGraphReader> tablesSeen, HashSet<ForeignKeyConstraint> constraintsVisited) {
            _inputTableName = tableName;
            TableDescriptor tableDescriptor = accessProvider.SchemaMetadata.GetTableDescriptor(tableName);
            _requestedColumnNames = GetRequestedColumnNames(tableDescriptor, loadOptions);

            IList<string> primaryKeyColumnNames = tableDescriptor.Keys[0];

            if (primaryKeyColumnNames.Except(_requestedColumnNames).Any()) {
                throw new InvalidOperationException("Program error: Expected requested columns to include primary key.");
            }

            _primaryKeysProcessed = new RowGraphTools.LightweightDataTable(primaryKeyColumnNames);

            ForeignKeyConstraint[] downstreamConstraints = internalConstraints.Where<ForeignKeyConstraint>(c => c.KeyTableName == tableName).ToArray();
            ForeignKeyConstraint[] upstreamConstraints = internalConstraints.Where<ForeignKeyConstraint>(c => c.ForeignKeyTableName == tableName).ToArray();

            RequiredColumnNames = _requestedColumnNames
                .Concat<string>(downstreamConstraints.SelectMany(n => n.KeyColumnNames))
                .Concat<string>(upstreamConstraints.SelectMany(n => n.ForeignKeyColumnNames))
                .Distinct<string>(StringComparer.Ordinal)
                .OrderBy<string, string>(n => n, StringComparer.Ordinal)
                .ToArray<string>();

            tablesSeen.Add(tableName, this);

            RowGraphReader GetExistingOrNewNode(ForeignKeyConstraint constraint, string otherTableName) {
                return tablesSeen.TryGetValue(otherTableName, out RowGraphReader existing) ? existing : new RowGraphReader(accessProvider, otherTableName, internalConstraints, loadOptions, tablesSeen, constraintsVisited);
            }

            _incomingReferences = downstreamConstraints
                .Select(c => new { c, node = GetExistingOrNewNode(c, c.ForeignKeyTableName) })
                .Select(a => new RowGraphReaderTransition(accessProvider, ForeignKeyConstraintDirection.ToReferencingTable, a.c, a.node))
                .ToArray();

            _outgoingReferences = upstreamConstraints
                .Select(c => new { c, node = GetExistingOrNewNode(c, c.KeyTableName) })
                .Select(a => new RowGraphReaderTransition(accessProvider, ForeignKeyConstraintDirection.FromReferencingTable, a.c, a.node))
                .ToArray();

            // Recorded after the neighbours are built; order does not matter because
            // constraintsVisited is only checked once the whole graph exists.
            foreach (RowGraphReaderTransition transition in _incomingReferences.Concat(_outgoingReferences)) {
                constraintsVisited.Add(transition.Constraint);
            }
        }

        /// <summary>
        /// Variant driven by a row graph definition: nodes are keyed by definition, so one table
        /// gets several nodes when different definitions start from it, and transitions come from
        /// the definition plus its expanded sub-graph applications.
        /// </summary>
        private RowGraphReader(RowGraphDefinition definition, IDataAccessProvider accessProvider, Func<string, RowGraphDefinition> cachingLookup, RowGraphDefinition.LoadOptions loadOptions, IDictionary<string, string[]> requestedColumnNamesByTable, IDictionary<RowGraphDefinition, RowGraphReader> seen) {
            _inputTableName = definition.InputTableName;
            TableDescriptor tableDescriptor = accessProvider.SchemaMetadata.GetTableDescriptor(definition.InputTableName);

            // The shared cache makes every node of one table use the same column array; an entry
            // supplied by the caller replaces the load-options choice for that table.
            if (!requestedColumnNamesByTable.TryGetValue(definition.InputTableName, out _requestedColumnNames)) {
                _requestedColumnNames = GetRequestedColumnNames(tableDescriptor, loadOptions);
                requestedColumnNamesByTable.Add(definition.InputTableName, _requestedColumnNames);
            }

            IList<string> primaryKeyColumnNames = tableDescriptor.Keys[0];

            if (primaryKeyColumnNames.Except(_requestedColumnNames).Any()) {
                throw new InvalidOperationException("Program error: Expected requested columns to include primary key.");
            }

            _primaryKeysProcessed = new RowGraphTools.LightweightDataTable(primaryKeyColumnNames);

            // Sorted by direction, then constraint name, so the incoming and outgoing lists below
            // keep a stable order.
            RowGraphDefinition.ForeignKeyTransition[] expandedTransitions = GetExpandedAndSortedTransitions(definition, cachingLookup).ToArray();

            // Only source columns are added, since every expanded transition in either direction
            // takes its lookup values from this table.
            RequiredColumnNames = _requestedColumnNames
                .Concat(expandedTransitions.SelectMany(n => n.SourceColumnNames))
                .Distinct(StringComparer.Ordinal)
                .OrderBy(n => n, StringComparer.Ordinal)
                .ToArray();

            // As in the schema constructors, registration happens after RequiredColumnNames is set
            // and before neighbours are built, so recursive definitions reuse this node.
            seen.Add(definition, this);

            RowGraphReader GetExistingOrNewNode(RowGraphDefinition.ForeignKeyTransition t) {
                return seen.TryGetValue(t.OutputDefinition, out RowGraphReader existing) ? existing : new RowGraphReader(t.OutputDefinition, accessProvider, cachingLookup, loadOptions, requestedColumnNamesByTable, seen);
            }

            _incomingReferences = expandedTransitions
                .Where(t => t.Direction == ForeignKeyConstraintDirection.ToReferencingTable)
                .Select(t => new { t, node = GetExistingOrNewNode(t) })
                .Select(a => new RowGraphReaderTransition(accessProvider, a.t.Direction, a.t.Constraint, a.node))
                .ToArray();

            _outgoingReferences = expandedTransitions
                .Where(t => t.Direction == ForeignKeyConstraintDirection.FromReferencingTable)
                .Select(t => new { t, node = GetExistingOrNewNode(t) })
                .Select(a => new RowGraphReaderTransition(accessProvider, a.t.Direction, a.t.Constraint, a.node))
                .ToArray();
        }

        /// <summary>
        /// Builds a graph from the schema starting at startingTableName and throws if any included
        /// table was not reached through allowed constraints, listing those tables.
        /// </summary>
        public static RowGraphReader CreateTreeFromSchema(IDataAccessProvider accessProvider, string startingTableName, ISet<string> includedTables, ISet<string> excludedConstraints, RowGraphDefinition.LoadOptions loadOptions) {
            Dictionary<string, RowGraphReader> nodes = new Dictionary<string, RowGraphReader>();
            RowGraphReader result = new RowGraphReader(accessProvider, startingTableName, includedTables, excludedConstraints, loadOptions, nodes);

            // The starting table is always in nodes, even when it is not in includedTables.
            string[] nonReachableTables = includedTables.Except(nodes.Keys).ToArray();

            if (nonReachableTables.Any()) {
                throw new ArgumentOutOfRangeException(nameof(includedTables), string.Format(CultureInfo.InvariantCulture, "The following tables were not reachable in an implicit row graph definition starting from {0} with {1} included tables:  \n {2}", startingTableName, includedTables.Count(), string.Join("\n  ", nonReachableTables)));
            }

            return result;
        }

        /// <summary>
        /// Like the other overload, but reachability is checked per constraint: every constraint in
        /// internalConstraints must have become a transition of some node.
        /// </summary>
        public static RowGraphReader CreateTreeFromSchema(IDataAccessProvider accessProvider, string startingTableName, ISet<ForeignKeyConstraint> internalConstraints, RowGraphDefinition.LoadOptions loadOptions) {
            Dictionary<string, RowGraphReader> nodes = new Dictionary<string, RowGraphReader>();
            HashSet<ForeignKeyConstraint> constraintsVisited = new HashSet<ForeignKeyConstraint>();
            RowGraphReader result = new RowGraphReader(accessProvider, startingTableName, internalConstraints, loadOptions, nodes,constraintsVisited);

            ForeignKeyConstraint[] nonReachableConstraints = internalConstraints.Except(constraintsVisited).ToArray();

            if (nonReachableConstraints.Any()) {
                throw new ArgumentOutOfRangeException(nameof(internalConstraints), string.Format(CultureInfo.InvariantCulture, "The following foreign key constraints were not reachable in an implicit row graph definition starting from {0} with {1} included constraints:  \n {2}", startingTableName, internalConstraints.Count(), string.Join("\n  ", nonReachableConstraints.Select(t => t.Name))));
            }

            return result;
        }

        /// <summary>
        /// Entry point for definition-driven graphs; a null requestedTableColumnNames becomes an
        /// empty dictionary, and a supplied one is filled with each table's computed column list.
        /// </summary>
        public static RowGraphReader CreateReader(RowGraphDefinition definition, IDataAccessProvider accessProvider, Func<string, RowGraphDefinition> cachingLookup, RowGraphDefinition.LoadOptions options, IDictionary<string, string[]> requestedTableColumnNames = null) {
            Dictionary<RowGraphDefinition, RowGraphReader> seen = new Dictionary<RowGraphDefinition, RowGraphReader>();

            requestedTableColumnNames = requestedTableColumnNames ?? new Dictionary<string, string[]>();

            return new RowGraphReader(definition, accessProvider, cachingLookup, options, requestedTableColumnNames, seen);
        }

        /// <summary>
        /// Visits the rows selected by queryExecutor and inputValues from this node, then drains
        /// transitions holding queued reads until none remain or one fails. topDown true follows
        /// rows this row references before processing it and queues rows that reference it; false
        /// does the reverse.
        /// </summary>
        public void VisitAllRows(DbCommand command, DataAccessScriptReaderExecutor queryExecutor, object[] inputValues, bool topDown, Func<string, IDataRow, bool> preProcessRow, Action<string, IReadOnlyDataRow> processRow) {
            HashSet<RowGraphReaderTransition> pendingAfters = new HashSet<RowGraphReaderTransition>();
            VisitAllRowsError result = VisitAllRows(command, queryExecutor, inputValues, topDown, preProcessRow, processRow, new SinglyLinkedList<ForeignKeyConstraintTransition>(), pendingAfters);

            // Takes any pending transition; processing it can add more transitions, itself
            // included, to pendingAfters, so the loop runs until the set is empty.
            while (result == null && pendingAfters.Count != 0) {
                RowGraphReaderTransition oneTransition = pendingAfters.First();
                pendingAfters.Remove(oneTransition);
                result = oneTransition.ProcessPendingReads(command, topDown, preProcessRow, processRow, pendingAfters);
            }

            // The trail becomes the message and the first exception becomes the inner exception.
            if (result != null) {
                throw new InvalidOperationException("Row graph traversal failed at:" + Environment.NewLine + string.Join(Environment.NewLine, result.Trail) + Environment.NewLine, result.Error);
            }
        }

        /// <summary>
        /// Carries a traversal failure upward; Error is the first exception and Trail gains one
        /// breadcrumb per level as the recursion unwinds.
        /// </summary>
        public class VisitAllRowsError {
            public readonly Exception Error;
            public SinglyLinkedList<string> Trail;

            public VisitAllRowsError(Exception error, string initialBreadcrumb) {
                Error = error;
                Trail = new SinglyLinkedList<string>();
                Trail.Push(initialBreadcrumb);
            }
        }

        /// <summary>
        /// Fixed-column row backed by an array; a duplicate column name makes Dictionary.Add throw.
        /// Positions are assigned by enumerating the dictionary's keys, and callers index these
        /// rows by position assuming that matches the order of the given names.
        /// </summary>
        internal class DisconnectedDataRow : IDataRow,IReadOnlyDataRow{
            private readonly IDictionary<string, int> _index;
            private readonly object[] _values;

            public DisconnectedDataRow(IEnumerable<string> columnNames){
                _index = new Dictionary<string, int>();

                foreach (string columnName in columnNames){
                    _index.Add(columnName, 0);
                }

                int offset = 0;

                // The keys are copied first so the dictionary can be updated while looping over
                // them.
                foreach (string key in _index.Keys.ToArray()){
                    _index[key] = offset++;
                }

                _values = new object[_index.Count];
            }

            /// <summary>
            /// The read-only indexers are explicit implementations, so IReadOnlyDataRow callers get
            /// no setter.
            /// </summary>
            object IReadOnlyDataRow.this[string columnName] => _values[_index[columnName]];

            public object this[int columnIndex] {
                get { return _values[columnIndex]; }
                set {
                    _values[columnIndex] = value;
                }
            }

            public object this[string columnName] {
                get { return _values[_index[columnName]]; }
                set {
                    _values[_index[columnName]] = value;
                }
            }

            object IReadOnlyDataRow.this[int columnIndex] => _values[columnIndex];

            public IEnumerable<string> ColumnNames {
                get { return _index.Keys; }
            }

            /// <summary>
            /// Returns the backing array itself, so later writes to the row show through to anyone
            /// still holding this sequence.
            /// </summary>
            public IEnumerable<object> Values {
                get { return _values; }
            }
        }

        /// <summary>
        /// Reads this node's rows for inputValues and handles each one: preprocess, follow
        /// first-phase references recursively, process once per primary key, then queue
        /// second-phase reads. path is the chain of transitions leading here, used to skip
        /// redundant transitions; pendingAfters collects transitions with queued reads.
        /// </summary>
        private VisitAllRowsError VisitAllRows(DbCommand command, DataAccessScriptReaderExecutor queryExecutor, object[] inputValues, bool topDown, Func<string, IDataRow, bool> preProcessRow, Action<string, IReadOnlyDataRow> processRow, SinglyLinkedList<ForeignKeyConstraintTransition> path, ISet<RowGraphReaderTransition> pendingAfters) {
            RowGraphTools.LightweightDataTable pending;

            try {
                // ReadRows already drops rows whose key this node has processed.
                pending = ReadRows(command, queryExecutor, inputValues);
            }
            catch (Exception error) {
                return new VisitAllRowsError(error, "While reading rows.");
            }

            // Both rows are reused for every row of this read, so preProcessRow and processRow
            // receive the same instance each time and must copy any values they keep.
            DisconnectedDataRow rowToProcess = new DisconnectedDataRow(_requestedColumnNames);
            DisconnectedDataRow workingRow = new DisconnectedDataRow(pending.ColumnNames);
            // Positions of the requested and key columns inside the loaded table, so values can
            // move between the row layouts by index.
            int[] requestedColumnIndexes = _requestedColumnNames.Select(name => pending.GetIndexOf(name)).ToArray();
            int[] keyIndexes = _primaryKeysProcessed.ColumnNames.Select(name => pending.GetIndexOf(name)).ToArray();

            // Takes and removes the first remaining row until the table is empty.
            for (IReadOnlyDataRow row = pending.Rows.FirstOrDefault(); row != null; row = pending.Rows.FirstOrDefault()) {
                pending.RemoveRow(row);

                for (int i = 0; i < requestedColumnIndexes.Length; ++i) {
                    rowToProcess[i] = row[requestedColumnIndexes[i]];
                }

                try {
                    // Returning false drops the row entirely: it is not processed, its references
                    // are not followed and its key is not recorded, so it can come back in a later
                    // read.
                    if (!preProcessRow(_inputTableName, rowToProcess)) {
                        continue;
                    }
                }
                catch (Exception error) {
                    // The message lists every loaded column of the row, not only the key.
                    return new VisitAllRowsError(error, string.Format(CultureInfo.InvariantCulture, "While preprocessing {0} row with key:  {1}", _inputTableName, string.Join(", ", pending.ColumnNames.Select(name => string.Format(CultureInfo.InvariantCulture, "{0} = {1}", name, row[name])))));
                }

                // Copies the whole loaded row by position, which relies on workingRow and the
                // loaded table sharing the order of RequiredColumnNames.
                for (int i = 0; i < RequiredColumnNames.Count; ++i) {
                    workingRow[i] = row[i];
                }

                // Then overwrites the requested columns with the preprocessed values, so edits
                // made by preProcessRow steer which related rows are followed and queued.
                for (int j = 0; j < requestedColumnIndexes.Length; ++j) {
                    workingRow[requestedColumnIndexes[j]] = rowToProcess[j];
                }

                foreach (RowGraphReaderTransition transition in topDown ? _outgoingReferences : _incomingReferences) {
                    if (transition.IsRedundantAfterThisPath(path)) {
                        continue;
                    }

                    object[] traverseValues = transition.SourceColumnNames.Select(n => workingRow[n]).ToArray();

                    // A DBNull in any source column means the row references nothing along this
                    // constraint.
                    if (traverseValues.Any(value => value == DBNull.Value)) {
                        continue;
                    }

                    // Recursing at once means, top-down, a referenced row is processed before the
                    // row that references it, and bottom-up the reverse.
                    VisitAllRowsError error = transition.OutputNode.VisitAllRows(command, transition.QueryExecutor, traverseValues, topDown, preProcessRow, processRow, path.Prepend(transition), pendingAfters);

                    if (error != null) {
                        error.Trail.Push(string.Format(CultureInfo.InvariantCulture, "{0}({1}){2}    ({3})", transition.SourceTableName, string.Join(", ", transition.SourceColumnNames.Select(name => string.Format(CultureInfo.InvariantCulture, "{0} = {1}", name, workingRow[name]))), transition.SourceCardinality.ToDisplayString(transition.DestinationCardinality), transition.Constraint.Name));
                        return error;
                    }
                }

                // The key check comes after the first phase, so a row whose key was processed by
                // then, by an earlier row or during that phase, is neither processed again nor
                // used to queue reads.
                object[] key = Enumerable.Range(0, keyIndexes.Length).Select(i => workingRow[keyIndexes[i]]).ToArray();

                // A non-null result from TryAddNewRow marks a key not seen before, as in
                // EnqueueReads.
                if (_primaryKeysProcessed.TryAddNewRow(key) != null) {
                    try {
                        processRow(_inputTableName, rowToProcess);
                    }
                    catch (Exception error) {
                        return new VisitAllRowsError(error, string.Format(CultureInfo.InvariantCulture, "While processing {0} row with key:  {1}", _inputTableName, string.Join(", ", _primaryKeysProcessed.ColumnNames.Select(name => string.Format(CultureInfo.InvariantCulture, "{0} = {1}", name, workingRow[name])))));
                    }

                    // Second-phase related rows are only queued, so they are visited after this
                    // read finishes, from the drain loop in the public VisitAllRows.
                    foreach (RowGraphReaderTransition transition in topDown ? _incomingReferences : _outgoingReferences) {
                        if (transition.IsRedundantAfterThisPath(path)) {
                            continue;
                        }

                        // A transition enters pendingAfters only when it queued a new key; the set
                        // keeps one entry per transition however many keys it holds.
                        if (transition.EnqueueReads(workingRow, path)) {
                            pendingAfters.Add(transition);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the executor with inputValues and loads every required column of each returned row
        /// whose primary key has not been processed; the reader is disposed afterwards. The result
        /// set must contain every required column, or GetOrdinal throws.
        /// </summary>
        private RowGraphTools.LightweightDataTable ReadRows(DbCommand command, DataAccessScriptReaderExecutor queryExecutor, object[] inputValues) {
            RowGraphTools.LightweightDataTable result = new RowGraphTools.LightweightDataTable(RequiredColumnNames);

            using (IDataReader reader = queryExecutor(command, inputValues)) {
                int[] keyIndexes = _primaryKeysProcessed.ColumnNames.Select(name => reader.GetOrdinal(name)).ToArray();
                int[] indexes = result.ColumnNames.Select(name => reader.GetOrdinal(name)).ToArray();

                while (reader.Read()) {
                    object[] key = Enumerable.Range(0, keyIndexes.Length).Select(i => reader[keyIndexes[i]]).ToArray();

                    if (_primaryKeysProcessed.Contains(key)) {
                        continue;
                    }

                    object[] values = Enumerable.Range(0, indexes.Length).Select(i => reader[indexes[i]]).ToArray();
                    result.TryAddNewRow(values);
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens the definition's own transitions with those of every applied sub-graph and
        /// sorts them by direction, then ordinal constraint name; expansion is lazy, so a recursion
        /// error surfaces at ToArray here.
        /// </summary>
        private static IEnumerable<RowGraphDefinition.ForeignKeyTransition> GetExpandedAndSortedTransitions(RowGraphDefinition definition, Func<string, RowGraphDefinition> lookup) {
            return ExpandReferencesRecursively(definition, lookup, default(SinglyLinkedList<string>))
                .OrderBy(t => t.Direction)
                .ThenBy(t => t.ForeignKeyConstraintName, StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>
        /// Returns the definition's transitions followed by each sub-graph application's expanded
        /// transitions; pendingDefinitions holds the sub-graph names being expanded on this branch.
        /// </summary>
        private static IEnumerable<RowGraphDefinition.ForeignKeyTransition> ExpandReferencesRecursively(RowGraphDefinition definition, Func<string, RowGraphDefinition> lookup, SinglyLinkedList<string> pendingDefinitions) {
            return definition.Transitions
                .Concat(definition.SubGraphApplications.SelectMany(a => ExpandedSubGraphTransitions(a, lookup, pendingDefinitions)));
        }

        /// <summary>
        /// Throws on a sub-graph name already being expanded. Example: X applies A, A applies B, B
        /// applies A; expanding B's application finds A in [B, A] and throws, listing A, B. The top
        /// definition's own name is not on the chain, so X applying X is caught one level deeper,
        /// listing X.
        /// </summary>
        private static IEnumerable<RowGraphDefinition.ForeignKeyTransition> ExpandedSubGraphTransitions(RowGraphDefinition.RowGraphDefinitionApplication application, Func<string, RowGraphDefinition> lookup, SinglyLinkedList<string> pendingDefinitions) {
            if (pendingDefinitions.Contains(application.DefinitionName)) {
                throw new InvalidOperationException("These row graph definitions are infinitely recursive: " + Enumerable.Reverse(pendingDefinitions).Aggregate((a, b) => a + ", " + b));
            }

            return ExpandReferencesRecursively(lookup(application.DefinitionName), lookup, pendingDefinitions.Prepend(application.DefinitionName));
        }

        /// <summary>
        /// Chooses the columns to read by load option and returns them ordinal-sorted. Example for
        /// WritableColumnsOnly: columns Name, Id (immutable), Stamp (immutable) with key {Id} give
        /// Id, Name, since key columns are always added back and Distinct drops a key column that
        /// is also writable.
        /// </summary>
        private static string[] GetRequestedColumnNames(TableDescriptor descriptor, RowGraphDefinition.LoadOptions options) {
            IEnumerable<string> columnNames;

            switch (options) {
                case RowGraphDefinition.LoadOptions.AllColumns:
                    columnNames = descriptor.Columns.Select(c => c.Name);
                    break;
                case RowGraphDefinition.LoadOptions.KeysOnly:
                    columnNames = descriptor.Keys[0].Select(name => name);
                    break;
                case RowGraphDefinition.LoadOptions.WritableColumnsOnly:
                    columnNames = descriptor.Columns
                        .Where(c => !c.Immutable)
                        .Select(c => c.Name)
                        .Concat(descriptor.Keys[0])
                        .Distinct();
                    break;
                default:
                    // Any other LoadOptions value throws.
                    throw new ArgumentOutOfRangeException(nameof(options));
            }

            return columnNames.OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// Edge from one node to OutputNode along a constraint in one direction, carrying the
        /// compiled query that reads OutputNode's rows for a source row's values and, once used, a
        /// queue of deferred reads.
        /// </summary>
        [DebuggerDisplay("{DebuggerDisplayString}")]
        private class RowGraphReaderTransition : ForeignKeyConstraintTransition {
            /// <summary>
            /// Keys currently queued, in SourceColumnNames order; used to skip a key already
            /// waiting.
            /// </summary>
            private RowGraphTools.LightweightDataTable _pendingReads;
            /// <summary>
            /// Queued keys with the path that led to them, handled first in, first out.
            /// </summary>
            private Queue<Tuple<IReadOnlyDataRow, SinglyLinkedList<ForeignKeyConstraintTransition>>> _pendingReadQueue;

            internal RowGraphReaderTransition(IDataAccessProvider accessProvider, ForeignKeyConstraintDirection direction, ForeignKeyConstraint constraint, RowGraphReader outputNode) : base(constraint, direction) {
                OutputNode = outputNode;
                // Needs OutputNode.RequiredColumnNames already set, which the node constructors
                // ensure before registering themselves.
                QueryExecutor = MakeQueryDelegateToFollowForeignKeyReference(accessProvider, Constraint, Direction, OutputNode.RequiredColumnNames);
            }

            public DataAccessScriptReaderExecutor QueryExecutor { get; private set; }
            public RowGraphReader OutputNode { get; private set; }

            /// <summary>
            /// Queues a read of related rows for sourceRow's values in SourceColumnNames; returns
            /// false for a key containing DBNull or one already queued, true when a new read was
            /// queued. The values are copied into _pendingReads, so the caller may reuse sourceRow.
            /// </summary>
            public bool EnqueueReads(IReadOnlyDataRow sourceRow, SinglyLinkedList<ForeignKeyConstraintTransition> path) {
                if (_pendingReads == null) {
                    _pendingReads = new RowGraphTools.LightweightDataTable(SourceColumnNames);
                }

                if (_pendingReadQueue == null) {
                    _pendingReadQueue = new Queue<Tuple<IReadOnlyDataRow, SinglyLinkedList<ForeignKeyConstraintTransition>>>();
                }

                object[] key = SourceColumnNames.Select(n => sourceRow[n]).ToArray();

                if (key.Any(v => v == DBNull.Value)) {
                    return false;
                }

                IReadOnlyDataRow pendingRow = _pendingReads.TryAddNewRow(key);

                if (pendingRow == null) {
                    return false;
                }

                _pendingReadQueue.Enqueue(Tuple.Create(pendingRow, path));
                return true;
            }

            /// <summary>
            /// Drains this transition's queue, visiting OutputNode with each key as query input and
            /// the path extended by this transition. It is only reached for transitions that
            /// EnqueueReads returned true for, and that call creates the queue.
            /// </summary>
            public VisitAllRowsError ProcessPendingReads(DbCommand command, bool topDown, Func<string, IDataRow, bool> preProcessRow, Action<string, IReadOnlyDataRow> processRow, ISet<RowGraphReaderTransition> pendingAfters) {
                // The count is rechecked each pass, so reads queued on this transition during a
                // nested visit are drained here too; if the transition was also re-added to
                // pendingAfters, the later call finds an empty queue and returns null.
                while (_pendingReadQueue.Count > 0) {
                    Tuple<IReadOnlyDataRow, SinglyLinkedList<ForeignKeyConstraintTransition>> pendingRead = _pendingReadQueue.Dequeue();

                    IReadOnlyDataRow row = pendingRead.Item1;
                    SinglyLinkedList<ForeignKeyConstraintTransition> path = pendingRead.Item2;
                    // Removing the key before the visit lets the same key be queued again later;
                    // the output node's processed-key set keeps its rows from being processed
                    // twice.
                    _pendingReads.RemoveRow(row);
                    // The queued key values are passed positionally as the query's parameter
                    // values.
                    VisitAllRowsError result = OutputNode.VisitAllRows(command, QueryExecutor, row.Values.ToArray(), topDown, preProcessRow, processRow, path.Prepend(this), pendingAfters);

                    if (result != null) {
                        result.Trail.Push(string.Format(CultureInfo.InvariantCulture, "{0}({1}){2}    ({3})", SourceTableName, string.Join(", ", SourceColumnNames.Select(name => string.Format(CultureInfo.InvariantCulture, "{0} = {1}", name, row[name]))), SourceCardinality.ToDisplayString(DestinationCardinality), Constraint.Name));

                        // The queued path is replayed into the trail because this read started
                        // from the drain loop, outside the recursion that queued it.
                        while (!path.IsEmpty) {
                            ForeignKeyConstraintTransition pathTransition = path.Pop();
                            result.Trail.Push($"{pathTransition.SourceTableName}({string.Join(", ", pathTransition.SourceColumnNames)}){SourceCardinality.ToDisplayString(DestinationCardinality)}    ({pathTransition.Constraint.Name})");
                        }

                        return result;
                    }

                    _pendingReads.RemoveRow(row);
                }

                return null;
            }

            /// <summary>
            /// Compiles a parameterized read of OutputNode's table: ToReferencingTable matches the
            /// referencing table's foreign key columns, otherwise the key table's key columns,
            /// keeping only neededColumnNames. Example: a constraint from Order.CustomerId to
            /// Customer.Id followed FromReferencingTable becomes a read of Customer where Id equals
            /// one parameter.
            /// </summary>
            private static DataAccessScriptReaderExecutor MakeQueryDelegateToFollowForeignKeyReference(IDataAccessProvider accessProvider, ForeignKeyConstraint constraint, ForeignKeyConstraintDirection direction, IEnumerable<string> neededColumnNames) {
                TableDescriptor lookupTableDescriptor = direction == ForeignKeyConstraintDirection.ToReferencingTable ? constraint.ForeignKeyTableDescriptor : constraint.KeyTableDescriptor;
                IList<string> lookupColumnNames = direction == ForeignKeyConstraintDirection.ToReferencingTable ? constraint.ForeignKeyColumnNames : constraint.KeyColumnNames;

                DataAccessScript script = accessProvider.CreateScript();

                // One parameter per lookup column, named after it and typed by that column's type
                // in the lookup table.
                Symbol[] parameters = lookupColumnNames.Select(n => Symbol.CreateUninterned(n)).ToArray();

                foreach (Symbol parameter in parameters) {
                    script.DefineParameter(parameter, lookupTableDescriptor.Columns[parameter.Name].Type);
                }

                // The overloaded == builds an equality expression between each parameter and its
                // column instead of comparing; Expression.And below joins them.
                IEnumerable<Expression> equalityTestExpressions = parameters.Zip(lookupColumnNames, (sym, name) => new FieldReference(sym) == new FieldReference(name));

                script.ReadQuery(
                    Expression.Constant(
                        new PhysicalTableReference(lookupTableDescriptor.Name)
                        .Restrict(Expression.And(equalityTestExpressions))
                        .DropAllBut(neededColumnNames.Select(n => new FieldReference(n))))
                    );

                return accessProvider.CompileScriptReader(script);
            }
        }
    }
}

/*
 * Runs a queue of SQL batches one at a time on a single command and exposes their result sets as
 * one forward-only data reader. Before each batch its parameters are rebuilt from a shared runtime
 * environment. A result whose first column carries the binding marker is read into that
 * environment instead of being returned, so later batches can use values that earlier ones
 * produced. Results with no columns are skipped as well, and affected-row counts are summed across
 * batches as each reader is closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelveTro.Common.DataAccess.Server;

namespace TelveTro.Common.DataAccess.SqlServer
{
    // NOTE: This could go away if common sql script executor was implemented to return a single DataSet rather
    // than a stream of IDataReader's (e.g. one per result set).
    internal class DataAccessScriptReader : DataRecordBase, IDataReader
    {
        #region Constants & Statics

        /// <summary>
        /// A result set is treated as binding output only when its first column has this name and
        /// it has one more column than the batch has output bindings.
        /// </summary>
        internal static string RuntimeBindingValuesQueryMarker = "__rtenv_bindings__";
        public static int MaxStringSize = 30000;

        #endregion

        #region Fields

        private readonly DbCommand _cmd;
        private readonly IDictionary<TSqlBinding,object> _rtEnv;
        private readonly Queue<Batch> _pendingBatches;
        private Batch _currentBatch;
        /// <summary>
        /// A null reader marks the whole reader as closed, and every member guarded by AssertOpen
        /// throws after that.
        /// </summary>
        private IDataReader _currentReader;
        /// <summary>
        /// Stays -1 until some batch reports a count, then holds the running sum.
        /// </summary>
        private int _recordsAffected = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// With no batches an empty table reader is used, so the reader starts open with no rows.
        /// Otherwise the first batch runs, and batches whose result is binding output or a
        /// non-query are closed and replaced until one yields data or none remain.
        /// </summary>
        internal DataAccessScriptReader(DbCommand cmd, IEnumerable<Batch> batches, IDictionary<TSqlBinding, object> rtEnv)
        {
            _cmd = cmd;
            _rtEnv = rtEnv;
            _pendingBatches = new Queue<Batch>(batches);
            if (_pendingBatches.Any() == false)
            {
                _currentReader = new DataTableReader(InvariantCulture.NewDataTable());
                return;
            }

            PopNextBatch();
            while (ConsumeBatchOutputBindings() || IsNonQueryResult())
            {
                if (_pendingBatches.Any() == false)
                {
                    break;
                }
                CloseCurrentReader();
                PopNextBatch();
            }
        }

        #endregion

        #region Base Implementation - IDataRecord

        // IDataRecord - Instance Members

        // Table value Column Read methods:
        // NOTE: We don't override GetValues to avoid problems with automatic object conversion of returned DBNull.Value
        // which in turn could return DataRowSetWithFormulaResults.ValueNotProcessed

        public override string GetName(int i) // daInterface
        {
            AssertOpen("GetName");
            return _currentReader.GetName(i);
        }

        public override string GetDataTypeName(int i) // daInterface
        {
            AssertOpen("GetDataTypeName");
            return _currentReader.GetDataTypeName(i);
        }

        public override Type GetFieldType(int i) // daInterface
        {
            AssertOpen("GetFieldType");
            return _currentReader.GetFieldType(i);
        }

        public override object GetValue(int i) // daInterface
        {
            AssertOpen("GetValue");
            return _currentReader.GetValue(i);
        }

        public override int GetOrdinal(string name) // daInterface
        {
            AssertOpen("GetOrdinal");
            return _currentReader.GetOrdinal(name);
        }

        // IDataRecord - Instance Properties

        public override int FieldCount // daInterface
        {
            get
            {
                AssertOpen("FieldCount");
                return _currentReader.FieldCount;
            }
        }

        #endregion

        #region Methods/Properties

        /// <summary>
        /// Reads the single marker row: column 0 is the marker, and column i is stored under
        /// OutputBindings[i-1], e.g. with bindings a and b, column 1 goes to a and column 2 to b.
        /// </summary>
        private void ReadBatchOutputToEnvironment()
        {
            _currentReader.Read();
            for (int idx = 1; idx < _currentReader.FieldCount; idx++)
            {
                _rtEnv[_currentBatch.OutputBindings[idx-1]] = _currentReader.GetValue(idx);
            }
        }

        private bool ConsumeBatchOutputBindings()
        {
            if (!_currentBatch.OutputBindings.Any())
            {
                return false;
            }
            var schemaTable = _currentReader.GetSchemaTable();
            if (schemaTable == null)
            {
                return false;
            }
            // Schema rows correspond to columns, so this compares the column count with the
            // bindings plus the marker column.
            if (schemaTable.Rows.Count != (_currentBatch.OutputBindings.Count+1))
            {
                return false;
            }
            var column1Value = (string)DataSetTools.Coalesce(schemaTable.Rows[0]["ColumnName"], string.Empty);
            if (StringOrdinal.Equals(RuntimeBindingValuesQueryMarker, column1Value) == false)
            {
                return false;
            }

            ReadBatchOutputToEnvironment();
            return true;
        }

        private bool IsNonQueryResult()
        {
            return _currentReader.FieldCount == 0;
        }

        /// <summary>
        /// The count is read after Close; negative counts, as reported for a plain select, are
        /// ignored. Example: starting at -1, a count of 3 gives 3, another -1 keeps 3, then 2 gives
        /// 5.
        /// </summary>
        private void CloseCurrentReader()
        {
            _currentReader.Close();
            if (_currentReader.RecordsAffected >= 0)
            {
                _recordsAffected = (_recordsAffected == -1 ? 0 : _recordsAffected) + _currentReader.RecordsAffected;
            }
        }

        private void DisposeCurrentReader()
        {
            _currentReader.Dispose();
            _currentReader = null;
            _currentBatch = null;
        }

        /// <summary>
        /// The previous reader is disposed before the command is reused, and parameters are set
        /// before the text and execution; Dequeue throws on an empty queue, so callers check for
        /// pending batches first.
        /// </summary>
        private void PopNextBatch()
        {
            if (_currentReader != null)
            {
                DisposeCurrentReader();
            }
            _currentBatch = _pendingBatches.Dequeue();
            _currentBatch.CopyRuntimeValuesToCommandParameters(_rtEnv, _cmd);
            _cmd.CommandText = _currentBatch.Text;
            _currentReader = _cmd.ExecuteReader();
        }

        private void AssertOpen(string methodName)
        {
            if (IsClosed)
            {
                throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_InvalidCallWhenReaderClosed, methodName));
            }
        }

        #endregion // Methods/Properties

        #region Implementation - IDataReader

        // IDataReader - Instance Members

        // NOTE: This implementation will dispose of the reader and cleanup but the cmd is respnsbile for closing the connection (on command close).
        public void Dispose() // daInterface
        {
            // Only the current reader is released; unlike Close, the batches still pending are
            // never run.
            if (IsClosed == false)
            {
                DisposeCurrentReader();
            }
        }

        // NOTE: This implementation will close the reader but the cmd is responsible for closing the connection (on command close).
        public void Close() // daInterface
        {
            if (IsClosed)
            {
                return;
            }
            // Every remaining batch is still executed, so its side effects and affected-row count
            // take place before the last reader is released.
            while (_pendingBatches.Any())
            {
                CloseCurrentReader();
                PopNextBatch();
            }
            CloseCurrentReader(); 
            DisposeCurrentReader();
        }

        public DataTable GetSchemaTable() // daInterface
        {
            AssertOpen("GetSchemaTable");
            return _currentReader.GetSchemaTable();
        }

        /// <summary>
        /// Looks first within the current batch; a binding-output result found there is consumed,
        /// and the search moves on through later batches, skipping binding-output and non-query
        /// results, returning false once the batches run out.
        /// </summary>
        public bool NextResult() // daInterface
        {
            AssertOpen("NextResult");
            if (_currentReader.NextResult())
            {
                if (ConsumeBatchOutputBindings() == false)
                {
                    return true;
                }
            }
            while (true)
            {
                if (_pendingBatches.Any() == false)
                {
                    return false;
                }
                if (_currentReader.IsClosed == false)
                {
                    CloseCurrentReader();
                }
                PopNextBatch();
                if (ConsumeBatchOutputBindings() || IsNonQueryResult())
                {
                    continue;
                }
                break;
            }
            return true;
        }

        public bool Read() // daInterface
        {
            AssertOpen("Read");
            return _currentReader.Read();
        }

        // IDataReader - Instance Properties

        public int Depth // daInterface
        {
            get
            {
                AssertOpen("Depth");
                return _currentReader.Depth;
            }
        }

        public bool IsClosed // daInterface
        {
            get
            {
                return _currentReader == null;
            }
        }

        public int RecordsAffected // daInterface
        {
            get
            {
                return _recordsAffected;
            }
        }

        #endregion

        #region Inner Classes

        internal class Batch
        {
            public string Text;
            public IEnumerable<TSqlBinding> InputParameterBindings;
            public IList<TSqlBinding> OutputBindings;

            /// <summary>
            /// Parameters are cleared first so none from the previous batch remain; each input
            /// binding must have a value in the environment, since the dictionary indexer is used
            /// to read it.
            /// </summary>
            public void CopyRuntimeValuesToCommandParameters(IDictionary<TSqlBinding, object> rtEnv, DbCommand cmd)
            {
                cmd.Parameters.Clear();
                foreach (var binding in InputParameterBindings)
                {
                    AddCommandParameter(cmd, rtEnv, binding);
                }
            }

            private static void AddCommandParameter(DbCommand cmd, IDictionary<TSqlBinding, object> env, TSqlBinding binding)
            {
                var value = env[binding];
                var newParam = cmd.CreateParameter();
                binding.InitializeCommandParameter(newParam, value);
                cmd.Parameters.Add(newParam);
            }
        }

        #endregion Inner Clases
    }
}

using TelveTro.Common.Collections;
using TelveTro.Common.Log;
using TelveTro.Common.PrettyPrinting;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server
{
    /// <summary>
    /// Exception thrown when a data modification attempt was rejected due to a constraint violation.
    ///
    /// Note that this type is ideally phrased in data access terms. If it is thrown e.g. by the
    /// implementation of an authorization policy, it's up to the policy to catch it and merge
    /// it with policy-specific information.
    /// </summary>
    public class DataConstraintException : Exception
    {
        private IEnumerable<ViolationDescriptor> _violationDescriptors;

        /// <summary>
        /// The sources are copied into an array right away, so a lazy sequence is enumerated only
        /// once and later mutation through ApplySchedulerName or TranslateSelectionValues acts on
        /// the same descriptor objects.
        /// </summary>
        internal DataConstraintException(IEnumerable<ViolationDescriptor> sources)
        {
            _violationDescriptors = sources.ToArray();
        }

        public override string Message
        {
            get { return string.Join("\n", GetErrorCollection()); }
        }

        public IEnumerable<string> GetErrorCollection()
        {
            foreach (var failure in _violationDescriptors)
            {
                using (var stw = new System.IO.StringWriter())
                {
                    using (var pw = stw.LogicalBlock())
                    {
                        pw.Write(failure.Description);
                        pw.Indent(IndentationKind.Block, 2);
                        pw.WriteNewline(NewlineKind.Mandatory);

                        foreach (var s in failure.Sources)
                        {
                            pw.Write(s.EntityName);
                            pw.Write(" ");

                            // Zip stops at the shorter of the names and values, so any unpaired
                            // extras are not printed.
                            var sequence = s.SelectionColumnNames.Zip(s.ColumnValues, (name, value) => new KeyValuePair<string, object>(name, value));

                            if (sequence.Any())
                            {
                                // Name = value pairs are printed in parentheses, separated by a
                                // space and a mandatory newline. The first CheckSequenceExhausted
                                // call comes before the first Pop.
                                using (var block = pw.LogicalBlock(sequence, "(", null, ")"))
                                {
                                    block.CheckSequenceExhausted();
                                    while (true)
                                    {
                                        var kv = (KeyValuePair<string, object>)block.Pop();

                                        block.Write("{0} = {1}", kv.Key, kv.Value);

                                        if (block.CheckSequenceExhausted())
                                            break;

                                        block.Write(' ');
                                        block.WriteNewline(NewlineKind.Mandatory);
                                    }
                                }
                            }

                            pw.Write(" ");
                            pw.WriteNewline(NewlineKind.Miser);
                        }
                    }

                    yield return stw.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the name of the data corrector that encountered this exception.
        /// </summary>
        public void ApplySchedulerName(string schedulerName)
        {
            foreach (var d in _violationDescriptors)
                d.SchedulerName = schedulerName;
        }

        public void Merge(DataConstraintException other)
        {
            // Merging rebuilds the array, so descriptors from the other exception are shared with
            // it rather than copied.
            _violationDescriptors = _violationDescriptors.Concat(other._violationDescriptors).ToArray();
        }

        public void TranslateSelectionValues(string entityName, string columnName, Func<object, object> translateValue)
        {
            foreach (var d in _violationDescriptors)
                foreach (var s in d.Sources)
                    if (s.EntityName != entityName)
                        continue;
                    else
                    {
                        // Only the first matching column position is translated, and only for
                        // sources of the given entity.
                        var index = Array.IndexOf(s.SelectionColumnNames, columnName);
                        if (index != -1)
                            s.ColumnValues[index] = translateValue(s.ColumnValues[index]);
                    }
        }

        /// <summary>
        /// Adds displayable constraint violation error messages about changes in the dataset to
        /// their corresponding rows in that dataset. If a particular message does not pertain to
        /// any changed rows in the dataset, it is instead added to the matching unchanged rows.
        /// This allows a message pertaining to a cascaded constraint check to be reflected also on
        /// the rows it concerns. If no message could be placed in any row, the first message is added
        /// to all changed rows in the dataset, and this exception is logged with a
        /// DistributeErrorsToModifiedDataSetRows data entry for additional context.
        /// </summary>
        /// <param name="dataSet">
        /// The dataset containing the changes (for a batch of changes applied in one operation).
        /// </param>
        /// <param name="language">
        /// The user's language.
        /// </param>
        /// <returns>
        /// true if at least one message was added to a row as a result of this function, otherwise false.
        /// </returns>
        public bool DistributeErrorsToModifiedDataSetRows(DataSet dataSet, CultureInfo language)
        {
            // Sources whose entity has no table in this dataset are dropped here. Selection column
            // names that are missing from the table come out as null columns, and TryPlaceError
            // skips those, so they match any value.
            var groupedErrorList =
                _violationDescriptors
                    .SelectMany(
                        vd => vd.Sources
                            .Select(s => new { s, table = dataSet.Tables[s.EntityName] })
                            .Where(a => a.table != null)
                            .Select(a => new { source = a, selectionColumns = a.s.SelectionColumnNames.Select(scn => a.table.Columns[scn]) })
                            .Select(a => new
                            {
                                Table = a.source.table,
                                vd.Description,
                                ErrorColumn = a.source.s.ErrorColumnName == null ? null : dataSet.Tables[a.source.s.EntityName].Columns[a.source.s.ErrorColumnName],
                                SelectionColumns = a.selectionColumns,
                                a.source.s.ColumnValues,
                                ViolationDescriptor = vd
                            }))
                    .GroupBy(t => t.Table)
                    .ToArray();

            // keep track of which errors we place, so we can stop looking for rows to place it in
            var needingDistributionToUnmodifiedRows = new HashSet<ViolationDescriptor>(_violationDescriptors);

            bool result = false;

            foreach (var tableErrors in groupedErrorList)
            {
                var dataTable = tableErrors.Key;
                // The extended errors are read once per table and written back only if something
                // was added, which avoids rewriting unchanged tables.
                var errors = dataTable.GetExtendedRowErrors();

                bool dirtied = false;

                DataRowState? distributeToRowModifications;

                distributeToRowModifications = null;

                // ConstraintErrorsIgnored names row states whose errors do not count as placed. It
                // may be null (meaning added, deleted and modified), a DataRowState, or the name
                // of a DataRowState as a string. Any other value throws.
                if (dataTable.ExtendedProperties.Contains("ConstraintErrorsIgnored"))
                {
                    var distributeToRowModificationsPropertyValue = dataTable.ExtendedProperties["ConstraintErrorsIgnored"];

                    if (distributeToRowModificationsPropertyValue == null)
                        distributeToRowModifications = DataRowState.Added | DataRowState.Deleted | DataRowState.Modified;
                    else if (distributeToRowModificationsPropertyValue is DataRowState)
                        distributeToRowModifications = (DataRowState)distributeToRowModificationsPropertyValue;
                    else
                    {
                        DataRowState r;
                        if (distributeToRowModificationsPropertyValue is string v &&
                            Enum.TryParse(v, out r))
                            distributeToRowModifications = r;
                    }

                    if (!distributeToRowModifications.HasValue)
                        throw new ArgumentException("Bad value type for extended property ConstraintErrorsIgnored: "
                            + distributeToRowModificationsPropertyValue.GetType().Name, this);
                }

                foreach (var dataRow in dataTable.AsEnumerable())
                {
                    if (dataRow.RowState == DataRowState.Unchanged)
                        continue;

                    foreach (var tuple in tableErrors)
                    {
                        // A modified or deleted row is matched on its original values first, then
                        // on its current values. Deleted rows have no current version and added
                        // rows have no original version, so the HasVersion checks keep the indexer
                        // from throwing.
                        if (dataRow.HasVersion(DataRowVersion.Original) &&
                            TryPlaceError(tuple.Description, tuple.ErrorColumn, tuple.SelectionColumns, tuple.ColumnValues, dataRow, DataRowVersion.Original) ||
                            dataRow.HasVersion(DataRowVersion.Current) &&
                            TryPlaceError(tuple.Description, tuple.ErrorColumn, tuple.SelectionColumns, tuple.ColumnValues, dataRow, DataRowVersion.Current))
                        {
                            result = true;

                            // Each description is recorded at most once per table in the extended
                            // errors, no matter how many rows it lands on.
                            if (errors[tuple.Description] == null)
                            {
                                dirtied = true;

                                errors.Add(new ExtendedRowError()
                                {
                                    ExceptionName = GetType().Name,
                                    Message = tuple.Description,
                                    Reference = tuple.ViolationDescriptor.SchedulerName
                                });
                            }
                        }

                        // A descriptor is removed from the fallback set for every changed row it
                        // is checked against, matched or not, unless that row's state is listed in
                        // ConstraintErrorsIgnored. So it falls back to unchanged rows only if the
                        // table has no changed rows that count.
                        if (distributeToRowModifications.HasValue &&
                            (dataRow.RowState & distributeToRowModifications.GetValueOrDefault()) != 0)
                            continue;

                        needingDistributionToUnmodifiedRows.Remove(tuple.ViolationDescriptor);
                    }
                }

                if (dirtied)
                    dataTable.SetExtendedRowErrors(errors);
            }

            // Second pass, for descriptors never settled by a counted changed row: their errors
            // are placed on unchanged rows that match on current values. In this pass every
            // descriptor grouped with such a descriptor is placed too.
            foreach (var tableErrors in groupedErrorList)
                if (tableErrors.Any(y => needingDistributionToUnmodifiedRows.Contains(y.ViolationDescriptor)))
                {
                    var dataTable = tableErrors.Key;
                    var errors = dataTable.GetExtendedRowErrors();

                    bool dirtied = false;

                    // distribute to unchanged rows as well if error was never determined to belong
                    // to any changed rows in the dataset
                    foreach (var dataRow in dataTable.AsEnumerable())
                    {
                        if (dataRow.RowState != DataRowState.Unchanged)
                            continue;

                        foreach (var tuple in tableErrors)
                            if (TryPlaceError(tuple.Description, tuple.ErrorColumn, tuple.SelectionColumns, tuple.ColumnValues, dataRow, DataRowVersion.Current))
                            {
                                result = true;

                                if (errors[tuple.Description] == null)
                                {
                                    dirtied = true;

                                    errors.Add(new ExtendedRowError()
                                    {
                                        ExceptionName = GetType().Name,
                                        Message = tuple.Description,
                                        Reference = tuple.ViolationDescriptor.SchedulerName
                                    });
                                }
                            }

                        // This write sits inside the row loop, so once anything is added, the
                        // errors are written back again after each later row.
                        if (dirtied)
                            dataTable.SetExtendedRowErrors(errors);
                    }
                }

            // Fallback when nothing was placed. Only the first descriptor is added to every
            // changed row, and the exception is logged with a context entry naming its tables. The
            // return value then reflects whether the dataset reports errors.
            if (!result)
            {
                var firstErrorDescriptor = _violationDescriptors.FirstOrDefault();

                // don't really have anything
                if (firstErrorDescriptor != null)
                {
                    // didn't place it in any row, so add it to all (but we'll need to log it at least)
                    DataSetTools.AddErrorToAllChangedRows(firstErrorDescriptor.Description, dataSet, language);

                    var detail = new System.Text.StringBuilder("Error on table(s)");
                    foreach (var s in firstErrorDescriptor.Sources)
                        detail.Append(" " + s.EntityName);
                    detail.Append(": " + firstErrorDescriptor.Description);

                    Data["DistributeErrorsToModifiedDataSetRows"] = detail;

                    Logger.Error(this);

                    result = dataSet.HasErrors;
                }
            }

            return result;
        }

        private static bool TryPlaceError(string errorMsg, DataColumn errorColumn, IEnumerable<DataColumn> selectionColumns, IEnumerable<object> values, DataRow row, DataRowVersion version)
        {
            // Values are paired with selection columns by position. If there are fewer values than
            // columns, Current past the end is not valid for an array enumerator.
            var rr = values.GetEnumerator();
            foreach (var sc in selectionColumns)
            {
                rr.MoveNext();
                // A null column, meaning the name was not found in the table, places no constraint
                // on the row.
                if (sc != null && !DataSetTools.ColumnValuesEqual(row[sc, version], rr.Current))
                    return false;
            }

            // The message goes on the named error column if one exists, otherwise on the row as a
            // whole. AppendNewMsg keeps repeated placements from duplicating the text.
            if (errorColumn != null)
                row.SetColumnError(errorColumn, AppendNewMsg(row.GetColumnError(errorColumn), errorMsg));
            else
                row.RowError = AppendNewMsg(row.RowError, errorMsg);

            // report back that the error has been applied
            return true;
        }

        private static string AppendNewMsg(string existingError, string newError)
        {
            if (string.IsNullOrEmpty(existingError))
                return newError;

            // This is a substring test, so a new message contained in a longer existing one is not
            // appended.
            if (existingError.Contains(newError))
                return existingError;

            return existingError + "\n" + newError;
        }

        public class ViolationDescriptor
        {
            public ViolationDescriptor(string description, IEnumerable<EntityRowSetDescriptor> sources)
            {
                if (description == null)
                    throw new ArgumentNullException("description", "Data constraint error description must not be null.");

                Description = description;
                Sources = sources.ToArray();
            }

            public string Description { get; private set; }

            public EntityRowSetDescriptor[] Sources { get; private set; }

            [CanBeNull]
            public string SchedulerName { get; internal set; }
        }

        public class EntityRowSetDescriptor
        {
            /// <param name="entityName">
            /// The name of data entity the error was associated with.
            /// </param>
            /// <param name="selectionColumnNames">
            /// The columns by which the rowset used to check the constraint was defined in the data entity.
            /// </param>
            /// <param name="columnValues">
            /// The corresponding values of those columns in the original row being processed.
            /// </param>
            /// <param name="errorColumnName">
            /// Optional name of the error or warning column in the rows of the data entity.
            /// </param>
            public EntityRowSetDescriptor(string entityName, IEnumerable<string> selectionColumnNames, IEnumerable<object> columnValues, [CanBeNull] string errorColumnName)
            {
                EntityName = entityName;
                SelectionColumnNames = selectionColumnNames.ToArray();
                ColumnValues = columnValues.ToArray();
                ErrorColumnName = errorColumnName;
            }

            [NotNull]
            public string EntityName { get; private set; }

            [NotNull]
            public string[] SelectionColumnNames { get; private set; }

            [CanBeNull]
            public string ErrorColumnName { get; private set; }

            [NotNull]
            public object[] ColumnValues { get; private set; }
        }
    }
}

/*
 * Builds a constraint's violation query, narrows it to the rows touched by a proposed change set,
 * and turns the violation rows it returns into a DataConstraintException. Options are read once
 * per instance from CommonDalOptions under a name made from the caller's file and member. They
 * choose whether checking is disabled, whether filtering uses a union of joins or an IN
 * restriction, and whether key tables are marked varying. Changed rows are projected into key
 * tables through each relationship's column map: original values when a delegate is created,
 * current values when it runs. The key tables are then either embedded as expressions or passed as
 * table parameters to a compiled script, cached per combination of used relationships.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server {
  public class ConstraintViolationQueryDescriptor {
    /// <summary>
    /// Serializes lazy creation of the executor cache and every lookup or insert into it in
    /// GetScriptExecutor.
    /// </summary>
    private readonly object _syncroot = new object();
    /// <summary>
    /// Compiled script readers keyed by the BuildScriptKey string; created on first use under
    /// _syncroot.
    /// </summary>
    [CanBeNull]
    private Dictionary<string, DataAccessScriptReaderExecutor> _scriptExecutors;
    /// <summary>
    /// Set by the first GetOptions call, so the options of the first caller's file and member apply
    /// to this instance from then on.
    /// </summary>
    private bool _optionsFetched;
    /// <summary>
    /// Until GetOptions overrides these, each enum field holds its first member: FilterUsingUnions,
    /// ParameterizeAccordingToDefaults and ChangedRows.
    /// </summary>
    private FilteringTechnique _filteringTechnique;
    private FilteringParameterization _filteringParameterization;
    private ConstraintCheckTriggering _constraintCheckTriggering;

    public Expression ViolationQueryExpression { get; private set; }

    /// <summary>
    /// Copies the relationships into a read-only collection, then rejects any relationship whose
    /// column map values name a column its child entity does not define; the message gets one line
    /// per offending column.
    /// </summary>
    public ConstraintViolationQueryDescriptor(Expression violationQueryExpression, params EntityRelationship[] relationships) {
      var tempRelationships = new List<EntityRelationship>(relationships);
      Relationships = new ReadOnlyCollection<EntityRelationship>(tempRelationships);

      // GetOptions has not run yet at this point, so the field still holds
      // ParameterizeAccordingToDefaults and the expression is stored as given.
      if (_filteringParameterization == FilteringParameterization.ParameterizeAccordingToDefaults) {
        ViolationQueryExpression = violationQueryExpression;
      }
      else {
        ViolationQueryExpression = Expression.Constant(violationQueryExpression);
      }
      // Column map values are the entity-side names (GetTableForColumns reads the child's
      // descriptors by them); the keys are the names used in the violation query.
      var missingColumnRelationshipViolations =
        (from relationship in Relationships
         from columnReference in relationship.ColumnMap.Values
         where !relationship.Child.ColumnDescriptors.Contains(columnReference.Name)
         select new
         {
           entity = relationship.Child,
           column = columnReference.Name
         })
         .ToArray();
      if (missingColumnRelationshipViolations.Any()) {
        throw new System.ArgumentException(
          "Bad entity column reference(s) in constraint's entity relationships:\n" +
          missingColumnRelationshipViolations.Aggregate(
            "",
            (s, item) =>
              StringFormatter.Format("  Column {0} is not defined by entity {1}.\n", item.column, item.entity.TableName)
          )
        );
      }
    }

    /// <summary>
    /// Checks the other side of each column map: every key must be a column of the violation
    /// result, because MakeSources reads the violation rows by those key names.
    /// </summary>
    private void ValidateRelationshipsAgainstViolations(DataTable violations) {
      var missingColumnRelationshipViolations =
        (from relationship in Relationships
         from columnReference in relationship.ColumnMap.Keys
         where !violations.Columns.Contains(columnReference.Name)
         select new
         {
           entity = relationship.Child,
           column = columnReference.Name
         })
         .ToArray();
      if (missingColumnRelationshipViolations.Any()) {
        throw new System.ArgumentException(
          "Bad violation query column reference(s) in constraint's entity relationships:\n" +
          missingColumnRelationshipViolations.Aggregate(
            "",
            (s, item) =>
              StringFormatter.Format(
                "  Column {0} is not defined by changes table {1}.\n",
                item.column,
                item.entity.TableName
              )
          )
        );
      }
    }

    public ICollection<EntityRelationship> Relationships { get; private set; }

    /// <summary>
    /// Builds the filtering delegate and invokes it at once, so original and current values are
    /// captured together; null when checking is disabled or nothing relevant changed.
    /// </summary>
    [CanBeNull]
    public Expression GetViolationQueryFilteredByProposedChanges(
      [CanBeNull] DataSet changes,
      [CallerMemberName] string memberName = "<unknown>",
      [CallerFilePath] string filePath = "<unknown>"
    ) {
      var queryGetter = GetViolationQueryFilteredByProposedChangesDelegate(changes, memberName, filePath);
      return queryGetter?.Invoke();
    }

    /// <summary>
    /// Returns a function that runs the violation query against a data service. Null changes give
    /// the full query; otherwise the key tables are sent as parameters of a cached compiled script.
    /// A null result means disabled checking or no changed rows.
    /// </summary>
    [CanBeNull]
    public System.Func<CommonDataService, DataTable> GetQueryForViolationsDelegate(
      [NotNull] CommonDataService dataService,
      [CanBeNull] DataSet changes,
      [CallerLineNumber] int lineNumber = 0,
      [CallerMemberName] string memberName = "<unknown>",
      [CallerFilePath] string filePath = "<unknown>"
    ) {
      // Must run before the triggering test so configured options are in effect.
      GetOptions(memberName, filePath);

      if (changes == null)
        return svc => svc.QueryTable(ViolationQueryExpression, lineNumber, memberName, filePath);

      if (_constraintCheckTriggering == ConstraintCheckTriggering.Disabled)
        return null;

      var changedRows = GetChangedRowsByEntityRelationship(changes);
      if (!changedRows.Any())
        return null;

      List<DataTable> keys = null;
      // Original values are captured now, while deleted and modified rows still have them; added
      // rows have no original version and only join in at invocation.
      GetColumnValueSetsFromChangedRows(changedRows, DataRowVersion.Original, ref keys);
      string comment = null;
      if (!string.IsNullOrEmpty(filePath)) {
        comment = StringFormatter.Format(
          Translate.DeveloperInfo("Called from member {0}, line {1} of file '{2}'."),
          memberName,
          lineNumber.FormatInteger(CultureInfo.InvariantCulture, true),
          filePath
        );
      }

      return svc => {
        // Appends current values to the same tables, since FindMatchingTable matches on the key
        // column set; duplicates, such as a key unchanged by an edit, are removed inside the call.
        GetColumnValueSetsFromChangedRows(changedRows, DataRowVersion.Current, ref keys);
        // Null only when no changed row had either an original or a current version.
        if (keys == null) {
          return null;
        }

        // GetScriptExecutor rewrites keys in place, so the list passed below matches the table
        // parameters the script defined, in the same order.
        var scriptExecutor = GetScriptExecutor(dataService, keys, comment);
        using (var currentContext = svc.SeizeReadRequestContext()) {
          using (var command = svc.DataAccessProvider.CreateCommand()) {
            // The command runs inside the seized read context's transaction and uses that
            // transaction's connection.
            command.Transaction = currentContext.CurrentTransaction;
            command.Connection = command.Transaction.Connection;
            var result = new DataTable {
              Locale = CultureInfo.InvariantCulture
            };
            // Each key table becomes one positional argument of the compiled reader.
            using (var reader = scriptExecutor(command, keys.Cast<object>().ToArray())) {
              DataSetTools.Fill(result, reader);
            }
            return result;
          }
        }
      };
    }

    /// <summary>
    /// Orders key tables by relationship, names them TABLE0, TABLE1 and so on, and drops any table
    /// that no relationship matches. The result shape selects a cached executor or compiles a new
    /// one.
    /// </summary>
    private DataAccessScriptReaderExecutor GetScriptExecutor(
      CommonDataService dataService,
      List<DataTable> keys,
      string comment
    ) {
      var usedTables = new List<DataTable>();
      foreach (var relationship in Relationships) {
        var table = FindMatchingTable(keys, relationship.ColumnMap);
        if (table != null && !usedTables.Contains(table)) {
          // Renaming by position keeps table names aligned with parameter order for this key.
          table.TableName = "TABLE" + usedTables.Count.ToString(CultureInfo.InvariantCulture);
          usedTables.Add(table);
        }
      } 
      // The caller's list is replaced in place so the arguments it passes line up with the
      // script's parameters.
      keys.Clear();
      keys.AddRange(usedTables);
      var key = BuildScriptKey(keys);
      lock (_syncroot) {
        if (_scriptExecutors == null) {
          _scriptExecutors = new Dictionary<string, DataAccessScriptReaderExecutor>();
        }

        if (_scriptExecutors.TryGetValue(key, out var cachedExecutor))
          return cachedExecutor;

        var script = new DataAccessScript();

        // Any comment is kept in the cached script, so later calls reuse the first compiling
        // caller's location text.
        if (dataService.Options.EnableQuerySourceComments && !string.IsNullOrEmpty(comment)) {
          script.Comment(comment);
        }
        // Passing the script makes FilterOnKeys define table parameters instead of embedding the
        // key data.
        var constraintsEvaluation = FilterOnKeys(keys, script);
        script.ReadQueries(
          new OrderedQuery(
            constraintsEvaluation
          )
        );

        // Compiles against a read context of the dataService given when the delegate was built,
        // not the service passed to the delegate.
        using (var currentContext = dataService.SeizeReadRequestContext()) {
          cachedExecutor = dataService.DataAccessProvider.CompileScriptReader(
            script,
            currentContext.CurrentTransaction
          );
          _scriptExecutors[key] = cachedExecutor;
          return cachedExecutor;
        }
      }
    }

    /// <summary>
    /// One character per relationship in order, "1" when a key table matches its column set; with
    /// three relationships and changes only in the first and third, the key is "101".
    /// </summary>
    private string BuildScriptKey(List<DataTable> keys) {
      var key = string.Empty;
      foreach (var relationship in Relationships) {
        if(FindMatchingTable(keys, relationship.ColumnMap) != null)//table is being used
          key += "1";
        else key += "0";
      }
      return key;
    }

    /// <summary>
    /// Expression-only counterpart of GetQueryForViolationsDelegate: the key tables are embedded
    /// directly, with no script or parameters.
    /// </summary>
    [CanBeNull]
    public System.Func<Expression> GetViolationQueryFilteredByProposedChangesDelegate(
      [CanBeNull] DataSet changes,
      [CallerMemberName] string memberName = "<unknown>",
      [CallerFilePath] string filePath = "<unknown>"
    ) {
      GetOptions(memberName, filePath);

      if (changes == null) {
        return () => ViolationQueryExpression;
      }

      if (_constraintCheckTriggering == ConstraintCheckTriggering.Disabled)
        return null;

      var changedRows = GetChangedRowsByEntityRelationship(changes);

      if (!changedRows.Any())
        return null;

      List<DataTable> keys = null;
      GetColumnValueSetsFromChangedRows(changedRows, DataRowVersion.Original, ref keys);

      return () => {
        GetColumnValueSetsFromChangedRows(changedRows, DataRowVersion.Current, ref keys);
        return keys == null ? null : FilterOnKeys(keys);
      };
    }

    /// <summary>
    /// Looks up each relationship's child table by name in the change set and keeps its added,
    /// modified and deleted rows; tables absent from the set, or holding only unchanged rows, get
    /// no entry.
    /// </summary>
    private Dictionary<EntityRelationship, IEnumerable<DataRow>> GetChangedRowsByEntityRelationship(DataSet changes) {
      var result = new Dictionary<EntityRelationship, IEnumerable<DataRow>>();
      foreach (var relationship in Relationships) {
        var changedRows = changes.Tables[relationship.Child.TableName];
        if (changedRows != null) {
          var changedRowsFromRelationshipChild = changedRows.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Unchanged).ToArray();
          if (changedRowsFromRelationshipChild.Any())
            result.Add(relationship, changedRowsFromRelationshipChild);
        }
      }
      return result;
    }

    /// <summary>
    /// Projects each changed row through its relationship's column map at the given version,
    /// reading the entity column and writing the key column. For a map OrderId→Id and a row whose
    /// Id went from 5 to 7, the Original pass adds 5 and the Current pass adds 7. The list is
    /// created lazily, so it stays null when no row had that version.
    /// </summary>
    private static void GetColumnValueSetsFromChangedRows(
      [NotNull]
        IEnumerable<KeyValuePair<EntityRelationship, IEnumerable<DataRow>>> changedRows,
      DataRowVersion version,
      [CanBeNull]
        ref List<DataTable> result) {
      // Only the two versions a changed row can carry are accepted.
      if (version != DataRowVersion.Original && version != DataRowVersion.Current)
        throw new System.ArgumentOutOfRangeException(nameof(version), Translate.DeveloperInfo("Invalid row version value."));

      foreach (var pair in changedRows) {
        var entity = pair.Key.Child;
        DataTable table = null;
        foreach (var row in pair.Value.Where(row => row.HasVersion(version))) {
          if (result == null)
            result = new List<DataTable>();
          // Resolved once per relationship; relationships with the same key column names share one
          // table.
          if (table == null) {
            table = GetTableForColumns(result, pair.Key.ColumnMap, entity);
          }
          var newRow = table.NewRow();
          foreach (var columnPair in pair.Key.ColumnMap) {
            newRow[columnPair.Key.Name] = row[columnPair.Value.Name, version];
          }
          table.Rows.Add(newRow);
        }
      }

      if (result == null) return;

      // Rows are accepted before duplicate removal, and every table is processed again, including
      // rows added by an earlier pass.
      foreach (var table in result) {
        table.AcceptChanges();
        DataSetTools.RemoveDuplicateRows(table);
      }
    }

    /// <summary>
    /// Returns the first table whose columns match the given key names, or null.
    /// </summary>
    private static DataTable FindMatchingTable(
      IEnumerable<DataTable> tables,
      ICollection<KeyValuePair<FieldReference, FieldReference>> columns
    ) {
      foreach (var table in tables) {
        if (DoesTableMatchEntityColumns(table, columns)) {
          return table;
        }
      }
      return null;
    }

    /// <summary>
    /// Matches on column count and key names only; data types are not compared.
    /// </summary>
    private static bool DoesTableMatchEntityColumns(
      DataTable table,
      ICollection<KeyValuePair<FieldReference, FieldReference>> columns
    ) {
      if (table.Columns.Count != columns.Count) {
        return false;
      }

      foreach (var column in columns) {
        if (!table.Columns.Contains(column.Key.Name)) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Maps a key table back to the first relationship with the same key column set, throwing when
    /// none matches.
    /// </summary>
    private EntityRelationship FindMatchingEntityRelationship(DataTable table) {
      foreach (var rel in Relationships) {
        if (DoesTableMatchEntityColumns(table, rel.ColumnMap))
          return rel;
      }
      throw new System.InvalidOperationException("Failed to find a corresponding entity relationship.");
    }

    /// <summary>
    /// Reuses a table with the same key columns or creates one whose schema the entity fills from
    /// the mapped columns, so data types follow the entity.
    /// </summary>
    private static DataTable GetTableForColumns(
      ICollection<DataTable> tables,
      ICollection<KeyValuePair<FieldReference, FieldReference>> columns,
      IEntity entity
    ) {
      var matchingTable = FindMatchingTable(tables, columns);
      if (matchingTable != null) {
        return matchingTable;
      }

      var result = new DataTable(string.Concat("TABLE", tables.Count.ToString())) {
        Locale = CultureInfo.InvariantCulture
      };
      tables.Add(result);
      var entityColumnDescriptors =
        columns.Select(pair => entity.ColumnDescriptors[pair.Value.Name])
               .ToArray();
      entity.FillSchema(
        result,
        entityColumnDescriptors
      );
      // Remove primary key settings inherited from the entity table.
      result.PrimaryKey = new DataColumn[0];
      // Entity column names become key names so rows can be written by key name and joined to the
      // violation query; nulls are allowed for key values.
      foreach (var entityReference in columns) {
        var column = result.Columns[entityReference.Value.Name];
        column.ColumnName = entityReference.Key.Name;
        column.AllowDBNull = true;
      }
      return result;
    }

    /// <summary>
    /// Looks options up under the caller's file name without extension plus member, e.g.
    /// OrderService.Save. Each comma-separated token is parsed case-insensitively against the three
    /// enums in order; unmatched tokens are ignored and a later token of the same kind overrides an
    /// earlier one.
    /// </summary>
    private void GetOptions(string memberName, string filePath) {
      if (_optionsFetched)
        return;
      var commaSeparatedValues = CommonDalOptions.GetConstraintFilteringOptions(
        Path.GetFileNameWithoutExtension(filePath) + "." + memberName
      );
      // Set before the null test so a missing option is not looked up again.
      _optionsFetched = true;
      if (commaSeparatedValues == null)
        return;
      foreach (var value in commaSeparatedValues.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
        // Enum.TryParse also accepts numeric text, so a token such as "1" is always taken as a
        // FilteringTechnique because that type is tried first.
        if (System.Enum.TryParse(value, true, out FilteringTechnique parsedFilteringTechnique)) {
          _filteringTechnique = parsedFilteringTechnique;
        }
        else if (System.Enum.TryParse(value, true, out FilteringParameterization parsedFilteringParameterization)) {
          _filteringParameterization = parsedFilteringParameterization;
        }
        else if (System.Enum.TryParse(value, true, out ConstraintCheckTriggering parsedConstraintCheckTriggering)) {
          _constraintCheckTriggering = parsedConstraintCheckTriggering;
        }
      }
    }

    /// <summary>
    /// Dispatches on the configured technique; a null script means key tables are embedded rather
    /// than parameterized.
    /// </summary>
    private Expression FilterOnKeys([NotNull] List<DataTable> tables, [CanBeNull] DataAccessScript script = null) {
      switch (_filteringTechnique) {
        case FilteringTechnique.FilterUsingUnions:
          return UnionOfNaturalJoins(tables, script);
        case FilteringTechnique.FilterUsingComplexRestrictions:
          return ComplexRestriction(tables, script);
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Builds one expression per key table, inline data or a script parameter typed from the entity
    /// columns under key names, ORs an IN test of the table's columns against each, and restricts
    /// the violation query by the result.
    /// </summary>
    private Expression ComplexRestriction(IEnumerable<DataTable> tables, DataAccessScript script) {
      var tableExpressions = script == null
        ? tables.Select(table => (table, expr: new Expression(table)))
        : tables.Select(table => (table, entityRelationship: FindMatchingEntityRelationship(table)))
          .Select(
            a => (a.table,
              columns: a.entityRelationship.ColumnMap
                .Select(
                  fieldReference => (fieldReference,
                    child: a.entityRelationship.Child.ColumnDescriptors[fieldReference.Value.Name])
                )
                .Select(
                  c => new DataColumnDescriptor(c.fieldReference.Key.Name, c.child.DataType, c.child.Precision,
                    c.child.Scale, c.child.Collation, c.child.DefaultValue, c.child.Options)
                )
            )
          )
          .Select(
            a => (a.table,
              commonTableType: new CommonTableType(
                a.columns.Cast<DataColumnDescriptor>().Select(
                  dcd => new KeyValuePair<Symbol, CommonScalarType>(
                    Symbol.Intern(dcd.ColumnName),
                    CommonScalarType
                      .InferTypeForEntityColumn(dcd)
                  )
                )
              )
            )
          )
          .Select(a => (a.table, expr: new Expression(script.DefineParameter(a.commonTableType))));

      var joinExpressions = tableExpressions.Aggregate(
        null as Expression,
        (expr, t) => {
          // Tables are wrapped as varying only when explicit parameterization is configured.
          var aux = _filteringParameterization == FilteringParameterization.ParameterizeExplicitly
            ? Expression.Varying(t.expr)
            : t.expr;
          return expr | ExpressionExtensions.In(
            t.table.Columns.Cast<DataColumn>().Select(column => new FieldReference(column.ColumnName)),
            aux
          );
        }
      );
      var filterExpression = ViolationQueryExpression.Restrict(joinExpressions);
      return filterExpression;
    }

    [NotNull]
    private Expression UnionOfNaturalJoins([NotNull] List<DataTable> tables, [CanBeNull] DataAccessScript script = null) {
      if (tables.Count == 0)
        return ViolationQueryExpression.Restrict((Expression)false);
      var queryExpression = Expression.Union(
        tables.Select(table =>
          ImplicitNaturalJoin(ViolationQueryExpression, table, script)
        )
      );
      return queryExpression;
    }

    private Expression ImplicitNaturalJoin(
      Expression query,
      DataTable table,
      [CanBeNull] DataAccessScript script
    ) {
      // Joins on every key table column, so each key name must also be a violation query column.
      var filterFields = table.Columns.Cast<DataColumn>()
        .Select(column => new FieldReference(column.ColumnName))
        .ToList();
      if (script == null) {
        var filterExpression = _filteringParameterization == FilteringParameterization.ParameterizeExplicitly
          ? Expression.Varying(new Expression(table))
          : new Expression(table);
        return query.Join(filterExpression, filterFields);
      }
      // With a script, the key table becomes a parameter typed from the matching entity columns
      // but named by the key columns.
      var entityRelationship = FindMatchingEntityRelationship(table);
      var columnDescriptors =
        entityRelationship.ColumnMap
          .Select(
            fieldReference =>
              (fieldReference,
                child: entityRelationship
                  .Child
                  .ColumnDescriptors[
                    fieldReference.Value.Name
                  ])
          )
          .Select(
            pair =>
              new DataColumnDescriptor(
                /* Not source name; it is destination name. */
                pair.fieldReference.Key.Name,
                pair.child.DataType,
                pair.child.Precision,
                pair.child.Scale,
                pair.child.Collation,
                pair.child.DefaultValue,
                pair.child.Options)
          )
          .ToList();
      var commonTableType = new CommonTableType(
        columnDescriptors.Cast<DataColumnDescriptor>().Select(
          dcd => new KeyValuePair<Symbol, CommonScalarType>(
            Symbol.Intern(dcd.ColumnName),
            CommonScalarType
              .InferTypeForEntityColumn(dcd)
          )
        )
      );
      // Parameters are defined in the order tables are visited, which is the order the key tables
      // are later passed.
      var keyTable = script.DefineParameter(commonTableType);
      return query.Join(keyTable, filterFields);
    }

    /// <summary>
    /// Throws a DataConstraintException describing every violation row, or returns when there are
    /// none. Rows must carry no pending changes, and the first row's table is checked against the
    /// relationship key columns.
    /// </summary>
    public void BuildAndThrowDataConstraintViolation(
      [NotNull] IEnumerable<DataRow> violations, [NotNull] System.Func<DataRow, string> defaultMessageGenerator) {
      // Materializes a lazy sequence once, since it is enumerated several times below.
      violations = violations as ICollection<DataRow> ?? violations.ToArray();
      if (violations.Any(row => row.RowState != DataRowState.Unchanged)) {
        throw new System.ArgumentOutOfRangeException(nameof(violations),
          Translate.DeveloperInfo("Violations DataTable must not have pending changes."));
      }
      if (!violations.Any())
        return;
      var relationships = Relationships;
      if (!violations.Any())
        return;
      ValidateRelationshipsAgainstViolations(violations.First().Table);
      throw new DataConstraintException(MakeSources(relationships, violations, defaultMessageGenerator));
    }

    /// <summary>
    /// Same check for every row of a table.
    /// </summary>
    public void BuildAndThrowDataConstraintViolation(
      [NotNull] DataTable violations, [NotNull] System.Func<DataRow, string> defaultMessageGenerator) {
      BuildAndThrowDataConstraintViolation(violations.AsEnumerable(), defaultMessageGenerator);
    }

    /// <summary>
    /// Uses one fixed message for every violation row.
    /// </summary>
    public void BuildAndThrowDataConstraintViolation(
      [NotNull] IEnumerable<DataRow> violations, [NotNull] string defaultMessageText) {
      BuildAndThrowDataConstraintViolation(violations, row => defaultMessageText);
    }

    /// <summary>
    /// Table form with one fixed message for every row.
    /// </summary>
    public void BuildAndThrowDataConstraintViolation(
      [NotNull] DataTable violations, [NotNull] string defaultMessageText) {
      BuildAndThrowDataConstraintViolation(violations.AsEnumerable(), row => defaultMessageText);
    }

    /// <summary>
    /// One descriptor per violation row, holding one entity row set per relationship: the child
    /// table name, its mapped entity columns and the values read from the violation row by key
    /// names. Built lazily with Select.
    /// </summary>
    private static IEnumerable<DataConstraintException.ViolationDescriptor> MakeSources(
      IEnumerable<EntityRelationship> relationships, IEnumerable<DataRow> violations,
      System.Func<DataRow, string> defaultMessageGenerator) {
      return violations.Select(
        violation => new DataConstraintException.ViolationDescriptor(
          defaultMessageGenerator(violation),
          relationships.Select(
            relationship =>
              new DataConstraintException.EntityRowSetDescriptor(
                relationship.Child.TableName,
                relationship.ColumnMap.Select(x => x.Value.Name),
                relationship.ColumnMap.Select(x => violation[x.Key.Name]),
                null
              )
          )
        )
      );
    }
    /// <summary>
    /// ChangedRows is the default; Disabled makes the Get methods return null whenever changes are
    /// given.
    /// </summary>
    private enum ConstraintCheckTriggering {
      ChangedRows,
      Disabled
    }

    /// <summary>
    /// ParameterizeExplicitly wraps key tables in Expression.Varying.
    /// </summary>
    private enum FilteringParameterization { ParameterizeAccordingToDefaults, ParameterizeExplicitly }

    /// <summary>
    /// Chooses between UnionOfNaturalJoins and ComplexRestriction in FilterOnKeys.
    /// </summary>
    private enum FilteringTechnique { FilterUsingUnions, FilterUsingComplexRestrictions }
  }
}

/*
 * Compiles insert, single-row insert, read and update forms into T-SQL text, and declares
 * table-valued script variables. Each Compile method pops its arguments off the form's Rest list
 * in a fixed order through SqlCompiler helpers and builds the statement text. It then returns the
 * script produced by AppendStatements or AppendQuery, passing the union of referenced bindings so
 * the script knows which variables the text depends on. Both insert paths get their source from
 * PopCompileInsertSourceArg, which adds default-valued columns for required target columns the
 * source leaves out.
 */
using System ;
using System.IO ;

using System.Collections.Generic ;
using System.Linq ;
using System.Text ;


using TelveTro.Common.Collections ;
using TelveTro.Common.PrettyPrinting ;
using TelveTro.Common.DataAccess.Server ;
using TelveTro.Common.DataAccess.Server.SqlCompiler ;
using TelveTro.Common.DataService ;

namespace TelveTro.Common.DataAccess.SqlServer {
  // Implementation partitioned from the partial base class defintion

  sealed partial class SqlDataAccessScriptCompiler {

    #region "Private Methods"

    /// <summary>
    /// Picks one of two representations by option: a per-batch T-SQL table variable filled by an
    /// INSERT, or a global temporary table created by SELECT INTO and dropped by a finalizer.
    /// Either way the returned binding maps the symbol to the generated name and a descriptor built
    /// from the initializer.
    /// </summary>
    SqlScript DeclareScriptTableVariable(SqlScript script, Symbol name, QuerySqlTextGenerator initialValueGenerator, TSqlScriptGenerationContext context, out TSqlBinding binding) {
      if (_accessProvider.Options.TsqlRepresentTableScriptVariableAsBatchVariable) {       
        string batchName ;
        // The script returned together with the new name replaces the old one, so later calls see
        // the name as taken.
        script = script.MakeBatchVariableName(out batchName) ;
        var descriptor = MakeDescriptorForQueryExpression(initialValueGenerator, context, batchName) ;
        binding = new TSqlBinding.TableBinding(name, batchName, descriptor);
        // Projects the initializer down to its own columns, giving the SELECT text placed after
        // the INSERT column list.
        var sqlValues = new SelectQuerySqlTextGenerator(initialValueGenerator)
         .DropAllBut(initialValueGenerator.ColumnNames)
         .GetQueryText(false);
        var inferredType = context.InferTableType(initialValueGenerator) ;
        using (var stringWriter = new StringWriter()) {
          using (PrettyTextWriter pp = PrettyPrinter.LogicalBlock(stringWriter, dispatchTable:SqlCompiler.DispatchTable) ) {
            WriteTableVariableDefinition(batchName, pp, inferredType);
            pp.WriteNewline(NewlineKind.Linear) ;
            pp.Write("INSERT INTO ") ;
            pp.Write(batchName) ;
            // The INSERT column list is written in sorted symbol order.
            PrettyPrinter.LinearSequence(pp, initialValueGenerator.ColumnNames.OrderBy(x => x), withParentheses: true, separator: ", ") ;
            pp.WriteNewline(NewlineKind.Linear) ;
            pp.Write(sqlValues) ;
            pp.Write("; ") ;
            pp.WriteNewline(NewlineKind.Linear) ;
          }
          if (initialValueGenerator.IsConstantExpression) {
            // t-sql doesn't allow "immutable" table variables to be initialized on declaration. Apparently
            // it doesn't know that such variables have no side-effects that can jeopardize the statement they
            // appear in. . . 
            script = script.DefinePerBatchTemporaryVariable(binding, stringWriter.ToString(), initialValueGenerator.ReferencedBindings);
          } else {
            script = script.DefinePerBatchVariableWithSignificantInitializer(
             binding, stringWriter.ToString(), initialValueGenerator.ReferencedBindings);
          }   
        }
      } else {
        // The GUID "N" format is 32 hex digits without hyphens, so the name is "##_V" followed by
        // those digits; the "##" prefix makes SQL Server treat it as a global temporary table.
        string globalTempName =
          "##_V" + InvariantCulture.Format("{0:N}", Guid.NewGuid()) ;
        // Drops any table of that name left in tempdb before SELECT INTO creates and fills it,
        // since SELECT INTO fails if the table already exists.
        string initializerStatementText = InvariantCulture.Format(
         "IF(OBJECT_ID(N'tempdb..{0}') IS NOT NULL) DROP TABLE {0};{1}SELECT * INTO {0} FROM {2};{1}",
            globalTempName, SQL_NEW_LINE, initialValueGenerator.GetTablePrimaryText("T"));
        // Handed to DefineScriptVariable as the finalizer, so the temporary table is dropped by
        // the script.
        string finalizerStatementText = InvariantCulture.Format("DROP TABLE {0};{1}", globalTempName, SQL_NEW_LINE);
        var descriptor = MakeDescriptorForQueryExpression(initialValueGenerator, context, globalTempName) ;
        binding = new TSqlBinding.TableBinding(name, globalTempName, descriptor) ;
        script = script.DefineScriptVariable(binding, 
         initializerStatementText, initialValueGenerator.ReferencedBindings, finalizerStatementText);
      }
      return script;
    }

    /// <summary>
    /// Expects the target table, then the source query; every argument after those two is compiled
    /// as a sort specification for the ORDER BY.
    /// </summary>
    static SqlScript CompileInsert(SingleList form, SqlScript script, TSqlScriptGenerationContext context ) {

      SingleList args = form.Rest ;

      TableRefSqlTextGenerator targetTable = SqlCompiler.PopCompileTableArg(Symbols.Insert, "table", ref args, context ) ;

      QuerySqlTextGenerator source = PopCompileInsertSourceArg(Symbols.Insert, "what", targetTable, ref args, context ) ;

      // Only columns present in both source and target are inserted; e.g. source {A,B,C} and
      // target {A,C,D} insert A and C.
      Symbol[] columnsToInsert = source.ColumnNames.Intersect(targetTable.ColumnNames).ToArray() ;
      string columnNames = SqlCompiler.MakeSqlColumnNameList(columnsToInsert.OrderBy(x => x)) ;

      // project columns to insert and evaluate order by:
      SelectQuerySqlTextGenerator projectedInsertSource = new SelectQuerySqlTextGenerator(source) ;
      // Sort expressions are compiled against the projected source as well as the outer context,
      // so they can name source columns.
      var orderByContext = new CompositeGenerationContext(context, projectedInsertSource) ;
      var orderByClause = SqlCompiler.MakeSqlOrderByClause(
       args.Select(x => SqlCompiler.CompileSortSpecificationArg(Symbols.Insert, "sortSpecification", x, orderByContext))) ;

      var queryText = projectedInsertSource.DropAllBut(columnsToInsert).GetQueryText(false) ;

      // Produces "INSERT dbo.<table> (<columns>)", a newline, the projected query, the ORDER BY
      // text and a terminating semicolon.
      var insertColumnarStatement =
        InvariantCulture.Format(
         "INSERT dbo.{0} ({1}){2}{3}{4};{2}",
          SqlCompiler.ToQuotedSqlIdentifier(targetTable.TableDescriptor.Name),
          columnNames, SQL_NEW_LINE, queryText, orderByClause.GetClauseText()
        );
      return script.AppendStatements(
        insertColumnarStatement,
        projectedInsertSource.ReferencedBindings.Union(orderByClause.ReferencedBindings)
      );
    }

    /// <summary>
    /// Inserts exactly one row and checks it: the row count is stored in the rows-changed batch
    /// variable and an error is raised unless it equals 1.
    /// </summary>
    static SqlScript CompileInsertRow(SingleList form, SqlScript script, TSqlScriptGenerationContext context) {
      SingleList args = form.Rest ;
      var targetTable = SqlCompiler.PopCompileTableArg(Symbols.InsertRow, "table", ref args, context ) ;
      var inputRow = PopCompileInsertSourceArg(Symbols.InsertRow, "what", targetTable, ref args, context) ;

      string columnNames = SqlCompiler.MakeSqlColumnNameList(
        inputRow.ColumnNames.Intersect(targetTable.ColumnNames).OrderBy(x => x));

      // ReSharper disable StringLiteralTypo
      var statementText = new StringBuilder() ;

      statementText.AppendFormat("INSERT dbo.{0} ({1}){2}   ",
        SqlCompiler.ToQuotedSqlIdentifier(targetTable.TableDescriptor.Name),
        columnNames,
        SQL_NEW_LINE) ;
      statementText.AppendBlockWithHangingIndent(
          InvariantCulture.Format("{0};{1}",
            new SelectQuerySqlTextGenerator(inputRow)
              .DropAllBut(inputRow.ColumnNames.Intersect(targetTable.ColumnNames).ToArray())
              .GetQueryText(false),
            SQL_NEW_LINE)) ;

      // The rows-changed binding is added because the appended text assigns that variable.
      IEnumerable<ISymbolValueBinding> bindings = SqlCompiler.UnionOfReferencedBindings(new QuerySqlTextGenerator[]{targetTable, inputRow})
        .Concat(new ISymbolValueBinding[]{_rowsChangedBinding}) ;
      var resultScript = script ;
      // A null AutoNumColumnName means the table has no identity column, so only the row count is
      // captured.
      if (targetTable.TableDescriptor.AutoNumColumnName == null) {
        statementText.AppendFormat("SET {0} = @@ROWCOUNT;{1}",
          _rowsChangedBinding.BatchVariableName, SQL_NEW_LINE) ;
      } else {
        // Both values are read in one SELECT because any following statement, including a SET,
        // resets @@ROWCOUNT; the last-identity binding is then added to the referenced bindings.
        statementText.AppendFormat("SELECT {0} = @@ROWCOUNT, {1} = SCOPE_IDENTITY();{2}",
          _rowsChangedBinding.BatchVariableName, _lastIdentityValue.ScalarReferenceGenerator.GetScalarText(), SQL_NEW_LINE) ;
        bindings = bindings.Concat(new ISymbolValueBinding[]{_lastIdentityValue}) ;
      }
      // Severity 18 with the count as the %d argument; e.g. an insert matching no row raises
      // "Single-row INSERT failed. 0 rows changed, 1 expected."
      statementText.AppendFormat(
        "IF {0} <> 1 {1}  RAISERROR ('Single-row INSERT failed. %d rows changed, 1 expected.',{1}             18, 0, {0});{1}",
        _rowsChangedBinding.BatchVariableName, SQL_NEW_LINE) ;

      // ReSharper restore StringLiteralTypo
      resultScript = resultScript.AppendStatements(statementText.ToString(), bindings);
      return resultScript ;
    }

    /// <summary>
    /// With no arguments the script is returned as given; otherwise each argument is compiled and
    /// appended as a separate query in argument order.
    /// </summary>
    static SqlScript CompileReadQueries(SingleList form, SqlScript script, TSqlScriptGenerationContext context ) {
      SingleList args = form.Rest ;
      if (args.IsEmpty()) {
        return script ;
      }
      // All forms are compiled before any query is appended.
      var generationResults = args.Select(query => context.CompileForm(query)).ToList() ;

      var resultScript = script ;
      foreach (var result in generationResults) {
        var queryGenerator = result as QuerySqlTextGenerator ;
        // A scalar result is wrapped as a one-column query whose column is _scalarColumn with the
        // scalar's type; any other kind of result throws ArgumentException.
        if (queryGenerator == null) {
          var scalarGenerator = result as ScalarSqlTextGenerator ;
          if (scalarGenerator == null) {
            throw new ArgumentException(DoNotTranslate.ErrorMessage_InvalidQueryOrScalarExpression);
          }
          queryGenerator = new QueryRefSqlTextGenerator(context.LastCorrelationNameSuffixUsed, scalarGenerator.ReferencedBindings,
            InvariantCulture.Format("SELECT {0};{1}", scalarGenerator.GetScalarText(), SQL_NEW_LINE),
            new CommonTableType(new[]{new KeyValuePair<Symbol, CommonScalarType>(_scalarColumn, scalarGenerator.ScalarType)}, null)
          ) ;
        }
        resultScript = resultScript.AppendQuery(
          InvariantCulture.Format("{0};{1}", queryGenerator.GetQueryText(false), SQL_NEW_LINE),
          queryGenerator.ReferencedBindings) ;
      }

      return resultScript ;
    }

    /// <summary>
    /// Expects the table, a list of (column value) definitions and an optional row predicate; any
    /// further argument is rejected.
    /// </summary>
    static SqlScript CompileUpdate(SingleList form, SqlScript script, TSqlScriptGenerationContext context) {

      SingleList args = form.Rest;

      TableRefSqlTextGenerator tableGenerator = SqlCompiler.PopCompileTableArg(Symbols.Update, "table", ref args, context ) ;
      SingleList definitions = SqlCompiler.PopCastArg<SingleList>(Symbols.Update, "what", ref args );
      // When no predicate is given the statement gets no WHERE clause and updates every row.
      object whichRow = SingleList.Pop(ref args);
      SqlCompiler.RequireEmptyArgList(Symbols.Update, args);

      // Binds the table's column names so value expressions and the predicate can refer to the
      // row's current column values.
      var tableContext = new SymbolValueContext(context, tableGenerator.ColumnBindings);

      // Each definition must be exactly a column symbol followed by one value expression; ToList
      // compiles and validates all of them before any text is built.
      var nvpGenerators = definitions.Select(x => {
        SingleList form2 = SqlCompiler.CastArg<SingleList>(Symbols.Update, "def", x);
        var result = new {
          Name = SqlCompiler.PopCastArg<Symbol>(Symbols.Update, "columnName", ref form2),
          Generator = SqlCompiler.PopCompileScalarArg(Symbols.Update, "valueExpression", ref form2, tableContext) };
        SqlCompiler.RequireEmptyArgList(Symbols.Update, form2);
        return result;
      }).ToList();

      var referencedBindings = tableGenerator.ReferencedBindings.Union(
        SqlCompiler.UnionOfReferencedBindings(nvpGenerators.Select(gen => gen.Generator)))  ;

      // ReSharper disable StringLiteralTypo
      var valueText = StringTools.ToSeparatedList(
        nvpGenerators.Select(x => SqlCompiler.ToQuotedSqlIdentifier(x.Name.Name) + " = " + x.Generator.GetScalarText()),
        ",\r\n");
      var updateText = new StringBuilder() ;
      updateText.AppendFormat("UPDATE dbo.{0}{1}SET ", SqlCompiler.ToQuotedSqlIdentifier(tableGenerator.TableDescriptor.Name), SQL_NEW_LINE) ;
      updateText.AppendBlockWithHangingIndent(valueText) ;
      
      if (whichRow != null) {
        updateText.Append(SQL_NEW_LINE) ;
        updateText.Append("WHERE ") ;
        var whichRowGenerator = SqlCompiler.CompileScalarArg(Symbols.Update, "which", whichRow, tableContext);
        updateText.AppendBlockWithHangingIndent(whichRowGenerator.GetPredicateText());
        referencedBindings = referencedBindings.Union(whichRowGenerator.ReferencedBindings);
      }
      // The predicate's bindings are merged above only when a WHERE clause was written.
      updateText.Append(";\r\n") ;
      // ReSharper restore StringLiteralTypo

      var resultScript = script.AppendStatements(updateText.ToString(), referencedBindings);

      return resultScript;
    }
    
    /// <summary>
    /// The source query is compiled first and then given default values for required columns it
    /// does not supply.
    /// </summary>
    static QuerySqlTextGenerator PopCompileInsertSourceArg(Symbol opName, string argName, TableRefSqlTextGenerator targetTable, ref SingleList args, SqlGenerationContextBase context ) {
      QuerySqlTextGenerator source = SqlCompiler.PopCompileQueryArg(opName, argName, ref args, context ) ;
      return AddDefaultColumnValuesToInsertSource( targetTable, source, context);
    }    

    /// <summary>
    /// Looks through the target table's columns for ones that are Required on add and missing from
    /// the source by name. For example, with Id (required, has default) and Name (required, no
    /// default) and a source holding only Name, Id is added from its default; a source missing Name
    /// throws.
    /// </summary>
    static QuerySqlTextGenerator AddDefaultColumnValuesToInsertSource(TableRefSqlTextGenerator table, QuerySqlTextGenerator source, SqlGenerationContextBase context ) { 

      List<Symbol> addedColumns = new List<Symbol>() ;
      foreach (ColumnDescriptor column in table.TableDescriptor.Columns) {
        string nameString = column.Name ;
        if (source.ColumnNames.FirstOrDefault(x => {
          return x.Name == nameString ;
        }) == null && column.ValueOnAdd == ColumnValueOnAdd.Required 
        ) {
          // The cast to object makes this a reference null test that ignores any overloaded
          // equality operator.
          if ((object) column.DefaultExpression == null) {
            throw new InvalidOperationException(InvariantCulture.Format(
              DoNotTranslate.ErrorFormat_SourceDoesNotProvideValues,
              table.TableDescriptor.Name,
              column.Name)) ;
          }
          addedColumns.Add(Symbol.Intern(nameString));
        }
      }

      // When nothing is missing the source is returned unchanged, with no wrapping select.
      if (addedColumns.Count == 0) {
        return source ;
      }
      // append extended projection column defaults to the 
      ExtensibleQuerySqlTextGenerator valueGenerator = (source as ExtensibleQuerySqlTextGenerator) ?? SqlCompiler.AsSelect(source, context);
      // select list.
      CompositeGenerationContext columnDefaultContext = new CompositeGenerationContext(context, valueGenerator);
      // Defaults are compiled against the source as well as the outer context, so a default
      // expression can refer to source columns; each one extends the select list under the
      // column's name.
      foreach (Symbol columnName in addedColumns) {
        ScalarSqlTextGenerator columnDefault = SqlCompiler.CompileScalarForm(
          table.TableDescriptor.Columns[columnName.Name].DefaultExpression.Data, columnDefaultContext);        
        valueGenerator = valueGenerator.Extend(columnName, columnDefault);
      }
      return valueGenerator;
    }

    #endregion
  }
}

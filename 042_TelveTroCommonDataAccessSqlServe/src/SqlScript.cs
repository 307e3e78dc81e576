/*
 * Builds a T-SQL data access script as a chain of SqlScript values: each Define or Append call
 * returns a new script that prepends one chunk of SQL text to lists shared with its source. Chunks
 * are kept newest first, and AccessibleBindings works as a stack of in-scope variables that must
 * be released in reverse order of definition. Releasing a variable either drops a definition
 * nothing used or schedules its release SQL. When an executor or debug text is requested, every
 * remaining binding is released, the chunks are reversed into execution order, and they are
 * greedily packed into batches within the configured parameter count and text length limits.
 * Per-batch values needed by later batches are read back through a marker SELECT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using TelveTro.Common.Reflection;

namespace TelveTro.Common.DataAccess.SqlServer
{
  internal class SqlScript
  {
    private const string SQL_NEWLINE = "\r\n";

    /// <summary>
    /// Placed at the start of every batch by MakeBatch, and its length is counted in CalcBatchSize.
    /// </summary>
    private const string BATCH_SETTINGS = "SET NOCOUNT ON;\r\n";

    private readonly CommonDalOptions _options;

    /// <summary>
    /// Main chunk sequence, newest chunk at the head; GetBatches reverses it into execution order.
    /// </summary>
    private SinglyLinkedList<Chunk> _chunks;

    /// <summary>
    /// PerBatchTemporary chunks are kept out of the main sequence. They are copied into a batch
    /// only when a chunk placed there needs them, so they can repeat across batches.
    /// </summary>
    private SinglyLinkedList<Chunk> _perBatchTemporaryBindings;

    /// <summary>
    /// Values that MakeScriptExecutor puts into the runtime environment on each execution; no SQL
    /// chunk is produced for them.
    /// </summary>
    private SinglyLinkedList<ParameterizedLiteralBinding> _parameterizedLiteralBindings;

    // This can be a global scope order number, but for simplicity of debugging,
    // we put it at the binding scope.
    private int _lastVariableNameSuffix;

    /// <summary>
    /// Global, GlobalRelease, PerBatch and PerBatchTemporary chunks define or release a binding.
    /// Comment chunks are attached to whichever chunk follows them when batches are cut.
    /// </summary>
    private enum ChunkType
    {
      Comment,
      ForSideEffect,
      Query,
      Global,
      GlobalRelease,
      PerBatch,
      PerBatchTemporary
    }

    private class ParameterizedLiteralBinding
    {
      public TSqlBinding Binding;

      public object Value;
    }

    /// <summary>
    /// Immutable unit of SQL text that records the bindings it consumes and the temporary chunks
    /// that must precede it in the same batch.
    /// </summary>
    private class Chunk
    {
      private static readonly ChunkType[] _bindingTypes
        = new[] {ChunkType.Global, ChunkType.GlobalRelease, ChunkType.PerBatch, ChunkType.PerBatchTemporary};

      public readonly string SqlText;

      public readonly TSqlBinding[] RequiredBindings;

      public readonly Chunk[] RequiredPerBatchChunks;

      public readonly TSqlBinding Binding;

      public readonly ChunkType Type;

      public readonly Chunk Release;

      public Chunk(string sqlText, ChunkType type, IEnumerable<TSqlBinding> requiredBindings,
        IEnumerable<Chunk> requiredPerBatchChunks, TSqlBinding binding = null, Chunk release = null)
      {
        // Materialized because the sequence is enumerated three times below.
        requiredPerBatchChunks = requiredPerBatchChunks as ICollection<Chunk> ?? requiredPerBatchChunks.ToArray();

        SqlText = sqlText;
        Type = type;
        Binding = binding;
        Release = release;
        // Dependencies are flattened: a chunk that uses temporary @t, where @t's declaration reads
        // @p, ends up requiring @p but not @t, since @t is declared inside the same batch.
        RequiredBindings = requiredBindings.Union(
              requiredPerBatchChunks.SelectMany(x => x.RequiredBindings))
                                          .Except(requiredPerBatchChunks.Select(x => x.Binding)).ToArray();
        RequiredPerBatchChunks = requiredPerBatchChunks.ToArray();

        // ReSharper disable once DoNotCallOverridableMethodsInConstructor
        AssertValid();
      }

      /// <summary>
      /// For chunks with no dependencies, such as comments, side-effect statements, release SQL and
      /// the runtime value query.
      /// </summary>
      public Chunk(string sqlText, ChunkType type, TSqlBinding binding = null)
      {
        SqlText = sqlText;
        Type = type;
        RequiredBindings = new TSqlBinding[0];
        RequiredPerBatchChunks = new Chunk[0];
        Binding = binding;

        AssertValid();
      }

      /// <summary>
      /// Enforces that a binding is present exactly when the type is one of the binding types, and
      /// that a release chunk is present exactly when the type is Global.
      /// </summary>
      private void AssertValid()
      {
        if (Binding == null)
        {
          if (_bindingTypes.Contains(Type))
            throw new InvalidOperationException(Translate.DeveloperInfo(
              "Internal error: No binding provided for SqlScript chunk of type {0}.", Type));
        }
        else
        {
          if (!_bindingTypes.Contains(Type))
            throw new InvalidOperationException(Translate.DeveloperInfo(
              "Internal error: Binding provided for SqlScript chunk of type {0}.", Type));
        }

        if (Release == null && Type == ChunkType.Global)
          throw new InvalidOperationException(Translate.DeveloperInfo(
            "Internal error: Release chunk not specified for SqlScript chunk of type {0}", Type));

        if (Release != null && Type != ChunkType.Global)
          throw new InvalidOperationException(Translate.DeveloperInfo(
            "Internal error: Release chunk specified for SqlScript chunk of type {0}", Type));
      }

      public override string ToString()
      {
        return "Chunk: " + SqlText;
      }
    }

    /// <summary>
    /// Parameters form the bottom of the AccessibleBindings stack; GetBatches pops them too, which
    /// only shortens the stack because no chunk defines them.
    /// </summary>
    public SqlScript(CommonDalOptions options, IEnumerable<TSqlBinding> parameterBindings)
    {
      ParameterBindings = parameterBindings.ToSinglyLinkedList();
      AccessibleBindings = ParameterBindings.ToSinglyLinkedList();
      this._options = new CommonDalOptions(options);
      this._lastVariableNameSuffix = 0;
    }

    public SinglyLinkedList<TSqlBinding> ParameterBindings { get; private set; }

    public SinglyLinkedList<TSqlBinding> AccessibleBindings { get; private set; }

    /// <summary>
    /// Shares every list with the source; each derived script overrides only the fields it changes
    /// through an object initializer, leaving the source untouched.
    /// </summary>
    private SqlScript(SqlScript other)
    {
      this._options = other._options;
      this._chunks = other._chunks;
      ParameterBindings = other.ParameterBindings;
      this._perBatchTemporaryBindings = other._perBatchTemporaryBindings;
      this._parameterizedLiteralBindings = other._parameterizedLiteralBindings;
      AccessibleBindings = other.AccessibleBindings;
      this._lastVariableNameSuffix = other._lastVariableNameSuffix;
    }


    /// <summary>
    /// Keeps only the defining chunks and drops queries, statements and comments, so the result
    /// carries the same variable scope with no output of its own.
    /// </summary>
    public SqlScript GetContextScript()
    {
      var result = new SqlScript(this) {_chunks = this._chunks.Remove(x => x.Binding == null)};
      return result;
    }


    public SqlScript MakeBatchVariableName(out string name)
    {
      const string format = "@_V{0}";
      var suffix = checked(this._lastVariableNameSuffix + 1);
      name = InvariantCulture.Format(format, suffix);
      return new SqlScript(this) {_lastVariableNameSuffix = suffix};
    }


    public SqlScript DefinePerBatchTemporaryVariable(TSqlBinding binding, string sql,
      IEnumerable<ISymbolValueBinding> requiredBindings)
    {
      // Only required bindings that are currently in scope are recorded as dependencies; others
      // are ignored.
      var consumingBindings = AccessibleBindings.Where(b => requiredBindings.Contains(b)).ToArray();
      var newChunk = new Chunk(sql, ChunkType.PerBatchTemporary, consumingBindings,
        RequiredPerBatchChunks(consumingBindings), binding);
      // The binding is pushed onto the scope stack, so it must later be released with
      // ReleaseVariable before the bindings defined beneath it.
      return new SqlScript(this) {
          _perBatchTemporaryBindings = this._perBatchTemporaryBindings.Prepend(newChunk),
          AccessibleBindings = AccessibleBindings.Prepend(binding)
        };
    }
    

    public SqlScript DefineUninitializedScalarPerBatchTemporaryVariable( TSqlBinding binding)
    {
      // The cast to CommonScalarType throws InvalidCastException for a non-scalar type such as a
      // table type.
      var sql = InvariantCulture.Format("DECLARE {0} {1};{2}", 
        binding.BatchVariableName, SqlDataAccessScriptCompiler.CommonDataTypeToSqlTypeNameString((CommonScalarType) binding.ReferenceGenerator.CommonType), SQL_NEWLINE);
      return DefinePerBatchTemporaryVariable(binding, sql, Enumerable.Empty<TSqlBinding>());
    }

    public SqlScript DefineParameterizedLiteral(TSqlBinding binding, object value)
    {
      // The binding joins the scope stack like a variable. Its value is only bound at execution,
      // in MakeScriptExecutor.
      return new SqlScript(this)
      {
        _parameterizedLiteralBindings =
              this._parameterizedLiteralBindings.Prepend(new ParameterizedLiteralBinding
              {
                Binding = binding,
                Value = value
              }),
        AccessibleBindings = AccessibleBindings.Prepend(binding)
      };
    }
    

    public SqlScript DefinePerBatchVariableWithSignificantInitializer(TSqlBinding binding, string sql,
      IEnumerable<ISymbolValueBinding> requiredBindings)
    {
      var consumingBindings = AccessibleBindings.Where(b => requiredBindings.Contains(b)).ToArray();
      // A PerBatch chunk lives in the main sequence. When chunks in a later batch need its
      // binding, BatchOutputs reports it and its value is read back at the end of its batch.
      var newChunk = new Chunk(sql, ChunkType.PerBatch, consumingBindings,
        RequiredPerBatchChunks(consumingBindings), binding);
      return new SqlScript(this) {
        _chunks = this._chunks.Prepend(newChunk),
        AccessibleBindings = AccessibleBindings.Prepend(binding)
      };
    }
    

    public SqlScript DefineScriptVariable(TSqlBinding binding, string sqlInit,
      IEnumerable<ISymbolValueBinding> requiredBindings, string sqlRelease)
    {
      // The release chunk is created now but only enters the sequence if ReleaseVariable finds the
      // variable was used.
      var releaseChunk = new Chunk(sqlRelease, ChunkType.GlobalRelease, binding);
      var consumingBindings = AccessibleBindings.Where(b => requiredBindings.Contains(b)).ToArray();
      var newChunk = new Chunk(sqlInit, ChunkType.Global, consumingBindings,
        RequiredPerBatchChunks(consumingBindings), binding, releaseChunk);
      return new SqlScript(this) {
            _chunks = this._chunks.Prepend(newChunk),
            AccessibleBindings = AccessibleBindings.Prepend(binding)
      };
    }


    public SqlScript ReleaseVariable(TSqlBinding binding)
    {
      // Releases follow stack order: only the most recently defined binding still in scope may be
      // released, compared by reference.
      if (AccessibleBindings.IsEmpty)
      {
        throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_ReleasingBindingStackEmpty, binding));
      }

      if (!ReferenceEquals(AccessibleBindings.First, binding))
      {
        throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_ReleasingBindingStackFirst,
          binding, AccessibleBindings.First));
      }

      var resultingChunks = this._chunks;
      // Temporary variables and parameterized literals have no chunk in the main sequence, so for
      // them only the scope stack is popped.
      var initChunk = this._chunks.FirstOrDefault(x => x.Binding == binding);
      if (initChunk != null)
      {
        // Collects the chunks added after the definition. The list is newest first, so TakeWhile
        // stops at the definition.
        var newChunks = this._chunks.TakeWhile(x => x != initChunk).Reverse().ToSinglyLinkedList();
        // Example: with chunks [query using @a, init @a] (newest first), @a is needed. If it is
        // Global, its release is prepended to give [release @a, query, init @a]; with no query,
        // init @a is simply removed.
        if (!BindingNeeded(binding, newChunks))
        {
          resultingChunks = this._chunks.Remove(x => x == initChunk);
        }
        else if (initChunk.Release != null)
        {
          resultingChunks = this._chunks.Prepend(initChunk.Release);
        }
      }
      return new SqlScript(this) {
        _chunks = resultingChunks,
        AccessibleBindings = AccessibleBindings.Rest
      };
    }


    public SqlScript AppendQuery(string sql, IEnumerable<ISymbolValueBinding> requiredBindings)
    {
      var consumingBindings = AccessibleBindings.Where(b => requiredBindings.Contains(b)).ToArray();
      var newChunk = new Chunk(sql, ChunkType.Query, consumingBindings, RequiredPerBatchChunks(consumingBindings));
      return new SqlScript(this) {_chunks = this._chunks.Prepend(newChunk)};
    }
    

    public SqlScript AppendStatements(string sql)
    {
      return new SqlScript(this) {_chunks = this._chunks.Prepend(new Chunk(sql, ChunkType.ForSideEffect))};
    }
    

    public SqlScript AppendStatements(string sql, IEnumerable<ISymbolValueBinding> requiredBindings)
    {
      var consumingBindings = AccessibleBindings.Where(b => requiredBindings.Contains(b)).ToArray();
      var newChunk = new Chunk(sql, ChunkType.ForSideEffect, consumingBindings, 
        RequiredPerBatchChunks(consumingBindings));
      return new SqlScript(this) {_chunks = this._chunks.Prepend(newChunk)};
    }
    

    /// <summary>
    /// Comment chunks never stand alone in a batch: GetCandidateBatchTailReversed takes them
    /// together with the next real chunk.
    /// </summary>
    public SqlScript AppendNonEssentialStatements(string sql)
    {
      return new SqlScript(this) {_chunks = this._chunks.Prepend(new Chunk(sql, ChunkType.Comment))};
    }



    /// <summary>
    /// Releasing the whole stack first drops unused definitions and adds release SQL for the
    /// globals that were used, before the chunk order is reversed for packing.
    /// </summary>
    private IEnumerable<DataAccessScriptReader.Batch> GetBatches()
    {
      var result = this;
      while (!result.AccessibleBindings.IsEmpty)
        result = result.ReleaseVariable(result.AccessibleBindings.First);

      return GetBatches(result._chunks.Reverse(), _options.MaxBatchParameters,
        _options.TsqlMaxBatchSize);
    }

    /// <summary>
    /// Takes leading comments, then one real chunk together with its required temporary chunks not
    /// already in the batch. Pushing in that order leaves the result newest first, ready to be
    /// joined in front of a reversed batch. The second tuple item is what remains.
    /// </summary>
    private static Tuple<SinglyLinkedList<Chunk>, SinglyLinkedList<Chunk>> GetCandidateBatchTailReversed(
      SinglyLinkedList<Chunk> remainingChunks, SinglyLinkedList<Chunk> currentBatchChunks)
    {
      var remaining = remainingChunks;
      var result = new SinglyLinkedList<Chunk>();
      while (!remaining.IsEmpty && remaining.First.Type == SqlScript.ChunkType.Comment)
        result.Push(remaining.Pop());

      if (!remaining.IsEmpty)
      {
        var newChunk = remaining.Pop();
        foreach (var c in newChunk.RequiredPerBatchChunks.Except(currentBatchChunks))
          result.Push(c);
        result.Push(newChunk);
      }
      return Tuple.Create(result, remaining);
    }

    /// <summary>
    /// Recursively tries to grow the batch one candidate at a time. When a longer batch fits, it is
    /// returned; otherwise the current batch is closed by adding the runtime value query for its
    /// outputs. Returns null if even the closed batch exceeds the limits.
    /// </summary>
    private static Tuple<SinglyLinkedList<Chunk>, SinglyLinkedList<Chunk>> AppendToBatch(
      SinglyLinkedList<Chunk> reversedBatch, SinglyLinkedList<Chunk> remainingChunks, 
      ICollection<TSqlBinding> globalBindings, int maxBatchParameters, int maxBatchSize)
    {
      if (!remainingChunks.IsEmpty)
      {
        var tuple = GetCandidateBatchTailReversed(remainingChunks, reversedBatch);
        var candidateReversedBatch = tuple.Item1; // reversed
        // Joins the candidate in front of the current reversed batch in place, so
        // candidateReversedBatch now holds the whole grown batch.
        candidateReversedBatch.AppendDestructively(reversedBatch);
        var candidateRemainingChunks = tuple.Item2;
        if (!ExceedsBatchLimits(candidateReversedBatch, candidateRemainingChunks,
          globalBindings, maxBatchParameters, maxBatchSize))
        {
          var longerBatch = AppendToBatch(candidateReversedBatch, candidateRemainingChunks, 
            globalBindings, maxBatchParameters, maxBatchSize);
          if (longerBatch != null)
            return longerBatch;
        }
      }

      var updatedReversedBatch = reversedBatch;
      var outputs = BatchOutputs(updatedReversedBatch, remainingChunks);

      // Outputs are PerBatch bindings defined here that chunks still to come depend on; their
      // values must be read back before the batch ends.
      if (outputs.Any())
      {
        ThrowOnTableTypeOutputs(outputs);
        var runtimeBindingValuesInitializingQueries = MakeRuntimeBindingValuesQueries(outputs);
        updatedReversedBatch = updatedReversedBatch.Prepend(
          new Chunk(runtimeBindingValuesInitializingQueries, ChunkType.Query));
      }

      if (ExceedsBatchLimits(updatedReversedBatch, remainingChunks, globalBindings, 
        maxBatchParameters, maxBatchSize))
        return null;

      return Tuple.Create(updatedReversedBatch, remainingChunks);

    }

    /// <summary>
    /// Both limits are checked against the batch plus the runtime value query its outputs would
    /// need.
    /// </summary>
    private static bool ExceedsBatchLimits(SinglyLinkedList<Chunk> batch,
      SinglyLinkedList<Chunk> remainingChunks, 
      IEnumerable<TSqlBinding> globalBindings, int maxBatchParameters, int maxBatchSize)
    {
      // Check total regular parameters
      var inputs = BatchInputs(batch, globalBindings);
      if (inputs.Count() > maxBatchParameters)
        return true;

      var outputBindings = BatchOutputs(batch, remainingChunks).ToArray();

      if (CalcBatchSize(batch, outputBindings) > maxBatchSize)
        return true;

      return false;
    }

    /// <summary>
    /// Repeats the checks of ExceedsBatchLimits to explain why a batch that starts with just one
    /// chunk could not be produced.
    /// </summary>
    private static InvalidOperationException DiagnoseFailedBatch(SinglyLinkedList<Chunk> batch,
      SinglyLinkedList<Chunk> remainingChunks, IEnumerable<TSqlBinding> globalBindings, int maxBatchParameters, int maxBatchSize)
    {
      var inputs = BatchInputs(batch, globalBindings);
      if (inputs.Count() > maxBatchParameters)
        return
          new InvalidOperationException(Translate.DeveloperInfo(
            "The number of parameters require by a query exceeds the limit of {0}. Please simplify it and/or explicitly control parameterization using Expression.Constant() and Expression.Varying().", maxBatchParameters));

      var outputBindings = BatchOutputs(batch, remainingChunks).ToArray();
      if (CalcBatchSize(batch, outputBindings) > maxBatchSize)
        return new InvalidOperationException(Translate.DeveloperInfo(
          "A query is too complex to execute, resulting in batch text that exceeds the limit of {0} characters. Please simplify it and/or break it into smaller pieces using temporary tables.", maxBatchSize));

      return new InvalidOperationException("Can't find anything wrong with failed batch.");
    }

    /// <summary>
    /// Lazy iterator, so limit errors surface only when it is enumerated. Each batch starts from
    /// the next chunk, is extended by AppendToBatch, and then contributes its Global bindings to
    /// the globals that later batches need not pass as inputs.
    /// </summary>
    private static IEnumerable<DataAccessScriptReader.Batch> GetBatches(IEnumerable<Chunk> chunks, 
      int maxBatchParameters, int maxBatchSize)
    {
      var availableGlobals = new SinglyLinkedList<TSqlBinding>();
      var remainingChunks = chunks.ToSinglyLinkedList();

      while (!remainingChunks.IsEmpty)
      {
        var tuple = GetCandidateBatchTailReversed(remainingChunks, new SinglyLinkedList<Chunk>());

        var batch = tuple.Item1;
        remainingChunks = tuple.Item2;

        tuple = AppendToBatch(batch, remainingChunks, availableGlobals, maxBatchParameters, maxBatchSize);
        // Null here means the minimal batch (one chunk plus its comments and temporaries) already
        // breaks a limit, so no split can help.
        if (tuple == null)
          throw DiagnoseFailedBatch(batch, remainingChunks, availableGlobals, maxBatchParameters, maxBatchSize);

        batch = tuple.Item1;
        remainingChunks = tuple.Item2;

        yield return MakeBatch(batch, availableGlobals, BatchOutputs(batch, remainingChunks).ToArray());

        // Registration happens after MakeBatch, so a global defined in this batch was not treated
        // as an external input of the same batch; BatchInputs excludes it anyway as a local
        // definition.
        foreach (var c in batch)
          if (c.Type == ChunkType.Global)
            availableGlobals.Push(c.Binding);
      }
    }

    /// <summary>
    /// Outputs are carried between batches by selecting the variable values, which a table-typed
    /// variable cannot provide.
    /// </summary>
    private static void ThrowOnTableTypeOutputs(IEnumerable<TSqlBinding> newOutputs)
    {
      if (!newOutputs.Any(b => b.ReferenceGenerator.CommonType is CommonTableType))
        return;

      throw new NotSupportedException(
        "This data access script is too complex; a table-type variable is referenced by multiple batches. " +
        "Please set TsqlRepresentTableScriptVariableAsBatchVariable to FALSE in the NetworkInstallation.ini file. " +
        "Note that this may hurt performance of SQL Server's execution plan cache. " +
        "See source code comments for other possible remedies."
        );
    }

    /// <summary>
    /// Uses reference equality on bindings. Only RequiredBindings are checked, so a use hidden
    /// inside a temporary chunk counts through the flattened bindings recorded in the Chunk
    /// constructor.
    /// </summary>
    private static bool BindingNeeded(TSqlBinding binding, SinglyLinkedList<Chunk> chunks)
    {
      return chunks.Any(chunk => chunk.RequiredBindings.Any(x=> x == binding));
    }

    /// <summary>
    /// Counts characters of BATCH_SETTINGS, every chunk text and the runtime value query, the same
    /// parts MakeBatch concatenates. The checked sum throws OverflowException instead of wrapping.
    /// </summary>
    private static int CalcBatchSize(SinglyLinkedList<Chunk> chunks, ICollection<TSqlBinding> outputBindings)
    {
      var sqlScriptLength = chunks.Sum(chunk => chunk.SqlText.Length);
      var batchLength = 0;
      if (outputBindings.Any())
        batchLength = MakeRuntimeBindingValuesQueries(outputBindings).Length;

      return checked(BATCH_SETTINGS.Length + sqlScriptLength + batchLength);
    }

    private IEnumerable<Chunk> RequiredPerBatchChunks(IEnumerable<TSqlBinding> bindings)
    {
      // Distinct keeps a temporary shared by two bindings from being declared twice in one batch.
      return bindings.SelectMany(RequiredPerBatchChunks).Distinct();
    }

    private IEnumerable<Chunk> RequiredPerBatchChunks(TSqlBinding binding)
    {
      var chunk = this._perBatchTemporaryBindings.FirstOrDefault(x => x.Binding == binding);
      if (chunk == null)
        return Enumerable.Empty<Chunk>();

      // Dependencies come before the chunk itself, so when GetCandidateBatchTailReversed pushes
      // them in this order, each declaration runs after the ones it reads.
      return chunk.RequiredPerBatchChunks.Concat(new[] {chunk});
    }

    private static DataAccessScriptReader.Batch MakeBatch(IEnumerable<Chunk> reversedChunks, 
      IEnumerable<TSqlBinding> availableGlobals, IList<TSqlBinding> outputBindings)
    {
      // Reversed into execution order so that SET NOCOUNT ON comes first and each definition
      // precedes its uses.
      var chunks = reversedChunks.Reverse().ToArray();
      var s = new StringBuilder(BATCH_SETTINGS);
      foreach (var chunk in chunks)
        s.Append(chunk.SqlText);

      if (outputBindings.Any())
      {
        var runtimeBindingValuesInitializingQueries = MakeRuntimeBindingValuesQueries(outputBindings);

        s.Append(runtimeBindingValuesInitializingQueries);
      }

      var result = new DataAccessScriptReader.Batch() {
        Text = s.ToString(),
        OutputBindings = outputBindings,
        InputParameterBindings = BatchInputs(chunks, availableGlobals)
      };
      return result;
    }

    private static string MakeRuntimeBindingValuesQueries(IEnumerable<TSqlBinding> outputBindings)
    {
      outputBindings = outputBindings as ICollection<TSqlBinding> ?? outputBindings.ToArray();
      var outputs = outputBindings.Select(b => b.BatchVariableName);
      const string format = "SELECT NULL AS {0}, {1};";
      return InvariantCulture.Format(format, DataAccessScriptReader.RuntimeBindingValuesQueryMarker,
        string.Join(", ", outputs)) + SQL_NEWLINE;
    }

    /// <summary>
    /// Global bindings are excluded because they stay available to later batches, and temporaries
    /// because they are redeclared wherever needed; only PerBatch values must be read back.
    /// </summary>
    private static ICollection<TSqlBinding> BatchOutputs(
      IEnumerable<Chunk> chunks, IEnumerable<Chunk> remainingChunks)
    {
      return chunks
        .Where(x => x.Type == ChunkType.PerBatch).Select(x => x.Binding)
        .Intersect(remainingChunks.SelectMany(x => x.RequiredBindings)).Distinct().ToArray();
    }

    private static IEnumerable<TSqlBinding> BatchInputs(IEnumerable<Chunk> chunks,
      IEnumerable<TSqlBinding> globalBindings)
    {
      chunks = chunks as ICollection<Chunk> ?? chunks.ToArray();
      return chunks.SelectMany(x => x.RequiredBindings)
        .Except(chunks.Where(x => x.Binding != null).Select(x => x.Binding))
        .Except(globalBindings)
        .Distinct();
    }

    public DataAccessScriptReaderExecutor MakeScriptExecutor()
    {
      // Batches are computed once, here, so limit errors are raised when the executor is made, not
      // when it runs.
      var batches = this.GetBatches().ToArray();

      return new DataAccessScriptReaderExecutor((cmd, args) =>
      {
        // A fresh environment is built for every execution: literal values first, then arguments.
        // ToDictionary throws ArgumentException if the same literal binding was defined twice.
        var rtEnv = this._parameterizedLiteralBindings.ToDictionary(x => x.Binding, x => x.Value);
        SqlScript.CopyScriptArgsToEnvironment(args, this.ParameterBindings, rtEnv);
        return new DataAccessScriptReader(cmd, batches, rtEnv);
      });
    }

    private static void CopyScriptArgsToEnvironment(IEnumerable<object> args, 
      IEnumerable<TSqlBinding> parameterBindings, IDictionary<TSqlBinding, object> rtEnv)
    {
      // Arguments are matched to parameter bindings by position. A surplus argument throws in the
      // loop and a missing one throws after it; an argument for a binding that is also a literal
      // overwrites the literal value.
      var expecteds = parameterBindings.GetEnumerator();
      foreach (var a in args)
      {
        if (!expecteds.MoveNext())
          throw new ArgumentException(DoNotTranslate.ErrorMessage_DataAccessScriptTooFewArguments);

        if (expecteds.Current == null)
          throw new ArgumentNullException("args");

        rtEnv[expecteds.Current] = a;
      }

      if (expecteds.MoveNext())
        throw new ArgumentException(DoNotTranslate.ErrorMessage_DataAccessScriptTooManyArguments);
    }



    /// <summary>
    /// Renders the parameters with a placeholder value, the literal declarations with their values,
    /// then every batch numbered from 1. Batches are recomputed on each call, so this throws under
    /// the same conditions as MakeScriptExecutor.
    /// </summary>
    public string ToText()
    {
      // Debugging
      var strBuilder = new StringBuilder();
      if (ParameterBindings.Any())
      {
        strBuilder.AppendLine("-- Input Parameter Declarations --");
        foreach (var p in ParameterBindings)
        {
          strBuilder.AppendFormat("DECLARE {0} {1};", p.BatchVariableName, p.SqlParameterType);
          strBuilder.AppendLine();
          strBuilder.AppendFormat("SET {0} = -- ARGUMENT--;", p.BatchVariableName);
          strBuilder.AppendLine();
        }
      }

      if (_parameterizedLiteralBindings.Any())
      {
        strBuilder.AppendLine("-- Parameterized Literal Declarations --");
        foreach (var p in _parameterizedLiteralBindings)
        {
          // The cast throws InvalidCastException if a literal's reference generator is not a
          // ScalarSqlTextGenerator.
          var g = (ScalarSqlTextGenerator) p.Binding.ReferenceGenerator;
          var name = g.GetScalarText();
          strBuilder.AppendFormat("DECLARE {0} {1};", name, 
            SqlDataAccessScriptCompiler.CommonDataTypeToSqlTypeNameString(g.ScalarType));
          strBuilder.AppendLine(); 
          strBuilder.AppendFormat("SET {0} = {1};", name, 
            TSqlGenerationContext.LiteralToText(p.Value));
          strBuilder.AppendLine(); 
        }
      }

      var i = 0;
      // ReSharper disable once PossibleMultipleEnumeration
      foreach (var batch in GetBatches())
      {
        strBuilder.AppendFormat("-- Batch {0}", ++i);
        strBuilder.AppendLine();
        strBuilder.AppendLine(batch.Text);
      }

      return strBuilder.ToString();
    }
  }
}

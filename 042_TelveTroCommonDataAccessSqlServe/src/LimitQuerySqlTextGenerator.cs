using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelveTro.Common.DataAccess.Server.SqlCompiler;

namespace TelveTro.Common.DataAccess.SqlServer
{
  // This class performs the SQL text generation for bounded queries into SQL Server.
  //  SqlServer queries, unless explicitly ordered, have no intrinsic sense of order.
  //  Two queries performing against the exact same source data, but (presumably) using different
  //  convolutions of execution plans, can return otherwise identical rowsets in a different order.
  //  For any order-sensitive queries, it is the responsibility of the query creators to include
  //  thoroughgoing order clauses. Otherwise, using this class can fetch indeterminate outcomes.
  //  This provides an implementation of a simple query that returns a maximum number of rows.
  //  This also provides an implementation for quotas in which the results will cluster around a set number,
  //  but not strictly return a limited set.
  //  Quota querying can return significantly different data, depending on how the underlying data is arranged.
  internal abstract class LimitQuerySqlTextGenerator : QuerySqlTextGenerator
  {
    private readonly string _modifier;
    private readonly int _quota;
    private readonly OrderByClauseSqlTextGenerator _orderingClause;
    private readonly SelectQuerySqlTextGenerator _baseQuery;

    /// <summary>
    /// The modifier must contain a {0} placeholder for the quota.
    /// </summary>
    protected LimitQuerySqlTextGenerator( 
      string modifier, SelectQuerySqlTextGenerator baseQuery, int quota, OrderByClauseSqlTextGenerator orderingClause) 
            : base( baseQuery.TableType)
    {
      _modifier = modifier;
      _baseQuery = baseQuery;
      _quota = quota;
      _orderingClause = orderingClause;
    }

    public override string GetQueryText( bool allowDuplicateRows )
    {
      StringBuilder sql = new StringBuilder();

      // The modifier is a format string whose {0} receives the quota, so "TOP {0}" with a quota of
      // 50 becomes "TOP 50" inside the SELECT clause.
      string quantifiedString = InvariantCulture.Format( _modifier, _quota );
      sql.Append( Server.SqlCompiler.SqlCompiler.MakeSqlSelectClause( quantifiedString, ColumnBindings ) );
      sql.Append( _baseQuery.BuildFromWhereText() );
      // The ORDER BY text decides which rows TOP keeps, and SQL Server rejects WITH TIES without
      // it.
      sql.Append( _orderingClause.GetClauseText() );

      return sql.ToString();
    }
    public override ICollection<Server.SqlCompiler.SymbolColumnBinding> ColumnBindings
    { 
      // The quantifier does not change the selected columns, so the base query's bindings are
      // exposed unchanged.
      get { return _baseQuery.ColumnBindings; } 
    }

    public override int LastCorrelationNameSuffixUsed
    {
      // An enclosing query continues correlation name suffixes after the highest one either part
      // used, so its names do not clash with these.
      get { return System.Math.Max( _baseQuery.LastCorrelationNameSuffixUsed, _orderingClause.LastCorrelationNameSuffixUsed ); }
    }

    public override IEnumerable<Server.SqlCompiler.ISymbolValueBinding> ReferencedBindings
    {
      // Union drops bindings referenced by both the base query and the ordering, so each is listed
      // once.
      get { return _baseQuery.ReferencedBindings.Union( _orderingClause.ReferencedBindings ); }
    } 

    /// <summary>
    /// SQL Server requires an alias on a derived table, so the bounded query is parenthesised and
    /// named here.
    /// </summary>
    public override string GetTablePrimaryText( string correlationName )
    {
      return
        StringTools.AppendIndentedBlock(
          new StringBuilder( "(" ), GetQueryText( true ) )
          .Append( ") AS " ).Append( correlationName ).ToString();
    }
  }

  internal class QuotaQuerySqlTextGenerator : LimitQuerySqlTextGenerator
  {
    internal QuotaQuerySqlTextGenerator( 
      SelectQuerySqlTextGenerator baseQuery, int quota, OrderByClauseSqlTextGenerator orderingClause ) 
      : base("DISTINCT TOP {0} WITH TIES", baseQuery, quota, orderingClause)
    {      
    }
  }

  internal class SimpleLimitQuerySqlTextGenerator : LimitQuerySqlTextGenerator
  {
    internal SimpleLimitQuerySqlTextGenerator( 
      SelectQuerySqlTextGenerator baseQuery, int quota, OrderByClauseSqlTextGenerator orderingClause ) 
      : base("TOP {0}", baseQuery, quota, orderingClause)
    {     
    }
  }
}

/*
 * Represents one ORDER BY item: a scalar expression followed by an ordering keyword. Correlation
 * suffix, referenced bindings and constancy are taken from the expression alone.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
  public class SortSpecificationSqlTextGenerator : ISqlGenerationResult
  {
    private readonly ScalarSqlTextGenerator _valueExpression;
    private readonly string _orderingExpression;

    public SortSpecificationSqlTextGenerator(ScalarSqlTextGenerator valueExpression, string orderingExpression)
    {
      _valueExpression = valueExpression;
      _orderingExpression = orderingExpression;
    }

    public string GetText()
    {
      // Expression text "x" with ordering "DESC" gives "x DESC".
      return _valueExpression.GetScalarText() + " " + _orderingExpression;
    }

    #region ISqlGenerationResult Members


    public int LastCorrelationNameSuffixUsed
    {
      get { return _valueExpression.LastCorrelationNameSuffixUsed; }
    }

    public IEnumerable<ISymbolValueBinding> ReferencedBindings
    {
      get { return _valueExpression.ReferencedBindings; }
    }

    public ICommonType CommonType
    {
      // A sort item has no value type of its own, so asking for one throws.
      get { throw new InvalidOperationException(); }
    }

    public bool IsConstantExpression
    {
      get { return _valueExpression.IsConstantExpression; }
    }
    #endregion
  }
}

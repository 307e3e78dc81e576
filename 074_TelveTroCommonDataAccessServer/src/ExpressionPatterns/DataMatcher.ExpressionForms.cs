/*
 * Builds patterns that recognise query expression forms, each a list whose first element is an
 * operator symbol followed by the operands. Every builder funnels into CallForm, which puts a
 * constant match on the symbol in front of the argument segment patterns and wraps them all in one
 * list pattern. Object-pattern arguments become one-element segments through ObjectPattern's
 * implicit conversion. Segment arguments such as column lists are spliced in place unless a
 * builder nests them in their own list pattern. The Variable<T> overloads build the same shapes
 * with a variable as the leading operand.
 */
using System.Linq;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
  public static class ExprPattern
  {
    /// <summary>
    /// Wraps the expression's underlying data in a constant pattern, so an existing Expression can
    /// be used as a fixed sub-pattern.
    /// </summary>
    public static ObjectPattern ToPattern(Expression expr)
    {
      return DataMatcher.Constant(expr.Data);
    }

    /// <summary>
    /// The operator is pinned as a constant in first position and the arguments follow in order, so
    /// Restrict(q, p) yields a pattern for the three-element list (Restrict q p). A segment
    /// argument, such as one built with Many(), can consume several consecutive elements at its
    /// position.
    /// </summary>
    private static ObjectPattern CallForm(Symbol op, params SegmentPattern[] args)
    {
      return DataMatcher.Enumerable(new SegmentPattern[] { DataMatcher.Constant(op) }.Concat(args).ToArray());
    }

    #region Relational from Operators

    /// <summary>
    /// The columns segment follows the query inline, matching forms like (Drop q c1 c2) rather than
    /// a nested column list.
    /// </summary>
    public static ObjectPattern Drop(this ObjectPattern query, SegmentPattern columns)
    {
      return CallForm(Symbols.Drop, query, columns);
    }

    public static ObjectPattern DropAllBut(this ObjectPattern query, SegmentPattern columns)
    {
      return CallForm(Symbols.DropAllBut, query, columns);
    }

    public static ObjectPattern Extend(this ObjectPattern query, SegmentPattern definitions)
    {
      return CallForm(Symbols.Extend, query, definitions);
    }

    /// <summary>
    /// Chosen when the values are a segment, which is spliced after the tested expression as in (In
    /// e v1 v2).
    /// </summary>
    public static ObjectPattern In(this ObjectPattern expr, SegmentPattern values)
    {
      return CallForm(Symbols.In, expr, values);
    }

    /// <summary>
    /// The single value pattern is converted to an exactly-one segment, so this matches only an In
    /// form with one value after the expression.
    /// </summary>
    public static ObjectPattern In(this ObjectPattern expr, ObjectPattern singleValue)
    {
      return CallForm(Symbols.In, expr, singleValue);
    }

    /// <summary>
    /// Unlike Drop, the columns segment is wrapped in its own list pattern, so it must match a
    /// nested list: (Join q r (c1 c2)). The other join builders use the same shape.
    /// </summary>
    public static ObjectPattern Join(this ObjectPattern query, ObjectPattern right, SegmentPattern columns)
    {
      return CallForm(Symbols.Join, query, right, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern LeftJoin(this ObjectPattern query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.LeftJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern RightJoin(this ObjectPattern query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.RightJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern FullOuterJoin(this ObjectPattern query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.FullOuterJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    /// <summary>
    /// The count is one element and the ordering segment is spliced after it, matching (Quota q n
    /// o1 o2). Limit builds the same shape with its own symbol.
    /// </summary>
    public static ObjectPattern Quota(this ObjectPattern query, ObjectPattern targetRecordCount, SegmentPattern order)
    {
      return CallForm(Symbols.Quota, query, targetRecordCount, order);
    }

    public static ObjectPattern Limit(this ObjectPattern query, ObjectPattern targetRecordCount, SegmentPattern order)
    {
      return CallForm(Symbols.Limit, query, targetRecordCount, order);
    }

    public static ObjectPattern Rename(this ObjectPattern query, SegmentPattern names)
    {
      return CallForm(Symbols.Rename, query, names);
    }

    public static ObjectPattern Redefine(this ObjectPattern query, ObjectPattern name, ObjectPattern definingExpr)
    {
      return CallForm(Symbols.Redefine, query, name, definingExpr);
    }

    public static ObjectPattern Prefix(this ObjectPattern query, ObjectPattern oldPrefix, ObjectPattern newPrefix)
    {
      return CallForm(Symbols.Prefix, query, oldPrefix, newPrefix);
    }

    public static ObjectPattern Restrict(this ObjectPattern query, ObjectPattern predicate)
    {
      return CallForm(Symbols.Restrict, query, predicate);
    }

    /// <summary>
    /// Not an extension method: all operands come from the one segment, so no leading query is
    /// singled out.
    /// </summary>
    public static ObjectPattern Union(SegmentPattern terms)
    {
      return CallForm(Symbols.Union, terms);
    }

    /// <summary>
    /// The grouping segment is nested in its own list while the column definitions stay spliced at
    /// the tail, matching (SummarizeBy q (b...) d1 d2).
    /// </summary>
    public static ObjectPattern SummarizeBy(this ObjectPattern query, SegmentPattern by, SegmentPattern columnDefs)
    {
      return CallForm(Symbols.SummarizeBy, query, DataMatcher.Enumerable(by), columnDefs);
    }

    public static ObjectPattern Except(this ObjectPattern minuend, ObjectPattern subtrahend)
    {
      return CallForm(Symbols.Except, minuend, subtrahend);
    }

    /// <summary>
    /// Static here, so it is called as ExprPattern.Exists(p); the Variable&lt;T&gt; overload
    /// further down is an extension method.
    /// </summary>
    public static ObjectPattern Exists(ObjectPattern expr)
    {
      return CallForm(Symbols.Exists, expr);
    }

    public static ObjectPattern Scalar(this ObjectPattern expr)
    {
      return CallForm(Symbols.Scalar, expr);
    }

    /// <summary>
    /// Matches the (Constant e) form; this differs from DataMatcher.Constant, which CallForm uses
    /// to pin the operator symbol.
    /// </summary>
    public static ObjectPattern Constant(ObjectPattern expression)
    {
      return CallForm(Symbols.Constant, expression);
    }

    public static ObjectPattern Varying(ObjectPattern expression)
    {
      return CallForm(Symbols.Varying, expression);
    }

    #endregion

    #region Relational from Variable Specializations

    /// <summary>
    /// Variable&lt;T&gt; arguments are passed to CallForm as segments, so these produce the same
    /// list shapes as the ObjectPattern overloads above.
    /// </summary>
    public static ObjectPattern Drop<T>(this Variable<T> query, SegmentPattern columns)
    {
      return CallForm(Symbols.Drop, query, columns);
    }

    public static ObjectPattern DropAllBut<T>(this Variable<T> query, SegmentPattern columns)
    {
      return CallForm(Symbols.DropAllBut, query, columns);
    }

    /// <summary>
    /// Takes no variable even though it sits in this region: the definitions are nested in one list
    /// and the body forms are spliced after it, matching (Let (d1 d2) b1 b2).
    /// </summary>
    public static ObjectPattern Let(SegmentPattern defs, SegmentPattern bodyForms)
    {
      return CallForm(Symbols.Let, DataMatcher.Enumerable(defs), bodyForms);
    }

    public static ObjectPattern Extend<T>(this Variable<T> query, SegmentPattern definitions)
    {
      return CallForm(Symbols.Extend, query, definitions);
    }

    public static ObjectPattern In<T>(this Variable<T> expr, SegmentPattern values)
    {
      return CallForm(Symbols.In, expr, values);
    }

    public static ObjectPattern Join<T>(this Variable<T> query, ObjectPattern right, SegmentPattern columns)
    {
      return CallForm(Symbols.Join, query, right, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern LeftJoin<T>(this Variable<T> query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.LeftJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern RightJoin<T>(this Variable<T> query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.RightJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern FullOuterJoin<T>(this Variable<T> query, ObjectPattern rhs, SegmentPattern columns)
    {
      return CallForm(Symbols.FullOuterJoin, query, rhs, DataMatcher.Enumerable(columns));
    }

    public static ObjectPattern Quota<T>(this Variable<T> query, ObjectPattern targetRecordCount, SegmentPattern order)
    {
      return CallForm(Symbols.Quota, query, targetRecordCount, order);
    }

    public static ObjectPattern Limit<T>(this Variable<T> query, ObjectPattern targetRecordCount, SegmentPattern order)
    {
      return CallForm(Symbols.Limit, query, targetRecordCount, order);
    }

    public static ObjectPattern Rename<T>(this Variable<T> query, SegmentPattern names)
    {
      return CallForm(Symbols.Rename, query, names);
    }

    public static ObjectPattern Redefine<T>(this Variable<T> query, ObjectPattern name, ObjectPattern definingExpr)
    {
      return CallForm(Symbols.Redefine, query, name, definingExpr);
    }

    public static ObjectPattern Prefix<T>(this Variable<T> query, ObjectPattern oldPrefix, ObjectPattern newPrefix)
    {
      return CallForm(Symbols.Prefix, query, oldPrefix, newPrefix);
    }

    public static ObjectPattern Restrict<T>(this Variable<T> query, ObjectPattern predicate)
    {
      return CallForm(Symbols.Restrict, query, predicate);
    }

    public static ObjectPattern SummarizeBy<T>(this Variable<T> query, SegmentPattern by, SegmentPattern columnDefs)
    {
      return CallForm(Symbols.SummarizeBy, query, DataMatcher.Enumerable(by), columnDefs);
    }

    public static ObjectPattern Except<T>(this Variable<T> minuend, ObjectPattern subtrahend)
    {
      return CallForm(Symbols.Except, minuend, subtrahend);
    }

    public static ObjectPattern Exists<T>(this Variable<T> expr)
    {
      return CallForm(Symbols.Exists, expr);
    }

    public static ObjectPattern Scalar<T>(this Variable<T> expr)
    {
      return CallForm(Symbols.Scalar, expr);
    }

    #endregion
  }
}

using System;
using System.Collections.Generic;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
  /// <summary>
  /// Rewrite expression trees, modifying selected sub-forms, passing unmodified forms through unchanged.
  /// Visits each form in the expression, building new lists only where a sub-form was modified;
  /// unmodified substructure is shared with the original expression.
  /// </summary>
  public abstract class ExpressionRewriterBase
  {
    protected ExpressionRewriterBase()
    {
      // Operators listed here may appear in the special operator names, yet their arguments are
      // rewritten as a plain list of forms instead of raising the missing-handler error.
      _exceptedSpecialOperators = new HashSet<Symbol>
                                    {
                                      Symbols.Restrict,
                                      Symbols.Sum,
                                      Symbols.Min,
                                      Symbols.Max,
                                      Symbols.Sort,
                                      Symbols.Extend
                                    };
    }

    // Special operators that do not operate on scalars.
    private readonly HashSet<Symbol> _exceptedSpecialOperators;

    /// <summary>
    /// Returns the same Expression instance when nothing changed, so callers can detect a fixed
    /// point by reference.
    /// </summary>
    public virtual Expression MaybeRewriteExpression(Expression expression)
    {
      var data = expression.Data;
      var newValue = MaybeRewriteForm(data);
      if (ReferenceEquals(newValue, data))
        return expression;
      return new Expression(newValue);
    }

    /// <summary>
    /// Returns the same object when no sub-form changed; new lists are built only along the path to
    /// a changed form.
    /// </summary>
    protected virtual object MaybeRewriteForm(object form)
    {
      var result = form;
      var formList = form as SingleList;
      if (formList != null)
      {
        var operator1 = formList.First as Symbol;
        if (operator1 != null)
        {
          var rest = formList.Rest;
          // The leading relation and the arguments after the second item are rewritten, while the
          // second item is left as is.
          if (Symbols.Quota == operator1 || Symbols.Limit == operator1 || Symbols.Redefine == operator1)
          {
            rest = SingleList.MaybeNewListWithTail(rest, MaybeRewriteForm(rest.First),
              SingleList.MaybeNewListWithTail(rest.Rest, rest.Second, MaybeRewriteList(rest.Rest.Rest)));
          }
          else if (Symbols.Join == operator1
            || Symbols.LeftJoin == operator1
            || Symbols.RightJoin == operator1
            || Symbols.FullOuterJoin == operator1)
          {
            // Rewrite Left and Right.
            // Don't maybe-rewrite columns list.
            rest = SingleList.MaybeNewListWithTail(rest, MaybeRewriteForm(rest.First),
              SingleList.MaybeNewListWithTail(rest.Rest, MaybeRewriteForm(rest.Second), rest.Rest.Rest));
          }
          else if (Symbols.Prefix == operator1
            || Symbols.Drop == operator1
            || Symbols.DropAllBut == operator1
            || Symbols.Rename == operator1
            || Symbols.Scalar == operator1)
          {
            // Don't rewrite columns.
            rest = SingleList.MaybeNewListWithTail(rest, MaybeRewriteForm(rest.First), rest.Rest);
          }
          else if (Symbols.Comment == operator1)
          {
              // Don't rewrite comments.
          }
          else if ( Symbols.Collate == operator1 )
          {
            rest = SingleList.MaybeNewListWithTail(rest, MaybeRewriteForm(rest.First), rest.Rest); // just like Prefix, Drop, DropAllBut..., relation is leading argument
          }
          else if (Symbols.Let == operator1)
          {
            // Each definition keeps its name and has only its defining forms rewritten; the body
            // forms after the definitions are rewritten too. Definitions that are not lists fail
            // at the cast.
            rest = SingleList.MaybeNewListWithTail(rest,
              SingleList.MaybeNewList(
                (SingleList)rest.First,
                x => SingleList.MaybeNewListWithTail((SingleList)x, ((SingleList)x).First, MaybeRewriteList(((SingleList)x).Rest))
              ), MaybeRewriteList(rest.Rest)
            );
          }
          else if ( Symbols.SummarizeBy == operator1 )
          {
            // Only the source relation and the defining expression of each summary field are
            // rewritten; the grouping item and the field names stay as they are.
            rest = SingleList.MaybeNewListWithTail(rest,
              MaybeRewriteForm(rest.First), // table or view expression
              rest.Second, // single column or expression (or possibly, column list)
              SingleList.MaybeNewList(rest.Rest.Rest, // list of two-item lists defining summary fields
                x =>
                {
                  var ls = (SingleList) x;
                  return SingleList.MaybeNewListFromItems(ls,
                    ls.First, // result field name (column)
                    MaybeRewriteForm(ls.Second) // expression defining the summary field
                    );
                }
              )
            );
          }
          else if (Symbols.ExecuteLiterally == operator1)
          {
            // Don't rewrite literally executed forms.
          }
          else if (!_exceptedSpecialOperators.Contains(operator1)
          && Symbols.SpecialOperatorNames.Contains(operator1))
          {
            throw new InvalidOperationException(
              string.Format( System.Globalization.CultureInfo.InvariantCulture,
                             "Internal error: Missing handler for special operator {0}.",
                             operator1
              )
            );
          }
          else
          {
            // Remaining list of forms is scalar.
            rest = MaybeRewriteList(rest);
          }
          // Rebuilds the form only if the rest changed, so an unchanged form keeps its identity.
          result = SingleList.MaybeNewListWithTail(formList, operator1, rest);
        }
      }
      return result;
    }

    protected SingleList MaybeRewriteList(SingleList list)
    {
      if (list.IsEmpty())
        return list;
      // Items are pushed onto the front and reversed at the end, giving the original order in
      // linear time.
      var result = SingleList.EmptyList;
      var modified = false;
      foreach (var item in list)
      {
        var modifiedItem = MaybeRewriteForm(item);
        modified
          |= !ReferenceEquals(modifiedItem, item);
        SingleList.Push(modifiedItem, ref result);
      }
      if (modified)
        return result.ReverseDestructively();
      // If no item changed, the input list is returned, so the caller sees an unchanged reference.
      return list;
    }
    /// <summary>
    ///   Repeatedly apply <see cref="MaybeRewriteExpression" /> to a query expression until it doesn't
    ///   change it anymore.
    /// </summary>
    public Expression MaybeRewriteExpressionRepeatedly(Expression input)
    {
      var output = input.Data;
      object newOutput;
      bool areEqual;
      do
      {
        newOutput = MaybeRewriteExpression(new Expression(output)).Data;
        // Reference comparison relies on the rewriter returning the very same data when nothing
        // changed; a rewrite that always builds a new, equal list would keep this loop running.
        areEqual = newOutput == output;
        output = newOutput;
      } while (!areEqual);
      return new Expression(newOutput);
    }
  }
}

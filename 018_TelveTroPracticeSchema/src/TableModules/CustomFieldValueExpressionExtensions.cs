/*
 * Extension form of CustomFieldValueQueryReference.LeftJoinCustomFieldValues that rejects null
 * arguments with ArgumentNullException before delegating, so the call can be chained onto an
 * expression.
 */
#region

using System;

using TelveTro.Common.DataService;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public static class CustomFieldValueExpressionExtensions
  {
    public static Expression LeftJoinCustomFieldValues(
      [NotNull] this Expression expression,
      [NotNull] CustomFieldValueQueryReference queryReference,
      params FieldReference[] fields)
    {
      if (expression is null)
      {
        throw new ArgumentNullException(nameof(expression));
      }
      if (queryReference == null)
      {
        throw new ArgumentNullException(nameof(queryReference));
      }

      // Returns the expression unchanged when the reference built no join.
      return queryReference.LeftJoinCustomFieldValues(expression, fields);
    }
  }
}

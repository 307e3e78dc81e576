/*
 * Extends a string-pattern matcher with two named predicates and defers every other name to the
 * base class. "IsSubsetOf" reads both inputs as Symbol sequences, and "IsQuery" passes the first
 * input and the second, cast to IExpressionContext, to ExpressionTools.IsQueryForm.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    /// <summary>
    /// SingleListMatcher that adds a few extra predicate functions that operate
    /// over expression forms and compound symbols.
    /// </summary>
    public class ExpressionFormMatcher : SingleListMatcher
    {
        public ExpressionFormMatcher(string patternAsString)
            : base(patternAsString)
        {
        }
        protected override bool Satisfies(string predicateName, object[] inputs)
        {
            switch (predicateName)
            {
                case "IsSubsetOf":
                    var a = AsEnumerableOfType<Symbol>(inputs[0]);
                    var b = AsEnumerableOfType<Symbol>(inputs[1]);
                    // Holds when no symbol of the first input is missing from the second under
                    // default equality; an empty first input always holds.
                    return !a.Except(b).Any();
                case "IsQuery":
                    return ExpressionTools.IsQueryForm(inputs[0], (IExpressionContext) inputs[1]);

                default:
                    return base.Satisfies(predicateName, inputs);
            }
        }

        private static IEnumerable<T> AsEnumerableOfType<T>(object arg)
        {
            // The cast throws if arg is not enumerable, and Cast throws during enumeration if an
            // item is not a T.
            return ((IEnumerable)arg).Cast<T>();
        }
    }
}

/*
 * Collects rewrite rules in insertion order. The generic collection only stores rules for callers
 * to enumerate. Its string-pattern `Add` overloads read the rewriter's own parameter names and
 * types to learn which bindings to fetch, and wrap the pattern so a match with wrongly typed
 * bindings fails. Its pattern-maker overloads defer to `RewriteRule.Create`. The non-generic
 * collection is an `ExpressionRewriterBase` whose `MaybeRewriteForm` runs every stored rule over a
 * form after the base step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CE = TelveTro.Common.DataService.Expression;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    public class RewriteRuleCollection<InputType,ContextType,ResultType> : IEnumerable<RewriteRule<InputType,ContextType,ResultType>>
    {
        private readonly List<RewriteRule<InputType, ContextType, ResultType>> _productions = new List<RewriteRule<InputType, ContextType, ResultType>>();

        /// <summary>
        /// No pattern variables here: the rewriter sees only input and context, and the matcher
        /// gets no type check.
        /// </summary>
        public void Add(string patternString, Func<InputType, ContextType, ResultType> rewriter)
        {
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(new SingleListMatcher(patternString), rewriter));
        }

        public void Add<T1>(string patternString, Func<InputType, T1, ContextType, ResultType> rewriter)
        {
            // The rewriter's second parameter names the binding to fetch. For (CE e, Int32 n,
            // object c) this gives [("n", Int32)], so the pattern string must bind a variable
            // called n.
            var namesAndTypes = NamesAndTypes(rewriter, 1);
            var pattern = new BindingTypeMatcher(new SingleListMatcher(patternString), namesAndTypes);
            Add(new RewriteRule<InputType, ContextType, ResultType>(pattern,
                (r, input, context) =>
                {
                    // `BindingTypeMatcher` has already required the bound value to be an instance
                    // of this parameter's type, which is what lets this cast through.
                    var t1 = (T1)r.Get(namesAndTypes[0].Item1);
                    return rewriter(input, t1, context);
                }, rewriter));
        }

        public void Add<T1, T2>(string patternString, Func<InputType, T1, T2, ContextType, ResultType> rewriter)
        {
            // Same scheme with two names, taken in parameter order after the input.
            var namesAndTypes = NamesAndTypes(rewriter, 2);
            var pattern = new BindingTypeMatcher(new SingleListMatcher(patternString), namesAndTypes);
            Add(new RewriteRule<InputType, ContextType, ResultType>(pattern,
                (r, input, context) =>
                {
                    var t1 = (T1)r.Get(namesAndTypes[0].Item1);
                    var t2 = (T2)r.Get(namesAndTypes[1].Item1);
                    return rewriter(input, t1, t2, context);
                }, rewriter));
        }

        public void Add<T1, T2, T3>(string patternString, Func<InputType, T1, T2, T3, ContextType, ResultType> rewriter)
        {
            var namesAndTypes = NamesAndTypes(rewriter, 3);
            var pattern = new BindingTypeMatcher(new SingleListMatcher(patternString), namesAndTypes);
            Add(new RewriteRule<InputType, ContextType, ResultType>(pattern,
                (r, input, context) =>
                {
                    var t1 = (T1)r.Get(namesAndTypes[0].Item1);
                    var t2 = (T2)r.Get(namesAndTypes[1].Item1);
                    var t3 = (T3)r.Get(namesAndTypes[2].Item1);
                    return rewriter(input, t1, t2, t3, context);
                }, rewriter));
        }

        public void Add<T1, T2, T3, T4>(string patternString, Func<InputType, T1, T2, T3, T4, ContextType, ResultType> rewriter)
        {
            var namesAndTypes = NamesAndTypes(rewriter, 4);
            var pattern = new BindingTypeMatcher(new SingleListMatcher(patternString), namesAndTypes);
            Add(new RewriteRule<InputType, ContextType, ResultType>(pattern,
                (r, input, context) =>
                {
                    var t1 = (T1)r.Get(namesAndTypes[0].Item1);
                    var t2 = (T2)r.Get(namesAndTypes[1].Item1);
                    var t3 = (T3)r.Get(namesAndTypes[2].Item1);
                    var t4 = (T4)r.Get(namesAndTypes[3].Item1);
                    return rewriter(input, t1, t2, t3, t4, context);
                }, rewriter));
        }

        /// <summary>
        /// `Skip(1)` drops the input parameter and `Take` stops before the context parameter,
        /// leaving only the pattern-variable parameters as (name, type) pairs.
        /// </summary>
        private static Tuple<string, Type>[] NamesAndTypes(Delegate rewriter, int nPatternVariables)
        {
            return rewriter.Method.GetParameters().Skip(1).Take(nPatternVariables).Select(
                paramInfo => Tuple.Create(paramInfo.Name, paramInfo.ParameterType)).ToArray();
        }

        /// <summary>
        /// Rules are kept in the order added, which is also the order enumeration returns them.
        /// </summary>
        public void Add(RewriteRule<InputType, ContextType, ResultType> rule)
        {
            _productions.Add(rule);
        }

        public void Add(Func<ObjectPattern> patternMaker, Func<InputType,ContextType,ResultType> rewriter)
        {
            // The pattern maker is invoked once, here, and the resulting pattern is reused for
            // every match.
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(patternMaker, rewriter));
        }

        public void Add<T1>(Func<Variable<T1>, ObjectPattern> patternMaker, Func<InputType,T1,ContextType,ResultType> rewriter)
        {
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(patternMaker, rewriter));
        }


        public void Add<T1, T2>(Func<Variable<T1>, Variable<T2>, ObjectPattern> patternMaker, Func<InputType,T1,T2,ContextType,ResultType> rewriter)
        {
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(patternMaker, rewriter));
        }

        public void Add<T1, T2, T3>(Func<Variable<T1>, Variable<T2>, Variable<T3>, ObjectPattern> patternMaker,
            Func<InputType,T1,T2,T3,ContextType,ResultType> rewriter)
        {
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(patternMaker, rewriter));
        }

        public void Add<T1, T2, T3, T4>(Func<Variable<T1>, Variable<T2>, Variable<T3>, Variable<T4>, ObjectPattern> patternMaker,
            Func<InputType,T1,T2,T3,T4,ContextType,ResultType> rewriter)
        {
            Add(RewriteRule<InputType, ContextType, ResultType>.Create(patternMaker, rewriter));
        }

        public IEnumerator<RewriteRule<InputType,ContextType,ResultType>> GetEnumerator()
        {
            return _productions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Decorates another pattern with a type check on named bindings; `ToString` shows only the
        /// inner pattern.
        /// </summary>
        private class BindingTypeMatcher : ObjectPattern
        {
            private readonly ObjectPattern _pattern;
            private readonly IEnumerable<Tuple<string, Type>> _expectedBindingTypes;

            public BindingTypeMatcher(ObjectPattern pattern, IEnumerable<Tuple<string, Type>> expectedBindingTypes)
            {
                _pattern = pattern;
                _expectedBindingTypes = expectedBindingTypes;
            }

            public override string ToString()
            {
                return _pattern.ToString();
            }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                // The inner pattern matches first, with the incoming bindings passed through.
                var result = _pattern.MatchImpl(obj, bindings);
                if (result.Failed)
                    return result;
                // Any binding whose value is not an instance of the expected type fails the whole
                // match, and `IsInstanceOfType` is false for null, so a missing or null binding
                // fails too. For [("n", Int32)], n bound to "5" gives `Failure` while n bound to 5
                // passes.
                return _expectedBindingTypes.Any(
                    pair => !pair.Item2.IsInstanceOfType(result.Get(pair.Item1))) ? MatchResults.Failure : result;
            }
        }
    }

    /// <summary>
    /// Rules here take and return `CE` with no context. The pattern-maker `Add` overloads build
    /// `RewriteRule` instances through the private `Add` below rather than through
    /// `RewriteRule.Create`.
    /// </summary>
    public class RewriteRuleCollection : ExpressionRewriterBase, IEnumerable<RewriteRule>
    {
        private readonly List<RewriteRule> _productions = new List<RewriteRule>();

        /// <summary>
        /// Five-argument function delegate, used as the rewriter type of the four-variable `Add`
        /// overload.
        /// </summary>
        public delegate TResult Func5<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

        public void Add(RewriteRule rule)
        {
            _productions.Add(rule);
        }

        public void Add(Func<ObjectPattern> patternMaker, Func<CE, CE> rewriter)
        {
            Add(patternMaker(), (r, oldExpr) => rewriter(oldExpr), rewriter);
        }

        public void Add<T1>(Func<Variable<T1>, ObjectPattern> patternMaker, Func<CE,T1,CE> rewriter)
        {
            // As in `RewriteRule.Create`, each `Variable` is named after the pattern maker's
            // parameter, so (x) => ... binds under "x".
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            Add(patternMaker(b1), (r, oldExpr) => rewriter(oldExpr, b1.Get(r)), rewriter);
        }

        public void Add<T1, T2>(Func<Variable<T1>, Variable<T2>, ObjectPattern> patternMaker, Func<CE,T1,T2,CE> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);

            Add(patternMaker(b1, b2), (r, oldExpr) => rewriter(oldExpr, b1.Get(r), b2.Get(r)), rewriter);
        }

        public void Add<T1, T2, T3>(Func<Variable<T1>, Variable<T2>, Variable<T3>, ObjectPattern> patternMaker,
            Func<CE,T1,T2,T3,CE> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);
            var b3 = new Variable<T3>(paramNames[2]);

            Add(patternMaker(b1, b2, b3), (r, oldExpr) => rewriter(oldExpr, b1.Get(r), b2.Get(r), b3.Get(r)), rewriter);
        }

        public void Add<T1, T2, T3, T4>(Func<Variable<T1>, Variable<T2>, Variable<T3>, Variable<T4>, ObjectPattern> patternMaker,
            Func5<CE,T1,T2,T3,T4,CE> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);
            var b3 = new Variable<T3>(paramNames[2]);
            var b4 = new Variable<T4>(paramNames[3]);

            Add(patternMaker(b1, b2, b3, b4),
                (r, oldExpr) => rewriter(oldExpr, b1.Get(r), b2.Get(r), b3.Get(r), b4.Get(r)), rewriter);
        }

        /// <summary>
        /// Shared tail of the typed overloads. The description closure captures the pattern and the
        /// original rewriter, and a null pattern prints as an empty prefix through the
        /// null-conditional call.
        /// </summary>
        private void Add(ObjectPattern pattern, Func<MatchResults, CE, CE> genericRewriter, Delegate rewriter)
        {
            Add(new RewriteRule(pattern, genericRewriter, () => pattern?.ToString() + " => " + RewriteRule.MakeRewriterDescription(rewriter)));
        }

        public IEnumerator<RewriteRule> GetEnumerator()
        {
            return _productions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Applies the base step, then every rule once, in insertion order, each to the previous
        /// rule's output. A rule whose pattern fails passes the form through unchanged. With rules
        /// A then B, whatever B produces is not offered back to A in this call.
        /// </summary>
        protected override object MaybeRewriteForm(object form)
        {
            var newForm = base.MaybeRewriteForm(form);
            foreach (var rule in _productions)
            {
                newForm = rule.ApplyToForm(newForm);
            }
            return newForm;
        }
    }
}

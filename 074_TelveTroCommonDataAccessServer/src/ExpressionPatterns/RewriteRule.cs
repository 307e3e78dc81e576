/*
 * Pairs an object pattern with a rewriter delegate. `Apply` and `TryApply` match the input and, on
 * success, pass the bindings, the input and a context to the rewriter. The typed `Create`
 * overloads name each pattern `Variable` after the matching parameter of the pattern-maker lambda,
 * and hand the rewriter the values bound for those `Variable`s. The non-generic `RewriteRule`
 * fixes the types to `CE` with a null context. It adds `Apply` and `ApplyToForm`, which return the
 * original object when the rewriter leaves `Data` unchanged. Display text is built lazily on the
 * first `ToString`.
 */
using System;
using System.Globalization;
using System.Linq;
using CE = TelveTro.Common.DataService.Expression;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    public class RewriteRule<InputType,ContextType,ResultType>
    {
        internal RewriteRule(ObjectPattern pattern, RewriterDelegate rewriter, Func<string> displayString)
        {
            Pattern = pattern;
            Rewriter = rewriter;

            // `Lazy` defers building the description, which uses reflection, until `ToString`
            // first asks for it.
            _displayString = new Lazy<string>(displayString);
        }

        /// <summary>
        /// Produces text of the shape "pattern =&gt; f(Int32 n, Object context)", listing every
        /// rewriter parameter after the first, so the context parameter appears too.
        /// </summary>
        internal RewriteRule(ObjectPattern pattern, RewriterDelegate genericRewriter, Delegate rewriter)
            : this(pattern, genericRewriter, () => string.Format(CultureInfo.InvariantCulture, "{0} => {1}", pattern, RewriteRule.MakeRewriterDescription(rewriter)))
        { }

        /// <summary>
        /// Takes an already built pattern, unlike the public overloads, which call a pattern maker.
        /// </summary>
        internal static RewriteRule<InputType, ContextType, ResultType> Create(ObjectPattern pattern,
            Func<InputType, ContextType, ResultType> rewriter)
        {
            return new RewriteRule<InputType, ContextType, ResultType>(pattern, (r, oldExpr, context) => rewriter(oldExpr, context), rewriter);
        }

        public static RewriteRule<InputType, ContextType, ResultType> Create(Func<ObjectPattern> patternMaker, Func<InputType,ContextType,ResultType> rewriter)
        {
            return new RewriteRule<InputType, ContextType, ResultType>(patternMaker(), (r, oldExpr, context) => rewriter(oldExpr, context), rewriter);
        }

        public static RewriteRule<InputType, ContextType, ResultType> Create<T1>(Func<Variable<T1>, ObjectPattern> patternMaker, Func<InputType,T1,ContextType,ResultType> rewriter)
        {
            // Names come from the pattern-maker lambda, not the rewriter. For (n) => ... the
            // `Variable` is named "n", and `b1.Get(r)` later reads what the match bound for that
            // same `Variable` object.
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            return new RewriteRule<InputType, ContextType, ResultType>(patternMaker(b1), (r, oldExpr, context) => rewriter(oldExpr, b1.Get(r), context), rewriter);
        }

        public static RewriteRule<InputType, ContextType, ResultType> Create<T1, T2>(Func<Variable<T1>, Variable<T2>, ObjectPattern> patternMaker, Func<InputType,T1,T2,ContextType,ResultType> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);

            return new RewriteRule<InputType, ContextType, ResultType>(patternMaker(b1, b2), (r, oldExpr, context) => rewriter(oldExpr, b1.Get(r), b2.Get(r), context), rewriter);
        }

        public static RewriteRule<InputType, ContextType, ResultType> Create<T1, T2, T3>(Func<Variable<T1>, Variable<T2>, Variable<T3>, ObjectPattern> patternMaker, Func<InputType,T1,T2,T3,ContextType,ResultType> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);
            var b3 = new Variable<T3>(paramNames[2]);

            return new RewriteRule<InputType, ContextType, ResultType>(patternMaker(b1, b2, b3), (r, oldExpr, context) => rewriter(oldExpr, b1.Get(r), b2.Get(r), b3.Get(r), context), rewriter);
        }

        public static RewriteRule<InputType, ContextType, ResultType> Create<T1, T2, T3, T4>(Func<Variable<T1>, Variable<T2>, Variable<T3>, Variable<T4>, ObjectPattern> patternMaker,Func<InputType,T1,T2,T3,T4,ContextType,ResultType> rewriter)
        {
            var paramNames = patternMaker.Method.GetParameters().Select(x => x.Name).ToArray();
            var b1 = new Variable<T1>(paramNames[0]);
            var b2 = new Variable<T2>(paramNames[1]);
            var b3 = new Variable<T3>(paramNames[2]);
            var b4 = new Variable<T4>(paramNames[3]);

            return new RewriteRule<InputType, ContextType, ResultType>(patternMaker(b1, b2, b3, b4),
                (r, oldExpr, context) => rewriter(oldExpr, b1.Get(r), b2.Get(r), b3.Get(r), b4.Get(r), context), rewriter);
        }

        public override string ToString()
        {
            return _displayString.Value;
        }

        /// <summary>
        /// Leaves result untouched when the pattern fails, so the caller's prior value survives.
        /// Returns true only after the rewriter has run.
        /// </summary>
        public bool TryApply(InputType input, ContextType context, ref ResultType result)
        {
            var m = Pattern.Match(input);
            if (m.Failed)
                return false;
            result = Rewriter(m, input, context);
            return true;
        }

        /// <summary>
        /// Unlike `TryApply`, a failed match yields the supplied default instead of a flag.
        /// </summary>
        public ResultType Apply(InputType input, ContextType context, ResultType defaultResult)
        {
            var m = Pattern.Match(input);
            return m.Failed ? defaultResult : Rewriter(m, input, context);
        }

        public delegate ResultType RewriterDelegate(MatchResults results, InputType input, ContextType context);

        internal ObjectPattern Pattern { get; private set; }
        internal RewriterDelegate Rewriter { get; private set; }

        private readonly Lazy<string> _displayString;
    }

    public class RewriteRule : RewriteRule<CE, object, CE>
    {
        /// <summary>
        /// The wrapped rewriter ignores the context, which this class always passes as null.
        /// </summary>
        public RewriteRule(ObjectPattern pattern, Func<MatchResults, CE, CE> rewriter, Func<string> description)
            : base(pattern, (results, input, context) => rewriter(results, input), description)
        { }

        /// <summary>
        /// Matches on `input.Data` rather than on input itself. If the rewriter returns a `CE`
        /// whose `Data` is == to the old one, the original input object is returned instead of the
        /// new wrapper.
        /// </summary>
        public CE Apply(CE input)
        {
            var m = Pattern.Match(input.Data);
            if (m.Failed)
                return input;
            var result = Rewriter(m, input, null);
            return input.Data == result.Data ? input : result;
        }

        /// <summary>
        /// Works on a bare form: wraps it in a new `CE` for the rewriter and unwraps `result.Data`.
        /// It returns the original form when that `Data` compares == to it, and returns form as is
        /// when the match fails.
        /// </summary>
        public object ApplyToForm(object form)
        {
            var m = Pattern.Match(form);
            if (m.Failed)
                return form;
            var result = Rewriter(m, new CE(form), null);
            return form == result.Data ? form : result.Data;
        }

        /// <summary>
        /// Skips the first parameter, the input, and lists the rest as type name and parameter
        /// name. A rewriter (CE e, Int32 n) yields "f(Int32 n)".
        /// </summary>
        public static string MakeRewriterDescription(Delegate rewriter)
        {
            return "f(" +
                   string.Join(", ", rewriter.Method.GetParameters().Skip(1).Select(x => x.ParameterType.Name + " " + x.Name).ToArray()) + ")";
        }
    }
}

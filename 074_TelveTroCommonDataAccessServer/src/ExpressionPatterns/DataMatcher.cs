/*
 * Builds composable patterns that test objects and sequences and collect named bindings, with a
 * structural equality used wherever a pattern compares values. Object patterns (anything,
 * constant, predicate, or, and, sequence) pass a bindings value through MatchImpl and return
 * bindings or MatchResults.Failure. Each pattern checks for an already failed input first, so a
 * failure flows through unchanged. A sequence pattern links its segment patterns into a chain in
 * which each segment matches a prefix and hands the remainder to the next. Back references read a
 * value bound earlier under a name, so the referenced capture must come before the reference in
 * the pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    public static class DataMatcher
    {
        /// <summary>
        /// Two values are equal if Object.Equals holds, or if both are enumerable and yield the
        /// same number of items with each pair equal by this same test, applied recursively. For
        /// example, a List of 1,2 equals an int array of 1,2. A string equals a char list with the
        /// same characters, since strings are enumerable. If the values are not Object.Equals and
        /// either one is not enumerable, they are unequal.
        /// </summary>
        public static bool IsomorphicallyEqual(object a, object b)
        {
            if (Object.Equals(a, b))
                return true;

            if (!(a is System.Collections.IEnumerable aa))
                return false;

            if (!(b is System.Collections.IEnumerable bb))
                return false;

            var xa = aa.GetEnumerator();
            var xb = bb.GetEnumerator();
            // Generic enumerators are disposable; for non-generic ones the as-cast gives null,
            // which using accepts without doing anything.
            using (xa as IDisposable)
            {
                using (xb as IDisposable)
                {
                    while (xa.MoveNext())
                    {
                        // b ran out while a still has items, so b is shorter.
                        if (!xb.MoveNext())
                            return false;

                        if (!IsomorphicallyEqual(xa.Current, xb.Current))
                            return false;
                    }
                    // a is exhausted, so the sequences are equal only if b is exhausted too.
                    return !xb.MoveNext();
                }
            }
        }

        /// <summary>
        /// Matches any object that is IsomorphicallyEqual to the value already bound under name in
        /// the bindings reached so far; it prints as "&lt;name".
        /// </summary>
        public static ObjectPattern MatchPrevious(string name)
        {
            return new Predicate(Anything, (x, r) => IsomorphicallyEqual(x, r.Get(name)), StringFormatter.Format("<{0}", name));
        }
        
        /// <summary>
        /// Segment counterpart of MatchPrevious: matches a run of items equal to an earlier segment
        /// capture with this name.
        /// </summary>
        public static SegmentPattern MatchPreviousSegment(string name)
        {
            return new SegmentBackReference(name);
        }

        /// <summary>
        /// Returns the same shared instance on every call; it prints as "_".
        /// </summary>
        public static ObjectPattern Anything => Any.Instance;

        public static ObjectPattern Constant(object constant)
        {
            return new Atom(constant);
        }

        private class Any : ObjectPattern
        {
            // singleton
            private Any() { }

            public static readonly Any Instance = new Any();

            /// <summary>
            /// Accepts every object and binds nothing, returning the incoming bindings as they are,
            /// even when they have already failed.
            /// </summary>
            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                return bindings;
            }

            public override string ToString() { return "_"; }
        }

        internal class Atom : ObjectPattern
        {
            private readonly object _value;

            public Atom(object value) { _value = value; }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                if (bindings.Failed)
                    return bindings;
                // Succeeds with the bindings unchanged when the stored value and the object are
                // structurally equal; a constant never adds a binding.
                return IsomorphicallyEqual(_value, obj) ? bindings : MatchResults.Failure;
            }

            public override string ToString() { return _value.ToString(); }
        }

        public static ObjectPattern Enumerable(params SegmentPattern[] patterns)
        {
            return new EnumerablePat(patterns);
        }

        public static ObjectPattern MatchAny(params ObjectPattern[] patterns)
        {
            return new MatchOr(patterns);
        }

        public static ObjectPattern MatchAll(params ObjectPattern[] patterns)
        {
            return new MatchAnd(patterns);
        }

        /// <summary>
        /// Runs the inner pattern first, then the test function on the object and the bindings that
        /// pattern produced, so the test can read names the inner pattern has just bound. A null
        /// test makes it act like the inner pattern alone.
        /// </summary>
        internal class Predicate : ObjectPattern
        {
            private readonly ObjectPattern _pattern;
            private readonly Func<object, MatchResults, bool> _predicate;
            private readonly string _description;

            public Predicate(ObjectPattern pattern, Func<object, MatchResults, bool> predicate, string description)
            {
                _pattern = pattern;
                _predicate = predicate;
                _description = description;
            }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                if (bindings.Failed)
                    return bindings;
                var r = _pattern.Match(obj, bindings);
                if (r.Failed)
                    return r;
                return (_predicate != null && !_predicate(obj, r)) ? MatchResults.Failure : r;
            }

            public override string ToString() { return _description; }
        }

        /// <summary>
        /// Tries the alternatives in order, each from the same starting bindings, and keeps the
        /// first success; bindings from failed alternatives are dropped. With no alternatives it
        /// fails.
        /// </summary>
        private class MatchOr : ObjectPattern
        {
            private readonly ObjectPattern[] _patterns;

            public MatchOr(ObjectPattern[] patterns)
            {
                _patterns = patterns;
            }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                if (bindings.Failed)
                    return bindings;
                foreach (var p in _patterns)
                {
                    var r = p.Match(obj, bindings);
                    if (r.Succeeded)
                        return r;
                }
                return MatchResults.Failure;
            }

            public override string ToString()
            {
                // Prints, for example, "(?or _ 5)" for an alternative between anything and the
                // constant 5.
                return _patterns.Aggregate<ObjectPattern, string>("(?or", (s, x) => s + " " + x) + ")";
            }
        }

        /// <summary>
        /// Feeds each pattern the bindings produced by the one before, so later patterns can see
        /// earlier captures; it stops at the first failure. With no patterns it returns the
        /// incoming bindings.
        /// </summary>
        private class MatchAnd : ObjectPattern
        {
            private readonly ObjectPattern[] _patterns;

            public MatchAnd(ObjectPattern[] patterns)
            {
                _patterns = patterns;
            }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                if (bindings.Failed)
                    return bindings;
                foreach (var p in _patterns)
                {
                    bindings = p.Match(obj, bindings);
                    if (bindings.Failed)
                        return bindings;
                }
                return bindings;
            }

            public override string ToString()
            {
                return _patterns.Aggregate<ObjectPattern, string>("(?and", (s, x) => s + " " + x) + ")";
            }
        }

        private class EnumerablePat : ObjectPattern
        {
            private readonly SegmentPattern _pattern;

            public EnumerablePat(IEnumerable<SegmentPattern> patterns)
            {
                // Folds the segment list from its end into a right-nested chain. For segments s1,
                // s2, s3 this gives FirstThenRest(s1, FirstThenRest(s2, FirstThenRest(s3, null))).
                // An empty list leaves null.
                _pattern = patterns.Reverse().Aggregate<SegmentPattern, SegmentPattern>(null, (x, y) => new FirstThenRest(y, x));
            }

            protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
            {
                if (bindings.Failed)
                    return bindings;
                if (!(obj is System.Collections.IEnumerable e))
                    return MatchResults.Failure;
                // With no segments, only an empty sequence matches.
                if (_pattern == null)
                    return e.Cast<object>().Any() ? MatchResults.Failure : bindings;
                // At the top level there is no outer continuation and no segment name; the chain
                // carries its own rest.
                return _pattern.MatchThisAndRest(null, e.Cast<object>(), bindings, null);
            }

            public override string ToString() { return "(" + (_pattern == null ? "" : _pattern.ToListElementString()) + ")"; }
        }

        private class SegmentBackReference : SegmentPattern
        {
            private readonly string _name;

            /// <summary>
            /// Adapts IsomorphicallyEqual so that SequenceEqual compares items structurally.
            /// </summary>
            private class Helper : IEqualityComparer<object>
            {
                public bool Equals(object x, object y) { return IsomorphicallyEqual(x, y); }

                public int GetHashCode(object obj) { return obj.GetHashCode(); }
            }

            public SegmentBackReference(string name)
            {
                _name = name;
            }

            internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, IEnumerable<object> rest,
                MatchResults bindings,
                string segmentName)
            {
                if (bindings.Failed)
                    return bindings;
                // Throws ArgumentException if the name is unbound or is bound to something that is
                // not an IEnumerable<object>.
                var previousItems = GetPreviousItems(bindings);
                var len = previousItems.Count();
                // Fewer remaining items than the earlier capture holds rules out a match, so this
                // fails early.
                if (len > rest.Count())
                    return MatchResults.Failure;

                // Example: with an earlier capture (a b) and remaining items (a b c), the first
                // two items match. The remaining (c) then goes to restPattern, with the two
                // matched items bound under segmentName.
                return !rest.Take(len).SequenceEqual(previousItems, new Helper()) ? MatchResults.Failure : 
                    MatchRest(restPattern, rest.Skip(len), bindings.Add(segmentName, rest.Take(len)));
            }

            private IEnumerable<object> GetPreviousItems(MatchResults bindings)
            {
                return bindings.Get(_name) is IEnumerable<object> previousItems ? previousItems : 
                    throw new ArgumentException(StringFormatter.Format("Referenced capture name \"{0}\"either not matched or not a segment.", _name));
            }

            internal override string ToListElementString() { return StringFormatter.Format("{{<{0}}}", _name); }
        }

        /// <summary>
        /// One link of a segment chain. _first matches a prefix and receives _rest as the pattern
        /// for what follows, so each segment decides how much it consumes before handing on. A null
        /// _rest ends the chain.
        /// </summary>
        internal class FirstThenRest : SegmentPattern
        {
            private readonly SegmentPattern _first;
            private readonly SegmentPattern _rest;

            public FirstThenRest(SegmentPattern first, SegmentPattern rest)
            {
                _first = first ?? throw new ArgumentNullException(nameof(first));

                _rest = rest;
            }

            internal override MatchResults MatchThisAndRest(SegmentPattern restPattern, IEnumerable<object> rest,
                MatchResults bindings, string segmentName)
            {
                // The chain carries its own continuation, so an outer one is rejected rather than
                // silently ignored.
                return restPattern != null
                    ? throw new InvalidOperationException("Not expecting an external restPattern in FirstThenRest.MatchThisAndRest().")
                    : _first.MatchThisAndRest(_rest, rest, bindings, segmentName);
            }

            internal override string ToListElementString()
            {
                return _first.ToListElementString() + (_rest == null ? "" : " " + _rest.ToListElementString());
            }

            /// <summary>
            /// Builds a new chain with pattern appended at the end and rebuilds each link on the
            /// way, leaving this chain unchanged; for example, (s1 s2).Then(s3) gives (s1 s2 s3).
            /// </summary>
            public override SegmentPattern Then(SegmentPattern pattern)
            {
                return _rest != null
                    ? new FirstThenRest(_first, _rest.Then(pattern))
                    : new FirstThenRest(_first, new FirstThenRest(pattern, null));
            }
        }
    }
}

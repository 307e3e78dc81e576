/*
 * Matches an object, usually a nested SingleList, against a pattern that is parsed once from text.
 * The result is a MatchResults value that holds either variable bindings or a failure.
 * MatchPattern recurses in a fixed order: first a ?-headed operator list or a ?-variable, then an
 * element-by-element walk of list against list, and last a plain Equals test. Inside a list walk,
 * shorthand symbols such as ?x*, ?x+ and ?x? consume a variable number of input elements, as do
 * lists headed by a segment operator, and the matcher backtracks over the segment length. Bindings
 * are passed along as MatchResults values, and each alternative or backtracking attempt starts
 * again from the bindings it held before. Subclasses supply the named predicates for ?if and
 * ?satisfies by overriding Satisfies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    /// <summary>
    /// This class may be used to match a list or tree of objects against a pattern. 
    /// </summary>
    public class SingleListMatcher : ObjectPattern
    {
        /// <summary>
        /// Registers the single-element operators under their ?-symbols, then parses the pattern
        /// text once, so one matcher can be reused for many inputs. Each dictionary entry is a
        /// delegate bound to this instance, because MatchAnd, MatchOr and MatchSatisfies recurse
        /// through instance methods and through any Satisfies override.
        /// </summary>
        public SingleListMatcher(string patternAsString)
            : base()
        {
            _singleMatchers = new Dictionary<Symbol, Func<SingleList, object, MatchResults, MatchResults>>()
            {
                { _matchAnyObject, MatchAnyObject },
                { _matchAnd, MatchAnd },
                { _matchOr, MatchOr },
                { _matchType, MatchType }, 
                { _matchBackRef, MatchBackReference },
                { _matchSatisfies, MatchSatisfies },
            };

            // The reader is one static instance shared by every matcher, so the lock keeps
            // constructors on different threads from using it at the same time.
            lock(_sync)
                _pattern = _reader.ReadFromString(patternAsString, true);

            // The display text is built only on the first ToString call.
            _displayString = new Lazy<string>(() => _pattern.ToString());
        }

        /// <summary>
        /// Predicate hook for (?satisfies ...) and ((?if ...) ...). The base version throws for
        /// every name, so a subclass must override it and return true to accept. inputs holds
        /// argument values looked up from the current bindings, with null for unbound names; for
        /// ?satisfies the matched element comes first.
        /// </summary>
        protected virtual bool Satisfies(string predicateName, object[] inputs)
        {
            throw new InvalidOperationException(string.Format(Translate.DeveloperInfo("Unknown pattern predicate \"{0}\"."), predicateName));
        }

        private static readonly object _sync = new object();

        private static readonly SingleListReader _reader = new SingleListReader();

        /// <summary>
        /// Splits segment shorthand symbols: group 1 is the variable name and group 2 the
        /// quantifier, which is *, + or ?, optionally followed by ? for a shortest-first match.
        /// Group 1 is lazy, so a trailing ? goes to the quantifier: "?rest+?" gives "rest" and
        /// "+?", not "rest+" and "?". A bare "?x" has no quantifier and does not match.
        /// </summary>
        private static readonly Regex _segOpRegex = new Regex(@"^\?(.*?)([*+?]\??)$", RegexOptions.Compiled);

        /// <summary>
        /// A result that has already failed short-circuits here. The ?? chain tries operator or
        /// variable patterns first, then list against list, and falls back to Equals only when both
        /// of those decline by returning null.
        /// </summary>
        private MatchResults MatchPattern(object pattern, object input, MatchResults results = default(MatchResults))
        {
            if (results.Failed)
                return MatchResults.Failure;
            
            return 
                MaybeMatchObjectPattern(pattern, input, results) 
                ?? MaybeMatchListPattern(pattern, input, results)
                ?? MatchObject(pattern, input, results);
        }

        /// <summary>
        /// Returns null to decline. A list pattern is handled here only when it is headed by a
        /// registered operator symbol; any other list, including one headed by an unregistered
        /// ?-symbol, falls through to the list walk. A bare symbol ?x binds the name "x" to the
        /// whole input.
        /// </summary>
        private MatchResults? MaybeMatchObjectPattern(object pattern, object input, MatchResults results)
        {
            var subpattern = pattern as SingleList;
            if (subpattern != null)
            {
                if (subpattern.IsEmpty())
                    return null;

                var firstElement = subpattern.First as Symbol;
                if (firstElement == null || !firstElement.Name.StartsWith("?"))
                    return null;

                Func<SingleList, object, MatchResults, MatchResults> singleMatcher;
                if (_singleMatchers.TryGetValue(firstElement, out singleMatcher))
                    return singleMatcher(subpattern.Rest, input, results);
                else
                    return null;
            }
            else
            {
                var singlePatternSym = pattern as Symbol;

                if (singlePatternSym == null || !singlePatternSym.Name.StartsWith("?"))
                    return null;

                var name = singlePatternSym.Name.Substring(1); // remove leading '?'
                return results.Add(name, input);
            }
        }

        /// <summary>
        /// Resolves predicate arguments to their bound values by each symbol's name as written,
        /// yielding null for unbound names. Evaluation is deferred, so the exception for a
        /// non-symbol argument surfaces only when the caller enumerates the sequence, which here
        /// happens through ToArray.
        /// </summary>
        private static IEnumerable<object> PredicateArgValues(IEnumerable<object> args, MatchResults results)
        {
            foreach (var arg in args)
            {
                var argVar = arg as Symbol;
                if (argVar == null)
                    throw new InvalidOperationException(Translate.DeveloperInfo("Predicate argument must be a name: ") + ((arg == null) ? null : arg.ToString()));

                object value;
                yield return (results.TryGet(argVar.Name, out value) ? value : null);
            }
        }

        /// <summary>
        /// Declines unless both sides are lists, so a list pattern matched against a non-list input
        /// ends in MatchObject's Equals test.
        /// </summary>
        private MatchResults? MaybeMatchListPattern(object pattern, object input, MatchResults results)
        {
            var patternList = pattern as SingleList;
            if (patternList == null)
                return null;

            var inputList = input as SingleList;
            if (inputList == null)
                return null;

            return MatchListPattern(patternList, inputList, results);
        }

        /// <summary>
        /// Leaf comparison that delegates to the pattern's Equals; on success the bindings pass
        /// through unchanged.
        /// </summary>
        private static MatchResults MatchObject(object pattern, object input, MatchResults results)
        {
            if (!pattern.Equals(input))
                return MatchResults.Failure;

            return results;
        }
        
        /// <summary>
        /// Walks the pattern and the input in step. A segment at the pattern head takes over
        /// matching of the whole remainder, so its result is returned directly. Segment detection
        /// comes before the empty-input check so that zero-length segments can still match at the
        /// end of the input. An empty pattern matches only an empty input.
        /// </summary>
        private MatchResults MatchListPattern(SingleList pattern, SingleList input, MatchResults results)
        {
            while (true)
            {
                if (pattern.IsEmpty())
                {
                    if (input.IsEmpty())
                        return results;
                    return MatchResults.Failure;
                }
            
                var segmentResults = MaybeMatchSegmentPattern(pattern, input, results);
                if (segmentResults != null)
                    return (MatchResults)segmentResults;
            
                if (input.IsEmpty())
                    return MatchResults.Failure;

                var elementResults = MatchPattern(pattern.First, input.First, results);

                if (elementResults.Failed)
                    return MatchResults.Failure;
                results = elementResults;

                pattern = pattern.Rest;
                input = input.Rest;
            }
        }

        /// <summary>
        /// Recognizes two segment forms at the pattern head. One is a list headed by a ?-symbol,
        /// such as ((?* x pat) ...), whose remaining items are the arguments. The other is a
        /// shorthand symbol such as ?x*, which becomes operator ?* with argument list (x). An
        /// operator that MatchSegmentPattern does not know yields null, so (?or a b) at the head is
        /// matched as a single element instead.
        /// </summary>
        private MatchResults? MaybeMatchSegmentPattern(SingleList pattern, SingleList input, MatchResults results)
        {
            if (pattern == null || pattern.IsEmpty())
                return null;

            var firstElementAsSubpattern = pattern.First as SingleList;

            if (firstElementAsSubpattern != null && !firstElementAsSubpattern.IsEmpty())
            {
                // segment operation with arguments
                var firstElement = firstElementAsSubpattern.First as Symbol;

                if (firstElement == null || !firstElement.Name.StartsWith("?"))
                    return null;

                return MatchSegmentPattern(firstElement, firstElementAsSubpattern.Rest, pattern.Rest, input, results);
            }

            var firstElementAsSymbol = pattern.First as Symbol;

            if (firstElementAsSymbol == null)
                return null;

            var elementMatch = _segOpRegex.Match(firstElementAsSymbol.Name);

            if (!elementMatch.Success)
                return null;

            // Restores the ? prefix so the shorthand and list forms reach the same switch cases.
            var segmentOp = Symbol.Intern("?" + elementMatch.Groups[2].Value);
            var arg = Symbol.Intern(elementMatch.Groups[1].Value);

            return MatchSegmentPattern(segmentOp, SingleList.Make(arg), pattern.Rest, input, results);
        }
        
        /// <summary>
        /// Maps each operator to quantifier bounds: * means 0 or more, + means 1 or more and ?
        /// means 0 or 1. A trailing ? selects the shortest-first search instead of longest-first.
        /// ?=* and ?if are reachable only in list form, since the regex cannot produce them. A null
        /// result means the head is not a segment.
        /// </summary>
        private MatchResults? MatchSegmentPattern(Symbol segmentOp, SingleList args, SingleList followingPatternList, SingleList input, MatchResults results)
        {
            switch (segmentOp.Name)
            {
                case "?*":
                    return MatchMaximalSegment(args, followingPatternList, input, results, 0);
        
                case "?+":
                    return MatchMaximalSegment(args, followingPatternList, input, results, 1);
        
                case "??":
                    return MatchMaximalSegment(args, followingPatternList, input, results, 0, 1);
        
                case "?*?":
                    return MatchMinimalSegment(args, followingPatternList, input, results, 0);
        
                case "?+?":
                    return MatchMinimalSegment(args, followingPatternList, input, results, 1);
        
                case "???":
                    return MatchMinimalSegment(args, followingPatternList, input, results, 0, 1);
        
                case "?=*":
                    return MatchSegmentBackreference(args, followingPatternList, input, results);
        
                case "?if":
                    return MatchIfSegment(args, followingPatternList, input, results);
        
                default:
                    return null;
            }
        }

        /// <summary>
        /// A zero-width test: the predicate sees the bindings made so far and consumes no input,
        /// and on success matching resumes with the rest of the pattern at the same position. The
        /// first argument must be a symbol, or the cast throws.
        /// </summary>
        private MatchResults? MatchIfSegment(SingleList args, SingleList followingPatternList, SingleList inputList, MatchResults results)
        {
            var predicateName = (Symbol)args.First;
            var predicateArgs = args.Rest;
        
            if (!Satisfies(predicateName.Name, PredicateArgValues(predicateArgs, results).ToArray()))
                return MatchResults.Failure;

            return MatchListPattern(followingPatternList, inputList, results);
        }
        
        /// <summary>
        /// Matches the exact sequence previously bound to a list variable, then continues matching
        /// after it. Unlike (?= x), an unbound variable or a non-list binding throws instead of
        /// failing the match.
        /// </summary>
        private MatchResults? MatchSegmentBackreference(SingleList args, SingleList followingPatternList, SingleList inputList, MatchResults results)
        {
            if (args.IsEmpty())
                throw new ArgumentException(Translate.DeveloperInfo("Missing argument for \"=*\" pattern operation."));
        
            var backRefVarSym = args.First as Symbol;
        
            if (backRefVarSym == null)
                throw new ArgumentNullException(Translate.DeveloperInfo("Expected variable name argument for \"-*\" pattern operator: ") + (args.First)?.ToString());
        
            object bindingValue;
            if (!results.TryGet(backRefVarSym.Name, out bindingValue))
                throw new ArgumentNullException(Translate.DeveloperInfo("Pattern variable must be bound where referenced: ") + backRefVarSym);

            var boundListValue = bindingValue as SingleList;
            if (boundListValue == null)
                throw new ArgumentNullException(Translate.DeveloperInfo("Pattern variable must be bound to a list: ") + backRefVarSym);
        
            SingleList remainingInput = inputList;
            foreach (var obj in boundListValue)
            {
                if (remainingInput.IsEmpty())
                    return MatchResults.Failure;
                // Elements are compared with Equals only; anything pattern-like inside the bound
                // list is not interpreted.
                if (MatchObject(obj, remainingInput.First, results).Failed)
                    return MatchResults.Failure;
                remainingInput = remainingInput.Rest;
            }
        
            return MatchListPattern(followingPatternList, remainingInput, results);
        }
        
        /// <summary>
        /// Greedy segment. It first measures the longest run of input elements that the optional
        /// element pattern accepts, capped at maxLength, then tries the rest of the pattern after
        /// each length from that run down to minLength. Example: (?x* b ?y*) against (a b c b)
        /// fails with x = (a b c b), then succeeds with x = (a b c) and y = ().
        /// </summary>
        private MatchResults MatchMaximalSegment(SingleList args, SingleList followingPatternList, SingleList inputList, MatchResults results, int minLength, int maxLength = int.MaxValue)
        {
            Symbol variableSym;
            MaybePopVariableNameArg(ref args, out variableSym);
        
            object pattern = null;
            // Any argument after the variable is a single element pattern. When ?_ is the
            // variable, the segment is still tested but not bound.
            if (!args.IsEmpty())
            {
                pattern = args.First;
                if (variableSym == _matchAnyObject)
                    variableSym = null;
            }
            
            int lengthMatched = 0;
        
            // Without an element pattern every element qualifies, so this only counts the input
            // length up to maxLength. Checking after the increment keeps the count from exceeding
            // the cap.
            if (pattern == null)
            {
                for (SingleList inputScanner = inputList; !inputScanner.IsEmpty(); inputScanner = inputScanner.Rest)
                {
                    ++lengthMatched;
                    if (lengthMatched == maxLength)
                        break;
                }
            }
            else
            {
                var inputScanner = inputList;
                // Each element is tested against the element pattern using the outer bindings, and
                // any bindings those tests make are not kept.
                while (!inputScanner.IsEmpty() && MatchPattern(pattern, inputScanner.First, results).Succeeded)
                {
                    inputScanner = inputScanner.Rest;
                    ++lengthMatched;
                    if (lengthMatched == maxLength)
                        break;
                }
            }
        
            // If fewer elements qualify than the minimum, no segment length can work.
            if (lengthMatched < minLength)
                return MatchResults.Failure;
        
            SingleList segment;
        
            if (variableSym != null)
            {
                // Each retry shortens the bound segment in place by one cell instead of rebuilding
                // it, then binds the variable to it again.
                segment = inputList.Take(lengthMatched).ToSingleList();
                while (true)
                {
                    var inputToMatch = inputList.Skip(lengthMatched);
                    var resultsWithSegmentVariable = results.Add(variableSym.Name, segment);
        
                    var tailMatchResults = MatchListPattern(followingPatternList, inputToMatch, resultsWithSegmentVariable);
        
                    if (tailMatchResults.Succeeded)
                        return tailMatchResults;
        
                    // Every length between minLength and the measured run consists only of
                    // accepted elements, so stopping at minLength covers every candidate.
                    if (lengthMatched == minLength)
                        return MatchResults.Failure; // exhausted all options

                    --lengthMatched;
                    segment = segment.ButLastDestructively(1);
                }
            }
        
            // The same descent as above, without binding a variable.
            while (true)
            {
                var inputToMatch = inputList.Skip(lengthMatched);

                var tailMatchResults = MatchListPattern(followingPatternList, inputToMatch, results);
        
                if (tailMatchResults.Succeeded)
                    return tailMatchResults;

                if (lengthMatched == minLength)
                    return MatchResults.Failure; // exhausted all options
            
                --lengthMatched;
            }
        }
        
        /// <summary>
        /// Lazy segment. It starts at minLength and grows by one element after each failed attempt
        /// at the rest of the pattern. Growth stops at maxLength, at the end of the input, or at
        /// the first element the element pattern rejects. Example: (?x*? b ?y*) against (a b c b)
        /// fails with x = (), then with x = (a) the rest matches, giving y = (c b).
        /// </summary>
        private MatchResults MatchMinimalSegment(SingleList args, SingleList followingPatternList, SingleList inputList, MatchResults results, int minLength, int maxLength = int.MaxValue)
        {
            Symbol variableSym;
            MaybePopVariableNameArg(ref args, out variableSym);

            object pattern = null;
            if (!args.IsEmpty())
            {
                pattern = args.First;
                if (variableSym == _matchAnyObject)
                    variableSym = null;
            }
            
            int lengthMatched = 0;
            
            if (pattern == null)
            {
                // Without an element pattern the starting length is minLength, or the input length
                // if that is shorter, in which case the check below fails.
                for (SingleList inputScanner = inputList; !inputScanner.IsEmpty(); inputScanner = inputScanner.Rest)
                {
                    if (lengthMatched == minLength)
                        break;
                    ++lengthMatched;
                }
            }
            else
            {
                var inputScanner = inputList;
                // Only the first minLength elements are checked against the element pattern here.
                // Elements added later while growing the segment are checked as they are added.
                while (!inputScanner.IsEmpty() && lengthMatched < minLength && MatchPattern(pattern, inputScanner.First, results).Succeeded)
                {
                    inputScanner = inputScanner.Rest;
                    ++lengthMatched;
                }
            }
            
            if (lengthMatched < minLength)
                return MatchResults.Failure;
            
            SingleList segment;
            
            if (variableSym != null)
            {
                // The bound segment is grown in place by linking a new cell after its last one, so
                // each retry binds the same list again, one element longer.
                segment = inputList.Take(lengthMatched).ToSingleList();

                var remainingInput = inputList.Skip(lengthMatched);
                while (true)
                {
                    var resultsWithSegmentVariable = results.Add(variableSym.Name, segment);
                    
                    var tailMatchResults = MatchListPattern(followingPatternList, remainingInput, resultsWithSegmentVariable);
                    
                    if (tailMatchResults.Succeeded)
                        return tailMatchResults;
                    
                    // The search fails for good once the segment cannot grow: the maximum is
                    // reached, the input is used up, or the next element is rejected by the
                    // element pattern.
                    if (lengthMatched == maxLength || remainingInput.IsEmpty() || (pattern != null && MatchPattern(pattern, remainingInput.First, results).Failed))
                        return MatchResults.Failure; // exhausted all options

                    ++lengthMatched;

                    // An empty segment has no last cell to link after, so growing it needs a fresh
                    // first cell.
                    if (segment.IsEmpty())
                        segment = SingleList.Make(remainingInput.First);
                    else
                        segment.Last(1).Rest = SingleList.Make(remainingInput.First);

                    remainingInput = remainingInput.Rest;
                }
            }
            
            // Without a variable, only the position after the segment moves forward.
            var remainingInputAfterSegment = inputList.Skip(lengthMatched);
            while (true)
            {
                var tailMatchResults = MatchListPattern(followingPatternList, remainingInputAfterSegment, results);
            
                if (tailMatchResults.Succeeded)
                    return tailMatchResults;
            
                if (lengthMatched == maxLength || remainingInputAfterSegment.IsEmpty() || (pattern != null && MatchPattern(pattern, remainingInputAfterSegment.First, results).Failed))
                    return MatchResults.Failure; // exhausted all options
            
                ++lengthMatched;
                remainingInputAfterSegment = remainingInputAfterSegment.Rest;
            }
        }
        
        /// <summary>
        /// Takes the first argument, if there is one, as the variable name and advances the
        /// caller's args past it. A non-symbol first argument throws, and empty args leave
        /// variableSym null.
        /// </summary>
        private static void MaybePopVariableNameArg(ref SingleList args, out Symbol variableSym)
        {
            variableSym = null;

            if (args.IsEmpty())
                return;

            variableSym = SingleList.Pop(ref args) as Symbol;

            if (variableSym == null)
                throw new ArgumentException("Expected pattern variable name.");
        }

        /// <summary>
        /// (?_) matches anything without binding, while (?_ v) binds v to the input. Using ?_
        /// itself as the variable name throws.
        /// </summary>
        private static MatchResults MatchAnyObject(SingleList args, object input, MatchResults results)
        {
            Symbol variableSym;
            MaybePopVariableNameArg(ref args, out variableSym);

            if (variableSym == null)
                return results;

            if (variableSym == _matchAnyObject)
                throw new ArgumentException("\"_\" may not be used as a pattern variable name.");

            return results.Add(variableSym.Name, input);
        }

        /// <summary>
        /// Each alternative starts from the incoming bindings, so bindings made by a failed
        /// alternative do not reach the next one. The first success wins, and an empty list of
        /// alternatives means failure.
        /// </summary>
        private MatchResults MatchOr(SingleList args, object input, MatchResults results)
        {
            foreach (var arg in args)
            {
                var match = MatchPattern(arg, input, results);
                if (match.Succeeded)
                    return match;
            }
            return MatchResults.Failure;
        }
        
        /// <summary>
        /// Bindings flow from each subpattern into the next, so later subpatterns can refer back to
        /// earlier ones, and the loop stops at the first failure. With no subpatterns the incoming
        /// results are returned unchanged.
        /// </summary>
        private MatchResults MatchAnd(SingleList args, object input, MatchResults results)
        {
            foreach (var arg in args)
            {
                results = MatchPattern(arg, input, results);
                if (results.Failed)
                    break;
            }
            return results;
        }

        /// <summary>
        /// (?type Name) resolves the symbol's name with Type.GetType and throws when it cannot be
        /// resolved. A null input never matches, because IsInstanceOfType returns false for null.
        /// </summary>
        private static MatchResults MatchType(SingleList args, object input, MatchResults results)
        {
            if (args.IsEmpty())
                throw new ArgumentException(Translate.DeveloperInfo("Missing argument for pattern operator \"type\"."));

            var typeName = args.First as Symbol;

            if (typeName == null)
                throw new ArgumentException(Translate.DeveloperInfo("Expected type name."));

            var expectedType = Type.GetType(typeName.Name);
            if (expectedType == null)
                throw new ArgumentException(Translate.DeveloperInfo("Unrecognized type: ") + typeName);

            return (expectedType.IsInstanceOfType(input) ? results : MatchResults.Failure);
        }
        
        /// <summary>
        /// (?= x) matches when the input Equals the value already bound to x. An unbound x fails
        /// the match instead of throwing.
        /// </summary>
        private static MatchResults MatchBackReference(SingleList args, object input, MatchResults results)
        {
            var pattern = (Symbol)args.First;
            
            object value;
            if (!results.TryGet(pattern.Name, out value))
                return MatchResults.Failure;

            return (value.Equals(input) ? results : MatchResults.Failure);
        }

        /// <summary>
        /// (?satisfies pred a b) calls Satisfies with pred and the array [input, value of a, value
        /// of b].
        /// </summary>
        private MatchResults MatchSatisfies(SingleList args, object input, MatchResults results)
        {
            var predicate = (Symbol)args.First;
            var predicateArgs = args.Rest;
            
            var inputAndPredicateArgs = (new[] { input }).Concat(PredicateArgValues(predicateArgs, results)).ToArray();

            return (Satisfies(predicate.Name, inputAndPredicateArgs) ? results : MatchResults.Failure);
        }

        public override string ToString()
        {
            return _displayString.Value;
        }
        
        /// <summary>
        /// Entry point from ObjectPattern: matches the parsed pattern against obj, starting from
        /// the caller's bindings.
        /// </summary>
        protected internal override MatchResults MatchImpl(object obj, MatchResults bindings)
        {
            return MatchPattern(_pattern, obj, bindings);
        }

        /// <summary>
        /// Operator head symbols. _matchAnyObject also serves as the "match but don't bind"
        /// variable name in segments and in (?_ ...).
        /// </summary>
        private static readonly Symbol _matchAnyObject = Symbol.Intern("?_");
        private static readonly Symbol _matchOr = Symbol.Intern("?or");
        private static readonly Symbol _matchAnd = Symbol.Intern("?and");
        private static readonly Symbol _matchType = Symbol.Intern("?type");
        private static readonly Symbol _matchBackRef = Symbol.Intern("?=");
        private static readonly Symbol _matchSatisfies = Symbol.Intern("?satisfies");

        /// <summary>
        /// The parsed pattern as produced by the reader: a symbol, a list or a literal object.
        /// </summary>
        private readonly object _pattern;
        private readonly Lazy<string> _displayString;

        /// <summary>
        /// Keyed by operator symbol; only these list heads are treated as single-element operators,
        /// and any other head falls through to list matching.
        /// </summary>
        private readonly IDictionary<Symbol, Func<SingleList, object, MatchResults, MatchResults>> _singleMatchers;
    }
}

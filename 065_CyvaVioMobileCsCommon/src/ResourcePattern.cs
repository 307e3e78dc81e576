using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// A pattern that resource URI's may follow, with named placeholders. For example the pattern:
    /// 
    ///     "foo/bar/{baz}/quux"
    ///     
    /// Will match the URI "foo/bar/whatever/quux", with the placeholder named "baz" being assigned the value "whatever".
    /// When matching the pattern against path relative to the app root, the URI would be "MCS/foo/bar/whatever/quux".
    /// </summary>
    public class ResourcePattern
    {
        public IEnumerable<string> PlaceholderNames { get; private set; }

        /// <summary>
        /// The original source of the pattern.
        /// </summary>
        private readonly string _patternString;
        private readonly Placeholder[] _placeholders;
        private Regex _regex;

        public ResourcePattern(string patternString)
        {
            _patternString = patternString;

            var matches = _placeholderRegex.Matches(_patternString);
            _placeholders = matches.Cast<Match>()
                .Select(match => new Placeholder
                {
                    Identifier = match.Groups["identifier"].Value,
                    Format = GetPlaceholderFormat(match),
                    Type = GetPlaceholderType(match),
                    Index = match.Index,
                    Length = match.Length,
                })
                .ToArray();

            PlaceholderNames = _placeholders
                .Select(p => p.Identifier)
                .Distinct()
                .ToArray();

            // Distinct count below placeholder count means a repeated identifier. Duplicates would
            // make two regex groups share one name and collide as keys in the Match dictionary, so
            // they are rejected here.
            if (PlaceholderNames.Count() != _placeholders.Length)
            {
                throw new ArgumentException("Pattern string contains duplicate placeholder identifiers: " + patternString, "patternString");
            }
        }


        /*
         * Placeholder matching
         */

        private class Placeholder
        {
            public string Identifier, Format;
            public Type Type;
            public int Index, Length;
        }

        /// <summary>
        /// Identifiers need at least two characters: "{id}" is a placeholder, but "{x}" stays
        /// literal text. The lookbehind keeps "{{baz}" from being read as a placeholder. Optional
        /// parts follow as ":format" and then ":Type", e.g. "{n:D3:Int32}".
        /// </summary>
        private static readonly Regex _placeholderRegex = new Regex(
            @""
            + @"(?<!{)" // Not preceded by a {. {{ means an escaped {.
            + @"{"
                + @"(?<identifier>[a-z][_a-z0-9]+)" // Note: identifier is a required field
                + @"("
                    + @":"
                    + @"(?<format>[^}:]+)?"
                    + @"("
                        + @":"
                        + @"(?<type>\w+)" // Note: type is a sub-field of format.
                    + @")?"
                + @")?"
            + @"}",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);


        private static string GetPlaceholderFormat(Match match)
        {
            var group = match.Groups["format"];

            if (!group.Success)
            {
                return null;
            }

            return group.Value;
        }

        private static Type GetPlaceholderType(Match match)
        {
            var group = match.Groups["type"];

            if (!group.Success)
            {
                // If type is not specified, it defaults to string.
                return typeof(string);
            }

            // The type name is always resolved inside the System namespace, so "Int32" becomes
            // System.Int32. An unknown name fails when the pattern is constructed, not when it is
            // matched.
            var typeName = "System." + group.Value;
            var type = Type.GetType(typeName);

            if (type == null)
            {
                throw new Exception(String.Format("Unrecognized type in pattern placeholder: {0}", match.Value));
            }

            return type;
        }


        /*
         * Compiling the pattern to a format string
         */

        public override string ToString()
        {
            return _patternString;
        }

        public string CompileToFormatString(Func<string, int> nameToIndex)
        {
            StringBuilder formatStringBuilder = new StringBuilder();
            int nextIndex = 0;

            foreach (var p in _placeholders)
            {
                // Copies the literal text between the previous placeholder and this one. This
                // relies on _placeholders being in source order, which Matches gives left to
                // right.
                formatStringBuilder.Append(_patternString.Substring(nextIndex, p.Index - nextIndex));
                formatStringBuilder.Append('{');
                // nameToIndex picks the String.Format argument slot. For "a/{x}/{y:D2}" mapping x
                // to 0 and y to 1, the result is "a/{0}/{1:D2}".
                formatStringBuilder.Append(nameToIndex(p.Identifier));

                if (p.Format != null)
                {
                    formatStringBuilder.Append(':');
                    formatStringBuilder.Append(p.Format);
                }

                formatStringBuilder.Append('}');

                nextIndex = p.Index + p.Length;
            }

            formatStringBuilder.Append(_patternString.Substring(nextIndex, _patternString.Length - nextIndex));

            return formatStringBuilder.ToString();
        }

        /// <summary>
        /// Simple version of the format function, where there's no need for explicit argument order reordering. Placeholder order in input pattern determines order of arguments.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string Format(params object[] values)
        {
            // Values bind by position, one per placeholder, so the count must match exactly.
            if (values.Length != _placeholders.Length)
            {
                throw new ArgumentOutOfRangeException("values", "Incorrect number of values.");
            }

            int i = 0;

            // CompileToFormatString calls the lambda once per placeholder in source order, so the
            // slots come out as 0, 1, 2 and so on.
            var formatString = CompileToFormatString(name => i++);
            return String.Format(formatString, values);
        }


        /*
         * Compiling the pattern to a regex
         */

        private Regex CompileToRegex()
        {
            StringBuilder patternRegexBuilder = new StringBuilder();
            int nextIndex = 0;

            patternRegexBuilder.Append('^');

            foreach (var p in _placeholders)
            {
                var sectionBeforeThisPlaceholder = _patternString.Substring(nextIndex, p.Index - nextIndex);
                patternRegexBuilder.Append(Regex.Escape(sectionBeforeThisPlaceholder));

                patternRegexBuilder.Append("(?<");
                patternRegexBuilder.Append(p.Identifier);
                // Each placeholder matches exactly one non-empty path segment, never one
                // containing '/'.
                patternRegexBuilder.Append(">[^/]+)");

                nextIndex = p.Index + p.Length;
            }

            var trailingRegexString = _patternString.Substring(nextIndex, _patternString.Length - nextIndex);
            patternRegexBuilder.Append(Regex.Escape(trailingRegexString));

            patternRegexBuilder.Append('$');

            // ExplicitCapture leaves only the named groups capturing, numbered from 1 in order of
            // appearance. Match depends on this when it reads Groups[i + 1] for _placeholders[i].
            return new Regex(
                    patternRegexBuilder.ToString(),
                    RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }


        /*
         * Applying the pattern to a request url
         */

        public IDictionary<string, object> Match(string input)
        {
            // The regex is built on the first Match call and reused after that.
            if (_regex == null)
            {
                _regex = CompileToRegex();
            }

            var match = _regex.Match(input);

            if (!match.Success)
            {
                // Null means no match. A pattern without placeholders that matches returns an
                // empty dictionary instead.
                return null;
            }


            // Each captured text is converted to its declared type. Text that cannot convert, such
            // as "abc" for Int32, throws rather than returning null.
            return Enumerable.Range(0, _placeholders.Length).ToDictionary(
                    i => _placeholders[i].Identifier,
                    i => Convert.ChangeType(match.Groups[i + 1].Value, _placeholders[i].Type));
        }
    }
}

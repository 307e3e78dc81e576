/*
 * Registers named command-line options, each with a handler and a default, then parses tokens and
 * calls every registered handler once with its default or the last value given for it. Add checks
 * a descriptor such as "name" or "name=ARG" and stores the option by name. Parse runs the handlers
 * only after all tokens are read, and returns the tokens it did not apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    [UsedImplicitly]
    public class CommandLineOptionsCollection : IEnumerable<CommandLineOptionsCollection.Option>
    {
        /// <summary>
        /// Matches a token made of a "/" or "--" prefix, an optional "no-" negator, a name of word
        /// characters and hyphens, and an optional "=value"; the value may be wrapped in double
        /// quotes and may hold backslash-escaped quotes, so --path="C:\a b" gives option "path" and
        /// value C:\a b.
        /// </summary>
        private static readonly Regex _optionWithValue = new Regex("^(/|--)(?<negator>no-)?(?<option>[\\w-]+)(=(?<quote>\"?)(?<value>([^\"]|(?<=\\\\)\")+)\\k<quote>)?$");
        /// <summary>
        /// Splits a descriptor into the option name and, after an "=", an argument name; the name
        /// may contain neither "=" nor a double quote.
        /// </summary>
        private static readonly Regex _optionNameRegex = new Regex("^(?<option>(?<!(--|/))[^=\"]+)(=(?<argName>.*))?$");

        private readonly IDictionary<string, Option> _options = new SortedDictionary<string, Option>();

        public struct Option
        {
            public string Name;
            public string HelpText;
            public bool RequiresValue;
            public Action<string> Handler;
            public string DefaultValue;
        }

        /// <summary>
        /// An "=" in the descriptor marks the option as needing a value: "path=DIR" registers
        /// "path" with RequiresValue true, while "verbose" gives false. Registering the same name
        /// twice makes the dictionary Add throw ArgumentException.
        /// </summary>
        public void Add(string descriptor, Action<string> handler, string defaultValue, params string[] helpText)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            Match match = _optionNameRegex.Match(descriptor);
            if (!match.Success)
            {
                throw new ArgumentException("Error in option definition.", descriptor);
            }

            string name = match.Groups["option"].Value;
            bool requiresValue = match.Groups["argName"].Captures.Count > 0;
            _options.Add(name, new Option
            {
                Name = name,
                RequiresValue = requiresValue,
                HelpText = ConstructHelpText(descriptor, helpText),
                Handler = handler,
                DefaultValue = defaultValue
            });
        }

        private static string ConstructHelpText(string descriptor, IEnumerable<string> helpText)
        {
            // For descriptor "path=DIR" and the help line "Sets the path", this yields
            // "--path=DIR", a newline, then a tab, "Sets the path" and a newline.
            return "--" + descriptor + Environment.NewLine + helpText.Aggregate("", (a, b) => a + "\t" + b + Environment.NewLine);
        }

        /// <summary>
        /// The stored handler runs bool.Parse on the incoming string, so the default is kept as
        /// "true" or "false", and a bare or "no-" flag supplies the matching text.
        /// </summary>
        public void Add(string descriptor, Action<bool> handler, bool defaultValue, params string[] helpText)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            Match match = _optionNameRegex.Match(descriptor);
            if (!match.Success)
            {
                throw new ArgumentException("Error in option definition.", descriptor);
            }

            string name = match.Groups["option"].Value;
            bool requiresValue = match.Groups["argName"].Captures.Count > 0;
            _options.Add(name, new Option
            {
                Name = name,
                RequiresValue = requiresValue,
                HelpText = ConstructHelpText(descriptor, helpText),
                Handler = str => handler(bool.Parse(str)),
                DefaultValue = defaultValue ? "true" : "false"
            });
        }

        public IEnumerable<string> Parse(IEnumerable<string> tokens, Action<string> errorHandler)
        {
            var unprocessedTokens = new List<string>();
            // Every option starts at its default and tokens overwrite its entry, so the last
            // occurrence wins and options never mentioned still reach their handler.
            var defaults = this.ToDictionary(o => o, o => o.DefaultValue);

            IEnumerator<string> e = tokens.GetEnumerator();
            while (e.MoveNext())
            {
                // /noupdate
                // /path="C:\Documents and Settings"
                string token = e.Current;
                Match optionMatch = _optionWithValue.Match(token);
                if (optionMatch.Success)
                {
                    // /path
                    Option option;
                    if (!_options.TryGetValue(optionMatch.Groups["option"].Value, out option))
                    {
                        // The error callback sees the raw token before the exception, and no
                        // handler runs in that case.
                        errorHandler(token);
                        throw new ArgumentException("Unrecognized option: " + token);
                    }

                    // C:\Documents and Settings
                    var hasValue = optionMatch.Groups["value"].Captures.Count > 0;
                    var hasNegator = optionMatch.Groups["negator"].Captures.Count > 0;
                    // A value-requiring option that is negated or given no value, and any "no-"
                    // option given "=value", is not applied; its token is returned as unprocessed.
                    if ((option.RequiresValue && hasNegator) || (option.RequiresValue && !hasValue) || (hasNegator && hasValue))
                    {
                        unprocessedTokens.Add(token);
                        continue;
                    }

                    // /update gives "true", /no-update gives "false", /path=x gives "x".
                    string val = hasValue
                                     ? optionMatch.Groups["value"].Value
                                     : (hasNegator ? "false" : "true");

                    if (defaults.ContainsKey(option))
                    {
                        defaults[option] = val;
                    }
                    else
                    {
                        defaults.Add(option, val);
                    }
                }
                else
                {
                    // A lone "--" cannot match the option pattern because the name needs at least
                    // one character; here it ends option parsing and every later token is passed
                    // through unchanged.
                    if (token == "--")
                    {
                        while (e.MoveNext())
                        {
                            unprocessedTokens.Add(e.Current);
                        }
                        break;
                    }

                    unprocessedTokens.Add(token);
                }
            }

            foreach (var pair in defaults)
            {
                pair.Key.Handler(pair.Value);
            }

            return unprocessedTokens;
        }

        public IEnumerator<Option> GetEnumerator()
        {
            return _options.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string GetOptionsHelpString()
        {
            // Orders the help blocks by name and adds a newline after each one, leaving a blank
            // line between options.
            string results = this.OrderBy(opt => opt.Name).Select(opt => opt.HelpText).Aggregate("", (a, b) => a + b + Environment.NewLine);
            if (this.Any(opt => opt.RequiresValue))
            {
                results += Environment.NewLine + "Option values can be delimited by double-quotes, and can contain" + Environment.NewLine +
                           "backslash-escaped double-quotes." + Environment.NewLine;
            }
            return results;
        }
    }
}

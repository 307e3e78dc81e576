using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common {
    /// <summary>
    /// Base class for text field formatting (for phone numbers, amounts, account numbers, etc.)
    /// </summary>
    public abstract class TextFormatImplementor {
        /// <summary>
        /// Message to show to a user about this text format -- e.g., "Please enter a two digit number followed by a four digit number."
        /// </summary>
        public abstract string FormatRulesMessage { get; }

        /// <summary>
        /// Text format rules -- package form field will try to match against each rule in order
        /// to format the data that the user has input.  A default rule, "" (the empty rule) is usually
        /// present to capture input that does not follow any of the other rules.
        /// </summary>
        public List<TextFormatRule> TextFormatRules {
            get { return _ruleHolder.GetPropertyValueNuisance(); }
            private set { _ruleHolder.SetPropertyValueNuisance(value); }
        }

        /// <summary>
        /// Do the still valid rules have two distinct rules aside from the presence of an empty rule?
        /// </summary>
        public bool HasMultipleNonEmptyRules {
            get {
                ValidateRules();
                // Once validation passes there is exactly one empty rule. So more than two entries
                // means at least two non-empty rules: [empty, A, B] gives true, and [empty, A]
                // gives false.
                return TextFormatRules.Count > 2;
            }
        }

        protected TextFormatImplementor() {
            // Starts with only the empty rule. Until a non-empty rule is added to the list,
            // FormatText throws for non-empty input.
            TextFormatRules = new List<TextFormatRule>(new[] { TextFormatRule.EmptyTextFormatRule });
        }

        /// <summary>
        /// Language provider for this package form (used for validation)
        /// </summary>
        public ILanguageProvider LanguageProvider { get; set; }

        /// <summary>
        /// Keep track of the first non-empty rule that we have as defaulting to it is easier when
        /// a singular rule is provided (as there is no ambiguity in the formatting)
        /// </summary>
        /// <returns></returns>
        private TextFormatRule FindFirstNonEmptyRule() {
            // Searches in list order, so the earliest non-empty rule wins.
            foreach (var rule in TextFormatRules) {
                if (!rule.IsEmptyFormat) {
                    return rule;
                }
            }

            throw new InvalidOperationException("No non-empty rules");
        }

        /// <summary>
        /// validates that there is exactly one empty rule.
        /// 
        /// This validation process is run only once; later calls return immediately.
        /// </summary>
        private void ValidateRules() {
            // The flag is set only after a successful check, so a failing rule set throws again on
            // every call. Rules added after a successful check are never rechecked.
            if (_validatedRules) {
                return;
            }

            var emptyRuleCount = 0;
            foreach (var rule in TextFormatRules) {
                if (rule.IsEmptyFormat) {
                    ++emptyRuleCount;
                }
            }
            if (emptyRuleCount == 0) {
                throw new InvalidOperationException("No empty rules");
            }
            if (emptyRuleCount > 1) {
                throw new InvalidOperationException("Too many empty rules");
            }
            _validatedRules = true;
        }

        /// <summary>
        /// Is an input valid relative to the rules for this format?
        /// </summary>
        /// <param name="input">string to validate</param>
        /// <param name="isFinal">
        /// true is we should consider this input to be complete/final.
        /// 
        /// Returns false if a string is not complete even if it might have been valid if it were
        /// <c>true</c></param>
        /// <returns>is this string valid?</returns>
        public virtual bool IsValid(string input, bool isFinal) {
            // Null or empty input counts as valid, so the field can be cleared.
            if (string.IsNullOrEmpty(input)) {
                return true;
            }

            foreach (var rule in TextFormatRules) {
                // Any rule, including the empty rule, can accept the input, either with its
                // literal characters or without them.
                if (rule.IsValid(input, isFinal, TextFormatRule.FormatVersion.WithLiterals)) {
                    return true;
                }
                if (rule.IsValid(input, isFinal, TextFormatRule.FormatVersion.WithoutLiterals)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The rule we're going to use when we cannot distinguish between two formats
        /// (and need to use one)
        /// </summary>
        public TextFormatRule DefaultRule {
            get { return _defaultRule.GetPropertyValueNuisance(); }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "DefaultRule cannot be null.");
                }
                _defaultRule.SetPropertyValueNuisance(value);
            }
        }

        /// <summary>
        /// Returns the formatted version of our current text.
        /// </summary>
        /// <param name="input">Text to format to the current format rule set.</param>
        /// <param name="isFinal">Should we consider this string as complete (and so optionally allow looser formatting rules)?</param>
        /// <param name="selectionStart">Cursor position</param>
        /// <returns>The string, formatted</returns>
        public virtual string FormatText(string input, bool isFinal, ref int selectionStart) {
            // Null or empty input comes back unchanged and selectionStart is not touched.
            if (string.IsNullOrEmpty(input)) {
                return input;
            }

            IList<TextFormatRule> ruleSelection;
            TextFormatRule useRule = null;

            if (HasMultipleNonEmptyRules) {
                // With several candidate rules the right one is ambiguous, so non-final input
                // passes through unformatted until the entry is complete.
                if (isFinal) {
                    ruleSelection = SelectBestMatchRulesForFinalInput(input);

                    if (ruleSelection.Count >= 1) {
                        if ((ruleSelection.Count > 1) && (DefaultRule != null)) {
                            foreach (var rule in ruleSelection) {
                                // The match is on FormatWithLiterals text, not on the reference.
                                // When the default's format is among the matches, DefaultRule
                                // itself is used.
                                if (rule.FormatWithLiterals == DefaultRule.FormatWithLiterals) {
                                    useRule = DefaultRule;
                                    break;
                                }
                            }
                        }

                        if (useRule == null) {
                            // Otherwise the first match is used, in rule-list order.
                            useRule = ruleSelection[0];
                        }
                    }
                    else {
                        // Final input that fits no non-empty rule is returned as typed.
                        return input;
                    }
                }
                else {
                    return input;
                }
            }
            else {
                // A single non-empty rule formats both partial and final input. If there is none,
                // this throws.
                useRule = FindFirstNonEmptyRule();
            }

            if (useRule == null) {
                throw new InvalidOperationException("No rule to format by");
            }

            // ApplyFormat may move selectionStart to follow inserted literal characters.
            return useRule.ApplyFormat(input, ref selectionStart);
        }

        /// <summary>
        /// Return the string with formatting removed
        /// </summary>
        /// <param name="text">the string to remove formatting from</param>
        /// <returns>the formatting-removed string</returns>
        public virtual string RemoveFormatting(string text) {
            var reduced = text;

            foreach (var rule in TextFormatRules) {
                // Each rule strips its own literal characters in turn, so the literals of every
                // rule are removed, in list order.
                reduced = rule.RemoveLiteralCharacters(reduced);
            }

            return reduced;
        }

        /// <summary>
        /// Find a set of rules that match our final input from a number of possibly ambiguous rules.
        ///
        /// This implementation first checks if there is a complete match with a literal character in the same
        /// position relative to our input (requested string doesn't need a literal character in the same place
        /// to match if the literal character is missing).  If no such rule exists, it moves to matching rules whose
        /// literal characters would match when stripped out of a rule.
        /// </summary>
        /// <param name="input">input to find rule matches for.  Not <c>null</c></param>
        /// <returns>set of possible rule matches.</returns>
        public IList<TextFormatRule> SelectBestMatchRulesForFinalInput([NotNull] string input) {
            var matches = new List<TextFormatRule>();

            foreach (var rule in TextFormatRules) {
                if (rule.IsEmptyFormat) {
                    continue;
                }

                // The first pass needs the literal characters of the input to sit where the rule
                // places them.
                if (rule.IsValid(input, true, TextFormatRule.FormatVersion.WithLiterals)) {
                    matches.Add(rule);
                }
            }

            //complete match found
            if (matches.Count > 0) {
                return matches;
            }

            //instead, look for whether this could fit on a rule without adding literal characters.
            foreach (var rule in TextFormatRules) {
                if (rule.IsEmptyFormat) {
                    continue;
                }

                // This second pass runs only when the first found nothing. The rule's literals are
                // stripped first, so the input is checked against the literal-free form.
                var literalsRemoved = rule.RemoveLiteralCharacters(input);

                if (rule.IsValid(literalsRemoved, true, TextFormatRule.FormatVersion.WithoutLiterals)) {
                    matches.Add(rule);
                }
            }

            return matches;
        }

        /// <summary>
        /// Is a character valid?
        /// </summary>
        /// <param name="c">character to check</param>
        /// <returns>true if valid</returns>
        public virtual bool ValidateChar(char c) {
            // A character is accepted if any rule accepts it.
            foreach (var rule in TextFormatRules) {
                if (rule.IsValidCharacter(c)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Do the input <see cref="AlphaOrNumeric.MustBeUpcase"/> rules specifiy that alpha characters must be upcased?
        /// </summary>
        protected bool RequiresAlphasToBeUppercase {
            get {
                // Worked out once and cached. Rules changed later do not update the cached value.
                if (!_requiresAlphasToBeUppercase.HasValue) {
                    _requiresAlphasToBeUppercase = false;
                    foreach (var rule in TextFormatRules) {
                        if (rule.RequiresAlphasToBeUppercase) {
                            _requiresAlphasToBeUppercase = true;
                            break;
                        }
                    }
                }
                return _requiresAlphasToBeUppercase.Value;
            }
        }

        public virtual string FormatOnKeyDown(string value, KeyCode keyCode, ref bool handled) {
            return value;
        }

        public virtual string FormatOnKeyPress(string value, ref int selectionStart, int selectionLength, char c, ref bool handled) {
            var formatted = value;

            // Only ASCII a to z are upcased. The invariant culture gives 'I' for 'i' whatever the
            // current culture is.
            if (c >= 'a' && c <= 'z' && RequiresAlphasToBeUppercase) {
                c = c.ToString().ToUpper(CultureInfo.InvariantCulture)[0];
            }

            // Only the candidate string is validated; the returned string is always value, and
            // handled alone reports a rejection.
            var stringWithPossibleChange = InsertCharacterIntoString(formatted, c, selectionStart, selectionLength);
            // Control characters such as backspace are never rejected here.
            if (!char.IsControl(c)) {
                // Validated as non-final, so a partly typed entry is allowed.
                if (!ValidateChar(c) || !IsValid(stringWithPossibleChange, false)) {
                    handled = true;
                }
            }
            return formatted;
        }

        /// <summary>
        /// Insert a character into a string
        /// 
        /// needed to allow for correct insertion at cursor as a string and to "replace" selected text
        /// </summary>
        /// <param name="value">string to insert characterin to</param>
        /// <param name="c">char to insert</param>
        /// <param name="selectionStart">position to insert int</param>
        /// <param name="selectionLength">length of selection to replace with charcter.  If 0 that is okay too.</param>
        /// <returns>the new string do be input</returns>
        private static string InsertCharacterIntoString([NotNull] string value, char c, int selectionStart, int selectionLength) {
            // selectionStart must be 0 to value.Length, and start plus length must not pass the
            // end, or Substring throws. Example: "abcd", start 1, length 2, 'X' gives "aXd".
            var sb = new StringBuilder(value.Substring(0, selectionStart));
            sb.Append(c);
            sb.Append(value.Substring(selectionStart + selectionLength));
            return sb.ToString();
        }

        /// <summary>
        /// Have the rules been validated?
        /// </summary>
        private bool _validatedRules;

        /// <summary>
        /// Does an input to this rule set require upper-case aaphas?
        /// </summary>
        private bool? _requiresAlphasToBeUppercase;

        /// <summary>
        /// Where we hold the reference to our rule list.
        /// </summary>
        private readonly PropertyValueHolderNuisance<List<TextFormatRule>> _ruleHolder = new PropertyValueHolderNuisance<List<TextFormatRule>>();
        private readonly PropertyValueHolderNuisance<TextFormatRule> _defaultRule = new PropertyValueHolderNuisance<TextFormatRule>();
    }
}

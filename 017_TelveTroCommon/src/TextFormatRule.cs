/*
 * Interprets an input mask made of three kinds of parts. Expression characters (A, a, N, n, 9, *)
 * stand for a kind of input; literal characters are separators; and bracketed blocks like [N(10)]
 * repeat one expression character a counted number of times, or without limit when no count is
 * given. The constructor works out, once, the expression characters in use, the literal set, the
 * literal-free format and the length bounds of both forms. ApplyFormat reinserts literals into
 * typed text and shifts a caret to match. IsValid and IsValidCharacter check text against the
 * mask, and both map positions to mask characters through GetExpressionChar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;
using Microsoft.SqlServer.Server;

namespace TelveTro.Common
{
    /// <summary>
    /// This class represents a temporary rule for text formatting. It encapsulates the processing of a given
    /// value according to a formatting rule, such as it is specified in the TEXTFORMATS table's Text column.
    /// Processing is very complicated.
    /// </summary>
    public class TextFormatRule
    {
        /// <summary>
        /// Builds a new rule from an empty format on every access. It has no expression or literal
        /// characters, all lengths are zero, IsEmptyFormat is true, and RequiresAlphasToBeUppercase
        /// is true because the uppercase check finds nothing to turn it off.
        /// </summary>
        public static TextFormatRule EmptyTextFormatRule
        {
            get { return new TextFormatRule(""); }
        }

        #region Constants

        //-------------------------
        // Constants.
        //-------------------------
        private static char UpperAlpha
        {
            get { return 'A'; }
        }

        private static char AnyAlpha
        {
            get { return 'a'; }
        }

        private static char UpperAlphaOrDigit
        {
            get { return 'N'; }
        }

        private static char AnyAlphaOrDigit
        {
            get { return 'n'; }
        }

        private static char Digit
        {
            get { return '9'; }
        }

        private static char Anything
        {
            get { return '*'; }
        }

        /// <summary>
        /// Order matters only to DetermineExpressionCharacters, which reports the characters in use
        /// in this order.
        /// </summary>
        private static readonly char[] _availableExpressionCharacters =
        {
            UpperAlpha, AnyAlpha, UpperAlphaOrDigit, AnyAlphaOrDigit, Digit, Anything
        };

        private static char[] AvailableExpressionCharacters => _availableExpressionCharacters;

        #endregion

        #region Fields

        private readonly char[] _expressionCharacters;
        /// <summary>
        /// Every distinct character outside brackets that is not an expression character in use;
        /// ApplyFormat, IsValid and RemoveLiteralCharacters all rely on this set.
        /// </summary>
        private readonly char[] _literalCharacters;
        private readonly bool _requiresAlphasToBeUppercase;

        private PropertyValueHolderNuisance<int> _maxLength;

        private PropertyValueHolderNuisance<int> _maxLengthWithoutLiterals;

        #endregion

        #region Constructor

        /// <summary>
        /// Example: format 99/99 gives expression character 9, literal /, FormatWithoutLiterals
        /// 9999, and lengths of 5 with literals and 4 without.
        /// </summary>
        public TextFormatRule([NotNull] string format)
        {
            FormatWithLiterals = format;
            _expressionCharacters = DetermineExpressionCharacters(FormatWithLiterals);
            _literalCharacters = DetermineLiteralCharacters(FormatWithLiterals, _expressionCharacters);
            // RemoveLiteralCharacters reads _literalCharacters, so it must run after the line
            // above; the length lines below need both format forms to be set first.
            FormatWithoutLiterals = RemoveLiteralCharacters(FormatWithLiterals);
            MaxLengthWithLiterals = GetMaxLength(FormatWithLiterals);
            MinLengthWithLiterals = GetMinLength(FormatWithLiterals);
            MaxLengthWithoutLiterals = GetMaxLength(FormatWithoutLiterals);
            MinLengthWithoutLiterals = GetMinLength(FormatWithoutLiterals);

            // True only when every expression character in use is A or N, or when there are none.
            // Any slot for a lowercase letter, a digit or *, as in 99/99, turns it off.
            _requiresAlphasToBeUppercase = true;
            foreach (char expressionChar in _expressionCharacters)
            {
                if (expressionChar != UpperAlpha && expressionChar != UpperAlphaOrDigit)
                {
                    _requiresAlphasToBeUppercase = false;
                    break;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The public setters change only the string; the derived characters and lengths keep
        /// describing the format given to the constructor.
        /// </summary>
        public string FormatWithLiterals { get; set; }

        public string FormatWithoutLiterals { get; set; }

        /// <summary>
        /// Gets whether or not the rule is empty.
        /// </summary>
        public bool IsEmptyFormat
        {
            get { return string.IsNullOrEmpty(FormatWithLiterals); }
        }

        private bool IsLiteralCharacter(char c)
        {
            foreach (char literal in _literalCharacters)
                if (c == literal) return true;
            return false;
        }

        public bool RequiresAlphasToBeUppercase
        {
            get { return _requiresAlphasToBeUppercase; }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Gets the maximum length of characters that the given expression represents.
        /// </summary>
        private static int GetMaxLength([NotNull] string expression)
        {
            char[] snip = expression.ToCharArray();
            int value = 0;

            // A bracketed block adds its count and a plain character adds one, so 99[N(3)] gives
            // 5. A block with no count, such as [N], makes the length unbounded and returns
            // int.MaxValue at once.
            for (int i = 0; i < snip.Length;)
            {
                char[] token = GetSpecialBlock(snip, i);

                if (token.Length != 0)
                {
                    string number = new string(GetSpecialBlockNumber(token));
                    if (!String.IsNullOrEmpty(number))
                    {
                        int repeating = Convert.ToInt32(number, CultureInfo.InvariantCulture);
                        value = checked(value + repeating);
                    }
                    else
                    {
                        return int.MaxValue;
                    }
                    i = checked(i + token.Length);
                }
                else
                {
                    value = checked(value + 1);
                    i = checked(i + 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the minimum length of characters that the given expression 
        /// can take and still be 100% valid for this expression.
        /// </summary>
        private static int GetMinLength([NotNull] string expression)
        {
            char[] snip = expression.ToCharArray();
            int value = 0;

            // Bracketed blocks add nothing and plain characters add one, so 99[N(3)] has a minimum
            // of 2.
            for (int i = 0; i < snip.Length;)
            {
                char[] token = GetSpecialBlock(snip, i);

                if (token.Length != 0)
                {
                    //----------------------
                    // All special means are optional!
                    // ex: "[N(10)]" is valid, it means up to 10 characters are allowed
                    // [N] is ok since it can be 0 repetitions of it.
                    //----------------------
                    i = checked(i + token.Length);
                }
                else
                {
                    value = checked(value + 1);
                    i = checked(i + 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Returns the characters from the [ at startIndex through the next ], both included, or an
        /// empty array when startIndex is not on a [. Callers use the returned length to jump past
        /// the block.
        /// </summary>
        private static char[] GetSpecialBlock([NotNull] char[] snippet, int startIndex)
        {
            if (snippet[startIndex] != '[')
            {
                return new char[0];
            }

            int count = checked(startIndex + 1);

            for (; count < snippet.Length; count = checked(count + 1))
            {
                if (snippet[count] == ']')
                {
                    break;
                }
            }

            char[] token = new char[checked(count - startIndex + 1)];

            for (int i = startIndex; i <= count; i = checked(i + 1))
            {
                token[checked(i - startIndex)] = snippet[i];
            }

            return token;
        }

        /// <summary>
        /// Gets the number from a double expression like [P(7)] or the longer [A-Z(7)]
        /// </summary>
        private static char[] GetSpecialBlockNumber([NotNull] char[] block)
        {
            // SAMPLE:
            //[N(32)]

            int s = 0;
            // s ends just past the first (. If there is no (, s reaches the array length, an empty
            // array is returned, and the caller treats the block as uncounted. For [N(32)], s is
            // 3, d stops on the ) at 5, and the result is 32.
            while (s < block.Length)
            {
                if (block[s] == '(')
                {
                    s = checked(s + 1);
                    break;
                }
                s = checked(s + 1);
            }

            int d = checked(s + 1);

            while (d < block.Length)
            {
                if (block[d] == ')')
                {
                    break;
                }
                d = checked(d + 1);
            }

            if (s >= block.Length)
            {
                return new char[0];
            }

            char[] numArray = new char[checked(d - s)];
            int index = s;

            while (index < d)
            {
                numArray[checked(index - s)] = block[index];
                index = checked(index + 1);
            }

            return numArray;
        }

        private static char[] DetermineExpressionCharacters(string format)
        {
            List<char> inUse = new List<char>();

            foreach (char expr in AvailableExpressionCharacters)
            {
                // Searches the whole format, so an expression character that appears only inside a
                // bracketed block still counts as in use.
                if (format.IndexOf(expr) >= 0)
                {
                    inUse.Add(expr);
                }
            }

            return inUse.ToArray();
        }

        /// <summary>
        /// Returns the list of literal characters in the expression.
        /// These literal characters are recognized as being such, as opposed to expression
        /// characters.
        /// Normally, anything that is not an expression character is a literal character.
        /// Literal characters that are encased with square brackets, such as [(],[/] are
        /// always interpreted as being literal.
        /// </summary>
        private static char[] DetermineLiteralCharacters([NotNull] string format,
            [NotNull] IEnumerable<char> expressionCharacters)
        {
            // A format that is empty gets no literals at all.
            if (format.Length == 0)
            {
                return new char[0];
            }

            List<char> literalCharacters = new List<char>();
            List<char> expressions = new List<char>(expressionCharacters);

            for (int i = 0; i < format.Length; i = checked(i + 1))
            {
                char c = format[i];

                //--------------------------------
                // Apply quotes.
                //--------------------------------
                if (c == '[')
                {
                    // Jumps to the closing ], and the loop increment then moves past it, so
                    // neither the brackets nor anything between them is collected. With no closing
                    // ], the scan stops.
                    i = format.IndexOf(']', i);
                    if (i < 0) break;
                    continue;
                }

                //--------------------------------
                // Literal.
                //--------------------------------
                if (expressions.IndexOf(c) < 0 && literalCharacters.IndexOf(c) < 0)
                {
                    // Each literal is kept once, in order of first appearance; for 99/99-A the set
                    // is / and -.
                    literalCharacters.Add(c);
                }
            }

            return literalCharacters.ToArray();
        }

        #endregion

        #region Public Instance Functions

        /// <summary>
        /// Stored in a holder that the private setter creates on first assignment. A second
        /// assignment throws InvalidOperationException, so the constructor is its only writer.
        /// </summary>
        public int MaxLengthWithLiterals
        {
            get { return _maxLength.GetPropertyValueNuisance(); }
            private set
            {
                if (_maxLength != null)
                    throw new InvalidOperationException("Already has a value!");
                _maxLength = new PropertyValueHolderNuisance<int>();
                _maxLength.SetPropertyValueNuisance(value);
            }
        }

        public int MaxLengthWithoutLiterals
        {
            get { return _maxLengthWithoutLiterals.GetPropertyValueNuisance(); }
            private set
            {
                if (_maxLengthWithoutLiterals != null)
                    throw new InvalidOperationException("Already has a value!");
                _maxLengthWithoutLiterals = new PropertyValueHolderNuisance<int>();
                _maxLengthWithoutLiterals.SetPropertyValueNuisance(value);
            }
        }

        public int MinLengthWithLiterals { get; private set; }

        public int MinLengthWithoutLiterals { get; private set; }

        /// <summary>
        /// Removes every occurrence of each literal character anywhere in the string; with no
        /// literals, the input comes back unchanged.
        /// </summary>
        public string RemoveLiteralCharacters(string s)
        {
            string t = s;
            foreach (char literal in _literalCharacters)
            {
                t = t.Replace(literal.ToString(CultureInfo.InvariantCulture), "");
            }

            return t;
        }

        /// <summary>
        /// Applies the current format to the given input and returns the newly formatted input.
        /// </summary>
        public string ApplyFormat([NotNull] string input, ref int selectionStart)
        {
            //--------
            // We
            // first
            // remove
            // the
            // cursor.
            //--------
            int idx = 0;
            int cumulativeIdx = 0;
            // Converts selectionStart from a position in the input to a position in the
            // literal-free text: each literal found before the caret moves it back one. For input
            // 12/3 with caret 4, the / at 2 brings the caret to 3.
            while (idx != -1)
            {
                // IndexOfAny with an empty literal set returns -1, so the scan ends at once when
                // the format has no literals.
                idx = input.Substring(cumulativeIdx).IndexOfAny(_literalCharacters);
                if (idx != -1)
                {
                    cumulativeIdx = checked(cumulativeIdx + idx);
                    if (selectionStart > cumulativeIdx && selectionStart > 0)
                    {
                        selectionStart = checked(selectionStart - 1);
                    }

                    cumulativeIdx = checked(cumulativeIdx + 1);
                }
            }
            
            //---------
            // Actual formatting algorithm.
            //---------
            char[] snip = RemoveLiteralCharacters(input).ToCharArray();
            int snipIdx = 0;

            int i = 0;
            StringBuilder newValue = new StringBuilder();
            // The output stops at MaxLengthWithLiterals or when the input's data characters run out.
            for (; i < MaxLengthWithLiterals && snipIdx < snip.Length; i = checked(i + 1))
            {
                // Walks the mask positions, either copying a literal from the mask or consuming
                // the next data character; data characters are not checked against their slot
                // here. Continuing the example with 99/99: 1 and 2 fill positions 0 and 1, the /
                // at position 2 is inserted and the caret moves from 3 to 4, and 3 fills position
                // 3, giving 12/3.
                char c = GetExpressionChar(FormatWithLiterals, i);
                if (IsLiteralCharacter(c))
                {
                    newValue.Append(c);
                    if (selectionStart >= i)
                    {
                        selectionStart = checked(selectionStart + 1);
                    }
                }
                else
                {
                    newValue.Append(snip[snipIdx]);
                    snipIdx = checked(snipIdx + 1);
                }
            }

            // Literals that come after the last data character are not appended, so input 12 gives
            // 12, not 12/.
            return newValue.ToString();
        }

        /// <summary>
        /// Tests ASCII ranges only. Digits fit N, n, 9 and *; uppercase letters fit A, a, N, n and
        /// *; lowercase letters fit a, n and *; any other character, accented letters included,
        /// fits only *. The \0 that GetExpressionChar returns past the mask fits nothing.
        /// </summary>
        private static bool IsValidForExpression(char c, char expressionChar)
        {
            // Digit
            if (c >= '0' && c <= '9')
                return expressionChar == UpperAlphaOrDigit || expressionChar == AnyAlphaOrDigit ||
                       expressionChar == Digit || expressionChar == Anything;

            // Uppercase letter
            if (c >= 'A' && c <= 'Z')
                return expressionChar == UpperAlpha || expressionChar == AnyAlpha || expressionChar == UpperAlphaOrDigit
                       || expressionChar == AnyAlphaOrDigit || expressionChar == Anything;

            // Lowercase letter
            if (c >= 'a' && c <= 'z')
                return expressionChar == AnyAlpha || expressionChar == AnyAlphaOrDigit || expressionChar == Anything;

            //-----
            // Anything else
            // is truly considered
            // anything.
            //-----
            return expressionChar == Anything;
        }

        /// <summary>
        /// Same test as IsLiteralCharacter: membership in the literal set.
        /// </summary>
        private bool IsValidLiteral(char c)
        {
            foreach (char literal in _literalCharacters)
                if (c == literal)
                    return true;

            return false;
        }

        /// <summary>
        /// Returns whether this format can accept a given character as part of a final value.
        /// </summary>
        public bool IsValidCharacter(char c)
        {
            // True when the character fits any expression character the format uses, or is one of
            // its literals; its position in the mask plays no part. With no expression characters,
            // only literals pass.
            bool valid = false;
            foreach (char expressionChar in _expressionCharacters)
            {
                valid = IsValidForExpression(c, expressionChar);
                if (valid) break;
            }

            if (!valid)
                valid = IsValidLiteral(c);

            return valid;
        }

        /// <summary>
        /// Returns true iff the given value is currently valid. Currently valid
        /// means that the value passed a test at the time, but, when more characters are typed, it may become
        /// invalid at any time.
        /// </summary>
        /// <param name="isFinal">Specifies whether the given value is supposed to be the final value, at which point minimum lengths,
        /// and other requirements are checked.</param>
        public bool IsValid([NotNull] string value, bool isFinal, FormatVersion version)
        {
            string snip, expression;

            // WithLiterals compares the raw value against the full format. WithoutLiterals strips
            // literals from the value and compares it against the literal-free format, so for
            // 99/99 both 12/34 and 1234 can pass. Any other enum value throws
            // NotImplementedException.
            switch (version)
            {
                case FormatVersion.WithLiterals:
                    snip = value;
                    expression = FormatWithLiterals;
                    break;

                case FormatVersion.WithoutLiterals:
                    snip = RemoveLiteralCharacters(value);
                    expression = FormatWithoutLiterals;
                    break;

                default:
                    throw new NotImplementedException("Unknown version" + version);
            }

            // This minimum check uses the literal-free minimum in either version.
            if (isFinal && snip.Length < MinLengthWithoutLiterals)
                return false;

            // The raw value, literals included, is capped by the full format's maximum in both
            // versions.
            if (value.Length > MaxLengthWithLiterals)
                return false;

            // A final value must fit the mask's length range, where bracketed blocks count their
            // repeats rather than their syntax characters.
            if (isFinal && (snip.Length < GetMinLength(expression) || snip.Length > GetMaxLength(expression)))
                return false;

            // Checks position by position. Where the mask has a literal, the value may hold any
            // literal of the format, not necessarily the same one; elsewhere the character must
            // fit the slot. For 99/99 with literals, 12-34 fails because - is not a literal, and
            // 1234 fails at position 2.
            for (int i = 0; i < snip.Length; i = checked(i + 1))
            {
                char expressionChar = GetExpressionChar(expression, i);
                char c = snip[i];
                if (IsLiteralCharacter(expressionChar))
                {
                    if (!IsLiteralCharacter(c))
                    {
                        return false;
                    }
                }
                else if (!IsValidForExpression(c, expressionChar))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Selects whether IsValid reads the value with its literals or with them stripped.
        /// </summary>
        public enum FormatVersion
        {
            WithLiterals,
            WithoutLiterals
        }

        /// <summary>
        /// Maps a data position to the mask character that governs it. Plain characters cover one
        /// position each, a counted block such as [A(2)] covers its count of positions, and an
        /// uncounted block such as [N] or [/] answers every position from there on. For 99[A(2)],
        /// positions 0 and 1 give 9, positions 2 and 3 give A, and position 4 gives \0, the value
        /// returned for any position past the mask.
        /// </summary>
        private static char GetExpressionChar(string expression, int position)
        {
            char[] snip = expression.ToCharArray();
            int charCounter = 0;
            for (int i = 0; i < expression.Length; i = checked(i + 1))
            {
                char c = snip[i];
                if (c == '[')
                {
                    // Only a single character is read before the (, so the count starts at i + 3.
                    if (snip[checked(i + 2)] == '(')
                    {
                        int rightPar = expression.IndexOf(')', i);
                        string number = (checked(expression.Substring(i + 3, rightPar - (i + 3))));
                        int repeat = Convert.ToInt32(number, CultureInfo.InvariantCulture);
                        for (int repeatCounter = 0; repeatCounter < repeat; repeatCounter = checked(repeatCounter + 1))
                        {
                            if (charCounter == position)
                            {
                                return snip[checked(i + 1)];
                            }

                            charCounter = checked(charCounter + 1);
                        }
                    }
                    else
                    {
                        return snip[checked(i + 1)];
                    }

                    i = expression.IndexOf(']', i);
                }
                else
                {
                    if (charCounter == position)
                        return c;

                    charCounter = checked(charCounter + 1);
                }
            }

            return '\0';
        }

        #endregion
    }
}

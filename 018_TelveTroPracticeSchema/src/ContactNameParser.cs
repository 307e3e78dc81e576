#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

#endregion

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// This class assists parsers in generating correctly normalized name information.
    /// </summary>
    public class ContactNameParser
    {
        #region Private Members

        /// <summary>
        /// Gets the known prefixes.
        /// </summary>
        private readonly IEnumerable<string> KnownPrefixes = new[]
        {
            "Dr." ,
            "Dr" ,
            "Drs." ,
            "Drs" ,
            "Miss" ,
            "Mr." ,
            "Mr" ,
            "Messrs." ,
            "Messrs" ,
            "Mrs." ,
            "Mrs" ,
            "Mesdames" ,
            "Ms." ,
            "Ms" ,
            "Mss." ,
            "Mss" ,
            "Mses" ,
            "Prof." ,
            "BC",
            "The",
            "Master",
            "Fr.",
            "Fr",
            "Dent",
            "PA"
        };

        /// <summary>
        /// Gets the known suffixes.
        /// </summary>
        private readonly IEnumerable<string> KnownSuffixes = new[]
        {
            "I" ,
            "II" ,
            "III" ,
            "IV" ,
            "V" ,
            "VI" ,
            "Jr" ,
            "Jr." ,
            "Sr" ,
            "Sr." ,
            "Esq." ,
            "Esq" ,
            "Esquire" ,
            "MD" ,
            "DDS" ,
            "PHD"
        };

        /// <summary>
        /// Gets the name concatenators.
        /// </summary>
        private readonly IEnumerable<string> NameConcatenators = new[]
        {
            "and" ,
            "&" ,
            "+" ,
            "or" ,
            "'n" ,
            "/",
            "of",
            "the"
        };

        /// <summary>
        /// Gets the last name modifiers.
        /// </summary>
        /// <value>
        /// The last name modifiers.
        /// </value>
        private readonly IEnumerable<string> LastNameModifiers = new[]
        {
            "della" ,
            "du" ,
            "pietro" ,
            "st." ,
            "ter" ,
            "vanden" ,
            "vere" ,
            "bar" ,
            "ben" ,
            "da" ,
            "dal" ,
            "de la" ,
            "de" ,
            "del" ,
            "den" ,
            "der" ,
            "di" ,
            "ibn" ,
            "la" ,
            "le" ,
            "san" ,
            "st" ,
            "ste" ,
            "van" ,
            "van der" ,
            "van den" ,
            "vel" ,
            "von" ,
            "von der" ,
            "mac",
            "mc" ,
            "les"
        };

        /// <summary>
        /// Gets the first name modifiers.
        /// </summary>
        /// <value>
        /// The first name modifiers.
        /// </value>
        private readonly IEnumerable<string> FirstNameModifiers = new[]
        {
            "el"
        };

        /// <summary>
        /// Parse first name.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cultureComparer"></param>
        /// <returns></returns>
        private string GetFirstName(ref string input, CultureComparer cultureComparer)
        {
            var value = input;
            var first = FirstWord(ref value);

            // A first name modifier such as "el" is joined with the following word, so "el Sayed
            // Omar" yields first name "el Sayed".
            if (FirstNameModifiers.Contains(first, cultureComparer))
            {
                var value2 = value;
                var first2 = FirstWord(ref value2);

                // When nothing follows the modifier, it stays the first name alone and the input
                // is not consumed further.
                if (first2.Length > 0)
                {
                    first = ContactName.JoinStrings(first, first2);
                    value = value2;
                }
            }

            var value3 = value;
            var first3 = FirstWord(ref value3);

            // A concatenator after the first name pulls in a second first name by recursion, so
            // "John and Mary Smith" gives first name "John and Mary".
            if (IsConcatenator(first3, cultureComparer))
            {
                var firstName = GetFirstName(ref value3, cultureComparer);

                // If no name follows the concatenator, it is left in the input, where it later
                // ends up in the middle name.
                if (firstName.Length > 0)
                {
                    value = value3;

                    first = ContactName.JoinStrings(first, first3, firstName);
                }
            }

            input = value;

            return first;
        }

        /// <summary>
        /// Parse last names.  
        /// </summary>
        /// <param name="input"></param>
        /// <param name="cultureComparer"></param>
        /// <returns></returns>
        private string GetLastName(ref string input, CultureComparer cultureComparer)
        {
            var value = input;
            var last = LastWord(ref value);

            var value2 = value;
            var last2 = LastWord(ref value2);
            var value3 = value2;
            // The two words before the last are joined so that two-word modifiers like "van der"
            // are tried before one-word ones like "der".
            var last3 = ContactName.JoinStrings(LastWord(ref value3), last2);

            // "Jan van der Berg" gives last name "van der Berg"; the two-word test must come first
            // or only "der Berg" would be taken.
            if (LastNameModifiers.Contains(last3, cultureComparer))
            {
                last = ContactName.JoinStrings(last3, last);
                value = value3;
            }
            else if (LastNameModifiers.Contains(last2, cultureComparer))
            {
                last = ContactName.JoinStrings(last2, last);
                value = value2;
            }

            var value4 = value;
            var last4 = LastWord(ref value4);

            // A concatenator before the last name pulls in a further last name by recursion, so
            // "Smith and Jones" is taken as one last name.
            if (IsConcatenator(last4, cultureComparer))
            {
                var lastName = GetLastName(ref value4, cultureComparer);

                if (lastName.Length > 0)
                {
                    value = value4;
                    last = ContactName.JoinStrings(lastName, last4, last);
                }
            }

            input = value;

            return last;
        }

        /// <summary>
        /// Remove the last word from the provided string.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private static string LastWord(ref string fullName)
        {
            var trimmed = fullName.TrimEnd();

            var end = trimmed.Length - 1;

            // The loop stops above index 0, so a string without a separator is returned whole and
            // the input becomes empty.
            for (var i = end; i > 0; i--)
            {
                var c = trimmed[i];

                // A separator right at the current end is skipped by moving the end back, so it is
                // not returned as part of the word.
                if (char.IsSeparator(c) && i == end)
                {
                    end--;
                }
                else if (char.IsWhiteSpace(c) || char.IsSeparator(c) || c == ',')
                {
                    // The word ends at a space or comma; the comma itself stays at the end of the
                    // remaining input.
                    var result = trimmed.Substring(i + 1, end - i);
                    fullName = trimmed.Substring(0, i);
                    return result;
                }
            }

            fullName = string.Empty;

            return trimmed;
        }

        /// <summary>
        /// Removes the first word from the specified full name and sets the shortened name in the fullName parameter.
        /// </summary>
        /// <param name="fullName">Full name.</param>
        private static string FirstWord(ref string fullName)
        {
            fullName = fullName.TrimStart();

            var first = 0;

            for (var i = first; i < fullName.Length; i++)
            {
                var c = fullName[i];

                // A separator at the start is skipped by moving the word start forward.
                if (char.IsSeparator(c) && i == first)
                {
                    first++;
                }
                else if (char.IsWhiteSpace(c) || char.IsSeparator(c) || c == ',')
                {
                    var result = fullName.Substring(first, i - first);
                    // The remainder keeps the delimiter but is trimmed at the start, so a trailing
                    // comma after the first word stays there.
                    fullName = fullName.Substring(i).TrimStart();
                    return result;
                }
            }

            var value = fullName;
            fullName = string.Empty;
            return value;
        }

        /// <summary>
        /// Gets the suffix.
        /// </summary>
        /// <param name="fullName">Full name.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>String value.</returns>
        private string GetSuffix(ref string fullName, CultureComparer cultureComparer)
        {
            var value = fullName;
            var lastWord = LastWord(ref value);

            // A last word fully in parentheses, such as "(Ret.)", counts as a suffix just like a
            // known suffix.
            if (IsKnownSuffix(lastWord, cultureComparer) || (lastWord.StartsWith("(", false, cultureComparer.CurrentCulture) && lastWord.EndsWith(")", false, cultureComparer.CurrentCulture)))
            {
                fullName = value;
                return lastWord;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        /// <param name="fullName">Full name.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>String value.</returns>
        private string GetPrefix(ref string fullName, CultureComparer cultureComparer)
        {
            var value = fullName;
            var firstWord = FirstWord(ref value);

            if (IsKnownPrefix(firstWord, cultureComparer))
            {
                fullName = value;

                var value2 = value;
                var concatenator = FirstWord(ref value2);

                // A concatenator after a prefix takes one more word as a second prefix, so "Mr.
                // and Mrs. Smith" gives prefix "Mr. and Mrs.".
                if (IsConcatenator(concatenator, cultureComparer))
                {
                    var value3 = value2;
                    var secondPrefix = FirstWord(ref value3);

                    // With no word after the concatenator, only the first prefix is taken and the
                    // concatenator stays in the input.
                    if (secondPrefix.Length > 0)
                    {
                        fullName = value3;
                        return ContactName.JoinStrings(firstWord, concatenator, secondPrefix);
                    }
                }

                return firstWord;
            }

            return string.Empty;
        }

        /// <summary>
        /// Determines whether [is concatenator] [the specified word].
        /// </summary>
        /// <param name="word">The word.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>
        ///     <c>true</c> if [is concatenator] [the specified word]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsConcatenator(string word, CultureComparer cultureComparer)
        {
            return NameConcatenators.Contains(word, cultureComparer);
        }

        /// <summary>
        /// Determines whether [is known prefix] [the specified first word].
        /// </summary>
        /// <param name="firstWord">The first word.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>
        ///     <c>true</c> if [is known prefix] [the specified first word]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsKnownPrefix(string firstWord, CultureComparer cultureComparer)
        {
            return KnownPrefixes.Contains(firstWord, cultureComparer);
        }

        /// <summary>
        /// Determines whether [is known suffix] [the specified last word].
        /// </summary>
        /// <param name="lastWord">The last word.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>
        ///     <c>true</c> if [is known suffix] [the specified last word]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsKnownSuffix(string lastWord, CultureComparer cultureComparer)
        {
            return KnownSuffixes.Contains(lastWord, cultureComparer);
        }

        /// <summary>
        /// Takes the last text within parenthesis off the input string and returns it.
        /// </summary>
        /// <param name="fullName">The input.</param>
        /// <param name="cultureComparer"></param>
        /// <returns>Trailing Parenthesized Name portion or empty string if there is none.</returns>
        private static string GetLastParenthesizedPart(ref string fullName, CultureComparer cultureComparer)
        {
            // The text is scanned backwards with a depth count, so nested parentheses like "(a
            // (b))" come off as one group. Unbalanced brackets return empty and leave the input as
            // it is.
            if (fullName.EndsWith(")", false, cultureComparer.CurrentCulture))
            {
                var parenDepth = 0;
                for (var i = fullName.Length - 1; i >= 0; i--)
                {
                    var c = fullName[i];
                    if (c == ')')
                    {
                        parenDepth++;
                    }
                    else if (c == '(')
                    {
                        parenDepth--;
                        if (parenDepth == 0)
                        {
                            var result = fullName.Substring(i);
                            fullName = fullName.Substring(0, i).TrimEnd();
                            return result;
                        }
                    }
                }
            }

            return string.Empty;
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Takes the specified full name and given the current culture tries to determine the organizational name.
        /// </summary>
        /// <param name="fullName">The input string containing the full name.</param>
        /// <param name="currentCulture">The culture to assume the name is in. </param>
        /// <returns>The result of the parsing.</returns>
        public ContactName Parse(string fullName, CultureInfo currentCulture)
        {
            // A null full name throws here; empty input gives an empty ContactName.
            fullName = fullName.Trim();
            var culture = new CultureComparer(currentCulture);
            // A trailing parenthesized part is taken off first and kept as part of the suffix, so
            // the word splitting below never sees it.
            var result = GetLastParenthesizedPart(ref fullName, culture);
            // A space after every period and closing bracket splits joined tokens, so "Dr.Smith"
            // becomes "Dr. Smith".
            fullName = fullName.Replace(".", ". ").Replace(")", ") ").Trim();
            // Double spaces are collapsed: each pair gets a \x07 mark, and the mark with its space
            // is then removed. Any \x07 already in the input is first turned into a space.
            fullName = fullName.Replace("\x07", " ").Replace("  ", " \x07").Replace("\x07 ", "").Replace("\x07", "");

            var extendedLastName = "";
            var lastName = "";

            var ret = GetPrefix(ref fullName, culture);
            // The suffix is taken before the comma test, so in "Smith, John Jr." the "Jr." is not
            // read as part of the first name.
            result = ContactName.JoinStrings(GetSuffix(ref fullName, culture), result);

            // Drops the comma that was in front of a suffix, as in "John Smith, MD", so it is not
            // taken as a Last, First comma.
            if (result.Length > 0 && fullName.EndsWith(",", false, currentCulture))
            {
                fullName = fullName.Substring(0, fullName.Length - 1).Trim();
            }

            // Assume that a name containing a comma is of the form Last, First
            var commaPos = currentCulture.CompareInfo.IndexOf(fullName, ",");

            if (commaPos >= 0)
            {
                // Text before the comma is the last name. It may still hold a suffix or a prefix
                // after the comma, and both are checked below.
                lastName = fullName.Substring(0, commaPos).Trim();
                fullName = fullName.Substring(commaPos + 1).TrimStart();

                result = ContactName.JoinStrings(GetSuffix(ref lastName, culture), result);
                ret = ContactName.JoinStrings(ret, GetPrefix(ref fullName, culture));
            }

            // Only look for the first name if there is no prefix
            if (ret.Length == 0)
            {
                // Find First Name
                extendedLastName = GetFirstName(ref fullName, culture);
            }

            // The last name is read from the end only when no comma form already supplied it.
            if (lastName.Length == 0)
            {
                lastName = GetLastName(ref fullName, culture);
            }

            // With a prefix, the first name is taken after the last name.
            if (ret.Length != 0)
            {
                extendedLastName = GetFirstName(ref fullName, culture);
            }

            // Whatever is left between first and last name is the middle name.
            var middleName = fullName.Trim();

            // We only have a last name because we wanted a suffix
            if (result.Length > 0 && ret.Length == 0 && middleName.Length == 0 && extendedLastName.Length > 0 && lastName.Length == 0)
            {
                // A single word plus a suffix, as in "Smith Jr.", was read as the first name; it
                // is moved to the last name instead.
                lastName = extendedLastName;
                extendedLastName = "";
            }

            return new ContactName(ret, extendedLastName, middleName, lastName, result);
        }

        #endregion

        /// <summary>
        /// Compares strings with the culture's case-insensitive rules; it is only used for list
        /// lookups.
        /// </summary>
        internal class CultureComparer : IEqualityComparer<string>
        {
            internal CultureComparer(CultureInfo currentCulture)
            {
                CurrentCulture = currentCulture;
            }

            internal CultureInfo CurrentCulture { get; private set; }

            public bool Equals(string x, string y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return CurrentCulture.CompareInfo.Compare(x, y, CompareOptions.IgnoreCase) == 0;
            }

            public int GetHashCode(string obj)
            {
                // The hash is case-sensitive while Equals is not. The lookups here use Contains,
                // which only calls Equals.
                return obj.GetHashCode();
            }
        }
    }
}

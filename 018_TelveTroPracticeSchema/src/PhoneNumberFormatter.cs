using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  /// <summary>
  ///   A class to format phone number strings using a formatting mask
  /// </summary>
  public class PhoneNumberFormatter {
    /// <summary>
    /// Keyed by the closing character, since the mask is scanned from right to left and the closer
    /// is met first.
    /// </summary>
    static readonly Dictionary<char, char> PairedCharacters = new Dictionary<char, char> {
                                                                                           {')', '('},
                                                                                           {'>', '<'},
                                                                                           {']', '['},
                                                                                           {'}', '{'}
                                                                                         };

    readonly Regex _plusDigitsExpression = BuildRegex();

    static string NonCapturingGroup(string expression) {
      return "(?:" + expression + ")";
    }

    static string Optional(string expression) {
      return "(" + expression + ")?";
    }

    static string InParens(string expression) {
      return @"(\(" + expression + @"\))";
    }

    /// <summary>
    ///   This is the regular expression that we'll be using to parse the string. This is fairly convoluted.
    /// </summary>
    /// <returns></returns>
    static Regex BuildRegex() {
      // The alternatives include " /" and " - " as separators.
      var seperator = NonCapturingGroup(@"\.|-|/| /| | - ");
      var seperatedDesimal = NonCapturingGroup(@"\d{3}" + seperator + @"\d{4}");
      var parentheticalExpression = InParens(@"\d{3}");
      var parentheticalWhitespace = InParens(" *");
      var digitGroup = NonCapturingGroup(@"\d{3}|" + parentheticalExpression + "|" + parentheticalWhitespace) +
                     seperator + "*" + seperatedDesimal;
      var andOrExpression = NonCapturingGroup(digitGroup + "|" + seperatedDesimal);

      var countryPrefix = @"\d+" + seperator;
      var firstGroup = NonCapturingGroup(Optional(countryPrefix) + andOrExpression);
      // Group 1 captures an optional leading plus; group 2 captures the rest, which is either
      // plain digits or a separated number with an optional country prefix.
      var expressionText = "^(\\+)?(\\d+|" + firstGroup + ")$";
      return new Regex(expressionText, RegexOptions.Compiled);
    }

    /// <summary>Formats the number.</summary>
    /// <param name="input">The actual phone number string.</param>
    /// <param name="format">The format string to use to format the phone number.</param>
    /// <returns></returns>
    [NotNull]
    public string FormatNumber(string input, string format) {
      if (string.IsNullOrEmpty(input)) {
        return string.Empty;
      }

      if (string.IsNullOrEmpty(format)) {
        return input;
      }

      // we preceed any supplied plusses, extracted from the input, by any other charaterors in the input other
      // than this expecting only digits
      var matches = _plusDigitsExpression.Match(input);
      if (matches.Success) {
        var plusSign = matches.Groups[1].Value;
        // Only the digits are kept, so the separators in the input are discarded and the mask
        // supplies its own.
        var phoneNumber = new string(matches.Groups[2].Value.Where(char.IsDigit).ToArray());

        var formattedNumber = FormatDigits(phoneNumber, format);
        return plusSign + formattedNumber;
      }

      // Input the pattern does not recognise is returned unchanged.
      return input;
    }

    /// <summary>Formats the digits.</summary>
    /// <param name="digits">The digits with which we intend to replace the corresponding phone foramt mask digits.</param>
    /// <param name="format">The phone number format mask.</param>
    /// <returns></returns>
    [NotNull]
    static string FormatDigits([NotNull] string digits, [NotNull] string format) {
      if (string.IsNullOrEmpty(digits)) {
        return string.Empty;
      }

      if (string.IsNullOrEmpty(format)) {
        return digits;
      }

      var unmatchedPairs = new Stack<char>();
      // Digits are filled from the right, so a short number fills only the tail of the mask. For
      // example, "5551234" with mask "(###) ###-####" gives "555-1234", and the opening
      // parenthesis is left out.
      var digitIndex = format.Length - 1;
      var sb = new StringBuilder();

      foreach (var digit in digits.Reverse()) {
        // Copies the literal mask characters to the output until the next digit slot. A closing
        // character remembers its opener, and meeting that opener clears it.
        while (digitIndex >= 0 && format[digitIndex] != '#' && (char.IsDigit(format[digitIndex]) == false)) {
          var c = format[digitIndex];

          char pair;
          if (PairedCharacters.TryGetValue(c, out pair)) {
            unmatchedPairs.Push(pair);
          }
          else if (unmatchedPairs.Count > 0 && c == unmatchedPairs.Peek()) {
            unmatchedPairs.Pop();
          }

          if (char.IsDigit(c) == false) {
            sb.Insert(0, c);
            --digitIndex;
          }
        }

        sb.Insert(0, digit);
        --digitIndex;
      }

      // Openers whose closers were already copied are added to the front so that brackets stay
      // balanced.
      foreach (var c in unmatchedPairs) {
        sb.Insert(0, c);
      }
      return sb.ToString();
    }
  }
}

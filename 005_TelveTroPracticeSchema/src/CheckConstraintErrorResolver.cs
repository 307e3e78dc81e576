/*
 * Builds a localized check-constraint error message by filling in placeholders in the constraint's
 * message text. FormatMessage scans the text with ParseBracketedText and turns each [COLUMN] into
 * the column's caption. Each [COLUMN=VALUE] becomes the localized description of an enum value, or
 * the caller-supplied fallback when no enum matches. The enum lookup table is built once per
 * instance, on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Online;

namespace TelveTro.PracticeSchema
{
	public class CheckConstraintErrorResolver
	{
		public string FormatMessage(CultureInfo languageInfo, GlossaryTerms glossaryTerms, CheckConstraint checkConstraint, DataRow? row = null, Func<string, string, string>? namedValueBackupResolver = null)
		{
			if (namedValueBackupResolver == null)
			{
				// The default fallback returns the raw value, so an unmatched [COLUMN=VALUE]
				// becomes just VALUE.
				namedValueBackupResolver = (name, value) => value;
			}
			string message = CheckConstraints.GetErrorMessage(checkConstraint, languageInfo) ?? string.Empty;
			StringBuilder sb = new StringBuilder(message);

			// modify message, replacing [COLUMN] with its caption and [COLUMN=VALUE] with the value's description
			foreach (Tuple<int, int, string> bracketedText in ParseBracketedText(message).Distinct())
			{
				// The brackets are stripped and only the first '=' splits, so "[A=B=C]" gives name
				// "A" and value "B=C", while "[A=]" has an empty value and is treated as a
				// caption.
				string[] parts = bracketedText.Item3.Substring(1, bracketedText.Item3.Length - 2).Split(new[] { '=' }, 2);
				string columnName = parts[0];
				string columnValue = parts.Length > 1 ? parts[1] : string.Empty;
				sb = sb.Replace(bracketedText.Item3, string.IsNullOrEmpty(columnValue) ? EntityExtensions.GetCaption(languageInfo, glossaryTerms, checkConstraint.TableName, columnName, row) : GetEnumDescriptionForColumnAndValue(languageInfo, columnName, columnValue) ?? namedValueBackupResolver(columnName, columnValue));
			}
			return sb.ToString();
		}

		private static IEnumerable<Tuple<int, int, string>> ParseBracketedText(string text)
		{
			for (int start = 0; start < text.Length; start++)
			{
				// A '[' preceded by a backslash is skipped, and an unclosed '[' yields nothing and
				// ends the scan.
				if (text[start] == '[' && (start == 0 || text[start - 1] != '\\'))
				{
					int begin = start;
					int end = start++;
					while (start < text.Length && text[start] != ']')
					{
						end = start++;
					}
					if (start < text.Length && text[start] == ']')
					{
						yield return Tuple.Create(begin, start - begin + 1, text.Substring(begin, start - begin + 1));
					}
				}
			}
		}

		private string? GetEnumDescriptionForColumnAndValue(CultureInfo languageInfo, string columnName, string columnValue)
		{
			if (_enumMap.Value.TryGetValue(StringTools.RemoveEnd(columnName, "_KEY", StringComparison.Ordinal), out Type? enumValueType))
			{
				object? enumValue = Enum.Parse(enumValueType, columnValue);
				// A numeric string parses even when no member has that value, so IsDefined filters
				// it out and null sends FormatMessage to its fallback.
				return Enum.IsDefined(enumValueType, enumValue) ? EnumerationExtensions.GetEnumDescription(languageInfo, enumValue) : null;
			}
			return null;
		}

		private readonly Lazy<Dictionary<string, Type>> _enumMap = new(() => EnumerationUtils.GetDatabaseEnumTypes().ToDictionary(t => InvariantCulture.ToLower(EnumerationExtensions.TableNameForEnum(t))));
	}
}

/*
 * An attribute that ties a formula error class to the text that stands for it in formulas. The
 * constructor insists on a class derived from FormulaErrorBase and checks the text.
 * FormulaErrorBase scans for these attributes to build its registry.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace TelveTro.Common.Reports.Formulas
{
	[AttributeUsage(AttributeTargets.Class), CLSCompliant(false)]
	public sealed class FormulaErrorAttribute : Attribute
	{
		public string StringRepresentation {
			get; private set;
		}

		public Type ClassType {
			get; private set;
		}

		public FormulaErrorAttribute(string stringRepresentation, Type classType) {
			if (classType == null) {
				throw new ArgumentNullException(nameof(classType));
			}
			if (!classType.IsSubclassOf(typeof(FormulaErrorBase))) {
				throw new InvalidOperationException(DoNotTranslate.ErrorMessage_FormulaErrorAttributeClassMustDerive);
			}
			ValidateStringRepresentation(stringRepresentation, nameof(stringRepresentation));
			StringRepresentation = stringRepresentation;
			ClassType = classType;
		}
		
		internal static void ValidateStringRepresentation(string paramValue, string paramName) {
			// The text must be non-empty and must not start with a digit.
			if (paramValue.Length == 0) {
				throw new ArgumentException("paramValue.Length == 0", paramName);
			}
			if (Regex.IsMatch(paramValue.Substring(0, 1), "[0-9]")) {
				throw new ArgumentException(DoNotTranslate.ErrorMessage_StringRepresentationCannotStartWithNumber, paramName);
			}
			// These characters are rejected anywhere in the text, and the first one found is named
			// in the exception.
			char[] invalidCharacters = ",:()[]{}'\"".ToCharArray();
			foreach (char invalidChar in invalidCharacters) {
				if (paramValue.IndexOf(invalidChar) != -1) {
					throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_StringRepresentationContainsInvalidCharacter, invalidChar), paramName);
				}
			}
		}
	}
}

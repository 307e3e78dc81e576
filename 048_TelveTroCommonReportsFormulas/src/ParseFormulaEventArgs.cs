/*
 * Carries the state of one parse step between the formula parser and its event handlers: the
 * remaining text, an uppercase copy kept in sync with it, flags for what the parser expects next,
 * and the ParsedFormula being built.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
	public class ParseFormulaEventArgs : EventArgs
	{
		private readonly ExpectedParameterTypeCollection _expectedParameterTypes;
		private string _workingString;

		public string WorkingString
		{
            get => _workingString;
            // Each assignment also refreshes WorkingStringUPPER, so the two never drift apart.
            set
			{
				_workingString = value;
				WorkingStringUPPER = value.ToUpperInvariant();
			}
		}

		public string WorkingStringUPPER { get; private set; }

		public bool DoingParameterList { get; private set; }

		public ExpectedParameterTypeCollection ExpectedParameterTypes => _expectedParameterTypes;

		public ParsedFormula ParsedFormula { get; private set; }

		public bool ExpectingOperator { get; set; }

		public bool FinishedParsing { get; set; }

		public bool Success { get; set; }

		public bool LastCharacterWasBackslash { get; set; }

		public ParseFormulaEventArgs(string workingString,
			bool doingParameterList, ParsedFormula parsedFormula,
			ExpectedParameterTypeCollection expectedParameterTypes)
		{
			WorkingString = workingString;
			DoingParameterList = doingParameterList;
			// Expected parameter types are required only while a parameter list is being parsed;
			// otherwise they are always null.
			if (DoingParameterList)
			{
                if (expectedParameterTypes == null)
                {
                    throw new ArgumentNullException(nameof(expectedParameterTypes));
                }

				_expectedParameterTypes = expectedParameterTypes;
			}
		    else
		    {
		        _expectedParameterTypes = null;
		    }

			ParsedFormula = parsedFormula;
			ExpectingOperator = false;
			FinishedParsing = false;
			Success = false;
		}

		/// <summary>
		/// Changes go straight into the ParsedFormula passed to the constructor, so a handler's
		/// additions are visible to the caller.
		/// </summary>
		public void AddToParsedFormula(object item)
		{
			ParsedFormula.Add(item);
		}

		public void ClearParsedFormula()
		{
			ParsedFormula.Clear();
		}
	}
}

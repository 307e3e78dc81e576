using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;


namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Represents a Formula that can evaluate to a value.  The formula is made up of operators, variables, special parameters, and/or nested formulas.
	/// </summary>
	public class Formula : ValueItemBase, IDisposableFormulaItem
	{
		private bool _disposing;
		private bool _isDisposed;
		/// <summary>
		/// The FormulaEngine associated with this Formula.
		/// </summary>
		private readonly FormulaEngine _formulaEngine;

		private FormulaErrorBase formulaParsingError;
		//	A parenthesized nested formula is only parsed when it needs to be, either in the ParsedFormula property, evaluation, or other methods.  When it is parsed it will be stored in this variable.
		private ParsedFormula _parsedFormula;

		private readonly Formula _parentFormula;

		/// <summary>
		/// The IFormulaContainer that the formula is associated with.
		/// </summary>
		private readonly IFormulaContainer _formulaContainer;

		private readonly string originalFormulaString;
		private TextWithFormulas nestedTextWithFormulas;
		
		public Formula(string formula, FormulaEngine formulaEngine, IFormulaContainer formulaContainer)
		{
			if (formulaEngine == null)
				throw new ArgumentNullException("formulaEngine");

			originalFormulaString = formula;
			_formulaEngine = formulaEngine;
			_formulaContainer = formulaContainer;
			_parentFormula = null;
		}
		
		public Formula(string formula, FormulaEngine formulaEngine, IFormulaContainer formulaContainer, Formula parentFormula)
		{
			if (formulaEngine == null)
				throw new ArgumentNullException("formulaEngine");
			if (parentFormula == null)
				throw new ArgumentNullException("parentFormula");

			originalFormulaString = formula;
			_formulaEngine = formulaEngine;
			_formulaContainer = formulaContainer;
			_parentFormula = parentFormula;
		}

		/// <summary>
		/// Constructor, the ParsedFormula property of the ParameterItemBase is set in this constructor.
		/// </summary>
		/// <param name="parsedFormula"></param>
		/// <param name="formulaContainer"></param>
		/// <param name="parentFormula"></param>
		protected Formula(ParsedFormula parsedFormula, IFormulaContainer formulaContainer, Formula parentFormula)
		{
			if (parsedFormula == null)
				throw new ArgumentNullException("parsedFormula");
			if (parsedFormula.FormulaEngine == null)
				throw new ArgumentException("parsedFormula.FormulaEngine == null");
			if (parentFormula == null)
				throw new ArgumentNullException("parentFormula");

			_parsedFormula = parsedFormula;
			_formulaEngine = parsedFormula.FormulaEngine;
			_formulaContainer = formulaContainer;
			_parentFormula = parentFormula;
		}

		/// <summary>
		/// The language information of the FormulaEngine associated with this Formula.
		/// </summary>
		public CultureInfo LanguageInfo => this.FormulaEngine.LanguageInfo;
				
		/// <summary>
		/// Informs you if the formula is valid, that it was parsed correctly.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (_parsedFormula == null)
					this.ParseThisFormula();
				return (_parsedFormula != null && _parsedFormula.IsValid);
			}
		}

		/// <summary>
		/// The string representation of the Formula.  If this Formula is not valid then this will be the original formula string that was passed in when constructing the class.
		/// </summary>
		public override string StringRepresentation
		{
			get
			{
				if (_parsedFormula == null)
					this.ParseThisFormula();
				return IsValid == true ? _parsedFormula.StringRepresentation : originalFormulaString;
			}
		}

		/// <summary>
		/// The FormulaEngine associated with this Formla
		/// </summary>
		[NotNull]
		public FormulaEngine FormulaEngine => _formulaEngine;

		/// <summary>
		/// If IsValid is false, this property will contain information about why.  If IsValid is true, this property will be null.
		/// </summary>
		[CLSCompliant(false)]
		public FormulaErrorBase FormulaParsingError
		{
			get
			{
				if (_parsedFormula == null)
					this.ParseThisFormula();
				return formulaParsingError;
			}
		}
		
		/// <summary>
		/// Parses the FormulaString and returns the resulting ParsedFormula object.
		/// </summary>
		public ParsedFormula ParsedFormula
		{
			get
			{
				if (_parsedFormula == null)
					this.ParseThisFormula();
				return _parsedFormula;
			}

		}

		/// <summary>
		/// Gets the parent formula.  Will be null if this formula has no parent formula.
		/// </summary>
		public Formula ParentFormula => _parentFormula;
		
		/// <summary>
		/// The IFormulaContainer object that this Formla belongs to.
		/// </summary>
		public IFormulaContainer FormulaContainer
		{
			get
			{
				if (_formulaContainer != null && !_formulaContainer.IsAlive)
					return null;
				return _formulaContainer;
			}
		}

		/// <summary>
		/// The page number that the Formula is being evaluated on.  If this Formula does not have an IFormulaContainer object, then this function will return 
		/// the page number for the FormulaEngine's PageNumberProvider.  If a page number cannot be determined then -1 will be returned.
		/// </summary>
		public int PageNumber
		{
			get
			{
				if (FormulaContainer != null && FormulaContainer.IsAlive == true)
				{
					int? containerPageNumber = this.FormulaEngine.GetPageNumber(FormulaContainer.Key);
					if (containerPageNumber != null)
						return (int)containerPageNumber;
				}
				if (this.FormulaEngine.PageNumberProvider != null)
					return this.FormulaEngine.PageNumberProvider.CurrentPageNumber;
				return -1;
			}
		}

		/// <summary>
		/// Gets the value format of the formula.  The value format will be retrieved from the items contained in the Formula if the Formula does not have its own
		/// value format that has already been set.  If the items have differing formats, then the property will return null.
		/// </summary>
		public override FormatBase ValueFormat
		{
			get
			{
				if (_parsedFormula == null)
					this.ParseThisFormula();
				if (IsValid == false)
					return null;
				FormatBase valueFormat = base.ValueFormat;
				if (valueFormat != null)
					return valueFormat;

				foreach (object obj in this.ParsedFormula)
				{
					IValueContainsFormat valueContainsFormat = obj as IValueContainsFormat;
					if (valueContainsFormat != null)
					{
						FormatBase itemFormat = valueContainsFormat.ValueFormat;
						if (itemFormat != null)
						{
							if (valueFormat == null)
								valueFormat = itemFormat;
							else if (!valueFormat.IsFormatEqual(itemFormat))
								return null;
							continue;
						}
					}
				}
				return valueFormat;
			}
		}

		/// <summary>
		/// The original Formula String as passed in when creating the Formula class.
		/// </summary>
		public string OriginalFormulaString => originalFormulaString;

		/// <summary>
		/// When the calculation is done, this property will be set to the TextWithFormulas created by parsing the result.  If the result does not parse into another
		/// TextWithFormulas object then this property will be null.
		/// </summary>
		public TextWithFormulas NestedTextWithFormulas => nestedTextWithFormulas;

		/// <summary>
		/// Indicates whether the value format should be ignored when the formula evaluates to another TextWithFormulas obect (that contains more formulas) and
		/// that TextWithFormulas is evaluated.  By default this is false.
		/// </summary>
		public bool IgnoreValueFormatInTextWithFormulasCalculateValue { get; set; }

		/// <summary>
		/// A static helper function that finds the location in the string of the closing bracket that matches the first opening bracket found in the string.  
		/// Returns -1 if no closing bracket found.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <returns>The location in the string of the closing bracket that matches the the first opening bracket found in the string.  Returns -1 if no closing bracket 
		/// found.</returns>
		public static int FindCloseBracket(string theText)
		{
			return Formula.FindCloseBracket(theText, false);
		}

		/// <summary>
		/// A static helper function that finds the location in the string of the closing bracket that matches the first opening bracket found in the string.  
		/// Returns -1 if no closing bracket found.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <param name="parseWithoutEscapeCharacters">If this is true then escape characters will be ignored when searching for matching brackets and backslashes will be treated 
		/// like any other character.</param>
		/// <returns>The location in the string of the closing bracket that matches the the first opening bracket found in the string.  Returns -1 if no closing bracket 
		/// found.</returns>
		public static int FindCloseBracket(string theText, bool parseWithoutEscapeCharacters)
		{
			bool startedInBrackets = false;
			int numberOfOpenBrackets = 0;
			for (int i = 0; i < theText.Length; i++)
			{
				if (theText[i] == '[')
				{
					// A bracket counts unless the character before it is a backslash; a doubled
					// backslash before it (e.g. "\\[") is an escaped backslash, so the bracket
					// still counts. A single "\[" is skipped.
					if (parseWithoutEscapeCharacters || i == 0 || theText[i - 1] != '\\' || (i >= 2 && theText[i - 2] == '\\'))
					{
						if (startedInBrackets == false)
							startedInBrackets = true;
						numberOfOpenBrackets++;
					}
				}
				else if (theText[i] == ']' && (parseWithoutEscapeCharacters || i == 0 || theText[i - 1] != '\\' || (i >= 2 && theText[i - 2] == '\\')))
					numberOfOpenBrackets--;

				// The depth is only checked after the first counted '[' has been seen, so a
				// leading ']' drives the count negative and is ignored rather than returned.
				// Example: "a[b[c]d]e" returns 7.
				if (startedInBrackets == true && numberOfOpenBrackets == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// A static helper function that finds the location in the string of the opening bracket that matches the first closing bracket found in the string.  
		/// Returns -1 if no closing bracket found.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <returns>The location in the string of the opening bracket that matches the the first closing bracket found in the string.  Returns -1 if no opening bracket 
		/// found.</returns>
		public static int FindOpenBracket(string theText)
		{
			return Formula.FindOpenBracket(theText, false);
		}

		/// <summary>
		/// A static helper function that finds the location in the string of the opening bracket that matches the first closing bracket found in the string.  
		/// Returns -1 if no closing bracket found.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <param name="parseWithoutEscapeCharacters">If this is true then escape characters will be ignored when searching for matching brackets and backslashes will be treated 
		/// like any other character</param>
		/// <returns>The location in the string of the opening bracket that matches the the first closing bracket found in the string.  Returns -1 if no opening bracket 
		/// found.</returns>
		public static int FindOpenBracket(string theText, bool parseWithoutEscapeCharacters)
		{
			if (string.IsNullOrEmpty(theText))
				return -1;

			if (parseWithoutEscapeCharacters)
				return StringOrdinal.IndexOf(theText, "[");

			if (theText[0] == '[')
				return 0;

			bool firstTime = true;
			int previousBracketLocation = -1;
			// Loops while the bracket just found is preceded by a single backslash, i.e. is
			// escaped; the search resumes one character past it. The first pass always runs
			// because firstTime starts true.
			while (firstTime == true || (previousBracketLocation > 0 && theText[previousBracketLocation - 1] == '\\' && (previousBracketLocation < 2 || theText[previousBracketLocation - 2] != '\\')))
			{
				// The search runs on the remainder after the previous hit, so the result is
				// relative and is converted back to an absolute index below.
				int nextBracket = StringOrdinal.IndexOf(theText.Substring(previousBracketLocation + 1, theText.Length - (previousBracketLocation + 1)), "[");
				firstTime = false;
				if (nextBracket == -1)
					return -1;
				// Example: previous hit at 3, next '[' found at offset 2 of the remainder starting
				// at 4, giving 3 + 2 + 1 = 6.
				previousBracketLocation += nextBracket + 1;
			}
			return previousBracketLocation;
		}

		/// <summary>
		/// A static helper function that finds the location in the string of the closing parenthesis that matches the first opening parenthesis found in the string.  
		/// Returns -1 if no closing parenthesis is found.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <returns>The location in the string of the closing parenthesis that matches the the first opening parenthesis found in the string.  Returns -1 if no closing 
		/// parenthesis found.</returns>
		public static int FindCloseParenthesis(string theText)
		{
			bool startedInParenthesis = false;
			int numberOfOpenParenthesis = 0;
			// Parentheses have no escape handling here, unlike brackets and quotes, so any '(' or
			// ')' counts toward the depth, including ones inside quoted text.
			for (int i = 0; i < theText.Length; i++)
			{
				if (theText[i] == '(')
				{
					if (startedInParenthesis == false)
						startedInParenthesis = true;
					numberOfOpenParenthesis++;
				}
				else if (theText[i] == ')')
					numberOfOpenParenthesis--;

				if (startedInParenthesis == true && numberOfOpenParenthesis == 0)
					return i;
			}
			return -1;
		}
		
		/// <summary>
		/// A static helper function that finds the index of the next occurance of a quote (") in the given text.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <returns>The index of the next occurance of a quote (") in the given text.</returns>
		public static int FindNextQuote(string theText)
		{
			return Formula.FindNextQuote(theText, false);
		}

		/// <summary>
		/// A static helper function that finds the index of the next occurance of a quote (") in the given text.
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <param name="parseWithoutEscapeCharacters">If this is true then escape characters will be ignored when searching for the next quote and backslashes will be treated like 
		/// any other character</param>
		/// <returns>The index of the next occurance of a quote (") in the given text.</returns>
		public static int FindNextQuote(string theText, bool parseWithoutEscapeCharacters)
		{
			if (string.IsNullOrEmpty(theText))
				return -1;

			if (parseWithoutEscapeCharacters)
				return StringOrdinal.IndexOf(theText, "\"");

			if (theText[0] == '"')
				return 0;

			bool firstTime = true;
			int previousQuoteLocation = -1;
			// Same escape rule as FindOpenBracket: a quote after a single backslash is skipped;
			// after "\\" it counts.
			while (firstTime == true || (previousQuoteLocation > 0 && theText[previousQuoteLocation - 1] == '\\' && (previousQuoteLocation < 2 || theText[previousQuoteLocation - 2] != '\\')))
			{
				int nextQuote = StringOrdinal.IndexOf(theText.Substring(previousQuoteLocation + 1, theText.Length - (previousQuoteLocation + 1)), "\"");
				firstTime = false;
				if (nextQuote == -1)
					return -1;
				previousQuoteLocation += nextQuote + 1;
			}
			return previousQuoteLocation;
		}

		/// <summary>
		/// A static helper function that removes escape characters from a text string.
		/// </summary>
		/// <param name="theText">The text to remove escape characters from.</param>
		/// <returns>The given text without the escape characters.</returns>
		public static string RemoveEscapeCharacters(string theText)
		{
			return Formula.RemoveEscapeCharacters(theText, null);
		}

		/// <summary>
		/// A static helper function that removes escape characters from a text string.
		/// </summary>
		/// <param name="theText">The text string to remove escape characters from.</param>
		/// <param name="escapeCharactersNotToRemove">An array of escape characters (the backslash should not be included) that should not be removed from the string.</param>
		/// <returns></returns>
		public static string RemoveEscapeCharacters(string theText, char[] escapeCharactersNotToRemove)
		{
			// Escaped backslashes are replaced with a placeholder first, so that a "\\" followed
			// by '"', '[' or ']' is not read as an escaped quote or bracket in the later
			// replacements.
			if ((escapeCharactersNotToRemove == null || Array.IndexOf(escapeCharactersNotToRemove, '\\') == -1))
				theText = theText.Replace("\\\\", "___escape!backslash___");

			if ((escapeCharactersNotToRemove == null || Array.IndexOf(escapeCharactersNotToRemove, '"') == -1))
				theText = theText.Replace("\\\"", "___escape!quotes___");

			if ((escapeCharactersNotToRemove == null || Array.IndexOf(escapeCharactersNotToRemove, '[') == -1))
				theText = theText.Replace("\\[", "___escape!leftbracket___");

			if ((escapeCharactersNotToRemove == null || Array.IndexOf(escapeCharactersNotToRemove, ']') == -1))
				theText = theText.Replace("\\]", "___escape!rightbracket___");

			// All placeholders are restored at the end, even those whose escape was kept. Text
			// already containing one of these placeholder words is therefore changed as well.
			return theText.Replace("___escape!backslash___", "\\").Replace("___escape!quotes___", "\"").Replace("___escape!leftbracket___", "[").Replace("___escape!rightbracket___", "]");
		}

		/// <summary>
		/// A static helper function that adds escape characters to the given text string.
		/// </summary>
		/// <param name="theText">The text string to add escape characters to.</param>
		/// <returns>The given text in which all escape characters have been added.</returns>
		public static string AddEscapeCharacters(string theText)
		{
			return Formula.AddEscapeCharacters(theText, null);
		}

		/// <summary>
		/// A static helper function that adds escape characters to the given text string.
		/// </summary>
		/// <param name="theText">The text string to add escape characters to.</param>
		/// <param name="escapeCharactersNotToAdd">An array of escape characters (the backslash should not be included) that should not be added to the string.</param>
		/// <returns>The give text string in which escape characters from the passed in array have been added.  If the escapeCharactersNotToAdd is null then all 
		/// escape characters will be added.</returns>
		public static string AddEscapeCharacters(string theText, char[] escapeCharactersNotToAdd)
		{
			string retVal = theText;
			// Backslashes must be doubled before the other characters are escaped; otherwise the
			// backslashes added for quotes and brackets would themselves be doubled.
			if ((escapeCharactersNotToAdd == null || Array.IndexOf(escapeCharactersNotToAdd, '\\') == -1))
				retVal = retVal.Replace("\\", "\\\\");

			if ((escapeCharactersNotToAdd == null || Array.IndexOf(escapeCharactersNotToAdd, '"') == -1))
				retVal = retVal.Replace("\"", "\\\"");

			if ((escapeCharactersNotToAdd == null || Array.IndexOf(escapeCharactersNotToAdd, '[') == -1))
				retVal = retVal.Replace("[", "\\[");

			if ((escapeCharactersNotToAdd == null || Array.IndexOf(escapeCharactersNotToAdd, ']') == -1))
				retVal = retVal.Replace("]", "\\]");

			return retVal;
		}

		/// <summary>
		/// A static helper function that determines the index of the first occurance of a single backslash (not "\\") in the given text.  
		/// </summary>
		/// <param name="theText">The text to search.</param>
		/// <returns>The index of the first occurance of a single backslash (not "\\") in the given text.</returns>
		public static int ValidateEscapeSequences(string theText)
		{
			bool firstTime = true;
			int previousBackslashLocation = -1;
			// Continues while the backslash just found is itself preceded by a single backslash,
			// i.e. it is the second half of an escaped pair, and so must be skipped.
			while (firstTime == true || (previousBackslashLocation > 0 && theText[previousBackslashLocation - 1] == '\\' && (previousBackslashLocation < 2 || theText[previousBackslashLocation - 2] != '\\')))
			{
				int nextBackslashLocation = StringOrdinal.IndexOf(theText.Substring(previousBackslashLocation + 1, theText.Length - (previousBackslashLocation + 1)), "\\");
				firstTime = false;
				if (nextBackslashLocation == -1)
					return -1;
				previousBackslashLocation += nextBackslashLocation + 1;
				// A backslash in the last position has no following character and is not reported
				// here.
				if (previousBackslashLocation < theText.Length - 1)
				{
					char nextChar = theText[previousBackslashLocation + 1];
					// Only \\, \[, \] and \" are accepted. The index of the first backslash
					// followed by anything else is returned.
					if (nextChar != '\\' && nextChar != '[' && nextChar != ']' && nextChar != '"')
						return previousBackslashLocation;
				}
			}
			return -1;
		}
		
		public override object Evaluate()
		{
			if (_parsedFormula == null)
				this.ParseThisFormula();
			// The cached result is reused until InvalidateValue clears it; a null EvaluatedValue
			// means the value has not been computed yet.
			if (this.EvaluatedValue != null)
				return this.EvaluatedValue;
			//	Declare the return variable
			object retVal;
			try
			{
				if (IsValid == false)
				{
					// An invalid formula evaluates to its parsing error object instead of
					// throwing, and that error is cached like any other value.
					this.EvaluatedValue = formulaParsingError;
					return formulaParsingError;
				}
				if (_parsedFormula.Count == 0)
				{
					this.EvaluatedValue = string.Empty;
					return string.Empty;
				}
				// Evaluation works on a copy because EvaluateOperatorGroup replaces items in
				// place; the parsed formula must keep its original items for reuse.
				ParsedFormula workingFormula = new ParsedFormula(_parsedFormula);
				if (workingFormula.Count > 1)
				{
					// Groups are applied in the order of Operator.OperatorGroups, which sets the
					// precedence: each group collapses completely before the next group starts.
					foreach (ArrayList operatorGroup in Operator.OperatorGroups)
						this.EvaluateOperatorGroup(workingFormula, operatorGroup);
				}
				// After all groups have run, exactly one item must remain. Anything else, such as
				// two values with no operator between them, is an invalid formula.
				if (workingFormula.Count != 1)
					throw new InvalidFormulaException(this.StringRepresentation, FormulaStrings.ErrorMessage_EvaluatedValueCannotBeObtained(this.LanguageInfo));
				//	Set the return variable
				ValueItemBase valueItemBase = workingFormula[0] as ValueItemBase;
				if (valueItemBase != null)
					retVal = valueItemBase.Evaluate();
				else
					retVal = workingFormula[0];

				ValueWithFormulas valueWithFormulas = retVal as ValueWithFormulas;
				// When the result is itself text containing formulas, it is parsed again and that
				// text's value becomes the result.
				if (valueWithFormulas != null)	//	The value may be formula text
				{
					string stringToEvaluate = valueWithFormulas.StringToEvaluate;
					FormatBase format = valueWithFormulas.Format;
					if (format == null)
						format = new GeneralFormat();
					// The previous nested text is disposed before it is replaced, so repeated
					// evaluations do not leave the formulas it holds undisposed.
					if (this.nestedTextWithFormulas != null)
						this.nestedTextWithFormulas.Dispose();
					this.nestedTextWithFormulas = new TextWithFormulas(stringToEvaluate, format, this.FormulaEngine, this.FormulaContainer);
					bool innerFormulaContainsFormulaValue = false;
					foreach (Formula formula in this.nestedTextWithFormulas.Formulas)
					{
						// If the nested text contains this formula's own text, evaluating it would
						// recurse without end, so a FormatError is returned instead.
						if (formula.ContainsText(StringRepresentation, false))
						{
							retVal = new FormatError(FormulaStrings.ErrorMessage_EvaluatedValueContainsTheFormula(this.LanguageInfo));
							innerFormulaContainsFormulaValue = true;
							this.nestedTextWithFormulas.Dispose();
							this.nestedTextWithFormulas = null;
							break;
						}
					}

					if (innerFormulaContainsFormulaValue == false)
					{
						object innerFormulaObject = this.nestedTextWithFormulas.Value;
						// The nested value is used only when it differs from the raw text. Text
						// with no formula in it keeps the original ValueWithFormulas result.
						if (InvariantCulture.ToString(innerFormulaObject) != stringToEvaluate)
							retVal = innerFormulaObject;
					}
				}
			}
			catch (FormulaErrorException ex)
			{
				retVal = ex.FormulaError;
			}
			//	Set the EvaluatedValue property
			this.EvaluatedValue = retVal;
			return retVal;
		}
		
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// A recalculation is needed if any parsed item or the nested text asks for one; the
			// first true result ends the check.
			foreach (object item in this.ParsedFormula)
			{
				ValueItemBase valueItemBase = item as ValueItemBase;
				if (valueItemBase != null && valueItemBase.ShouldRecalculate(reason))
					return true;
			}
			if (this.NestedTextWithFormulas != null && this.NestedTextWithFormulas.ShouldRecalculate(reason))
				return true;

			return base.ShouldRecalculate(reason);
		}

		public override bool InvalidateValue(RecalculationReasonBase reason)
		{
			//	Determine if the value should be recalculated
			bool returnValue = false;
			if (this.ParsedFormula != null)
			{
				// Every item is visited without stopping early, because InvalidateValue also
				// clears each child's cached value; stopping at the first true would leave stale
				// values in later items.
				foreach (object item in this.ParsedFormula)
				{
					ValueItemBase valueItemBase = item as ValueItemBase;
					if (valueItemBase != null && valueItemBase.InvalidateValue(reason) == true)
						returnValue = true;

				}
			}
			if (this.NestedTextWithFormulas != null && this.NestedTextWithFormulas.InvalidateValue(reason) == true)
				returnValue = true;

			// A forced recalculation always clears the cache, even when no child reports a change.
			if (reason is ForceRecalculateReason)
				returnValue = true;

			if (returnValue)
			{
				// Clearing EvaluatedValue makes the next Evaluate compute the value again.
				this.EvaluatedValue = null;
				this.OnValueInvalidated();
			}
			return returnValue;
		}
		
		public override string GetDetails(DetailsType detailsType)
		{
			if (_parsedFormula == null)
				this.ParseThisFormula();
			StringBuilder retVal = new StringBuilder();

			// Parentheses removed while parsing are added back so the details text matches the
			// original grouping.
			if (this.ParsedFormula.AllInParentheses == true)
				retVal.Append("(");
			foreach (object currentItem in this.ParsedFormula)
			{
				FormulaItemBase formulaItemBase = currentItem as FormulaItemBase;
				if (formulaItemBase != null)
					retVal.Append(formulaItemBase.GetDetails(detailsType));
				else
					retVal.Append(InvariantCulture.ToString(currentItem));
			}
			if (this.ParsedFormula.AllInParentheses == true)
				retVal.Append(")");

			return retVal.ToString();
		}
		
		public bool ContainsNestedFormula(Formula formulaToFind)
		{
			foreach (Formula nestedFormula in this.ParsedFormula.FindAllObjectsOfType(typeof(Formula)))
				if (nestedFormula == formulaToFind)
					return true;
			return false;
		}

		public bool ContainsText(string text, bool caseSensitive)
		{
			// A case-insensitive check converts both sides with ToUpperInvariant, so the result
			// does not depend on the current culture.
			string testString = (caseSensitive == true ? this.StringRepresentation : this.StringRepresentation.ToUpperInvariant());
			string testText = (caseSensitive == true ? text : text.ToUpperInvariant());
			// A match on the whole formula text, on any single item's text, or anywhere inside
			// nested formulas or variable parameters counts as found.
			if (testString == testText)
				return true;
			foreach (object obj in this.ParsedFormula)
			{
				string formulaItemString = InvariantCulture.ToString(obj);
				testString = (caseSensitive == true ? formulaItemString : formulaItemString.ToUpperInvariant());
				if (testString == testText)
					return true;

				Formula formula = obj as Formula;
				if (formula != null)
				{
					if (formula.ContainsText(text, caseSensitive))
						return true;
				}
				else
				{
					VariableBase variableBase = obj as VariableBase;
					if (variableBase != null && variableBase.ParametersContainText(text, caseSensitive))
						return true;
				}
			}
			return false;
		}
		
		#region Convenience Methods

		public virtual bool AggregateFunctionIsValidForQuery(string aggregateFunction)
		{
			return false;
		}

		public virtual void ApplyEvaluationPropertiesFromFormulaContainer(IFormulaContainer container)
		{
			object[] nestedFormulas = this.ParsedFormula.FindAllObjectsOfType(typeof(Formula));
			foreach (Formula nestedFormula in nestedFormulas)
				nestedFormula.ApplyEvaluationPropertiesFromFormulaContainer(container);

			if (this.NestedTextWithFormulas != null)
			{
				foreach (Formula nestedFormula in NestedTextWithFormulas.Formulas)
					nestedFormula.ApplyEvaluationPropertiesFromFormulaContainer(container);
			}
		}

		#endregion

		#region Destructor and Dispose
		~Formula()
		{
			Dispose(false);
		}

		/// <summary>
		/// Disposes the Formula. This method is NOT thread-safe. This must explicitly be called when this object is no longer needed.
		/// </summary>
		public void Dispose()
		{
			// A second call, or a call made while disposal is still running, does nothing. That
			// stops recursion through nested items that point back to this formula.
			if (_disposing || _isDisposed)
				return;

			try
			{
				_disposing = true;
				Dispose(true);
				// The finalizer is suppressed only after disposal succeeds. The finally block
				// marks the object disposed even if Dispose(true) throws.
				GC.SuppressFinalize(this);
			}
			finally
			{
				_disposing = false;
				_isDisposed = true;
			}
		}

		/// <summary>
		/// In this method be sure to call base.dispose(disposing) first.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Reading ParsedFormula here parses the formula when it has not been parsed yet,
				// so disposing an unused formula still does parsing work.
				object[] disposableFormulaItems = this.ParsedFormula.FindAllObjectsOfType(typeof(IDisposableFormulaItem));
				foreach (IDisposableFormulaItem formulaItem in disposableFormulaItems)
					formulaItem.Dispose();
				if (nestedTextWithFormulas != null)
					nestedTextWithFormulas.Dispose();
			}
		}
		#endregion
		
		/// <summary>
		/// This function is called when a nested Formula needs to be created based on a FormulaString.
		/// </summary>
		/// <param name="formula">The FormulaString the nested Formula should be created with.</param>
		/// <param name="formulaEngine">The FormulaEngine to be used by the nested Formula.</param>
		/// <returns>The nested Formula.</returns>
		protected virtual Formula CreateNewNestedFormula(string formula, FormulaEngine formulaEngine)
		{
			Formula retVal = new Formula(formula, formulaEngine, null, this);
			// A nested formula is parsed at once, through FormulaParsingError, so that a bad
			// sub-expression fails the parse of its parent and reports the parent's original text.
			if (retVal.FormulaParsingError != null)
				throw new InvalidFormulaException(this.OriginalFormulaString, retVal.FormulaParsingError, formulaEngine.LanguageInfo);
			return retVal;
		}

		/// <summary>
		/// This function is called when a nested Formula needs to be created based on a ParsedFormula.
		/// </summary>
		/// <param name="parsedFormula">The ParsedFormula the nested Formula should be created with.</param>
		/// <param name="formulaContainer"></param>
		/// <param name="parentFormula"></param>
		/// <returns>The nested Formula.</returns>
		protected virtual Formula CreateNewNestedFormula(ParsedFormula parsedFormula, IFormulaContainer formulaContainer, Formula parentFormula)
		{
			Formula newFormula = new Formula(parsedFormula, formulaContainer, parentFormula);
			return newFormula;
		}

		/// <summary>
		/// This function only needs to be overridden if the Formula contains an inherited ParsedFormula object.  This function should be implemented to create a new
		/// instance of that object.
		/// </summary>
		/// <returns></returns>
		protected virtual ParsedFormula CreateNewParsedFormula()
		{
			return new ParsedFormula(this.FormulaEngine);
		}
		
		/// <summary>
		/// Evaluates all operators found in a certain group.
		/// </summary>
		/// <param name="workingFormula">The formula to do the evaluating and to remove the evaluated items from.</param>
		/// <param name="operatorGroup">The operators that should be evaluated.</param>
		protected void EvaluateOperatorGroup(ParsedFormula workingFormula, ArrayList operatorGroup)
		{
			bool evaluatedThisGroup = false;
			for (int i = 0; i < workingFormula.Count; i++)
			{
				object currentItem = workingFormula[i];
				Operator currentOperator = currentItem as Operator;
				// Contains compares against the operator instances in the group, so only operators
				// belonging to this precedence level are collapsed on this pass.
				if (currentOperator != null && operatorGroup.Contains(currentItem))
				{
					// A binary operator needs a value on each side. A formula such as "+ 1", or
					// one ending in "1 +", is rejected here.
					if (i - 1 < 0 || i + 1 >= workingFormula.Count)
						throw new InvalidFormulaException(this.originalFormulaString, FormulaStrings.ErrorMessage_OperatorNotBetweenTwoValues(this.LanguageInfo));
					object firstValue = workingFormula[i - 1];
					object secondValue = workingFormula[i + 1];
					ValueItemBase valueItemBase = firstValue as ValueItemBase;
					if (valueItemBase != null)
						firstValue = valueItemBase.Evaluate();
					valueItemBase = secondValue as ValueItemBase;
					if (valueItemBase != null)
						secondValue = valueItemBase.Evaluate();
                    
					object evaluatedItem = this.FormulaEngine.EvaluateOperator(currentOperator, firstValue, secondValue);
					// With ConvertDivideByZeroToZero set, a DivideByZeroError result is replaced
					// by the number 0.
					if (this.FormulaEngine.ConvertDivideByZeroToZero && evaluatedItem is DivideByZeroError)
						evaluatedItem = 0;

					// The three items are replaced by one result, so the indexes change. The loop
					// therefore stops and the method calls itself to rescan from the start.
					// Example: 1 - 2 - 3 collapses left to right, first to (-1) - 3 and then to
					// -4.
					workingFormula.Replace(new[] { workingFormula[i - 1], workingFormula[i], workingFormula[i + 1] }, evaluatedItem);
					evaluatedThisGroup = true;
					break;
				}
			}
			if (evaluatedThisGroup == true)
				this.EvaluateOperatorGroup(workingFormula, operatorGroup);
		}
		
		/// <summary>
		/// Parses the FormulaString and stores the parsed formula in the ParsedFormula member variable.
		/// </summary>
		protected void ParseThisFormula()
		{
			try
			{
				// A fresh ParsedFormula is created before anything else, so the catch block below
				// can always set IsValid on it.
				_parsedFormula = this.CreateNewParsedFormula();

				// An empty formula parses to an empty, non-valid ParsedFormula with no error.
				// IsValid is then false, and StringRepresentation returns the empty original
				// string.
				if (this.originalFormulaString.Length == 0)
				{
					this.formulaParsingError = null;
					return;
				}

				//	Create the working string
				string workingString = this.originalFormulaString;

				//	If the string begins and ends with brackets then mark the Formula as HasBrackets and remove the brackets from the working string
				if (workingString[0] == '[' && workingString[(workingString.Length - 1)] == ']' && Formula.FindCloseBracket(workingString, this.FormulaEngine.ParseWithoutEscapeCharacters) == (workingString.Length - 1))
				{
					workingString = workingString.Substring(1, workingString.Length - 2);
					_parsedFormula.HasBrackets = true;
				}
				else
					_parsedFormula.HasBrackets = false;

				//	If the string begins and ends with parenthesis then mark the Formula as AllInParenthesis and remove the parenthesis from the working string
				if (StringOrdinal.IndexOf(workingString, "(") == 0 && Formula.FindCloseParenthesis(workingString) == (workingString.Length - 1))
				{
					workingString = workingString.Substring(1, workingString.Length - 2);
					_parsedFormula.AllInParentheses = true;
				}
				else
					_parsedFormula.AllInParentheses = false;

				//	Now extract the formula
				ParsedFormula workingFormula = this.DoParseFormula(ref workingString, false, null);
				foreach (object currentObject in workingFormula)
					_parsedFormula.Add(currentObject);

				//	Mark the Formula as valid
				_parsedFormula.IsValid = true;
			}
			catch (InvalidFormulaException ex)
			{
				this.formulaParsingError = ex.FormulaError;
				_parsedFormula.IsValid = false;
			}
		}


		protected ParsedFormula DoParseFormula(ref string workingString, bool doingParameterList, ExpectedParameterTypeCollection expectedParameterTypes)
		{
			#region Loop While Parsing String
			ParseFormulaEventArgs e = new ParseFormulaEventArgs(workingString, doingParameterList, this.CreateNewParsedFormula(), expectedParameterTypes);
			// Parsing ends when the string is used up, or when a comma in a parameter list sets
			// FinishedParsing. The rest of the string is returned through the ref parameter.
			while (e.WorkingString.Length > 0 && e.FinishedParsing == false)
			{
				//	Set Success to false
				e.Success = false;

				//	Handle backslashes
				if (this.FormulaEngine.ParseWithoutEscapeCharacters == false && e.LastCharacterWasBackslash == false && e.WorkingString[0] == '\\')
				{
					//	Set the LastCharacterWasBackslash to true, it must be set back to false at the end of the loop.
					e.LastCharacterWasBackslash = true;

					//	Now remove the backslash from the working string.
					e.WorkingString = e.WorkingString.Substring(1);
					// The backslash is consumed here, and the next character is then parsed with
					// LastCharacterWasBackslash set; that skips the bracket and quote handling for
					// it.
					continue;
				}

				//	If LastCharacterWasBackslash is true then when OnParseFormula is called, Success must be true, otherwise there is an invalid escape sequence.
				if (e.LastCharacterWasBackslash == true)
				{
					char currentChar = e.WorkingString[0];
					if (currentChar != '\\' && currentChar != '[' && currentChar != ']' && currentChar != '"')
						throw new InvalidFormulaException(this.originalFormulaString, StringFormatter.Format(FormulaStrings.ErrorFormat_InvalidEscapeSequenceFound(this.LanguageInfo), "\\" + e.WorkingString));
				}

				//	Call the OnParseFormula event.
				try
				{
					this.OnParseFormula(e);
				}
				finally
				{
					// The flag is reset even when parsing throws, so an escape applies to exactly
					// one character.
					e.LastCharacterWasBackslash = false;
				}

				//	Check for successful parsing
				if (e.Success == false)
					throw new InvalidFormulaException(this.originalFormulaString, StringFormatter.Format(FormulaStrings.ErrorFormat_InvalidTextFound(this.LanguageInfo), e.WorkingString));
			}
			#endregion

			workingString = e.WorkingString;
			return e.ParsedFormula;
		}


		/// <summary>
		/// This function creates objects by parsing the WorkingString.  Override this method to parse your custom items.  It is recommended that you do not set the 
		/// exceptionMessage unless you are throwing an exception, because formulas that use a variable (or another formula) will contain the exception messages of 
		/// all child formulas even if the variable (or formula) finds an alternate way to evaluate the formula.
		/// </summary>
		/// <param name="e">The arguments.</param>
		protected virtual void OnParseFormula(ParseFormulaEventArgs e)
		{
			// Returns at once if an override has already handled this step, so derived classes can
			// run their own parsing before or after this base method.
			if (e.Success == true || e.FinishedParsing == true || e.WorkingString.Length == 0)
				return;
			char currentChar = e.WorkingString[0];
			
			//	Check for space
			if (currentChar == ' ')
			{
				e.WorkingString = e.WorkingString.Substring(1);
				e.Success = true;
				return;
			}

			//	Check for comma
			if (currentChar == ',')
			{
				if (e.DoingParameterList)
				{
					// In a parameter list, a comma ends the current parameter. The comma is
					// consumed here, so the next parameter starts after it.
					e.WorkingString = e.WorkingString.Substring(1);
					e.Success = true;
					e.FinishedParsing = true;
					return;
				}
				else
					throw new InvalidFormulaException(this.originalFormulaString, StringFormatter.Format(FormulaStrings.ErrorFormat_InvalidCharacterFound(this.LanguageInfo), e.WorkingString));
			}


			//	If we are expecting an operator then only look for an operator or throw an exception.
			Operator nextOperator;
			// Values and operators must alternate. After a value, only an operator is accepted;
			// that is how "1 2" is rejected.
			if (e.ExpectingOperator)
			{
				nextOperator = this.CreateOperator(e);
				if (nextOperator == null)
					throw new InvalidFormulaException(this.originalFormulaString, StringFormatter.Format(FormulaStrings.ErrorFormat_OperatorExpectedButNotFound(this.LanguageInfo), e.WorkingString));

				e.ParsedFormula.Add(nextOperator);
				e.ExpectingOperator = false;
				e.Success = true;
				return;
			}

			//	Check for number
			if ((currentChar >= '0' && currentChar <= '9') || (currentChar == '-') || (currentChar == '.'))
			{
				if (e.DoingParameterList == false || e.ExpectedParameterTypes.IsTypeExpected(typeof(Value)))
				{
					Value newValue = this.CreateNumberItem(e);
					if (newValue != null)
					{
						e.ParsedFormula.Add(newValue);
						e.ExpectingOperator = true;
						e.Success = true;
						return;
					}
				}
			}

			//	Check for a parenthesized Formula
			if (currentChar == '(')
			{
				Formula nestedFormula = this.CreateFormulaFromParentheses(e);
				if (nestedFormula != null)
				{
					e.ParsedFormula.Add(nestedFormula);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}
			//	Check for a bracketed Formula
			else if (currentChar == '[' && e.LastCharacterWasBackslash == false)
			{
				Formula nestedFormula = this.CreateFormulaFromBrackets(e);
				if (nestedFormula != null)
				{
					e.ParsedFormula.Add(nestedFormula);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}
			//	Check for a string in quotes
			else if (currentChar == '"' && e.LastCharacterWasBackslash == false)
			{
				StringInQuotes newValue = this.CreateStringInQuotes(e);
				if (newValue != null)
				{
					e.ParsedFormula.Add(newValue);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}

			//	Check for Formula Errors
			FormulaErrorBase formulaError = this.CreateFormulaError(e);
			if (formulaError != null)
			{
				e.ParsedFormula.Add(formulaError);
				e.ExpectingOperator = true;
				e.Success = true;
				return;
			}
			
			//	Check for variables
			if (e.DoingParameterList == false || e.ExpectedParameterTypes.IsTypeOrDerivedTypeExpected(typeof(VariableBase)))
			{
				VariableBase newVariable;
				try
				{
					newVariable = this.CreateVariable(e);
				}
				catch (InvalidVariableException ex)
				{
					// Variable errors are rethrown as formula errors, so DoParseFormula callers
					// only need to handle InvalidFormulaException.
					throw new InvalidFormulaException(originalFormulaString, ex.FormulaError, ex.Message, ex);
				}
				if (newVariable != null)
				{
					e.ParsedFormula.Add(newVariable);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}

			//	Check for booleans
			if ((currentChar == 'T' || currentChar == 't' || currentChar == 'F' || currentChar == 'f') && (e.DoingParameterList == false || e.ExpectedParameterTypes.IsTypeExpected(typeof(BooleanValue))))
			{
				BooleanValue booleanValue = this.CreateBooleanValue(e);
				if (booleanValue != null)
				{
					e.ParsedFormula.Add(booleanValue);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}
			
			//	Check for special parameters
			if (e.DoingParameterList == true)
			{
				ParameterItemBase parameter = this.CreateParameter(e);
				if (parameter != null)
				{
					e.ParsedFormula.Add(parameter);
					e.ExpectingOperator = true;
					e.Success = true;
					return;
				}
			}
		}

		#region Parse Functions

		protected Value CreateNumberItem(ParseFormulaEventArgs e)
		{
			if (e.WorkingString.Length == 0)
				return null;
			StringBuilder builder = new StringBuilder();
			bool decimalFound = false;
			for (int i = 0; i < e.WorkingString.Length; i++)
			{
				char currentChar = e.WorkingString[i];
				// Only a single leading '-' and at most one '.' are accepted. Example: "-12.5.3"
				// yields -12.5 and leaves ".3" in the working string.
				if (((i == 0 && currentChar == '-') || (currentChar >= '0' && currentChar <= '9') || (decimalFound == false && currentChar == '.')))
				{
					builder.Append(currentChar);
					if (currentChar == '.')
						decimalFound = true;
				}
				else
					break;
			}
			string possibleNumber = builder.ToString();
			// A lone "-" is not a number; returning null lets the '-' be tried as something else.
			if (possibleNumber.Length == 0 || possibleNumber == "-")
				return null;
			e.WorkingString = e.WorkingString.Substring(possibleNumber.Length);
			return new Value(InvariantCulture.ToDouble(possibleNumber));
		}
		
		protected BooleanValue CreateBooleanValue(ParseFormulaEventArgs e)
		{
			if (e.WorkingString.Length == 0)
				return null;
			// The upper-case copy makes "true", "True" and so on all match, while the
			// original-case string is the one that gets shortened.
			if (StringOrdinal.StartsWith(e.WorkingStringUPPER, "TRUE"))
			{
				e.WorkingString = e.WorkingString.Substring(4);
				return new BooleanValue(true);
			}
			else if (StringOrdinal.StartsWith(e.WorkingStringUPPER, "FALSE"))
			{
				e.WorkingString = e.WorkingString.Substring(5);
				return new BooleanValue(false);
			}
			return null;
		}

		protected Formula CreateFormulaFromParentheses(ParseFormulaEventArgs e)
		{
			//	Find the closing parenthesis
			int closeParenthesisLocation = Formula.FindCloseParenthesis(e.WorkingString);
			if (closeParenthesisLocation == -1)
				throw new InvalidFormulaException(this.originalFormulaString, FormulaStrings.ErrorMessage_MissingRightParenthesis(this.LanguageInfo));

			//	Parse the parenthesized formula
			Formula nestedFormula = this.CreateNewNestedFormula(e.WorkingString.Substring(0, closeParenthesisLocation + 1), this.FormulaEngine);
			//	Remove the parenthesized formula from the string
			e.WorkingString = e.WorkingString.Substring(closeParenthesisLocation + 1);
			return nestedFormula;
		}

		protected Formula CreateFormulaFromBrackets(ParseFormulaEventArgs e)
		{
			//	Find the closing bracket
			int closeBracketLocation = Formula.FindCloseBracket(e.WorkingString, this.FormulaEngine.ParseWithoutEscapeCharacters);
			if (closeBracketLocation == -1)
				throw new InvalidFormulaException(this.originalFormulaString, FormulaStrings.ErrorMessage_MissingRightBracket(this.LanguageInfo));

			//	Parse the bracketed formula
			Formula nestedFormula = this.CreateNewNestedFormula(e.WorkingString.Substring(0, closeBracketLocation + 1), this.FormulaEngine);
			//	Remove the bracketed formula from the string
			e.WorkingString = e.WorkingString.Substring(closeBracketLocation + 1);
			return nestedFormula;
		}

		protected StringInQuotes CreateStringInQuotes(ParseFormulaEventArgs e)
		{
			if (e.WorkingString.Length == 0 || e.WorkingString[0] != '"')
				return null;

			//	Find the second quote
			int afterQuoteLocation = Formula.FindNextQuote(e.WorkingString.Substring(1), this.FormulaEngine.ParseWithoutEscapeCharacters);
			if (afterQuoteLocation == -1)
				throw new InvalidFormulaException(this.originalFormulaString, FormulaStrings.ErrorMessage_MissingCloseQuotationMark(this.LanguageInfo));

			//	Retrieve the value between the two quote characters
			string betweenQuotes = e.WorkingString.Substring(1, afterQuoteLocation);
			if (this.FormulaEngine.ParseWithoutEscapeCharacters == false)
			{
				//	Make sure there are no invalid escape sequences
				int invalidEscapeSequenceLocation = Formula.ValidateEscapeSequences(betweenQuotes);
				if (invalidEscapeSequenceLocation != -1)
					throw new InvalidFormulaException(this.originalFormulaString, StringFormatter.Format(FormulaStrings.ErrorFormat_InvalidEscapeSequenceFound(this.LanguageInfo), betweenQuotes.Substring(invalidEscapeSequenceLocation)));
			}

			//	Create the StringInQuotes object
			StringInQuotes newString = new StringInQuotes(betweenQuotes);

			//	Remove the string from the working string
			e.WorkingString = e.WorkingString.Substring(afterQuoteLocation + 2);
			return newString;
		}

		protected FormulaErrorBase CreateFormulaError(ParseFormulaEventArgs e)
		{
			foreach (FormulaErrorAttribute attribute in FormulaErrorBase.AllFormulaErrorAttributes)
			{
				string formulaErrorString = attribute.StringRepresentation;
				// The first matching error literal in attribute order wins, not the longest match.
				if (StringOrdinal.IndexOf(e.WorkingString, formulaErrorString) == 0)
				{
					e.WorkingString = e.WorkingString.Substring(formulaErrorString.Length);
					return FormulaErrorBase.CreateFormulaError(formulaErrorString);
				}
			}
			return null;
		}

		protected ArrayList ParseParameters(string parameters, string variableName)
		{
			ArrayList returnVal = new ArrayList();
			int parameterNumber = 1;

			while (parameters.Length > 0)
			{
				string originalParameterString = parameters;
				//	Get the expected parameter types
				ArrayList paramTypeList = new ArrayList();
				// The types of the parameters parsed so far are passed to the engine, so the
				// expected types for each position can depend on the earlier parameters.
				foreach (ParameterItemBase paramteritem in returnVal)
					paramTypeList.Add(paramteritem.GetType());
				Type[] currentlyDefinedParameterClasses = (Type[])paramTypeList.ToArray(typeof(Type));

				ExpectedParameterTypeCollection expectedParameterTypes = this.FormulaEngine.GetExpectedParameterTypes(variableName, currentlyDefinedParameterClasses);

				ParsedFormula parameter;
				try
				{
					//	Parse the parameter
					parameter = this.DoParseFormula(ref parameters, true, expectedParameterTypes);
				}
				catch (InvalidFormulaException ex)
				{
					//	Parse nested variables successfully
					int firstParameterSeparatorLocation = FindParameterSeparatorLocation(originalParameterString, expectedParameterTypes);

					string parameterText;
					if (firstParameterSeparatorLocation == -1)
						parameterText = originalParameterString;
					else
						parameterText = originalParameterString.Substring(0, firstParameterSeparatorLocation);

					throw new InvalidParameterException(ex.FormulaError, FormulaEngine.FormatDisplayString(FormulaStrings.ErrorFormat_VariableParameterInvalid, variableName, parameterNumber, parameterText, ex.Message), ex);
				}

				//	If we've exhausted the level just exit out
				if (parameter.Count == 0)
					break;

				if (parameter.Count == 1)
				{
					// A single item that is not a ParameterItemBase is recorded as an empty nested
					// formula, not as that item itself.
					if (parameter[0] is ParameterItemBase)
						returnVal.Add(parameter[0]);
					else
						returnVal.Add(this.CreateNewNestedFormula(string.Empty, this.FormulaEngine));
				}
				else
				{
					// A parameter with several items, such as "a + 1", is wrapped in a nested
					// formula that shares this formula's container and has this formula as its
					// parent.
					Formula currentFormula = this.CreateNewNestedFormula(parameter, this.FormulaContainer, this);
					if (currentFormula.FormulaParsingError != null)
						throw new InvalidParameterException(currentFormula.FormulaParsingError, currentFormula.FormulaParsingError.ErrorMessage, null);
					returnVal.Add(currentFormula);
				}
				parameterNumber++;	// Add after successfully parsing each parameter
			}

			return returnVal;
		}

		protected Operator CreateOperator(ParseFormulaEventArgs e)
		{
			//	Find the longest operator string that matches the beginning of the working string.  The OperatorStringUpper property is used for comparing the strings.
			Operator workingOperator = null;
			foreach (Operator currentOperator in Operator.AllOperators)
			{
				if (StringOrdinal.IndexOf(e.WorkingStringUPPER, currentOperator.OperatorStringUpper) == 0)
				{
					// The longest match wins, so a two-character operator is chosen over a
					// one-character operator that is also its prefix.
					if (workingOperator == null || currentOperator.OperatorString.Length > workingOperator.OperatorString.Length)
						workingOperator = currentOperator;
				}
			}
			//	If an operator is found remove it from the working string
			if (workingOperator != null)
			{
				// The original-case string is shortened by the length of the matched operator,
				// which assumes upper-casing does not change that length.
				e.WorkingString = e.WorkingString.Substring(workingOperator.OperatorString.Length);
				return workingOperator;
			}
			return null;
		}

		protected VariableBase CreateVariable(ParseFormulaEventArgs e)
		{
			string variableName = string.Empty, variableNameUPPER = string.Empty;
			VariableDefinition workingVariableDefinition = null;

			// Variable definitions are grouped by the first upper-case character. Within a group
			// the longest name that starts the text is chosen, so a name that is the prefix of
			// another does not win.
			Hashtable spanningVariablesBasedOnFirstChar = (Hashtable)this.FormulaEngine.AllVariableDefinitions[e.WorkingStringUPPER[0]];
			if (spanningVariablesBasedOnFirstChar != null)
			{
				foreach (DictionaryEntry entry in spanningVariablesBasedOnFirstChar)
				{
					string currentKey = (string)entry.Key;
					bool workingStringStartsWithKey = StringOrdinal.StartsWith(e.WorkingStringUPPER, currentKey);
					if (workingStringStartsWithKey == true && currentKey.Length > variableName.Length)
					{
						workingVariableDefinition = (VariableDefinition)entry.Value;
						variableName = workingVariableDefinition.VariableName;
						variableNameUPPER = workingVariableDefinition.VariableNameUPPER;
					}
				}
			}
			if (workingVariableDefinition == null)
				return null;

			// In a parameter list, a variable of a type that is not expected is not created.
			// Returning null lets other parsers try the text.
			if (e.DoingParameterList == true && e.ExpectedParameterTypes.IsTypeExpected(workingVariableDefinition.VariableClassType) == false)
				return null;

			bool noParametersForVariable = false;

			//	Remove any spaces
			int parenthesisLocation = variableName.Length;
			// Spaces are allowed between a variable name and its '('.
			while (e.WorkingString.Length > parenthesisLocation && e.WorkingString[parenthesisLocation] == ' ')
				parenthesisLocation++;

			//	If the parameters don't begin with an open parenthesis then there are no parameters
			if (e.WorkingString.Length <= parenthesisLocation || e.WorkingString[parenthesisLocation] != '(')
			{
				parenthesisLocation = -1;
				VariableDefinition uPossibleVariableDefinition = this.FormulaEngine.GetVariableDefinition(variableNameUPPER);
				// A missing '(' is accepted only when the variable's definition allows an empty
				// parameter list; otherwise the parse fails with a missing-parameters error.
				if (uPossibleVariableDefinition != null && uPossibleVariableDefinition.ValidateParameters(new ParameterItemBase[] { }) == true)
					noParametersForVariable = true;

				if (noParametersForVariable == false)
					throw new InvalidVariableException(variableName, null, StringFormatter.Format(FormulaStrings.ErrorFormat_MissingParametersForVariable(this.LanguageInfo), variableName));
			}
			
			int closeParenthesisLocation = -1;
			if (noParametersForVariable == false)
			{
				// The search starts at the beginning of the working string. This assumes the
				// variable name contains no '(' of its own, so the first '(' found is the
				// parameter list.
				closeParenthesisLocation = Formula.FindCloseParenthesis(e.WorkingString);
				if (closeParenthesisLocation == -1)
					throw new InvalidVariableException(variableName, null, StringFormatter.Format(FormulaStrings.ErrorFormat_MissingRightParenthesisForVariable(this.LanguageInfo), variableName));
			}

			ArrayList variableParams = new ArrayList();
			if (noParametersForVariable == false)
			{
				string parameters = e.WorkingString.Substring(parenthesisLocation + 1, closeParenthesisLocation - parenthesisLocation - 1);
				try
				{
					variableParams = this.ParseParameters(parameters, variableNameUPPER);
				}
				catch (InvalidParameterException ex)
				{
					throw new InvalidVariableException(variableName, null, ex.FormulaError, ex.Message, ex);
				}
				e.WorkingString = e.WorkingString.Substring(closeParenthesisLocation + 1);
			}
			else
				e.WorkingString = e.WorkingString.Substring(variableName.Length);

			return this.FormulaEngine.VariableListManager.CreateVariable(variableNameUPPER, (ParameterItemBase[])variableParams.ToArray(typeof(ParameterItemBase)), this);
		}

		protected ParameterItemBase CreateParameter(ParseFormulaEventArgs e)
		{
			// The text is cut at the first comma without regard to quotes or nesting. The comma is
			// left in place so that the parser ends the parameter there.
			int commaLocation = e.WorkingString.IndexOf(',');
			string parameterToParse;
			if (commaLocation != -1)
				parameterToParse = e.WorkingString.Substring(0, commaLocation);
			else
				parameterToParse = e.WorkingString;

			ParameterItemBase parameter = this.CreateSpecialParameter(parameterToParse, e.ExpectedParameterTypes);
			if (parameter == null)
				return null;
			if (commaLocation != -1)
				e.WorkingString = e.WorkingString.Substring(commaLocation);
			else
				e.WorkingString = string.Empty;
			return parameter;
		}

		protected virtual ParameterItemBase CreateSpecialParameter(string parameterText, ExpectedParameterTypeCollection expectedParameterTypes)
		{
			ParameterItemBase parameter = null;
			if (expectedParameterTypes.IsTypeOrDerivedTypeExpected(typeof(LogicParameter)) && LogicParameter.StringIsValid(parameterText))
			{
				try
				{
					parameter = new LogicParameter(parameterText, this.LanguageInfo);
				}
				catch (InvalidLogicParameterException ex)
				{
					// An invalid logic parameter is not thrown. Its error object is returned as
					// the parameter, so the problem shows up as the parameter's value.
					parameter = ex.FormulaError;
				}
			}
			return parameter;
		}

		protected int FindParameterSeparatorLocation(string parameter, ExpectedParameterTypeCollection expectedParameterTypes)
		{
			if (expectedParameterTypes == null)
				throw new ArgumentNullException("expectedParameterTypes");

			string originalParameterString = parameter;
			while(parameter.Length > 0)
			{
				char currentChar = parameter[0];
				//	If we found a comma, then return here because we're done
				if (currentChar == ',')
					return originalParameterString.Length - parameter.Length;

				//	If the parameter wasn't a variable, continue to the next character
				ParseFormulaEventArgs e = new ParseFormulaEventArgs(parameter, true, this.CreateNewParsedFormula(), expectedParameterTypes);
				VariableBase variable = this.CreateVariable(e);
				if (variable == null)
				{
					parameter = parameter.Substring(1);
					continue;
				}
				//	If this variable was found, continue past the variable
				parameter = parameter.Substring(variable.VariableName.Length);
				continue;
			}
			return -1;
		}

		#endregion

		protected void SetFormulaParsingError(FormulaErrorBase formulaError)
		{
			this.formulaParsingError = formulaError;
		}
	}
}

/*
 * Holds text with formulas embedded in it and produces the text's evaluated value. The constructor
 * parses once: each formula found is created through GetFormula and stored in order, its place in
 * parsedText is taken by a marker holding its index, and RawText is rebuilt from each formula's
 * own representation. Value, CalculatedFormat, CircularReferenceErrorOccurred and FormulaErrors
 * all evaluate lazily through CalculateValueIfNeeded. That method substitutes each formula's
 * result for its marker and caches the outcome until a formula is invalidated or Format changes.
 * Dispose detaches the formulas from the engine and disposes them.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Common.Reports.Formulas
{
	public class TextWithFormulas : IDisposable
	{
		#region Constructors

		public TextWithFormulas(string rawText, FormulaEngine formulaEngine)
			: this(rawText, new GeneralFormat(), formulaEngine, null) { }

		public TextWithFormulas(string rawText, FormatBase format, FormulaEngine formulaEngine)
			: this(rawText, format, formulaEngine, null) { }

		/// <summary>
		/// Parsing runs inside the constructor, so the virtual GetFormula executes before any
		/// derived class's constructor body.
		/// </summary>
		public TextWithFormulas(string rawText, FormatBase format, FormulaEngine formulaEngine, IFormulaContainer formulaContainer)
		{
		    if (formulaEngine == null)
		    {
		        throw new ArgumentNullException("formulaEngine");
		    }

		    if (format == null)
		    {
		        throw new ArgumentNullException("format");
		    }

		    this.rawText = rawText;
		    _formulaEngine = formulaEngine;
		    this.format = format;
		    this.formulaContainer = formulaContainer;

		    ParseText();
		}

		#endregion



		#region Fields

		private string rawText;
		private string parsedText;
		/// <summary>
		/// formulas keeps each Formula at the index written into its marker, while textAndFormulas
		/// keeps the literal text pieces and the same formulas in display order.
		/// </summary>
		private readonly System.Collections.ArrayList formulas = new System.Collections.ArrayList();
		private readonly System.Collections.ArrayList textAndFormulas = new System.Collections.ArrayList();
		/// <summary>
		/// Blocks re-entry into ParseText. doingCalculateValue serves the same purpose for
		/// evaluation, detecting a formula that reads this text's value again.
		/// </summary>
		private bool doingParseText;
		private readonly FormulaEngine _formulaEngine;
		private bool allTextWithinOneFormula;
		private bool doingCalculateValue;
		private readonly System.Collections.ArrayList formulaErrors = new System.Collections.ArrayList();
		private bool _disposing;
		private bool _isDisposed;

		#endregion



		#region Methods

		/// <summary>
		/// Repeatedly cuts out the leftmost left and right markers and puts that formula's current
		/// StringRepresentation in their place, so RawText reflects changes made to the formulas
		/// since parsing. One length constant serves both markers because each is seven characters
		/// long.
		/// </summary>
		public string ReloadTextFromFormulas()
		{
			var workingString = parsedText;
			var index = StringOrdinal.IndexOf(workingString, leftFormulaSpecifier);
			while (index != -1)
			{
				var indexOfRightFormulaSpecifier = StringOrdinal.IndexOf(workingString, rightFormulaSpecifier);
				var formulaNumberStartIndex = checked(index + formulaSpecifierLength);
				var formulaNumber = InvariantCulture.ToInt32(workingString.Substring(formulaNumberStartIndex,
					checked(indexOfRightFormulaSpecifier - formulaNumberStartIndex)));
				workingString = StringFormatter.Format("{0}{1}{2}",
					workingString.Substring(0, index),
					((Formula)formulas[formulaNumber]).StringRepresentation,
					workingString.Substring(checked(indexOfRightFormulaSpecifier + formulaSpecifierLength)));
				index = StringOrdinal.IndexOf(workingString, leftFormulaSpecifier);
			}

			rawText = workingString;
			return rawText;
		}

		/// <summary>
		/// Matches top-level formulas by reference identity and defers to each formula's own check
		/// for nested ones.
		/// </summary>
		public bool ContainsFormula(Formula formula)
		{
			foreach (Formula containedFormula in formulas)
			{
				if (ReferenceEquals(containedFormula, formula))
				{
					return true;
				}

				if (containedFormula.ContainsNestedFormula(formula))
				{
					return true;
				}
			}

			return false;
		}

        public bool ShouldRecalculate(RecalculationReasonBase reason)
        {
			foreach (var formula in Formulas)
			{
                if (formula.ShouldRecalculate(reason))
                {
                    return true;
                }
            }

			return false;
		}

        /// <summary>
        /// Every formula is asked, without stopping at the first true result, so all affected
        /// formulas are invalidated. Any hit forces the combined value to be recalculated.
        /// </summary>
        public bool InvalidateValue(RecalculationReasonBase reason)
        {
            var oneOrMoreFormulasInvalidated = false;
            foreach (var formula in Formulas)
            {
                if (formula.InvalidateValue(reason))
                {
                    oneOrMoreFormulasInvalidated = true;
                }
            }

            if (oneOrMoreFormulasInvalidated)
            {
                needToCalculateValue = true;
            }

			return oneOrMoreFormulasInvalidated;
        }



	    #region IDisposable implementation

	    ~TextWithFormulas()
        {
            Dispose(false);
        }

        /// <summary>
        /// This method is NOT thread safe.
        /// </summary>
        public void Dispose()
        {
            // Ignores a repeated or re-entrant call. The finally block marks the object disposed
            // even when disposing a formula throws.
            if (_disposing || _isDisposed)
            {
                return;
            }

            try
            {
                _disposing = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            finally
            {
                _disposing = false;
                _isDisposed = true;
            }
        }

        /// <summary>
        /// The finalizer path (false) does nothing; only an explicit Dispose removes each formula's
        /// references from the engine before disposing it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                foreach (var formula in Formulas)
                {
	                FormulaEngine.RemoveReferencesContainedInFormula(formula);
	                formula.Dispose();
                }
            }
		}

	    #endregion



		protected virtual Formula GetFormula(string formulaText)
		{
			return FormulaEngine.GetFormula(formulaText, FormulaContainer);
		}

		private void ParseText()
		{
			// Throws when parsing re-enters itself.
			if (doingParseText)
			{
				throw new InvalidOperationException(FormulaStrings.ErrorMessage_CannotParseTextWhileParsingText(FormulaEngine.LanguageInfo));
			}

			try
			{
				doingParseText = true;
				var rawTextToModify = rawText;
				parsedText = rawText;

				var firstLoop = true;
				// Formulas from an earlier parse are disposed before the lists are cleared.
				foreach (Formula formula in formulas)
				{
					formula.Dispose();
				}

				formulas.Clear();
				textAndFormulas.Clear();
				if (string.IsNullOrEmpty(parsedText))
				{
					ConfigureForSimpleText(EmptyContainerText.Instance);
				}
				else if ((parsedText.Length > 0) && (parsedText[0] == '\''))
				{
					ConfigureForSimpleText(new ExplicitText(parsedText.Substring(1)));
				}
				else
				{
					var searchStartCharacter = -1;
					var startPosition = Formula.FindOpenBracket(parsedText, FormulaEngine.ParseWithoutEscapeCharacters);
					while (startPosition != -1)
					{
						var endPosition = Formula.FindCloseBracket(parsedText, FormulaEngine.ParseWithoutEscapeCharacters);
						if (endPosition == -1)
						{
							break;
						}

						// allTextWithinOneFormula is set only when the first formula found spans
						// the whole text.
						if (firstLoop && (startPosition == 0) && (endPosition == (parsedText.Length - 1)))
						{
							allTextWithinOneFormula = true;
						}

						// Text between the previous marker, whose last character is at
						// searchStartCharacter, or the start of the text and this formula is kept
						// as a literal piece.
						if (startPosition > 0)
						{
							if (searchStartCharacter > -1)
							{
								var index = (checked(searchStartCharacter + 1));
								var preFormulaText = parsedText.Substring(index, checked(startPosition - index));
								if (preFormulaText.Length > 0)
								{
									textAndFormulas.Add(preFormulaText);
								}
							}
							else
							{
								var preFormulaText = parsedText.Substring(0, startPosition);
								if (preFormulaText.Length > 0)
								{
									textAndFormulas.Add(preFormulaText);
								}
							}
						}

						var formulaString = parsedText.Substring(startPosition, checked(endPosition - startPosition + 1));

						var textObject = GetFormula(formulaString);
						formulas.Add(textObject);
						textAndFormulas.Add(textObject);

						var indexOfFormulaString = StringOrdinal.IndexOf(parsedText, formulaString);
						var previousLength = parsedText.Length;

						// Example: in a 16-character text whose first formula spans positions 7 to
						// 9, those 3 characters become the 15-character marker holding 0. The text
						// grows to 28 characters, and searchStartCharacter becomes 9 - 16 + 28 =
						// 21, the marker's last character.
						parsedText = InvariantCulture.Format("{0}{1}{2}{3}{4}", parsedText.Substring(0, startPosition),
                            leftFormulaSpecifier, checked(formulas.Count - 1), rightFormulaSpecifier,
                            parsedText.Substring(checked(endPosition + 1)));
						searchStartCharacter = checked(endPosition - previousLength + parsedText.Length);

						// In RawText, the first occurrence of the formula text is replaced by the
						// formula's own representation.
						indexOfFormulaString = StringOrdinal.IndexOf(rawTextToModify, formulaString);
						rawTextToModify = StringFormatter.Format("{0}{1}{2}",
							rawTextToModify.Substring(0, indexOfFormulaString),
							textObject.StringRepresentation, 
							rawTextToModify.Substring(indexOfFormulaString + formulaString.Length));

						startPosition = Formula.FindOpenBracket(parsedText, FormulaEngine.ParseWithoutEscapeCharacters);
						firstLoop = false;
					}

					// After the loop, any text following the last marker is kept as a final
					// literal piece.
					if (searchStartCharacter >= 0)
					{
						var postFormula = parsedText.Substring(checked(searchStartCharacter + 1));
						if (postFormula.Length > 0)
						{
							textAndFormulas.Add(postFormula);
						}
					}
					else
					{
						// Reached when no brackets exist, or when the first open bracket has no
						// closing one. The whole current text is then kept as one literal.
						var parsedText_string = parsedText;
						if (parsedText_string.Length > 0)
						{
							textAndFormulas.Add(parsedText_string);
						}
					}
				}

				rawText = rawTextToModify;
			}
			finally
			{
				doingParseText = false;
			}
		}


		/// <summary>
		/// Text with no formulas to parse becomes one formula, created from an empty string, that
		/// holds the item. Marker 0 stands for the whole text, so evaluation follows the usual
		/// path.
		/// </summary>
		private void ConfigureForSimpleText(object item)
		{
			var textObject = GetFormula(String.Empty);
			textObject.ParsedFormula.Add(item);
			formulas.Add(textObject);
			textAndFormulas.Add(textObject);
			parsedText = StringFormatter.Format("{0}0{1}", leftFormulaSpecifier, rightFormulaSpecifier);
			allTextWithinOneFormula = true;
		}

		private void CalculateValueIfNeeded()
		{
			if (!NeedToCalculateValue)
			{
				return;
			}

			circularReferenceErrorOccurred = false;
			formulaErrors.Clear();

			object calculatedValue;
			// Arriving here while a calculation is still running means evaluating a formula led
			// back to this object. This inner call stores a circular-reference error as its value
			// instead of recursing.
			if (doingCalculateValue)
			{
				doingCalculateValue = false;
				var circularReferenceError = new CircularReferenceError(FormulaEngine.LanguageInfo);
				formulaErrors.Add(circularReferenceError);
				calculatedFormat = null;
				needToCalculateValue = false;
				value = new ValueWithEscapeCharacters(circularReferenceError);
			}
			else
			{
				try
				{
					doingCalculateValue = true;

					var workingString = parsedText;
					FormatBase commonFormatFromFormulas = null;
					// A common format is looked for only when Format is null or a GeneralFormat;
					// any other explicit format rules it out from the start.
					var noCommonFormatFromFormulas = ((Format != null) && (!(Format is GeneralFormat)));

					calculatedValue = workingString;

					var index = StringOrdinal.IndexOf(workingString, leftFormulaSpecifier);
					while (index != -1)
					{
						var indexOfRightFormulaSpecifier = StringOrdinal.IndexOf(workingString, rightFormulaSpecifier);
						var formulaNumberStartIndex = (checked(index + leftFormulaSpecifier.Length));
						var formulaNumber = InvariantCulture.ToInt32(workingString.Substring(formulaNumberStartIndex,
							checked(indexOfRightFormulaSpecifier - formulaNumberStartIndex)));
						var formula = (Formula)formulas[formulaNumber];

						var value = formula.Evaluate();
						if (value is FormulaErrorBase)
						{
							formulaErrors.Add(value);
						}
						else
						{
							var valueAsContainsValue = value as IContainsValue;
							if (valueAsContainsValue != null)
							{
								if (valueAsContainsValue.ContainedValue is FormulaErrorBase)
								{
									formulaErrors.Add(valueAsContainsValue.ContainedValue);
								}
							}
						}

						if (!noCommonFormatFromFormulas)
						{
							FormatBase formulaValueFormat = null;
							if (!formula.IgnoreValueFormatInTextWithFormulasCalculateValue)
							{
								formulaValueFormat = formula.ValueFormat; // formula.ValueFormat == null --> no format was specified
							}

							if (formulaValueFormat == null)
							{
								noCommonFormatFromFormulas = true;
							}
							else
							{
								// Formula 0 is met first, since markers are replaced left to
								// right, and it sets the candidate format. Each later formula must
								// have an equal ValueFormat; a formula with none, or one that
								// ignores it, cancels the common format. Example: two formulas
								// with equal formats leave CalculatedFormat set to that format,
								// while a third with a different format makes it null.
								if ((commonFormatFromFormulas == null) && (formulaNumber == 0))
								{
									commonFormatFromFormulas = formulaValueFormat;
								}
								else if ((commonFormatFromFormulas == null)
								         || (!commonFormatFromFormulas.IsFormatEqual(formulaValueFormat)))
								{
									noCommonFormatFromFormulas = true;
									commonFormatFromFormulas = null;
								}
							}
						}

						// Each result is wrapped with this object's Format before the
						// circular-reference check and before substitution.
						value = new FormattedValue(value, Format);
						if (TelveTro.Common.Reports.Formulas.FormulaEngine.IsCircularReferenceError(value))
						{
							doingCalculateValue = false;
							circularReferenceErrorOccurred = true;
							SetCalculatedFormat(noCommonFormatFromFormulas, commonFormatFromFormulas);
							// this.value is needed because the local value shadows the field. The
							// early return still runs the finally block that clears
							// doingCalculateValue.
							this.value = new ValueWithEscapeCharacters(value);
							return;
						}

						// When one formula covers the whole text, its result object is kept as it
						// is instead of being turned into a string.
						if (AllTextWithinOneFormula)
						{
							calculatedValue = value;
							break;
						}

						var valueString = value.ToString();
						workingString = StringFormatter.Format("{0}{1}{2}",
							workingString.Substring(0, index), valueString,
							workingString.Substring(checked(indexOfRightFormulaSpecifier + rightFormulaSpecifier.Length)));
						index = StringOrdinal.IndexOf(workingString, leftFormulaSpecifier);
						calculatedValue = workingString;
					}

					SetCalculatedFormat(noCommonFormatFromFormulas, commonFormatFromFormulas);
				}
				finally
				{
					doingCalculateValue = false;
				}

				value = new ValueWithEscapeCharacters(calculatedValue);
			}
		}

		/// <summary>
		/// Clears needToCalculateValue, so the cached value holds until Format changes,
		/// InvalidateValue reports a hit, or a formula reports Invalidated.
		/// </summary>
		private void SetCalculatedFormat(bool noCommonFormatFromFormulas, FormatBase commonFormatFromFormulas)
		{
			if ((!noCommonFormatFromFormulas) && (commonFormatFromFormulas != null))
			{
				calculatedFormat = commonFormatFromFormulas;
			}
			else
			{
				calculatedFormat = null;
			}

			needToCalculateValue = false;
		}

		#endregion



		#region Properties

		public string RawText => rawText;

        [NotNull]
		public FormulaEngine FormulaEngine => _formulaEngine;

        public bool AllTextWithinOneFormula => allTextWithinOneFormula;

        /// <summary>
        /// Returns a new array on every read.
        /// </summary>
        public Formula[] Formulas => (Formula[])formulas.ToArray(typeof(Formula));

        public object[] TextAndFormulas => textAndFormulas.ToArray();

        public object Value
		{
			get
			{
				CalculateValueIfNeeded();
				return value;
			}
		}

		public FormatBase Format
		{
			get => format;
            set
			{
				format = value;
				needToCalculateValue = true;
			}
		}

		public FormatBase CalculatedFormat
		{
			get
			{
				CalculateValueIfNeeded();
				return calculatedFormat;
			}
		}

        public IFormulaContainer FormulaContainer => formulaContainer;

        private bool circularReferenceErrorOccurred;
		public bool CircularReferenceErrorOccurred
		{
			get
			{
				CalculateValueIfNeeded();
				return circularReferenceErrorOccurred;
			}
		}

		public FormulaErrorBase[] FormulaErrors
		{
			get
			{
				CalculateValueIfNeeded();
				return (FormulaErrorBase[])formulaErrors.ToArray(typeof(FormulaErrorBase));
			}
		}

		/// <summary>
		/// Is also true while any formula is flagged Invalidated, regardless of
		/// needToCalculateValue.
		/// </summary>
		private bool NeedToCalculateValue
		{
			get
			{
				if (needToCalculateValue)
				{
					return true;
				}
				foreach (Formula formula in formulas)
				{
					if (formula.Invalidated)
					{
						return true;
					}
				}
				return false;
			}
		}

		#endregion
		#region Static

		/// <summary>
		/// Marker pair that surrounds a formula's index in parsedText, so the first formula appears
		/// as the left marker, "0", then the right marker.
		/// </summary>
		private const string leftFormulaSpecifier = "{{<^<{{";
		private const string rightFormulaSpecifier = "}}>^>}}";
		private const int formulaSpecifierLength = 7;

		#endregion



		#region Data

		/// <summary>
		/// Starts true, so the first read of Value performs a calculation.
		/// </summary>
		private bool needToCalculateValue = true;
		private object value;
		private FormatBase format;
		private FormatBase calculatedFormat;
		private readonly IFormulaContainer formulaContainer;

		#endregion
	}
}

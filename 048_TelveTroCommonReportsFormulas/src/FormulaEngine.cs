/*
 * Evaluates formulas, text with embedded formulas and binary operators for the report formula
 * layer. Formula objects evaluate themselves and call back into EvaluateOperator, which passes
 * formula errors through unchanged and otherwise converts both operands with the static ConvertTo
 * helpers. Those helpers let an IConversionController veto a conversion. A process-wide switch
 * chooses between parsing invariant strings and catching conversion exceptions. Each engine keeps
 * its own ContainerReferenceList, which formulas fill and empty and which
 * SearchForCircularReference walks. Display strings use FormatProvider, while message text is
 * chosen by LanguageInfo, and both come from the data service when there is one.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Globalization;
using Convert = System.Convert;

namespace TelveTro.Common.Reports.Formulas
{
	public class FormulaEngine
	{
		/// <summary>
		/// Process-wide and static. Once UseTryParseInsteadOfConvert sets it, nothing shown here
		/// clears it, so it affects every engine and every later conversion.
		/// </summary>
		private static bool _useTryParseInsteadOfConvert;
		
		private readonly ContainerReferenceCollection _containerReferenceList = new ContainerReferenceCollection();
		private bool convertDivideByZeroToZero;
		private bool parseWithoutEscapeCharacters;
		private IPageNumberProvider pageNumberProvider;
		private VariableListManager variableListManager;
		
		public static void UseTryParseInsteadOfConvert() {
			_useTryParseInsteadOfConvert = true;
		}

		public ICommonDataService DataService {
			get;
			private set;
		}
		
		/// <summary>
		/// Without a data service this falls back to Formatter.CurrentUICulture. It picks the
		/// language of error message text, not the number format.
		/// </summary>
		public CultureInfo LanguageInfo {
			get {
				ICommonDataService dataService = DataService;
				if (dataService == null) {
					return Formatter.CurrentUICulture;
				}
				return dataService.LanguageProvider.Language;
			}
		}
		
		/// <summary>
		/// Without a data service the current culture must equal en-US, or any display formatting
		/// or string comparison throws InvalidOperationException.
		/// </summary>
		protected IFormatProvider FormatProvider {
			get {
				ICommonDataService dataService = DataService;
				if (dataService == null) {
					ValidateEnglishFormatProviderForUnitTest(Formatter.CurrentCulture);
					return Formatter.CurrentCulture;
				}
				return dataService.Services.GetInstance<IFormatProvider>();
			}
		}
		
		public bool ConvertDivideByZeroToZero {
			get {
				return this.convertDivideByZeroToZero;
			}
			set {
				this.convertDivideByZeroToZero = value;
			}
		}
		
		public bool ParseWithoutEscapeCharacters {
			get {
				return this.parseWithoutEscapeCharacters;
			}
			set {
				this.parseWithoutEscapeCharacters = value;
			}
		}
		
		public IPageNumberProvider PageNumberProvider {
			get {
				return this.pageNumberProvider;
			}
			set {
				this.pageNumberProvider = value;
			}
		}
		
		public VariableListManager VariableListManager {
			get {
				return this.variableListManager;
			}
			// Null is ignored, so the manager built in the constructor cannot be cleared through
			// this setter.
			set {
				if (value == null) {
					return;
				}
				this.variableListManager = value;
			}
		}
		
		public Hashtable AllVariableDefinitions => VariableListManager.AllVariableDefinitions;

		public Hashtable AllVariableNodeItems => VariableListManager.AllVariableNodeItems;

		public ContainerReferenceCollection ContainerReferenceList => _containerReferenceList;
		
		public FormulaEngine([NotNull] ICommonDataService dataService, [NotNull] VariableSubsetCriteriaBase variableSubsetCriteria) {
			// A subclass whose runtime full name is exactly this string skips the argument checks.
			// It gets a null DataService, so LanguageInfo and FormatProvider take their culture
			// fallbacks.
			if (GetType().FullName == "TelveTro.Common.Reports.Formulas.TestCollection.TestFormulaEngine") {
				DataService = null;
				this.variableListManager = new VariableListManager(null);
				return;
			}
			if (dataService == null) {
				throw new ArgumentNullException(nameof(dataService));
			}
			if (variableSubsetCriteria == null) {
				throw new ArgumentNullException(nameof(variableSubsetCriteria));
			}
			DataService = dataService;
			this.variableListManager = new VariableListManager(variableSubsetCriteria);
		}
		
		public static void ValidateEnglishFormatProviderForUnitTest(IFormatProvider formatProvider) {
			// Compares the provider with a newly created en-US culture, so only a provider equal
			// to that culture passes.
			if (!formatProvider.Equals(new CultureInfo("en-US"))) {
				throw new InvalidOperationException("unexpected region setting");
			}
		}
		
		public static bool CanFormat(object value, TypedValueType type) {
			// A value whose invariant string is empty is never formattable. Typed values then
			// block formatting only when they disallow it and their type is neither General nor
			// the requested type.
			if (InvariantCulture.ToString(value).Length == 0) {
				return false;
			}
			var typedValue = value as ITypedValue;
			if (typedValue != null && !typedValue.AllowFormattingOfAnyKind && typedValue.Type != TypedValueType.General && typedValue.Type != type) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Tries number, then date, then boolean. A null result is never a value.
		/// </summary>
		public static bool IsValue(object result) {
			if (result != null) {
				double doubleValue;
				if (ConvertToDouble(result, out doubleValue)) {
					return true;
				}
				DateTime dateTimeValue;
				if (ConvertToDateTime(result, out dateTimeValue)) {
					return true;
				}
				bool boolValue;
				if (ConvertToBoolean(result, out boolValue)) {
					return true;
				}
			}
			return false;
		}
		
		public static object EvaluateResult(object result) {
			// The order matters. A wrapped value is unwrapped first, so a BooleanReturnValue
			// inside a container still becomes a plain bool, and EmptyContainerText becomes an
			// empty string.
			var containsValue = result as IContainsValue;
			if (containsValue != null) {
				result = containsValue.ContainedValue;
			}
			var booleanReturnValue = result as BooleanReturnValue;
			if (booleanReturnValue != null) {
				result = booleanReturnValue.ToBoolean(CultureInfo.InvariantCulture);
			}
			if (result is EmptyContainerText) {
				result = string.Empty;
			}
			return result;
		}
		
		/// <summary>
		/// Checks the value itself and one level of IContainsValue wrapping, no deeper.
		/// </summary>
		public static bool IsCircularReferenceError(object value) {
			if (value is CircularReferenceError) {
				return true;
			}
			var containsValue = value as IContainsValue;
			return containsValue != null && containsValue.ContainedValue is CircularReferenceError;
		}
		
		public virtual void ReloadTextInReferencingContainer(IFormulaContainer formulaContainer) {}
		
		public virtual int? GetPageNumber(IFormulaContainerKey key) {
			return null;
		}
		
		public virtual Formula GetFormula(string formula, IFormulaContainer formulaContainer) {
			return new Formula(formula, this, formulaContainer);
		}
		
		public virtual object EvaluateFormula(Formula formula) {
			if (formula == null) {
				throw new ArgumentNullException(nameof(formula));
			}
			// A formula built by another engine is rejected, because it would resolve references
			// against that engine's state.
			if (!ReferenceEquals(formula.FormulaEngine, this)) {
				throw new InvalidOperationException(DoNotTranslate.ErrorMessage_FormulaEngineDoesNotMatch);
			}
			return formula.Evaluate();
		}
		
		public virtual object EvaluateFormula(string formula) {
			// A temporary formula with no container is built and disposed once its result is
			// returned.
			using (Formula formula2 = GetFormula(formula, null)) {
				return EvaluateFormula(formula2);
			}
		}
		
		public virtual object EvaluateText(TextWithFormulas textToEvaluate) {
			if (textToEvaluate == null) {
				throw new ArgumentNullException(nameof(textToEvaluate));
			}
			return textToEvaluate.Value;
		}
		
		public virtual object EvaluateText(string textToEvaluate) {
			// Uses GeneralFormat and no container; the temporary text object is disposed after
			// evaluation.
			using (var textWithFormulas = new TextWithFormulas(textToEvaluate, new GeneralFormat(), this)) {
				return EvaluateText(textWithFormulas);
			}
		}
		
		public virtual object EvaluateText(string textToEvaluate, FormatBase format) {
			using (var textWithFormulas = new TextWithFormulas(textToEvaluate, format, this)) {
				return EvaluateText(textWithFormulas);
			}
		}
		
		public virtual object EvaluateText(string textToEvaluate, IFormulaContainer formulaContainer) {
			using (var textWithFormulas = new TextWithFormulas(textToEvaluate, new GeneralFormat(), this, formulaContainer)) {
				return EvaluateText(textWithFormulas);
			}
		}
		
		public virtual object EvaluateOperator(Operator o, object left, object right) {
			// Errors propagate before any conversion is tried, and a left error, direct or
			// wrapped, wins over a right one. Each check unwraps only one IContainsValue level.
			if (left is FormulaErrorBase) {
				return left;
			}
			var iContainsValueLeft = left as IContainsValue;
			if (iContainsValueLeft != null && iContainsValueLeft.ContainedValue is FormulaErrorBase) {
				return iContainsValueLeft.ContainedValue;
			}
			if (right is FormulaErrorBase) {
				return right;
			}
			var iContainsValueRight = right as IContainsValue;
			if (iContainsValueRight != null && iContainsValueRight.ContainedValue is FormulaErrorBase) {
				return iContainsValueRight.ContainedValue;
			}
			switch (o.OperatorType) {
				case OperatorType.Arithmetic: {
						// Both operands must convert to double, otherwise a ValueError names the
						// operand that failed, left first.
						if (!ConvertToDouble(left, out var leftAsNumber)) {
							return new ValueError(FormatDisplayString(FormulaStrings.ErrorFormat_CannotEvaluateOperatorForNumber, left));
						}
						double rightAsNumber;
						if (!ConvertToDouble(right, out rightAsNumber)) {
							return new ValueError(FormatDisplayString(FormulaStrings.ErrorFormat_CannotEvaluateOperatorForNumber, right));
						}

						switch (o.OperatorString) {
						case "+":
							return leftAsNumber + rightAsNumber;
						case "-":
							return leftAsNumber - rightAsNumber;
						case "*":
							return leftAsNumber * rightAsNumber;
						case "/":
							// A zero divisor yields a DivideByZeroError object rather than an
							// infinity or NaN.
							if (rightAsNumber.Equals(0)) {
								return new DivideByZeroError(FormulaStrings.ErrorMessage_CannotDivideByZero(LanguageInfo));
							}
							return leftAsNumber / rightAsNumber;
						case "^":
							// For example, 2 ^ 3 gives Math.Pow(2, 3) = 8.0.
							return Math.Pow(leftAsNumber, rightAsNumber);
						default:
							throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
						}
					}

				case OperatorType.Comparison: {
					// Numeric comparison applies only when both sides convert to double. A number
					// against text falls through to the date test and then to string comparison.
					if (ConvertToDouble(left, out var leftAsNumber) && ConvertToDouble(right, out double rightAsNumber)) {
						switch (o.OperatorString) {
						case "=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsNumber.Equals(rightAsNumber));
						case "<>":
							return BooleanReturnValue.GetBooleanReturnValue(!leftAsNumber.Equals(rightAsNumber));
						case "<":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsNumber < rightAsNumber);
						case ">":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsNumber > rightAsNumber);
						case "<=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsNumber <= rightAsNumber);
						case ">=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsNumber >= rightAsNumber);
						default:
							throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
						}
					}
					// Dates are compared only when both sides convert to DateTime.
					if (ConvertToDateTime(left, out var leftAsDate) && ConvertToDateTime(right, out var rightAsDate)) {
						switch (o.OperatorString) {
						case "=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate == rightAsDate);
						case "<>":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate != rightAsDate);
						case "<":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate < rightAsDate);
						case ">":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate > rightAsDate);
						case "<=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate <= rightAsDate);
						case ">=":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsDate >= rightAsDate);
						default:
							throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
						}
					}
					// Last resort: both sides are formatted with FormatProvider and compared as
					// culture-aware, case-sensitive strings, so "abc" < "abd" is true.
					string leftAsDisplayString = ConvertToDisplayString(left);
					string rightAsDisplayString = ConvertToDisplayString(right);
					int comparisonValue = CompareDisplayStrings(leftAsDisplayString, rightAsDisplayString);
					switch (o.OperatorString) {
					case "=":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue == 0);
					case "<>":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue != 0);
					case "<":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue < 0);
					case ">":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue > 0);
					case "<=":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue <= 0);
					case ">=":
						return BooleanReturnValue.GetBooleanReturnValue(comparisonValue >= 0);
					default:
						throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
					}
				}

				case OperatorType.Logic: {
						if (!ConvertToBoolean(left, out var leftAsBoolean)) {
							return new ValueError(FormatDisplayString(FormulaStrings.ErrorFormat_CannotEvaluateOperatorForBoolean, left));
						}
						if (!ConvertToBoolean(right, out var rightAsBoolean)) {
							return new ValueError(FormatDisplayString(FormulaStrings.ErrorFormat_CannotEvaluateOperatorForBoolean, right));
						}
						switch (o.OperatorString) {
						case "AND":
							// The non-short-circuit operators are fine here, because both operands
							// have already been evaluated and converted.
							return BooleanReturnValue.GetBooleanReturnValue(leftAsBoolean & rightAsBoolean);
						case "OR":
							return BooleanReturnValue.GetBooleanReturnValue(leftAsBoolean | rightAsBoolean);
						default:
							throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
						}
					}

				default:
					throw new NotImplementedException(StringFormatter.Format(DoNotTranslate.ErrorFormat_OperatorNotImplemented, o.OperatorString));
			}
		}
		
		/// <summary>
		/// The left item is evaluated before the right, following C# argument order.
		/// </summary>
		public object EvaluateOperator(Operator o, ValueItemBase left, ValueItemBase right) {
			return EvaluateOperator(o, left.Evaluate(), right.Evaluate());
		}

		public object EvaluateOperator(Operator o, object left, ValueItemBase right) {
			return EvaluateOperator(o, left, right.Evaluate());
		}

		public object EvaluateOperator(Operator o, ValueItemBase left, object right) {
			return EvaluateOperator(o, left.Evaluate(), right);
		}

		public int CompareDisplayStrings(string left, string right) {
			// ignoreCase is false, so the comparison is case-sensitive. The culture is derived
			// from FormatProvider.
			return string.Compare(left, right, false, CurrentCultureInfo.GetInstance(FormatProvider));
		}

		public string ConvertToDisplayString(object value) {
			return Convert.ToString(value, FormatProvider);
		}

		public string FormatDisplayString(Func<CultureInfo, string> getFormatString, params object[] args) {
			// The format string is chosen by LanguageInfo, while the arguments are formatted with
			// FormatProvider, so the two cultures can differ.
			return string.Format(FormatProvider, getFormatString(LanguageInfo), args);
		}

		internal VariableDefinition GetVariableDefinition(string variableName) {
			return VariableListManager.GetVariableDefinition(variableName);
		}
		
		internal ExpectedParameterTypeCollection GetExpectedParameterTypes(string variableName, Type[] parameterTypesAlreadyFound) {
			return VariableListManager.GetExpectedParameterTypes(variableName, parameterTypesAlreadyFound);
		}
		
		/// <summary>
		/// A null formula is a no-op. Otherwise every ContainerReference found in the parsed
		/// formula is removed from the engine's shared list.
		/// </summary>
		internal void RemoveReferencesContainedInFormula(Formula formula) {
			if (formula != null) {
				object[] containerReferences = formula.ParsedFormula.FindAllObjectsOfType(typeof(ContainerReference));
				foreach (ContainerReference cell in containerReferences) {
					ContainerReferenceList.Remove(cell);
				}
			}
		}
		
		internal bool SearchForCircularReference(IFormulaContainer startingContainer) {
			return SearchForCircularReference(startingContainer, startingContainer);
		}
		
		/// <summary>
		/// Depth-first search through the references held by each container. It returns true as
		/// soon as any path leads back to the original container. For example, if A references B
		/// and B references A, starting at A recurses into B, finds A there, and returns true.
		/// </summary>
		private bool SearchForCircularReference(IFormulaContainer startingContainer, IFormulaContainer originalStartingContainer) {
			if (startingContainer == null) {
				return false;
			}
			var references = ContainerReferenceList.GetReferencesInContainer(startingContainer);
			foreach (ContainerReference reference in references) {
				if (ReferenceEquals(reference.ReferencedContainer, originalStartingContainer)) {
					return true;
				}
				if (reference.HasReferencedContainer && SearchForCircularReference(reference.ReferencedContainer, originalStartingContainer)) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Parsing is used only while the static switch is on, and never for FormattedValue or
		/// ValueWithEscapeCharacters; those always take the exception-catching path.
		/// </summary>
		private static bool UseTryParseInsteadOfConvert(IConversionController iConversionController) {
			return _useTryParseInsteadOfConvert && (iConversionController == null || !(iConversionController is FormattedValue) && !(iConversionController is ValueWithEscapeCharacters));
		}
		
		internal static bool CanConvertToDouble(object value) {
			// A conversion controller answers on its own; any other value is tested by an actual
			// conversion attempt.
			var convert = value as IConversionController;
			if (convert != null) {
				return convert.CanConvertToDouble;
			}
			return ConvertToDoubleSafely(value, out var _);
		}
		
		internal static bool ConvertToDouble(object value, out double doubleValue) {
			var convert = value as IConversionController;
			// A controller that forbids doubles yields 0.0 and false without any conversion
			// attempt.
			if (CannotConvertToDouble(convert)) {
				doubleValue = 0.0;
				return false;
			}
			return ConvertToDoubleSafely(value, out doubleValue, convert);
		}

		private static bool ConvertToDoubleSafely(object value, out double doubleValue, IConversionController iConversionController = null) {
			if (UseTryParseInsteadOfConvert(iConversionController)) {
				return TryParseToDouble(value, out doubleValue, iConversionController, true);
			}
			doubleValue = 0.0;
			// Only format, cast and TypedValueConversionException failures are turned into false;
			// any other exception propagates.
			try {
				doubleValue = InvariantCulture.ToDouble(value);
				return true;
			} catch (FormatException) {
			} catch (InvalidCastException) {
			} catch (TypedValueConversionException) {}
			return false;
		}
		
		private static bool CannotConvertToDouble(IConversionController iConversionController) {
			return iConversionController != null && !iConversionController.CanConvertToDouble;
		}
		
		private static bool TryParseToDouble(object value, out double doubleValue, IConversionController iConversionController, bool tryParseToBoolean) {
			// In parse mode null counts as 0.0, so a null operand compares equal to zero.
			if (value == null) {
				doubleValue = 0.0;
				return true;
			}
			var valueAsDouble = value as double?;
			if (valueAsDouble != null) {
				doubleValue = valueAsDouble.GetValueOrDefault();
				return true;
			}
			if (InvariantCulture.TryParseToDouble(InvariantCulture.ToString(value), out doubleValue)) {
				return true;
			}
			// Falls back to a boolean reading, turning true into 1 and false into 0. It passes
			// false for the boolean side's number fallback, so the two parsers cannot recurse into
			// each other.
			if (tryParseToBoolean && !CannotConvertToBoolean(iConversionController) && TryParseToBoolean(value, out var boolValue, iConversionController, false)) {
				doubleValue = boolValue ? 1 : 0;
				return true;
			}
			return false;
		}
		
		public static bool CanConvertToDateTime(object value) {
			var convert = value as IConversionController;
			if (convert != null) {
				return convert.CanConvertToDateTime;
			}
			DateTime _;
			return ConvertToDateTimeSafely(value, out _);
		}

		public static bool ConvertToDateTime(object value, out DateTime dateTimeValue) {
			var convert = value as IConversionController;
			// A controller that forbids dates yields DateTime.MinValue and false.
			if (convert != null && !convert.CanConvertToDateTime) {
				dateTimeValue = DateTime.MinValue;
				return false;
			}
			return ConvertToDateTimeSafely(value, out dateTimeValue, convert);
		}

		private static bool ConvertToDateTimeSafely(object value, out DateTime dateTimeValue, IConversionController iConversionController = null) {
			if (UseTryParseInsteadOfConvert(iConversionController)) {
				return TryParseToDateTime(value, out dateTimeValue);
			}
			dateTimeValue = DateTime.MinValue;
			try {
				dateTimeValue = InvariantCulture.ToDateTime(value);
				return true;
			} catch (FormatException) {
			} catch (InvalidCastException) {
			} catch (TypedValueConversionException) {}
			return false;
		}
		
		private static bool TryParseToDateTime(object value, out DateTime dateTimeValue) {
			// In parse mode null becomes DateTime.MinValue and counts as success. Unlike the
			// number and boolean parsers, there is no fallback to other types.
			if (value == null) {
				dateTimeValue = DateTime.MinValue;
				return true;
			}
			var dateTime = value as DateTime?;
			if (dateTime != null) {
				dateTimeValue = dateTime.GetValueOrDefault();
				return true;
			}
			return InvariantCulture.TryParseToDateTime(InvariantCulture.ToString(value), out dateTimeValue);
		}
		
		internal static bool CanConvertToBoolean(object value) {
			var convert = value as IConversionController;
			if (convert != null) {
				return convert.CanConvertToBoolean;
			}
			return ConvertToBooleanSafely(value, out var _);
		}
		
		internal static bool ConvertToBoolean(object value, out bool booleanValue) {
			var convert = value as IConversionController;
			if (CannotConvertToBoolean(convert)) {
				booleanValue = false;
				return false;
			}
			return ConvertToBooleanSafely(value, out booleanValue, convert);
		}

		private static bool ConvertToBooleanSafely(object value, out bool booleanValue, IConversionController iConversionController = null) {
			if (UseTryParseInsteadOfConvert(iConversionController)) {
				return TryParseToBoolean(value, out booleanValue, iConversionController, true);
			}
			booleanValue = false;
			try {
				booleanValue = InvariantCulture.ToBoolean(value);
				return true;
			} catch (FormatException) {
			} catch (InvalidCastException) {
			} catch (TypedValueConversionException) {}
			return false;
		}
		
		private static bool CannotConvertToBoolean(IConversionController iConversionController) {
			return iConversionController != null && !iConversionController.CanConvertToBoolean;
		}

		private static bool TryParseToBoolean(object value, out bool booleanValue, IConversionController iConversionController, bool tryParseToDouble) {
			// In parse mode null becomes false and counts as success.
			if (value == null) {
				booleanValue = false;
				return true;
			}
			var valueAsBoolean = value as bool?;
			if (valueAsBoolean != null) {
				booleanValue = valueAsBoolean.GetValueOrDefault();
				return true;
			}
			if (InvariantCulture.TryParseToBoolean(InvariantCulture.ToString(value), out booleanValue)) {
				return true;
			}
			// Falls back to a number reading, where any nonzero value is true and 0 is false. The
			// false argument stops the number side from trying a boolean again.
			if (tryParseToDouble && !CannotConvertToDouble(iConversionController) && TryParseToDouble(value, out var doubleValue, iConversionController, false)) {
				booleanValue = !doubleValue.Equals(0.0);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always uses the exception-catching path, whatever the static switch says. On failure the
		/// output is an empty string.
		/// </summary>
		internal static bool ConvertToString([NotNull] object value, out string stringValue) {
			stringValue = string.Empty;
			try {
				stringValue = InvariantCulture.ToString(value);
				return true;
			} catch (FormatException) {
			} catch (InvalidCastException) {
			} catch (TypedValueConversionException) {}
			return false;
		}
	}
}

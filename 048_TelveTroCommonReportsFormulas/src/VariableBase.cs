/*
 * Represents a parsed variable call, a name plus a parameter list, that belongs to a Formula and
 * reaches engine settings such as LanguageInfo through it. Evaluate is the shared entry point. It
 * checks for a circular reference, returns the cached EvaluatedValue, passes on any parameter that
 * is itself an error, and then calls the subclass's EvaluateVariable. If that result is a
 * ValueWithFormulas, its text is evaluated again as a nested TextWithFormulas held in a field.
 * ShouldRecalculate and InvalidateValue visit the parameters and that nested text before handing
 * over to the base class. The rewrite and search methods recurse into parameters that are
 * Formulas, through ParsedFormula, or other VariableBase instances.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// A base class parsed variable that has parameters.
	/// </summary>
	public abstract class VariableBase : ValueItemBase
	{
		public System.Globalization.CultureInfo LanguageInfo
		{
			get { return this.FormulaEngine.LanguageInfo; }
		}
		
		#region Properties
		public string VariableName
		{
			get { return this.VariableDefinition.VariableName; }
		}
		private ParameterItemBase[] parameters;
		public ParameterItemBase[] Parameters
		{
			get { return this.parameters; }
		}
		private readonly Formula containingFormula;
		public Formula ContainingFormula
		{
			get { return this.containingFormula; }
		}
		public FormulaEngine FormulaEngine
		{
			get { return this.ContainingFormula.FormulaEngine; }
		}

		/// <summary>
		/// Builds the name followed by comma-separated parameter text in parentheses, or just the
		/// name when there are no parameters; for example, name SUM with parameters A and B gives
		/// "SUM(A,B)". Evaluate uses this text to spot nested formulas that refer back to this
		/// variable.
		/// </summary>
		public sealed override string StringRepresentation
		{
			get
			{
				StringBuilder sb = new StringBuilder(this.VariableName);
				for(int i = 0; i < this.Parameters.Length; i++)
				{
					if(i > 0)
					{
						sb.Append(",");
					}
					else
					{
						sb.Append("(");
					}
					sb.Append(this.Parameters[i].StringRepresentation);
				}
				if(this.Parameters.Length > 0)
				{
					sb.Append(")");
				}
				return(sb.ToString());
			}
		}
		private readonly VariableDefinition variableDefinition;
		[CLSCompliant(false)]
		public VariableDefinition VariableDefinition
		{
			get { return this.variableDefinition; }
		}

		/// <summary>
		/// Gets the C# format from the text but can also be overridden in the sub-classes to return the format based on other factors such as the data's precision.
		/// </summary>
		public override FormatBase ValueFormat
		{
			get
			{
				FormatBase baseFormat = base.ValueFormat;
				if(baseFormat != null)
				{
					return(baseFormat);
				}
				// When the base supplies no format, this returns the format shared by every
				// parameter that exposes one. Parameters without a format are skipped. For
				// example, two parameters with equal formats give that format, and two with
				// different formats give null.
				foreach(ParameterItemBase parameter in this.Parameters)
				{
					IValueContainsFormat valueContainsFormat  = parameter as IValueContainsFormat;
					if(valueContainsFormat != null)
					{
						FormatBase variableFormat = valueContainsFormat.ValueFormat;
						if(variableFormat != null)
						{
							if(baseFormat == null)
							{
								baseFormat = variableFormat;
							}
							else
							{
								if(!baseFormat.IsFormatEqual(variableFormat))
								{
									//there's more than one variable with a different format
									//we don't know the format
									return(null);
								}
							}
						}
					}
				}
				return(baseFormat);
			}
		}

		public virtual bool IsCircularReference
		{
			get { return(false); }
		}

		private TextWithFormulas nestedTextWithFormulas;
		public TextWithFormulas NestedTextWithFormulas
		{
			get { return this.nestedTextWithFormulas; }
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Both variableDefinition and containingFormula must be non-null. A null parameters array
		/// becomes an empty one, so Parameters can be looped over without a null check.
		/// </summary>
		protected VariableBase(VariableDefinition variableDefinition, ParameterItemBase [] parameters, Formula containingFormula)
		{
			if(variableDefinition == null)
			{
				throw new ArgumentNullException("variableDefinition");
			}
			if(containingFormula == null)
			{
				throw new ArgumentNullException("containingFormula");
			}
			this.variableDefinition = variableDefinition;
			if(parameters == null)
			{
				this.parameters = new ParameterItemBase[]{};
			}
			else
			{
				this.parameters = parameters;
			}
			this.containingFormula = containingFormula;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Subclass hook for the raw value. Evaluate gives special handling to a DivideByZeroError
		/// or ValueWithFormulas result, and to a FormulaErrorException thrown from here, which it
		/// turns into the result.
		/// </summary>
		public abstract object EvaluateVariable();

		public sealed override object Evaluate()
		{
			if(this.IsCircularReference)
			{
				return(new CircularReferenceError(this.LanguageInfo));
			}
			// A non-null cached value is returned as is. A null result leaves EvaluatedValue null,
			// so it is recomputed on the next call.
			if(this.EvaluatedValue != null)
			{
				return(this.EvaluatedValue);
			}
			// An error passed as a parameter ends evaluation at once; it is returned without being
			// stored in EvaluatedValue.
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				FormulaErrorBase formulaError = parameter as FormulaErrorBase;
				if(formulaError != null)
				{
					return(formulaError);
				}
			}
			// Any nested text left from an earlier evaluation is disposed before recomputing, so
			// it does not outlive the value it produced.
			if(this.nestedTextWithFormulas != null)
			{
				this.nestedTextWithFormulas.Dispose();
				this.nestedTextWithFormulas = null;
			}
			object result = null;
			try
			{
				result = this.EvaluateVariable();
				// With ConvertDivideByZeroToZero set, a divide-by-zero becomes 0; the finally
				// block still caches that 0.
				if(result is DivideByZeroError && this.FormulaEngine.ConvertDivideByZeroToZero)
				{
					result = 0;
					return(result);
				}
				ValueWithFormulas valueWithFormula = result as ValueWithFormulas;
				if(valueWithFormula != null)
				{
					string stringToEvaluate = valueWithFormula.StringToEvaluate;
					FormatBase valueFormat = valueWithFormula.Format;
					if(valueFormat == null)
					{
						valueFormat = new GeneralFormat();
					}
					if(this.nestedTextWithFormulas != null)
					{
						this.nestedTextWithFormulas.Dispose();
					}
					this.nestedTextWithFormulas = new TextWithFormulas(stringToEvaluate, valueFormat, this.FormulaEngine, this.ContainingFormula != null ? this.ContainingFormula.FormulaContainer : null);
					bool nestedFormulaReferencesVariable = false;
					// If any nested formula contains this variable's own text (compared without
					// case), the result becomes a FormatError instead of evaluating text that
					// would evaluate this variable again, and the nested text is no longer
					// referenced.
					foreach(Formula nestedFormula in this.nestedTextWithFormulas.Formulas)
					{
						//want to specifically check whether the formula contains the text we're evaluating
						//so we can avoid having it call itself by accident
						if(nestedFormula.ContainsText(this.StringRepresentation, false))
						{
							result = new FormatError(FormulaStrings.ErrorMessage_EvaluatedValueContainsTheVariable(LanguageInfo));
							nestedFormulaReferencesVariable = true;
							//we no longer need this since we can't reference it because it references us
							//we just have to dispose of it later
							this.nestedTextWithFormulas = null;
							break;
						}
					}
					if(nestedFormulaReferencesVariable == false)
					{
						object evaluatedValue = this.nestedTextWithFormulas.Value;
						// The nested value replaces the result only when its invariant-culture
						// text differs from the source text. For example, if source text "5"
						// yields a value whose text is also "5", the ValueWithFormulas itself
						// stays the result.
						if(InvariantCulture.ToString(evaluatedValue) != stringToEvaluate)
						{
							result = evaluatedValue;
						}
					}
				}
			}
			catch(FormulaErrorException formulaErrorException)
			{
				result = formulaErrorException.FormulaError;
			}
			finally
			{
				// The finally block caches whatever result was reached, including a caught
				// FormulaError or the FormatError for self-reference.
				this.EvaluatedValue = result;
			}
			return(result);
		}

		/// <summary>
		/// For a container-change reason, parameters that reference containers are judged by
		/// ParameterReferencesContainer rather than by their own ShouldRecalculate; all other
		/// parameters are asked directly. The first true returns, then the nested text is checked,
		/// then the base.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				ContainerChangedReason containerChangedReason = reason as ContainerChangedReason;
				if(containerChangedReason != null && parameter is IReferencesContainers)
				{
					//we don't want to return parameter.ShouldRecalculate(reason)
					//because that doesn't know how to re-evaluate this containedFormula when this containedFormula is changed.
					if(this.ParameterReferencesContainer(parameter, containerChangedReason.FormulaContainerKey))
					{
						return(true);
					}
				}
				else if(parameter.ShouldRecalculate(reason))
				{
					return(true);
				}
			}
			if(this.NestedTextWithFormulas != null)
			{
				if(this.NestedTextWithFormulas.ShouldRecalculate(reason))
				{
					return(true);
				}
			}
			return(base.ShouldRecalculate(reason));
		}

		public override bool InvalidateValue(RecalculationReasonBase reason)
		{
			// The loop does not stop early, so every ValueItemBase parameter and the nested text
			// receive the reason; the value returned comes only from the base call.
			bool changedParameters = false;
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				ValueItemBase valueItem = parameter as ValueItemBase;
				if(valueItem != null && valueItem.InvalidateValue(reason))
				{
					changedParameters = true;
				}
			}
			if(this.NestedTextWithFormulas != null)
			{
				if(this.NestedTextWithFormulas.InvalidateValue(reason))
				{
					changedParameters = true;
				}
			}
			bool invalidatedValue = base.InvalidateValue(reason);
			return(invalidatedValue);
		}

		/// <summary>
		/// Overridable rule; by default it is true only when the parameter implements
		/// IReferencesContainers and reports that it references the key.
		/// </summary>
		public virtual bool ParameterReferencesContainer(ParameterItemBase parameter, IFormulaContainerKey containerKey)
		{
			var referencesContainers = parameter as IReferencesContainers;
			return referencesContainers != null && referencesContainers.ReferencesContainer(containerKey);
		}

		/// <summary>
		/// Swaps And and Or in LogicParameter entries and recurses into nested formulas and
		/// variables; other operators are left unchanged. Each swap installs a new array copied
		/// from the current one, so earlier swaps are kept, while the loop keeps reading the array
		/// captured at the start, whose other entries are the same objects.
		/// </summary>
		public virtual void FlipComparisonAndLogicExpressions()
		{
			ParameterItemBase[] currentParameters = this.Parameters;
			for(int i = 0; i < currentParameters.Length; i++)
			{
				ParameterItemBase parameter = currentParameters[i];
				var formula = parameter as Formula;
				if(formula != null)
				{
					formula.ParsedFormula.FlipComparisonAndLogicExpressions();
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						variableBase.FlipComparisonAndLogicExpressions();
					}
					else
					{
						var logicParameter = parameter as LogicParameter;
						if(logicParameter != null)
						{
							var varList = new ArrayList(this.Parameters);
							if(logicParameter.LogicalOperator == LogicalOperator.And)
							{
								varList[i] = new LogicParameter(LogicalOperator.Or);
							}
							else if(logicParameter.LogicalOperator == LogicalOperator.Or)
							{
								varList[i] = new LogicParameter(LogicalOperator.And);
							}
							this.parameters = (ParameterItemBase[]) varList.ToArray(typeof(ParameterItemBase));
						}
					}
				}
			}
		}

		/// <summary>
		/// This method and the next three only pass the rewrite down to nested Formulas, via
		/// ParsedFormula, and to nested variables; parameters of any other type are left untouched.
		/// </summary>
		public void FixEqualsFalseExpressions()
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				var formula = parameter as Formula;
				if(formula != null)
				{
					formula.ParsedFormula.FixEqualsFalseExpressions();
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						variableBase.FixEqualsFalseExpressions();
					}
				}
			}
		}

		public void RemoveEqualsTrue()
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				var formula = parameter as Formula;
				if(formula != null)
				{
					formula.ParsedFormula.RemoveEqualsTrue();
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						variableBase.RemoveEqualsTrue();
					}
				}
			}
		}

		public void RemoveNotEqualsFalse()
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				var formula = parameter as Formula;
				if(formula != null)
				{
					formula.ParsedFormula.RemoveNotEqualsFalse();
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						variableBase.RemoveNotEqualsFalse();
					}
				}
			}
		}

		public void RemoveExtraNestedFormulas()
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				var formula = parameter as Formula;
				if(formula != null)
				{
					formula.ParsedFormula.RemoveExtraNestedFormulas();
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						variableBase.RemoveExtraNestedFormulas();
					}
				}
			}
		}

		/// <summary>
		/// Searches depth first: a matching parameter is added before anything found inside it. A
		/// Formula parameter is itself tested before its ParsedFormula is searched. A null type
		/// gives an empty array.
		/// </summary>
		public object[] FindAllObjectsOfType(System.Type type)
		{
			if(type == null)
			{
				return new object[]{};
			}
			var matchingObjects = new ArrayList();
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				if(type.IsInstanceOfType(parameter))
				{
					matchingObjects.Add(parameter);
				}
				var formula = parameter as Formula;
				if(formula != null)
				{
					matchingObjects.AddRange(formula.ParsedFormula.FindAllObjectsOfType(type));
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null)
					{
						matchingObjects.AddRange(variableBase.FindAllObjectsOfType(type));
					}
				}
			}
			return matchingObjects.ToArray();
		}

		/// <param name="itemsToReplace">These items will be replaced with the object newItem.  The objects in this collection are compared with the == operator</param>
		public bool Replace(object[] itemsToReplace, object newItem)
		{
			// Scans from last to first and stops at the first success. A direct swap happens only
			// when itemsToReplace holds exactly one item that is reference-equal to a parameter;
			// other arrays are only passed down to nested formulas and variables. newItem must be
			// a ParameterItemBase, or ToArray throws InvalidCastException.
			for(int i = this.Parameters.Length - 1; i >= 0; i--)
			{
				var parameter = this.Parameters[i];
				if(itemsToReplace.Length == 1 && itemsToReplace[0] == parameter)
				{
					var varList = new ArrayList(this.Parameters);
					varList.RemoveAt(i);
					varList.Insert(i, newItem);
					this.parameters = (ParameterItemBase[]) varList.ToArray(typeof(ParameterItemBase));
					return true;
				}
				var formula = parameter as Formula;
				if(formula != null)
				{
					if(formula.ParsedFormula.Replace(itemsToReplace, newItem))
					{
						return true;
					}
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null && variableBase.Replace(itemsToReplace, newItem))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A parameter matches only when its whole text equals the given text, upper-cased with the
		/// invariant culture when not case-sensitive; otherwise the search continues into nested
		/// Formula text or nested variable parameters.
		/// </summary>
		public bool ParametersContainText(string text, bool caseSensitive)
		{
			foreach(ParameterItemBase parameter in this.Parameters)
			{
				var sr = caseSensitive ? parameter.StringRepresentation : parameter.StringRepresentation.ToUpperInvariant();
				var txt = caseSensitive ? text : text.ToUpperInvariant();
				if(sr == txt)
				{
					return true;
				}
				var formula = parameter as Formula;
				if(formula != null)
				{
					if(formula.ContainsText(text, caseSensitive))
					{
						return true;
					}
				}
				else
				{
					var variableBase = parameter as VariableBase;
					if(variableBase != null && variableBase.ParametersContainText(text, caseSensitive))
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion	
	}
}

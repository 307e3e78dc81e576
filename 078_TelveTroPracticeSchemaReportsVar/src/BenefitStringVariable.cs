using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Variable tied to the Benefit table
	/// </summary>
	[CustomVariable("Benefit Accrual Description")]
	[EntityTableName("Benefit")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class BenefitStringVariable : StringVariable
	{
		private BenefitRecurrence _benefitRecurrence;
		private StringVariable _benefitRecurrenceRuleVariable;

		/// <summary>
		/// Initializes a new instance of the <see cref="BenefitStringVariable" /> class.
		/// </summary>
		public BenefitStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		#region PracticeVariable overrides

		/// <summary>
		/// Returns the column expression for this variable.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			// Load the BenefitRecurrenceRuleVariable
			PracticeFormulaEngine.LoadDataColumn(BenefitRecurrenceRuleVariable);

			// Derivations do not have a specific data column.
			return String.Empty;
		}

		/// <summary>
		/// Evaluates this variable.
		/// </summary>
		public override object EvaluateVariable()
		{
			switch (VariableName)
			{
				case "Benefit Accrual Description":
				{
					var sb = BenefitRecurrenceRuleVariable.EvaluateVariable() as string;
					// Null or empty rule text returns an empty string without touching the shared
					// recurrence object.
					if (string.IsNullOrEmpty(sb))
					{
						return String.Empty;
					}

					// The recurrence object is reused across rows, so its Value is overwritten
					// here before Description is read; the description always reflects the current
					// row's rule text.
					BenefitRecurrence.Value = sb;

					return BenefitRecurrence.Description;
				}
				default:
					throw new VariableNotSupportedException(this);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Lazily loaded and reused data object
		/// </summary>
		private BenefitRecurrence BenefitRecurrence
		{
			get
			{
				if (_benefitRecurrence == null)
				{
					_benefitRecurrence = new BenefitRecurrence();
					_benefitRecurrence.Initialize((IDataService)FormulaEngine.DataService);
				}

				return _benefitRecurrence;
			}
		}

		/// <summary>
		/// Lazily loaded and reused variable
		/// </summary>
		private StringVariable BenefitRecurrenceRuleVariable
		{
			get
			{
				if (_benefitRecurrenceRuleVariable == null)
				{
					// The inner formula is built once from this variable's row parameter and
					// cached, so both column loading and evaluation use the same variable
					// instance.
					string formulaToEvaluate = StringFormatter.Format("[Benefit recurrence rule({0})]", SingleParameterRowVariableText);
					_benefitRecurrenceRuleVariable = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formulaToEvaluate, FormulaEngine) as StringVariable;
				}

				return _benefitRecurrenceRuleVariable;
			}
		}

		#endregion
	}
}

/*
 * Implements the Custom Field Text, Date, Number, CheckBox and CheckBox Description functions in
 * one class and tells them apart by VariableName. Number and CheckBox default to zero both in
 * memory and in the SQL expression that wraps the shared custom field expression. Static tests
 * sort any formula item, these variables included, as string, numeric, date or boolean, and
 * GetItemDataType folds the four into three formula data types.
 * GetDecimalPlacesForCustomFieldNumber reads a Number field's scale from the database.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// This is used in formulas like:
	/// Payroll Row Custom Field Text("Personal E-mail")
	/// TOP 10 Staff BY Custom Field Number("Number 1") > 1000
	/// </summary>
	[CustomVariable("Custom Field Text")]
	[CustomVariable("Custom Field Date")]
	[CustomVariable("Custom Field Number")]
	[CustomVariable("Custom Field CheckBox")]
	[CustomVariable("Custom Field CheckBox Description")]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(StringParameter), typeof(RowVariable))]
	public class CustomFieldValueVariable : PracticeVariable
	{
		public CustomFieldValueVariable(
			VariableDefinition variableDefinition,
			ParameterItemBase[] parameters,
			Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		// Return 0 for a null Custom Field Number or Custom Field CheckBox so
		// arithmetic will work and sorts of zero, and the rounding in the engine will do the right thing.
		public override object DefaultValue
		{
			get
			{
				// Every function other than Number and CheckBox keeps the base default.
				if (!DefaultNumber && !DefaultCheckBox)
				{
					return base.DefaultValue;
				}

				return 0;
			}
		}

		/// <summary>
		/// Number uses coalesce and CheckBox uses isnull to turn null into 0; e.g. expression X for
		/// Custom Field Number becomes coalesce(X, 0). Text, Date and CheckBox Description are
		/// returned unwrapped.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			var expression = CustomFieldVariable.BuildDataColumnExpression(this);
			if (!DefaultNumber)
			{
				return !DefaultCheckBox ? expression : StringFormatter.Format("isnull({0}, 0)", expression);
			}

			return StringFormatter.Format("coalesce({0}, 0)", expression);
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return true;
		}

		private bool DefaultNumber { get { return VariableName == "Custom Field Number"; } }

		private bool DefaultCheckBox { get { return VariableName == "Custom Field CheckBox"; } }

		private static bool IsStringVariable(object item)
		{
			var customFieldVariable = item as CustomFieldValueVariable;
			return customFieldVariable != null &&
				(customFieldVariable.VariableName == "Custom Field Text" ||
				 customFieldVariable.VariableName == "Custom Field CheckBox Description");
		}

		private static bool IsDecimalVariable(object item)
		{
			var customFieldVariable = item as CustomFieldValueVariable;
			return customFieldVariable != null && customFieldVariable.VariableName == "Custom Field Number";
		}

		private static bool IsDateVariable(object item)
		{
			var customFieldVariable = item as CustomFieldValueVariable;
			return customFieldVariable != null && customFieldVariable.VariableName == "Custom Field Date";
		}

		private static bool IsBooleanVariable(object item)
		{
			var customFieldVariable = item as CustomFieldValueVariable;
			return customFieldVariable != null && customFieldVariable.VariableName == "Custom Field CheckBox";
		}

		/// <summary>
		/// Covers plain string variables, the Text and CheckBox Description functions, and quoted
		/// literals.
		/// </summary>
		internal static bool IsStringDataType(object item)
		{
			return item is StringVariable || IsStringVariable(item) || item is StringInQuotes;
		}

		internal static bool IsNumericDataType(object item)
		{
			// Value items count as numeric, alongside decimal variables and Custom Field Number.
			return item is DecimalVariable || IsDecimalVariable(item) || item is Value;
		}

		internal static bool IsDateDataType(object item)
		{
			return item is DateVariable || IsDateVariable(item);
		}

		internal static bool IsBooleanDataType(object item)
		{
			return item is BooleanVariable || IsBooleanVariable(item);
		}

		/// <summary>
		/// Booleans are reported as String because that test comes first; an item that matches no
		/// test gives null.
		/// </summary>
		public static CustomFormulaDataType? GetItemDataType(object item)
		{
			if (IsStringDataType(item) || IsBooleanDataType(item))
			{
				return CustomFormulaDataType.String;
			}

			if (IsNumericDataType(item))
			{
				return CustomFormulaDataType.Numeric;
			}

			if (IsDateDataType(item))
			{
				return CustomFormulaDataType.Date;
			}

			return null;
		}

		/// <summary>
		/// Only a formula made of a single Custom Field Number variable yields a result: the
		/// field's scale, or null if the queried scalar is not an int.
		/// </summary>
		public static int? GetDecimalPlacesForCustomFieldNumber(string formula, FormulaEngine formulaEngine)
		{
			var variable = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formula, formulaEngine)
				as CustomFieldValueVariable;
			if (variable != null && variable.VariableName == "Custom Field Number")
			{
				// Parameter index 1 is the key, the second argument that
				// CustomFieldInfo.GetFormula writes after the description.
				var customFieldKey = InvariantCulture.ToInt32(variable.Parameters[1].StringRepresentation);
				return
					variable.CommonFormulaEngine.DataService.QueryScalar(
						Entities.CustomField.Restrict(Fields.CustomFieldKey == customFieldKey).DropAllBut(Fields.Scale))
					as int?;
			}

			return null;
		}
	}
}

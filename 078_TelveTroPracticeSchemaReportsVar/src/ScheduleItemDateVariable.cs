using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using System;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns dates from the Schedule Item table for the current row.</summary>
	//	Schedule Item Current Due Date
	//	Schedule Item Target Complete Date
	//	Schedule Item Target Start Date
	[CustomVariable(@"Schedule Item Current Due Date")]
	[CustomVariable(@"Schedule Item Target Complete Date")]
	[CustomVariable(@"Schedule Item Target Start Date")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ScheduleItemDateVariable : DateVariableWithTWF2
	{
		public ScheduleItemDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			// The value is evaluated in code rather than SQL, so this only registers the
			// underlying columns and returns no expression.
			InitializeTextWithFormulas();

			LoadDataColumnsForTextWithFormulas();

			return String.Empty;
		}

		public override object EvaluateVariable()
		{
			InitializeTextWithFormulas();

			object textWithFormulasValue;
			object isAllDayEvent;
			// The stored value is in UTC; the all-day flag decides how it is converted to local
			// time.
			InvalidateAndEvaluateTextWithFormulas(out textWithFormulasValue, out isAllDayEvent);

			ValueWithEscapeCharacters valueWithEscapeCharacters = textWithFormulasValue as ValueWithEscapeCharacters;
			if (valueWithEscapeCharacters != null)
				textWithFormulasValue = valueWithEscapeCharacters.ContainedValue;

			if (textWithFormulasValue == null || textWithFormulasValue == DBNull.Value)
				return DBNull.Value;

			try
			{
				DateTime? result = ToLocalDateTime(InvariantCulture.ToDateTime(textWithFormulasValue), InvariantCulture.ToBoolean(isAllDayEvent));
				return result;
			}
			catch (FormatException)
			{
				// A value that is not a date is passed through unchanged rather than failing the
				// report.
				return textWithFormulasValue;
			}
		}

		protected virtual DateTime? ToLocalDateTime(DateTime utc, bool isAllDayEvent)
		{
			DateTime? result = ScheduleItemDateInfo.ToLocal(utc, isAllDayEvent);
			return result;
		}

		protected virtual string TruncateToDateFormula(string rowVariable)
		{
			return StringFormatter.Format(@"[Schedule Item is all day event({0})]", rowVariable);
		}

		protected virtual string UniversalTimeFormula(string rowVariable)
		{
			// Schedule Item Current Due Date      ==> [Schedule Item current due date utc(<Current Table>)]
			// Schedule Item Target Complete Date  ==> [Schedule Item target complete date utc(<Current Table>)]
			// Schedule Item Target Start Date     ==> [Schedule Item target start date utc(<Current Table>)]
			string mid = VariableNameStripToLower(@"Schedule Item ");
			return StringFormatter.Format(@"[Schedule Item {0} utc({1})]", mid, rowVariable);
		}

		private void InitializeTextWithFormulas()
		{
			// Initialization happens once; both the SQL and evaluation paths call this.
			if (TWFUtility.IsInitialized())
				return;

			string rowVariable = SingleParameterRowVariableText;
			InitializeTextWithFormulas(UniversalTimeFormula(rowVariable), TruncateToDateFormula(rowVariable));
		}
	}
}

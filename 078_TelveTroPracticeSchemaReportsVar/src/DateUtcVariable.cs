using System;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// A convenience for creating utc dates/date-times.
	/// </summary>
	public abstract class DateUtcVariable : ScheduleItemDateVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateUtcVariable" /> class.
		/// </summary>
		protected DateUtcVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		/// <summary>
		/// Converts the universal time to local time.
		/// </summary>
		/// <inherit/>
		protected override DateTime? ToLocalDateTime(DateTime utc, bool isAllDayEvent)
		{
			// Every UTC value is converted with the server's local zone; the all-day flag is
			// ignored here.
			return utc.ToLocalTime();
		}

		/// <summary>
		/// Dates are never truncated.
		/// </summary>
		protected override string TruncateToDateFormula(string rowVariable)
		{
			// A constant zero formula means the truncate-to-date test is always false for these
			// variables.
			return "[0]";
		}

		/// <summary>
		/// Gets a formula for "{variable name} utc({rowVariable})".
		/// </summary>
		/// <inherit/>
		protected override string UniversalTimeFormula(string rowVariable)
		{
			// For example, "Interaction Entry Date" reads from "[Interaction Entry Date
			// utc(row)]".
			return StringFormatter.Format("[{0} utc({1})]", VariableName, rowVariable);
		}
	}
}

using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Start and end times of schedule entries.
	/// </summary>
	[CustomVariable("Schedule Entry End Time")]
	[CustomVariable("Schedule Entry Start Time")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ScheduleEntryDateVariable : ScheduleItemDateVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleEntryDateVariable" /> class.
		/// In this variable we deal with local to sql server variables so pay attention - all day "end" times, even itemless, need a minute.
		/// </summary>
		public ScheduleEntryDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		/// <summary>
		/// Converts to local time; all day events are truncated to the date.
		/// </summary>
		protected override DateTime? ToLocalDateTime(DateTime utc, bool isAllDayEvent)
		{
			DateTime value = utc.ToLocalTime();
			if (isAllDayEvent)
			{
				// All-day entries lose their time of day after the local conversion, so the date
				// is taken in local time.
				value = DateTimeTools.TruncateToDate(value, DateTimeKind.Local);
				// All-day entries end at the following midnight; taking one minute off keeps the
				// end on the same calendar day, e.g. midnight of the 6th becomes 23:59 on the 5th.
				if (VariableName == "Schedule Entry End Time")
				{
					// All day end date/times are at midnight (+1), we need one minute earlier.
					value = value.AddMinutes(-1);
				}
			}

			return value;
		}

		/// <summary>
		/// Gets the formula that decides whether to truncate to a date.
		/// </summary>
		protected override string TruncateToDateFormula(string rowVariable)
		{
			// The loosely scheduled flag decides which entries count as all-day and are truncated.
			return StringFormatter.Format("[Schedule Entry is loosely scheduled({0})]", rowVariable);
		}

		/// <summary>
		/// Gets a formula for "Schedule Entry {start/end} utc({rowVariable})".
		/// </summary>
		/// <inherit/>
		protected override string UniversalTimeFormula(string rowVariable)
		{
			string metadataSuffix = VariableNameStripToLower(" Time");
			return StringFormatter.Format("[Schedule Entry {0} utc({1})]", metadataSuffix, rowVariable);
		}
	}
}

using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using Localized = TelveTro.PracticeSchema.Resources.Reports.VariableStrings;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns text values from the Schedule Item table for the current row.</summary>
	//	Schedule Item Client Name And Project
	//	Schedule Item Status
	[CustomVariable(@"Schedule Item Client Name And Project")]
	[CustomVariable(@"Schedule Item Status")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ScheduleItemStringVariable: StringVariable
	{
		public ScheduleItemStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			string parameterText = SingleParameterRowVariableText;

			// Schedule Item Client Name And Project
			if (VariableName == @"Schedule Item Client Name And Project")
			{
				// [Schedule Item schedule item type KEY(<Current Table>)]
				string scheduleItemTypeVariable = GetDataColumnExpression(@"[Schedule Item schedule item type KEY({0})]", parameterText);
				// [Client description(Schedule Item client(<Current Table>))]
				string clientVariable = GetDataColumnExpression(@"[Client description(Schedule Item client({0}))]", parameterText);
				// [Project project number(Schedule Item project(<Current Table>))]
				string projectVariable = ConvertIntegerToStringInvariant(GetDataColumnExpression(@"[Project project number(Schedule Item project({0}))]", parameterText));
				// [Project project template  project template id(Schedule Item project(<Current Table>))]
				string projectNameVariable = GetDataColumnExpression(@"[Project project template  project template id(Schedule Item project({0}))]", parameterText);
				// [Task project  project number(Schedule Item task(<Current Table>))]
				string taskVariable = ConvertIntegerToStringInvariant(GetDataColumnExpression(@"[Task project  project number(Schedule Item task({0}))]", parameterText));
				// [Task project template  project template id(Schedule Item task(<Current Table>))]
				string taskNameVariable = GetDataColumnExpression(@"[Task project template  project template id(Schedule Item task({0}))]", parameterText);

				// The localized number symbol is placed inside a SQL literal, so it is escaped.
				string numberSymbolText = EscapeForSql(Localized.DataOutput_SymbolNumber);
				// Type 1 appends the project number and template id, type 2 the task's; any other
				// type shows the client description alone.
				return StringFormatter.Format(@"(case when {0} = 1 then {1} + ' {6}' + {2} + ' - ' + {3} when {0} = 2 then {1} + ' {6}' + {4} + ' - ' + {5} else {1} end)",
					scheduleItemTypeVariable,
					clientVariable,
					projectVariable,
					projectNameVariable,
					taskVariable,
					taskNameVariable,
					numberSymbolText
				);
			}

			// Schedule Item Status
			if (VariableName == @"Schedule Item Status")
			{
				// [Schedule Item schedule item type KEY(<Current Table>)]
				string scheduleItemTypeVariable = GetDataColumnExpression(@"[Schedule Item schedule item type KEY({0})]", parameterText);

				// [Tracking Description description(Schedule Item tracking description(<Current Table>))]
				string trackingTypeVariable = GetDataColumnExpression(@"[Tracking Description description(Schedule Item tracking description({0}))]", parameterText);
				// [Scheduled Benefit Status description(Schedule Item scheduled benefit status(<Current Table>))]
				string benefitStatusVariable = GetDataColumnExpression(@"[Scheduled Benefit Status description(Schedule Item scheduled benefit status({0}))]", parameterText);
				// [Scheduled Phone Call Status description(Schedule Item scheduled phone call status(<Current Table>))]
				string phoneCallStatusVariable = GetDataColumnExpression(@"[Scheduled Phone Call Status description(Schedule Item scheduled phone call status({0}))]", parameterText);

				// Types 1 to 3 show the tracking description, 4 the benefit status, 5 the phone
				// call status and 6 an empty string; any other type yields null.
				return StringFormatter.Format(@"(case when {0} in (1,2,3) then {1} when {0} = 4        then {2} when {0} = 5        then {3} when {0} = 6        then '' end)",
					scheduleItemTypeVariable,
					trackingTypeVariable,
					benefitStatusVariable,
					phoneCallStatusVariable
				);
			}
			throw new VariableNotSupportedException(this);
		}
	}
}

/*
 * Evaluates date-valued report variables through PracticeReportVariableUtility: the report date,
 * period boundaries, aging headers, detail line dates and detail line column dates. "Detail Line
 * Based On" works differently. It becomes a data column expression that names a project or task
 * date formula, chosen from the detail line's DateRangeBasedOn and the DetailLineBasedOn option,
 * and it is the only name for which ShouldRecalculate returns true. Every other name is evaluated
 * once, and its value becomes a SQL-formatted date in the data column expression.
 */
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common;
using System;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	[CustomVariable("Report Date")]
	[CustomVariable("Report Date Period Start")]
	[CustomVariable("Report Date Period End")]
	[CustomVariable("Report Date Aging Period")]
	[CustomVariable("Detail Line Date From")]
	[CustomVariable("Detail Line Date To")]
	[CustomVariable("Detail Line Based On")]
	[CustomVariable("Detail Line Column Date From")]
	[CustomVariable("Detail Line Column Date To")]
	[CustomVariable("Detail Line Period Start")]
	[CustomVariable("Detail Line Period End")]
	[CustomVariable("Detail Line Aging Period")]
	[VariableTypeDefinition]
	[VariableTypeDefinition(parameterTypeGroup: new [] { typeof(StringParameter) })]
	[VariableTypeDefinition(parameterTypeGroup: new [] { typeof(StringParameter), typeof(StringParameter) })]
	[VariableTypeDefinition(parameterTypeGroup: new [] { typeof(StringParameter), typeof(StringParameter), typeof(StringParameter) })]
	public class ReportOptionDateVariable : DateVariable
	{
		private readonly PracticeReportVariableUtility _utility;

		public ReportOptionDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
			_utility = new PracticeReportVariableUtility(CommonFormulaEngine);
		}

		protected override string BuildDataColumnExpression()
		{
			return IsDetailDateRangeBasedOn_So_UseDataColumnExpression()
					? GetDetailDateRangeBasedOnDataColumnExpression()
					: EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression();
		}

		public override object EvaluateVariable()
		{
			if (IsDetailDateRangeBasedOn_So_UseDataColumnExpression())
				return EvaluateVariableForDataColumnExpression();

			var variableName = VariableName;
			switch (variableName)
			{
				case "Report Date":
					ValidateParameterCount(0, 0);
					return _utility.ReportDate;
				case "Report Date Period Start":
				case "Report Date Period End":
					ValidateParameterCount(1, 1);
					// The single parameter is the period offset from the report date.
					return _utility.GetFirmPeriodDate(_utility.ReportDate, Parameters[0], VariableName == "Report Date Period Start");
				case "Detail Line Period Start":
				case "Detail Line Period End":
					ValidateParameterCount(2, 2);
					// The first parameter picks the detail line and the second is the period
					// offset from that line's to date.
					DetailLineOption detailLineOptionStart = _utility.DetailLineOption(this);
					object detailLineDateTo = _utility.DetailLineDate(detailLineOptionStart, false);
					return _utility.GetFirmPeriodDate(detailLineDateTo, Parameters[1], VariableName == "Detail Line Period Start");
				case "Report Date Aging Period":
					ValidateParameterCount(1, 2);
					// Takes the offset plus an optional "first" or "last"; index 1 puts the offset
					// at parameter 0.
					return _utility.GetPeriodAgingHeader(this, _utility.ReportDate, 1);
				case "Detail Line Aging Period":
					ValidateParameterCount(2, 3);
					DetailLineOption detailLineOptionAging = _utility.DetailLineOption(this);
					object detailLineDateToAging = _utility.DetailLineDate(detailLineOptionAging, false);
					// Index 2 puts the offset at parameter 1, after the detail line number.
					return _utility.GetPeriodAgingHeader(this, detailLineDateToAging, 2);
				case "Detail Line Column Date From":
				case "Detail Line Column Date To":
					ValidateParameterCount(2, 2);
					Tuple<DateTime, DateTime> result = _utility.DetailLineColumnDateRange(this);
					// A column that runs past the detail line to date yields an empty string
					// instead of a date.
					if (result == null)
						return string.Empty;
					return VariableName == "Detail Line Column Date From" ? result.Item1 : result.Item2;
				case "Detail Line Date From":
				case "Detail Line Date To":
					ValidateParameterCount(1, 1);
					DetailLineOption detailLineOption = _utility.DetailLineOption(this);
					return _utility.DetailLineDate(detailLineOption, VariableName == "Detail Line Date From");
				default:
					throw new VariableNotSupportedException(this);
			}
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return IsDetailDateRangeBasedOn_So_UseDataColumnExpression();
		}

		// Either count is accepted; passing the same count twice requires exactly that many
		// parameters.
		private void ValidateParameterCount(int count1, int count2)
		{
			if (Parameters.Length != count1 && Parameters.Length != count2)
				throw new ParameterNotSupportedException(this);
		}

		private bool IsDetailDateRangeBasedOn_So_UseDataColumnExpression()
		{
			return VariableName == "Detail Line Based On";
		}

		// Maps the detail line's DateRangeBasedOn to a bracketed date formula for the data column
		// expression, and throws for any combination that has no formula.
		private string GetDetailDateRangeBasedOnDataColumnExpression()
		{
			ValidateParameterCount(1, 1);

			DetailLineOption detailLineOption = _utility.DetailLineOption(this);
			if (detailLineOption == null)
				throw new ArgumentException(VariableStrings.ErrorMessage_InvalidDetailLineRequest(LanguageInfo));

			DateRangeBasedOn dateRangeBasedOn = detailLineOption.DateRangeBasedOn;
			string formulaString = GetDateFormula(dateRangeBasedOn);
			if (!string.IsNullOrEmpty(formulaString))
			{
				// For Project detail lines, a project date reads the project directly in the main
				// report and goes through the task's project in a subreport; Task detail lines
				// always go through the task.
				if (DateRangeBasedOnOptions.ProjectList.Contains(dateRangeBasedOn))
				{
					switch (_utility.ReportOptions.DetailLineBasedOn)
					{
						case "Project":
							if (!_utility.ReportEngine.IsSubReport)
								return GetDataColumnExpression("[Project " + formulaString + "(Project)]");
							return GetDataColumnExpression("[Project " + formulaString + "(Task project(Task))]");
						case "Task":
							return GetDataColumnExpression("[Project " + formulaString + "(Task project(Task))]");
					}
				}
				else if (DateRangeBasedOnOptions.TaskList.Contains(dateRangeBasedOn))
				{
					// Task dates are offered only when the detail line is based on Task.
					switch (_utility.ReportOptions.DetailLineBasedOn)
					{
						case "Task":
							return GetDataColumnExpression("[Task " + formulaString + "(Task)]");
					}
				}
			}

			// A null formula, or a detail line base that does not match the date's list, ends
			// here.
			throw new ParameterNotSupportedException(this, dateRangeBasedOn.ToString());
		}

		private static string GetDateFormula(DateRangeBasedOn dateRangeBasedOn)
		{
			switch (dateRangeBasedOn)
			{
				case DateRangeBasedOn.ProjectTargetStartDate:
					return "target start date";
				case DateRangeBasedOn.ProjectTargetCompleteDate:
					return "target complete date";
				case DateRangeBasedOn.ProjectActualReceivedDate:
					return "received date";
				case DateRangeBasedOn.ProjectActualStartDate:
					return "actual start date";
				case DateRangeBasedOn.ProjectActualCompleteDate:
					return "actual complete date";
				case DateRangeBasedOn.ProjectCurrentDueDate:
					return "current due date";
				case DateRangeBasedOn.TaskStartDate:
					return "actual start date";
				case DateRangeBasedOn.TaskCompleteDate:
					return "actual complete date";
				case DateRangeBasedOn.TaskTargetStartDate:
					return "target start date";
				case DateRangeBasedOn.TaskTargetCompleteDate:
					return "target complete date";
				case DateRangeBasedOn.ScheduleItemTargetStartPriorOpen:
				case DateRangeBasedOn.ScheduleItemTargetStartDate:
				case DateRangeBasedOn.ScheduleItemTargetCompleteDate:
				case DateRangeBasedOn.ReportColumnsByDay:
				case DateRangeBasedOn.ReportColumnsByWeek:
				case DateRangeBasedOn.ReportColumnsByMonth:
				case DateRangeBasedOn.ReportColumnsByPeriod:
					// Schedule item and report-column options have no formula; returning null
					// makes the caller throw.
					return null;
				default:
					return null;
			}
		}
	}
}

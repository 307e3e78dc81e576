/*
 * Evaluates date-function report variables from a date-typed first parameter and a string second
 * parameter. The results are a firm year or period boundary, a week, month or year begin or end
 * date shifted by a count, or a period aging header. BuildDataColumnExpression either loads the
 * first parameter's data column when a row change would trigger recalculation, or embeds the
 * evaluated value as a SQL date. Whether recalculation is needed is decided by
 * PracticeVariable.ShouldRecalculate over the parameters.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	/// <summary>
	/// Represents the date function variable object.
	/// </summary>
	[CustomVariable("Firm Year Begin")]
	[CustomVariable("Firm Year End")]
	[CustomVariable("Week Begin Date")]
	[CustomVariable("Week End Date")]
	[CustomVariable("Month Begin Date")]
	[CustomVariable("Month End Date")]
	[CustomVariable("Period Aging Header")]
	[CustomVariable("Period Begin Date")]
	[CustomVariable("Period End Date")]
	[CustomVariable("Year Begin Date")]
	[CustomVariable("Year End Date")]
	[VariableTypeDefinition(false, typeof(PracticeVariable), typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(PracticeVariable), typeof(StringParameter), typeof(StringParameter))]
	public class FirmDateFunctionVariable : DateVariableWithTWF
		{
		/// <summary>
		/// Built from the common formula engine; it handles the firm year, firm period and aging
		/// header cases that need firm data.
		/// </summary>
		private readonly PracticeReportVariableUtility _utility;

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FirmDateFunctionVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula ) : base( variableDefinition, parameters, containingFormula )
		{
			_utility = new PracticeReportVariableUtility( CommonFormulaEngine );
		}
		#endregion

		#region Base Class Overrides

		protected override string BuildDataColumnExpression()
		{
			// Validation runs first, so a wrong parameter count throws before any column is
			// loaded.
			var parameter = GetFirstParameterValidated();

			// When the parameters change from row to row, no fixed SQL value exists. The first
			// parameter's column is loaded and an empty expression is returned; otherwise the
			// value is computed once and embedded as a SQL-formatted date.
			if ( ShouldRecalculate( CurrentRowChangedReason.Instance ) )
			{
				PracticeFormulaEngine.LoadDataColumn( parameter );
				return String.Empty;
			}

			return EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression();
		}

		public override object EvaluateVariable()
		{
			var parameter = GetFirstParameterValidated();

			var o = parameter.EvaluateVariable();
			// A null date in the data yields an empty string for every variable name, before the
			// second parameter is touched.
			if ( o == DBNull.Value )
			{
				return String.Empty;
			}

			// Even in the three-parameter "Period Aging Header" form this is cast. Only the
			// count-based cases and the firm year and period lookups actually use it.
			var p = ( StringParameter )Parameters[ 1 ];

			switch ( VariableName )
			{
				case "Firm Year Begin":
				case "Firm Year End":
					return _utility.GetFirmYearDate( o, p, VariableName == "Firm Year Begin" );
				case "Week Begin Date":
				case "Week End Date":
					// The count is in weeks: 2 moves the date 14 days forward and -1 moves it 7
					// days back. The week containing the shifted date is then taken, with Saturday
					// passed to GetThisWeek. Item1 is the begin date and Item2 the end date.
					var weekBeginCount = InvariantCulture.ToInt32(p.Text);
					var datePlusWeekBeginCount = InvariantCulture.ToDateTime(o).AddDays( weekBeginCount * 7 );
					var weekT2 = DetailLineOption.GetThisWeek( datePlusWeekBeginCount, DayOfWeek.Saturday );
					return ( VariableName == "Week Begin Date" ) ? weekT2.Item1 : weekT2.Item2;
				case "Month Begin Date":
				case "Month End Date":
					var monthCount = InvariantCulture.ToInt32(p.Text);
					// AddMonths clamps the day to the target month's length; only the containing
					// month's bounds are used afterwards, so that clamping does not change the
					// result.
					var datePlusMonthCount = InvariantCulture.ToDateTime(o).AddMonths( monthCount );
					var monthT2 = DetailLineOption.GetThisMonth( datePlusMonthCount );
					return ( VariableName == "Month Begin Date" ) ? monthT2.Item1 : monthT2.Item2;
				case "Period Aging Header":
					return _utility.GetPeriodAgingHeader( this, o, 2 );
				case "Period Begin Date":
				case "Period End Date":
					return _utility.GetFirmPeriodDate(o, p, VariableName == "Period Begin Date");
				case "Year Begin Date":
				case "Year End Date":
					var yearCount = InvariantCulture.ToInt32(p.Text);
					var datePlusYearCount = InvariantCulture.ToDateTime(o).AddYears( yearCount );
					var yearT2 = DetailLineOption.GetThisYear( datePlusYearCount );
					return ( VariableName == "Year Begin Date" ) ? yearT2.Item1 : yearT2.Item2;
				default:
					// Reached for any variable name not handled above.
					throw new VariableNotSupportedException( this );
			}
		}

		/// <summary>
		/// Determines whether this should recalculate the variable.
		/// </summary>
		public override bool ShouldRecalculate( RecalculationReasonBase reason )
		{
			return PracticeVariable.ShouldRecalculate( reason, Parameters );
		}

		#endregion

		#region Methods

		[NotNull]
		private PracticeVariable GetFirstParameterValidated()
		{
			// Allows exactly two parameters, or three only for "Period Aging Header"; the first
			// must also be of date data type.
			if ( Parameters.Length != 2 && ( Parameters.Length != 3 || VariableName != "Period Aging Header" ) )
			{
				throw new ParameterNotSupportedException( this );
			}
			
			return GetParameterValidatedAsDateDataType( 0 );
		}
		#endregion
	}
}

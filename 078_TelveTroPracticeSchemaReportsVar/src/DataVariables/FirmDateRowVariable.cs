/*
 * Resolves firm date rows, that is period or year records, for report formulas. "Period/Year
 * Containing" finds the row for a date, and "Add Periods/Years" steps a count of intervals from
 * another firm date row. Both helpers memoize results in Hashtables stored in the engine's
 * ScratchHash, so repeated evaluations across report rows return the same DataRow. When no
 * existing row fits, AddFirmDatesRow on the engine supplies one. FirmDateVariable consumes these
 * rows to produce start and end dates.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	/// <summary>
	/// Represents the firm Date row variable object.
	/// </summary>
	[CustomVariable("Period Containing")]
	[CustomVariable("Year Containing")]
	[CustomVariable("Add Periods")]
	[CustomVariable("Add Years")]
	[VariableTypeDefinition(false, typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(FirmDateRowVariable), typeof(StringParameter))]
	public class FirmDateRowVariable : RowVariable
		{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FirmDateRowVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
			: base( variableDefinition, parameters, containingFormula )
		{
			
		}
		#endregion

		#region Base Class Overrides

		public override object EvaluateVariable()
		{
			// Computed before the switch because both the containing and the adding branches pass
			// the period-versus-year choice on.
			var isForPeriod = VariableName == "Period Containing" || VariableName == "Add Periods";

			switch ( VariableName )
			{
				case "Period Containing":
				case "Year Containing":
					// Needs exactly one parameter, and it must be a DateVariable.
					var dateVariableParameter = Parameters.Length == 1 ? Parameters[ 0 ] as DateVariable : null;
					if ( dateVariableParameter == null )
					{
						throw new ParameterNotSupportedException( this );
					}
					var date = dateVariableParameter.EvaluateVariable();
					return FindContainingInterval( isForPeriod, PracticeFormulaEngine, date );
				case "Add Periods":
				case "Add Years":
					// Needs exactly two parameters. The first is another firm date row variable,
					// which allows chaining such as adding periods to a containing period; the
					// second must be a StringParameter, checked in AddInterval.
					var firmDateRowParameter = Parameters.Length == 2 ? Parameters[ 0 ] as FirmDateRowVariable : null;
					if ( firmDateRowParameter == null )
					{
						throw new ParameterNotSupportedException( this );
					}
					// If the inner evaluation yields no DataRow, this is null and AddInterval
					// returns null.
					var firmDateRow = firmDateRowParameter.EvaluateVariable() as DataRow;
					return AddInterval( isForPeriod, PracticeFormulaEngine, firmDateRow, Parameters[ 1 ] );
				default:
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

		/// <summary>
		/// A null date gives null. Results are cached per date value in a table kept separately for
		/// periods and years.
		/// </summary>
		internal static DataRow FindContainingInterval( bool isForPeriod, PracticeFormulaEngine practiceFormulaEngine, object date )
		{
			if ( date == null )
			{
				return null;
			}

			var key = isForPeriod ? "EvaluatedDates_For_PeriodContaining" : "EvaluatedDates_For_YearContaining";

			var rowByDate = practiceFormulaEngine.ScratchHash[ key ] as System.Collections.Hashtable;
			if ( rowByDate != null )
			{
				var dataRow = rowByDate[ date ];
				if ( dataRow != null )
				{
					return dataRow as DataRow;
				}
			}

			var firmDateType = isForPeriod ? ( int )FirmDateType.Period : ( int )FirmDateType.Year;
			
			// The engine's view is queried for the day before the given date, with false as the
			// third argument, and its first row is used.
			var minusOneDate = InvariantCulture.ToDateTime(date).AddDays(-1);

			var firmDatesView = practiceFormulaEngine.GetFirmDatesView( firmDateType, minusOneDate, false );
			//Create the firm date if it does not exist
			var firmDates = firmDatesView.ToTable().Select();

			// With no matching row, the engine adds one of the requested type instead of returning
			// null.
			var firmDateRow = firmDates.Length == 0 
				? practiceFormulaEngine.AddFirmDatesRow( firmDateType, false ) 
				: firmDates[ 0 ];

			// The cache table is created on the first miss; entries are added only after a lookup
			// has missed.
			if ( rowByDate == null )
			{
				rowByDate = new System.Collections.Hashtable();
				practiceFormulaEngine.ScratchHash.Add( key, rowByDate );
			}
			rowByDate.Add( date, firmDateRow );

			return firmDateRow;
		}

		/// <summary>
		/// A non-string count parameter throws even when the starting row is null. A count of zero
		/// returns the starting row itself without caching.
		/// </summary>
		internal static DataRow AddInterval(bool isForPeriod, PracticeFormulaEngine practiceFormulaEngine, DataRow firmDateRow, ParameterItemBase parameter)
		{
			var stringParameter = parameter as StringParameter;
			if ( stringParameter == null )
			{
				throw new NotSupportedException();
			}

			if ( firmDateRow == null )
			{
				return null;
			}

			var countOfIntervals = InvariantCulture.ToInt32(stringParameter.Text);
			if ( countOfIntervals == 0 )
			{
				return firmDateRow;
			}

			// Two-level cache: starting row, then a table from signed interval count to result
			// row.
			var key = isForPeriod ? "EvaluatedRows_For_AddPeriods" : "EvaluatedRows_For_AddYears";

			var cachesByStartRow = practiceFormulaEngine.ScratchHash[ key ] as System.Collections.Hashtable;
			System.Collections.Hashtable rowByIntervalCount = null;
			if ( cachesByStartRow != null )
			{
				rowByIntervalCount = cachesByStartRow[ firmDateRow ] as System.Collections.Hashtable;
				if ( rowByIntervalCount != null )
				{
					var dataRow = rowByIntervalCount[ countOfIntervals ];
					if ( dataRow != null )
					{
						return dataRow as DataRow;
					}
				}
			}

			// A negative count asks the engine for the view in ascending order. The absolute count
			// picks a position: 3 takes the third row (index 2), and -1 takes the first row of the
			// ascending view.
			var forAscendingOrder = countOfIntervals < 0;
			var firmDatesView = practiceFormulaEngine.GetFirmDatesView( firmDateRow, forAscendingOrder );

			DataRow result;
			// If the view is shorter than the step, for example 2 rows for a count of 5, a single
			// new row of the right type is requested from the engine in that direction.
			if ( Math.Abs( countOfIntervals ) > firmDatesView.Count )
			{
				var firmDateType = isForPeriod ? ( int )FirmDateType.Period : ( int )FirmDateType.Year;
				result = practiceFormulaEngine.AddFirmDatesRow( firmDateType, forAscendingOrder );
			}
			else
			{
				result = firmDatesView[ Math.Abs( countOfIntervals ) - 1 ].Row;
			}

			// Both cache levels are created on demand, so the result is stored under the signed
			// count for this starting row.
			if ( cachesByStartRow == null )
			{
				cachesByStartRow = new System.Collections.Hashtable();
				practiceFormulaEngine.ScratchHash.Add( key, cachesByStartRow );
			}

			if ( rowByIntervalCount == null )
			{
				rowByIntervalCount = new System.Collections.Hashtable();
				cachesByStartRow.Add( firmDateRow, rowByIntervalCount );
			}
			rowByIntervalCount.Add( countOfIntervals, result );

			return result;
		}
		#endregion
	}
}

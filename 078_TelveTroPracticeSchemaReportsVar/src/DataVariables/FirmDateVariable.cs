/*
 * Turns a firm date row, given by a FirmDateRowVariable parameter, into the start or end date of
 * that period or year. An end date is the row's EndingDate. A start date is the day after the
 * EndingDate of the first row in the engine's firm dates view for that row, or the column's
 * minimum value when the view is empty. Results are cached per variable name and row in the
 * engine's ScratchHash.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	/// <summary>
	/// Represents the firm date variable object.
	/// </summary>
	[CustomVariable("Period Start")]
	[CustomVariable("Period End")]
	[CustomVariable("Year Start")]
	[CustomVariable("Year End")]
	[VariableTypeDefinition(false, typeof(FirmDateRowVariable))]
	public class FirmDateVariable : DateVariable
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public FirmDateVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
			: base( variableDefinition, parameters, containingFormula )
		{
			
		}
		#endregion

		#region Base Class Overrides

		/// <summary>
		/// No SQL column expression is produced; the date is always computed in memory during
		/// evaluation.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			return String.Empty;
		}

		public override object EvaluateVariable()
		{
			// Needs exactly one parameter, and it must be a firm date row variable.
			var firmDateVariable = ( Parameters.Length == 1 ? Parameters[ 0 ] as FirmDateRowVariable : null );

			if ( firmDateVariable == null )
			{
				throw new ParameterNotSupportedException( this );
			}

			var firmDateRow = firmDateVariable.EvaluateVariable() as DataRow;
			return EvaluateVariable( VariableName, PracticeFormulaEngine, firmDateRow );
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

		internal static object EvaluateVariable( string variableName, PracticeFormulaEngine practiceFormulaEngine, DataRow firmDateRow )
		{
			// A missing row, for example from a null date upstream, gives null without caching.
			if ( firmDateRow == null )
			{
				return null;
			}

			string key;
			// Each variable name has its own cache table, so start and end results for the same
			// row do not collide.
			switch ( variableName )
			{
				case "Period Start":
					key = "EvaluatedRows_For_PeriodStart";
					break;
				case "Period End":
					key = "EvaluatedRows_For_PeriodEnd";
					break;
				case "Year Start":
					key = "EvaluatedRows_For_YearStart";
					break;
				case "Year End":
					key = "EvaluatedRows_For_YearEnd";
					break;
				default:
					throw new VariableNotSupportedException( variableName, practiceFormulaEngine.LanguageInfo );
			}

			var hashtable = practiceFormulaEngine.ScratchHash[ key ] as System.Collections.Hashtable;
			if ( hashtable != null )
			{
				var dataRow = hashtable[ firmDateRow ];
				if ( dataRow != null )
				{
					return dataRow;
				}
			}

			object parameterCellValue;
			// For a start date, if the first row in the view ends on day D, the period or year
			// starts on D plus one day.
			if ( StringOrdinal.EndsWith( variableName, "Start" ) )
			{
				var firmDateView = practiceFormulaEngine.GetFirmDatesView( firmDateRow, true );
				if ( firmDateView.Count == 0 )
				{
					// With no such row, the minimum value of the EndingDate column is used as the
					// start.
					parameterCellValue = FirmDate.EndingDateColumnDescriptor.MinValue;
				}
				else
				{
					parameterCellValue = InvariantCulture.ToDateTime( firmDateView[ 0 ][ FirmDateEntity.EndingDate ] ).AddDays( 1 );
					}
			}
			else
			{
				// An end date is the row's own EndingDate cell, which may be DBNull.
				parameterCellValue = firmDateRow[ FirmDateEntity.EndingDate ];
			}

			// Created on the first miss; the value is added only after the lookup above failed for
			// this row.
			if ( hashtable == null )
			{
				hashtable = new System.Collections.Hashtable();
				practiceFormulaEngine.ScratchHash.Add( key, hashtable );
			}

			hashtable.Add( firmDateRow, parameterCellValue );
			return parameterCellValue;
		}
		#endregion
	}
}

/*
 * Maps each listed detail and invoice date name to the formula engine's pound error value. It
 * gives that value in SQL, on evaluation and as the default, and never asks to be recalculated.
 * The type definitions accept no parameters, one string parameter or two string parameters.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Detail Date Aging Exists")]
	[CustomVariable("Detail Date Aging Period")]
	[CustomVariable("Detail Date Period End")]
	[CustomVariable("Detail Date Period Start")]
	[CustomVariable("Detail Date Range")]
	[CustomVariable("Detail Date Range Based On")]
	[CustomVariable("Detail Date Range Based On Header")]
	[CustomVariable("Detail Line From Date")]
	[CustomVariable("Detail Line To Date")]
	[CustomVariable("Invoice Activity Upper Date")]
	[VariableTypeDefinition]
	[VariableTypeDefinition(false, typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(StringParameter), typeof(StringParameter))]
	public class ObsoleteDateVariable : DateVariable
	{
		#region Construction

		public ObsoleteDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The default is also the pound error, so no path yields a real date.
		/// </summary>
		public override object DefaultValue
		{
			get
			{
				return this.PracticeFormulaEngine.PoundError;
			}
		}
		
		/// <summary>
		/// Gives the SQL form of the error, so a query that includes this variable still gets a
		/// column.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			// Obsolete

			return this.PracticeFormulaEngine.PoundErrorForSql;
		}

		public override object EvaluateVariable()
		{
			// Obsolete

			return this.PracticeFormulaEngine.PoundError;
		}

		/// <summary>
		/// False for every reason, so a value once evaluated is not refreshed.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Obsolete

			return false;
		}

		#endregion
	}
}

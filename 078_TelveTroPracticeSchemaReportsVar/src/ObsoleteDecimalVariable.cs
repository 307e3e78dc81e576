/*
 * Maps one decimal name taking a row variable to the formula engine's pound error value: in SQL,
 * on evaluation and as the default. It also never requests recalculation.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Education Course cost")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ObsoleteDecimalVariable : DecimalVariable
	{
		#region Construction

		public ObsoleteDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		public override object DefaultValue
		{
			get
			{
				return this.PracticeFormulaEngine.PoundError;
			}
		}
		
		/// <summary>
		/// Gives the SQL form of the error, so the query still receives a column.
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
		/// False for every reason passed in.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Obsolete

			return false;
		}

		#endregion
	}
}

/*
 * Registers the listed schedule item, sheet entry, staff education and education course names as
 * row variables that cannot be joined. Building their child table link always throws, so any
 * formula that reaches through one of these names to another table fails at that point.
 * Recalculation is never requested.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Schedule Item Activity activity")]
	[CustomVariable("Schedule Item schedule item activity")]
	[CustomVariable("Schedule Item Client client")]
	[CustomVariable("Schedule Item schedule item client")]
	[CustomVariable("Schedule Item Engagement engagement")]
	[CustomVariable("Schedule Item schedule item engagement")]
	[CustomVariable("Schedule Item Tracking Description tracking description")]
	[CustomVariable("Schedule Item schedule item tracking description")]
	[CustomVariable("Sheet Entry education course")]
	[CustomVariable("Staff Education Cost education course")]
	[CustomVariable("Staff Education Credit education course")]
	[CustomVariable("Education Course education delivery format")]
	[CustomVariable("Education Course education sponsor")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ObsoleteRowVariable : RowVariable
	{
		#region Construction

		public ObsoleteRowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Throws for every call. A caller such as ClientLedgerEntryVariable, which calls
		/// BuildChildTableLink on its row parameter, fails here if given one of these names.
		/// </summary>
		public override ChildTableLink BuildChildTableLink()
		{
			// Obsolete

			throw new System.NotSupportedException();
		}

		/// <summary>
		/// False for every reason, so nothing triggers a refresh of these variables.
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Obsolete

			return false;
		}

		#endregion
	}
}

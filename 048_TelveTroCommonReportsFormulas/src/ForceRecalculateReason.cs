namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Explicit recalculation.
	/// </summary>
	public class ForceRecalculateReason : RecalculationReasonBase
	{
		public ForceRecalculateReason()
		{
		}
	}
}

/*
 * The base for formula parts: ToString and the default details give StringRepresentation, and only
 * a ForceRecalculateReason triggers recalculation by default.
 */
namespace TelveTro.Common.Reports.Formulas
{
	public abstract class FormulaItemBase
	{
		public abstract string StringRepresentation {
			get;
		}

		public virtual bool ShouldRecalculate(RecalculationReasonBase reason) {
			return reason is ForceRecalculateReason;
		}

		public virtual string GetDetails(DetailsType detailsType) {
			return StringRepresentation;
		}

		public override string ToString() {
			return StringRepresentation;
		}
	}
}

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// Indicates that the data in the formula is not an appropriate.
	/// </summary>
	[FormulaError("#ERROR!", typeof(FormatError))]
	public class FormatError : FormulaErrorBase
	{
		public FormatError()
		{
		}

		public FormatError(string errorMessage) : base(errorMessage)
		{
		}
	}
}

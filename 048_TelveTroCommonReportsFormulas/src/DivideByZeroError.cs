namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// This error is returned when the a number is divided by zero.
	/// </summary>
	[FormulaError("#DIV/0", typeof(DivideByZeroError))]
	public class DivideByZeroError : FormulaErrorBase
	{
		public DivideByZeroError()
		{
		}

		public DivideByZeroError(string errorMessage) : base(errorMessage)
		{
		}
	}
}

/*
 * Wraps literal text as a formula value that displays inside double quotes, evaluates to its text
 * and never asks for recalculation. A null input becomes an empty string.
 */
namespace TelveTro.Common.Reports.Formulas
{
	public class StringInQuotes : ValueItemBase
	{
		public string Text { get; private set; }

		public override string StringRepresentation => StringFormatter.Format("\"{0}\"", Text);

		public StringInQuotes(string stringInQuotes)
		{
			Text = stringInQuotes ?? string.Empty;
		}

		public override object Evaluate()
		{
			return new ValueWithFormulas(Text);
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return false;
		}
	}
}

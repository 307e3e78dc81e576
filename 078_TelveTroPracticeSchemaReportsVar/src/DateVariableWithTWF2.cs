// Stand-in for the missing DateVariableWithTWF2: a DateVariableWithTWF with a second formula text helper, written from its subclasses' calls.
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Adds a second formula-text helper beside the inherited one. Each protected helper below acts
	/// on the first helper and then the second, in that order.
	/// </summary>
	public abstract class DateVariableWithTWF2 : DateVariableWithTWF
	{
		private TextWithFormulasUtility _twfUtility2;

		protected DateVariableWithTWF2(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		/// <summary>
		/// The helper is created on first access and then kept. Dispose releases it only if it was
		/// ever created.
		/// </summary>
		internal TextWithFormulasUtility TWFUtility2 => _twfUtility2 ?? (_twfUtility2 = new TextWithFormulasUtility(CommonFormulaEngine));

		/// <summary>
		/// The formula argument goes to the first helper and formula2 to the second.
		/// </summary>
		protected void InitializeTextWithFormulas(string formula, string formula2)
		{
			TWFUtility.Initialize(formula);
			TWFUtility2.Initialize(formula2);
		}

		protected void LoadDataColumnsForTextWithFormulas()
		{
			TWFUtility.LoadDataColumns();
			TWFUtility2.LoadDataColumns();
		}

		/// <summary>
		/// The value argument comes from the first helper and value2 from the second.
		/// </summary>
		protected void InvalidateAndEvaluateTextWithFormulas(out object value, out object value2)
		{
			value = TWFUtility.InvalidateAndEvaluate();
			value2 = TWFUtility2.InvalidateAndEvaluate();
		}

		/// <summary>
		/// This disposes the second helper, and then the base disposes the first. When disposing is
		/// false, neither helper is touched.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_twfUtility2?.Dispose();
			base.Dispose(disposing);
		}
	}
}

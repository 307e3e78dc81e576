// Stand-in for the missing StringVariableWithTWF: a StringVariable that owns two formula text helpers, written from its subclasses' calls.
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	public abstract class StringVariableWithTWF : StringVariable, IDisposableFormulaItem
	{
		private TextWithFormulasUtility _twfUtility;

		protected StringVariableWithTWF(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		internal TextWithFormulasUtility TWFUtility => _twfUtility ?? (_twfUtility = new TextWithFormulasUtility(CommonFormulaEngine));

		private TextWithFormulasUtility _twfUtility2;

		internal TextWithFormulasUtility TWFUtility2 => _twfUtility2 ?? (_twfUtility2 = new TextWithFormulasUtility(CommonFormulaEngine));

		/// <summary>A bare variable name becomes "[name(row parameter)]"; a bracketed formula is used as it is.</summary>
		protected void InitializeTextWithFormulas(string formula, string formula2 = null)
		{
			TWFUtility.Initialize(AsFormula(formula));
			if (formula2 != null)
				TWFUtility2.Initialize(AsFormula(formula2));
		}

		private string AsFormula(string formula) => formula.StartsWith("[", System.StringComparison.Ordinal) ? formula : "[" + formula + "(" + SingleParameterRowVariableText + ")]";

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			_twfUtility2?.Dispose();
			_twfUtility?.Dispose();
		}
	}
}

// Stand-in for the missing DecimalVariableWithTWF: a DecimalVariable that owns formula text helpers, written from its subclasses' calls.
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	public abstract class DecimalVariableWithTWF : DecimalVariable, IDisposableFormulaItem
	{
		private TextWithFormulasUtility _twfUtility;

		protected DecimalVariableWithTWF(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		internal TextWithFormulasUtility TWFUtility => _twfUtility ?? (_twfUtility = new TextWithFormulasUtility(CommonFormulaEngine));

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			_twfUtility?.Dispose();
		}
	}
}

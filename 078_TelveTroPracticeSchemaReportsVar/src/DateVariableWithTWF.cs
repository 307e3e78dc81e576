// Stand-in for the missing DateVariableWithTWF: a DateVariable that owns formula text helpers, written from its subclasses' calls.
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	public abstract class DateVariableWithTWF : DateVariable, IDisposableFormulaItem
	{
		private TextWithFormulasUtility _twfUtility;

		protected DateVariableWithTWF(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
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

/*
 * Produces "invoice number - invoice date" text in memory, not through a SQL column.
 * BuildDataColumnExpression only makes the two text-with-formula helpers load the data columns
 * they need and returns an empty string. EvaluateVariable then joins the evaluated number text
 * with the invoice date, formatted as the full shortest date. Both methods start with
 * InitializeTextWithFormulas, so whichever runs first sets up the helpers.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Invoice Number - Date")]
	[EntityTableName("Invoice")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class InvoiceStringVariable : StringVariableWithTWF
	{
		#region Private Fields

		/// <summary>
		/// Holds the parsed date formula after the first evaluation, so later evaluations skip the
		/// cast.
		/// </summary>
		private DateVariable _invoiceDate;

		#endregion

		#region Construction

		public InvoiceStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			// The data column expression itself is not used for the variable "Invoice Number - Date".
			// Loading the data columns of the text with formulas is what is actually responsible for this.
			this.InitializeTextWithFormulas();
			// Both helpers must load their columns here so their values are available when
			// EvaluateVariable runs.
			TWFUtility.LoadDataColumns();
			TWFUtility2.LoadDataColumns();

			return string.Empty;
		}

		public override object EvaluateVariable()
		{
			// Evaluate the variable

			if (this.VariableName == "Invoice Number - Date")
			{
				this.InitializeTextWithFormulas();

				if (this._invoiceDate == null)
				{
					// The cast throws if the single parsed formula of TWFUtility2 is not a
					// DateVariable.
					this._invoiceDate = (DateVariable) TWFUtility2.SingleParsedFormula;
				}

				object invoiceDateValue = DateVariable.GetDateValue(this._invoiceDate);

				// If the date value is not a DateTime, the result is an empty string and the
				// invoice number is dropped as well. Otherwise the result has the form "<number> -
				// <date>", with the number re-evaluated on every call.
				return invoiceDateValue is DateTime
					? InvariantCulture.Format("{0} - {1}", TWFUtility.InvalidateAndEvaluate(), PracticeFormulaEngine.FormatToString((DateTime) invoiceDateValue, OutputFormatDate.FullShortestDate))
					: string.Empty;
			}
			else
			{
				throw new VariableNotSupportedException(this);
			}
		}

		#endregion

		#region Private Methods

		private void InitializeTextWithFormulas()
		{
			// Pairs the "Invoice Number Formatted" text with the "Invoice invoice date" text.
			// EvaluateVariable reads the date back through TWFUtility2.
			InitializeTextWithFormulas("Invoice Number Formatted", "Invoice invoice date");
		}

		#endregion
	}
}

/*
 * Builds a labelled SQL string for a billing worksheet row. For the associate, manager, office and
 * partner names, it puts a translated entity term and a colon in front of the related entity's ID.
 * Any other name with the prefix wraps the client description between a translated client term and
 * a totals caption. Terms are passed through TranslateTerminologyForSql and captions through
 * EscapeForSql before they are placed inside the quoted SQL literals.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Billing Worksheet Client Associate ID")]
	[CustomVariable("Billing Worksheet Client Manager ID")]
	[CustomVariable("Billing Worksheet Client Office ID")]
	[CustomVariable("Billing Worksheet Client Partner ID")]
	[CustomVariable("Billing Worksheet Client Totals Description")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class BillingWorksheetStringVariable : StringVariable
	{
		#region Construction

		public BillingWorksheetStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			// Get the data column expression for the supported variables

			if (this.VariableNameStartsWith("Billing Worksheet Client "))
			{
				string entityNameHumanized;
				string entityNameRoot;

				// Removing the prefix leaves only the suffix to switch on. Any suffix not listed
				// below, which among the registered names is Totals Description, goes to the
				// default branch.
				switch (this.VariableName.Replace("Billing Worksheet Client ", string.Empty))
				{
					case "Associate ID":

						entityNameHumanized = "<Associate>";
						entityNameRoot = "client  associate  staff";

						break;

					case "Manager ID":

						entityNameHumanized = "<Manager>";
						entityNameRoot = "client  manager  staff";

						break;

					case "Office ID":

						entityNameHumanized = "<Office>";
						entityNameRoot = "client  office";

						break;

					case "Partner ID":

						entityNameHumanized = "<Partner>";
						entityNameRoot = "client  partner  staff";

						break;

					default:

						// Result shape: "('<client term> ' + coalesce(description, '') + ' <totals
						// caption>')". The coalesce keeps a null description from turning the
						// whole concatenation into null.
						return StringFormatter.Format("('{0} ' + coalesce({1}, '') + ' {2}')",
						                              this.TranslateTerminologyForSql("<Client>"),
						                              this.GetDataColumnExpression("[Billing Worksheet client  description({0})]", this.SingleParameterRowVariableText),
						                              this.EscapeForSql(VariableStrings.DataOutput_Totals));
				}

				// Result shape: "('<term><colon> ' + coalesce(ID, ''))". A row with no ID still
				// yields the label followed by a space.
				return StringFormatter.Format("('{0}{2} ' + coalesce({1}, ''))",
				                              this.TranslateTerminologyForSql(entityNameHumanized),
				                              this.GetDataColumnExpression(StringFormatter.Format("[ID(Billing Worksheet {0}({1}))]", entityNameRoot, this.SingleParameterRowVariableText)),
				                              this.EscapeForSql(VariableStrings.DataOutput_SymbolColon));
			}

			// Reached only when the name does not start with "Billing Worksheet Client ".
			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}

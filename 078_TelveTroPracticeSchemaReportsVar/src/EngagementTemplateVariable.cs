/*
 * Builds the SQL column expressions for engagement template office and staff variables. Both
 * office variables wrap their office column in a case on the template's office grouping type KEY,
 * so the specified office is used only when that key is 1000. Otherwise the office key falls back
 * to null, and the office description falls back to a quoted description that is read once from
 * office grouping type 999 and then cached in a static field shared by every instance. The three
 * staff variables pass their biller, manager or reviewer description and grouping-type columns to
 * ProjectTemplateVariable.BuildStaffDescriptionExpression.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Office and staff descriptions of engagement templates.
	/// </summary>
	[CustomVariable("Engagement Template Office Key")]
	[CustomVariable("Engagement Template Office Description")]
	[CustomVariable("Engagement Template Biller Staff Description")]
	[CustomVariable("Engagement Template Manager Staff Description")]
	[CustomVariable("Engagement Template Reviewer Staff Description")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class EngagementTemplateVariable : StringVariable
	{
		/// <summary>
		/// Holds the fallback office description as a ready-quoted SQL string literal, such as
		/// 'text'. It stays null until the first office description expression is built, and is
		/// then reused by every instance in the process.
		/// </summary>
		private static string _clientsOffice; // this doesn't change immediately

		/// <summary>
		/// Initializes a new instance of the <see cref="EngagementTemplateVariable" /> class.
		/// </summary>
		public EngagementTemplateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		#region PracticeVariable overrides

		/// <summary>
		/// Gets the database column expression to be used when composing a derivation's query.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			string rowVariable = SingleParameterRowVariableText;
			switch (VariableName)
			{
				case "Engagement Template Office Key":
				{
					string officeColumn = GetDataColumnExpression("[Engagement office KEY(Engagement Template engagement({0}))]", rowVariable);

					return BuildOfficeColumnExpression(officeColumn, true, rowVariable);
				}
				case "Engagement Template Office Description":
				{
					string officeColumn = GetDataColumnExpression("[Office description(Engagement office(Engagement Template engagement({0})))]", rowVariable);

					return BuildOfficeColumnExpression(GetIsNullExpression(officeColumn), false, rowVariable);
				}
				case "Engagement Template Biller Staff Description":
				{
					return BuildStaffDescriptionExpression("biller", rowVariable);
				}
				case "Engagement Template Manager Staff Description":
				{
					return BuildStaffDescriptionExpression("manager", rowVariable);
				}
				case "Engagement Template Reviewer Staff Description":
				{
					return BuildStaffDescriptionExpression("reviewer", rowVariable);
				}
				default:
					throw new VariableNotSupportedException(this);
			}
		}

		private string BuildOfficeColumnExpression(string specifiedOffice, bool elseNull, string param)
		{
			// Only the description path (elseNull false) needs the fallback literal, so building
			// the office key expression never runs this query.
			if (!elseNull && (_clientsOffice == null))
			{
				_clientsOffice = StringFormatter.Format(
					"'{0}'",
					TranslateTerminologyForSql(
						InvariantCulture.ToString(CommonFormulaEngine.DataService.QueryScalar(
							Entities.OfficeGroupingType
								.Restrict(Fields.OfficeGroupingTypeKey == 999)
								.DropAllBut(Fields.Description)))));
			}

			// For example, the key variable yields "(case when <grouping key column> = 1000 then
			// <office key column> else null end)". The description variable puts the cached quoted
			// description in place of null.
			return StringFormatter.Format(
				"(case when {0} = 1000 then {1} else {2} end)",
				GetDataColumnExpression("[Engagement Template office grouping type KEY({0})]", param),
				specifiedOffice,
				elseNull ? "null" : _clientsOffice);
		}

		/// <summary>
		/// The staff word goes into both formulas, so "biller" reads the biller staff description
		/// through the template's engagement, together with the template's biller staff grouping
		/// type KEY.
		/// </summary>
		private string BuildStaffDescriptionExpression(string staff, string param)
		{
			return ProjectTemplateVariable.BuildStaffDescriptionExpression(
				this,
				GetDataColumnExpression(
					StringFormatter.Format(
						"[Staff description(Engagement {0}  staff(Engagement Template engagement({1})))]",
						staff,
						param)),
				GetDataColumnExpression(
					StringFormatter.Format(
						"[Engagement Template {0}  staff grouping type KEY({1})]",
						staff,
						param)));
		}

		#endregion
	}
}

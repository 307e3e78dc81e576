/*
 * Builds SQL expressions that render a project's assigned or responsible staff as text, where the
 * text depends on a staff grouping type key. BuildDataColumnExpression picks the two column
 * expressions for the requested variable and hands them to BuildStaffDescriptionExpression, which
 * emits a case over the grouping types. Types other than key 1000 are read from the data service
 * on the first call and cached in a static dictionary shared by all instances. Key 1000 instead
 * yields the staff description itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	// There is no Project Template entity stored in the database, so instead of simply
	// calling BuildDataColumnExpression directly, we must use custom logic to pull out
	// the information from Project (because the Project contains all of the information
	// that constitutes the "Project Template").
	[CustomVariable("Project Template Assigned"), CustomVariable("Project Template Responsible")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ProjectTemplateVariable : StringVariable
	{
		/// <summary>
		/// Maps each grouping type key to its translated description, already wrapped in single
		/// quotes as a SQL literal. It stays null until first use and is not reloaded afterward.
		/// </summary>
		static Dictionary<int, string> _staffGroupingTypes;

		public ProjectTemplateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string BuildDataColumnExpression()
		{
			string parameterExpression = SingleParameterRowVariableText;
			switch (VariableName)
			{
				case "Project Template Assigned":

					return BuildStaffDescriptionExpression(this, GetDataColumnExpression(@"[Project Template assigned staff list({0})]", parameterExpression), GetDataColumnExpression(@"[Project Template assigned  staff grouping type KEY({0})]", parameterExpression));

				case "Project Template Responsible":

					return BuildStaffDescriptionExpression(this, GetDataColumnExpression(@"[Staff description(Project Template responsible  staff({0}))]", parameterExpression), GetDataColumnExpression(@"[Project Template responsible  staff grouping type KEY({0})]", parameterExpression));
			}

			throw new VariableNotSupportedException(this);
		}

		/// <summary>
		/// Works with any StringVariable: its engine supplies the data service, and its terminology
		/// translation is applied to the descriptions.
		/// </summary>
		internal static string BuildStaffDescriptionExpression(StringVariable stringVariable, string staffDescription, string staffGroupingTypeKey)
		{
			if (_staffGroupingTypes == null)
			{
				// Key 1000 is excluded from the query because the final branch of the case handles
				// it separately.
				var table = stringVariable.CommonFormulaEngine.DataService.QueryTable("table", Entities.StaffGroupingType.Restrict(Fields.StaffGroupingTypeKey != 1000).DropAllBut(Fields.StaffGroupingTypeKey, Fields.Description), new[] { Expression.Ascending(Fields.StaffGroupingTypeKey) });
				_staffGroupingTypes = new Dictionary<int, string>(table.Rows.Count);

				foreach (DataRow row in table.Rows)
				{
					_staffGroupingTypes.Add((int)row[Fields.StaffGroupingTypeKey.Name], StringFormatter.Format("'{0}'", stringVariable.TranslateTerminologyForSql((string)row[Fields.Description.Name])));
				}
			}

			var builder = new StringBuilder("(case ");

			foreach (KeyValuePair<int, string> keyString in _staffGroupingTypes)
			{
				InvariantCulture.AppendFormat(builder, "when {0} = {1} then {2} ", staffGroupingTypeKey, keyString.Key, keyString.Value);
			}

			// For cached types {1: 'A'} the result reads (case when K = 1 then 'A' when K = 1000
			// then <GetIsNullExpression of the description> end). A key matching no branch gives
			// NULL, because the case has no else.
			InvariantCulture.AppendFormat(builder, "when {0} = 1000 then {1} end)", staffGroupingTypeKey, StringVariable.GetIsNullExpression(staffDescription));

			return builder.ToString();
		}
	}
}

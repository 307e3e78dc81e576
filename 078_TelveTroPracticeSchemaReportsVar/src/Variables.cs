/*
 * Defines report formula variables that turn references such as a key, a description or a database
 * column into Transact-SQL column expressions, and a loader that builds variable definitions from
 * the entity schema. StringVariable handles database-backed columns and the Key, ID and
 * Description lookups, with SheetEntryStringVariable and TranslateVariable overriding
 * BuildDataColumnExpression for their own names. TranslateVariable computes some values in
 * EvaluateVariable from a glossary instead of SQL. StaffRateTableRowVariable adds a cached child
 * table link over a date-filtered table function. VariableDefinitionLoader needs Initialize before
 * LoadVariableDefinitions, and LoadForFormulaEngine reloads the shared list manager once under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using VariableStrings = TelveTro.PracticeSchema.Resources.Reports.VariableStrings;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	#region String Variables

	/// <summary>
	/// The three custom names are served by the fallback branch of BuildDataColumnExpression; the
	/// DatabaseVariable entries carry a table and column and take its first branch.
	/// </summary>
	[CustomVariable("Key")]
	[CustomVariable("ID")]
	[CustomVariable("Description")]
	[DatabaseVariable("Client referred by  description", "Client", "referred_by__description", SqlDbType.NVarChar)]
	[DatabaseVariable("Project assigned staff id list", "Project", "assigned_staff_id_list", SqlDbType.NVarChar)]
	[DatabaseVariable("Schedule Item assigned staff id list", "Schedule_Item", "assigned_staff_id_list", SqlDbType.NVarChar)]
	[DatabaseVariable("Schedule Entry is loosely scheduled", "Schedule_Entry", "is_loosely_scheduled", SqlDbType.Bit)]
	[DatabaseVariable("Contact is primary contact", "Contact", "is_primary_contact", SqlDbType.Bit)]
	[DatabaseVariable("Contact is preferred contact", "Contact", "is_preferred_contact", SqlDbType.Bit)]
	[DatabaseVariable("Contact is billing contact", "Contact", "is_billing_contact", SqlDbType.Bit)]
	[DatabaseVariable("Contact is additional contact", "Contact", "is_additional_contact", SqlDbType.Bit)]
	[DatabaseVariable("Ledger Entry is posted", "Ledger_Entry", "is_posted", SqlDbType.Bit)]
	[DatabaseVariable("Ledger Entry is approved", "Ledger_Entry", "is_approved", SqlDbType.Bit)]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class StringVariable : PracticeVariable
	{
		/// <summary>
		/// Fetched from the data service on each access rather than stored in a field.
		/// </summary>
		protected GlossaryTerms GlossaryTerms => FormulaEngine.DataService.GetGlossaryTerms();

		public StringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		/// <summary>
		/// Return a Transact-SQL language expression that represents the data column value for the variable.
		/// </summary>
		/// <returns>A valid Transact-SQL language expression.</returns>
		protected override string BuildDataColumnExpression()
		{
			// A database attribute takes precedence, so the Key, ID and Description handling below
			// runs only when the variable has no DatabaseVariableAttribute.
			DatabaseVariableAttribute databaseVariable = DatabaseVariableAttribute;
			if (databaseVariable != null)
			{
				string dataColumnExpression = BuildDataColumnExpressionForRowVariable();

				// Checked by variable name, so a database-backed "Benefit description" gets the
				// empty-to-comp-time rewrite with SQL null kept for null.
				if (VariableName == "Benefit description")
					return GetBenefitDescriptionCaseWhen(dataColumnExpression);

				// Staff list columns are wrapped so that rows whose staff assignment method key is
				// 2 show work queue text instead of the stored list.
				if (databaseVariable.ColumnName == "assigned_staff_list" || databaseVariable.ColumnName == "assigned_staff_id_list")
					return GetAssignedStaffListOrWorkQueue(dataColumnExpression);

				return dataColumnExpression;
			}

			// The single row-variable parameter is resolved to its child table link, whose alias
			// prefixes the returned column.
			ChildTableLink childTableLink = GetOwningTable();

			string columnName;
			if (VariableNameIsKey)
			{
				// The key column name is derived from the table name; an entity's primary key name
				// replaces it only when the entity is found, the name is non-empty and it differs.
				columnName = ToLowerAppendKey(childTableLink.TableName);

				if (FormulaEngine.DataService.TryGetEntity(childTableLink.TableName, out IEntity entity) && !string.IsNullOrEmpty(entity.PrimaryKeyName) && entity.PrimaryKeyName != columnName)
					columnName = entity.PrimaryKeyName;
			}
			else if (VariableName == "ID")
			{
				// ID uses the identifier name of a business entity created for the owning table.
				IEntity entity = EntityFactory.Instance.CreateBusinessEntity(childTableLink.TableName);
				columnName = entity.IdentifierName;
			}
			else if (VariableName == "Description")
			{
				// For Benefit, null shows the unspecified text and an empty string shows the
				// comp-time text.
				if (childTableLink.TableName == "Benefit")
					return GetBenefitDescriptionCaseWhen(childTableLink.TableAlias + ".description", true);

				// Bank_Account descriptions fall back to the "Header_Adjustments" layout string,
				// all other tables to the unspecified text, e.g. alias "t" gives
				// "coalesce(t.description, <default>)".
				return GetCoalesceExpression(childTableLink.TableAlias, "description", childTableLink.TableName == "Bank_Account" ? PracticeFormulaEngine.GetLayoutStringForSql("Header_Adjustments") : PracticeFormulaEngine.UnspecifiedForSql);
			}
			else
				throw new VariableNotSupportedException(this);

			// Reached only by the Key and ID branches; Description returns earlier and other names
			// throw.
			return childTableLink.TableAlias + "." + columnName;
		}

		/// <summary>
		/// Should this data reference be recalculated for the specified reason?
		/// </summary>
		/// <param name="reason">The reason that the data for the Variable is being recalculated.</param>
		/// <returns>True if the reference should be recalculated; otherwise, False.</returns>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Recalculated for every reason.
			return true;
		}

		internal bool VariableNameIsKey => VariableName == "Key";

		/// <summary>
		/// True for exactly the three custom variable names declared on this class.
		/// </summary>
		internal bool IsKeyLookupVariable => VariableName == "Key" || VariableName == "ID" || VariableName == "Description";

		internal ChildTableLink GetOwningTable()
		{
			return GetSingleParameterRowVariable(this).BuildChildTableLink();
		}

		internal string TranslateTerminologyForSql(string input)
		{
			// Translates glossary terms first, then escapes the result for use in SQL.
			return StringTools.EscapeForSql(GlossaryTerms.Translate(input));
		}

        /// <summary>
        /// Delegates to StringTools; IsForeignKey compares against this result to tell a table's
        /// own key from keys of other tables.
        /// </summary>
        internal static string ToLowerAppendKey(string input)
        {
			return StringTools.GetKeyColumnNameFromTableName(input);
		}

		/// <summary>
		/// Only "Project long description" gets a default, a per-culture SQL string for general
		/// services; every other name returns null, meaning no default.
		/// </summary>
		internal static Func<CultureInfo, string> GetCoalesceDefault(string variableName)
		{
			if (variableName == "Project long description")
				return languageInfo => PracticeFormula.GetStringForSql(VariableStrings.DataOutput_GeneralServices(languageInfo));

			return null;
		}

		/// <summary>
		/// With the default false, null and any value other than 1 both show as '' so only true
		/// rows show Yes; with true, null shows the unspecified text and other values show No.
		/// </summary>
		internal static string GetYesOrNoCaseWhen(CommonVariable commonVariable, string dataColumnExpression, bool showUnspecifiedForNull = false)
		{
			bool promote = !showUnspecifiedForNull;
			var languageInfo = commonVariable.LanguageInfo;

			// Placeholders: {0} the column, {1} Yes, {2} the non-1 result, {3} the null result;
			// null is tested first so it never reaches the = 1 test.
			return StringFormatter.Format("(case when {0} is null then {3} when {0} = 1 then {1} else {2} end)"
				, dataColumnExpression
				, PracticeFormula.GetStringForSql(VariableStrings.DataOutput_Yes(languageInfo))
				, promote ? "''" : PracticeFormula.GetStringForSql(VariableStrings.DataOutput_No(languageInfo))
				, promote ? "''" : ((PracticeFormulaEngine)commonVariable.CommonFormulaEngine).UnspecifiedForSql
				);
		}

		/// <summary>
		/// Returns an isnull expression for the specified SQL data column expression
		/// </summary>
		internal static string GetIsNullExpression(string dataColumnExpression)
		{
			// Null becomes an empty string; non-null values pass through unchanged.
			return StringFormatter.Format("isnull({0}, '')", dataColumnExpression);
		}

		private string GetBenefitDescriptionCaseWhen(string dataColumnExpression, bool showUnspecifiedForNull = false)
		{
			// Null yields SQL null unless showUnspecifiedForNull is set, an empty string yields
			// the comp-time text, and any other value passes through.
			return StringFormatter.Format("(case when {0} is null then {1} when {0} = '' then {2} else {0} end)"
				, dataColumnExpression
				, showUnspecifiedForNull ? PracticeFormulaEngine.UnspecifiedForSql : "null"
				, GetStringForSql(VariableStrings.DataOutput_CompTime)
				);
		}

		private string GetAssignedStaffListOrWorkQueue(string dataColumnExpression)
		{
			// The table decides which lookup variables are used: Project_Template uses the
			// project-template forms, every other table the schedule item forms.
			string dataTableName = DatabaseVariableAttribute.TableName;
			bool isProjectTemplate = dataTableName == "Project_Template";
			string staffAssignmentMethodLookupKeyExpressionFormat = !isProjectTemplate ? "[Schedule Item staff assignment method KEY({0})]" : "[Project Template staff assignment method KEY({0})]";
			string staffQualificationsFilterLookupKeyExpressionFormat = !isProjectTemplate ? "[Schedule Item staff qualifications  filter description({0})]" : "[Filter description(Project Template staff qualifications  filter({0}))]";
			string rowVariableText = SingleParameterRowVariableText;
			// Project and Task reach their schedule item through a wrapping row variable,
			// Schedule_Item and Project_Template use the parameter as is, and any other table
			// leaves null and throws NotSupportedException.
			rowVariableText = dataTableName == "Project" ? StringFormatter.Format("Project schedule item({0})", rowVariableText)
				: dataTableName == "Task" ? StringFormatter.Format("Task schedule item({0})", rowVariableText)
				: dataTableName == "Schedule_Item" || isProjectTemplate ? rowVariableText
				: null;

			if (rowVariableText == null)
				throw new NotSupportedException();

			// When the assignment method key is 2 the result is the work-queue text followed by
			// the colon symbol and the qualifications filter description; isnull drops the
			// separator too when the filter is null. Any other key shows the original column.
			return StringFormatter.Format("(case when {0} = 2 then ({3} + isnull('{4} ' + {1}, '') collate Latin1_General_CI_AS) else {2} end)"
				, GetDataColumnExpression(staffAssignmentMethodLookupKeyExpressionFormat, rowVariableText)
				, GetDataColumnExpression(staffQualificationsFilterLookupKeyExpressionFormat, rowVariableText)
				, dataColumnExpression
				, GetStringForSql(VariableStrings.DataOutput_WorkQueue)
				, EscapeForSql(VariableStrings.DataOutput_SymbolColon)
				);
		}

		/// <summary>
		/// E.g. ("t", "description", "N'x'") gives "coalesce(t.description, N'x')".
		/// </summary>
		protected static string GetCoalesceExpression(string tableAlias, string columnName, string coalesceDefault)
		{
			return StringFormatter.Format("coalesce({0}.{1}, {2})"
				, tableAlias
				, columnName
				, coalesceDefault
				);
		}

		/// <summary>
		/// isFirstLast true orders parts as "First Last"; false orders them as "Last, First".
		/// </summary>
		protected string GetNameExpression(string firstName, string lastName, bool isFirstLast)
		{
			string part1 = isFirstLast ? firstName : lastName;
			string part2 = isFirstLast ? lastName : firstName;
			string separator = isFirstLast ? " " : ", ";

			return GetNameExpression(part1, separator, part2);
		}

		protected string GetNameExpression(string part1, string separator, string part2)
		{
			string rowVariableText = SingleParameterRowVariableText;
			// Each part becomes a bracketed variable reference applied to the same row variable,
			// so both names come from the same row.
			part1 = StringFormatter.Format("[{0}({1})]", part1, rowVariableText);
			part2 = StringFormatter.Format("[{0}({1})]", part2, rowVariableText);

			// The separator is appended only when both parts are non-empty, so "Smith" with no
			// first name gives "Smith" rather than "Smith, ". The second part is coalesced to ''
			// so a null never nulls the whole name.
			return StringFormatter.Format("(coalesce({0}, '') + (case when coalesce({0}, '') = '' or coalesce({2}, '') = '' then '' else '{1}' end) + coalesce({2}, '') collate Latin1_General_CI_AS)", GetDataColumnExpression(part1), separator, GetDataColumnExpression(part2));
		}
	}

	[CustomVariable("Sheet Entry Activity Class Abbrev")]
	[CustomVariable("Sheet Entry Activity Method Abbrev")]
	[CustomVariable("Sheet Entry Rate Description")]
	[CustomVariable("Sheet Entry Rate Description Or Expense Rate", ShowInTree.Never)]
	[EntityTableName("Sheet_Entry")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class SheetEntryStringVariable : StringVariable
	{
		public SheetEntryStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string BuildDataColumnExpression()
		{
			// The row variable's text is substituted into each nested variable reference below.
			string parameterText = SingleParameterRowVariableText;
			if (VariableName == "Sheet Entry Activity Class Abbrev")
			{
				var engine = PracticeFormulaEngine;
				// Activity class key 1 gives the billable header, 2 the short non-billable header,
				// and anything else, including null via coalesce to 0, the short administrative
				// header.
				return StringFormatter.Format("(case when coalesce({0}, 0) = 1"
					+ " then {1} when coalesce({0}, 0) = 2 then {2} else {3} end)"
					, GetDataColumnExpression("[Activity activity class KEY(Sheet Entry activity({0}))]", parameterText)
					, engine.GetLayoutStringForSql("Header_Billable")
					, engine.GetLayoutStringForSql("Header_NonBillable_Short")
					, engine.GetLayoutStringForSql("Header_Administrative_Short")
					);
			}

			// Chooses between the time and expense strings for the sheet entry.
			if (VariableName == "Sheet Entry Activity Method Abbrev")
				return GetSheetEntryIsTimeCaseWhen(parameterText, GetStringForSql(VariableStrings.DataOutput_Time), GetStringForSql(VariableStrings.DataOutput_Expense));

			bool variableNameIsExpenseRate = VariableName == "Sheet Entry Rate Description Or Expense Rate";
			if (variableNameIsExpenseRate || VariableName == "Sheet Entry Rate Description")
			{
				// With activity method key 1, a null staff billing rate key shows the fixed text
				// and otherwise the rate type description; every other method key shows ''.
				string isFeeExpression = GetDataColumnExpression("[Sheet Entry activity  activity method KEY({0})]", parameterText);
				string isTimeExpression = GetDataColumnExpression("[Sheet Entry staff billing rate KEY({0})]", parameterText);
				string fixedUnit = GetStringForSql(VariableStrings.DataOutput_Fixed);
				string rateTypeExpression = GetDataColumnExpression("[Sheet Entry billing rate type  description({0})]", parameterText);
				string unitPrice = variableNameIsExpenseRate ? GetDataColumnExpression("[Sheet Entry unit price({0})]", parameterText) : null;
				// Appended only for the expense-rate variant, where method key 2 shows the unit
				// price as text; otherwise the null concatenates as nothing and {4} is never used.
				const string whenRateFixed = " when {0} = 2 then cast({4} as nvarchar(250))";

				return StringFormatter.Format("(case when {0} = 1 then (case when {1} is null then {2} else {3} end)" + (variableNameIsExpenseRate ? whenRateFixed : null) + " else '' end)"
					, isFeeExpression
					, isTimeExpression
					, fixedUnit
					, rateTypeExpression
					, unitPrice
					);
			}

			throw new VariableNotSupportedException(this);
		}
	}

	[CustomVariable("Translate Terms")]
	[CustomVariable("Singular Term")]
	[CustomVariable("Plural Term")]
	[VariableTypeDefinition(false, typeof(StringVariable))]
	[VariableTypeDefinition(false, typeof(StringParameter))]
	public class TranslateVariable : StringVariable
	{
		public TranslateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string BuildDataColumnExpression()
		{
			// Translate Terms only asks the engine to load its parameter's column; the translated
			// value is computed in EvaluateVariable, so no SQL expression is returned.
			if (IsTranslateTerms())
				PracticeFormulaEngine.LoadDataColumn(SingleParameterStringVariable);

			return string.Empty;
		}

		public override object EvaluateVariable()
		{
			if (IsTranslateTerms())
			{
				// Where "Translate Terms" is the variable, the single parameter for the variable will be an instance
				// of StringVariable
				var text = ((StringVariable)Parameters[0]).EvaluateVariable() as string;
				// A null or non-string value yields an empty string.
				return text != null ? GlossaryTerms.Translate(text) : string.Empty;
			}

			if (VariableName == "Plural Term" || VariableName == "Singular Term")
			{
				string terminology = SingleParameterStringParameterText;
				// Ordinal checks: "Project:Assigned" is mapped whole to "Schedule Item:Assigned",
				// while any other text starting with "Project" is prefixed, e.g. "Project:X"
				// becomes "Schedule Item:Project:X".
				if (StringOrdinal.Equals(terminology, "Project:Assigned"))
					terminology = "Schedule Item:Assigned";
				else if (StringOrdinal.StartsWith(terminology, "Project"))
					terminology = "Schedule Item:" + terminology;

				string selectExpression = PracticeFormula.FormatSelectEquals(TermEntity.Description, terminology);

				// Exactly one Term row must match the description; zero or several matches throw,
				// naming the terminology parameter and value.
				DataRow[] rows = GetDataTable("Term").Select(selectExpression);
				if (rows.Length != 1)
					throw GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Parameter_Value_IsInvalid, this, VariableStrings.ParameterName_Terminology, terminology);

				DataRow row = rows[0];

				// The row's term key maps to a glossary term, and the variable name picks its
				// singular or plural form.
				var term = row.Field<CustomTerm>(TermEntity.TermKey);
				GlossaryTerm glossaryTerm = GlossaryTerms.GetGlossaryTerm(term);
				return VariableName == "Singular Term" ? glossaryTerm.Singular : glossaryTerm.Plural;
			}

			throw new VariableNotSupportedException(this);
		}

		/// <summary>
		/// Should this data reference be recalculated for the specified reason?
		/// </summary>
		/// <param name="reason">The reason that the data for the Variable is being recalculated.</param>
		/// <returns>True if the reference should be recalculated; otherwise, False.</returns>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Only Translate Terms is recalculated; Singular and Plural Term are not.
			return IsTranslateTerms();
		}

		/// <summary>
		/// False for null or for any object that is not a TranslateVariable.
		/// </summary>
		internal static bool IsTranslateTerms(object parsedFormula)
		{
			var var = parsedFormula as TranslateVariable;
			return var != null && var.IsTranslateTerms();
		}

		private bool IsTranslateTerms()
		{
			return VariableName == "Translate Terms";
		}
	}

	/// <summary>
	/// Holds literal parameter text; StringRepresentation returns it unchanged.
	/// </summary>
	public class StringParameter : ParameterItemBase
	{
		private readonly string _text;

		public StringParameter(string text)
		{
			_text = text;
		}

		public override string StringRepresentation => Text;

		public string Text => _text;
	}

	#endregion

	#region Row Variables

	[CustomVariable("Staff Rate Table As Of Date")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable))]
	public class StaffRateTableRowVariable : RowVariable
	{
		public StaffRateTableRowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		/// <summary>
		/// Builds the child table link that will be used when creating a data result set that includes this variable
		/// </summary>
		public override ChildTableLink BuildChildTableLink()
		{
			// Only the one custom name on this class is supported.
			if (VariableName != "Staff Rate Table As Of Date")
				throw new VariableNotSupportedException(this);

			RowVariable singleParameterRowVariable;
			DateVariable dateVariable;
			// Splits the parameters into the parent row variable and the as-of date.
			PracticeVariable.GetRowAndDateVariable(this, out singleParameterRowVariable, out dateVariable);

			ChildTableLink parent = singleParameterRowVariable.BuildChildTableLink();
			// The date must reduce to a constant, since it is written into the SQL; the
			// effective-date parameter name is used if it cannot.
			DateTime asOfDate = dateVariable.ConvertToDateTimeConstant(VariableStrings.ParameterName_EffectiveDate);

			// The alias includes the date, so different dates get separate links; its invariant
			// lowercase form is the cache key under the parent, so repeated references reuse one
			// link.
			string staffRateTableAsOfDateAlias = GetChildTableAlias(parent, "Staff_Rate_Table_As_Of_Date", asOfDate);
			string key = InvariantCulture.ToLower(staffRateTableAsOfDateAlias);
			if (!(parent.Children[key] is ChildTableLink child))
			{
				// Joined on staff_KEY on both sides, with rows drawn from the table function
				// called with the formatted as-of date.
				child = new ChildTableLink
				{
					ChildColumn = "staff_KEY"
					, ParentColumn = "staff_KEY"
					, TableAlias = staffRateTableAsOfDateAlias
					, TableName = "Staff_Rate_Table"
					, TableSelect = StringFormatter.Format(
						"dbo.itf_Staff_Rate_Table_As_Of_Date({0})"
						, PracticeVariable.FormatSqlDate(asOfDate)
						)
				};
				parent.Children[key] = child;
			}

			return child;
		}
	}

	#endregion

	#region Custom Variable Definition Loader

	/// <summary>
	/// Loads custom variables for formulas.
	/// </summary>
	[CustomLoadVariableDefinitions]
	public static class VariableDefinitionLoader
	{
		/// <summary>
		/// Guards the one-time load in LoadForFormulaEngine.
		/// </summary>
		private static readonly object _loadForFormulaEngineLock = new object();

		/// <summary>
		/// The schema information for the current schema.
		/// </summary>
		private static ISchemaMetadata _schemaMetadata;

		/// <summary>
		/// True if variable definitions were loaded for the current formula engine.
		/// </summary>
		private static bool _loadedForFormulaEngine;
		/// <summary>
		/// When true, every entity gets child table row variables and the count check below is
		/// skipped.
		/// </summary>
		private static bool _dumpSingleColumnKeyEntityList = false;
		/// <summary>
		/// Static and incremented for each child table row variable added, then compared when
		/// TaskEntity is processed.
		/// </summary>
		private static int _addedChildTableRowVariableCount;
		private const int _expectedChildTableRowVariableCount = 6;

		/// <summary>
		/// Initializes the static class. This method must be called before the class is used.
		/// </summary>
		/// <param name="schemaMetadata">The schema information for the current schema.</param>
		public static void Initialize(ISchemaMetadata schemaMetadata)
		{
			// LoadVariableDefinitions throws InvalidOperationException until this has set the
			// schema metadata.
			_schemaMetadata = schemaMetadata;
			VariableListManager.SearchInheritedClassesForVariableTypeDefinitions = false;
		}

		/// <summary>
		/// Loads the custom variables for the DefaultListManager.
		/// </summary>
		public static void LoadForFormulaEngine()
		{
			lock (_loadForFormulaEngineLock)
			{
				// Checked inside the lock so only the first caller reloads from the two
				// assemblies; later calls do nothing.
				if (!_loadedForFormulaEngine)
				{
					FormulaEngine.UseTryParseInsteadOfConvert();
					VariableListManager.DefaultListManager.ReloadForFormulaEngine(new[] {
						typeof(PracticeFormulaEngine).Assembly.Location
						, typeof(FormulaEngine).Assembly.Location
						});
					_loadedForFormulaEngine = true;
				}
			}
		}

		/// <summary>
		/// Only null entities are excluded.
		/// </summary>
		public static bool ExcludeFromVariableDefinitions(IEntity entity) => entity == null;

		/// <summary>
		/// Loads the custom variables.
		/// </summary>
		/// <returns>An array of definitions.</returns>
		public static VariableDefinition[] LoadVariableDefinitions()
		{
			if (_schemaMetadata == null)
				throw new InvalidOperationException();

			var list = new List<VariableDefinition>();
			// Each entity gets a TABLE row variable, its child table row variables, then one
			// definition per provided column; foreign key columns also get a row variable.
			foreach (IEntity entity in EntityFactory.Instance.AllEntities)
			{
				if (ExcludeFromVariableDefinitions(entity))
					continue;

				string tableName = entity.TableName;
				AddVariableDefinition(list, tableName, tableName, "TABLE", null);
				AddChildTableRowVariables(list, entity, tableName);

				if (entity.ColumnDescriptors == null)
					continue;

				foreach (DataColumnDescriptor columnDescriptor in entity.ColumnDescriptors)
				{
					if (!columnDescriptor.Provided)
						continue;

					string columnName = columnDescriptor.ColumnName;
					string columnNameWithTable = tableName + " " + columnName;

					if (IsForeignKey(columnName, tableName))
						AddVariableDefinition(list, columnNameWithTable.Substring(0, columnNameWithTable.Length - 4), tableName, columnName, null);

					AddVariableDefinition(list, columnNameWithTable, tableName, columnName, columnDescriptor);
				}
			}

			return list.ToArray();
		}

		private static bool IsForeignKey(string columnName, string tableName)
		{
			// Ordinal suffix check; the table's own key column is not counted as foreign.
			return StringOrdinal.EndsWith(columnName, "_KEY") && columnName != StringVariable.ToLowerAppendKey(tableName);
		}

		private static bool ShouldAddChildTableRowVariables(IEntity entity)
			=> entity is EngagementEntity
				|| entity is InteractionPhoneNumberEntity
				|| entity is InvoiceEntity
				|| entity is InvoiceOfficeEntity
				|| entity is ProjectEntity
				|| entity is TaskEntity
				;

		private static void AddChildTableRowVariables(List<VariableDefinition> list, IEntity entity, string tableName)
		{
			if (_dumpSingleColumnKeyEntityList || ShouldAddChildTableRowVariables(entity))
			{
				bool isEngagementEntity = entity is EngagementEntity;

				TableDescriptor tableDescriptor = _schemaMetadata.GetTableDescriptor(tableName);
				if (tableDescriptor != null)
				{
					foreach (IList<string> keyList in tableDescriptor.Keys)
					{
						// Engagement's two-column key of client and engagement template uses the
						// template key; all other multi-column keys are skipped.
						bool engagementIsLastTemplateKey = isEngagementEntity && keyList.Count == 2
							&& keyList[0] == EngagementEntity.ClientKey
							&& keyList[1] == EngagementEntity.EngagementTemplateKey;
						string firstForeignOrPrimaryKey = keyList.Count == 1 ? keyList[0] : (engagementIsLastTemplateKey ? keyList[1] : null);
						if (firstForeignOrPrimaryKey != null && IsForeignKey(firstForeignOrPrimaryKey, tableName))
						{
							// The table name comes from stripping "_KEY"; if it names a creatable
							// entity, "<that table> <this table lowercased>" is added with a
							// Structured descriptor, making it a ChildTableRowVariable.
							string keyListTableName = firstForeignOrPrimaryKey.Substring(0, firstForeignOrPrimaryKey.Length - 4);
							if (EntityFactory.Instance.TryCreateBusinessEntity(keyListTableName, out IEntity entity2))
							{
								string variableName = entity2?.TableName + " " + InvariantCulture.ToLower(tableName);
								AddVariableDefinition(list, variableName, tableName, firstForeignOrPrimaryKey, new DataColumnDescriptor(null, SqlDbType.Structured, 0, 0, null));
								_addedChildTableRowVariableCount++;
							}
						}
					}
				}

				// Once TaskEntity is processed, a count other than the expected six throws
				// InvalidOperationException.
				if (!_dumpSingleColumnKeyEntityList && entity is TaskEntity && _addedChildTableRowVariableCount != _expectedChildTableRowVariableCount)
					throw new InvalidOperationException();
			}
		}

		private static void AddVariableDefinition(List<VariableDefinition> list, string variableName, string tableName, string columnName, DataColumnDescriptor columnDescriptor)
		{
			bool columnIsNull = columnDescriptor == null;
			// No descriptor gives RowVariable, Structured gives ChildTableRowVariable, then date,
			// numeric, and all other columns as StringVariable.
			SqlDbType columnType = columnIsNull ? SqlDbType.Structured : columnDescriptor.DataType;
			Type variableType = columnIsNull ? typeof(RowVariable)
				: columnType == SqlDbType.Structured ? typeof(ChildTableRowVariable)
				: columnDescriptor.IsDateDataType() ? typeof(DateVariable)
				: columnDescriptor.IsNumericDataType() ? typeof(DecimalVariable)
				: typeof(StringVariable);

			// Underscores become spaces, e.g. "Ledger_Entry is_posted" becomes "Ledger Entry is
			// posted", the name used in StringVariable's attributes.
			variableName = variableName.Replace("_", " ");
			// Only decimal and string variables can get a coalesce default; all other types get
			// null.
			Func<CultureInfo, string> coalesceDefault =
			    variableType == typeof(DecimalVariable) ? DecimalVariable.GetCoalesceDefault(variableName)
			    : variableType == typeof(StringVariable) ? StringVariable.GetCoalesceDefault(variableName)
			    : null
			    ;

			list.Add(new VariableDefinition(variableName, variableType, new VariableSubsetInfoBase(), new DatabaseVariableAttribute(variableName, tableName, columnName, columnType, coalesceDefault)));
		}
	}

	#endregion
}

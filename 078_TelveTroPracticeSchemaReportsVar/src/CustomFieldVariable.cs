/*
 * Resolves a custom field named in a report formula into either a SQL child table link or a column
 * expression. GetCustomFieldInformation reads the parameters in one of two shapes to find the
 * field key, its type and the parent table link. List and StaffList fields go through
 * BuildChildTableLink, which joins Custom_Value to the grouping or staff source table. Other types
 * go through the static BuildDataColumnExpression, which selects a converted value from
 * Custom_Value_View. Both store their link in the parent's Children under a lowercased alias, so
 * repeated references share one join, and _isListType set during link building is what
 * EvaluateVariable later checks.
 */
using System;
using System.Data;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a system custom field function.
    /// 
    /// <para>Initializes a new instance of the <see cref="CustomFieldVariable" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    /// <remarks>Variable methods are alphabetized on <see cref="VariableReference" />.AllVariableTypeDefinition.VariableName.</remarks>
    [CustomVariable( "Custom Staff Field" )]
    [CustomVariable( "Custom Client Field" )]
    [CustomVariable( "Custom Office Field" )]
    [CustomVariable( "Custom Activity Field" )]
    [VariableTypeDefinitionAttribute( false, typeof( StringInQuotes ), typeof( StringVariable ) )] //CustomFieldVariable
    public class CustomFieldVariable : RowVariable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomFieldVariable" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public CustomFieldVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
            : base( variableDefinition, parameters, containingFormula)
        {
        }

        #region overrides
        /// <summary>
        /// Builds the child table link.
        /// </summary>
        /// <returns> The child table link. </returns>
        public override ChildTableLink BuildChildTableLink()
        {
            // Fills in key, type and parent link from the parameters; the type is null when the
            // key-based lookup finds no custom field row.
            int customFieldKey;
            CustomFieldType? customFieldType;
            ChildTableLink parentTable;
            GetCustomFieldInformation( this
                , out customFieldKey, out customFieldType, out parentTable );

            // Stored for EvaluateVariable; until this method runs the field stays false.
            _isListType = IsListType( customFieldType );
            // Only a known non-list type throws; a null type passes and is handled as a staff list
            // below.
            if ( !_isListType && customFieldType.HasValue )
            {
                throw new InvalidOperationException( StringFormatter.Format(
                    VariableStrings.ErrorMessage_CustomFieldListTypeExpected( LanguageInfo ),
                    CustomFieldType.List.GetEnumDescription( FormulaEngine ),
                    CustomFieldType.StaffList.GetTranslatedEnumDescription( FormulaEngine ) ) );
            }

            // Lowercasing the alias gives a case-insensitive key into Children, so repeated
            // references to the same field reuse one link.
            var alias = GetChildTableAlias( this, parentTable, customFieldKey );
            string tableAlias = InvariantCulture.ToLower( alias );
            var customValueTable = parentTable.Children[ tableAlias ] as ChildTableLink;
            if ( customValueTable == null )
            {
                // These three choices move together: List uses the custom grouping source,
                // Custom_Grouping and its value key column, while StaffList and a null type use
                // the staff equivalents.
                string customTableName = customFieldType.HasValue
                    && customFieldType == CustomFieldType.List
                    ? CustomGroupingEntity.Instance.ReadSource : StaffEntity.Instance.ReadSource;
                string browsetable = customFieldType.HasValue
                    && customFieldType == CustomFieldType.List
                    ? "Custom_Grouping" : "Staff";
                string customValueKey = customFieldType.HasValue
                    && customFieldType == CustomFieldType.List
                    ? "custom_value__custom_grouping_KEY" : "custom_value__staff_KEY";
                // Prefixing each inner alias with its table name keeps the two aliases inside the
                // select distinct from each other and unique per field alias.
                string customTableAlias = GetCustomTableAlias( browsetable, alias );
                string customFieldTableAlias = GetCustomTableAlias( "Custom_Value", alias );
                // The select inner-joins the grouping or staff rows to this field's Custom_Value
                // rows on the value's key column, so rows without a stored value drop out.
                // custom_value_row_KEY exposes the value's row_KEY as the ChildColumn matched to
                // the parent column.
                customValueTable = new ChildTableLink
                {
                    ChildColumn = "custom_value_row_KEY",
                    ParentColumn = GetParentColumn( parentTable ),
                    TableAlias = alias,
                    TableName = browsetable,
                    TableSelect = InvariantCulture.Format( @"
select 
	  {1}.* 
	, {3}.row_KEY as custom_value_row_KEY 
from 
	dbo.{0} as {1} 
inner join 
(
	select 
		  row_KEY 
		, {5} 
	from 
		dbo.Custom_Value 
	where 
		custom_field_KEY = {4} 
)
as {3} 
on 
	{3}.{5} = {1}.{2}",
                        customTableName,
                        customTableAlias,
                        StringVariable.ToLowerAppendKey(browsetable),
                        customFieldTableAlias,
                        customFieldKey,
                        customValueKey )
                };
                // Registering the link puts it into the generated query; later calls find it under
                // the same key.
                parentTable.Children[ tableAlias ] = customValueTable;
            }

            return customValueTable;
        }

        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns> The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
            // Delegates to the static version, which takes a CommonVariable and so also serves
            // other variable types.
            string result = BuildDataColumnExpression( this );
            return result;
        }

        /// <summary>
        /// Evaluates the variable for direct use, but not inside another expression.
        /// Act on the variable and parameters;
        /// return the results of the variable action.
        /// </summary>
        /// <returns>The evaluated variable result.</returns>
        /// <exception cref="VariableNotSupportedException"> On invalid variable configuration. </exception>
        public override object EvaluateVariable()
        {
            // List-type fields have no single value to evaluate here; the check relies on
            // BuildChildTableLink having set the flag, otherwise it is false and evaluation goes
            // on.
            if ( _isListType )
            {
                throw PracticeVariable.GetNotSupportedException(
                    VariableStrings.ErrorFormat_Variable_CustomFieldEvaluationInvalid, this );
            }

            return base.EvaluateVariableForDataColumnExpression();
        }
        /// <summary>
        /// Compares to see whether in this recalculation pass, this variable needs to be re-evaluated.
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <returns>True if variable is to be recalculated. </returns>
        public override bool ShouldRecalculate(
            RecalculationReasonBase reason )
        {
            // Returns true for every reason, so the value is recomputed on each pass.
            return true;
        }

        #endregion

        #region static
        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <param name="commonVariable">The common variable.</param>
        /// <returns>The data column expression.</returns>
        internal static string BuildDataColumnExpression( CommonVariable commonVariable )
        {
            int customFieldKey;
            CustomFieldType? customFieldType;
            ChildTableLink parentTable;
            GetCustomFieldInformation( commonVariable
                , out customFieldKey, out customFieldType, out parentTable );

            // The reverse of the check in BuildChildTableLink: list types are rejected here, and
            // Text, Date, Number, CheckBox or an unknown type go on.
            if ( IsListType( customFieldType ) )
            {
                var culture = commonVariable.LanguageInfo;
                throw new InvalidOperationException( StringFormatter.Format(
                    VariableStrings.ErrorMessage_CustomFieldOtherTypeExpected( culture ),
                    EnumerationExtensions.GetDescription( culture, CustomFieldType.Text ),
                    EnumerationExtensions.GetDescription( culture, CustomFieldType.Date ),
                    EnumerationExtensions.GetDescription( culture, CustomFieldType.Number ),
                    EnumerationExtensions.GetDescription( culture, CustomFieldType.CheckBox ) ) );
            }

            // converted_custom_value matches the column name the select below gives to the
            // converted value.
            const string dataColumnFormat = "{0}.converted_custom_value";
            string alias = GetChildTableAlias( commonVariable, parentTable, customFieldKey );
            string tableAlias = InvariantCulture.ToLower( alias );
            var customValueTable = parentTable.Children[ tableAlias ] as ChildTableLink;
            if ( customValueTable == null )
            {
                string customFieldTableAlias = GetCustomTableAlias(
                    "Custom_Value", alias );
                // Picks the typed column for CheckBox, Number and Date; Text and a null type use
                // the plain custom_value column. For Number this becomes
                // "<alias>.custom_value_as_number" once formatted below.
                string customValueForSqlFormat = customFieldType == CustomFieldType.CheckBox
                        ? "{0}.custom_value_as_checkbox"
                        : customFieldType == CustomFieldType.Number
                        ? "{0}.custom_value_as_number"
                        : customFieldType == CustomFieldType.Date
                        ? "{0}.custom_value_as_date" : "{0}.custom_value";
                string convertedCustomValue = StringFormatter.Format(
                    customValueForSqlFormat, customFieldTableAlias );
                // Only a variable with this exact name gets the yes/no CASE wrapper around the
                // check box column.
                if ( commonVariable.VariableName == "Custom Field CheckBox Description" )
                {
                    convertedCustomValue = StringVariable.GetYesOrNoCaseWhen( commonVariable, convertedCustomValue, false );
                }

                // No join is needed here: the select reads Custom_Value_View filtered to this
                // field's key and exposes one converted value per row_KEY.
                customValueTable = new ChildTableLink
                {
                    ChildColumn = "custom_value_row_KEY",
                    ParentColumn = GetParentColumn( parentTable ),
                    TableAlias = alias,
                    TableSelect = InvariantCulture.Format( @"select {0}.row_KEY as custom_value_row_KEY, {1} as converted_custom_value from dbo.Custom_Value_View as {0} where {0}.custom_field_KEY = {2}"
                        , customFieldTableAlias, convertedCustomValue, customFieldKey )
                };
                parentTable.Children[ tableAlias ] = customValueTable;
            }

            // For alias A the result is "A.converted_custom_value".
            return InvariantCulture.Format( dataColumnFormat, alias );
        }

        /// <summary>
        /// Set in BuildChildTableLink and read in EvaluateVariable.
        /// </summary>
        private bool _isListType;

        /// <summary>
        /// Spaces in the variable name become underscores and the field key is appended. "Custom
        /// Client Field" with key 42 gives the table key "Custom_Client_Field__42", which
        /// RowVariable.GetChildTableAlias then turns into the alias.
        /// </summary>
        internal static string GetChildTableAlias(
            CommonVariable commonVariable,
            ChildTableLink parentTable,
            int customFieldKey )
        {
            string name = commonVariable.VariableName.Replace( " ", "_" );
            string tableKey = InvariantCulture.Format( "{0}__{1}", name, customFieldKey );
            string childTableAlias = RowVariable.GetChildTableAlias(parentTable, tableKey, null);

            // Brackets are stripped in two cases. The first is a CustomFieldRowVariable or
            // CustomFieldValueVariable whose third parameter is a CustomFieldRowVariable. The
            // second is a plain CustomFieldVariable whose second parameter is a StringVariable
            // whose own first parameter is a CustomFieldVariable.
            var customFieldBase = commonVariable as CustomFieldRowVariable;
            bool isCustomField = customFieldBase == null && commonVariable is CustomFieldVariable;
            CommonVariable customFieldValueBase = customFieldBase != null || commonVariable is CustomFieldValueVariable
                ? commonVariable : null;
            bool currencyOrNumberOrDateOrCheckBox = customFieldValueBase != null
                && customFieldValueBase.Parameters[ 2 ] is CustomFieldRowVariable;
            if ( currencyOrNumberOrDateOrCheckBox
                || isCustomField
                && ((commonVariable as CustomFieldVariable).Parameters[ 1 ] as StringVariable).Parameters[ 0 ]
                is CustomFieldVariable )
            {//PracticeVariable.ConvertToStringWithCustomFieldFormat appends a ~ToString~ key, strip it to avoid collision with CustomField~
                return PracticeFormulaUtility.StripBrackets( childTableAlias );
            }

            return childTableAlias;
        }

        private static string GetCustomTableAlias( string tableName, string childTableAlias )
        {
            return StringFormatter.Format( "{0}__{1}", tableName, childTableAlias );
        }

        /// <summary>
        /// Project and Task parents join on schedule_item_KEY; any other entity joins on its
        /// primary key name.
        /// </summary>
        private static string GetParentColumn( ChildTableLink parentTable )
        {
            var parentEntity = EntityFactory.Instance.CreateBusinessEntity( parentTable.TableName );
            if ( parentEntity is ProjectEntity || parentEntity is TaskEntity )
            {
                return "schedule_item_KEY";
            }

            return parentEntity.PrimaryKeyName;
        }

        /// <summary>
        /// A null type counts as not a list.
        /// </summary>
        private static bool IsListType( CustomFieldType? customFieldType )
        {
            return customFieldType == CustomFieldType.List
                || customFieldType == CustomFieldType.StaffList;
        }

        private static void GetCustomFieldInformation(
            CommonVariable commonVariable,
            out int customFieldKey,
            out CustomFieldType? customFieldType,
            out ChildTableLink parentTable )
        {
            // Two parameter shapes are accepted: (quoted description, StringVariable) and (quoted
            // description, StringParameter holding the key, RowVariable). A failed cast leaves its
            // slot null, so a wrong type falls through to the error at the end.
            var parameters = commonVariable.Parameters;
            var stringParam0 = parameters.Length >= 2
                ? parameters[ 0 ] as StringInQuotes : null;
            var stringVarParam1 = parameters.Length == 2
                ? parameters[ 1 ] as StringVariable : null;
            var stringParamParam1 = parameters.Length == 3
                ? parameters[ 1 ] as StringParameter : null;
            var rowVariableParam2 = parameters.Length == 3
                ? parameters[ 2 ] as RowVariable : null;
            if ( stringParam0 != null
                && stringVarParam1 != null )
            {
                // The table name comes from the variable name, so "Custom Staff Field" becomes
                // "Staff", which TableInfo.ForName then maps to its table information key.
                string tableName = commonVariable.VariableName
                    .Replace( "Custom ", string.Empty ).Replace( " Field", string.Empty );
                string customFieldDescription = Formula.RemoveEscapeCharacters( stringParam0.Text );
                var customFieldTable = commonVariable.GetDataTable( "Custom_Field" );
                // Filters the Custom_Field data table by both the table's information key and the
                // unescaped description.
                var customFieldRows = customFieldTable.Select( PracticeFormula.FormatSelectEquals(
                    CustomFieldEntity.TableInformationKey, TableInfo.ForName( tableName ).TableInformationKey,
                    CustomFieldEntity.Description, customFieldDescription ) );
                // Zero matches and duplicate descriptions both raise InconsistentDataException,
                // naming the table and description.
                if ( customFieldRows.Length != 1 )
                {
                    var languageInfo = commonVariable.LanguageInfo;
                    string format = VariableStrings.ErrorFormat_Table_Description_NonDistinctCustomField( languageInfo );
                    throw new InconsistentDataException( StringFormatter.Format( format, tableName, customFieldDescription ) );
                }

                var customFieldRow = customFieldRows[ 0 ];
                customFieldKey = (int) customFieldRow[CustomFieldEntity.CustomFieldKey];
                customFieldType = (CustomFieldType) customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
                // In this shape the parent is the table that owns the StringVariable parameter.
                parentTable = stringVarParam1.GetOwningTable();

                return;
            }

            if ( stringParam0 != null
                && stringParamParam1 != null
                && rowVariableParam2 != null )
            {
                // The key comes from the parameter text; the query reads back only the type and
                // table information columns for that key.
                customFieldKey = InvariantCulture.ToInt32( stringParamParam1.Text );
                var customFieldRow = commonVariable.CommonFormulaEngine.DataService.QueryRow( Entities.CustomField
                    .Restrict( Fields.CustomFieldKey == customFieldKey )
                    .DropAllBut( Fields.CustomFieldTypeKey, Fields.TableInformationKey ) );
                // A missing row leaves the type null instead of failing; the key is still used to
                // build the link.
                customFieldType = customFieldRow != null
                    ? (CustomFieldType) customFieldRow[ Fields.CustomFieldTypeKey.Name ] : (CustomFieldType?) null;
                // In this shape the parent link is the one built for the row parameter.
                parentTable = rowVariableParam2.BuildChildTableLink();

                return;
            }

            // Any other parameter count or type mix ends here.
            throw PracticeVariable.GetNotSupportedException(
                VariableStrings.ErrorFormat_Variable_CustomFieldNotSupported, commonVariable );
        }
        #endregion
    }
}

/*
 * Describes one custom field read from a data row and turns it into report formula text. It also
 * defines the date report variable, with helpers that evaluate date parameters and format dates
 * for SQL. CustomFieldInfo copies category, description, key and type from the row once, in its
 * constructor. GetFormula then wraps a row formula from the caller in either an old-style
 * owner-table call or a call typed by the field. DateVariable builds its column expression as a
 * row variable, and the static GetDateValue turns a date variable, a string variable or literal
 * text into a DateTime or DBNull, falling back to the raw value when conversion fails.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;
using Privileges = TelveTro.PracticeSchema.Privileges;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Snapshot of one custom field row; every field is set in the constructor and only read
	/// afterwards.
	/// </summary>
	public class CustomFieldInfo
	{
		public const string RowTypeTableName = "Staff";

		private readonly string _category;
		private readonly string _description;
		private readonly int _customFieldKey;
		private readonly CustomFieldType _customFieldType;
		private readonly string _groupByDescription;
		/// <summary>
		/// Composite format applied to the row formula in GetFormula; "{0}" passes the formula
		/// through unchanged, while schedule item project and task fields wrap it in a call.
		/// </summary>
		private readonly string _formulaFormat;

		public CustomFieldInfo(DataRow customFieldRow, IEntity entity)
			: this(customFieldRow, entity, null)
		{
		}

		/// <summary>
		/// Reads the row columns by field name with direct casts, so a DBNull in any of them
		/// throws. The group-by description is built only when groupByPrefix is non-null; otherwise
		/// GroupByDescription stays null.
		/// </summary>
		public CustomFieldInfo(DataRow customFieldRow, IEntity entity, string groupByPrefix)
		{
			_category = (string)customFieldRow[Fields.Category.Name];
			_description = (string)customFieldRow[Fields.Description.Name];
			_customFieldKey = (int)customFieldRow[Fields.CustomFieldKey.Name];
			_customFieldType = (CustomFieldType)customFieldRow[Fields.CustomFieldTypeKey.Name];
			_formulaFormat = "{0}";
			if (groupByPrefix != null)
			{
				// For a schedule item, a project or task custom field gets a placeholder category
				// and a wrapping format; any other table name keeps the row's own category and the
				// plain format.
				if (entity is ScheduleItemEntity)
				{
					switch (GetTableInformationName(customFieldRow))
					{
						case "Project":
							_category = "<Project>";
							_formulaFormat = "Schedule Item project({0})";
							break;
						case "Task":
							_category = "<ProjectTask>";
							_formulaFormat = "Schedule Item task({0})";
							break;
					}
				}

				// Category takes precedence over the prefix: category Billing with description
				// Rate gives "Billing Rate"; an empty category with prefix Client gives "Client
				// Rate"; both empty give just "Rate".
				_groupByDescription = (_category.Length > 0 ? _category + " "
					: groupByPrefix.Length > 0 ? groupByPrefix + " "
					: string.Empty) + _description;
			}
		}

		public string Category { get { return _category; } }

		public string Description { get { return _description; } }

		public bool IsListType { get { return _customFieldType == CustomFieldType.List; } }

		public bool IsRowType { get { return _customFieldType == CustomFieldType.StaffList; } }

		public CustomFormulaDataType DataType
		{
			get
			{
				// Only Number and Date map to their own formula types; List, StaffList, CheckBox,
				// Text and any other type report as String.
				switch (_customFieldType)
				{
					case CustomFieldType.Number:
						return CustomFormulaDataType.Numeric;
					case CustomFieldType.Date:
						return CustomFormulaDataType.Date;
					default:
						return CustomFormulaDataType.String;
				}
			}
		}

		public string GroupByDescription { get { return _groupByDescription; } }

		public static System.Collections.Generic.IEnumerable<TableInfo> GetOwnerTableNamesForFilter(
			IEntity entity)
		{
			// Schedule items can filter on custom fields of the item, its project and its task, so
			// three tables are returned; any other entity yields only the table matching its own
			// table name.
			if (entity is ScheduleItemEntity)
			{
				return new[] { TableInfo.ScheduleItem, TableInfo.Project, TableInfo.Task };
			}

			return new[] { TableInfo.ForName(entity.TableName) };
		}

		public static string GetTableInformationName(DataRow customFieldRow)
		{
			// The direct int cast throws if the table information column is DBNull.
			return TableInfo.ForKey((int)customFieldRow[(string)CustomFieldEntity.TableInformationKey]).Name;
		}

		/// <summary>
		/// With an owner table name, emits the old-style form, which carries the description and
		/// the row formula as a Key argument but not the numeric key. Otherwise the arguments are
		/// the escaped description, the key and the formatted row formula; e.g. description Rate,
		/// key 7 and row formula X on a schedule item task field give ("Rate", 7, Schedule Item
		/// task(X)) after the function name.
		/// </summary>
		public string GetFormula(
			string rowVariableFormula,
			string ownerTableNameForOldStyleFormula)
		{
			// The description is escaped before it is placed inside the quoted formula argument.
			var escapedDescription = Formula.AddEscapeCharacters(_description);
			if (ownerTableNameForOldStyleFormula != null)
			{
				// old style formula
				return StringFormatter.Format(
					"Custom {0} Field(\"{1}\", Key({2}))",
					ownerTableNameForOldStyleFormula,
					escapedDescription,
					rowVariableFormula);
			}

			var paramStr = InvariantCulture.Format(
				"(\"{0}\", {1}, {2})", escapedDescription, _customFieldKey, StringFormatter.Format(_formulaFormat, rowVariableFormula));

			// List and StaffList both resolve to a row; CheckBox uses the description form; any
			// type not listed falls back to Text.
			switch (_customFieldType)
			{
				case CustomFieldType.List:
				case CustomFieldType.StaffList:
					return "Custom Field Row" + paramStr;
				case CustomFieldType.CheckBox:
					return "Custom Field CheckBox Description" + paramStr;
				case CustomFieldType.Number:
					return "Custom Field Number" + paramStr;
				case CustomFieldType.Date:
					return "Custom Field Date" + paramStr;
				default:
					return "Custom Field Text" + paramStr;
			}

		}
	}

	/// <summary>
	/// Date-valued variable declared with a RowVariable parameter type; it also registers one named
	/// variable backed by an Engagement smalldatetime column.
	/// </summary>
	[VariableTypeDefinition(false, typeof(RowVariable))]
	[DatabaseVariable("Engagement recurring bill last generate date", "Engagement", "recurring_bill_last_generate_date", System.Data.SqlDbType.SmallDateTime)]
	public class DateVariable : PracticeVariable
	{
		/// <summary>
		/// The format and the regex describe the same convert shape, and
		/// IsSqlFormattedDateForDataColumnExpression depends on the regex, so the two must be
		/// changed together.
		/// </summary>
		private const string ConvertDatetimeFormat = "convert(datetime, {0}, 121)";
		private const string ConvertDatetimeRegex = @"convert\(datetime, '[0-9]{8}', 121\)";

		public DateVariable(
			VariableDefinition variableDefinition,
			ParameterItemBase[] parameters,
			Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string BuildDataColumnExpression()
		{
			return BuildDataColumnExpressionForRowVariable();
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return true;
		}

		/// <summary>
		/// Returns a convert expression only when the value is a DateTime that GetValidSqlDate
		/// leaves unchanged; null, values that are not dates and dates it would adjust all give an
		/// empty string, which callers must handle.
		/// </summary>
		protected string EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression()
		{
			var obj = EvaluateVariable();
			var date = obj as DateTime?;
			if (date.HasValue && date == UserReportOptions.GetValidSqlDate(date.Value))
			{
				return StringFormatter.Format(ConvertDatetimeFormat, Entities.GetSqlFormattedDate(date.Value));
			}

			return string.Empty;
		}

		public static string GetDateFormat(string dateFormula, DataEnumerations.OutputFormatDate outputFormatDate)
		{
			// The enum argument is written into the formula through invariant composite
			// formatting.
			return InvariantCulture.Format("Date Format({0}, {1})", dateFormula, outputFormatDate);
		}

		internal static string GetSqlFormattedDate(object dateTimeValue)
		{
			var dateTime = InvariantCulture.ToDateTime(dateTimeValue);
			return Entities.GetSqlFormattedDate(dateTime);
		}

		internal static object GetDateValue(PracticeVariable practiceVariable)
		{
			// Evaluates this variable itself as the date parameter, using its own formula engine
			// and no text utility.
			return GetDateValue(practiceVariable, practiceVariable.FormulaEngine);
		}

		/// <summary>
		/// If twfUtility is passed in, it will be used to evaluate a variable parameter that is neither a variable nor a literal.
		/// </summary>
		internal static object GetDateValue(ParameterItemBase dateParameter, FormulaEngine formulaEngine, TextWithFormulasUtility twfUtility = null)
		{
			// Resolution order: a date-typed variable first, then a string variable, then literal
			// text parsed as an invariant date, and only then the optional utility. Any other
			// parameter kind leaves the value null, which becomes DBNull below.
			object dateValue = null;

			if (CustomFieldValueVariable.IsDateDataType(dateParameter))
			{
				var date = (PracticeVariable)dateParameter;
				dateValue = date.EvaluateVariable();
			}
			else
			{
				var date = dateParameter as StringVariable;
				if (date != null)
				{
					dateValue = date.EvaluateVariable();
				}
				else
				{
					var dateStringParameter = dateParameter as StringParameter;
					if (dateStringParameter != null)
					{
						var text = dateStringParameter.Text;
						if (InvariantCulture.TryParseToDateTime(text, out var result))
						{
							dateValue = result;
						}
						else if (twfUtility != null)
						{
							// The text is wrapped in brackets before evaluation; e.g. the text Due
							// Date is initialised as [Due Date].
							twfUtility.Initialize("[" + text + "]");
							dateValue = twfUtility.InvalidateAndEvaluate();
						}
					}
				}
			}

			// unwrap a formatted value
			var formattedValue = dateValue as FormattedValue;
			if (formattedValue != null)
			{
				dateValue = formattedValue.ContainedValue;
			}

			// Null and DBNull both come back as DBNull.Value, so callers check a single empty
			// marker.
			if (dateValue == null || dateValue == DBNull.Value)
			{
				return DBNull.Value;
			}

			if (dateValue is DateTime)
			{
				return dateValue;
			}

			// If conversion throws a format or cast error, the unconverted value is returned, so
			// callers may receive an object that is not a DateTime.
			try
			{
				return ((PracticeFormulaEngine)formulaEngine).ConvertToDateTime(dateValue);
			}
			catch (FormatException)
			{
				// this happens if "1/1/2009a" is passed as the dateValue
				return dateValue;
			}
			catch (InvalidCastException)
			{
				// this happens if a column value ends up being passed in instead of a literal date
				return dateValue;
			}
		}

		internal static bool IsSqlFormattedDateForDataColumnExpression(CommonVariable commonVariable)
		{
			// True only for a DateVariable whose column expression has the convert shape produced
			// by EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression.
			return commonVariable is DateVariable
				&& System.Text.RegularExpressions.Regex.IsMatch(commonVariable.DataColumnExpression, ConvertDatetimeRegex);
		}

		internal DateTime ConvertToDateTimeConstant(Func<System.Globalization.CultureInfo, string> getParameterName)
		{
			// The parameter must validate as a constant, named for this variable's language,
			// before the evaluated result is converted with the invariant culture.
			ValidateParameterAsConstant(getParameterName(LanguageInfo));
			return InvariantCulture.ToDateTime(Evaluate());
		}
	}
}

/*
 * PracticeFormulaEngine extends CommonFormulaEngine with firm-specific report behaviour, and
 * TextWithFormulasUtility wraps a single TextWithFormulas parsed by that engine. Building the
 * engine first queries and checks the Firm and Firm_Date tables, then merges them into the
 * engine's data context. The engine's LoadDataColumns walks each parsed formula item by item,
 * recursing into child formulas and If parameters, and builds one data column expression from
 * them. When the base engine cannot apply an operator, the operands are retried as display
 * strings. The utility must be initialized before it can load columns, evaluate or return its
 * parsed item, and after Dispose every one of those calls throws.
 */
using System;
using System.Data;
using System.Globalization;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	public class PracticeFormulaEngine : CommonFormulaEngine
	{
		/// <summary>
		/// True unless the config key DisableOptimizationForDetailSummary is set true (its default
		/// is false); the value is passed to the base engine and also checked by
		/// ValidateAggregateFunction.
		/// </summary>
		public static readonly bool PerformOptimizationForDetailSummary;
		/// <summary>
		/// One criteria instance, created once in the static constructor, is shared by every engine
		/// built from this class.
		/// </summary>
		public static readonly VariableSubsetCriteriaBase SubsetCriteria;

		static PracticeFormulaEngine()
		{
			PerformOptimizationForDetailSummary = !AppConfigFile.GetKeyData("DisableOptimizationForDetailSummary",false);
			SubsetCriteria = new VariableSubsetCriteriaBase();
		}

		/// <summary>
		/// Localized error text prefixed with "#"; OperateOnStrings passes through any operand
		/// starting with "#" unchanged. The ForSql variants hold the same text converted by
		/// PracticeFormula.GetStringForSql.
		/// </summary>
		readonly internal string PoundError;
		readonly internal string PoundErrorForSql;
		readonly internal string Unspecified;
		readonly internal string UnspecifiedForSql;
		/// <summary>
		/// Filled lazily by FirmDatesTable and cleared by ResetEngineData, so the next access
		/// reloads it.
		/// </summary>
		DataTable m_firmDatesTable;
		ChildTableLink m_firmHashChildTableLink;
		ChildTableLink m_loggedInStaffChildTableLink;

		/// <summary>
		/// BuildContext runs as a base constructor argument, so the firm data is queried and
		/// checked before the engine exists, and a missing Firm or Firm_Date table aborts
		/// construction. The localized strings are read from LanguageInfo, which is only available
		/// after the base constructor.
		/// </summary>
		protected PracticeFormulaEngine(IDataService dataService, DataSet context)
			: base(dataService, BuildContext(dataService, context), SubsetCriteria, PerformOptimizationForDetailSummary)
		{
			ConvertDivideByZeroToZero = true;

			CultureInfo languageInfo = LanguageInfo;
			PoundError = "#" + VariableStrings.DataOutput_ERROR(languageInfo);
			PoundErrorForSql = PracticeFormula.GetStringForSql(PoundError);
			Unspecified = VariableStrings.DataOutput_Unspecified(languageInfo);
			UnspecifiedForSql = PracticeFormula.GetStringForSql(Unspecified);
		}

		public PracticeFormulaEngine(IDataService dataService)
			: this(dataService, null)
		{ }

		/// <summary>
		/// Also rebuilds both child table links. The logged-in staff link selects the Staff row
		/// whose key equals the current authorization's StaffKey, formatted with the invariant
		/// culture.
		/// </summary>
		public override void ResetEngineData()
		{
			base.ResetEngineData();
			m_firmDatesTable = null;
			m_firmHashChildTableLink = new ChildTableLink();
			m_firmHashChildTableLink.TableAlias = "Firm";
			m_firmHashChildTableLink.TableName = "Firm";
			m_loggedInStaffChildTableLink = new ChildTableLink();
			m_loggedInStaffChildTableLink.TableAlias = "Logged_In_Staff";
			m_loggedInStaffChildTableLink.TableName = "Staff";
			m_loggedInStaffChildTableLink.TableSelect = InvariantCulture.Format("SELECT * FROM dbo.Staff WHERE staff_KEY = {0}",DataService.Authorization.StaffKey);
		}

		/// <summary>
		/// A CommonVariable item loads its own column and ORs in the rebuild flag. Any other item
		/// (a child formula, an If variable, or anything else) forces a rebuild. Child formulas are
		/// loaded recursively, If variables load their parameters, and any other VariableBase
		/// throws NotSupportedException. Every item, whatever its kind, is passed to
		/// BuildDataColumnExpression with its index. If FinishDataColumnExpression returns an
		/// expression, that column's load result replaces the accumulated flag instead of being
		/// combined with it.
		/// </summary>
		protected override bool LoadDataColumns([NotNull] Formula formula,FieldFormula fieldFormula)
		{
			bool rebuildDataTable = false;
			var practiceFormula = (PracticeFormula) formula;
			practiceFormula.InitializeDataColumnExpression();
			for (int index = 0;index < formula.ParsedFormula.Count;index++)
			{
				object parsedFormulaValue = formula.ParsedFormula[index];
				var commonVariable = parsedFormulaValue as CommonVariable;
				if (commonVariable != null)
				{
					rebuildDataTable |= LoadDataColumn(commonVariable,formula,fieldFormula);
				}
				else
				{
					rebuildDataTable = true;
					var childFormula = parsedFormulaValue as Formula;
					if (childFormula != null)
					{
						LoadDataColumns(childFormula);
					}
					else
					{
						var variableBase = parsedFormulaValue as VariableBase;
						if (variableBase != null)
						{
							if (!(parsedFormulaValue is IfVariable))
								throw new NotSupportedException();
							LoadParameters(variableBase);
						}
					}
				}

				practiceFormula.BuildDataColumnExpression(parsedFormulaValue,index);
			}

			string dataColumnExpression = practiceFormula.FinishDataColumnExpression(fieldFormula);
			if (dataColumnExpression != null)
			{
				// The final data column for a decimal variable building an expression with Practice Formula parameters
				//  will contain It's own alias format string.
				bool aliasColumn = !practiceFormula.IsDecimalVariableBuildingDataColumnExpressionWithFormulaParameters;
				rebuildDataTable = LoadDataColumn(dataColumnExpression,formula,fieldFormula,aliasColumn);
			}
			return rebuildDataTable;
		}

		public override Formula GetFormula(string formula,IFormulaContainer formulaContainer)
		{
			return new PracticeFormula(formula,this,formulaContainer);
		}

		/// <summary>
		/// The string fallback runs only when the base result is a ValueError. Both operands are
		/// then turned into display strings, so for "+" with left "A" and right "B" the result is
		/// "AB".
		/// </summary>
		public override object EvaluateOperator(Operator o,object left,object right)
		{
			object returnValue = base.EvaluateOperator(o,left,right);
			if (!(returnValue is ValueError))
				return returnValue;

			string leftString = ConvertToDisplayString(left);
			string rightString = ConvertToDisplayString(right);

			return OperateOnStrings(o,leftString,rightString);
		}

		/// <summary>
		/// Schedule_Item under Project or Task is forced to an inner join; every other pair defers
		/// to the base rule.
		/// </summary>
		public override bool UseInnerJoin(ChildTableLink grandchildTable,ChildTableLink childTable)
		{
			// Make sure grandchild Schedule_Item links back to a Project
			//  (Since a project's children always go back to the Staff/Customer they were created for)
			if (grandchildTable.TableName == "Schedule_Item" && childTable.TableName == "Project")
				return true;

			// Make sure grandchild Schedule_Item links back to a Task
			//  (Since a Task's children always go back to the Staff/Customer/Project they were created for)
			if (grandchildTable.TableName == "Schedule_Item" && childTable.TableName == "Task")
				return true;

			return base.UseInnerJoin(grandchildTable,childTable);
		}

		/// <summary>
		/// A null aggregate function is always accepted. A non-null one requires both the detail
		/// summary optimization and aggregatesEnabled, otherwise it throws.
		/// </summary>
		public static void ValidateAggregateFunction(string aggregateFunction,bool aggregatesEnabled)
		{
			if (aggregateFunction != null && !(PerformOptimizationForDetailSummary && aggregatesEnabled))
				throw new InvalidOperationException();
		}

		internal string GetLayoutStringForSql(string resourceName)
		{
			return PracticeFormula.GetStringForSql(PracticeFormula.GetLayoutStringResource(resourceName,LanguageInfo));
		}

		/// <summary>
		/// The row comes from NewRow and is not added to FirmDatesTable; the caller receives a
		/// detached row carrying only the ending date and the type key.
		/// </summary>
		internal DataRow AddFirmDatesRow(int firmDateTypeKey,bool minimumDate)
		{
			// Use MinValue or MaxValue as the Date since our SQL statements with Date filters always include firm_date_type_key
			DateTime endingDate = minimumDate ? FirmDate.EndingDateColumnDescriptor.MinValue : FirmDate.EndingDateColumnDescriptor.MaxValue;
			DataRow newRow = FirmDatesTable.NewRow();
			newRow[FirmDateEntity.EndingDate] = endingDate;
			newRow[FirmDateEntity.FirmDateTypeKey] = firmDateTypeKey;
			return newRow;
		}

		/// <summary>
		/// The filter keeps rows of the given date type whose ending date is strictly before
		/// endingDate (descending) or strictly after it (ascending). The sort puts the nearest date
		/// first, so with sortDescending true the first row is the latest date earlier than
		/// endingDate.
		/// </summary>
		internal DataView GetFirmDatesView(int firmDateTypeKey,DateTime endingDate,bool sortDescending)
		{
			string comparison = sortDescending ? "<" : ">";
			string sort = StringFormatter.Format("{0} {1}",FirmDateEntity.EndingDate,sortDescending ? "DESC" : "ASC");
			return DataSetTools.GetDataView(FirmDatesTable,StringFormatter.Format("{0} AND {1}",
					PracticeFormula.FormatSelectEquals(FirmDateEntity.FirmDateTypeKey,firmDateTypeKey),
					PracticeFormula.FormatSelect(FirmDateEntity.EndingDate,comparison,endingDate)),sort);
		}

		internal DataView GetFirmDatesView(DataRow firmDateRow,bool sortDescending)
		{
			return GetFirmDatesView((int) firmDateRow[FirmDateEntity.FirmDateTypeKey],(DateTime) firmDateRow[FirmDateEntity.EndingDate],sortDescending);
		}

		/// <summary>
		/// On first access this merges the result of DataService.Get("Firm_Date") into the engine's
		/// DataSet, then caches that DataSet's Firm_Date table.
		/// </summary>
		DataTable FirmDatesTable
		{
			get
			{
				if (m_firmDatesTable == null)
				{
					DataSet.Merge(DataService.Get("Firm_Date"));
					m_firmDatesTable = DataSet.Tables["Firm_Date"];
				}
				return m_firmDatesTable;
			}
		}

		/// <summary>
		/// Only the first formula in twf is loaded and returned; any others are ignored.
		/// </summary>
		internal PracticeFormula LoadDataColumnsForSingleFormula([NotNull] TextWithFormulas twf)
		{
			var practiceFormula = (PracticeFormula) twf.Formulas[0];
			LoadDataColumns(practiceFormula);
			return practiceFormula;
		}

		internal bool LoadDataColumns([NotNull] Formula formula)
		{
			return LoadDataColumns(formula,null);
		}

		/// <summary>
		/// The variable's own expression is loaded with aliasColumn false.
		/// </summary>
		bool LoadDataColumn(CommonVariable variable,Formula formula,FieldFormula fieldFormula)
		{
			return LoadDataColumn(variable.DataColumnExpression,formula,fieldFormula,false);
		}

		internal bool LoadDataColumn(CommonVariable variable)
		{
			return LoadDataColumn(variable,null,null);
		}

		/// <summary>
		/// Return values are discarded here, so parameters never affect the caller's rebuild flag.
		/// Parameter items that are not a CommonVariable, Formula or IfVariable are skipped.
		/// </summary>
		void LoadParameters(VariableBase variableBase)
		{
			foreach (ParameterItemBase parameterItem in variableBase.Parameters)
			{
				var commonVariable = parameterItem as CommonVariable;
				if (commonVariable != null)
				{
					LoadDataColumn(commonVariable);
				}
				else
				{
					var parsedFormula = parameterItem as Formula;
					if (parsedFormula != null)
					{
						LoadDataColumns(parsedFormula);
					}
					else
					{
						var ifVariable = parameterItem as IfVariable;
						if (ifVariable != null)
						{
							LoadParameters(ifVariable);
						}
					}
				}
			}
		}

		/// <summary>
		/// The left operand is checked first, so when both operands are errors or "(Unassigned)"
		/// the left one is returned. Comparisons go through CompareDisplayStrings. Operators other
		/// than "+" and the six comparisons produce a FormatError built from a localized message
		/// naming both operands and the operator.
		/// </summary>
		object OperateOnStrings(Operator o,string left,string right)
		{
			if (StringOrdinal.StartsWith(left,"#") || left == "(Unassigned)")
				return left;
			if (StringOrdinal.StartsWith(right,"#") || right == "(Unassigned)")
				return right;

			switch (o.OperatorString)
			{
				case "+":
					return left + right;

				case "=":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) == 0);
				case "<>":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) != 0);
				case "<":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) < 0);
				case ">":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) > 0);
				case "<=":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) <= 0);
				case ">=":
					return BooleanReturnValue.GetBooleanReturnValue(CompareDisplayStrings(left,right) >= 0);

				default:
					string errorFormat = VariableStrings.ErrorFormat_Left_Operator_Right_CannotEvaluate(LanguageInfo);
					return new FormatError(StringFormatter.Format(errorFormat,left,o.OperatorString,right));
			}
		}

		internal string[] MonthNames
		{
			get { return DateTimeFormatInfo.GetInstance(FormatProvider).MonthNames; }
		}

		internal string FormatToString(decimal value,string format)
		{
			return value.ToString(format,FormatProvider);
		}

		/// <summary>
		/// An empty or null format throws ParameterNotSupportedException naming the Format
		/// parameter, before the output format manager is consulted.
		/// </summary>
		internal string GetNumberFormatPattern([NotNull] string outputFormat,[NotNull] DecimalStringVariable decimalStringVariable)
		{
			if (String.IsNullOrEmpty(outputFormat))
				throw new ParameterNotSupportedException(decimalStringVariable,VariableStrings.ParameterName_Format);
			return Data.OutputFormatManager.GetNumberFormatPattern(FormatProvider,outputFormat);
		}

		/// <summary>
		/// Same rule as GetNumberFormatPattern, but resolving a date pattern.
		/// </summary>
		internal string GetDateFormatPattern([NotNull] string outputFormat,[NotNull] DateFunctionVariable dateFunctionVariable)
		{
			if (String.IsNullOrEmpty(outputFormat))
				throw new ParameterNotSupportedException(dateFunctionVariable,VariableStrings.ParameterName_Format);
			return Data.OutputFormatManager.GetDateFormatPattern(FormatProvider,outputFormat);
		}

		internal string FormatToString(DateTime value,DataEnumerations.OutputFormatDate outputFormatDate)
		{
			return FormatToStringStatic(value,outputFormatDate,FormatProvider);
		}

		/// <summary>
		/// Static so callers without an engine can format with their own provider; the enum value
		/// is converted to a pattern first.
		/// </summary>
		public static string FormatToStringStatic(DateTime value,DataEnumerations.OutputFormatDate outputFormatDate,IFormatProvider formatProvider)
		{
			string pattern = DataEnumerations.OutputFormatDates.GetConvertedDatePattern(outputFormatDate,formatProvider);
			return value.ToString(pattern,formatProvider);
		}

		internal string FormatToString(DateTime value,string format)
		{
			return value.ToString(format,FormatProvider);
		}

		internal DateTime ConvertToDateTime(object value)
		{
			return Convert.ToDateTime(value,FormatProvider);
		}

		internal ChildTableLink FirmHashChildTableLink
		{
			get { return m_firmHashChildTableLink; }
		}

		internal ChildTableLink LoggedInStaffChildTableLink
		{
			get { return m_loggedInStaffChildTableLink; }
		}

		/// <summary>
		/// When context is null the freshly queried DataSet becomes the context. Otherwise the firm
		/// tables are merged into the caller's DataSet, which is modified in place and returned.
		/// </summary>
		static DataSet BuildContext(IDataService dataService,DataSet context)
		{
			DataSet firmData = dataService.QueryTables(new[] {"Firm","Firm_Date"},new[] {Entities.Firm,Entities.FirmDate});
			ValidateFirmData(dataService,firmData,"Firm");
			ValidateFirmData(dataService,firmData,"Firm_Date");
			if (context == null)
				return firmData;

			// Merge the firmData into the context
			context.Merge(firmData);
			return context;
		}

		/// <summary>
		/// A missing table throws one error and a row count rule throws another. Firm must have
		/// exactly one row, and Firm_Date at least one. For example, two Firm rows or zero
		/// Firm_Date rows both throw the missing-data error.
		/// </summary>
		static void ValidateFirmData(IDataService dataService,DataSet firmData,string tableName)
		{
			DataTable dataTable = firmData.Tables[tableName];
			if (dataTable == null)
			{
				throw new InvalidOperationException(StringFormatter.Format(VariableStrings.ErrorFormat_Table_FirmDataMissingTable(dataService.LanguageProvider.Language),tableName));
			}
			if ((tableName == "Firm" && dataTable.Rows.Count != 1) || (dataTable.Rows.Count == 0))
			{
				throw new InvalidOperationException(StringFormatter.Format(VariableStrings.ErrorFormat_Table_FirmDataMissingData(dataService.LanguageProvider.Language),tableName));
			}
		}
	}

	/// <summary>
	/// Holds at most one TextWithFormulas at a time, created by Initialize, replaced by Reset and
	/// released by Dispose.
	/// </summary>
	public sealed class TextWithFormulasUtility : IDisposable
	{
		readonly PracticeFormulaEngine m_practiceFormulaEngine;
		TextWithFormulas m_textWithFormulas;
		bool m_isDisposed;
		bool m_isDisposing;

		/// <summary>
		/// The cast throws if the engine is any CommonFormulaEngine other than a
		/// PracticeFormulaEngine.
		/// </summary>
		internal TextWithFormulasUtility([NotNull] CommonFormulaEngine commonFormulaEngine)
		{
			m_practiceFormulaEngine = (PracticeFormulaEngine) commonFormulaEngine;
		}

		/// <summary>
		/// m_isDisposing stops re-entrant calls. IsInitialized is called while m_isDisposed is
		/// still false, so it does not throw here. The finally block marks the object disposed even
		/// if the inner Dispose throws.
		/// </summary>
		public void Dispose()
		{
			if (m_isDisposed || m_isDisposing)
			{
				return;
			}
			try
			{
				m_isDisposing = true;
				if (IsInitialized())
				{
					m_textWithFormulas.Dispose();
					m_textWithFormulas = null;
				}
			}
			finally
			{
				m_isDisposed = true;
				m_isDisposing = false;
			}
		}

		/// <summary>
		/// Because this throws after disposal, Initialize, Reset, Validate and every member that
		/// calls them also throw ObjectDisposedException.
		/// </summary>
		internal bool IsInitialized()
		{
			if (m_isDisposed)
			{
				throw new ObjectDisposedException(null);
			}
			return m_textWithFormulas != null;
		}

		/// <summary>
		/// Does nothing when already initialized; Reset is the way to replace the text.
		/// </summary>
		internal void Initialize(string formula)
		{
			if (!IsInitialized())
				m_textWithFormulas = new TextWithFormulas(formula,m_practiceFormulaEngine);
		}

		internal void Initialize([NotNull] DecimalVariable decimalVariable,[NotNull] ParameterItemBase parameter,[NotNull] string parameterName)
		{
			InitializeForNumericParameter(decimalVariable,parameter,parameterName);
		}

		internal void Initialize([NotNull] DecimalStringVariable decimalStringVariable,[NotNull] ParameterItemBase parameter,[NotNull] string parameterName)
		{
			InitializeForNumericParameter(decimalStringVariable,parameter,parameterName);
		}

		/// <summary>
		/// Numeric custom fields, If variables and practice formulas are wrapped in brackets and
		/// parsed as a formula. Otherwise a parameter name longer than one character throws
		/// ParameterNotSupportedException, and a one-character name throws the not-numeric error.
		/// </summary>
		void InitializeForNumericParameter([NotNull] PracticeVariable practiceVariable,[NotNull] ParameterItemBase parameter,[NotNull] string parameterName)
		{
			if (!(practiceVariable is DecimalVariable) && !(practiceVariable is DecimalStringVariable))
				throw new InvalidOperationException();
			if (CustomFieldValueVariable.IsNumericDataType(parameter) || parameter is IfVariable || parameter is PracticeFormula)
			{
				Initialize('['+parameter.StringRepresentation+']');
				return;
			}
			if (parameterName.Length > 1)
			{
				// Parameter was not indexed
				throw new ParameterNotSupportedException(practiceVariable,parameterName);
			}
			throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Parameter_NotNumeric,practiceVariable,parameterName,null);
		}

		/// <summary>
		/// Disposes any existing text before creating the new one, since Initialize alone would
		/// keep the old text.
		/// </summary>
		internal void Reset(string formula)
		{
			if (IsInitialized())
			{
				m_textWithFormulas.Dispose();
				m_textWithFormulas = null;
			}
			Initialize(formula);
		}

		internal void LoadDataColumns()
		{
			Validate();
			Formula formula = CommonVariable.GetSingleFormula(m_textWithFormulas,m_practiceFormulaEngine.LanguageInfo);
			m_practiceFormulaEngine.LoadDataColumns(formula);
		}

		/// <summary>
		/// Requires a fresh utility and throws if one is already initialized. The formula is
		/// flagged before LoadDataColumns so the final column is loaded without an alias, and the
		/// result may be null.
		/// </summary>
		[CanBeNull]
		internal string GetDataColumnExpression([NotNull] IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters decimalVariable,[NotNull] ParameterItemBase parameter,[NotNull] string parameterName)
		{
			if (IsInitialized())
				throw new InvalidOperationException(VariableStrings.ErrorMessage_ObjectAlreadyInitialized(decimalVariable.DecimalVariable.LanguageInfo));
			Initialize(decimalVariable.DecimalVariable,parameter,parameterName);
			var practiceFormula = (PracticeFormula) CommonVariable.GetSingleFormula(m_textWithFormulas,m_practiceFormulaEngine.LanguageInfo);
			practiceFormula.IsDecimalVariableBuildingDataColumnExpressionWithFormulaParameters = true;
			m_practiceFormulaEngine.LoadDataColumns(practiceFormula);
			return practiceFormula.GetDataColumnExpression(decimalVariable);
		}

		internal object InvalidateAndEvaluate()
		{
			return InvalidateAndEvaluate(new ForceRecalculateReason());
		}

		/// <summary>
		/// Invalidating with the reason discards any cached value, so EvaluateText recomputes. The
		/// parameterless overload uses ForceRecalculateReason.
		/// </summary>
		internal object InvalidateAndEvaluate(RecalculationReasonBase reason)
		{
			Validate();
			m_textWithFormulas.InvalidateValue(reason);
			return m_practiceFormulaEngine.EvaluateText(m_textWithFormulas);
		}

		/// <summary>
		/// Parses into a temporary TextWithFormulas, disposed once the single parsed item has been
		/// taken from it.
		/// </summary>
		internal static object GetSingleParsedFormula(string formula,FormulaEngine formulaEngine)
		{
			using (var twf = new TextWithFormulas(formula,formulaEngine))
			{
				return CommonVariable.GetSingleParsedFormula(twf,formulaEngine.LanguageInfo);
			}
		}

		internal object SingleParsedFormula
		{
			get
			{
				Validate();
				return CommonVariable.GetSingleParsedFormula(m_textWithFormulas,m_practiceFormulaEngine.LanguageInfo);
			}
		}

		void Validate()
		{
			if (!IsInitialized())
				throw new InvalidOperationException(VariableStrings.ErrorMessage_ObjectNeverInitialized(m_practiceFormulaEngine.LanguageInfo));
		}
	}
}

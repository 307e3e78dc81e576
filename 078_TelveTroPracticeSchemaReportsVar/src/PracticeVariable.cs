// Stand-in for the missing PracticeVariable: the base of this part's variables, written from their calls.
using System;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	public abstract class PracticeVariable : CommonVariable
	{
		protected PracticeVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		public PracticeFormulaEngine PracticeFormulaEngine => (PracticeFormulaEngine)CommonFormulaEngine;

		/// <summary>The row, lower and upper date (and optional open date) parameters of a date-range variable.</summary>
		internal class RowVariableAndDateParameters
		{
			internal RowVariable _rowVariable;
			internal DateTime _lowerDate;
			internal DateTime _upperDate;
			internal DateTime? _openDate;
		}

		#region Parameters

		internal string SingleParameterRowVariableText => GetSingleParameterRowVariable(this).StringRepresentation;

		internal string SingleParameterStringParameterText => (Parameters.Length == 1 ? Parameters[0] as StringParameter : null)?.Text ?? throw new ParameterNotSupportedException(this);

		internal StringVariable SingleParameterStringVariable => (Parameters.Length == 1 ? Parameters[0] as StringVariable : null) ?? throw new ParameterNotSupportedException(this);

		internal static RowVariable GetSingleParameterRowVariable(VariableBase variable)
		{
			return (variable.Parameters.Length == 1 ? variable.Parameters[0] as RowVariable : null) ?? throw new ParameterNotSupportedException(variable);
		}

		internal static void GetRowAndDateVariable(VariableBase variable, out RowVariable rowVariable, out DateVariable dateVariable)
		{
			rowVariable = variable.Parameters.Length == 2 ? variable.Parameters[0] as RowVariable : null;
			dateVariable = variable.Parameters.Length == 2 ? variable.Parameters[1] as DateVariable : null;
			if (rowVariable == null || dateVariable == null)
				throw new ParameterNotSupportedException(variable);
		}

		/// <summary>Reads (row, lower date, upper date[, open date]); with <paramref name="openDateDefaultsToUpperDate"/> a missing open date is the upper date.</summary>
		internal RowVariableAndDateParameters GetRowVariableAndDateParameters(bool openDateDefaultsToUpperDate)
		{
			if (Parameters.Length < 3 || Parameters.Length > 4 || !(Parameters[0] is RowVariable rowVariable))
				throw new ParameterNotSupportedException(this);
			var result = new RowVariableAndDateParameters
			{
				_rowVariable = rowVariable,
				_lowerDate = GetDateConstant(1, VariableStrings.ParameterName_LowerDate),
				_upperDate = GetDateConstant(2, VariableStrings.ParameterName_UpperDate)
			};
			if (Parameters.Length == 4)
				result._openDate = GetDateConstant(3, VariableStrings.ParameterName_EntryType_OpenDate);
			else if (openDateDefaultsToUpperDate)
				result._openDate = result._upperDate;
			return result;
		}

		private DateTime GetDateConstant(int index, Func<CultureInfo, string> getParameterName)
		{
			var dateVariable = Parameters[index] as DateVariable ?? throw new ParameterNotSupportedException(this, getParameterName);
			return dateVariable.ConvertToDateTimeConstant(getParameterName);
		}

		/// <summary>Returns the parameter at <paramref name="index"/> when it yields a date, else throws.</summary>
		internal PracticeVariable GetParameterValidatedAsDateDataType(int index)
		{
			var parameter = index < Parameters.Length ? Parameters[index] as PracticeVariable : null;
			if (parameter == null || PracticeFormula.GetItemDataType(parameter) != CustomFormulaDataType.Date)
				throw new ParameterNotSupportedException(this, InvariantCulture.ToString(index));
			return parameter;
		}

		/// <summary>The key of the enumeration member named by <paramref name="value"/> (case and spaces ignored).</summary>
		internal static int GetTypeKeyFromEnumValue<TEnum>(CommonVariable variable, string value) where TEnum : struct
		{
			if (value != null && Enum.TryParse(value.Replace(" ", string.Empty), true, out TEnum result) && Enum.IsDefined(typeof(TEnum), result))
				return Convert.ToInt32(result, CultureInfo.InvariantCulture);
			throw GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Parameter_Value_IsInvalid, variable, "1", value);
		}

		internal void ValidateParameterAsConstant(string parameterName)
		{
			// A constant has no data column of its own: its value is known before the query runs.
			if (Parameters.Any(p => !(p is StringParameter) && !(p is StringInQuotes) && !(p is Value)))
				throw new ParameterNotSupportedException(this, parameterName);
		}

		/// <summary>The old form took a string variable where a row variable now goes.</summary>
		internal void CheckForObsoleteVersionWithStringVariable()
		{
			if (Parameters.Length > 0 && Parameters[0] is StringVariable)
				throw GetNotSupportedException(VariableStrings.ErrorFormat_Variable_ParameterObsoleteStringVariable, this, "1", Parameters[0].StringRepresentation);
		}

		internal string InvoiceStatementClientKeyParameterValue => GetFormulaEngineParameterValue("invoice_statement_client_KEY");

		#endregion

		#region Names

		internal bool VariableNameStartsWith(string text) => VariableName.StartsWith(text, StringComparison.Ordinal);

		internal bool VariableNameEndsWith(string text) => VariableName.EndsWith(text, StringComparison.Ordinal);

		/// <summary>
		/// The lower-cased name without a leading or trailing text: "Ledger Entry Normal Posted Amount" less
		/// "Ledger Entry Normal " gives "posted amount"; "Schedule Entry Duration Hours" less " Hours" gives
		/// "schedule entry duration", the column schedule_entry_duration.
		/// </summary>
		internal string VariableNameStripToLower(string text)
		{
			string name = VariableName;
			if (VariableNameStartsWith(text))
				name = name.Substring(text.Length);
			else if (VariableNameEndsWith(text))
				name = name.Substring(0, name.Length - text.Length);
			return InvariantCulture.ToLower(name);
		}

		#endregion

		#region SQL

		internal static string FormatSqlDate(DateTime date)
		{
			return "'" + date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyyMMdd" : "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}

		internal static string FormatAliasDate(DateTime date)
		{
			return "_" + date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyyMMdd" : "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		internal string GetStringForSql(Func<CultureInfo, string> getText) => PracticeFormula.GetStringForSql(getText(LanguageInfo));

		internal string EscapeForSql(Func<CultureInfo, string> getText) => StringTools.EscapeForSql(getText(LanguageInfo));

		internal string ConvertIntegerToStringInvariant(string dataColumnExpression)
		{
			return StringFormatter.Format("convert(nvarchar(20), {0})", dataColumnExpression);
		}

		protected string GetDataColumnExpression(string variableFormat, params object[] args)
		{
			// Overloads in a derived class are chosen first, so a plain variable text lands here too.
			return base.GetDataColumnExpression(args.Length == 0 ? variableFormat : string.Format(CultureInfo.InvariantCulture, variableFormat, args));
		}

		/// <summary>The expression without the coalesce default its database variable may add.</summary>
		protected string GetDataColumnExpressionWithoutCoalesce(string variableFormat, params object[] args)
		{
			using (var twf = new TextWithFormulas(args.Length == 0 ? variableFormat : string.Format(CultureInfo.InvariantCulture, variableFormat, args), new GeneralFormat(), FormulaEngine))
			{
				var variable = (PracticeVariable)GetSingleParsedFormula(twf, LanguageInfo);
				variable.IgnoreCoalesceDefault();
				variable.BuildDataColumnExpressionForced(new System.Collections.Generic.Dictionary<string, string>());
				return variable.DataColumnExpression;
			}
		}

		/// <summary>Activity method 1 is time: gives <paramref name="whenTime"/> for time entries, <paramref name="whenExpense"/> otherwise.</summary>
		protected string GetSheetEntryIsTimeCaseWhen(string sheetEntryRowVariableText, string whenTime, string whenExpense)
		{
			return StringFormatter.Format("(case when {0} = 1 then {1} else {2} end)"
				, GetDataColumnExpression("[Sheet Entry activity  activity method KEY({0})]", sheetEntryRowVariableText)
				, whenTime
				, whenExpense);
		}

		#endregion

		#region Recalculation and errors

		internal static bool ShouldRecalculate(RecalculationReasonBase reason, ParameterItemBase[] parameters)
		{
			return parameters.Any(p => p.ShouldRecalculate(reason));
		}

		/// <summary>A value read from the data row changes with the row; otherwise the parameters decide.</summary>
		protected bool ShouldRecalculatePerDataColumnExpression(RecalculationReasonBase reason)
		{
			if (reason is CurrentRowChangedReason && !string.IsNullOrEmpty(DataColumnExpression))
				return true;
			return ShouldRecalculate(reason, Parameters);
		}

		/// <summary>{0} is the variable in brackets; the arguments follow (texts are looked up in the variable's language).</summary>
		internal static NotSupportedException GetNotSupportedException(Func<CultureInfo, string> getFormat, VariableBase variable, params object[] args)
		{
			var values = new object[] { "[" + variable.VariableName + "]" }
				.Concat((args == null || args.Length == 0 ? new object[] { variable.StringRepresentation } : args)
					.Select(a => a is Func<CultureInfo, string> getText ? getText(variable.LanguageInfo) : a))
				.ToArray();
			return new NotSupportedException(string.Format(CultureInfo.InvariantCulture, getFormat(variable.LanguageInfo), values));
		}

		#endregion
	}
}

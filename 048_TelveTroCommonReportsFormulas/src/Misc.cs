/*
 * Defines the formula engine's serializable exceptions, the #REF! error value, and a child-table
 * link that builds a query from date ranges and column expressions. Each exception carries extra
 * context, such as a variable name, an error code, formula text, logic parameter text or parameter
 * snapshots. Where it carries such fields, GetObjectData writes them under fixed keys and the
 * private or protected serialization constructor reads the same keys back, so the two must change
 * together. MultiDateRangeChildTableLink collects formatted dates and aliased column expressions,
 * then puts them into the ##COLUMNS## and ##DATEARRAY## placeholders of TableSelect.
 */
namespace TelveTro.Common.Reports.Formulas
{
    using System;
    using System.Collections;
    using System.Data.SqlTypes;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using TelveTro.Common;

    /// <summary>
    /// This exception is used when the Formula Engine.  It signifies that a variable name is defined with a different
    /// type than it was previously defined with.
    /// </summary>
    [Serializable]
    public sealed class InvalidVariableDefinitionException : ApplicationException
    {
        #region Properties
        /// <summary>
        /// Gets the name of the variable that was incorrectly defined.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the error code that indicates how the variable was incorrectly defined.
        /// </summary>
        public InvalidVariableDefinitionErrorCode ErrorCode { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the full constructor with the untranslated DoNotTranslate message and no inner
        /// exception.
        /// </summary>
        public InvalidVariableDefinitionException(string variableName, InvalidVariableDefinitionErrorCode errorCode)
            : this(variableName, errorCode, DoNotTranslate.ErrorMessage_InvalidVariableDefinition, null)
        {
            // Don't translate this error message because we prevent it from occurring.
        }

        public InvalidVariableDefinitionException(string variableName, InvalidVariableDefinitionErrorCode errorCode, string message,
            Exception innerException = null)
            : base(message, innerException)
        {
            this.VariableName = variableName;
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Reads the "VariableName" and "ErrorCode" keys that GetObjectData writes. Renaming a key
        /// on one side only breaks deserialization.
        /// </summary>
        private InvalidVariableDefinitionException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            this.VariableName = info.GetString("VariableName");
            // The error code is read back as a boxed enum through GetValue with its enum type,
            // then cast.
            this.ErrorCode =
                (InvalidVariableDefinitionErrorCode)info.GetValue("ErrorCode", typeof(InvalidVariableDefinitionErrorCode));
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Base data is written first, then the two extra fields, under the keys the serialization
        /// constructor expects.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("VariableName", this.VariableName);
            info.AddValue("ErrorCode", this.ErrorCode);
        }
        #endregion
    }

    /// <summary>
    /// This exception is returned when a formula is invalid.
    /// </summary>
    [Serializable]
    public sealed class InvalidFormulaException : FormulaErrorException
    {
        #region Properties
        /// <summary>
        /// Gets the formula that is invalid.
        /// </summary>
        public string Formula { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The message is localized from languageInfo, and there is no inner exception.
        /// </summary>
        public InvalidFormulaException(string formula, FormulaErrorBase formulaError, System.Globalization.CultureInfo languageInfo)
            : this(formula, formulaError, FormulaStrings.ErrorMessage_InvalidFormula(languageInfo), null)
        {
        }

        /// <summary>
        /// This internal shortcut uses a new FormatError as the error value, with a caller-supplied
        /// message.
        /// </summary>
        internal InvalidFormulaException(string formula, string message)
            : this(formula, new FormatError(), message, null)
        {
        }

        public InvalidFormulaException(string formula, FormulaErrorBase formulaError, string message,
            Exception innerException = null)
            : base(formulaError, message, innerException)
        {
            this.Formula = formula;
        }

        private InvalidFormulaException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Adds no fields of its own and only delegates to the base class.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion
    }

    /// <summary>
    /// This exception is returned when there is a problem with using a parameter in a variable.
    /// </summary>
    [Serializable]
    public class InvalidParameterException : FormulaErrorException
    {
        #region Constructors
        /// <summary>
        /// Not sealed, and its serialization constructor is protected, so
        /// InvalidLogicParameterException can derive from it and chain to it.
        /// </summary>
        public InvalidParameterException(FormulaErrorBase formulaError, string message,
            Exception innerException = null)
            : base(formulaError, message, innerException)
        {
        }

        protected InvalidParameterException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
        #endregion

        #region Serialization
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion
    }

    /// <summary>
    /// This exception is returned when an invalid logic parameter is passed to a variable.
    /// </summary>
    [Serializable()]
    public sealed class InvalidLogicParameterException : InvalidParameterException
    {
        #region Properties
        public string LogicParameterString { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The message is localized from languageInfo. The error value is set by the chained
        /// constructor.
        /// </summary>
        public InvalidLogicParameterException(string logicParameterString, System.Globalization.CultureInfo languageInfo)
            : this(logicParameterString, FormulaStrings.ErrorMessage_InvalidLogicParameter(languageInfo))
        {
        }

        /// <summary>
        /// The error value is always a new FormatError, whatever message is given.
        /// </summary>
        public InvalidLogicParameterException(string logicParameterString, string message, Exception innerException = null)
            : base(new FormatError(), message, innerException)
        {
            this.LogicParameterString = logicParameterString;
        }

        private InvalidLogicParameterException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // Reads back the key that GetObjectData writes below.
            this.LogicParameterString = info.GetString("LogicParameterString");
        }
        #endregion

        #region Serialization
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("LogicParameterString", this.LogicParameterString);
        }
        #endregion
    }

    /// <summary>
    /// This exception is returned when an invalid variable name is used, or if there is an incorrect number of 
    /// parameters passed to a variable.
    /// </summary>
    [Serializable()]
    public sealed class InvalidVariableException : FormulaErrorException
    {
        #region Properties
        /// <summary>
        /// Gets the name of the variable that was called.
        /// </summary>
        public string VariableName { get; private set; }
        /// <summary>
        /// Gets an array of ParameterInfo objects that were passed to the variable.
        /// </summary>
        public ParameterInfo[] Parameters { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// This internal constructor supplies a new FormatError as the error value.
        /// </summary>
        internal InvalidVariableException(string variableName, ParameterItemBase[] parameters, string message) :
            this(variableName, parameters, new FormatError(), message)
        {
        }

        public InvalidVariableException(string variableName, ParameterItemBase[] parameters, FormulaErrorBase formulaError, string message, Exception innerException = null)
            : base(formulaError, message, innerException)
        {
            this.VariableName = variableName;

            // The parameters are kept as ParameterInfo snapshots that hold a class name and a
            // string form, not as live items. A null array gives an empty Parameters array, and a
            // null element makes the ParameterInfo constructor throw ArgumentNullException.
            var parameterInfos = new ArrayList();
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    parameterInfos.Add(new ParameterInfo(parameter));
                }
            }
            this.Parameters = (ParameterInfo[])parameterInfos.ToArray(typeof(ParameterInfo));
        }

        private InvalidVariableException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            this.VariableName = info.GetString("VariableName");

            var parameterInfos = new ArrayList();
            // The count is read first from "NumParameters", then each item from its indexed key.
            // For two parameters, those keys are "ParameterInfo_0_" and "ParameterInfo_1_".
            var numParams = info.GetInt32("NumParameters");
            for (var i = 0; i < numParams; i = checked(i + 1))
            {
                parameterInfos.Add(info.GetValue(InvariantCulture.Format("ParameterInfo_{0}_", i), typeof(ParameterInfo)));
            }
            this.Parameters = (ParameterInfo[])parameterInfos.ToArray(typeof(ParameterInfo));
        }
        #endregion

        #region Serialization
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("VariableName", this.VariableName);

            // Parameters is never null after either constructor, so Length can be read directly.
            // The count key and the indexed keys must match what the serialization constructor
            // reads.
            info.AddValue("NumParameters", this.Parameters.Length);
            for (var i = 0; i < this.Parameters.Length; i = checked(i + 1))
            {
                info.AddValue(InvariantCulture.Format("ParameterInfo_{0}_", i), this.Parameters[i]);
            }
        }
        #endregion
    }

    /// <summary>
    /// This class is returned when a possibly invalid reference is requested.  If the 
    /// referenced item does not exist, a reference error is returned.
    /// </summary>
    [FormulaErrorAttribute(ErrorString, typeof(InvalidReferenceError))]
    public class InvalidReferenceError : FormulaErrorBase
    {
        #region Class variables
        /// <summary>
        /// This is the error text shown in formulas, and the FormulaErrorAttribute on this class
        /// also uses it.
        /// </summary>
        public const string ErrorString = "#REF!";
        #endregion

        #region Constructors
        public InvalidReferenceError()
        {
        }

        public InvalidReferenceError(string errorMessage) : base(errorMessage)
        {
        }
        #endregion
    }

    /// <summary>
    /// Collects date bounds and column expressions, then builds a query by putting them into the
    /// placeholders of TableSelect.
    /// </summary>
    public class MultiDateRangeChildTableLink : ChildTableLink
    {
        /// <summary>
        /// _dates holds formatted date strings added two at a time, start then end. _columns maps
        /// each column alias to one expression.
        /// </summary>
        private readonly ArrayList _dates;
        private readonly Hashtable _columns;

        public MultiDateRangeChildTableLink()
        {
            _dates = new ArrayList();
            _columns = new Hashtable();
        }

        public void AddDateRange(DateTime fromDate, DateTime toDate)
        {
            // Dates are formatted as invariant yyyy-MM-dd strings, so the query text does not
            // depend on culture.
            _dates.AddRange(new[]
            {
                InvariantCulture.Format("{0:yyyy-MM-dd}", fromDate),
                InvariantCulture.Format("{0:yyyy-MM-dd}", toDate)
            });
        }

        public void AddColumnExpression(string columnAlias, string columnExpression)
        {
            // The Hashtable indexer returns null for a missing alias. Adding the same alias again
            // with the same expression does nothing, and a different expression throws
            // ArgumentException.
            var currentColumnExpression = _columns[columnAlias];
            if (currentColumnExpression == null)
            {
                _columns.Add(columnAlias, columnExpression);
            }
            else if (InvariantCulture.ToString(currentColumnExpression) != columnExpression)
            {
                throw new ArgumentException(StringFormatter.Format(DoNotTranslate.ErrorFormat_ColumnAssignedMultipleSources, columnAlias));
            }
        }

        public string BuildMultiDateRangeQuery()
        {
            // Both placeholders are replaced in the same string, columns first and then the date
            // list.
            return TableSelect.Replace("##COLUMNS##", BuildColumns()).Replace("##DATEARRAY##", BuildDateArrayString());
        }

        /// <summary>
        /// Joins the distinct dates with semicolons. A date already found anywhere in the result is
        /// skipped. Dates D1, D2, D2, D3 build ";D1;D2;D3", and the leading separator is removed to
        /// give "D1;D2;D3".
        /// </summary>
        private string BuildDateArrayString()
        {
            var result = string.Empty;
            foreach (string date in _dates)
            {
                if (!StringOrdinal.Contains(result, date))
                {
                    result = result + ";" + date;
                }
            }

            // With no dates the result stays empty, and Substring(1) would throw on it, so the
            // empty string is returned here.
            if (result.Length == 0)
            {
                return result;
            }

            return result.Substring(1);
        }

        private string BuildColumns()
        {
            var result = string.Empty;
            foreach (DictionaryEntry column in _columns)
            {
                // Each column becomes ", expression as alias", so a non-empty result starts with a
                // comma and no columns give an empty string. Hashtable order is not insertion
                // order, so the column order in the query can differ from the order of the calls.
                result += InvariantCulture.Format(", {0} as {1}", column.Value, column.Key);
            }

            return result;
        }
    }
}

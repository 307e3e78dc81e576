namespace TelveTro.Common.Reports.Formulas
{
    using System;
    using System.Data.SqlTypes;
    using System.Globalization;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Reports;

    /// <summary>
    /// Base class for all items that can be used as a parameter in a formula.
    /// </summary>
    public abstract class ParameterItemBase : FormulaItemBase
    {
        protected ParameterItemBase()
        {
        }
    }

    /// <summary>
    /// This class defines a logical operator element in a formula.
    /// </summary>
    public class LogicParameter : ParameterItemBase
    {
        #region Properties
        /// <summary>
        /// Gets the logical operator used in this parameter info.
        /// </summary>
        public LogicalOperator LogicalOperator { get; private set; }

        public override string StringRepresentation
        {
            get
            {
                // An operator value outside And and Or yields an empty string rather than
                // throwing.
                switch (this.LogicalOperator)
                {
                    case LogicalOperator.And:
                        return "AND";
                    case LogicalOperator.Or:
                        return "OR";
                    default:
                        return string.Empty;
                }
            }
        }

        #endregion

        #region Constructors

        public LogicParameter(LogicalOperator logicalOperator)
        {
            this.LogicalOperator = logicalOperator;
        }

        /// <summary>
        /// Creates a new logic parameter from its text ("AND" or "OR").
        /// </summary>
        public LogicParameter(string text, CultureInfo languageInfo)
        {
            // StringIsValid screens the text first, so Enum.Parse only sees words that name a
            // member; whitespace and case are tolerated on both paths.
            if (StringIsValid(text))
            {
                try
                {
                    this.LogicalOperator = (LogicalOperator)Enum.Parse(typeof(LogicalOperator), text, true);
                }
                catch (FormatException)
                {
                    // Enum.Parse signals bad input with ArgumentException rather than
                    // FormatException, so this handler is not what rejects invalid text; the
                    // StringIsValid check above does that.
                    throw new InvalidLogicParameterException(text, languageInfo);
                }
            }
            else
            {
                throw new InvalidLogicParameterException(text, languageInfo);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false for null; otherwise compares case-insensitively after trimming, so " and "
        /// is accepted.
        /// </summary>
        public static bool StringIsValid(string text)
        {
            if (text == null) return false;

            var normalizedString = text.ToUpperInvariant().Trim();
            return normalizedString == "AND" || normalizedString == "OR";
        }

        #endregion
    }
}

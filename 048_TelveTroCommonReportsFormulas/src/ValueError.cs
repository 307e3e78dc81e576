using System;

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Represents a formula error that occurs when incorrect data types are used.
    /// </summary>
    [FormulaError("#VALUE!", typeof(ValueError))]
    public class ValueError : FormulaErrorBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueError"/> class.
        /// </summary>
        public ValueError() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueError"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public ValueError(String errorMessage)
            : base(errorMessage) { }
    }
}

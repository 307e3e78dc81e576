namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Binary logical operators using truth tables,
    /// ordered by operator precedence (note: this is reversed order!).
    /// </summary>
    /// <remarks>
    /// Bitwise operators like | and &amp; are not supported!
    /// </remarks>
    public enum LogicalOperator : int
    {
        /// <summary>
        /// Short-circuit AND: If the first operand returns false then the second operand is not evaluated at all, otherwise the second operand is evaluated.
        /// </summary>
        And = 0,

        /// <summary>
        /// Short-circuit OR: If the first operand returns true then the second operand is not evaluated at all, otherwise the second operand is evaluated.
        /// </summary>
        /// <remarks>
        /// This is a Short-Circuit OR operator! It **does not** support the OR bitwise operator. Bitwise operations are not supported by this interpreter.
        /// </remarks>
        Or,
    }
}

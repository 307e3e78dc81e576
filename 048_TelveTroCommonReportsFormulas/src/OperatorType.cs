namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Broad category of an operator; logical operators use the separate LogicalOperator enum for
    /// And and Or.
    /// </summary>
    public enum OperatorType : int
    {
        /// <summary>
        /// Arithmetic operators represent common mathematical expressions.
        /// </summary>
        Arithmetic = 0,

        /// <summary>
        /// Comparison operators are binary operators that allow for comparing two values.
        /// </summary>
        Comparison,

        /// <summary>
        /// Logical operators support combining the Boolean values True and False using logical AND and OR operators.
        /// </summary>
        Logic
    }
}

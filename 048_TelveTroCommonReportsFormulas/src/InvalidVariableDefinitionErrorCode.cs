namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Error code indicating why a variable
    /// cannot be defined 
    /// </summary>
    public enum InvalidVariableDefinitionErrorCode : int
    {
        /// <summary>
        /// Variable name is too short
        /// </summary>
        TooShort = 0,

        /// <summary>
        /// Variable name contains invalid character
        /// </summary>
        InvalidCharacter = 1,

        /// <summary>
        /// Variable name must start with 
        /// an underscore ('_') or a letter 
        /// </summary>
        MustStartWithLetterOrUnderscore = 2,

        /// <summary>
        /// Format of variable name is similar to the format of a formula container reference
        /// </summary>
        FormulaContainerReferenceFormat = 3,

        /// <summary>
        /// Variable name contains a binary (comparison or logical) or unary operator
        /// </summary>
        ContainsOperator = 4,

        /// <summary>
        /// Variable name contains a formula error
        /// </summary>
        ContainsFormulaError = 5,
        
        /// <summary>
        /// Variable name is already defined in the formula as fixed variable or formula container name
        /// or as user defined variable
        /// </summary>
        SameNameAsExistingVariable = 6,

        /// <summary>
        /// Variable name is reserved keyword for defining fixed variables and formula containers
        /// </summary>
        ReservedKeyword = 7,
    }
}

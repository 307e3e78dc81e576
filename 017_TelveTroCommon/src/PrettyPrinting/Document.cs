namespace TelveTro.Common.PrettyPrinting
{
    /// <summary>
    /// Used to denote indendation levels in formatting.
    /// </summary>
	public enum IndentationKind
	{
        /// <summary>
        /// Block identation kind.
        /// </summary>
		Block, 
        /// <summary>
        /// Current indentation kind.
        /// </summary>
        Current
    };

    /// <summary>
    /// Used to denote newline formatting.
    /// </summary>
	public enum NewlineKind
	{
        /// <summary>
        /// Linear Newline Kind.
        /// </summary>
		Linear,
        /// <summary>
        /// Miser Newline Kind.
        /// </summary>
		Miser,
        /// <summary>
        /// Fill Newline Kind.
        /// </summary>
		Fill,
        /// <summary>
        /// Mandatory Newline Kind.
        /// </summary>
		Mandatory
    };
}

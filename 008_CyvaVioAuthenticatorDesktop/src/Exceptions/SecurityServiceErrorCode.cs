namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// The first member is 0, so an unassigned code reads as ARGUMENT_REQUIRED, not UNKNOWN.
    /// </summary>
    public enum SecurityServiceErrorCode
    {
        /// <summary>
        /// Required; must be part of the actual call
        /// </summary>
        ARGUMENT_REQUIRED,
        /// <summary>
        /// Is present, but is not of proper format (pattern, size, non-white space, etc)
        /// </summary>
        INVALID_FORMAT,
        /// <summary>
        /// Component/function not responsive
        /// </summary>
        UNEXPECTED_ISSUE,
        /// <summary>
        /// Not a 2XX HTTP Status Code
        /// </summary>
        UNSUCCESS_STATUS_CODE,
        /// <summary>
        /// Unrecognized issue; should reduce use of this.
        /// </summary>
        UNKNOWN
    }
}

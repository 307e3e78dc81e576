namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// Keeps the user signed in to the document store while printing to it.
    /// </summary>
    public interface IPrintToDraleRenCredentialManager
    {
        /// <summary>
        /// The rules of the first sign-in (made once, then reused); null when it failed.
        /// </summary>
        PrintToSolbenorRules PerformKickoffLogin();

        /// <summary>
        /// True when the session is valid, signing in again from the stored token where needed.
        /// </summary>
        bool EnsureStillLoggedInToSolbenor();
    }
}

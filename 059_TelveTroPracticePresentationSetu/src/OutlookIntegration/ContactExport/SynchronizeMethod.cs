namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// How a conflicting edit is settled when a contact changed on both sides.
    /// </summary>
    internal enum SynchronizeMethod
    {
        PracticeWins,
        OutlookWins,
        /// <summary>
        /// Asks the user to choose.
        /// </summary>
        PromptConflic,

        //when performing a export the following conflict resolutions apply:
        AddConflict, //<-- add after edits still a missing entry for them
        IgnoreConflict //<-- do not add after edits still a missing entry for them
    }
}

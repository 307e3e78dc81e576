namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// The error handler of a whole print run, which may also stop it before the upload.
    /// </summary>
    public interface IPrintToDraleRenFeedbackManager : IDraleRenErrorHandler
    {
        /// <summary>
        /// Offers the user the chance to change the folder mapping; true means the upload is abandoned.
        /// </summary>
        bool DetermineIfSolbenorUploadShouldBeAbandonedAfterProcessingOverrideOpportunity(ISolbenorPrintingDialogModel model);

        void ReportInabilityToBeLoggedInToSolbenor();
    }
}

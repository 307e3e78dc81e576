namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Add mode.
    /// </summary>
    public enum AddMode
    {
        Append,
        Insert
    }

    /// <summary>
    /// Client setup control tabs.
    /// </summary>
    public enum ClientSetupControlTab
    {
        /// <summary>
        /// Tab identifiers. The member order sets each value, so inserting a member shifts every
        /// value after it.
        /// </summary>
        Main,
        ContactInfo,
        Engagements,
        Projects,
        BillingAndAR,
        CustomFields,
        Notes,
        Links,
        History
    }

    /// <summary>
    /// Takes the table name and row key of a detached row.
    /// </summary>
    public delegate void DetachedRow(string tableName, int rowKey);

    /// <summary>
    /// Firm setup control tabs.
    /// </summary>
    public enum FirmSetupControlTab
    {
        /// <summary>
        /// Tab identifiers. The member order sets each value, so inserting a member shifts every
        /// value after it.
        /// </summary>
        Main,
        Terminology,
        Notification,
        ContactInfo,
        Preferences,
        BillingAccountsReceivable,
        Benefit
    }

    /// <summary>
    /// The source of the create portal request.
    /// </summary>
    public enum CreatePortalSource
    {
        /// <summary>
        /// Request was initiated by the end user (i.e. create portal toolbar button).
        /// </summary>
        UserInitiated,
        /// <summary>
        /// Request was intiated by the auto save process.
        /// </summary>
        AutoSaveContact,
        /// <summary>
        /// Request was intiated by the auto save process.
        /// </summary>
        AutoSaveFileTransfer
    }
}

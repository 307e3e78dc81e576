namespace TelveTro.PracticeSchema {
    /// <summary>
    /// An enumeration listing common database server operations that may be performed.
    /// </summary>
    public enum ServerOperation {
        /// <summary>
        /// Values are implicit, so reordering the members changes the value any stored or passed
        /// operation maps to.
        /// </summary>
        UpdateStatistics,
        RebuildClientDateCacheTable,
        CheckDatabase,
        RebuildScheduleItemAssignmentListCacheTable,
        UpdateOptionListTableEnums
    }
}

namespace TelveTro.Common.Office.Outlook {
  /// <summary>Defines constant values for MSOutlook.OlTaskStatus</summary>
  public enum OlTaskStatus {
    /// <summary>
    /// The values run 0 to 4 in order.
    /// </summary>
    olTaskNotStarted = 0,
    olTaskInProgress = 1,
    olTaskComplete = 2,
    olTaskWaiting = 3,
    olTaskDeferred = 4
  }
}

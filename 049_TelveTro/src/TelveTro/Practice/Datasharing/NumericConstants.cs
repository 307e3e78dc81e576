/*
 * Holds shared datasharing constants that DatasharingLogic and WCisClient read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using JetBrains.Annotations;

namespace TelveTro.Practice.Datasharing
{
  /// <summary>
  /// Provides numeric constants in one place
  /// </summary>
  [UsedImplicitly]
  [ComVisible(false)]
  static class NumericConstants
  {
    [SuppressMessage("Microsoft.Design", "CA1802:UseLiteralsWhereAppropriate", Justification = "Increasing readability")]
    public const int ClientIDMaximumLengthBeforeDot = 8;
    /// <summary>
    /// WCisClient.Init passes this to the COM client's init when the fiscal year end is null.
    /// </summary>
    public static readonly DateTime NoFiscalYearEnd = new DateTime(1899, 12, 30);
    /// <summary>
    /// Flag argument that FullUpdateCommit passes to fullUpdateCommit.
    /// </summary>
    public const int ExplicitUpdateFalse = 0;
  }
}

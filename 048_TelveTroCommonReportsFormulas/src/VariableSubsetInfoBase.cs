namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Base class for storage of any sub-set information for a variable.
  /// Used by reports to figure out which variables should be applied to that type of report.
  /// </summary>
  public class VariableSubsetInfoBase {
  }
}

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Criteria for finding the correct <see cref="VariableDefinition" /> and <see cref="VariableNodeItem" /> for a
  /// given
  /// subset.
  /// This class and all of its properties should be read-only.  The main reason is that the
  /// <see cref="VariableListManager" /> needs a way to cache
  /// different sub-lists, but if the criteria can be changed afterwards and its hash value changes, this will
  /// cause issues with caching.
  /// </summary>
  public class VariableSubsetCriteriaBase {
    internal static bool FitsCriteria(VariableDefinition variableDefinition) {
      if (variableDefinition == null) {
        return false;
      }
      return FitsCriteria(variableDefinition.VariableSubset);
    }

    internal static bool FitsCriteria(VariableNodeItem variableNodeItem) {
      if (variableNodeItem == null) {
        return false;
      }
      return FitsCriteria(variableNodeItem.VariableSubset);
    }

    /// <summary>
    /// Every subset fits for now, so all definitions and node items pass the filter.
    /// </summary>
    private static bool FitsCriteria(VariableSubsetInfoBase subsetInfo) {
      // Currently no properties in this class
      return true;
    }
  }
}

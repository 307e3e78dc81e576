using System.Collections;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Used by <see cref="VariableListManager" /> to store information about custom variables that should be displayed in the
  /// Node GUI.  This class handles all of the caching.
  /// </summary>
  public class VariableNodeItemCollection {
    /// <summary>
    /// Raw items in load order; filtered tables are built from this list and cached per criteria.
    /// </summary>
    private readonly ArrayList allVariableNodeItems = new ArrayList();

    private readonly Hashtable variableListsForCriteria = new Hashtable();

    private bool showedDuplicateVariableMessage;

    private VariableSubsetCriteriaBase defaultSubsetCriteria;

    public bool Add(VariableNodeItem variableNodeItem) {
      if (variableNodeItem == null) {
        return false;
      }
      allVariableNodeItems.Add(variableNodeItem);
      return true;
    }

    /// <summary>
    /// Return all of the <see cref="VariableNodeItem" />s for a subset criteria.
    /// </summary>
    /// <returns>
    /// Hashtable.  Keys are the variable name and values are the <see cref="VariableNodeItem" />.
    /// </returns>
    public Hashtable GetAllVariableNodeItems() {
      return GetAllVariableNodeItems(null);
    }

    /// <summary>
    /// Return all of the <see cref="VariableNodeItem" />s for a subset criteria.
    /// </summary>
    /// <param name="subsetCriteria">
    /// <see cref="VariableSubsetCriteriaBase" />.  If null, a default criteria is used.
    /// </param>
    /// <returns>
    /// Hashtable.  Keys are the variable name and values are the <see cref="VariableNodeItem" />.
    /// </returns>
    public Hashtable GetAllVariableNodeItems(VariableSubsetCriteriaBase subsetCriteria) {
      if (subsetCriteria == null) {
        subsetCriteria = defaultSubsetCriteria ?? (defaultSubsetCriteria = new VariableSubsetCriteriaBase());
      }
      // Caching is keyed on the criteria object, so criteria must keep a stable hash; the
      // default criteria object is kept and reused so that calls without criteria hit the cache.
      var variableList = variableListsForCriteria[subsetCriteria] as Hashtable;
      if (variableList != null) {
        return variableList;
      }
      variableList = new Hashtable();
      foreach (VariableNodeItem variableNodeItem in allVariableNodeItems) {
        if (!VariableSubsetCriteriaBase.FitsCriteria(variableNodeItem)) {
          continue;
        }
        if (!showedDuplicateVariableMessage) {
          showedDuplicateVariableMessage = true;
        }
        // A later item with the same name overwrites the earlier one, so the last one loaded wins.
        variableList[variableNodeItem.VariableName] = variableNodeItem;
      }
      variableListsForCriteria[subsetCriteria] = variableList;
      return variableList;
    }

    /// <summary>
    /// Return the <see cref="VariableNodeItem" /> for a variable name.
    /// </summary>
    /// <param name="variableName">Name of the variable to search for.  Cannot be <c>null</c> or empty string.</param>
    /// <param name="subsetCriteria">
    /// <see cref="VariableSubsetCriteriaBase" />.  If null, a default criteria is used.
    /// </param>
    /// <returns><see cref="VariableNodeItem"/> with the name or <c>null</c>.</returns>
    public VariableNodeItem GetVariableNodeItem(string variableName, VariableSubsetCriteriaBase subsetCriteria) {
      Hashtable variableCollection = GetAllVariableNodeItems(subsetCriteria);
      return variableCollection[variableName] as VariableNodeItem;
    }

    internal void ResetVariableNodeItemsForCriteria(VariableSubsetCriteriaBase subsetCriteria) {
      // Setting the entry to null makes the next lookup rebuild the list for that criteria.
      variableListsForCriteria[subsetCriteria] = null;
    }

    internal void Clear() {
      allVariableNodeItems.Clear();
      variableListsForCriteria.Clear();
      showedDuplicateVariableMessage = false;
    }
  }
}

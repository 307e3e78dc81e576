using System;

namespace TelveTro.Common.Reports.Formulas {
  /// <summary>
  /// Class to hold the information about a variable to display in the Report Formula Manager in Node.
  /// </summary>
  /// <seealso cref="VariableAttribute"/>
  public class VariableNodeItem {
    /// <summary>
    /// Initializes a new instance of <see cref="VariableNodeItem"/>.
    /// </summary>
    /// <param name="va"><see cref="VariableAttribute"/> that contains the information about the variable.  Cannot be null.</param>
    /// <param name="variableClassType"><see cref="Type"/> of the class that contains the <see cref="VariableAttribute"/> that this
    /// node item was constructed from.  Cannot be null.</param>
    public VariableNodeItem(VariableAttribute va, Type variableClassType) {
      // A null variableClassType or VariableSubset on the attribute is rejected in Initialize.
      if (va == null) {
        throw new ArgumentNullException(nameof(va));
      }
      Initialize(va.VariableName, va.ParentNodeName, va.OrderIndex, variableClassType, va.VariableSubset,
        va.VariableCategory, va.IsNodeOnly, null);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="VariableNodeItem"/>.
    /// </summary>
    public VariableNodeItem(
      string variableName,
      string parentNodeName,
      int orderIndex,
      Type variableClassType,
      VariableSubsetInfoBase variableSubset,
      string variableCategory,
      bool isNodeOnly,
      object otherInfo) {
      Initialize(variableName, parentNodeName, orderIndex, variableClassType, variableSubset, variableCategory,
        isNodeOnly, otherInfo);
    }

    /// <summary>
    /// Initializes a copy of <see cref="VariableNodeItem"/>.
    /// </summary>
    public VariableNodeItem(VariableNodeItem item)
      : this(item, item.OtherInfo) {
    }

    /// <summary>
    /// Initializes a copy of <see cref="VariableNodeItem"/>.
    /// </summary>
    public VariableNodeItem(VariableNodeItem item, object otherInfo) {
      Initialize(item.VariableName, item.ParentNodeName, item.OrderIndex, item.VariableClassType,
        item.VariableSubset, item.VariableCategory, item.IsNodeOnly, otherInfo);
    }

    /// <summary>
    /// Name of the variable for which to display information in the Node GUI.  Can be empty string.
    /// </summary>
    public string VariableName {
      get;
      private set;
    }

    /// <summary>
    /// Name of the node to which this variable should be displayed as a child in GUI.  Can be empty.
    /// </summary>
    public string ParentNodeName {
      get;
      private set;
    }

    /// <summary>
    /// Index for order within the Node GUI.  Users of this class need to handle the non-unique orders and logic
    /// for defining children order within their view hierarchy.
    /// </summary>
    public int OrderIndex {
      get;
      private set;
    }

    /// <summary>
    /// <see cref="Type"/> of the Variable class.  Cannot be null.
    /// </summary>
    public Type VariableClassType {
      get;
      private set;
    }

    /// <summary>
    /// Category of the variable.  Can be null or empty string.
    /// </summary>
    public string VariableCategory {
      get;
      private set;
    }

    /// <summary>
    /// True if this variable is for a specific purpose that should not be added to the FormulaEngine for general
    /// purpose variables.
    /// </summary>
    public bool IsNodeOnly {
      get;
      private set;
    }

    /// <summary>
    /// Variable subset information about this GUI variable.
    /// </summary>
    public VariableSubsetInfoBase VariableSubset {
      get;
      private set;
    }

    /// <summary>
    /// Any other information set via the <see cref="object"/> parameter.
    /// </summary>
    public object OtherInfo {
      get;
      private set;
    }

    private void Initialize(
      string variableName,
      string parentNodeName,
      int orderIndex,
      Type variableClassType,
      VariableSubsetInfoBase variableSubset,
      string variableCategory,
      bool isNodeOnly,
      object otherInfo) {
      // The class type and subset info are required; name, parent node and category may be null.
      if (variableClassType == null) {
        throw new ArgumentNullException(nameof(variableClassType));
      }
      if (variableSubset == null) {
        throw new ArgumentNullException(nameof(variableSubset));
      }
      VariableName = variableName;
      ParentNodeName = parentNodeName;
      OrderIndex = orderIndex;
      VariableClassType = variableClassType;
      VariableCategory = variableCategory;
      IsNodeOnly = isNodeOnly;
      VariableSubset = variableSubset;
      OtherInfo = otherInfo;
    }
  }
}

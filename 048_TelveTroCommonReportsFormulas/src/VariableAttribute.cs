using System;
using JetBrains.Annotations;

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary> Defines a class as one that provides a variable for formulas.  </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class VariableAttribute : Attribute
    {
        /// <summary>
        /// One shared instance is returned for every attribute that does not override
        /// VariableSubset.
        /// </summary>
        private static readonly VariableSubsetInfoBase defaultVariableSubset = new VariableSubsetInfoBase();

        /// <summary> Gets the name of the variable. </summary>
        /// <value> The name of the variable. </value>
        public string VariableName { get; private set; }

        /// <summary> Gets the order index. </summary>
        /// <value> The order index. </value>
        public int OrderIndex { get; private set; }

        /// <summary>
        /// Gets the name of the parent node or <c> string.Empty </c>, if no parent is defined.
        /// </summary>
        /// <value>The name of the parent node.</value>
        public string ParentNodeName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="VariableAttribute"/> is an internal variable
        /// and can be defined only as a descendant of another variable.
        /// </summary>
        /// <value> <c> true </c> if this is an internal variable; otherwise, <c> false </c>
        /// .  </value>
        public bool IsNodeOnly { get; private set; }

        /// <summary>
        /// Starts at int.MinValue and is not used in the code shown.
        /// </summary>
        private static int internalOrderIndexCounter = int.MinValue;

        /// <summary>
        /// Gets additional information about this <see cref="VariableAttribute"/>.
        /// </summary>
        /// <value>The additional information.</value>
        public virtual object OtherInfo
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the category of this <see cref="VariableAttribute"/>.
        /// </summary>
        /// <value>The variable category.</value>
        public virtual string VariableCategory
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the variable subset.
        /// </summary>
        /// <value>The variable subset.</value>
        public virtual VariableSubsetInfoBase VariableSubset
        {
            get { return defaultVariableSubset; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableAttribute"/> class.  
        /// </summary>
        /// <param name="variableName">   The name of the variable. </param>
        /// <param name="orderIndex">     Zero-based index of the order. </param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the order index is less than 0.</exception>
        public VariableAttribute([NotNull]string variableName, int orderIndex)
            : this(variableName, orderIndex, string.Empty, false, true, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableAttribute"/> class.  
        /// </summary>
        /// <param name="variableName">   The name of the variable. </param>
        /// <param name="orderIndex">     Zero-based index of the order. </param>
        /// <param name="isNodeOnly">    
        /// <c> true </c> if this <see cref="VariableAttribute"/> is an internal variable
        /// and can be defined only as a descendant of another <see cref="VariableAttribute"/>.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the order index is less than 0.</exception>
        public VariableAttribute([NotNull]string variableName, int orderIndex, bool isNodeOnly)
            : this(variableName, orderIndex, string.Empty, isNodeOnly, true, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableAttribute"/> class .
        /// </summary>
        /// <param name="variableName">   The variable name. </param>
        /// <param name="orderIndex">     Zero-based index of the order. </param>
        /// <param name="parentNodeName"> The name of parent node. </param>
        /// <exception cref="ArgumentException">Thrown when the length of <paramref name="parentNodeName"/> is 0.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the order index is less than 0.</exception>
        public VariableAttribute([NotNull]string variableName, int orderIndex, [NotNull]string parentNodeName)
            : this(variableName, orderIndex, parentNodeName, false, true, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableAttribute"/> class.  
        /// </summary>
        /// <param name="variableName">   The name of the variable. </param>
        /// <param name="orderIndex">     Zero-based index of the order. </param>
        /// <param name="parentNodeName"> The name of the parent node. </param>
        /// <param name="isNodeOnly">    
        /// <c> true </c> if this <see cref="VariableAttribute"/> is an internal variable
        /// and can be defined only as a descendant of another <see cref="VariableAttribute"/>.
        /// </param>
        /// <exception cref="ArgumentException">Thrown when the length of <paramref name="parentNodeName"/> is 0.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the order index is less than 0.</exception>
        public VariableAttribute([NotNull]string variableName, int orderIndex,
            [NotNull]string parentNodeName, bool isNodeOnly)
            : this(variableName, orderIndex, parentNodeName, isNodeOnly, true, true)
        {
        }

        /// <summary>Order indexes for variables named without one are drawn from the internal counter.</summary>
        public VariableAttribute([NotNull]string variableName)
            : this(variableName, internalOrderIndexCounter++, string.Empty, false, false, false)
        {
        }

        private VariableAttribute([NotNull]string variableName, int orderIndex,
            [NotNull]string parentNodeName, bool isNodeOnly,
            bool validateOrderIndex, bool validateParentNodeName)
        {
            // Only the public constructors reach this check, and all of them pass true, so a
            // negative order index is always refused.
            if (validateOrderIndex && orderIndex < 0) throw new ArgumentOutOfRangeException("orderIndex");
            // When a parent name is given it must not be empty; the constructors without one pass
            // string.Empty and skip this check.
            if (validateParentNodeName && parentNodeName.Length == 0)
                throw new ArgumentException("parentNodeName.Length == 0");

            VariableName = variableName;
            OrderIndex = orderIndex;
            // An empty string here means the variable has no parent.
            ParentNodeName = parentNodeName;
            IsNodeOnly = isNodeOnly;
        }
    }
}

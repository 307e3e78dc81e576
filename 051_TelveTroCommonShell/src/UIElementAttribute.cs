using System;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Attribute to mark a type as enumeration we can use to figure
    /// out where a custom UI element goes in a custom application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class UIElementAttribute : Attribute
    {
        #region Properties
        /// <summary>
        /// Type of UI element container using this enumeration type.
        /// </summary>
        public UIElementType ContainerType { get; private set; }

        /// <summary>
        /// Type that contains an integer constant with value that is used as a value in this enumeration type.
        /// </summary>
        public Type ParentType { get; set; }

        /// <summary>
        /// Name of integer constant in specified parent type that is within the value range for this enumeration type.
        /// </summary>
        public string ParentName { get; set; }
        #endregion

        /// <summary>
        /// Constructor: creates a new instance of UIElementAttribute.
        /// </summary>
        /// <param name="containerType">
        /// Type of UI element container using the enumeration we are attributing.
        /// </param>
        public UIElementAttribute(UIElementType containerType)
        {
            // The container type is fixed at construction; parent type and name are optional named
            // arguments.
            ContainerType = containerType;
        }
    }
}

using System;

namespace TelveTro.Common.Reflection
{
    /// <summary>
    /// Handlers receive one of these per matched type and attribute-type pair; setting StopLooking
    /// ends only the scan of the remaining attribute types on that same type.
    /// </summary>
    public delegate void AttributeFoundEventHandler(object sender, AttributeFoundEventArgs e);
    public class AttributeFoundEventArgs : EventArgs
    {
        /// <summary>
        /// Holds exactly what GetCustomAttributes returned, so it is never empty when raised by
        /// TypeLoader.
        /// </summary>
        private readonly object[] attributes;
        private readonly Type classType;

        private bool stopLooking;

        /// <summary>
        /// Gets the attributes of type T that are defined on the type pointed to by <see cref="AttributeFoundEventArgs.ClassType"/>
        /// </summary>
        public object[] Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Gets the type that is subclassed off of System.Attribute that contains the custom
        /// attributes you are looking for.
        /// </summary>
        public Type ClassType
        {
            get { return classType; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the <see cref="TypeLoader"/>
        /// should stop looking for more attributes.
        /// </summary>
        public bool StopLooking
        {
            get { return stopLooking; }
            set { stopLooking = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeFoundEventArgs"/> class.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="classType">The type.</param>
        public AttributeFoundEventArgs(object[] attributes, Type classType)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            if (classType == null)
            {
                throw new ArgumentNullException("classType");
            }
            this.attributes = attributes;
            this.classType = classType;
            // Each raise starts with StopLooking false, so a handler's choice never carries over
            // to the next match.
            stopLooking = false;
        }
    }
}

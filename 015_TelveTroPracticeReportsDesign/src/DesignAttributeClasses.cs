/*
 * Property attributes that fetch their category, description and display-name text from
 * DesignAttributeResourceManager by resource key, so the property grid shows text in the current
 * UI culture. The looked-up text is built again on each read. DesignReadOnlyAttribute carries no
 * data and works only as a marker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Practice.Reports.Design
{
    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes")]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class DesignCategoryAttribute : CategoryAttribute
    {
        private readonly string _resourceName;

        internal DesignCategoryAttribute(string resourceName)
        {
            _resourceName = resourceName;
        }

        /// <summary>
        /// The value the base class passes in is ignored, and the text comes only from the resource
        /// key stored by the constructor.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            string localString = DesignAttributeResourceManager.GetString(_resourceName);

            ReportExtensionReflectionMethods.ResetLocalized(this);

            // Only the general category is wrapped in parentheses, so a resource text X is shown
            // as (X).
            if (_resourceName == "Category_General")
            {
                return "(" + localString + ")";
            }

            return localString;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class DesignDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _resourceName;
        private readonly string _resourceAppend;

        internal DesignDescriptionAttribute(string resourceName, string resourceAppend = "")
        {
            _resourceName = resourceName;
            _resourceAppend = resourceAppend;
        }

        /// <summary>
        /// With the default empty append key, only the main resource string is returned.
        /// </summary>
        public override string Description => DesignAttributeResourceManager.GetString(_resourceName, _resourceAppend);
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class DesignDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _resourceName;

        internal DesignDisplayNameAttribute(string resourceName)
        {
            _resourceName = resourceName;
        }

        /// <summary>
        /// Read on every access, so a change of UI culture shows up the next time the name is
        /// requested.
        /// </summary>
        public override string DisplayName => DesignAttributeResourceManager.GetString(_resourceName);
    }

    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes")]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class DesignReadOnlyAttribute : Attribute
    {
        /// <summary>
        /// Marker only: it has no state, and any meaning comes from code that checks whether the
        /// attribute is present.
        /// </summary>
        internal DesignReadOnlyAttribute()
            : base()
        {
        }
    }
}

/*
 * Marker attribute for classes only, allowed once per class; it carries no data, so its presence
 * alone is the signal.
 */
using System;

namespace TelveTro.Common.Reports.Formulas
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class CustomLoadVariableDefinitionsAttribute : Attribute
    {
        public CustomLoadVariableDefinitionsAttribute()
        {
        }
    }
}

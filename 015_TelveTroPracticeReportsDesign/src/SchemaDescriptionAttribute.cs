using System;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>Describes a schema entity (a table) for readers of the schema.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class SchemaDescriptionAttribute : Attribute
    {
        internal SchemaDescriptionAttribute(string description) { Description = description; }

        internal string Description { get; }
    }
}

using System;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    /// <summary>
    /// Maps a property name declared on a ModelBase-derived class to a column in the data source table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FieldPropertyMappingAttribute : Attribute
    {
        /// <summary>
        /// One property may carry several of these attributes, mapping it to several columns.
        /// </summary>
        public FieldPropertyMappingAttribute(string fieldName)
        {
            FieldName = fieldName;
        }
        public string FieldName { get; private set; }
    }
}

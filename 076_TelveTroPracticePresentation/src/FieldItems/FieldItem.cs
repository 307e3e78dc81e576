/*
 * Base for the field items. It holds the display name, the column and table names, optional parent
 * items and an always-available flag, and it turns the display name into glossary text when the
 * name is read.
 */
using TelveTro.Common.Glossary;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class FieldItem
    {
        private string _displayName;
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(_displayName))
                {
                    // Only non-empty names are translated; null or empty names are returned as
                    // stored.
                    return GlossaryTerms.Instance.Translate(_displayName);
                }

                return _displayName;
            }
            set { _displayName = value; }
        }

        private string _columnName;
        public string ColumnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }

        public IEnumerable<FieldItem> ParentFieldItems { get; set; }

        private string _tableName;
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public bool AlwaysAvailable { get; set; }

        public FieldItem(string displayName, string columnName, string tableName)
        {
            _displayName = displayName;
            _columnName = columnName;
            _tableName = tableName;
        }

        public override string ToString()
        {
            if (_displayName == null)
            {
                // A null display name falls back to object's ToString, which gives the type name.
                return base.ToString();
            }

            return GlossaryTerms.Instance.Translate(_displayName);
        }

        /// <summary>
        /// Returns no control here; subclasses override it to build their editor.
        /// </summary>
        public virtual Control GetEditControl()
        {
            return null;
        }
    }
}

/*
 * Describes a link from a parent table to a child table: the matching parent and child column
 * names, the child table's name, select text and alias, and a Hashtable of further links. It only
 * stores values. The single-column setters and the array setters write the same backing arrays. A
 * null array is replaced by an empty one, so readers can loop over the columns without a null
 * check. TableName and TableAlias start null, and TableSelect starts empty.
 */
using System.Collections;

namespace TelveTro.Common.Reports.Formulas
{
    public class ChildTableLink
    {
        private string[] _parentColumns;

        private string[] _childColumns;

        private string _tableName;

        private string _tableSelect;

        private string _tableAlias;

        private Hashtable _children;

        /// <summary>
        /// Write-only shortcut that replaces all parent columns with one; a null value gives a
        /// one-element array holding null, unlike the ParentColumns setter.
        /// </summary>
        public string ParentColumn
        {
            set
            {
                _parentColumns = new string[1] { value };
            }
        }

        public string ChildColumn
        {
            set
            {
                _childColumns = new string[1] { value };
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes this link.
        /// </summary>
        public string[] ParentColumns
        {
            get
            {
                return _parentColumns;
            }
            set
            {
                if (value == null)
                {
                    _parentColumns = new string[0];
                    return;
                }
                _parentColumns = value;
            }
        }

        public string[] ChildColumns
        {
            get
            {
                return _childColumns;
            }
            set
            {
                if (value == null)
                {
                    _childColumns = new string[0];
                    return;
                }
                _childColumns = value;
            }
        }

        public string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public string TableSelect
        {
            get
            {
                return _tableSelect;
            }
            set
            {
                _tableSelect = value;
            }
        }

        public string TableAlias
        {
            get
            {
                return _tableAlias;
            }
            set
            {
                _tableAlias = value;
            }
        }

        /// <summary>
        /// A null assigned to Children is kept as is, unlike the column arrays.
        /// </summary>
        public Hashtable Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        public ChildTableLink()
        {
            _parentColumns = new string[0];
            _childColumns = new string[0];
            _tableSelect = string.Empty;
            _children = new Hashtable();
        }
    }
}

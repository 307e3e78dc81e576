/*
 * Describes editable fields by display name, column and table, with each subclass supplying its
 * own edit control. A collection holds them and accepts only FieldItem values through its
 * list-based members. Display names are stored as given and translated through the glossary each
 * time they are read.
 */
using System;
using System.Collections.Generic;

using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls
{
    public abstract class FieldItem
    {
        string displayName;
        string columnName;
        string tableName;

        public FieldItem(string displayName, string columnName, string tableName)
        {
            this.displayName = displayName;
            this.columnName = columnName;
            this.tableName = tableName;
        }

        public abstract IValueControl GetEditControl();

        public string DisplayName
        {
            get
            {
                // The stored name stays untranslated, so a language change shows on the next read;
                // a null name is returned as null rather than translated.
                return displayName == null
                           ? displayName
                           : GlossaryTerms.Instance.Translate(displayName);
            }
            set { displayName = value; }
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }

        }

        #region Overrides

        /// <summary>
        /// Falls back to the type name when no display name is set, so list controls showing these
        /// items still get text.
        /// </summary>
        public override string ToString()
        {
            return displayName == null
                ? base.ToString()
                : GlossaryTerms.Instance.Translate(displayName);
        }

        #endregion
    }


    /// <summary>
    /// Collection for UpdateForms
    /// </summary>
    [Serializable]
    public class FieldItemCollection : System.Collections.CollectionBase
    {
        #region Constructors

        public FieldItemCollection(FieldItem[] updateFields)
        {
            // Items go straight into InnerList and skip OnValidate, so the array's entries are not
            // type-checked here; the indexer setter, Add and Remove do go through validation.
            InnerList.AddRange(updateFields);
        }

        #endregion

        #region Getter/Setters

        public FieldItem this[int index]
        {
            get { return ((FieldItem)List[index]); }
            set { List[index] = value; }
        }

        #endregion

        #region Collection Methods

        public int Add(FieldItem field)
        {
            return List.Add(field);
        }

        public void Remove(FieldItem field)
        {
            List.Remove(field);
        }

        public int IndexOf(FieldItem field)
        {
            return List.IndexOf(field);
        }

        public bool Contains(FieldItem field)
        {
            return List.Contains(field);
        }

        #endregion

        #region Overrides

        protected override void OnValidate(object value)
        {
            // The base call rejects null first, so value.GetType below always has an object.
            base.OnValidate(value);

            if (!(value is FieldItem))
                throw new ArgumentException(StringFormatter.Format("Type '{0}' not supported in collection.", value.GetType().Name));
        }

        #endregion

        /// <summary>
        /// Copies straight from InnerList, in stored order.
        /// </summary>
        public void CopyTo(FieldItem[] array, int index)
        {
            InnerList.CopyTo(array, index);
        }
    }

    public class PreTextConversionEventArgs : EventArgs
    {
        public string ConversionText { get; set; }
    }
}

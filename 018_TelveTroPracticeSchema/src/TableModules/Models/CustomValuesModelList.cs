/*
 * A bindable model list whose ITypedList columns are the browsable properties of T plus one
 * read-only column for each custom field defined for the table named at construction.
 * GetItemProperties builds that descriptor array on its first call and reuses it afterwards, so
 * later edits to the custom field table don't change the columns. Each custom column is named with
 * ModelBaseWithCustomFields.CustomValueKeyPrefix followed by the field key. Its value is read
 * through the model's GetCustomValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class CustomValuesModelList<T> : ModelList<T>, ITypedList where T : class, IModelBaseWithCustomFields
    {
        private readonly DataTable _customFieldsTable;
        private readonly string _tableName;
        /// <summary>
        /// The descriptor cache stays null until the first GetItemProperties call.
        /// </summary>
        private PropertyDescriptor[] _list;

        public CustomValuesModelList(DataTable customFieldsTable, string tableName)
        {
            _customFieldsTable = customFieldsTable;
            _tableName = tableName;
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            // A null table name is reported as an empty list name.
            return _tableName ?? String.Empty;
        }

        #region ITypedList Members

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (_list == null)
            {
                var list = new List<PropertyDescriptor>();

                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(T)))
                {
                    // The attribute collection indexer returns the default BrowsableAttribute,
                    // which is Yes, for properties without one, so unmarked properties are
                    // included.
                    if (property.Attributes[typeof(BrowsableAttribute)].Equals(BrowsableAttribute.Yes))
                    {
                        list.Add(property);
                    }
                }

                foreach (DataRow row in _customFieldsTable.Rows)
                {
                    // Only custom fields whose TableInformationKey matches the key looked up for
                    // _tableName become columns.
                    if ((int)row[CustomFieldEntity.TableInformationKey] == TableInfo.ForName(_tableName).TableInformationKey)
                    {
                        // The key is copied into a loop-local variable so each getter lambda
                        // captures its own field key.
                        int customFieldKey = (int)row[CustomFieldEntity.CustomFieldKey];
                        // For field key 12 the column name is "(CUSTOM)_12", which
                        // IsCustomFieldColumn recognises by its prefix.
                        list.Add(new CustomPropertyDescriptor<T>(ModelBaseWithCustomFields.CustomValueKeyPrefix + customFieldKey,
                            (CustomFieldType)row[CustomFieldEntity.CustomFieldTypeKey],
                            model => model.GetCustomValue(customFieldKey)));
                    }
                }
                _list = list.ToArray();
            }
            // Each call wraps the same cached array in a new collection.
            return new PropertyDescriptorCollection(_list);
        }

        /// <summary>
        /// A read-only property descriptor that reads a value through a supplied delegate. Setting
        /// or resetting a value throws NotSupportedException.
        /// </summary>
        private class CustomPropertyDescriptor<TComponent> : PropertyDescriptor
        {
            private readonly Type _propertyType;
            private readonly Func<TComponent, object> Getter;

            public CustomPropertyDescriptor(string name, CustomFieldType customFieldType, Func<TComponent, object> getter)
                : base(name, new Attribute[0])
            {
                Getter = getter;
                _propertyType = UpdatePropertyType(customFieldType);
            }

            /// <summary>
            /// Maps the custom field type to the CLR type reported to bound controls. Unknown types
            /// report object.
            /// </summary>
            private static Type UpdatePropertyType(CustomFieldType type)
            {
                switch (type)
                {
                    case CustomFieldType.Text:
                        return typeof(string);
                    case CustomFieldType.Date:
                        return typeof(DateTime?);
                    case CustomFieldType.Currency:
                        return typeof(decimal?);
                    case CustomFieldType.YesNo:
                    case CustomFieldType.List:
                        return typeof(string);
                    case CustomFieldType.TrueFalse:
                        return typeof(bool);
                    default:
                        return typeof(object);
                }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // A null component yields null without calling the getter. Any other component
                // must be castable to TComponent.
                if (component == null)
                {
                    return null;
                }
                return Getter((TComponent)component);
            }

            public override void ResetValue(object component)
            {
                throw new NotSupportedException();
            }

            public override void SetValue(object component, object value)
            {
                throw new NotSupportedException();
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get
                {
                    return typeof(TComponent);
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return _propertyType;
                }
            }
        }

        #endregion
    }
}

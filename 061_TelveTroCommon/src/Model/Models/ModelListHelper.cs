/*
 * Builds PropertyDescriptor sets for model types so data binding can show both ordinary reflected
 * properties and dynamic properties registered at run time. Dynamic properties live in a static
 * cache mapping each model type to a name-to-DynamicDataType dictionary; AddDynamicProperty writes
 * into it, GetItemProperties and GetModelProperties read it to generate descriptors, and
 * ClearDynamicProperties empties it. A relational depth lets a property be registered on the
 * element type of a nested model list, reached by walking list-typed properties level by level.
 * ModelPropertyDescriptor routes reads and writes either through reflection or to the model's
 * typed dynamic accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using TelveTro.Common.Models;
using CommonModel = TelveTro.Common.Models.Model;

namespace TelveTro.Common.Model.Models
{
    /// <summary>
    /// Storage kind of a dynamic property; it picks the model's Get/Set accessor pair and the
    /// PropertyType the descriptor reports.
    /// </summary>
    public enum DynamicDataType
    {
        Boolean,
        Object,
        ByteArray,
        Guid,
        Int,
        Decimal,
        DateTime,
        SmallDateTime,
        String,
        NullableInt,
        NullableDecimal,
        NullableBoolean,
        NullableDateTime,
        NullableSmallDateTime
    }

    public static class ModelListHelper
    {
        /// <summary>
        /// Per-model-type map of dynamic property names to their kind, shared by the whole process;
        /// the outer map is always accessed under a lock on itself.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, DynamicDataType>> _dynamicProperties = new Dictionary<Type, Dictionary<string, DynamicDataType>>();

        /// <summary>
        /// Descriptor with two modes: built from a PropertyInfo it reads and writes that property
        /// by reflection, otherwise it uses its name and DynamicDataType to call the model's typed
        /// dynamic accessors. ComponentType is the type passed in by the caller.
        /// </summary>
        public class ModelPropertyDescriptor : PropertyDescriptor
        {
            private readonly string _name;
            private readonly DynamicDataType _dataType;
            private readonly PropertyInfo _propertyInfo;
            private readonly Type _type;

            /// <summary>
            /// Dynamic-property constructor: no PropertyInfo is kept, so GetValue, SetValue and
            /// PropertyType all switch on the data type; no attributes are passed to the base.
            /// </summary>
            public ModelPropertyDescriptor(string name, DynamicDataType dataType, Type type)
                : base(name, null)
            {
                _name = name;
                _dataType = dataType;
                _type = type;
            }

            /// <summary>
            /// Reflection constructor: _dataType stays at its default, Boolean, but is never
            /// consulted because every member checks _propertyInfo first.
            /// </summary>
            public ModelPropertyDescriptor(PropertyInfo propertyInfo, Type type)
                : base(propertyInfo.Name, null)
            {
                _propertyInfo = propertyInfo;
                _type = type;
            }

            /// <summary>
            /// Reflected properties without a public getter read as null instead of throwing.
            /// Dynamic ones cast the component to the model class, so a component of another type
            /// throws InvalidCastException.
            /// </summary>
            public override Object GetValue(Object component)
            {
                if (_propertyInfo != null)
                {
                    if (_propertyInfo.GetGetMethod() != null)
                    {
                        return _propertyInfo.GetValue(component);
                    }

                    return null;
                }

                var model = (CommonModel) component;
                // Each kind maps to the matching model getter; for example Int calls GetDynamicInt
                // with the stored name and returns the result boxed.
                switch (_dataType)
                {
                    case DynamicDataType.Boolean:
                        return model.GetDynamicBoolean(_name);
                    case DynamicDataType.Object:
                        return model.GetDynamicObject(_name);
                    case DynamicDataType.ByteArray:
                        return model.GetDynamicByteArray(_name);
                    case DynamicDataType.Guid:
                        return model.GetDynamicGuid(_name);
                    case DynamicDataType.Int:
                        return model.GetDynamicInt(_name);
                    case DynamicDataType.Decimal:
                        return model.GetDynamicDecimal(_name);
                    case DynamicDataType.DateTime:
                        return model.GetDynamicDateTime(_name);
                    case DynamicDataType.SmallDateTime:
                        return model.GetDynamicSmallDateTime(_name);
                    case DynamicDataType.String:
                        return model.GetDynamicString(_name);
                    case DynamicDataType.NullableInt:
                        return model.GetDynamicNullableInt(_name);
                    case DynamicDataType.NullableDecimal:
                        return model.GetDynamicNullableDecimal(_name);
                    case DynamicDataType.NullableBoolean:
                        return model.GetDynamicNullableBoolean(_name);
                    case DynamicDataType.NullableDateTime:
                        return model.GetDynamicNullableDateTime(_name);
                    case DynamicDataType.NullableSmallDateTime:
                        return model.GetDynamicNullableSmallDateTime(_name);
                    // Reached only for a value outside the enum, since each member has its own
                    // case.
                    default:
                        throw new InvalidOperationException("I don't know what to return!");
                }
            }

            /// <summary>
            /// Reflected properties with no public setter ignore the write without error. Dynamic
            /// writes unbox value to the exact type, so a null for a non-nullable kind such as Int,
            /// or a boxed long for Int, throws; ByteArray, String, Object and the nullable kinds
            /// accept null.
            /// </summary>
            public override void SetValue(Object component, Object value)
            {
                if (_propertyInfo != null)
                {
                    if (_propertyInfo.GetSetMethod() != null)
                    {
                        _propertyInfo.SetValue(component, value);
                    }

                    return;
                }

                var model = (CommonModel)component;
                switch (_dataType)
                {
                    case DynamicDataType.Boolean:
                        model.SetDynamicBoolean(_name, (bool)value);
                        break;
                    case DynamicDataType.Object:
                        model.SetDynamicObject(_name, value);
                        break;
                    case DynamicDataType.ByteArray:
                        model.SetDynamicByteArray(_name, (byte[]) value);
                        break;
                    case DynamicDataType.Guid:
                        model.SetDynamicGuid(_name, (Guid) value);
                        break;
                    case DynamicDataType.Int:
                        model.SetDynamicInt(_name, (int) value);
                        break;
                    case DynamicDataType.Decimal:
                        model.SetDynamicDecimal(_name, (decimal) value);
                        break;
                    case DynamicDataType.DateTime:
                        model.SetDynamicDateTime(_name, (DateTime) value);
                        break;
                    case DynamicDataType.SmallDateTime:
                        // SmallDateTime takes a plain DateTime just like DateTime; only the model
                        // setter that receives it differs.
                        model.SetDynamicSmallDateTime(_name, (DateTime) value);
                        break;
                    case DynamicDataType.String:
                        model.SetDynamicString(_name, (string) value);
                        break;
                    case DynamicDataType.NullableInt:
                        model.SetDynamicNullableInt(_name, (int?) value);
                        break;
                    case DynamicDataType.NullableDecimal:
                        model.SetDynamicNullableDecimal(_name, (decimal?) value);
                        break;
                    case DynamicDataType.NullableBoolean:
                        model.SetDynamicNullableBoolean(_name, (bool?) value);
                        break;
                    case DynamicDataType.NullableDateTime:
                        model.SetDynamicNullableDateTime(_name, (DateTime?) value);
                        break;
                    case DynamicDataType.NullableSmallDateTime:
                        model.SetDynamicNullableSmallDateTime(_name, (DateTime?) value);
                        break;
                    default:
                        throw new InvalidOperationException("I don't know how to set this value!");
                }
            }

            /// <summary>
            /// Resetting is not supported: ResetValue does nothing and CanResetValue returns false;
            /// ShouldSerializeValue is false as well.
            /// </summary>
            public override void ResetValue(Object component) { }

            public override Boolean CanResetValue(Object component)
            {
                return false;
            }

            public override Boolean ShouldSerializeValue(Object component)
            {
                return false;
            }

            /// <summary>
            /// Reflected descriptors report the property's declared type. Dynamic ones follow the
            /// enum, and both SmallDateTime kinds report DateTime or DateTime?, so binding treats
            /// them as ordinary dates.
            /// </summary>
            public override Type PropertyType
            {
                get
                {
                    if (_propertyInfo != null)
                    {
                        return _propertyInfo.PropertyType;
                    }

                    switch (_dataType)
                    {
                        case DynamicDataType.Boolean:
                            return typeof (Boolean);
                        case DynamicDataType.Object:
                            return typeof (Object);
                        case DynamicDataType.ByteArray:
                            return typeof (byte[]);
                        case DynamicDataType.Guid:
                            return typeof (Guid);
                        case DynamicDataType.Int:
                            return typeof (Int32);
                        case DynamicDataType.Decimal:
                            return typeof (Decimal);
                        case DynamicDataType.DateTime:
                            return typeof (DateTime);
                        case DynamicDataType.SmallDateTime:
                            return typeof (DateTime);
                        case DynamicDataType.String:
                            return typeof (String);
                        case DynamicDataType.NullableInt:
                            return typeof(Int32?);
                        case DynamicDataType.NullableDecimal:
                            return typeof(Decimal?);
                        case DynamicDataType.NullableBoolean:
                            return typeof(Boolean?);
                        case DynamicDataType.NullableDateTime:
                            return typeof(DateTime?);
                        case DynamicDataType.NullableSmallDateTime:
                            return typeof(DateTime?);
                        default:
                            throw new InvalidOperationException("I don't know what type this is supposed to be!");
                    }
                }
            }

            /// <summary>
            /// Only a reflected property without a setter counts as read-only; dynamic properties
            /// always report writable.
            /// </summary>
            public override Boolean IsReadOnly
            {
                get { return _propertyInfo != null && _propertyInfo.CanWrite == false; }
            }

            public override Type ComponentType
            {
                get { return _type; }
            }
        }

        /// <summary>
        /// Walks relationalDepth levels down nested model lists: at each level it takes the first
        /// non-indexed property, not marked Bindable(false) or Browsable(false), whose type
        /// implements IModelList, and moves to that list's single generic argument. Depth 0 returns
        /// modelType unchanged; with depth 2, if A's list property holds B and B's holds C, the
        /// result is C. A level with no such property throws InvalidOperationException.
        /// </summary>
        public static Type GetRelationalType(int relationalDepth, Type modelType)
        {
            while (relationalDepth > 0)
            {
                var found = false;
                foreach (var propertyInfo in modelType.GetProperties())
                {
                    if (SkipProperty(propertyInfo))
                    {
                        continue;
                    }

                    var attributes = Attribute.GetCustomAttributes(propertyInfo);
                    if (SkipBasedOnAttributes(attributes))
                    {
                        continue;
                    }

                    if (typeof (IModelList).IsAssignableFrom(propertyInfo.PropertyType))
                    {
                        modelType = DetermineModelListComponentType(propertyInfo.PropertyType);
                        found = true;
                        // Stops at the first matching list, so a type with several list properties
                        // descends into whichever GetProperties yields first.
                        break;
                    }
                }

                if (!found)
                {
                    throw new InvalidOperationException("Failed to find a ModelList property that matches this level!");
                }

                relationalDepth--;
            }

            return modelType;
        }

        /// <summary>
        /// Returns the cached dictionary for modelType, creating and storing an empty one when none
        /// exists or a null is stored. The same instance comes back on later calls until
        /// ClearDynamicProperties runs, so callers add entries to it in place.
        /// </summary>
        public static Dictionary<String, DynamicDataType> GetRelationalDictionary(Type modelType)
        {
            Dictionary<String, DynamicDataType> dictionary;
            lock (_dynamicProperties)
            {
                if (!_dynamicProperties.TryGetValue(modelType, out dictionary) ||
                    dictionary == null)
                {
                    dictionary = new Dictionary<String, DynamicDataType>();
                    _dynamicProperties[modelType] = dictionary;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Drops every registration; the next lookup for any type creates a fresh empty dictionary.
        /// </summary>
        public static void ClearDynamicProperties()
        {
            lock (_dynamicProperties)
            {
                _dynamicProperties.Clear();
            }
        }

        /// <summary>
        /// Resolves the element type the list accessors lead to and returns its reflected
        /// properties followed by its registered dynamic properties, as a read-only collection.
        /// </summary>
        public static PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors, Type modelType)
        {
            var listAccessorType = GetListAccessorType(listAccessors, modelType);
            var dictionary = GetRelationalDictionary(listAccessorType);
            return GeneratePropertyDescriptors(listAccessorType, dictionary, true);
        }

        /// <summary>
        /// Returns only the dynamic properties registered for modelType, since reflected properties
        /// are excluded here; a type with none gives an empty collection.
        /// </summary>
        internal static PropertyDescriptorCollection GetModelProperties(Type modelType)
        {
            var dictionary = GetRelationalDictionary(modelType);
            return GeneratePropertyDescriptors(modelType, dictionary, false);
        }

        /// <summary>
        /// Follows the accessor chain: each ModelPropertyDescriptor whose type is a model list
        /// moves type on to that list's element type, and the first accessor of any other kind ends
        /// the walk with its own PropertyType returned as is. Null or empty accessors return the
        /// given type.
        /// </summary>
        public static Type GetListAccessorType(IList<PropertyDescriptor> listAccessors, Type type)
        {
            if (listAccessors != null)
            {
                foreach (PropertyDescriptor propertyDescriptor in listAccessors)
                {
                    if (propertyDescriptor is ModelPropertyDescriptor &&
                        typeof (IModelList).IsAssignableFrom(propertyDescriptor.PropertyType))
                    {
                        type = DetermineModelListComponentType(propertyDescriptor.PropertyType);
                    }
                    else
                    {
                        return propertyDescriptor.PropertyType;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Expects exactly one generic argument and returns it; a non-generic type yields none and
        /// one with two or more also throws.
        /// </summary>
        private static Type DetermineModelListComponentType(Type propertyType)
        {
            var genericType = propertyType.GetGenericArguments();
            if (genericType.Length != 1)
            {
                throw new InvalidOperationException("We have something that looks like a model list but isn't shaped like one!");
            }
            return genericType[0];
        }

        /// <summary>
        /// Sizes one array for the filtered reflected properties plus the dynamic entries, fills
        /// the reflected ones first, and continues from the same index for the dictionary. With
        /// includeNormalProperties false, only dictionary entries are produced.
        /// </summary>
        private static PropertyDescriptorCollection GeneratePropertyDescriptors(Type type, Dictionary<String, DynamicDataType> dictionary, bool includeNormalProperties)
        {
            var propertyInfoCollection = type.GetProperties();
            var filteredPropertyCollection = new List<PropertyInfo>();

            if (includeNormalProperties)
            {
                foreach (var propertyInfo in propertyInfoCollection)
                {
                    if (SkipProperty(propertyInfo))
                    {
                        continue;
                    }

                    var attributes = Attribute.GetCustomAttributes(propertyInfo);
                    if (SkipBasedOnAttributes(attributes))
                    {
                        continue;
                    }

                    filteredPropertyCollection.Add(propertyInfo);
                }
            }

            // A null dictionary counts as zero entries, so the array holds only reflected
            // properties.
            var propertyDescriptors = new PropertyDescriptor[filteredPropertyCollection.Count + (dictionary == null ? 0 : dictionary.Count)];
            int loop;
            for (loop = 0; loop < filteredPropertyCollection.Count; loop++)
            {
                propertyDescriptors[loop] = new ModelPropertyDescriptor(filteredPropertyCollection[loop], type);
            }

            if (dictionary != null)
            {
                foreach (var pair in dictionary)
                { 
                    propertyDescriptors[loop++] = new ModelPropertyDescriptor(pair.Key, pair.Value, type);
                }
            }

            return new PropertyDescriptorCollection(propertyDescriptors, true);
        }

        /// <summary>
        /// True for Bindable(false) or Browsable(false); any other attribute, or either of these
        /// set to true, gives false.
        /// </summary>
        private static bool SkipBasedOnAttribute(object attribute)
        {
            var bindableAttribute = attribute as BindableAttribute;
            if (bindableAttribute != null)
            {
                return bindableAttribute.Bindable == false;
            }

            var browsableAttribute = attribute as BrowsableAttribute;
            if (browsableAttribute != null)
            {
                return browsableAttribute.Browsable == false;
            }

            return false;
        }

        /// <summary>
        /// Excludes indexers, which need index arguments that GetValue never passes.
        /// </summary>
        private static bool SkipProperty(PropertyInfo propertyInfo)
        {
            if (propertyInfo.MemberType == MemberTypes.Property && propertyInfo.GetIndexParameters().Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips when any single attribute says so, so Browsable(false) still excludes a property
        /// that also carries Bindable(true).
        /// </summary>
        private static bool SkipBasedOnAttributes(object[] attributes)
        {
            foreach (var attribute in attributes)
            {
                if (SkipBasedOnAttribute(attribute))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers name on the type reached at relationalDepth and returns a descriptor for it; a
        /// repeated name replaces the stored kind rather than adding a second entry. Collections
        /// built earlier are not changed, and only later calls to GetItemProperties or
        /// GetModelProperties include the new property.
        /// </summary>
        public static PropertyDescriptor AddDynamicProperty(string name, DynamicDataType dataType, Type modelType, int relationalDepth = 0)
        {
            var relationalType = GetRelationalType(relationalDepth, modelType);

            var dictionary = GetRelationalDictionary(relationalType);
            dictionary[name] = dataType;
            return new ModelPropertyDescriptor(name, dataType, relationalType);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common {
    /// <summary>
    /// Static utility class which provides reflection based assistance for common tasks
    /// </summary>
    /// <include file='Examples/P_ZENLELIX_Tools_ReflectionTools.xml' path='API/Member[@name="P_ZENLELIX_Tools_ReflectionTools"]/*'/>
    public static class ReflectionTools {
        /// <summary>
        /// Are all the properties in the instance default values for their types?
        /// </summary>
        /// <typeparam name="T">interace listing the properties to check</typeparam>
        /// <param name="objectWithProperties">instance with properties to check (should implement T)</param>
        /// <returns>true if all the properties are their default values, false if not.</returns>
        public static bool AreAllPropertiesDefault<T>(T objectWithProperties) {
            // The interface is looked up on the runtime type by T's simple name. If nothing is
            // found, for example when T is a class, the runtime type's own properties are used. A
            // null argument throws NullReferenceException.
            Type typeWithProperties = objectWithProperties.GetType().GetInterface(typeof(T).Name);
            if (typeWithProperties == null) {
                typeWithProperties = objectWithProperties.GetType();
            }

            PropertyInfo[] properties = typeWithProperties.GetProperties();

            foreach (PropertyInfo property in properties) {
                object value = property.GetValue(objectWithProperties, null);
                // Boxed values are compared with object.Equals, so value types compare by value.
                // Example: an int property holding 0 counts as default.
                if (!Equals(value, GetDefaultValue(property.PropertyType))) {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Show the differences between two instances as a string.
        /// </summary>
        /// <param name="item1">Item to compare.</param>
        /// <param name="item2">Item to compare with.</param>
        /// <returns>Differences in the form of a string.</returns>
        public static string ShowDifferences(object item1, object item2) {
            StringBuilder sb = new StringBuilder();
            // Reference equality comes first, so the same instance or two nulls stop here.
            if (item1 == item2) {
                sb.AppendLine("Items are the same.");
                return sb.ToString();
            }
            if (item1 == null && item2 == null) {
                sb.AppendLine("Both items are null.");
                return sb.ToString();
            }
            if (item1 == null || item2 == null) {
                sb.AppendLine("One of the items is null.");
                return sb.ToString();
            }
            Type type1 = item1.GetType();
            Type type2 = item2.GetType();
            // Runtime types must match exactly. A derived instance compared with a base instance
            // is reported as a different type.
            if (type1 != type2) {
                sb.AppendLine("Items are different types.");
                return sb.ToString();
            }

            PropertyInfo[] props = type1.GetProperties();
            foreach (PropertyInfo prop in props) {
                // Write-only properties and indexers are skipped, since GetValue with no index
                // cannot read them.
                if (prop.GetGetMethod() != null && prop.GetIndexParameters().Length == 0) {
                    object val1 = prop.GetValue(item1, null);
                    object val2 = prop.GetValue(item2, null);

                    if (!Equals(val1, val2)) {
                        // One line per differing property, as "Name: value1  value2". A null value
                        // prints as empty.
                        string message = string.Format(CultureInfo.InvariantCulture, "{0}: {1}  {2}", prop.Name, val1, val2);
                        sb.AppendLine(message);
                    }
                }
            }

            string result = sb.ToString();
            return string.IsNullOrEmpty(result) ? "Items are the same!" : result;
        }

        /// <summary>
        /// Shared by all threads; it is only read or written under the lock in GetDefaultValue.
        /// </summary>
        private static readonly Dictionary<Type, object> _typeDefaults = new Dictionary<Type, object>();

        /// <summary>
        /// Get the default value of <typeparamref name="T"/>; looked up by name from <see cref="GetDefaultValue"/>.
        /// </summary>
        public static T GetDefault<T>() {
            // Must stay public and keep this name, because GetDefaultValue finds it with
            // GetMethod("GetDefault"), which searches public members only.
            return default(T);
        }

        /// <summary>
        /// Get the default value for any types requested from this method
        /// </summary>
        /// <param name="type">type to lookup default value for</param>
        /// <returns>default value for that type</returns>
        public static object GetDefaultValue(Type type) {
            // Dictionary is not safe for concurrent use, so both the lookup and the insert stay
            // inside the lock. A null default is cached too, because ContainsKey tells it apart
            // from a missing entry.
            lock (_typeDefaults) {
            if (!_typeDefaults.ContainsKey(type)) {
                var mi = typeof(ReflectionTools).GetMethod("GetDefault");
                var genericArguments = new[] { type };
                var genericMi = mi.MakeGenericMethod(genericArguments);

                // Examples: typeof(int) gives a boxed 0, and typeof(string) gives null.
                _typeDefaults[type] = genericMi.Invoke(null, null);
            }

            return _typeDefaults[type];
            }
        }

        /// <summary>
        /// Get the <see cref="DescriptionAttribute"/> description for an <see cref="System.Enum"/>
        /// </summary>
        /// <param name="enumeration"><see cref="System.Enum"/>value to retrieve the <see cref="DescriptionAttribute"/> for</param>
        /// <returns>The <see cref="DescriptionAttribute"/> associated with <c>enumeration</c> or the <see cref="object.ToString"/> representation of the value</returns>
        /// <example><code>
        /// enum TestEnum {
        ///     [Description("option 1")]
        ///     Option1,
        ///     Option2
        /// }
        /// 
        /// var description = ReflectionTools.GetDescriptionAttribute(TestEnum.Option1); // description == "option 1"
        /// description = ReflectionTools.GetDescriptionAttribute(TestEnum.Option2); // description != Option2 -- it is equal to "Option2"
        /// </code></example>
        public static string GetDescriptionAttribute(Enum enumeration) {
            // A value with no single named field, such as combined flags "A, B" or an undefined
            // number, gives a null field. Its ToString text is returned.
            FieldInfo fi = enumeration.GetType().GetField(enumeration.ToString());
            if (fi == null) {
                return enumeration.ToString();
            }

            var attribs = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Only the first DescriptionAttribute is used.
            return attribs.Length > 0 ? attribs[0].Description : enumeration.ToString();
        }

        /// <summary>
        /// Delegate for converting copied data for <see cref="TransferData"/>
        /// </summary>
        /// <param name="targetType">target type for data being copied</param>
        /// <param name="data">data being converted to <c>targetType</c></param>
        /// <returns>the converted data</returns>
        public delegate object ConvertData(Type targetType, object data);

        /// <summary>
        /// Transfer the value of <c>sourceProperty</c> on <c>sourceInstance</c> to <c>targetProperty</c> on <c>targetInstance</c>.
        /// 
        /// The properties may have different names and belong to different types.  If <c>dataConverter</c> is supplied, it
        /// converts the value before it is set.  Nothing is transferred if either property is null, and the method does not
        /// throw if a property accessor throws.
        /// </summary>
        public static void TransferData(object sourceInstance, PropertyInfo sourceProperty, object targetInstance, PropertyInfo targetProperty, ConvertData dataConverter) {
            // If either property is null, nothing is read or set.
            if ((sourceProperty != null) && (targetProperty != null)) {
                // Only exceptions thrown inside a property accessor are swallowed. Converter
                // exceptions and type mismatches from SetValue still propagate.
                try {
                    var originalValue = sourceProperty.GetValue(sourceInstance, null);
                    var transformed = dataConverter == null ? originalValue : dataConverter(targetProperty.PropertyType, originalValue);
                    targetProperty.SetValue(targetInstance, transformed, null);
                }
                catch (TargetInvocationException) {
                    //nothing to do
                }
            }
        }

        /// <summary>
        /// Attempt to rethrow an exception with the same stacktrace as the original.
        /// </summary>
        /// <param name="exception">The exception to modify.</param>
        /// <returns>True if the process succeeded; otherwise false.</returns>
        public static bool PreserveStackTrace([NotNull] Exception exception) {
            try {
                // Looks up a non-public member by name. Only an ambiguous lookup returns false;
                // any other failure propagates.
                MethodInfo preserveStackTrace = typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic);
                preserveStackTrace.Invoke(exception, null);
                return true;
            }
            catch (AmbiguousMatchException) {
                //fall through
            }
            return false;
        }
    }
}

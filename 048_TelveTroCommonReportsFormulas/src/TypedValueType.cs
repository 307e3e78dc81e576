#region Using Directives
using System;
using JetBrains.Annotations;
#endregion Using Directive

namespace TelveTro.Common.Reports.Formulas
{
    ///<summary>
    /// Provides access to the set of commonly-used value types.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Most formula items should work with values of the <see cref="General"/> type,
    /// which allows for the broadest range of values.
    /// </para>
    /// <para>
    /// Some formula items, such as mathematical and string operators, require certain types of values.
    /// Rather than using a specific CLR type (for example, <see cref="Int32"/>), these items work only
    /// with specific <see cref="TypedValueType"/> instances. This abstraction allows 
    /// for greater flexibility when manipulating values.
    /// </para>
    /// </remarks>
    /// <seealso cref="ITypedValue"/>
    /// <seealso cref="TypedValue"/>
    public class TypedValueType
    {
        /// <summary>
        /// A key representing the <see cref="General"/> type. This field is read-only.
        /// </summary>
        public static readonly TypedValueType General = new TypedValueType("General");

        /// <summary>
        /// A key representing the <see cref="Number"/> type. This field is read-only.
        /// </summary>
        public static readonly TypedValueType Number = new TypedValueType("Number");

        /// <summary>
        /// A key representing the <see cref="String"/> type. This field is read-only.
        /// </summary>
        public static readonly TypedValueType String = new TypedValueType("String");

        /// <summary>
        /// A key representing the <see cref="Date"/> type. This field is read-only.
        /// </summary>
        public static readonly TypedValueType Date = new TypedValueType("Date");

        /// <summary>
        /// A key representing the <see cref="Boolean"/> type. This field is read-only.
        /// </summary>
        public static readonly TypedValueType Boolean = new TypedValueType("Boolean");


        /// <summary>Gets the key which uniquely identifies this type.</summary>
        /// <value>The key identifying this type.</value>
        public string Key { get; private set; }

        #region TypedValueType Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TypedValueType"/> class, based on the unique type key.
        /// </summary>
        /// <param name="key">The unique type key.</param>
        public TypedValueType(string key)
        {
            // A type is identified only by its key, so an empty key is refused like a null one.
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");

            Key = key;
        }
        #endregion TypedValueType Constructor

        #region Object Overrides
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="left">The left object.</param>
        /// <param name="right">The right object.</param>
        /// <returns>
        /// 	<c>true</c> if the specified objects are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(TypedValueType left, TypedValueType right)
        {
            if (object.ReferenceEquals(left, null) && object.ReferenceEquals(right, null)) return true;

            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
                return left.Key == right.Key;

            return false;
        }

        /// <summary>
        /// Determines whether the specified object is different from the current object.
        /// </summary>
        /// <param name="left">The left object.</param>
        /// <param name="right">The right object.</param>
        /// <returns>
        /// 	<c>true</c> if the specified objects are different; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(TypedValueType left, TypedValueType right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// 	<c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as TypedValueType;
            // Comparing with == null goes through the overloaded operator, which handles the null
            // case.
            return !(other == null) && this == other;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash follows the key, in step with equality.
            return Key.GetHashCode();
        }

        /// <summary>
        /// Returns the <see cref="Key"/> of the type.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return Key;
        }
        #endregion Object overrides
    }
}

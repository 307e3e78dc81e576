/*
 * Guards for the start of a method. Each throws with the parameter's name, so the exception points
 * at the bad argument.
 */
using System;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
    /// <summary>
    /// Argument checks that throw ArgumentNullException (null) or ArgumentException (empty string).
    /// </summary>
    internal static class Constraint
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void ThrowIfNullOrEmpty(string value, string name)
        {
            // Null is checked first so reading Length cannot fail. A null string gives
            // ArgumentNullException, and an empty one gives ArgumentException.
            ThrowIfNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", name);
            }
        }

        /// <summary>
        /// Works for arrays of any element type. Only the array itself is checked: an array holding
        /// null elements passes.
        /// </summary>
        public static void ThrowIfNullOrEmpty<T>(T[] value, string name)
        {
            ThrowIfNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", name);
            }
        }
    }
}

using System;
using System.Reflection;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Helpers for comparing and copying contacts through the IContact interface using reflection.
    /// </summary>
    internal static class ContactUtilities
    {
        /// <summary>
        /// Copies every IContact property except LastModificationTime from source to destination.
        /// Properties are set in the order reflection returns them, and a setter failure stops the
        /// copy partway.
        /// </summary>
        public static void ContactCopy(IContact source, IContact destination)
        {
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach(PropertyInfo property in properties)
            {
                // LastModificationTime is skipped because the store that saves the contact sets
                // it.
                if (property.Name == "LastModificationTime") continue;
                property.SetValue(destination, property.GetValue(source, null), null);
            }
        }

        /// <summary>
        /// Checks if two IContact objects are copies of each other.
        /// </summary>
        /// <returns>True if the contacts are exact copies.</returns>
        /// <remarks>
        /// This routine checks every property of IContact, excluding the LastModificationTime.
        /// </remarks>
        public static bool ContactEquals(IContact a, IContact b)
        {
            if (a == null) throw new ArgumentNullException("a");
            if (b == null) throw new ArgumentNullException("b");

            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name == "LastModificationTime") continue;
                // Values are compared with object.Equals, so two nulls count as equal and boxed
                // values are compared by value.
                if (!Equals(property.GetValue(a, null), property.GetValue(b, null))) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a substring starting from the beginning of the string.
        /// </summary>
        /// <param name="str">The original string.</param>
        /// <param name="length">The number of characters to return.</param>
        /// <remarks>
        /// If the length is less than zero, the result will be an empty string.
        /// If the length is greater than the length of the string, then return a copy of the original string.
        /// </remarks>
        public static string Left(string str, int length)
        {
            // A null str throws here; an empty string or a length of zero or less gives an empty
            // result.
            if (str.Length == 0 || length <= 0) return string.Empty;
            return str.Substring(0, Math.Min(str.Length, length));
        }

        /// <summary>
        /// Compare two datetimes but allow for some flexibility due to imprecision when serializing/deserializing.
        /// </summary>
        /// <returns>-1, 0, or 1; like DateTime.Compare</returns>
        public static int Compare(DateTime a, DateTime b)
        {
            if (a > b)
            {
                if ((a - b).TotalSeconds > 3) return 1;
                return 0;
            }

            if (a < b)
            {
                if ((b - a).TotalSeconds > 3) return -1;
                return 0;
            }

            return 0;
        }
    }
}

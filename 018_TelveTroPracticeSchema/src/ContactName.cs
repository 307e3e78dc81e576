#region Using Directives

using System;
using System.Linq;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Contact names may include suffixes and prefixes that should not be considered part of the primary name in a cleanly parsed gender file,
    /// so ContactName class was added to enable the ContactNameParser to split apart values into these three substrings.
    /// 
    /// ContactName.Prefix:	 e.g., Dr., Drs., Miss, Mr., Mrs., Ms., Mss., Prof.
    /// ContactName.Suffix:	 e.g., I, II, III, IV, V, VI, Esq., Esquire, MD, DDS, PHD
    /// 
    /// ContactName.FirstName
    /// ContactName.MiddleName
    /// ContactName.LastName
    /// </summary>
    public class ContactName : IEquatable<ContactName>
    {
        #region IEquatable

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ContactName other)
        {
            if (other == null)
            {
                return false;
            }

            // Each part is compared by value as a string; comparison is ordinal and
            // case-sensitive, so "Smith" and "smith" differ.
            return ReferenceEquals(this, other) || (Equals(other.Prefix, Prefix) && Equals(other.FirstName, FirstName) && Equals(other.MiddleName, MiddleName) && Equals(other.LastName, LastName) && Equals(other.Suffix, Suffix));
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type is checked, so a derived type is never equal to a ContactName even
            // when all parts match.
            if (obj.GetType() != typeof(ContactName))
            {
                return false;
            }

            return Equals((ContactName)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The constructor turns null into empty, so every part is non-null here. The factor
            // 397 mixes the parts in order, so swapping first and last name gives a different
            // hash. Unchecked overflow only wraps.
            return ((((((Prefix.GetHashCode() * 397) ^ FirstName.GetHashCode()) * 397) ^ MiddleName.GetHashCode()) * 397) ^ LastName.GetHashCode()) * 397 ^ Suffix.GetHashCode();
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        [NotNull]
        public string Prefix { get; private set; }

        /// <summary>
        /// Gets the first name.
        /// </summary>
        [NotNull]
        public string FirstName { get; private set; }

        /// <summary>
        /// Gets the middle name.
        /// </summary>
        [NotNull]
        public string MiddleName { get; private set; }

        /// <summary>
        /// Gets the last name.
        /// </summary>
        [NotNull]
        public string LastName { get; private set; }

        /// <summary>
        /// Gets the suffix.
        /// </summary>
        [NotNull]
        public string Suffix { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactName"/> class with the specified name components.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="first">The first.</param>
        /// <param name="middle">The middle.</param>
        /// <param name="last">The last.</param>
        /// <param name="suffix">The suffix.</param>
        public ContactName([CanBeNull] string prefix, [CanBeNull] string first, [CanBeNull] string middle, [CanBeNull] string last, [CanBeNull] string suffix)
        {
            // Null parts become empty strings, which keeps the NotNull contract on the properties
            // and lets IsEmpty and GetHashCode read them without null checks.
            Prefix = prefix ?? string.Empty;
            FirstName = first ?? string.Empty;
            MiddleName = middle ?? string.Empty;
            LastName = last ?? string.Empty;
            Suffix = suffix ?? string.Empty;
        }

        /// <summary>
        /// Gets the normalized full name composed of prefix, first name, middle name, last name, and suffix, which are
        /// joined using a single space character.
        /// </summary>
        public string NormalizedFullName => JoinStrings(Prefix,FirstName,MiddleName,LastName,Suffix);

        /// <summary>
        /// Gets a value that indicates whether all name components are empty strings.
        /// </summary>
        public bool IsEmpty => Prefix.Length == 0 && FirstName.Length == 0 && MiddleName.Length == 0 && LastName.Length == 0 && Suffix.Length == 0;

        /// <summary>
        /// Returns the normalized full name.
        /// </summary>
        public override string ToString()
        {
            return NormalizedFullName;
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Joins the parts that are neither null nor empty using a single space character.
        /// </summary>
        /// <param name="parts">The parts.</param>
        /// <returns>The joined string.</returns>
        public static string JoinStrings(params string[] parts)
        {
            // Null and empty parts are dropped before joining, so missing parts leave no double
            // spaces; ("Dr.", "", "Ann", null, "Lee") gives "Dr. Ann Lee".
            return string.Join(" ", parts.Where(part => !string.IsNullOrEmpty(part)));
        }

        #endregion
    }
}

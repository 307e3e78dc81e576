/*
 * Marks a property as invisible or explicitly visible, with shared Yes and No instances and
 * equality on the flag value.
 */
namespace TelveTro.Common
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InvisibleAttribute : Attribute
    {
        public static readonly InvisibleAttribute No = new InvisibleAttribute(false);

        public static readonly InvisibleAttribute Yes = new InvisibleAttribute(true);

        private readonly bool _invisible = true;

        public InvisibleAttribute(bool invisible = true) { _invisible = invisible; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, this))
            {
                return true;
            }

            var other = obj as InvisibleAttribute;
            // Equality ignores identity, so new InvisibleAttribute() equals Yes and new
            // InvisibleAttribute(false) equals No.
            return ( other != null ) && ( other.Invisible == _invisible );
        }

        public override int GetHashCode() => _invisible.GetHashCode();

        public bool Invisible => _invisible;
    }
}

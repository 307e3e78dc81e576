/*
 * Wraps an existing culture so that chosen format types can be answered by registered objects,
 * while other culture properties and format requests pass through to the wrapped culture.
 * GetFormat checks the registration map first, then answers CultureInfo, CompareInfo and TextInfo
 * requests itself, and only then asks the wrapped culture. Equality, hashing and cloning take both
 * the wrapped culture and the registration map into account.
 */
namespace TelveTro.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using JetBrains.Annotations;

    public class CultureInfoEx : CultureInfo
    {
        [ NotNull ]
        private readonly CultureInfo _parent;

        [ NotNull ]
        private readonly IDictionary<Type, object> _registrations;

        /// <summary>
        /// The base is built from the wrapped culture's name, and the registrations are copied into
        /// a new dictionary, so later changes to the caller's dictionary are not seen here.
        /// </summary>
        public CultureInfoEx( [NotNull] CultureInfo parent, [ NotNull ] IDictionary<Type, object> registrations ) : base( parent.Name )
        {
            if ( parent == null )
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if ( registrations == null )
            {
                throw new ArgumentNullException(nameof(registrations));
            }

            _parent        = parent;
            _registrations = new Dictionary<Type, object>( registrations );
        }

        /// <summary>
        /// Used by Clone: the copy gets a clone of the wrapped culture but shares the same
        /// registration dictionary object.
        /// </summary>
        private CultureInfoEx( [ NotNull ] CultureInfoEx other ) : base( other._parent.Name )
        {
            _parent        = (CultureInfo) other._parent.Clone();
            _registrations = other._registrations;
        }

        public override object GetFormat( Type formatType )
        {
            // Registrations come first, so registering a NumberFormatInfo replaces the wrapped
            // culture's number format for any formatting that asks this provider.
            if ( _registrations.TryGetValue( formatType, out var format ) )
            {
                return format;
            }

            // Any CultureInfo request returns this wrapper rather than the wrapped culture, so
            // whoever asks keeps the registrations.
            if ( typeof(CultureInfo).IsAssignableFrom( formatType ) )
            {
                return this;
            }

            if ( formatType == typeof(CompareInfo) )
            {
                return CompareInfo;
            }

            if ( formatType == typeof(TextInfo) )
            {
                return TextInfo;
            }

            return _parent.GetFormat( formatType );
        }

        public override Calendar Calendar => _parent.Calendar;

        public override CompareInfo CompareInfo => _parent.CompareInfo;

        public override DateTimeFormatInfo DateTimeFormat
        {
            get => _parent.DateTimeFormat;
            // Setting writes through to the wrapped culture, which anyone else holding that
            // culture also sees, and it throws if that culture is read-only.
            set => _parent.DateTimeFormat = value;
        }

        public override string DisplayName => _parent.DisplayName;

        public override string EnglishName => _parent.EnglishName;

        public override bool Equals( object obj )
        {
            if ( obj == null )
            {
                return false;
            }
            if ( ReferenceEquals( this, obj ) )
            {
                return true;
            }
            if ( obj.GetType() != this.GetType() )
            {
                return false;
            }
            return Equals( (CultureInfoEx) obj );
        }

        /// <summary>
        /// The dictionaries are compared with Dictionary's default Equals, which is reference
        /// equality, so wrappers built separately from equal maps differ on this field.
        /// </summary>
        protected bool Equals( [ NotNull ] CultureInfoEx other )
            => base.Equals( other ) && _parent.Equals( other._parent ) && _registrations.Equals( other._registrations );

        public override object Clone() => new CultureInfoEx(this);

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Multiply-by-397-and-XOR combining of the three hashes; unchecked lets overflow
                // wrap instead of throwing.
                hashCode = ( hashCode * 397 ) ^ _parent.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ _registrations.GetHashCode();
                return hashCode;
            }
        }

        public override bool IsNeutralCulture => _parent.IsNeutralCulture;

        public override int KeyboardLayoutId => _parent.KeyboardLayoutId;

        public override int LCID => _parent.LCID;

        public override string Name => _parent.Name;

        public override string NativeName => _parent.NativeName;

        public override NumberFormatInfo NumberFormat
        {
            get => _parent.NumberFormat;
            set => _parent.NumberFormat = value;
        }

        public override Calendar[] OptionalCalendars => _parent.OptionalCalendars;

        public override CultureInfo Parent => _parent.Parent;

        public override TextInfo TextInfo => _parent.TextInfo;

        public override string ThreeLetterISOLanguageName => _parent.ThreeLetterISOLanguageName;

        public override string ThreeLetterWindowsLanguageName => _parent.ThreeLetterWindowsLanguageName;

        public override string ToString() => _parent.ToString();

        public override string TwoLetterISOLanguageName => _parent.TwoLetterISOLanguageName;
    }
}

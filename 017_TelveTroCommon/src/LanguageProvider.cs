/*
 * Supplies the current language from a getter given by the caller, and can instead hand out
 * read-only cultures that check how they are used. With the static switch off, Language returns
 * whatever the getter yields; with it on, only the name of that culture is kept, and a shared
 * cache returns one read-only AssertingLanguageInfo per name. AssertingLanguageInfo runs its
 * format and calendar members through a read-only check, builds a parent chain of its own kind,
 * and suppresses the check while comparing or hashing.
 */
namespace TelveTro.Common
{
    using System;
    using System.Collections.Concurrent;
    using System.Globalization;
    using JetBrains.Annotations;

    public class LanguageProvider : ILanguageProvider
    {
        [ NotNull ]
        private readonly Func<CultureInfo> _languageGetter;

        public LanguageProvider( [ NotNull ] Func<CultureInfo> languageGetter ) => _languageGetter = languageGetter;

        public CultureInfo Language
        {
            get
            {
                // The getter is called on every read, so a change in the language it reports takes
                // effect at once.
                var actualLanguage = _languageGetter();
                if ( AssertOnIncorrectUse )
                {
                    // Keyed by name alone: two culture objects with the same name, even one with
                    // custom format settings, map to the same cached instance built from that
                    // name. Under a race GetOrAdd may run the factory twice, but only one result
                    // is stored.
                    return _cache.GetOrAdd( actualLanguage.Name, name => CultureInfo.ReadOnly(new AssertingLanguageInfo(name)) );
                }
                return actualLanguage;
            }
        }

        /// <summary>
        /// Repeated creation of culture infos (if done frequently) can be problematic for the GC, so we cache here.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CultureInfo> _cache = new ConcurrentDictionary<string, CultureInfo>();

        /// <summary>
        /// Public, static and mutable, so changing it affects every LanguageProvider at once;
        /// cultures already handed out are not replaced.
        /// </summary>
        public static bool AssertOnIncorrectUse = false;

        /// <summary>
        /// Enforces the read-only contract of culture infos. See
        /// http://stackoverflow.com/questions/1701202/why-doesnt-cultureinfo-clone-deep-copy-calendar-instance/1701338#1701338
        /// and
        /// http://connect.microsoft.com/VisualStudio/feedback/details/454012/framework-documentation-says-cultureinfo-clone-does-deep-copy-but-it-doesnt
        /// </summary>
        private class AssertingLanguageInfo : CultureInfo
        {
            [ NotNull ]
            private readonly CultureInfo _parent = CultureInfo.InvariantCulture;

            private readonly DynamicallyBindable<bool> _suppressWarning = new DynamicallyBindable<bool>();

            public AssertingLanguageInfo( string name ) : base(name)
            {
                // A specific culture with a name gets a checking parent built from the base
                // parent's name, recursing upward; neutral and invariant cultures keep
                // InvariantCulture. For example, en-US gets a read-only checking en, whose parent
                // is InvariantCulture. These parents are built fresh and do not come from the
                // cache.
                if ( !IsNeutralCulture && !string.IsNullOrEmpty( Name ) )
                {
                    _parent = CultureInfo.ReadOnly(new AssertingLanguageInfo(base.Parent.Name));
                }
            }

            /// <summary>
            /// Only read-only instances, as produced by CultureInfo.ReadOnly, read the current
            /// bound value of _suppressWarning; writable ones pass straight through.
            /// </summary>
            private void NotAllowedWhenReadOnly()
            {
                if ( IsReadOnly )
                {
                    _ = _suppressWarning.Value;
                }
            }

            #region Require Owned Or Frozen

            /// <summary>
            /// Every member in this region except Parent calls NotAllowedWhenReadOnly before
            /// deferring to the base CultureInfo.
            /// </summary>
            public override Calendar Calendar
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.Calendar;
                }
            }

            public override CompareInfo CompareInfo
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.CompareInfo;
                }
            }

            public override DateTimeFormatInfo DateTimeFormat
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.DateTimeFormat;
                }
                set
                {
                    NotAllowedWhenReadOnly();
                    base.DateTimeFormat = value;
                }
            }

            public override object GetFormat( Type formatType )
            {
                NotAllowedWhenReadOnly();
                return base.GetFormat( formatType );
            }

            public override int KeyboardLayoutId
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.KeyboardLayoutId;
                }
            }

            public override NumberFormatInfo NumberFormat
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.NumberFormat;
                }
                set
                {
                    NotAllowedWhenReadOnly();
                    base.NumberFormat = value;
                }
            }

            public override Calendar[] OptionalCalendars
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.OptionalCalendars;
                }
            }

            /// <summary>
            /// Returns the parent chain built in the constructor instead of the base parent, so
            /// walking Parent from en-US stays among checking cultures until InvariantCulture.
            /// </summary>
            public override CultureInfo Parent => _parent;

            public override TextInfo TextInfo
            {
                get
                {
                    NotAllowedWhenReadOnly();
                    return base.TextInfo;
                }
            }

            public override object Clone()
            {
                NotAllowedWhenReadOnly();
                return base.Clone();
            }

            #endregion Require Owned Or Frozen

            public override bool Equals( object value )
            {
                // Binds _suppressWarning to true only for the base comparison, which can read
                // overridden members such as CompareInfo; disposing the binding restores the prior
                // value even if the call throws, and GetHashCode below does the same.
                using ( _suppressWarning.BoundTo( true ) )
                {
                    return base.Equals( value );
                }
            }

            public override int GetHashCode()
            {
                using ( _suppressWarning.BoundTo( true ) )
                {
                    return base.GetHashCode();
                }
            }
        }
    }
}

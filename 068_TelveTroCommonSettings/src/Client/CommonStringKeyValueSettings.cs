using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common component for managing string key/value pair data
    /// </summary>
    [DebuggerDisplay("Key = {Key}")]
    public class CommonStringKeyValueSettings : CommonScreenSettingsBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonStringKeyValueSettings()
        {
        }

        /// <summary>
        /// Constructs an instance of the <see cref="CommonStringKeyValueSettings"/> class.
        /// </summary>
        /// <param name="key">The unique key used to identify this cache.</param>
        public CommonStringKeyValueSettings(string key)
          : base(key)
        {
        }

        /// <summary>
        /// Stores data in the cache.
        /// </summary>
        /// <param name="key">String object to store in the cache file.</param>
        /// <param name="value">Value associated with the key.</param>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public void SetString([NotNull] string key, [CanBeNull] string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            var screenSettings = GetOrCreate();
            // A null value removes the key rather than storing null, so GetString returning null
            // always means absent.
            if (value != null)
            {
                if (screenSettings.Strings == null)
                {
                    screenSettings.Strings = new StringKeyValueSettingsCollection();
                }
                screenSettings.Strings[key] = value;
            }
            else if (screenSettings.Strings != null)
            {
                screenSettings.Strings.Remove(key);
            }
        }


        /// <summary>
        /// Gets data from the cache.
        /// </summary>
        /// <param name="key">The name of the value to retieve.</param>
        /// <returns>String associated with the key.</returns>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        [CanBeNull]
        public string GetString([NotNull] string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            var screenSettings = this.FindExisting();
            if (screenSettings != null && screenSettings.Strings != null)
            {
                return screenSettings.Strings[key];
            }

            return null;
        }

        /// <summary>
        /// Gets a boolean value from the cache.
        /// </summary>
        /// <param name="key">The name of the value to retieve.</param>
        /// <returns>An instance of Nullable&lt;bool&gt; containing a value read from the cache.</returns>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public bool? GetBoolean(string key)
        {
            string stringEntry = GetString(key);
            if (stringEntry == null)
            {
                return null;
            }

            // Any stored text other than the invariant "True" reads as false, so a malformed entry
            // becomes false rather than an error.
            return stringEntry == true.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets a boolean value in the cache.
        /// </summary>
        /// <param name="key">String object to store in the cache file.</param>
        /// <param name="value">A boolean value to store in the cache.</param>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public void SetBoolean(string key, bool? value)
        {
            if (value.HasValue)
            {
                SetString(key, value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                SetString(key, null);
            }
        }

        /// <summary>
        /// Gets an integer value from the cache.
        /// </summary>
        /// <param name="key">The name of the value to retieve.</param>
        /// <returns>An instance of Nullable&lt;int&gt; containing a value read from the cache.</returns>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public int? GetInt32(string key)
        {
            string stringEntry = GetString(key);
            if (stringEntry == null)
            {
                return null;
            }

            // Throws FormatException or OverflowException if the stored text is not a valid Int32.
            return int.Parse(stringEntry, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets an integer value in the cache.
        /// </summary>
        /// <param name="key">String object to store in the cache file.</param>
        /// <param name="value">An integer value to store in the cache.</param>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public void SetInt32(string key, int? value)
        {
            if (value.HasValue)
            {
                SetString(key, value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                SetString(key, null);
            }
        }

        /// <summary>
        /// Gets a DateTime value from the cache.
        /// </summary>
        /// <param name="key">The name of the value to retieve.</param>
        /// <returns>An instance of Nullable&lt;DateTime&gt; containing a value read from the cache.</returns>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public DateTime? GetDateTime(string key)
        {
            string stringEntry = GetString(key);
            if (stringEntry == null)
            {
                return null;
            }

            // The "s" sortable format drops fractions of a second and time zone, so round trips
            // lose both; AssumeLocal reads the result as local time.
            return DateTime.ParseExact(stringEntry, "s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);
        }

        /// <summary>
        /// Sets a DateTime value in the cache.
        /// </summary>
        /// <param name="key">String object to store in the cache file.</param>
        /// <param name="value">A DateTime value to store in the cache.</param>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public void SetDateTime(string key, DateTime? value)
        {
            if (value.HasValue)
            {
                SetString(key, value.Value.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                SetString(key, null);
            }
        }

        /// <summary>
        /// Gets an enumeration value from the cache.
        /// </summary>
        /// <typeparam name="T">A structure that is a enumeration type e.g. Visibility</typeparam>
        /// <param name="key">The name of the value to retieve.</param>
        /// <returns>An instance of Nullable&lt;T&gt; containing a value read from the cache.</returns>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public T? GetEnumeration<T>(string key)
          where T : struct
        {
            // The struct constraint cannot require an enum, so this is checked at run time.
            if (!typeof(T).IsEnum)
            {
                throw new InvalidOperationException("Must specify a type of enumeration.");
            }

            string stringEntry = GetString(key);
            if (stringEntry == null)
            {
                return null;
            }

            // Parsing is case sensitive and also accepts numeric strings, even ones not defined in
            // T.
            return (T)Enum.Parse(typeof(T), stringEntry);
        }

        /// <summary>
        /// Sets an enomumeration value in the cache.
        /// </summary>
        /// <param name="key">String object to store in the cache file.</param>
        /// <param name="value">An enumeration value to store in the cache.</param>
        /// <exception cref="ArgumentNullException">
        /// The 'key' parameter is null.
        /// </exception>
        public void SetEnumeration(string key, Enum value)
        {
            if (value != null)
            {
                // Stores the member name, which GetEnumeration parses back.
                SetString(key, value.ToString());
            }
            else
            {
                SetString(key, null);
            }
        }
    }
}

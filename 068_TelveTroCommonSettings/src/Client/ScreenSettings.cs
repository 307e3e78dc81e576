/*
 * Holds the saved layout for one screen, identified by Key: a splitter, a grid settings
 * collection, filter settings, an optional string key/value bag and a dock settings string. Each
 * child object's own change event is routed through Sub_ScreenSettingsChanged into the single
 * ScreenSettingsChanged event, so a listener here hears edits made anywhere below this object. The
 * scalar properties raise the event themselves, and only when the new value differs from the old
 * one. Grid header view styles are kept as text entries in Strings. SetGridHeaderViewStyle writes
 * them and GetGridHeaderViewStyle reads them back, using the two private converters.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.Common.Settings;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    public class ScreenSettings
    {
        #region Delegates

        public delegate void ScreenSettingsChangedEventHandler(object sender, EventArgs e);

        #endregion

        #region Events

        public event ScreenSettingsChangedEventHandler ScreenSettingsChanged;

        #endregion

        #region Constants

        /// <summary>
        /// Prefix joined with a grid key to form the name of the Strings entry that holds that
        /// grid's header view style.
        /// </summary>
        private const string GridHeaderViewStyleKeyBase = "GridHeaderViewStyle_";

        #endregion

        #region Constructors

        /// <summary>
        /// The children are assigned through their properties rather than the fields, so each one
        /// is subscribed to Sub_ScreenSettingsChanged from the start. Strings stays null until a
        /// style is first stored.
        /// </summary>
        public ScreenSettings()
        {
            SplitterSettings = new SplitterSettings();
            GridSettingsCollection = new GridSettingsCollection();
            FilterSettings = new FilterSettings();
        }

        #endregion

        #region Private Fields

        private string _key = string.Empty;
        private SplitterSettings _splitterSettings;
        private GridSettingsCollection _gridSettingsCollection;
        private FilterSettings _filterSettings;
        private StringKeyValueSettingsCollection _strings;
        private string _dockSettings;

        #endregion

        #region Public Properties

        public string Key
        {
            get { return _key; }
            set
            {
                // Compared by string value, so setting equal text again raises no event.
                if (value != _key)
                {
                    _key = value;
                    OnScreenSettingsChanged();
                }
            }
        }

        public SplitterSettings SplitterSettings
        {
            get { return _splitterSettings; }
            set
            {
                // Expects a non-null value, because its change event is subscribed before the
                // field is stored. The assignment raises no ScreenSettingsChanged by itself; only
                // later edits inside the object do.
                if (value != _splitterSettings)
                {
                    value.SplitterSettingsChanged += Sub_ScreenSettingsChanged;
                    _splitterSettings = value;
                }
            }
        }

        public GridSettingsCollection GridSettingsCollection
        {
            get { return _gridSettingsCollection; }
            set
            {
                if (value != _gridSettingsCollection)
                {
                    value.GridSettingsCollectionChanged += Sub_ScreenSettingsChanged;
                    _gridSettingsCollection = value;
                }
            }
        }

        public FilterSettings FilterSettings
        {
            get { return _filterSettings; }
            set
            {
                if (value != _filterSettings)
                {
                    value.FilterSettingsChanged += Sub_ScreenSettingsChanged;
                    _filterSettings = value;
                }
            }
        }

        /// <summary>
        /// May be null. The null checks on both the old and the new value let the collection be
        /// cleared or replaced, moving the subscription from the old collection to the new one.
        /// XmlElement makes the serializer write each entry directly as a String element.
        /// </summary>
        [CanBeNull]
        [XmlElement("String"), DefaultValue(null)]
        public StringKeyValueSettingsCollection Strings
        {
            get { return _strings; }
            set
            {
                if (value != _strings)
                {
                    if (_strings != null)
                    {
                        _strings.CollectionChanged -= Sub_ScreenSettingsChanged;
                    }

                    if (value != null)
                    {
                        value.CollectionChanged += Sub_ScreenSettingsChanged;
                    }

                    _strings = value;
                }
            }
        }

        public string DockSettings
        {
            get { return _dockSettings; }
            set
            {
                if (value != _dockSettings)
                {
                    _dockSettings = value;
                    OnScreenSettingsChanged();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores the style under "GridHeaderViewStyle_" plus gridKey, for example
        /// "GridHeaderViewStyle_Orders" = "GroupBy". Strings is created here when it is still null.
        /// </summary>
        public void SetGridHeaderViewStyle([NotNull] string gridKey, ViewStyleBand viewStyleBand)
        {
            var key = GridHeaderViewStyleKeyBase + gridKey;
            var newValue = ToString(viewStyleBand);
            // Creating the collection through the property subscribes to its CollectionChanged
            // event, so later edits to it can reach ScreenSettingsChanged.
            if (Strings == null)
            {
                Strings = new StringKeyValueSettingsCollection();
            }
            var value = Strings[key];

            // Example: if the entry reads "Vertical" and the new style is Horizontal, the old
            // entry is removed and a new "Horizontal" pair is added in its place. An equal value
            // leaves the collection untouched.
            if (value != newValue)
            {
                Strings.Remove(key);
                Strings.Add(new StringKeyValueSettings(key, newValue));
            }
        }

        public ViewStyleBand? GetGridHeaderViewStyle([NotNull] string gridKey)
        {
            if (Strings == null)
            {
                return null;
            }

            // Keys are matched case-insensitively, so an entry stored as
            // "gridheaderviewstyle_orders" is found for gridKey "Orders". The value is then
            // fetched with the key exactly as it was stored. Returns null when no key matches.
            foreach (StringKeyValueSettings keyValue in Strings)
            {
                var key = GridHeaderViewStyleKeyBase + gridKey;

                if (string.Equals(keyValue.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return ToViewStyleBand(Strings[keyValue.Key]);
                }
            }

            return null;
        }

        /// <summary>
        /// The text match ignores case: "vertical" gives Vertical and "groupby" gives
        /// OutlookGroupBy. Null or any other text falls back to Horizontal.
        /// </summary>
        private static ViewStyleBand ToViewStyleBand([CanBeNull] string viewStyleBandName)
        {
            if (string.Equals("Vertical", viewStyleBandName, StringComparison.OrdinalIgnoreCase))
            {
                return ViewStyleBand.Vertical;
            }
            else if (string.Equals("GroupBy", viewStyleBandName, StringComparison.OrdinalIgnoreCase))
            {
                return ViewStyleBand.OutlookGroupBy;
            }

            return ViewStyleBand.Horizontal;
        }

        /// <summary>
        /// Inverse of ToViewStyleBand, so OutlookGroupBy round-trips through "GroupBy". Every value
        /// other than OutlookGroupBy and Vertical is written as "Horizontal".
        /// </summary>
        [NotNull]
        private static string ToString(ViewStyleBand viewStyleBand)
        {
            var name = "Horizontal";

            if (viewStyleBand == ViewStyleBand.OutlookGroupBy)
            {
                name = "GroupBy";
            }
            else if (viewStyleBand == ViewStyleBand.Vertical)
            {
                name = "Vertical";
            }

            return name;
        }

        /// <summary>
        /// Does nothing when no handler is attached. The sender is always this screen settings
        /// object, even when the change came from a child.
        /// </summary>
        private void OnScreenSettingsChanged()
        {
            if (ScreenSettingsChanged != null)
            {
                ScreenSettingsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shared handler for all child change events; it drops the child sender and re-raises the
        /// event from this object.
        /// </summary>
        private void Sub_ScreenSettingsChanged(object sender, EventArgs e)
        {
            OnScreenSettingsChanged();
        }

        #endregion
    }
}

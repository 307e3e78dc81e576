/*
 * Holds client filter settings that are written to XML, mostly as attributes, with each chosen
 * search field identified either by a column key or by a filter base type id plus a lookup display
 * member. FilterSettings raises FilterSettingsChanged from its setters and from CopyFrom, and its
 * ShouldSerialize methods keep empty arrays out of the XML.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    public class SelectedSearchField : IEquatable<SelectedSearchField>
    {
        /// <summary>
        /// Only the column key is set, so FilterBaseTypeID stays 0 and LookupDisplayMember stays
        /// null.
        /// </summary>
        public SelectedSearchField(string columnKey) : this()
        {
            ColumnKey = columnKey;
        }

        public SelectedSearchField(int filterBaseTypeId, string lookupDisplayMember) : this()
        {
            FilterBaseTypeID = filterBaseTypeId;
            LookupDisplayMember = lookupDisplayMember;
        }

        private SelectedSearchField()
        {
        }

        [CanBeNull]
        [XmlAttribute]
        public string ColumnKey { get; set; }

        [XmlAttribute]
        [DefaultValue(0)]
        public int FilterBaseTypeID { get; set; }

        [CanBeNull]
        [XmlAttribute]
        public string LookupDisplayMember { get; set; }

        /// <summary>
        /// All three properties must match; static Equals treats two null strings as equal, so
        /// column-key-only fields with the same key compare equal.
        /// </summary>
        public bool Equals(SelectedSearchField other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.ColumnKey, ColumnKey) && other.FilterBaseTypeID == FilterBaseTypeID &&
                   Equals(other.LookupDisplayMember, LookupDisplayMember);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals a
            // SelectedSearchField.
            if (obj.GetType() != typeof(SelectedSearchField)) return false;
            return Equals((SelectedSearchField)obj);
        }

        /// <summary>
        /// Hashes the same three properties Equals compares, so equal instances hash alike; for
        /// example, a null ColumnKey, id 5 and null lookup member give (0*397)^5 = 5, then
        /// (5*397)^0 = 1985.
        /// </summary>
        public override int GetHashCode()
        {
            var result = ColumnKey != null ? ColumnKey.GetHashCode() : 0;
            result = (result * 397) ^ FilterBaseTypeID;
            result = (result * 397) ^ (LookupDisplayMember != null ? LookupDisplayMember.GetHashCode() : 0);
            return result;
        }
    }

    public class FilterSettings
    {
        public delegate void FilterSettingsChangedEventHandler(object sender, EventArgs e);

        public event FilterSettingsChangedEventHandler FilterSettingsChanged;

        /// <summary>
        /// Starts at -1 to match DefaultValue, so the attribute is left out of the XML until the
        /// value changes.
        /// </summary>
        private int _baseId = -1;

        private string _method = "";

        private string _from = "";

        private string _to = "";

        private int[] _selectedKeys = new int[0];

        private bool _expanded = false;

        private SelectedSearchField[] _selectedSearchFields;

        [XmlAttribute]
        [DefaultValue(-1)]
        public int BaseId
        {
            get => _baseId;
            set
            {
                if (value == _baseId) return;
                _baseId = value;
                OnFilterSettingsChanged();
            }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string Method
        {
            get => _method;
            set
            {
                if (value == _method) return;
                _method = value;
                OnFilterSettingsChanged();
            }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string From
        {
            get => _from;
            set
            {
                if (value == _from) return;
                _from = value;
                OnFilterSettingsChanged();
            }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string To
        {
            get => _to;
            set
            {
                if (value == _to) return;
                _to = value;
                OnFilterSettingsChanged();
            }
        }

        public int[] SelectedKeys
        {
            get => _selectedKeys;
            set
            {
                // This compares references: assigning a new array with the same contents still
                // raises the event, while changing the current array's items in place raises
                // nothing.
                if (value == _selectedKeys) return;
                _selectedKeys = value;
                OnFilterSettingsChanged();
            }
        }

        /// <summary>
        /// By the XmlSerializer ShouldSerialize naming pattern, SelectedKeys is written only when
        /// the array has at least one entry.
        /// </summary>
        public bool ShouldSerializeSelectedKeys()
        {
            return _selectedKeys != null && _selectedKeys.Length > 0;
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (value == _expanded) return;
                _expanded = value;
                OnFilterSettingsChanged();
            }
        }

        [NotNull]
        public SelectedSearchField[] SelectedSearchFields
        {
            // A stored null reads back as a new empty array, so callers never see null.
            get => _selectedSearchFields ?? new SelectedSearchField[0];
            set
            {
                // Unlike the other setters, there is no equality check, so every assignment raises
                // the event.
                _selectedSearchFields = value;
                OnFilterSettingsChanged();
            }
        }

        public bool ShouldSerializeSelectedSearchFields()
        {
            return _selectedSearchFields != null && _selectedSearchFields.Length > 0;
        }

        public void CopyFrom(FilterSettings filterSettings)
        {
            // Fields are written directly so the setters do not each raise the event; one
            // notification follows. The arrays are shared with the source rather than copied, and
            // a null SelectedSearchFields in the source arrives here as an empty array.
            _baseId = filterSettings.BaseId;
            _method = filterSettings.Method;
            _from = filterSettings.From;
            _to = filterSettings.To;
            _selectedKeys = filterSettings.SelectedKeys;
            _expanded = filterSettings.Expanded;
            _selectedSearchFields = filterSettings.SelectedSearchFields;

            OnFilterSettingsChanged();
        }

        private void OnFilterSettingsChanged()
        {
            // When nothing is subscribed, the null-conditional call does nothing.
            FilterSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

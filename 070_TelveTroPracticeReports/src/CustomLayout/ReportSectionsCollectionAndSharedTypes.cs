/*
 * Keeps report sections in a named, ordered collection and declares enums, a delegate and
 * interfaces used across the report code. ReportSectionsCollection stores each section twice: a
 * hashtable for lookup by name, and an ArrayList of names that fixes the index order. Adding a
 * section subscribes the collection to the section's rename events. NameChanging vetoes a name
 * already in use, and NameChanged re-keys the section so both stores stay in step. Remove and
 * Clear detach those handlers again.
 */
using System;
using System.Collections;
using System.Data;
using TelveTro.Common;
using DataSet = System.Data.DataSet;


namespace TelveTro.Practice.Reports.CustomLayout
{
    public enum OutputOverride
    {
        None,
        Description
    }

    #region ReportSectionsCollection

    public class ReportSectionsCollection : ICollection
    {
        /// <summary>
        /// Names in insertion order. The int indexer and the enumerator walk this list, so it must
        /// hold exactly the keys of _sections.
        /// </summary>
        private readonly ArrayList _sectionNames = new ArrayList();
        /// <summary>
        /// Name-to-section lookup. A missing name gives null from the string indexer through the as
        /// cast.
        /// </summary>
        private readonly Hashtable _sections = new Hashtable();

        public ReportSection this[string name]
        {
            get
            {
                return _sections[name] as ReportSection;
            }
        }

        public ReportSection this[int index]
        {
            get
            {
                // Maps a position to its name and then to the section. An index outside the name
                // list throws from the ArrayList.
                return _sections[_sectionNames[index]] as ReportSection;
            }
        }

        #region Enumerator
        /// <summary>
        /// Walks the collection by position through the int indexer, reading it live. It keeps no
        /// snapshot, so adds or removes during enumeration change what it returns.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            private readonly ReportSectionsCollection _sections;
            private int _position = -1;

            public Enumerator(ReportSectionsCollection sections)
            {
                _sections = sections;
            }

            public ReportSection Current
            {
                get
                {
                    return _sections[_position];
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return _sections[_position];
                }
            }

            public void Reset()
            {
                _position = -1;
            }

            public bool MoveNext()
            {
                // Starting at -1, the first call moves to 0. With Count 3 it returns true for
                // positions 0, 1 and 2, then false, leaving the position at 2.
                if (_position < _sections.Count - 1)
                {
                    _position++;
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region ICollection Members

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return _sections.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            // Copies the hashtable's DictionaryEntry pairs in hash order, not ReportSection values
            // in index order.
            _sections.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IEnumerable Members

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        public void Add(ReportSection section)
        {
            Add(section.Name, section);
        }

        public void Clear()
        {
            // Each section's controls are cleared and its rename handlers detached before the
            // stores are emptied. The loop reads by index, so the stores must stay intact until it
            // ends.
            foreach (ReportSection section in this)
            {
                section.Controls.Clear();
                section.NameChanging -= Section_NameChanging;
                section.NameChanged -= Section_NameChanged;
            }

            _sections.Clear();
            _sectionNames.Clear();
        }

        public void Remove(ReportSection section)
        {
            Remove(section.Name);
        }

        public void Remove(string name)
        {
            // The name is expected to exist; otherwise the lookup yields null.
            ReportSection section = this[name];
            section.NameChanging -= Section_NameChanging;
            section.NameChanged -= Section_NameChanged;

            // Both stores are trimmed so that index order and name lookup stay aligned.
            _sections.Remove(name);
            _sectionNames.Remove(name);
        }

        public void RemoveAt(int index)
        {
            string name = this[index].Name;
            Remove(name);
        }

        public bool Exists(string name)
        {
            return _sections.ContainsKey(name);
        }

        private void Add(string sectionName, ReportSection section)
        {
            // Duplicate names are rejected before either store changes, so a failed add leaves the
            // collection untouched.
            if (_sectionNames.Contains(sectionName))
            {
                throw new ArgumentException(StringFormatter.Format(DoNotTranslate.ErrorFormat_ReportSectionWithNameAlreadyExists, sectionName), "sectionName");
            }
            _sectionNames.Add(sectionName);
            _sections.Add(sectionName, section);
            // Subscribing lets the collection veto and follow renames of the sections it holds.
            section.NameChanging += Section_NameChanging;
            section.NameChanged += Section_NameChanged;
        }

        private void Section_NameChanging(object sender, NameChangingEventArgs e)
        {
            // Vetoes a rename whose target is already a key, including a rename to the section's
            // own current name.
            if (Exists(e.NewName))
            {
                e.Cancel = true;
            }
        }

        private void Section_NameChanged(object sender, NameChangedEventArgs e)
        {
            // Removes and re-adds the section, so its new name goes to the end of the index order.
            // Example: with A, B and C added, renaming B to D gives the order A, C, D, and this[1]
            // becomes C.
            ReportSection section = this[e.OldName];
            Remove(section);
            Add(e.NewName, section);
        }
    }
    #endregion
}

namespace TelveTro.Practice.Reports
{
    public enum ReportControlType
    {
        Control,
        TextBox,
        Line,
        SubReport,
        Shape,
        Image,
        Label,
        RichTextBox,
        Chart
    }

    public delegate void AddReportRequest(DataRow reportDefinition, DataTable reportRequests);

    /// <summary>
    /// Each Create or Handle member has a matching Can member that tests the same layout name,
    /// class name or hyperlink.
    /// </summary>
    public interface IModuleReportClassFactory
    {
        string Name { get; set; }
        System.Reflection.Assembly ContainingAssembly { get; set; }
        CustomLayout.CustomReportLayout CreateCustomReportLayout(string customLayout, CustomLayout.CustomReportLayoutUpdaterInfo updaterInfo);
        bool CanCreateCustomReportLayout(string customLayoutName);
        DrillDownBase CreateDrillDownClass(string className);
        bool CanCreateDrillDownClass(string className);
        void HandleHyperlink(string hyperlink, DrillDownBase drillDownBase, ReportViewer.MultiReportViewer viewer);
        bool CanHandleHyperlink(string hyperlink, DrillDownBase drillDownBase);
    }

    internal enum ReportFileByType
    {
        /// <summary>
        /// Values start at 1, so the default value 0 matches no named member.
        /// </summary>
        CurrentYearEnd = 1,
        CurrentPeriodEnd = 2,
        ReportDate = 3
    }

    public enum PageHeaderPrintOnPages
    {
        AllPages,
        NotWithReportHeader
    }

    public interface IDrillDownToReport
    {
        DataSet ReportInformation { get; }
    }

    internal enum GenerateType
    {
        GeneratePrintExcelNone,
        GeneratePrintExcelOnly,
        GeneratePrintExcelAlso,
        GeneratePreview
    }

    #region CustomReportOptionControlType enum
    public enum CustomReportOptionControlType
    {
        Label, // 0
        CheckBox, // 1
        RadioButton, // 2
        ComboBox, // 3
        EditBox, // 4
        CheckComboNumeric, // 5
        ExtendedLabel = 10, // 10
        ExtendedCheckBox, // 11
        ExtendedRadioButton, // 12
        ExtendedComboBox, // 13
        ExtendedEditBox // 14
    }
    #endregion
}

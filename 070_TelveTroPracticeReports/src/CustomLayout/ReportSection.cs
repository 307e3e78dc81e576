/*
 * Holds the layout record for one ActiveReports section: its name, formulas, print settings and
 * the ReportControlsCollection of controls placed in it. Like ReportControl, it raises
 * NameChanging and then NameChanged before adopting a new name, whether the name comes from the
 * Name setter or from attaching a live Section. A cancelled NameChanging leaves both the name and
 * the section unchanged. ShouldSummarize combines the DoNotSummarize flag with the class of the
 * attached section.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region ReportSection

    public class ReportSection
    {
        #region ReportSection Members

        private Section _section;
        /// <summary>
        /// Each section owns its own collection, so control names must be unique only within one
        /// section.
        /// </summary>
        private ReportControlsCollection _controls;
        private string _name;
        private string _formula;
        private string _bookmarkField;
        private string _printWhen;
        private bool _useDetailGroup;
        private int _subSectionGroupLevel;

        #endregion ReportSection Members

        #region ReportSection Events

        internal event NameChangingEventHandler NameChanging;
        internal event NameChangedEventHandler NameChanged;

        #endregion ReportSection Events

        #region ReportSection Constructors
        public ReportSection()
        {
            // The string fields start empty to match their DefaultValue("") attributes, so they
            // are omitted from the XML when unused.
            _controls = new ReportControlsCollection();
            _formula = string.Empty;
            _bookmarkField = string.Empty;
            _printWhen = string.Empty;
        }

        #endregion ReportSection Constructors

        #region ReportSection Attributes

        [XmlIgnore]
        public Section Section
        {
            get { return _section; }
            set
            {
                // Reassigning the same section does nothing, and a null section throws when its
                // Name is read. A vetoed name leaves the old section attached.
                if (_section != value && OnNameChanged(_name, value.Name))
                {
                    _section = value;
                    // The name is taken from the section, so nothing is written back to it.
                    _name = _section.Name;
                }
            }
        }

        public ReportControlsCollection Controls
        {
            get { return _controls; }
            set { _controls = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                // The events fire before _name changes, and the new name is then mirrored onto the
                // attached section.
                if (_name != value && OnNameChanged(_name, value))
                {
                    _name = value;
                    if (_section != null)
                    {
                        _section.Name = _name;
                    }
                }
            }
        }

        [XmlAttribute, DefaultValue("")]
        public string Formula
        {
            get { return _formula; }
            set { _formula = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string BookmarkField
        {
            get { return _bookmarkField; }
            set { _bookmarkField = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string PrintWhen
        {
            get { return _printWhen; }
            set { _printWhen = value; }
        }

        /// <summary>
        /// All pages is the starting value and is omitted from the XML.
        /// </summary>
        [XmlAttribute, DefaultValue(PageHeaderPrintOnPages.AllPages)]
        public PageHeaderPrintOnPages PageHeaderPrintOnPages
        {
            get;
            set;
        }

        [XmlAttribute, DefaultValue(false)]
        public bool UseDetailGroup
        {
            get { return _useDetailGroup; }
            set { _useDetailGroup = value; }
        }

        [XmlAttribute, DefaultValue(false)]
        public bool DoNotSummarize
        {
            get;
            set;
        }

        /// <summary>
        /// This is a read-only property that means that this section is a group header
        /// or footer, as opposed to a detail section, which cannot have summary fields.
        /// </summary>
        [XmlIgnore]
        public bool ShouldSummarize
        {
            get
            {
                // With no Section attached, the Detail test is false, so the result depends only
                // on DoNotSummarize.
                return !DoNotSummarize && !(Section is Detail);
            }
        }

        [XmlAttribute, DefaultValue(0)]
        public int SubSectionGroupLevel
        {
            // 0 is the starting value and is omitted from the XML.
            get { return _subSectionGroupLevel; }
            set { _subSectionGroupLevel = value; }
        }
        #endregion ReportSection Attributes

        #region ReportSection Private Methods
        private bool OnNameChanged(string oldName, string newName)
        {
            // Renaming to the current name is accepted silently. Otherwise any NameChanging
            // handler can veto, and NameChanged runs only for accepted renames.
            if (oldName == newName)
            {
                return true;
            }

            var e = new NameChangingEventArgs(oldName, newName);
            if (NameChanging != null)
            {
                NameChanging(this, e);
            }

            if (!e.Cancel && NameChanged != null)
            {
                NameChanged(this, new NameChangedEventArgs(oldName, newName));
            }

            return !e.Cancel;
        }
        #endregion ReportSection Private Methods
    }

    #endregion ReportSection
}

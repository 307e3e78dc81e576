/*
 * Holds report-level settings from a layout file. Scalar XML attributes describe filter, detail
 * and grouping choices, and there are three child collections: predefined groups, option groups
 * and custom options. The constructor creates all three collections empty, so they are non-null
 * unless a caller assigns null through the setters. DefaultUserReportOptions copies two detail
 * settings into a caller's UserReportOptions. DefaultDateRangeBasedOn derives its value from
 * DetailLineBasedOn on every read.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using DataEnumerations = TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region ReportOptions

    public class ReportOptions
    {
        #region ReportOptions Members

        /// <summary>
        /// These starting values equal each property's DefaultValue attribute, so a fresh instance
        /// writes none of these attributes.
        /// </summary>
        private int _filterBase = 0;
        private string _detailBase = string.Empty;
        private string _detailByForSubReport = string.Empty;
        private string _detailBy = string.Empty;
        private int _groupByCount = 0;
        private int _detailLineCount = 0;
        private PredefinedReportGroupsCollection _predefinedReportGroups;
        private OptionsGroupsCollection _optionsGroups;
        private CustomReportOptionsCollection _customReportOptions;

        #endregion ReportOptions Members

        #region ReportOptions Constructors

        public ReportOptions()
        {
            // Auto-properties start as null, so they are set to empty to match DefaultValue("")
            // and stay out of the XML when unused.
            DetailLineBasedOn = string.Empty;
            DrillDownType = string.Empty;
            _predefinedReportGroups = new PredefinedReportGroupsCollection();
            _optionsGroups = new OptionsGroupsCollection();
            _customReportOptions = new CustomReportOptionsCollection();
        }

        #endregion ReportOptions Constructors

        #region ReportOptions Attributes
        [XmlAttribute, DefaultValue(0)]
        public int FilterBase
        {
            get { return _filterBase; }
            set { _filterBase = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string DetailBase
        {
            get { return _detailBase; }
            set { _detailBase = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string DetailByForSubReport
        {
            get { return _detailByForSubReport; }
            set { _detailByForSubReport = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string DetailBy
        {
            get { return _detailBy; }
            set { _detailBy = value; }
        }

        [XmlAttribute, DefaultValue(0)]
        public int GroupByCount
        {
            get { return _groupByCount; }
            set { _groupByCount = value; }
        }

        [XmlAttribute, DefaultValue(0)]
        public int DetailLineCount
        {
            get { return _detailLineCount; }
            set { _detailLineCount = value; }
        }

        /// <summary>
        /// Data view object type that DetailLine1 displays
        /// </summary>
        [XmlAttribute, DefaultValue("")]
        public string DetailLineBasedOn
        {
            get;
            set;
        }

        /// <summary>
        /// If true, prevents the report from automatically turning off "DetailLine2" when no second line options are selected.
        /// </summary>
        [XmlAttribute, DefaultValue(false)]
        public bool DetailLine2TurnOffAutomatic
        {
            // Stays false unless set, which leaves the automatic turning off of the second detail
            // line enabled.
            get;
            set;
        }

        [XmlAttribute, DefaultValue("")]
        public string DrillDownType
        {
            get;
            set;
        }
        #endregion ReportOptions Attributes

        #region ReportOptions Properties
        public PredefinedReportGroupsCollection PredefinedReportGroups
        {
            // Has no XmlAttribute, so the serializer writes the collection as a child element.
            // Assigning a new collection replaces the instance, and earlier references keep the
            // old one.
            get { return _predefinedReportGroups; }
            set { _predefinedReportGroups = value; }
        }

        public OptionsGroupsCollection OptionsGroups
        {
            get { return _optionsGroups; }
            set { _optionsGroups = value; }
        }

        public CustomReportOptionsCollection CustomReportOptions
        {
            get { return _customReportOptions; }
            set { _customReportOptions = value; }
        }

        internal DataEnumerations.DateRangeBasedOn DefaultDateRangeBasedOn
        {
            // Not cached: changing DetailLineBasedOn changes the next result.
            get { return DataEnumerations.DateRangeBasedOnOptions.GetDefault(DetailLineBasedOn); }
        }
        #endregion ReportOptions Properties

        #region Methods

        /// <remarks>
        /// The returned UserReportOptions is in the same instance as the 
        /// passed in UserReportOptions
        /// </remarks>
        internal UserReportOptions DefaultUserReportOptions(UserReportOptions userOptions)
        {
            // Mutates the argument and returns the same object. DetailByForSubReport goes into
            // DetailGroupForSubReport, and all other user options are left as they were.
            userOptions.DetailGroupForSubReport = DetailByForSubReport;
            userOptions.DetailLineBasedOn = DetailLineBasedOn;

            return userOptions;
        }

        #endregion Methods
    }

    #endregion ReportOptions
}

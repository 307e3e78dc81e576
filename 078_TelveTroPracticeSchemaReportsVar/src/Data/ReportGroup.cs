/*
 * Describes one grouping level of a report as XML attributes: the group-by formula and its text,
 * the sort formula and its text, the sort direction and a page-break flag. The constructor calls
 * Clear, so every field starts at the value its DefaultValue attribute names, and XmlSerializer
 * leaves unchanged values out of the XML. Each SetGroupBy helper fills GroupBy and SortOn together
 * from one formula, building a different bracketed sort expression for each kind of grouping.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class ReportGroup
    {
        public ReportGroup()
        {
            Clear();
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string GroupBy
        {
            get { return _groupByFormula; }
            set { _groupByFormula = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string GroupByText
        {
            get { return _groupByText; }
            set { _groupByText = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string SortOn
        {
            get { return _sortOnFormula; }
            set { _sortOnFormula = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string SortOnText
        {
            get { return _sortOnText; }
            set { _sortOnText = value; }
        }

        [XmlAttribute]
        [DefaultValue(SortDirection.Ascending)]
        public SortDirection SortDirection
        {
            get { return _sortDirection; }
            set { _sortDirection = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool PageBreaks
        {
            get { return _pageBreaks; }
            set { _pageBreaks = value; }
        }

        /// <summary>
        /// Resets every field to the value its DefaultValue attribute gives. Strings become empty
        /// rather than null, so readers never get null from a fresh or cleared group.
        /// </summary>
        public void Clear()
        {
            _groupByFormula = string.Empty;
            _groupByText = string.Empty;
            _sortOnFormula = string.Empty;
            _sortOnText = string.Empty;
            _sortDirection = SortDirection.Ascending;
            _pageBreaks = false;
        }

        /// <summary>
        /// GroupBy gets the formatted date text from DateVariable.GetDateFormat, while SortOn keeps
        /// the raw formula in brackets. For example, "X" gives SortOn "[X]".
        /// </summary>
        public void SetGroupByDate(string groupByFormula)
        {
            GroupBy = DateVariable.GetDateFormat(groupByFormula, OutputFormatDate.RegionalYearLongMonthNameDay);
            SortOn = "[" + groupByFormula + "]";
        }

        public void SetGroupByDescription(string groupByFormula)
        {
            SetGroupBy("Description", groupByFormula);
        }

        public void SetGroupById(string groupByFormula)
        {
            SetGroupBy("ID", groupByFormula);
        }

        public void SetGroupByKey(string groupByFormula)
        {
            SetGroupBy("Key", groupByFormula);
        }

        /// <summary>
        /// SetGroupByKey leaves SortOn as "[Key(f)]", and GroupBy is then set to the same text. For
        /// example, "Patient" gives both GroupBy and SortOn "[Key(Patient)]".
        /// </summary>
        public void SetGroupByOrderEntered(string groupByFormula)
        {
            SetGroupByKey(groupByFormula);
            GroupBy = SortOn;
        }


        /// <summary>
        /// GroupBy keeps the raw formula, and SortOn wraps it in the named function inside
        /// brackets. For example, ("ID", "Provider") gives GroupBy "Provider" and SortOn
        /// "[ID(Provider)]".
        /// </summary>
        private void SetGroupBy(string sortOnVariable, string groupByFormula)
        {
            GroupBy = groupByFormula;
            SortOn = StringFormatter.Format("[{0}({1})]", sortOnVariable, groupByFormula);
        }


        private string _groupByFormula;
        private string _groupByText;
        private string _sortOnFormula;
        private string _sortOnText;
        private SortDirection _sortDirection;
        private bool _pageBreaks;
    }
}

/*
 * Holds one predefined grouping level: the group-by and sort-on strings and the level number. The
 * two strings start empty and carry DefaultValue(""), so empty values are left out of the XML.
 * GroupLevel has no default attribute and is always written.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region PredefinedReportGroup

    public class PredefinedReportGroup
    {
        #region PredefinedReportGroup Members

        private string _groupBy = string.Empty;
        private string _sortOn = string.Empty;
        /// <summary>
        /// Level 0 is the starting value. Clone copies it with the two strings.
        /// </summary>
        private int _groupLevel = 0;

        #endregion PredefinedReportGroup Members

        #region PredefinedReportGroup Attributes

        [XmlAttribute, DefaultValue("")]
        public string GroupBy
        {
            get { return _groupBy; }
            set { _groupBy = value; }
        }

        [XmlAttribute, DefaultValue("")]
        public string SortOn
        {
            get { return _sortOn; }
            set { _sortOn = value; }
        }

        [XmlAttribute]
        public int GroupLevel
        {
            get { return _groupLevel; }
            set { _groupLevel = value; }
        }

        #endregion PredefinedReportGroup Attributes
    }

    #endregion PredefinedReportGroup
}

/*
 * Describes where a report's rows come from as an XML-serializable tree. It holds a primary table,
 * extra sorts, sub-report link settings, two filter collections and an optional nested
 * ReportSourceData. Each AddFilter helper builds one SourceDataFilter with a fixed operator and
 * flags, then appends it to SourceDataFilters, so filters stay in call order. Serialize and
 * Deserialize turn the whole tree into XML text and back.
 */
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class ReportSourceData
    {
        /// <summary>
        /// Strings start empty and both collections start non-null, so the AddFilter helpers can
        /// append without checks. PrimaryTable stays null until it is set.
        /// </summary>
        public ReportSourceData()
        {
            _additionalSorts = string.Empty;
            SubReportLink = string.Empty;
            _filterBasePairs = new FilterBasePairsCollection();
            _sourceDataFilters = new SourceDataFiltersCollection();
        }

        [XmlAttribute]
        public string PrimaryTable
        {
            get { return _primaryTable; }
            set { _primaryTable = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string AdditionalSorts
        {
            get { return _additionalSorts; }
            set { _additionalSorts = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string SubReportLink { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsSubReportFilteredByKeys { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool UseOr
        {
            get { return _useOr; }
            set { _useOr = value; }
        }

        public FilterBasePairsCollection FilterBasePairs
        {
            get { return _filterBasePairs; }
            set { _filterBasePairs = value; }
        }

        [XmlElement]
        public ReportSourceData AdditionalSourceData
        {
            get { return _additionalSourceData; }
            set { _additionalSourceData = value; }
        }

        public SourceDataFiltersCollection SourceDataFilters
        {
            get { return _sourceDataFilters; }
            set { _sourceDataFilters = value; }
        }

        /// <summary>
        /// Builds a single filter: a null check on the field, with a chained "= officeKey" filter
        /// joined by the OR flag. For example, ("OfficeKey", 5) gives value "true" with
        /// IsCheckForNull, and an AdditionalFilter "OfficeKey = 5".
        /// </summary>
        public void AddFilterForOfficeSecurity(string fieldName, int officeKey)
        {
            var filter = GetFilterForNull(fieldName, true);
            filter.AdditionalFilter = GetFilterForKey(fieldName, officeKey);
            filter.AdditionalFilterUseOr = true;
            SourceDataFilters.Add(filter);
        }

        /// <summary>
        /// The keys are wrapped in parentheses for an IN comparison, so "1,2,3" becomes "(1,2,3)".
        /// An empty builder gives "()".
        /// </summary>
        public void AddFilterForKeys(string fieldName, StringBuilder itemKeys)
        {
            AddFilterAsComparison(fieldName, "IN", InvariantCulture.Format("({0})", itemKeys));
        }

        public void AddFilterForKey(string fieldName, int itemKey)
        {
            SourceDataFilters.Add(GetFilterForKey(fieldName, itemKey));
        }

        /// <summary>
        /// The value is turned to text with invariant culture and marked for quoting, so the result
        /// does not depend on the machine's date format.
        /// </summary>
        public void AddFilterForDate(string fieldName, object fieldValue)
        {
            SourceDataFilters.Add(new SourceDataFilter(fieldName, "=", InvariantCulture.ToString(fieldValue)) { ShouldQuoteValue = true });
        }

        public void AddFilterForNull(string fieldName, bool isNull)
        {
            SourceDataFilters.Add(GetFilterForNull(fieldName, isNull));
        }

        public void AddFilterAsParameter(string fieldName, string fieldValue)
        {
            SourceDataFilters.Add(new SourceDataFilter(fieldName, "=", fieldValue) { IsParameter = true });
        }

        public void AddFilterAsComparison(string fieldName, string comparisonOperator, string fieldValue)
        {
            SourceDataFilters.Add(new SourceDataFilter(fieldName, comparisonOperator, fieldValue));
        }

        /// <summary>
        /// Replaces any existing nested source data, and everything under it, with a new empty one
        /// that has UseOr set.
        /// </summary>
        public void CreateAdditionalSourceDataWithUseOr()
        {
            AdditionalSourceData = new ReportSourceData { UseOr = true };
        }

        /// <summary>
        /// The stream is rewound to position 0 before XmlDocument loads it; otherwise loading would
        /// start at the end and find no XML. OuterXml then gives the document as one string.
        /// </summary>
        public static string Serialize(ReportSourceData sourceData)
        {
            var serializer = new XmlSerializer(typeof(ReportSourceData));
            var stream = new MemoryStream();
            serializer.Serialize(stream, sourceData);
            stream.Position = 0;
            var xml = new XmlDocument();
            xml.Load(stream);
            return xml.OuterXml;
        }

        /// <summary>
        /// The string is encoded as UTF-16 bytes and read back through XmlSerializer. Text that is
        /// not valid XML for this type makes Deserialize throw.
        /// </summary>
        public static ReportSourceData Deserialize(string sourceData)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(sourceData);
            var stream = new MemoryStream(bytes);
            stream.Position = 0;
            var serializer = new XmlSerializer(typeof(ReportSourceData));
            return serializer.Deserialize(stream) as ReportSourceData;
        }

        private static SourceDataFilter GetFilterForKey(string fieldName, int itemKey)
        {
            return new SourceDataFilter(fieldName, "=", InvariantCulture.ToString(itemKey));
        }

        /// <summary>
        /// The null check is carried as the text "true" or "false" in FieldValue, with
        /// IsCheckForNull set.
        /// </summary>
        private static SourceDataFilter GetFilterForNull(string fieldName, bool isNull)
        {
            return new SourceDataFilter(fieldName, "=", isNull ? "true" : "false") { IsCheckForNull = true };
        }


        private string _primaryTable;
        private string _additionalSorts;
        private bool _useOr;
        private FilterBasePairsCollection _filterBasePairs;
        private ReportSourceData _additionalSourceData;
        private SourceDataFiltersCollection _sourceDataFilters;
    }
}

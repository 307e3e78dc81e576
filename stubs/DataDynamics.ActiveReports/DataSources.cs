// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System.Collections;
using System.Linq;
using System.Xml;

namespace DataDynamics.ActiveReports.DataSources
{
    /// <summary>Feeds a report the nodes of an XML document that match RecordsetPattern, one record per node.</summary>
    public class XMLDataSource
    {
        private XmlDocument _xml;
        private XmlNodeList _nodes;
        private string _pattern;
        public string RecordsetPattern { get => _pattern; set { _pattern = value; _nodes = null; } }
        public int CurrentPosition { get; internal set; } = -1;
        public void LoadXML(string xml) { _xml = new XmlDocument(); _xml.LoadXml(xml); _nodes = null; }
        /// <summary>The record nodes, in document order.</summary>
        public XmlNodeList NodeList
        {
            get
            {
                if (_xml == null) { _xml = new XmlDocument(); _nodes = null; }
                return _nodes ?? (_nodes = _xml.SelectNodes(string.IsNullOrEmpty(RecordsetPattern) ? "/*" : RecordsetPattern));
            }
        }
    }
}

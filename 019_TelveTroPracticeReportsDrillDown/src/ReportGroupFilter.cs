/*
 * Holds one report grouping filter: its formula and level are written as XML attributes, while
 * GroupValue is excluded from XML serialization.
 */
using System.Xml.Serialization;

namespace TelveTro.Practice.Reports.DrillDown
{
	public class ReportGroupFilter
	{
		private string _groupingFormula;
		private int _groupLevel;
		private object _groupValue;

		[XmlAttribute] 
		public string GroupingFormula
		{
			get { return _groupingFormula; }
			set { _groupingFormula = value; }
		}

		[XmlAttribute]
		public int GroupLevel
		{
			get { return _groupLevel; }
			set { _groupLevel = value; }
		}

		[XmlIgnore]
		public object GroupValue
		{
			get { return _groupValue; }
			set { _groupValue = value; }
		}

	}

}

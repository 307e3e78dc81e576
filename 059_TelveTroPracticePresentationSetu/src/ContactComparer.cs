/*
 * Orders DataRowView items by the integer value of their contact_KEY column, smallest key first.
 */
using System.Data;

namespace TelveTro.Practice.Presentation.Setup
{
	class ContactComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			var xContactKey = (int)((DataRowView)x)["contact_KEY"];
			var yContactKey = (int)((DataRowView)y)["contact_KEY"];
			return xContactKey.CompareTo(yContactKey);
		}
	}
}

using System.Data;

namespace TelveTro.Practice.Presentation.Setup
{
	class ContactComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			// Both items must be DataRowViews with an int contact_KEY column; anything else throws
			// on the casts.
			var val1 = (int)((DataRowView)x)["contact_KEY"];
			var val2 = (int)((DataRowView)y)["contact_KEY"];
			return val1.CompareTo(val2);
		}
	}
}

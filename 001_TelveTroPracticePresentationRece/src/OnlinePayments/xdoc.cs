using System.Xml.Serialization;

namespace TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments
{
	/// <summary>
	/// The card processor's transaction results that come with an online payment, read from the
	/// &lt;xdoc&gt; XML the portal passes on unchanged.
	/// </summary>
	[XmlRoot("xdoc")]
	public class xdoc
	{
		public string responsecode;
		public string errorcode;
		public string errordesc;
		public string response;
		public string approvalcode;
		public string transactionid;
		public xdocDetails details;
	}

	/// <summary>
	/// The &lt;details&gt; part of the transaction results.
	/// </summary>
	public class xdocDetails
	{
		public string ordernumber;
	}
}

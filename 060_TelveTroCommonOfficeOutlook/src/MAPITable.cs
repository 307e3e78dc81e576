namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods from IRDO/"MAPI Object Wrapper Library" MAPITable</summary>
	internal interface MAPITable : System.IDisposable {
	}
}

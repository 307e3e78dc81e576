namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods from IRDO/"MAPI Object Wrapper Library" for any object with MAPI properties</summary>
	internal interface _MAPIProp : System.IDisposable {
	}
}

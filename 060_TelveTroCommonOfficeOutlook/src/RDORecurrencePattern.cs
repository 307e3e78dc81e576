namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods from IRDO/"MAPI Object Wrapper Library" RDORecurrencePattern</summary>
	internal interface RDORecurrencePattern : System.IDisposable {
	}
}

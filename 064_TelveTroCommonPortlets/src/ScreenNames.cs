namespace TelveTro.Common.Portlets
{
	/// <summary>
	/// Dashboard contexts a portlet's ContextPrivileges are keyed by.
	/// </summary>
	public static class ScreenNames
	{
		public const string Home = "Home";
		public const string Firm = "Firm";
		public const string Staff = "Staff";
		public const string Client = "Client";
	}
}

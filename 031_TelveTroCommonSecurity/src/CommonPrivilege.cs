namespace TelveTro.Common.Security
{
	/// <summary>
	/// Privileges commonly used across different applications. Not all common privileges are supported by each app, so the CommonPrivilegeSupport
	/// dictionary is present.
	/// </summary>
	/// <remarks>Add additional common privileges as needed. Put them in alphanumeric order, please.</remarks>
	public enum CommonPrivilege
	{
		#region Setup_CustPort_*

		/// <summary>
		/// Each member needs an entry in PrivilegesBase.CommonPrivilegeSupport. Otherwise the first
		/// HasRole(CommonPrivilege) call throws, listing every unmapped name.
		/// </summary>
		Setup_CustPort_Add,
		Setup_CustPort_Edit,
		Setup_CustPort_Delete,
		Setup_CustPort_View,

		#endregion Setup_CustPort_*

		#region View_HomeDash_*

		View_HomeDash_FirmNews,
		View_HomeDash_RSSNews,
		View_HomeDash_WebPage,
		View_HomeDash_WebBrowser,
		View_HomeDash_Arne2,
		View_HomeDash_CSHomePage,
		View_HomeDash_KnowBase,
		View_HomeDash_PPC,
		View_HomeDash_RIACheck,
		View_HomeDash_TTAHead,

		#endregion View_HomeDash_*
	}
}

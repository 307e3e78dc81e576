using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	///	MyAdvisor web service product codes.
	/// </summary>
	internal static class PortalProductCodeString
	{
		/// <summary>
		/// URL path segments for each product code; a code missing here makes GetCodeString throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<PortalProductCode, string> _strings = new Dictionary
			<PortalProductCode, string>
        {
            {PortalProductCode.ClientAccess, "clientaccess"},
            {PortalProductCode.Mobile, "mobile"}
        };

		/// <summary>
		/// Get the string associated with a product code.
		/// </summary>
		/// <param name="code">The product code.</param>
		/// <returns>The service string, corresponding to the code.</returns>
		public static string GetCodeString(PortalProductCode code)
		{
			return _strings[code];
		}

	}
}

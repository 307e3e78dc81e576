using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// Human-readable descriptions of product codes.
	/// </summary>
	public static class PortalProductCodeDescription
	{
		/// <summary>
		/// Only codes listed here have descriptions, so GetCodeDescription throws
		/// KeyNotFoundException for any other code.
		/// </summary>
		private static readonly Dictionary<PortalProductCode, string> _descriptions = new Dictionary
			<PortalProductCode, string> 
			{
				{
					PortalProductCode.ClientAccess, "Client Access"
				},
				{
					PortalProductCode.Mobile, "Mobile"
				}
			};

		public static string GetCodeDescription(PortalProductCode code)
		{
			return _descriptions[code];
		}

		/// <summary>
		/// Get an enumeration of the known portal product codes in this class.
		/// </summary>
		/// <returns>An enumeration of codes.</returns>
		[NotNull]
		public static IEnumerable<PortalProductCode> GetEnumKeys()
		{
			// Only codes with a description are returned, so callers can enumerate them and look
			// each one up safely.
			return _descriptions.Keys;
		}
	}
}

/*
 * Turns a portal request URL and an HTTP status code into localized explanatory text, or null when
 * nothing applies. URL checks are case-sensitive substring matches on OriginalString, tried in a
 * fixed order: message creation, easy-file-upload folders, user creation, then expiration.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.Portal
{
	public static class PortalOperationErrorDetail
	{
		[CanBeNull]
		public static string Get(System.Uri url, int httpErrorCode) => url.OriginalString.Contains("/message/") && httpErrorCode == 409
			? StringFormatter.Format(IntegrationStrings.PortalOperationErrorDetail_CreateMessage_409, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PortalMessage).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PortalMessageThread).Singular)
			: url.OriginalString.Contains("/rest/easy_file_upload/v2/folders")
				? httpErrorCode == 403 ? IntegrationStrings.PortalOperationErrorDetail_EasyFileUploadFolders_403
					: httpErrorCode == 406 || httpErrorCode == 415 ? IntegrationStrings.PortalOperationErrorDetail_EasyFileUploadFolders_406
					: httpErrorCode == 409 ? IntegrationStrings.PortalOperationErrorDetail_EasyFileUploadFolders_409
					: GetGeneralError(httpErrorCode)
				: (url.OriginalString.Contains("/PortalService/rest/users/netclient") || url.OriginalString.Contains("/PortalService/rest/users/netstaff"))
					? httpErrorCode == 403 ? IntegrationStrings.PortalOperationErrorDetail_CreateUser_403
					: httpErrorCode == 406 ? IntegrationStrings.PortalOperationErrorDetail_CreateUser_406
					: httpErrorCode == 409 ? IntegrationStrings.PortalOperationErrorDetail_CreateUser_409
					: httpErrorCode == 415 ? IntegrationStrings.PortalOperationErrorDetail_CreateUser_415
					: GetExpirationError(url, httpErrorCode)
					: GetExpirationError(url, httpErrorCode);

		/// <summary>
		/// Only "/expiration" URLs reach the general codes, so any URL that matches no branch gets
		/// null. The 401 text embeds a brand-specific string for the current UI culture.
		/// </summary>
		private static string GetExpirationError(System.Uri url, int httpErrorCode) => url.OriginalString.Contains("/expiration")
			? httpErrorCode == 401 ? StringFormatter.Format(IntegrationStrings.PortalOperationErrorDetail_Expiration_401, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture))
			: httpErrorCode == 409 ? IntegrationStrings.PortalOperationErrorDetail_Expiration_409
			: GetGeneralError(httpErrorCode)
			: null;

		/// <summary>
		/// Covers 401, 403, 404, 405 and 409, and returns null for any other code.
		/// </summary>
		private static string GetGeneralError(int httpErrorCode) => httpErrorCode == 404 ? IntegrationStrings.PortalOperationErrorDetail_404
				: httpErrorCode == 405 ? IntegrationStrings.PortalOperationErrorDetail_405
				: httpErrorCode == 401 ? IntegrationStrings.PortalOperationErrorDetail_401
				: httpErrorCode == 403 ? IntegrationStrings.PortalOperationErrorDetail_403
				: httpErrorCode == 409 ? IntegrationStrings.PortalOperationErrorDetail_409
				: default(string);
	}
}

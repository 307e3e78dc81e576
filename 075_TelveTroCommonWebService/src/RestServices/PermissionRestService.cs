using System;
using System.Collections.Generic;
using System.Net;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// A web client for the web services portal product code permissions.
	/// </summary>
	public class PermissionRestService:RestServiceBase
	{
		/// <summary>
		/// Form field name used when a grant sends the user id in the body.
		/// </summary>
		private static class HttpParameter
		{
			public static string UserId
			{
				get { return "userid"; }
			}
		}

		public PermissionRestService([NotNull] string webServiceUrl, [NotNull] string applicationLogin, [NotNull] string password, int firmId)
			:base(webServiceUrl, applicationLogin, password, firmId)
		{
		}

		public override Uri ServiceUri
		{
			get
			{
				// Relative to ServerUri, which always ends with a slash, so this path is appended
				// rather than replacing the last segment.
				return new Uri(ServerUri, "PortalService/rest/products/");
			}
		}

		/// <summary>
		/// Check whether a user has permission to use a particular product code.
		/// </summary>
		/// <param name="productCode">The product code.</param>
		/// <param name="emsUserId">The id of the user (as in the EMS database).</param>
		/// <returns><c>True</c> if the user has that product code.</returns>
		public bool CheckPermission(PortalProductCode productCode, int emsUserId)
		{
			// The trailing slash keeps the relative path below the code segment, giving for
			// example ".../products/mobile/permission/users/42/".
			var codeString = EnsureUrlHasTrailingSlash(PortalProductCodeString.GetCodeString(productCode));
			var requestUri = new Uri(ServiceUri, codeString + "permission/users/" + emsUserId + "/");
			var request = BuildRequest(requestUri);
			request.Method = HttpMethod.Get;
			string responseXml;
			string booleanString;
			var httpStatusCode = SendRequest(request, out responseXml);
			// OK carries a status message whose text is parsed as the answer; any text other than
			// "true" reads as false.
			if (httpStatusCode == HttpStatusCode.OK) //permission was granted
			{
				var statusMessage = StatusMessage.XmlStatusMessageToString(responseXml);
				booleanString = statusMessage;
			}
			else if (httpStatusCode == HttpStatusCode.Conflict) //permission was not granted
			{
				booleanString = "false";
			}
			else //a web error of some kind occurred
			{
				throw new RestServiceException("Error checking permission", request, httpStatusCode, responseXml);
			}
			return StringToBoolean(booleanString);
		}


		/// <summary>
		/// Set permission for a user to use a particular product code in the PortalService MyAdvisor app.
		/// </summary>
		/// <param name="productCode">The product code.</param>
		/// <param name="emsUserId">The id of the user (as in the EMS database).</param>
		/// <param name="grant">If true, permission is being granted; if false, permission is being revoked.</param>
		/// <returns><c>True</c> if the permission was granted or revoked successfully, or <c>false</c> if the permission was previsously set to the desired value.</returns>
		public bool SetPermission(PortalProductCode productCode, int emsUserId, bool grant)
		{
			var codeString = EnsureUrlHasTrailingSlash(PortalProductCodeString.GetCodeString(productCode));
			var userIdString = Convert.ToString(emsUserId);
			// A grant posts to ".../permission/users/" with userid=42 in the body; a revoke
			// deletes ".../permission/users/42".
			var userIdAddressPart = grant ? string.Empty : userIdString; //only revocations use the user id as part of the URL; grants use it as a post parameter
			var uri = new Uri(ServiceUri, codeString + "permission/users/" + userIdAddressPart);
			var request = BuildRequest(uri);
			request.Method = grant ? HttpMethod.Post : HttpMethod.Delete;
			if (grant)
			{
				var parameters = new Dictionary<string, string>();
				parameters.Add(HttpParameter.UserId, userIdString);
				AddFormParameters(request, parameters);
			}

			string responseXml;
			var httpStatusCode = SendRequest(request, out responseXml);
			// Conflict means the permission already had the requested value, which the caller sees
			// as false.
			if (httpStatusCode == HttpStatusCode.Conflict) //not an error but permission wasn't set
			{
				return false;
			}
			// Success codes differ by method: OK for a grant and NoContent for a revoke; any other
			// pairing throws.
			if (grant && httpStatusCode == HttpStatusCode.OK) //permission was granted
			{
				return true;
			}
			else if (!grant && httpStatusCode == HttpStatusCode.NoContent) //permission was revoked
			{
				return true;
			}
			throw new RestServiceException("Error " + (grant?"granting":"denying") + " permission", request, httpStatusCode, responseXml);
		}

		/// <summary>
		/// Set permission for a user to use a particular product code in the PortalService MyAdvisor app with respect to MSD clients.
		/// </summary>
		/// <param name="productCode">The product code.</param>
		/// <param name="emsUserId">The id of the user (as in the EMS database).</param>
		/// <param name="clients">The authorized clients.</param>
		/// <returns><c>True</c> if the permission was set successfully.</returns>
		public bool SetPermissionForClients(PortalProductCode productCode, int emsUserId, ICollection<WebServicesClient> clients)
		{
			var codeString = EnsureUrlHasTrailingSlash(PortalProductCodeString.GetCodeString(productCode));
			var userIdString = Convert.ToString(emsUserId);
			var uri = new Uri(ServiceUri, codeString + "permission/clients/users/" + userIdString);
			var request = BuildRequest(uri);
			request.Method = HttpMethod.Put;
			// Set after BuildRequest, which sets the form content type, because the body here is
			// raw XML.
			request.ContentType = "application/xml";
			var clientsAsDataSet = WebServicesClient.DataSetFromClientList(clients);
			var writer = new System.IO.StringWriter();
			clientsAsDataSet.WriteXml(writer);
			var clientsAsXml = writer.ToString();
			AddXmlFormParameters(request, clientsAsXml);
			

			string responseXml;
			var httpStatusCode = SendRequest(request, out responseXml);
			if (httpStatusCode == HttpStatusCode.OK) //successful
			{
				return true;
			}
			// With an empty list the server may answer Conflict, which still counts as success.
			if (httpStatusCode == HttpStatusCode.Conflict && clients.Count == 0) //we sent no clients, and if the server said this error, it's not a "true" error, just a status message
			{
				return true;
			}
			throw new RestServiceException("Error granting permission", request, httpStatusCode, responseXml);
		}
	}
}

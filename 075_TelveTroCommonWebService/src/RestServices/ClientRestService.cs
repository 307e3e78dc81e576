/*
 * Wraps the portal's clients REST endpoint so that callers can register a new client. CreateClient
 * checks the client's required fields. It then posts them as form fields to the service root and
 * parses the XML reply back into a WebServicesClient. Request building, sending and form encoding
 * come from RestServiceBase. Any status other than Created becomes a RestServiceException that
 * carries the request, the status code and the raw response body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;

using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    public class ClientRestService : RestServiceBase
    {
        public ClientRestService(
            [NotNull] string webServiceUrl,
            [NotNull] string applicationLogin,
            [NotNull] string password,
            int firmId
            )
            : base(webServiceUrl, applicationLogin, password, firmId)
        {
        }

        public override Uri ServiceUri
        {
            // The relative path is resolved against ServerUri. The trailing slash keeps later
            // relative resolution appending to "clients/" instead of replacing it.
            get { return new Uri(ServerUri, "PortalService/rest/clients/"); }
        }

        public WebServicesClient CreateClient(
            [NotNull] WebServicesClient client
            )
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            // The GUID is turned into text before validation, so the empty check below tests its
            // string form rather than the raw value.
            var guid = client.Guid.ToString();

            if (String.IsNullOrEmpty(client.Name))
            {
                throw new ArgumentNullException("client", "No name specified");
            }
            if (String.IsNullOrEmpty(client.DesktopClientId))
            {
                throw new ArgumentNullException("client", "No ID specified");
            }
            if (String.IsNullOrEmpty(guid))
            {
                throw new ArgumentNullException("client", "No GUID specified");
            }

            // Resolving an empty relative string yields the service root itself, so the POST
            // targets ".../PortalService/rest/clients/".
            var uri = new Uri(ServiceUri, String.Empty);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Post;

            var form = new Dictionary<string, string>();
            // The keys come from the nested HttpParameter class. Adding the same key twice would
            // throw, so each field appears once.
            form.Add(HttpParameter.ClientGuid, guid);
            form.Add(HttpParameter.ClientId, client.DesktopClientId);
            form.Add(HttpParameter.Name, client.Name);

            this.AddFormParameters(request, form);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode != HttpStatusCode.Created)
            {
                // Only Conflict and UnsupportedMediaType get an extra hint. Any other status, for
                // example 500, yields just "Error creating client.".
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.UnsupportedMediaType ? "  Unsupported media." :
                    String.Empty;
                var message = "Error creating client." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
            // The server answers with an XML item list. RemoveFirst turns that list into the
            // single WebServicesClient that is returned.
            var result = WebServicesClient.ItemListFromXml(response);
            return RemoveFirst(result);
        }

        /// <summary>
        /// Holds the form field names this service sends. Properties are used so that callers
        /// cannot reassign them.
        /// </summary>
        private static class HttpParameter
        {
            public static string ClientGuid
            {
                get { return "guid"; }
            }
            public static string ClientId
            {
                get { return "desktopclientid"; }
            }
            public static string Name
            {
                get { return "name"; }
            }
        }
    }
}

/*
 * Exposes the portal's payroll REST endpoint as one method per operation: schedule status,
 * schedule cancellation, payroll retrieval, removal, upload and firm status. Each method builds a
 * request through RestServiceBase, sets the HTTP method, and adds either path segments, form
 * fields or an XML body. It then sends the request and returns the raw response text only on 200
 * OK. Every other status becomes a RestServiceException. Conflict adds a wrong-format hint and
 * Forbidden adds an unauthorized hint. The methods share no state beyond the credentials and URL
 * held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Net;

using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    public class PayrollRestService : RestServiceBase
    {
        public PayrollRestService(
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
            // The trailing slash makes relative paths such as "client/A1" resolve beneath
            // "payroll/" instead of replacing it.
            get { return new Uri(ServerUri, "PortalService/rest/payroll/"); }
        }

        /// <summary>
        /// Sends client, schedule and key as name/value pairs in the URL path. The response body is
        /// returned unparsed.
        /// </summary>
        public string GetPayScheduleStatus(
            [NotNull] string client,
            [NotNull] string schedule,
            [NotNull] string key
            )
        {
            // For client "A1", schedule "S2" and key "K3", the path resolves to
            // ".../payroll/client/A1/schedule/S2/key/K3". The values are concatenated exactly as
            // given.
            var uri = new Uri(ServiceUri, HttpParameter.Client + "/" + client + "/" + HttpParameter.Schedule + "/" + schedule + "/" + HttpParameter.Key + "/" + key);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Get;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error retrieving pay schedule status." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Unlike GetPayScheduleStatus, this sends the same three values as form fields in the body
        /// of a DELETE to the service root, not as path segments.
        /// </summary>
        public string CancelPaySchedule(
            [NotNull] string client,
            [NotNull] string schedule,
            [NotNull] string key
            )
        {
            var request = this.BuildRequest(this.ServiceUri);
            request.Method = HttpMethod.Delete;

            var form = new Dictionary<string, string>();
            form.Add(HttpParameter.Client, client);
            form.Add(HttpParameter.Schedule, schedule);
            // Each of the three keys is distinct, so these Add calls cannot collide. Form fields
            // are attached before the send, while the request can still take a body.
            form.Add(HttpParameter.Key, key);

            this.AddFormParameters(request, form);

            string response;
            // SendRequest hands back the body through the out parameter. On failure, that body
            // becomes the exception's details for diagnosis.
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                // Conflict and Forbidden get a hint appended to the base message. Any other non-OK
                // status keeps the base message alone.
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error canceling pay schedule." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Reads one client's payroll data with a GET on ".../payroll/client/{client}". For
        /// example, client "A1" becomes ".../payroll/client/A1".
        /// </summary>
        public string RetrievePayroll(
            [NotNull] string client
            )
        {
            var uri = new Uri(ServiceUri, HttpParameter.Client + "/" + client);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Get;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                // The client value is embedded in the message so that a failure for one client can
                // be told apart from others in logs.
                var message = "Error retrieving payroll data for client " + client + "." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Removal uses PUT, not DELETE, on the same per-client path as RetrievePayroll. No body is
        /// attached.
        /// </summary>
        public string RemovePayroll(
            [NotNull] string client
            )
        {
            var uri = new Uri(ServiceUri, HttpParameter.Client + "/" + client);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Put;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error removing payroll data for client " + client + "." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Uploads an XML document as the body of a PUT to the service root. The payload string is
        /// sent as given and is not parsed or checked here.
        /// </summary>
        public string PushPayroll(
            [NotNull] string payload
            )
        {
            var request = this.BuildRequest(this.ServiceUri);
            request.Method = HttpMethod.Put;
            // ContentType is set before AddXmlFormParameters writes the body, so the server reads
            // the body as XML rather than as form data.
            request.ContentType = "application/xml";

            this.AddXmlFormParameters(request, payload);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error transmitting payroll data to NetClient." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Takes no arguments. It sends a GET to the payroll root and returns whatever status text
        /// the server sends.
        /// </summary>
        public string GetFirmStatus()
        {
            var request = this.BuildRequest(this.ServiceUri);
            request.Method = HttpMethod.Get;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.OK)
            {
                return response;
            }
            else
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error retrieving payroll status data." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// The same names serve as path segment labels in GetPayScheduleStatus and as form field
        /// names in CancelPaySchedule, so changing one changes both request shapes.
        /// </summary>
        private static class HttpParameter
        {
            public static string Client
            {
                get { return "client"; }
            }
            public static string Schedule
            {
                get { return "schedule"; }
            }
            public static string Key
            {
                get { return "key"; }
            }
        }
    }
}

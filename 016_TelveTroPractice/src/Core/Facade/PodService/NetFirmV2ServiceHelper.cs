/*
 * Builds a fixed set of HTTP headers for a firm-scoped service call and stamps them onto each
 * outgoing WCF request. NetFirmV2Headers holds the caller's values and yields five name/value
 * pairs. NetFirmV2MessageInspector keeps that sequence and writes every pair into the request's
 * HTTP property before each send.
 */
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace TelveTro.Practice.Core.Facade.PodService
{
    public class NetFirmV2Headers
    {
        public NetFirmV2Headers(string productName, string applicationName, string applicationVersion, string jwt, int firmId)
        {
            ProductName = productName;
            ApplicationName = applicationName;
            ApplicationVersion = applicationVersion;
            Jwt = jwt;
            FirmId = firmId;
        }

        public string ProductName { get; }
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }
        public string Jwt { get; }
        public int FirmId { get; }

        /// <summary>
        /// For example, "App" and "1.2" give "App/1.2".
        /// </summary>
        public string UserAgent => ApplicationName + "/" + ApplicationVersion;

        public string HeaderAuthorization => "Authorization";

        public string AuthorizationScheme => "Bearer";

        public string HeaderFirmId => "X-Firm-Id";

        public string HeaderAuthentication => "NetFirm-Authentication";

        public string AuthenticationScheme => "PTA";

        public string HeaderProduct => "Product";

        public string HeaderUserAgent => "User-Agent";

        /// <summary>
        /// The iterator runs lazily and again on each enumeration, so the inspector rebuilds the
        /// pairs for every request. A Jwt of "abc" yields "Bearer abc".
        /// </summary>
        public IEnumerable<(string name, string value)> Headers
        {
            get
            {
                yield return (HeaderAuthorization, $"{AuthorizationScheme} {Jwt}");

                // Invariant culture keeps the number as plain digits whatever the thread culture
                // is, so 42 becomes "42".
                yield return (HeaderFirmId, FirmId.ToString(CultureInfo.InvariantCulture));

                yield return (HeaderAuthentication, AuthenticationScheme);

                yield return (HeaderProduct, ProductName);

                yield return (HeaderUserAgent, UserAgent);
            }
        }
    }

    internal class NetFirmV2MessageInspector : IClientMessageInspector
    {
        private readonly IEnumerable<(string name, string value)> Headers;

        public NetFirmV2MessageInspector(IEnumerable<(string name, string value)> headers)
        {
            Headers = headers;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        { }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Adds an empty HTTP property when none is present, so the cast below has a header
            // collection to write into.
            if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
            { request.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty()); }

            var headers = ((HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name]).Headers;

            foreach (var (name, value) in Headers)
            { headers[name] = value; }

            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }
    }
}

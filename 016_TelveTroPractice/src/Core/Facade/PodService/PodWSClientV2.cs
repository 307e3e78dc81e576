using System;
using System.ServiceModel;

using TelveTro.Common;
using TelveTro.Practice.LiveUpdateSite;

namespace TelveTro.Practice.Core.Facade.PodService
{
    /// <summary>
    /// Provides a wrapped version of the POD WCF Service Reference PodWSClient with channels-based instantiation
    /// and NetFirm SOAP header support.
    /// </summary>
    public class PodWSClientV2
    {
        /// <summary>
        /// The token is read once per process when the class is first used, so every channel from
        /// every instance carries the same value until the process restarts.
        /// </summary>
        private static readonly string jwt = CyvaVio.Authenticator.Desktop.Configure.GetSolbenorJwtToken(false);
        public readonly string productName;
        public readonly string applicationName;
        public readonly string applicationVersion;
        public readonly int firmId;

        protected PodWSClient Service { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PodWSClientV2"/> class.
        /// </summary>
        /// <param name="productName">The product name for the NetFirm headers.</param>
        /// <param name="applicationName">The application name for the NetFirm headers.</param>
        /// <param name="applicationVersion">The application version for the NetFirm headers.</param>
        /// <param name="firmId">The firm ID for the NetFirm headers.</param>
        public PodWSClientV2(string productName, string applicationName, string applicationVersion, int firmId)
        {
            this.productName = productName;
            this.applicationName = applicationName;
            this.applicationVersion = applicationVersion;
            this.firmId = firmId;
        }

        /// <summary>
        /// Creates and returns a new WCF service channel. Callers must properly close the returned service channel.
        /// </summary>
        /// <returns>A new WCF service channel. Callers should use the return value as an IDisposable.</returns>
        public PodWS CreateChannel()
        {
            EndpointAddress endpointAddress = new EndpointAddress(AppConfigFile.PODServiceUrl);
            // The binding is chosen from the configured URL's scheme, so an https address needs a
            // "PodWSSecurePort" entry in the client configuration and any other scheme needs
            // "PodWSPort".
            string endpointName = endpointAddress.Uri.Scheme == Uri.UriSchemeHttps ? "PodWSSecurePort" : "PodWSPort";
            ChannelFactory<PodWS> chanFactory = new ChannelFactory<PodWS>(endpointName);
            // The header behavior must be added before CreateChannel; a behavior added to the
            // factory after a channel is opened does not reach that channel.
            chanFactory.Endpoint.EndpointBehaviors.Add(new NetFirmV2HeaderBehavior(new NetFirmV2Headers(productName, applicationName, applicationVersion, jwt, firmId).Headers));
            // Each call builds a new factory and channel, and only the channel is returned; the
            // caller must close or abort it, and the factory is never reused.
            PodWS podWs = chanFactory.CreateChannel(endpointAddress);
            return podWs;
        }
    }
}

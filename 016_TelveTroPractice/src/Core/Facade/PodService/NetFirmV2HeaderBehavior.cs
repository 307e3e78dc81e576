using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace TelveTro.Practice.Core.Facade.PodService
{
    /// <summary>
    /// Endpoint behavior that puts the NetFirm headers on every request of a client channel, through
    /// NetFirmV2MessageInspector. Missing from the tree: written from PodWSClientV2's use.
    /// </summary>
    public class NetFirmV2HeaderBehavior : IEndpointBehavior
    {
        private readonly IEnumerable<(string name, string value)> _headers;

        public NetFirmV2HeaderBehavior(IEnumerable<(string name, string value)> headers)
        {
            _headers = headers;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new NetFirmV2MessageInspector(_headers));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        public void Validate(ServiceEndpoint endpoint) { }
    }
}

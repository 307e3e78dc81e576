namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class PodWSClient : System.ServiceModel.ClientBase<TelveTro.Practice.LiveUpdateSite.PodWS>, TelveTro.Practice.LiveUpdateSite.PodWS {
    
        public PodWSClient() {
        }
        
        public PodWSClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PodWSClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PodWSClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PodWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
TelveTro.Practice.LiveUpdateSite.uploadProductDataResponse TelveTro.Practice.LiveUpdateSite.PodWS.uploadProductData(TelveTro.Practice.LiveUpdateSite.uploadProductDataRequest request) {
            return base.Channel.uploadProductData(request);
        }
        
        public byte[] uploadProductData(string passkey, string product, int firmId, string client, string user, string prefix, byte[] pod) {
            TelveTro.Practice.LiveUpdateSite.uploadProductDataRequest inValue = new TelveTro.Practice.LiveUpdateSite.uploadProductDataRequest();
            inValue.Body = new TelveTro.Practice.LiveUpdateSite.uploadProductDataRequestBody();
            inValue.Body.passkey = passkey;
            inValue.Body.product = product;
            inValue.Body.firmId = firmId;
            inValue.Body.client = client;
            inValue.Body.user = user;
            inValue.Body.prefix = prefix;
            inValue.Body.pod = pod;
            TelveTro.Practice.LiveUpdateSite.uploadProductDataResponse retVal = ((TelveTro.Practice.LiveUpdateSite.PodWS)(this)).uploadProductData(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
TelveTro.Practice.LiveUpdateSite.retrieveProductDataResponse TelveTro.Practice.LiveUpdateSite.PodWS.retrieveProductData(TelveTro.Practice.LiveUpdateSite.retrieveProductDataRequest request) {
            return base.Channel.retrieveProductData(request);
        }
        
        public byte[] retrieveProductData(string passkey, string product, int firmId, string client, string user, string prefix) {
            TelveTro.Practice.LiveUpdateSite.retrieveProductDataRequest inValue = new TelveTro.Practice.LiveUpdateSite.retrieveProductDataRequest();
            inValue.Body = new TelveTro.Practice.LiveUpdateSite.retrieveProductDataRequestBody();
            inValue.Body.passkey = passkey;
            inValue.Body.product = product;
            inValue.Body.firmId = firmId;
            inValue.Body.client = client;
            inValue.Body.user = user;
            inValue.Body.prefix = prefix;
            TelveTro.Practice.LiveUpdateSite.retrieveProductDataResponse retVal = ((TelveTro.Practice.LiveUpdateSite.PodWS)(this)).retrieveProductData(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
TelveTro.Practice.LiveUpdateSite.transmissionReceivedResponse TelveTro.Practice.LiveUpdateSite.PodWS.transmissionReceived(TelveTro.Practice.LiveUpdateSite.transmissionReceivedRequest request) {
            return base.Channel.transmissionReceived(request);
        }
        
        public byte[] transmissionReceived(string passkey, string product, int firmId, string client, string user, string prefix, string checksum) {
            TelveTro.Practice.LiveUpdateSite.transmissionReceivedRequest inValue = new TelveTro.Practice.LiveUpdateSite.transmissionReceivedRequest();
            inValue.Body = new TelveTro.Practice.LiveUpdateSite.transmissionReceivedRequestBody();
            inValue.Body.passkey = passkey;
            inValue.Body.product = product;
            inValue.Body.firmId = firmId;
            inValue.Body.client = client;
            inValue.Body.user = user;
            inValue.Body.prefix = prefix;
            inValue.Body.checksum = checksum;
            TelveTro.Practice.LiveUpdateSite.transmissionReceivedResponse retVal = ((TelveTro.Practice.LiveUpdateSite.PodWS)(this)).transmissionReceived(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
TelveTro.Practice.LiveUpdateSite.transmissionCompleteResponse TelveTro.Practice.LiveUpdateSite.PodWS.transmissionComplete(TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequest request) {
            return base.Channel.transmissionComplete(request);
        }
        
        public byte[] transmissionComplete(string passkey, string product, int firmId, string client, string user, string prefix, string checksum) {
            TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequest inValue = new TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequest();
            inValue.Body = new TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequestBody();
            inValue.Body.passkey = passkey;
            inValue.Body.product = product;
            inValue.Body.firmId = firmId;
            inValue.Body.client = client;
            inValue.Body.user = user;
            inValue.Body.prefix = prefix;
            inValue.Body.checksum = checksum;
            TelveTro.Practice.LiveUpdateSite.transmissionCompleteResponse retVal = ((TelveTro.Practice.LiveUpdateSite.PodWS)(this)).transmissionComplete(inValue);
            return retVal.Body.@return;
        }
}
}

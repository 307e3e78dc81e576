namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class transmissionReceivedResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="transmissionReceivedResponse", Namespace="http://pod.webservice.example/", Order=0)]
    public TelveTro.Practice.LiveUpdateSite.transmissionReceivedResponseBody Body;
    
    public transmissionReceivedResponse() {
    }
    
    public transmissionReceivedResponse(TelveTro.Practice.LiveUpdateSite.transmissionReceivedResponseBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public class transmissionReceivedResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public byte[] @return;
    
    public transmissionReceivedResponseBody() {
    }
    
    public transmissionReceivedResponseBody(byte[] @return) {
        this.@return = @return;
    }
}
}

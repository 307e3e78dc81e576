namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class transmissionCompleteResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="transmissionCompleteResponse", Namespace="http://pod.webservice.example/", Order=0)]
    public TelveTro.Practice.LiveUpdateSite.transmissionCompleteResponseBody Body;
    
    public transmissionCompleteResponse() {
    }
    
    public transmissionCompleteResponse(TelveTro.Practice.LiveUpdateSite.transmissionCompleteResponseBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public class transmissionCompleteResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public byte[] @return;
    
    public transmissionCompleteResponseBody() {
    }
    
    public transmissionCompleteResponseBody(byte[] @return) {
        this.@return = @return;
    }
}
}

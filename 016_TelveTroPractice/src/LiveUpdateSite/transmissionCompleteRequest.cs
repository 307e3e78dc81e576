namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class transmissionCompleteRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="transmissionComplete", Namespace="http://pod.webservice.example/", Order=0)]
    public TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequestBody Body;
    
    public transmissionCompleteRequest() {
    }
    
    public transmissionCompleteRequest(TelveTro.Practice.LiveUpdateSite.transmissionCompleteRequestBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public class transmissionCompleteRequestBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string passkey;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string product;
    
    [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
    public int firmId;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
    public string client;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
    public string user;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
    public string prefix;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
    public string checksum;
    
    public transmissionCompleteRequestBody() {
    }
}
}

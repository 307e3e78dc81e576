namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class uploadProductDataResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="uploadProductDataResponse", Namespace="http://pod.webservice.example/", Order=0)]
    public TelveTro.Practice.LiveUpdateSite.uploadProductDataResponseBody Body;
    
    public uploadProductDataResponse() {
    }
    
    public uploadProductDataResponse(TelveTro.Practice.LiveUpdateSite.uploadProductDataResponseBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public class uploadProductDataResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public byte[] @return;
    
    public uploadProductDataResponseBody() {
    }
    
    public uploadProductDataResponseBody(byte[] @return) {
        this.@return = @return;
    }
}
}

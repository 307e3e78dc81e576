namespace TelveTro.Practice.LiveUpdateSite {

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class retrieveProductDataResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="retrieveProductDataResponse", Namespace="http://pod.webservice.example/", Order=0)]
    public TelveTro.Practice.LiveUpdateSite.retrieveProductDataResponseBody Body;
    
    public retrieveProductDataResponse() {
    }
    
    public retrieveProductDataResponse(TelveTro.Practice.LiveUpdateSite.retrieveProductDataResponseBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Runtime.Serialization.DataContractAttribute(Namespace="")]
public class retrieveProductDataResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public byte[] @return;
    
    public retrieveProductDataResponseBody() {
    }
    
    public retrieveProductDataResponseBody(byte[] @return) {
        this.@return = @return;
    }
}
}

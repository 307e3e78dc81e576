namespace TelveTro.Practice.LiveUpdateSite;
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://pod.webservice.example/", ConfigurationName="PodWS")]
public interface PodWS {
    
    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
    [System.ServiceModel.FaultContractAttribute(typeof(TelveTro.Practice.Core.Facade.PodService.WSDException), Action="", Name="WSDException")]
    uploadProductDataResponse uploadProductData(uploadProductDataRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
    [System.ServiceModel.FaultContractAttribute(typeof(TelveTro.Practice.Core.Facade.PodService.WSDException), Action="", Name="WSDException")]
    retrieveProductDataResponse retrieveProductData(retrieveProductDataRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
    [System.ServiceModel.FaultContractAttribute(typeof(TelveTro.Practice.Core.Facade.PodService.WSDException), Action="", Name="WSDException")]
    transmissionReceivedResponse transmissionReceived(transmissionReceivedRequest request);
    
    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
    [System.ServiceModel.FaultContractAttribute(typeof(TelveTro.Practice.Core.Facade.PodService.WSDException), Action="", Name="WSDException")]
    transmissionCompleteResponse transmissionComplete(transmissionCompleteRequest request);
}

namespace TelveTro.Practice.Core.Facade.PodService
{
    /// <summary>
    /// The fault detail the POD web service returns with a failed call (named by the fault contracts of PodWS).
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://pod.webservice.example/")]
    public class WSDException
    {
    }
}

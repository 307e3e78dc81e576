namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Links a new local entity to the integration service (implemented by the Digita provider).
    /// </summary>
    public interface IDigitaCommunicationForNew : IDigitaCommunication<IDigitaCommunicationForNew>, IDigitaCommunication
    {
    }
}

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Edits a linked entity through the integration service (implemented by the Digita provider).
    /// </summary>
    public interface IDigitaCommunicationForEdit : IDigitaCommunication<IDigitaCommunicationForEdit>, IDigitaCommunication
    {
    }
}

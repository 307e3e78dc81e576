using System.ComponentModel;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Exposes an entity's link status and contacts, and raises PropertyChanged when they change.
    /// </summary>
    public interface IDigitaController : INotifyPropertyChanged
	{
		DigitaEntityStatus Status { get; }
		string StatusText { get; }

        ClientContacts ClientContacts { get; }

        /// <summary>
        /// Opens an edit of the local record with this id; the bool reports the result.
        /// </summary>
        bool Edit(int localId);

        /// <summary>
        /// Opens an edit of the current record, as asked by the integration service; the bool reports the result.
        /// </summary>
        bool EditClient();

        /// <summary>
        /// Starts synchronising the current record with the integration service.
        /// </summary>
        void BeginSynchronize();
	}
}

/*
 * Declares a presenter that holds its multiple-update view, processes updates and removes single
 * items.
 */
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface IMultipleUpdatePresenter
    {
        IMultipleUpdateView View { get; set; }

        void ProcessUpdates();
        void RemoveItem(object item);
    }
}

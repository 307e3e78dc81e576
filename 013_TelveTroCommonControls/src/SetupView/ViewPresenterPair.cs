/*
 * Holds a view and its presenter as a read-only pair fixed at construction; the parameterless
 * constructor leaves both at their defaults, so the view is null.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Controls.SetupView
{
    public class ViewPresenterPair<TView, TPresenter> 
        where TView : UserControl
    {
        private readonly TView _view;
        private readonly TPresenter _presenter;

        public ViewPresenterPair()
        {
        }

        public ViewPresenterPair(TView view, TPresenter presenter)
        {
            _view = view;
            _presenter = presenter;
        }

        public TView View
        {
            get { return _view; }
        }

        public TPresenter Presenter
        {
            get { return _presenter; }
        }
    }
}

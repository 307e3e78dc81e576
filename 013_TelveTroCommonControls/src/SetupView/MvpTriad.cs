/*
 * Groups a model, view and presenter with an optional event director. It exposes each part with
 * its concrete type and also as ModelBase, UserControl and object.
 */
using TelveTro.Common.Models;

using System.Windows.Forms;

namespace TelveTro.Common.Controls.SetupView
{
    public class MvpTriad<TModel, TView, TPresenter> : IMvpTriad where TModel : ModelBase where TView : UserControl where TPresenter : class
    {
        /// <summary>
        /// The event director defaults to null, so a triad made without one has no director. The
        /// private setter means it cannot change after construction.
        /// </summary>
        public MvpTriad(TModel model, TView view, TPresenter presenter, EventDirector eventDirector = null)
        {
            EventDirector = eventDirector;
            _model = model;
            _view = view;
            _presenter = presenter;
        }

        public TModel Model { get { return _model; } }
        public TView View { get { return _view; } }
        public TPresenter Presenter { get { return _presenter; } }

        public EventDirector EventDirector { get; private set; }

        public ModelBase BaseModel { get { return Model; } }

        public UserControl BaseView { get { return View; } }

        public object BasePresenter { get { return Presenter; } }

        private readonly TModel _model;
        private readonly TView _view;
        private readonly TPresenter _presenter;
    }
}

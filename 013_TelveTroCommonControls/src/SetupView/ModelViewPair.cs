/*
 * Holds a model and its user-control view as a read-only pair. The parameterless constructor
 * leaves both null, because only the two-argument constructor sets them.
 */
using TelveTro.Common.Models;

using System.Windows.Forms;

namespace TelveTro.Common.Controls.SetupView
{
    public class ModelViewPair<TModel, TView> where TModel : ModelBase where TView : UserControl
    {
        public ModelViewPair() { }
        public ModelViewPair(TModel model, TView view)
        {
            _model = model;
            _view = view;
        }

        public TModel Model { get { return _model; } }
        public TView View { get { return _view; } }

        private readonly TModel _model;
        private readonly TView _view;
    }
}

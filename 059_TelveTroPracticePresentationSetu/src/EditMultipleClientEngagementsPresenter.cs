// Missing project class, written from its caller (EditMultipleClientsScreen): loads the engagements of the
// chosen clients into EditMultipleClientEngagementsControl and ticks the given ones.
using System.Collections.Generic;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditMultipleClientEngagementsPresenter
    {
        private readonly EditMultipleClientEngagementsControl _view;

        public EditMultipleClientEngagementsPresenter(EditMultipleClientEngagementsControl view)
        {
            _view = view;
        }

        /// <summary>Lists the engagements that pass the view's SystemFilter; without a filter the list is empty.</summary>
        public void InitializeDataSource(IEnumerable<int> selectedEngagementKeys)
        {
            var dataService = _view.DataService ?? ServiceManager.CurrentDataService;
            if ((object)_view.SystemFilter == null)
            {
                _view.SetDataBinding(null);
                return;
            }
            var table = dataService.QueryTable(EngagementEntity._TableName, Entities.Engagement.Restrict(_view.SystemFilter));
            _view.SetDataBinding(table);
            _view.SetSelected(selectedEngagementKeys);
        }
    }
}

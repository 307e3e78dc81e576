/*
 * Presenter for the schedule item dialog: it subscribes to the view's OK and Cancel events, hosts
 * a supplied control as the main tab content, and passes Save, Delete and ScheduleItemKey on to
 * the save presenter the view exposes. Cancel closes the dialog with a Cancel result, and OK runs
 * Save.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public class ScheduleItemFormPresenter : IScheduleItemSave
    {
        private readonly IScheduleItemFormView _schedulingView;

        public ScheduleItemFormPresenter(IScheduleItemFormView view)
        {
            _schedulingView = view;
            _schedulingView.OkButtonClicked += _schedulingView_OKButtonClicked;
            _schedulingView.CancelButtonClicked += _schedulingView_CancelButtonClicked;
        }

        private void _schedulingView_CancelButtonClicked(object sender, EventArgs e)
        {
            _schedulingView.SetDialogResult(DialogResult.Cancel);
        }

        private void _schedulingView_OKButtonClicked(object sender, EventArgs e)
        {
            // The Save result is discarded here, and this handler sets no dialog result.
            Save();
        }

        public Control MainTabControl
        {
            get { return _schedulingView.MainTabControl; }
            set
            {
                // A null control is rejected before the view is touched.
                if (value == null)
                    throw new System.Data.NoNullAllowedException();

                // The view clears its page and hosts the control itself.
                _schedulingView.MainTabControl = value;
                // Docking is applied through the view's getter after assignment, so it acts on
                // whatever control the view now holds.
                _schedulingView.MainTabControl.Dock = DockStyle.Fill;
            }
        }

        public bool Save()
        {
            return _schedulingView.ScheduleItemSavePresenter.Save();
        }

        public bool Delete()
        {
            return _schedulingView.ScheduleItemSavePresenter.Delete();
        }

        public int ScheduleItemKey => _schedulingView.ScheduleItemSavePresenter.ScheduleItemKey;
    }
}

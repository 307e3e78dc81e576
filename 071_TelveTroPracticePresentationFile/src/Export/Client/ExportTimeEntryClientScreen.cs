// Written for the missing ExportTimeEntryClientScreen (025 links it) after ExportClientScreen: the client export
// limited to the remote time entry destination.
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.IUI;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    [Screen("Export Time Entry <Clients>", null, "tbd", true, true, true)]
    public class ExportTimeEntryClientScreen : ApplicationScreenBase
    {
        private readonly ExportClientView _exportClientView = new ExportClientView();
        private readonly OutlookNavPaneHeaderLabel _headerLabel = new OutlookNavPaneHeaderLabel();
        private readonly Label _instructionsLabel = new Label();

        public ExportTimeEntryClientScreen()
        {
            // View and presenter point at each other here, but the view is first loaded later, in
            // OnShowScreen or RefreshData.
            var presenter = new ExportClientPresenter { View = _exportClientView };
            _exportClientView.Presenter = presenter;
            _exportClientView.ShowSmartGridsDisabledNonEditMode = false;
            _exportClientView.Dock = DockStyle.Fill;
            // Finds the destination control by its control name anywhere inside the view and
            // limits it to remote time entry. If the view names that control otherwise, nothing is
            // found and every destination stays offered.
            foreach (Control control in _exportClientView.Controls.Find("_exportDestinationControl", true))
            {
                ((ExportDestinationControl)control).TimeEntryOnly = true;
            }
            _headerLabel.Dock = DockStyle.Top;
            _headerLabel.Height = 27;
            _headerLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            _headerLabel.ForeColor = System.Drawing.Color.White;
            _instructionsLabel.Dock = DockStyle.Top;
            _instructionsLabel.AutoSize = true;
            _instructionsLabel.Padding = new Padding(12, 6, 12, 6);
            // The Fill view is added first and the header last because WinForms docks from the
            // last-added control. The header therefore takes the top edge, the instructions the
            // strip below it, and the view the remaining space.
            Controls.Add(_exportClientView);
            Controls.Add(_instructionsLabel);
            Controls.Add(_headerLabel);
            Name = "ExportTimeEntryClientScreen";
            Size = new System.Drawing.Size(734, 574);
        }

        public override void RefreshData()
        {
            // Reloads the view's data before the base refresh, as OnShowScreen does each time the
            // screen is shown.
            _exportClientView.LoadView();
            base.RefreshData();
        }

        protected override void OnShowScreen()
        {
            _exportClientView.LoadView();
            base.OnShowScreen();
        }

        public override void PerformTranslation()
        {
            // The screen title and the header label share one text.
            Text = _headerLabel.Text = Strings.ExportTimeEntryClientScreen_TitleHeader;
            _instructionsLabel.Text = Strings.ExportTimeEntryClientView_Instructions;
            _exportClientView.PerformTranslation();
            base.PerformTranslation();
        }
    }
}

/*
 * Hosts a non-modal report preview window whose screen panel shows report screens, with back,
 * forward and refresh tools tied to the panel's navigation history. The constructor registers a
 * refresh callback, and ShowNonModal stores the layout, loads the preview into the panel and shows
 * the window. The stored layout supplies the window title in SetText. On each history change,
 * _enablePreviewRefresh and the current screen decide whether refresh is enabled. Closing
 * terminates the report in every report viewer held in the panel.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportViewer;

namespace TelveTro.Practice.Reports.Design
{
    [NoZenlelixHelp("Handled by screen")]
    internal partial class PreviewCustomFormatForm : Common.Controls.JalsaLiaForm
    {
        private bool _enablePreviewRefresh;
        private CustomReportLayout _customLayout;

        internal PreviewCustomFormatForm(CustomFormatScreen customFormatScreen, EventHandler closed)
        {
            InitializeComponent();

            ScreenContainerPanelNavigationHistoryUpdater.InitializeNavigationButtons(_toolbarsManager,
                _screenContainerPanel, () =>
                {
                    // A refresh is handled here only when a report viewer is current, by rerunning
                    // the custom format screen's print preview; the returned flag reports whether
                    // this callback handled it.
                    if (_screenContainerPanel.CurrentScreen is ReportViewerScreen)
                    {
                        customFormatScreen.PrintPreview();
                        return true;
                    }

                    return false;
                });

            Closed += closed;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // If a handler cancelled the close, the window stays open, so its reports are left
            // running.
            if (e.Cancel)
            {
                return;
            }

            foreach (var screen in _screenContainerPanel.Screens)
            {
                if (screen.Screen is ReportViewerScreen reportViewerScreen)
                {
                    reportViewerScreen.ReportViewer.TerminateReport();
                }
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            SetText();
        }

        internal void ShowNonModal(DataSet reportInformation, CustomReportLayout customLayout)
        {
            _enablePreviewRefresh = true;
            _customLayout = customLayout;

            SetText();

            // The history handler is detached while the previewer is displayed, so history changes
            // raised during loading are not handled. It is then reattached before the history is
            // cleared.
            _screenContainerPanel.HistoryChanged -= ScreenContainerPanel_HistoryChanged;
            ReportRequestBuilder.DisplayReportPreviewer(_screenContainerPanel, reportInformation);
            _screenContainerPanel.HistoryChanged += ScreenContainerPanel_HistoryChanged;
            _screenContainerPanel.ClearHistory();

            // Showing only when hidden lets a repeat call reuse the open window.
            if (!Visible)
            {
                Show();
            }
        }

        internal void EnablePreviewRefresh(bool enable)
        {
            // The new flag is applied to the refresh tool at once, not only at the next history
            // change.
            _enablePreviewRefresh = enable;
            EnablePreviewRefresh();
        }

        private void SetText()
        {
            Text = PreviewSelectBaseForm.GetText(_customLayout.ReportType,
                _customLayout.LicenseReportDefinitionGuidValue);

            _toolbarsManager.Toolbars["MainMenuBar"].Text = ControlStrings.ExternalDashboardForm_NavigationToolBarText;
            _backUltraDropDownButton.Text = ControlStrings.ExternalBillingDashboard_Back;
            _toolTip.SetToolTip(_backUltraDropDownButton, ControlStrings.ExternalBillingDashboard_Back);
            _toolTip.SetToolTip(_forwardUltraDropDownButton, ControlStrings.ExternalBillingDashboard_Forward);
            var refreshButton = _toolbarsManager.Tools["ViewGoToRefresh"].SharedProps;
            refreshButton.Caption = ControlStrings.ExternalBillingDashboard_Refresh;
            refreshButton.ToolTipText = refreshButton.Caption;
        }

        private void EnablePreviewRefresh()
        {
            // Refresh stays enabled on any screen that is not a report viewer. On a viewer it
            // follows the flag, so a viewer with the flag false disables it.
            _toolbarsManager.Tools["ViewGoToRefresh"].SharedProps.Enabled =
                !(_screenContainerPanel.CurrentScreen is ReportViewerScreen) || _enablePreviewRefresh;
        }

        private void ScreenContainerPanel_HistoryChanged(object sender, EventArgs e)
        {
            EnablePreviewRefresh();
            ScreenContainerPanelNavigationHistoryUpdater.UpdateNavigationHistoryButtons(_toolbarsManager,
                _screenContainerPanel);
        }
    }
}

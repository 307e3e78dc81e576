/*
 * Builds the options dialog for standard layout report previews, showing a report options control
 * in place of a selection grid. The constructor sets the texts from the layout's report type and
 * stores the description, layout and options. Null options are replaced by the presenter's
 * defaults. OnLoad loads those into the control, grows the dialog so the tallest tab page panel
 * fits, and then lets the base sizing run. ShowDialogAndBuildUserOptions is the static entry
 * point: it prepares and shows the dialog modally and returns the built options on OK, or null
 * otherwise.
 */
using JetBrains.Annotations;
using System;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>The form used to specify which client will be printed in a standard layout report preview.</summary>
    public class PreviewSelectStandardForm : PreviewSelectBaseForm
    {
        /// <summary>
        /// These are kept from construction until OnLoad hands them to the options control.
        /// </summary>
        private readonly string _reportDescription;
        private readonly CustomReportLayout _customLayout;
        private readonly UserReportOptions _userOptions;
        private ReportOptionsControl _reportOptionsControl;

        private void InitializeComponent()
        {
            _reportOptionsControl = new ReportOptionsControl();
            this.SuspendLayout();
            // 
            // _reportOptionsControl
            // 
            this._reportOptionsControl.AutoScroll = true;
            this._reportOptionsControl.Dock = DockStyle.Fill;
            this._reportOptionsControl.Location = new System.Drawing.Point(0, 40);
            this._reportOptionsControl.Name = "_reportOptionsControl";
            this._reportOptionsControl.Size = new System.Drawing.Size(696, 496);
            this._reportOptionsControl.TabIndex = 2;
            // 
            // PreviewSelectStandardForm
            // 
            this.Controls.Add(this._reportOptionsControl);
            this.Name = "PreviewSelectStandardForm";
            this.Controls.SetChildIndex(this._reportOptionsControl, 0);
            this.ResumeLayout(false);
        }

        /// <summary>Initializes a new instance of the <see cref="PreviewSelectStandardForm"/> class.</summary>
        internal PreviewSelectStandardForm(string reportDescription, CustomReportLayout customLayout, [CanBeNull] UserReportOptions userOptions,
            ReportGUIPresenter reportPresenter, object reportDefinitionKey)
        {
            InitializeComponent();
            InitializeText(customLayout.ReportType, customLayout.LicenseReportDefinitionGuidValue);

            _reportDescription = reportDescription;
            _customLayout = customLayout;
            // With no options passed in, the defaults come from the presenter for the given key
            // and layout.
            _userOptions = userOptions ?? reportPresenter.GetDefaultUserReportOptions(reportDefinitionKey, customLayout);
        }

        /// <summary>
        /// Handles the <see cref="Form.Load"/> event, which occurs before the form is shown for the first
        /// time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (DesignMode == false)
            {
                _reportOptionsControl.LoadUserOptions(_customLayout, _userOptions, _reportDescription);

                // For each panel placed directly on a tab page, the overflow is its preferred
                // height minus the page height, and the largest is kept. For example, a panel
                // wanting 420 on a 380 high page gives 40, and a 576 high client area grows to
                // 616. Zero or negative overflow, or panels not on a tab page, change nothing.
                int logoOffsetHeight = 0;
                foreach (TableLayoutPanel panel in TableLayoutPanels)
                {
                    if (panel.Parent is TabPage tabPage)
                    {
                        logoOffsetHeight = Math.Max(logoOffsetHeight, panel.PreferredSize.Height - tabPage.Height);
                    }
                }
                if (logoOffsetHeight > 0)
                {
                    ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + logoOffsetHeight);
                }
            }

            // Runs after the height growth so that the base width and display adjustments work
            // from the enlarged size.
            base.OnLoad(e);
        }

        protected override ReadOnlyCollection<TableLayoutPanel> TableLayoutPanels => _reportOptionsControl.TableLayoutPanels;

        /// <summary>
        /// Standard previews carry options only, so the row slot is null.
        /// </summary>
        internal override PreviewSelectionInfo BuildSelectionInfo() =>
            new PreviewSelectionInfo(null, _reportOptionsControl.BuildUserOptions());

        public static UserReportOptions ShowDialogAndBuildUserOptions(string reportDescription, CustomReportLayout customLayout,
            [CanBeNull] UserReportOptions userOptions, ReportGUIPresenter reportPresenter, object reportDefinitionKey,
            [NotNull] string optionsText, [NotNull] string filterText, bool removeSelectionTab, IWin32Window owner)
        {
            using (var dialog = new PreviewSelectStandardForm(reportDescription, customLayout, userOptions,
                reportPresenter, reportDefinitionKey))
            {
                // Replaces the preview title that InitializeText set in the constructor.
                dialog.Text = optionsText;
                // An empty filter text adds nothing. Otherwise it is translated and appended after
                // two spaces to the caption.
                if (filterText.Length > 0)
                {
                    dialog.AppendInstructions("  " + GlossaryTerms.Instance.Translate(filterText));
                }

                if (removeSelectionTab)
                {
                    // Removed before ShowDialog, so the tab is already gone when Load sizing runs.
                    dialog._reportOptionsControl.RemoveSelectionTab();
                }

                var state = dialog.ShowDialog(owner);
                // Options are built only on OK, after the dialog closes but before the using block
                // disposes it.
                return (state == DialogResult.OK) ? dialog.BuildSelectionInfo().UserOptions : null;
            }
        }
    }
}

/*
 * A drop-down button whose popup menu lets the user pick one report from a journal list or open
 * report options. Initialize creates the PrintJournalManager once, and it must run before Load or
 * PerformTranslation, which both use it. Load clears the menu's report entries, refetches the list
 * and sets a flag so that the entries are rebuilt when the menu next drops down. One ToolClick
 * handler routes the options item to the manager, and routes a report item to check only itself
 * and store its key as the selected report.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;

#endregion

namespace TelveTro.Practice.Reports.Design
{
    public class PrintJournalButton : FilteredUltraDropDownButton, ITranslator
    {
        #region Constructors

        public PrintJournalButton()
        {
            InitializeComponent();

            // Tool setup is batched between BeginInit and EndInit. Each tool is added to the
            // manager's collection before it is placed in the popup, the same order OnDroppingDown
            // uses.
            _toolbarsManager.BeginInit();

            // This key matches PopupItemKey set in InitializeComponent, which is how the drop-down
            // button finds this menu.
            PopupMenuTool popup = new PopupMenuTool("PrintJournalButton")
            {
                SharedProps = {DisplayStyle = ToolDisplayStyle.ImageAndText}
            };

            _selectReportButton = new PopupMenuTool("SelectReport");
            _reportOptionsButton = new ButtonTool("ReportOptions");

            _toolbarsManager.Tools.AddRange(new ToolBase[]
                                                {
                                                    popup,
                                                    _selectReportButton, _reportOptionsButton
                                                });

            popup.Tools.AddRange(new ToolBase[]
                                     {
                                         _selectReportButton, _reportOptionsButton
                                     });

            _toolbarsManager.EndInit();
        }

        #endregion

        #region Microsoft Component Designer Support

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _toolbarsManager = new UltraToolbarsManager(components);
            _toolbarsDockAreaLeft = new UltraToolbarsDockArea();
            _toolbarsDockAreaRight = new UltraToolbarsDockArea();
            _toolbarsDockAreaTop = new UltraToolbarsDockArea();
            _toolbarsDockAreaBottom = new UltraToolbarsDockArea();

            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
            SuspendLayout();
            // 
            // _toolbarsManager
            // 
            _toolbarsManager.DesignerFlags = 1;
            _toolbarsManager.DockWithinContainer = this;
            _toolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            _toolbarsManager.ShowFullMenusDelay = 500;
            _toolbarsManager.ShowQuickCustomizeButton = false;
            _toolbarsManager.ShowShortcutsInToolTips = true;
            _toolbarsManager.Style = ToolbarStyle.Office2003;
            _toolbarsManager.ToolClick += new ToolClickEventHandler(ToolbarsManager_ToolClick);
            // 
            // _toolbarsDockAreaLeft
            // 
            _toolbarsDockAreaLeft.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbarsDockAreaLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            _toolbarsDockAreaLeft.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            _toolbarsDockAreaLeft.ForeColor = System.Drawing.SystemColors.ControlText;
            _toolbarsDockAreaLeft.Location = new System.Drawing.Point(0, 0);
            _toolbarsDockAreaLeft.Name = "_toolbarsDockAreaLeft";
            _toolbarsDockAreaLeft.Size = new System.Drawing.Size(0, 23);
            _toolbarsDockAreaLeft.ToolbarsManager = _toolbarsManager;
            // 
            // _toolbarsDockAreaRight
            // 
            _toolbarsDockAreaRight.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbarsDockAreaRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            _toolbarsDockAreaRight.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            _toolbarsDockAreaRight.ForeColor = System.Drawing.SystemColors.ControlText;
            _toolbarsDockAreaRight.Location = new System.Drawing.Point(80, 0);
            _toolbarsDockAreaRight.Name = "_toolbarsDockAreaRight";
            _toolbarsDockAreaRight.Size = new System.Drawing.Size(0, 23);
            _toolbarsDockAreaRight.ToolbarsManager = _toolbarsManager;
            // 
            // _toolbarsDockAreaTop
            // 
            _toolbarsDockAreaTop.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbarsDockAreaTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            _toolbarsDockAreaTop.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            _toolbarsDockAreaTop.ForeColor = System.Drawing.SystemColors.ControlText;
            _toolbarsDockAreaTop.Location = new System.Drawing.Point(0, 0);
            _toolbarsDockAreaTop.Name = "_toolbarsDockAreaTop";
            _toolbarsDockAreaTop.Size = new System.Drawing.Size(80, 0);
            _toolbarsDockAreaTop.ToolbarsManager = _toolbarsManager;
            // 
            // _toolbarsDockAreaBottom
            // 
            _toolbarsDockAreaBottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _toolbarsDockAreaBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            _toolbarsDockAreaBottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            _toolbarsDockAreaBottom.ForeColor = System.Drawing.SystemColors.ControlText;
            _toolbarsDockAreaBottom.Location = new System.Drawing.Point(0, 23);
            _toolbarsDockAreaBottom.Name = "_toolbarsDockAreaBottom";
            _toolbarsDockAreaBottom.Size = new System.Drawing.Size(80, 0);
            _toolbarsDockAreaBottom.ToolbarsManager = _toolbarsManager;
            // 
            // PrintJournalButton
            // 
            Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AutoSize = true;
            BackColorInternal = System.Drawing.Color.Transparent;
            ButtonStyle = Infragistics.Win.UIElementButtonStyle.OfficeXPToolbarButton;
            Controls.Add(_toolbarsDockAreaLeft);
            Controls.Add(_toolbarsDockAreaRight);
            Controls.Add(_toolbarsDockAreaTop);
            Controls.Add(_toolbarsDockAreaBottom);
            Enabled = false;
            MinimumSize = new System.Drawing.Size(80, 23);
            PopupItemKey = "PrintJournalButton";
            PopupItemProvider = _toolbarsManager;
            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
            ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Only the select-report tool's Disposed flag is checked, and the options tool is
                // disposed under the same check.
                if (!_selectReportButton.Disposed)
                {
                    _selectReportButton.Dispose();
                    _reportOptionsButton.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Matches the AutoSize = true set in InitializeComponent, so the designer treats true as
        /// the default.
        /// </summary>
        [
        DefaultValue(true)
        ]
        public override Boolean AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        protected override void OnDroppingDown(CancelEventArgs e)
        {
            // Entries are built lazily on the first drop-down after Load, and the flag is cleared
            // so later drop-downs reuse them.
            if (_loadReportsIntoButton)
            {
                _loadReportsIntoButton = false;

                foreach (PrintJournalManager.Item item in _reports)
                {
                    // The tool key is the report key, which ToolClick later parses back to Int32.
                    // The "SelectReport" category is what that handler uses to recognise these
                    // entries.
                    StateButtonTool tool = new StateButtonTool(item.ReportKey, String.Empty)
                                               {
                                                   Checked = item.IsSelected,
                                                   MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage
                                               };
                    tool.SharedProps.Caption = item.ReportName;
                    tool.SharedProps.Category = "SelectReport";

                    _toolbarsManager.Tools.Add(tool);
                    _selectReportButton.Tools.Add(tool);
                }
            }

            base.OnDroppingDown(e);
        }

        #endregion

        #region Public Methods

        public void PerformTranslation()
        {
            Text = DesignStrings.PrintJournalManager_Journal;
            _selectReportButton.SharedProps.Caption = DesignStrings.PrintJournalManager_SelectReport;
            _reportOptionsButton.SharedProps.Caption = DesignStrings.PrintJournalManager_ReportOptions;
            Load();
        }

        public void Initialize(Guid reportGuid)
        {
            // A second call throws, so the manager is created only once per button.
            if (_printJournalManager != null)
            {
                throw new InvalidOperationException();
            }

            _printJournalManager = new PrintJournalManager(reportGuid);

            SimulateUltraButton();
        }

        public void Load()
        {
            // Walks backwards so that removals do not shift the indexes still to be visited. Each
            // tool also leaves the manager's collection, so the same keys can be added again on
            // the next drop-down.
            for (Int32 i = _selectReportButton.Tools.Count - 1; i >= 0; --i)
            {
                ToolBase tool = _selectReportButton.Tools[i];

                _selectReportButton.Tools.Remove(tool);
                _toolbarsManager.Tools.Remove(tool);
            }

            _printJournalManager.Reset();
            _reports = _printJournalManager.GetReports();
            _loadReportsIntoButton = true;

            // Passing true still leaves the button disabled when the refreshed list is empty.
            SetEnabled(true);
        }

        public void SetEnabled(Boolean enabled)
        {
            // For example, a null list or a list with a count of 0 gives false whatever is passed.
            Enabled = enabled && _reports != null && _reports.Count > 0;
        }

        public PrintJournalManager PrintJournalManager
        {
            get
            {
                return _printJournalManager;
            }
        }

        #endregion

        #region Windows Event Handlers

        private void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            if (e.Tool.Key == "ReportOptions")
            {
                _printJournalManager.SetReportOptions(this);
            }
            else if (e.Tool.SharedProps.Category == "SelectReport" && !_skipSelectReportButtonToolClick)
            {
                try
                {
                    // While the flag is set, any nested SelectReport click, such as one raised
                    // while Checked values change, is ignored.
                    _skipSelectReportButtonToolClick = true;

                    foreach (ToolBase tool in _toolbarsManager.Tools)
                    {
                        StateButtonTool stateTool = tool as StateButtonTool;
                        if (stateTool != null)
                        {
                            // Only the clicked key ends up checked. With keys "3" and "7",
                            // clicking 7 unchecks 3, checks 7 and sets SelectedReportKey to 7.
                            stateTool.Checked = (tool.Key == e.Tool.Key);
                        }
                    }

                    _printJournalManager.SelectedReportKey = InvariantCulture.ToInt32(e.Tool.Key);
                }
                finally
                {
                    // Resets the flag even if parsing the key throws, so later clicks are not
                    // ignored.
                    _skipSelectReportButtonToolClick = false;
                }
            }
        }

        #endregion

        #region Private Vars

        private PrintJournalManager _printJournalManager;
        /// <summary>
        /// Null until the first Load, which SetEnabled treats as no reports.
        /// </summary>
        private List<PrintJournalManager.Item> _reports;
        /// <summary>
        /// Set by Load and cleared by OnDroppingDown once the menu entries are built.
        /// </summary>
        private Boolean _loadReportsIntoButton;
        private Boolean _skipSelectReportButtonToolClick;

        private readonly PopupMenuTool _selectReportButton;
        private readonly ButtonTool _reportOptionsButton;
        private UltraToolbarsManager _toolbarsManager;
        private UltraToolbarsDockArea _toolbarsDockAreaLeft;
        private UltraToolbarsDockArea _toolbarsDockAreaRight;
        private UltraToolbarsDockArea _toolbarsDockAreaTop;
        private UltraToolbarsDockArea _toolbarsDockAreaBottom;
        #endregion
    }
}

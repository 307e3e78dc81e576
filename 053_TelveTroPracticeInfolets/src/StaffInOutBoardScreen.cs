/*
 * Shows a read-only grid of staff availability whose data source is a StaffInOutBoardFacade,
 * narrowed by a single-line "Staff" filter. OnLoad loads the filter, binds the grid and asks the
 * facade for data using the current filter, then selects any staff row passed in LinkInfo.
 * Applying the filter, showing the screen, or closing the update dialog with OK all pass through
 * RefreshData, which queries the facade again and reselects the row for _selectedStaffKey.
 * Double-clicking a row or pressing the button opens StaffInOutForm once privilege checks pass,
 * and clicking an underlined e-mail cell opens a new Outlook mail.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Infolets
{
    [Screen("Staff In/Out Board", typeof(Object), "tbd", true, true, true)]
    public class StaffInOutBoardScreen : ApplicationScreenBase {
        /// <summary>
        /// Shared by the filter settings and the grid settings, so both are stored under the same
        /// name.
        /// </summary>
        private const string StaffInOutBoardKey = "StaffInOutGrid";

        private CommonAccessGrid _grid;
        private Button _updateMyStatusButton;
        /// <summary>
        /// Staff key of the row to reselect after each refresh; OnLoad sets it to the signed-in
        /// user, and LaunchUpdateForm replaces it with the staff the dialog ends on.
        /// </summary>
        private int _selectedStaffKey;

        private void GridOnDoubleClickRow(object sender, DoubleClickRowEventArgs doubleClickRowEventArgs)
        {
            LaunchUpdateForm();
        }
        /// <summary>
        /// Bound as the grid's data source in OnLoad; its RefreshData reloads the rows the grid
        /// shows.
        /// </summary>
        private StaffInOutBoardFacade _facade = new StaffInOutBoardFacade();
        private FilterSingleLine _filterSingleLine;
        private TableLayoutPanel _tableLayoutPanel;
        private OutlookNavPaneHeaderLabel _staffInOutBoardTitleLabel;

        public StaffInOutBoardScreen()
        {
            this.InitializeComponent();

            // These effects need the grid created by InitializeComponent, so they must run after
            // it.
            _grid.ApplyStandardEffect();
            _grid.ApplyReadOnlyEffect();
            _grid.ApplySingleRowSelectEffect();

            _tableLayoutPanel.Resize += _tableLayoutPanel_Resize;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var args = new LoadFilterArgs
            {
                FilterListName = "Staff",
                ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                FilterSettings = new CommonFilterSettings(StaffInOutBoardKey)
            };
            // The filter must be loaded first, because the refresh below reads
            // IsFilterReadyForUse, CurrentFilterDataSet and CurrentFilterID.
            _filterSingleLine.LoadFilter(args);

            // Binding lets the grid build its band, and the InitializeLayout handler then applies
            // ColumnConfigurations.
            _grid.DataSource = this._facade;
            _grid.DataBind();

            // A filter that is not ready contributes no data set, but its ID is still passed to
            // the facade.
            var currentFilterDataSet = _filterSingleLine.IsFilterReadyForUse ? _filterSingleLine.CurrentFilterDataSet : null;
            _facade.RefreshData(currentFilterDataSet, _filterSingleLine.CurrentFilterID);

            // SelectStaff below selects by LinkInfo, not by this field; the field only matters for
            // later refreshes.
            _selectedStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
            this.SelectStaff();
        }

        private void SelectStaff()
        {
            // Only a boxed int is honoured; any other LinkInfo leaves the selection as it is.
            if (LinkInfo is int)
            {
                var staffKey = (int)LinkInfo;

                foreach (UltraGridRow row in _grid.Rows)
                {
                    // Field<int> throws if a row's StaffKey is DBNull, so every row must carry a
                    // key.
                    var rowStaffKey = ((DataRowView)row.ListObject).Row.Field<int>("StaffKey");

                    if (rowStaffKey == staffKey)
                    {
                        row.Selected = true;
                        // Stops at the first match; if no row matches, nothing is selected.
                        break;
                    }
                }
            }
        }

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            // Going through RefreshData also runs the base refresh and the reselection of
            // _selectedStaffKey.
            RefreshData();
        }

        /// <summary>
        /// Performs a translation of any strings related to the current module.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Reapplies the header captions from ColumnConfigurations to the first band.
            GridEffects.PerformTranslation(_grid.DisplayLayout.Bands.FirstOrDefault(), ColumnConfigurations);

            var glossaryTerms = GlossaryTerms.Instance;

            Text = StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_ScreenTitle,
                new[] { glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular });

            // The label is given this title now, and its text is set again near the end of the
            // method with a different format string.
            _staffInOutBoardTitleLabel.Text = this.Text;
            
            _filterSingleLine.PerformTranslation();

            // The Office, Department and Supervisor columns exist only once the grid is bound; the
            // column indexer would fail on a missing key.
            if (_grid.DataSource != null)
            {
                _grid.DisplayLayout.Bands[0].Columns["Office"].Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular;
                _grid.DisplayLayout.Bands[0].Columns["Department"].Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Department).Singular;
                _grid.DisplayLayout.Bands[0].Columns["Supervisor"].Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Supervisor).Singular;
            }

            _updateMyStatusButton.Text = PortletStrings.StaffInOutBoardScreen_UpdateAvailabilityButtonText;
            _staffInOutBoardTitleLabel.Text = StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_Staff_In_Out_Board, new[] { glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular });
            base.PerformTranslation();
        }

        /// <summary>
        /// Both privilege properties read the current authorization on every call, so column
        /// visibility reflects the rights held when the configuration is applied.
        /// </summary>
        private static bool HasStaffMainViewPrivilege { get { return ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Main_View); } }

        private static bool HasStaffContactInfoViewPrivilege { get { return ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View); } }

        /// <summary>
        /// A new array is built on each read. Each entry gives a column key, a delegate that sets
        /// the header caption, and an optional second delegate, null when not needed, that sets
        /// formatting or visibility.
        /// </summary>
        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new[]
                {
                    new ColumnConfiguration(
                        "ID", column => column.Header.Caption = PortletStrings.StaffInOutBoardScreen_ID, null),
                    new ColumnConfiguration(
                        "Sort", column => column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description"), null),
                    new ColumnConfiguration(
                        "Availability", column => column.Header.Caption = PortletStrings.StaffInOutBoardScreen_Availability, null),
                    new ColumnConfiguration(
                        "Returning", column =>
                        {
                            // The second delegate shows the stored UTC value as local time, using
                            // the standard "g" format (short date and short time).
                            column.Header.Caption = PortletStrings.StaffInOutBoardScreen_Returning;
                        },
                        column => column.SetDateTimeUtcToLocalTimeDataFilter("g")),
                    new ColumnConfiguration(
                        PortletStrings.StaffInOutBoardScreen_Comment, column => column.Header.Caption = PortletStrings.StaffInOutBoardScreen_Comment, null),
                    new ColumnConfiguration(
                        "Last Update", column =>
                        {
                            column.Header.Caption = PortletStrings.StaffInOutBoardScreen_LastUpdate;
                        },
                        column => column.SetDateTimeUtcToLocalTimeDataFilter("g")),
                    new ColumnConfiguration(
                        "Extension", column =>
                        {
                            column.Header.Caption = PortletStrings.StaffInOutBoardScreen_Extension;
                        },
                        column => column.Hidden = !HasStaffContactInfoViewPrivilege),
                    new ColumnConfiguration(
                        "E-mail", column =>
                        {
                            column.Header.Caption = PortletStrings.StaffInOutBoardScreen_Email;
                        },
                        column =>
                        {
                            // The underline also marks the column as a mail link: both mouse
                            // handlers test for it.
                            column.CellAppearance.FontData.Underline = DefaultableBoolean.True;
                            column.CellAppearance.ForeColor = System.Drawing.Color.Blue;
                            column.Hidden = !HasStaffContactInfoViewPrivilege;
                        }),
                    new ColumnConfiguration(
                        "Office", column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular, column =>
                        {
                            column.Hidden = !HasStaffContactInfoViewPrivilege;
                        }),
                    new ColumnConfiguration(
                        "Department", column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular, column =>
                        {
                            column.Hidden = !HasStaffMainViewPrivilege;
                        }),
                    new ColumnConfiguration(
                        "Supervisor", column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Supervisor).Singular, column =>
                        {
                            column.Hidden = !HasStaffMainViewPrivilege;
                        })
                };
            }
        }

        /// <summary>
        /// Called when the grid's layout is initialized.
        /// </summary>
        private void grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Suspend the use of the settings grid's column layout, so InitializeLayout will set the default layout.
            _grid.GridSettings = null;

            // Lays out the columns while the saved settings are switched off, then reattaches
            // settings under StaffInOutBoardKey so a stored layout can take over.
            _grid.DisplayLayout.Bands.FirstOrDefault().InitializeLayout(ColumnConfigurations, null);
            _grid.GridSettings = new CommonGridSettings(StaffInOutBoardKey);
        }

        private void _grid_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            // GetContext returns null when the pointer is over something other than a cell, such
            // as a header.
            var cell = (UltraGridCell)e.Element.GetContext(typeof(UltraGridCell));

            if (cell == null)
            {
                return;
            }

            // A hand cursor is shown only on an underlined column whose value is a non-empty
            // string.
            if (cell.Column.CellAppearance.FontData.Underline == DefaultableBoolean.True &&
               !string.IsNullOrEmpty(cell.Value as string))
            {
                cell.Appearance.Cursor = Cursors.Hand;
                return;
            }

            // Resetting here keeps the hand cursor from staying on a cell that no longer
            // qualifies.
            cell.Appearance.Cursor = Cursors.Default;
        }

        private void _grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Hit-tests at the current cursor position converted to grid coordinates, not at the
            // event's Location.
            var element = _grid.DisplayLayout.UIElement.ElementFromPoint(_grid.PointToClient(Cursor.Position));

            if (element == null)
            {
                return;
            }

            var cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));

            // Empty or non-string values never open a mail.
            if (cell == null || string.IsNullOrEmpty(cell.Value as string))
            {
                return;
            }

            if (cell.Column.CellAppearance.FontData.Underline == DefaultableBoolean.True)
            {
                try
                {
                    // Passes the cell value as the single address in the first array and displays
                    // the new item instead of sending it.
                    Mail.CreateNewItem(new[] { (string)cell.Value }, new string[] { }, string.Empty, string.Empty, MailActionTypes.Display);
                }
                catch (OutlookComWrapperException outlookComWrapperException)
                {
                    // A failure in the Outlook COM wrapper is reported in a dialog owned by the
                    // parent form and is not rethrown.
                    OutlookErrorForm.Show(this.ParentForm, outlookComWrapperException);
                }
                Cursor = Cursors.Default;
            }
        }

        public override void RefreshData()
        {
            base.RefreshData();

            // Uses the same filter handling as OnLoad, then reselects the row for
            // _selectedStaffKey.
            var currentFilterDataSet = _filterSingleLine.IsFilterReadyForUse ? _filterSingleLine.CurrentFilterDataSet : null;
            _facade.RefreshData(currentFilterDataSet, _filterSingleLine.CurrentFilterID);
            this.SelectDefaultRow(_selectedStaffKey);
        }

        protected override void OnShowScreen()
        {
            base.OnShowScreen();

            // RefreshData selects _selectedStaffKey first; SelectStaff runs after it, so a staff
            // key passed in LinkInfo is selected last.
            this.RefreshData();
            this.SelectStaff();
        }

        private void _updateMyStatusButton_Click(object sender, EventArgs e)
        {
            this.LaunchUpdateForm();
        }

        private void LaunchUpdateForm()
        {
            // Without the basic update privilege nothing else is checked; the warning uses the
            // plural glossary term for staff.
            if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_StaffLoc_Update))
            {
                MessageBox.Show(this, StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_UpdateError, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural }), TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The update targets the signed-in user and their office by default; the first
            // selected row replaces both, and its office key may be null.
            var staffKey = ServiceManager.CurrentAuthorization.StaffKey;
            int? officeLocationKey = ServiceManager.CurrentAuthorization.OfficeKey;
            var selectedRows = _grid.Selected.Rows;

            if (selectedRows.Count > 0)
            {
                staffKey = ((DataRowView)selectedRows[0].ListObject).Row.Field<int>("StaffKey");
                var row = ((DataRowView)selectedRows[0].ListObject).Row;
                officeLocationKey = row.Field<int?>("OfficeKey");
            }

            var currentAuthorizationStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
            var currentAuthorizationOfficeKey = ServiceManager.CurrentAuthorization.OfficeKey;

            // Allowed for one's own record, or with the "for others" privilege plus any of: the
            // MOSO privilege, no office key on either side, or equal offices. Example: user office
            // 3, row office 5, with "for others" but without MOSO, is refused; a null row office
            // is allowed.
            if (!(staffKey == currentAuthorizationStaffKey ||
                 ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_StaffLoc_Update_ForOthers) &&
                 (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_StaffLoc_Update_ForOthers_MOSO) ||
                  !currentAuthorizationOfficeKey.HasValue ||
                  !officeLocationKey.HasValue ||
                  currentAuthorizationOfficeKey.Value == officeLocationKey.Value)))
            {
                MessageBox.Show(this, StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_UpdateError_Privilege, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural }), TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Stored before the dialog opens, so a refresh during or after it reselects this
            // staff.
            _selectedStaffKey = staffKey;

            using (var form = new StaffInOutForm { StaffKey = _selectedStaffKey })
            {
                var dialogResult = form.ShowDialog();
                // Read back whatever the result, so a staff chosen in the dialog becomes the row
                // reselected later.
                _selectedStaffKey = form.StaffKey;
                if (dialogResult == DialogResult.OK)
                {
                    // Only OK reloads the grid; cancelling leaves the rows as they were.
                    this.RefreshData();
                }
            }
        }

        /// <summary>
        /// Selects the first row whose StaffKey matches; when none matches, the selection is left
        /// unchanged.
        /// </summary>
        private void SelectDefaultRow(int staffKey)
        {
            foreach (UltraGridRow row in _grid.Rows)
            {
                if (((DataRowView)row.ListObject).Row.Field<int>("StaffKey") == staffKey)
                {
                    row.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Puts the button beside the filter when the panel is wide enough, otherwise in the empty
        /// row below it. With the designer sizes the limit is 640 + 108 + 10 = 758, so the starting
        /// panel width of 768 keeps the button beside the filter.
        /// </summary>
        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            // Skips the rearranging while the designer is hosting the control.
            if (DesignMode)
            {
                return;
            }

            var margin = 10;

            if (_tableLayoutPanel.Width >= _filterSingleLine.MinimumSize.Width + _updateMyStatusButton.Width + margin)
            {
                // Removes and re-adds the button only when it is not already in row 1, so most
                // resizes change nothing.
                if (1 != _tableLayoutPanel.GetRow(_updateMyStatusButton))
                {
                    _tableLayoutPanel.Controls.Remove(_updateMyStatusButton);
                    _tableLayoutPanel.Controls.Add(_updateMyStatusButton, 1, 1);
                    _updateMyStatusButton.Margin = new Padding(3, 2, 3, 3);
                }
                return;
            }

            if (_tableLayoutPanel.GetRow(_updateMyStatusButton) != 0)
            {
                _tableLayoutPanel.Controls.Remove(_updateMyStatusButton);
                _tableLayoutPanel.Controls.Add(_updateMyStatusButton, 1, 2);
                // In row 2 the button sits under the filter, so its top margin is dropped to 0.
                _updateMyStatusButton.Margin = new Padding(3, 0, 3, 3);
            }
        }

        /// <summary>
        /// Builds a two-column panel, the first column stretching and the second sized to its
        /// content, with four rows: the title across row 0, the filter and button in row 1, row 2
        /// empty until the button moves there, and the grid across row 3 filling the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._updateMyStatusButton = new System.Windows.Forms.Button();
            this._staffInOutBoardTitleLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._tableLayoutPanel.SetColumnSpan(this._grid, 2);
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(3, 58);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(762, 483);
            this._grid.TabIndex = 3;
            this._grid.TabStop = false;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.grid_InitializeLayout);
            this._grid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this._grid_MouseEnterElement);
            this._grid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
            this._grid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.GridOnDoubleClickRow);
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.BackColor = System.Drawing.SystemColors.Control;
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(3, 29);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(651, 26);
            this._filterSingleLine.TabIndex = 0;
            // 
            // _updateMyStatusButton
            // 
            this._updateMyStatusButton.AutoSize = true;
            this._updateMyStatusButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._updateMyStatusButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._updateMyStatusButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._updateMyStatusButton.Location = new System.Drawing.Point(657, 29);
            this._updateMyStatusButton.MinimumSize = new System.Drawing.Size(108, 23);
            this._updateMyStatusButton.Name = "_updateMyStatusButton";
            this._updateMyStatusButton.Size = new System.Drawing.Size(108, 23);
            this._updateMyStatusButton.TabIndex = 1;
            this._updateMyStatusButton.Click += new System.EventHandler(this._updateMyStatusButton_Click);
            // 
            // _staffInOutBoardTitleLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._staffInOutBoardTitleLabel, 2);
            this._staffInOutBoardTitleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffInOutBoardTitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._staffInOutBoardTitleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._staffInOutBoardTitleLabel.Location = new System.Drawing.Point(0, 0);
            this._staffInOutBoardTitleLabel.Margin = new System.Windows.Forms.Padding(0);
            this._staffInOutBoardTitleLabel.Name = "_staffInOutBoardTitleLabel";
            this._staffInOutBoardTitleLabel.Size = new System.Drawing.Size(768, 26);
            this._staffInOutBoardTitleLabel.TabIndex = 3;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._updateMyStatusButton, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._grid, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._staffInOutBoardTitleLabel, 0, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(768, 544);
            this._tableLayoutPanel.TabIndex = 4;
            // 
            // StaffInOutBoardScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "StaffInOutBoardScreen";
            this.Size = new System.Drawing.Size(768, 544);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

/*
 * Provides an editable grid where a user enters several skill-area and rating pairs, bound to an
 * empty, schema-only data set built from the staff area rating entity. Load binds the data set,
 * and the grid's InitializeLayout then attaches search text box editors to the two description
 * columns and hides every other column. When the user leaves a row that has only one of the two
 * keys, the grid keeps them on it and marks the empty column with an error. Row updates and
 * deletions raise RowCountChanged, and SelectedSkillAreaRatings gathers the complete pairs.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditMultipleStaffSkills : UserControl,
        ITranslator
    {
        private IContainer components;
        private CommonAccessGrid _selectStaffSkillsCommonAccessGrid;
        private ContextMenu _deleteMenu;
        private MenuItem _deleteSelectedMenuItem;

        /// <summary>
        /// Raised after every row update as well as after deletions, so subscribers may be notified
        /// even when the row count has not actually changed.
        /// </summary>
        public event EventHandler<EventArgs> RowCountChanged;

        public EditMultipleStaffSkills()
        {
            InitializeComponent();

            // Wired here, while InitializeLayout and Load are wired inside InitializeComponent;
            // all of them depend on the grid already being created there.
            _selectStaffSkillsCommonAccessGrid.BeforeRowDeactivate += selectStaffSkillsCommonAccessGrid_BeforeRowDeactivate;
            _selectStaffSkillsCommonAccessGrid.AfterRowsDeleted += selectStaffSkillsCommonAccessGrid_AfterRowsDeleted;
            _selectStaffSkillsCommonAccessGrid.AfterRowUpdate += selectStaffSkillsCommonAccessGrid_AfterRowUpdate;
            _selectStaffSkillsCommonAccessGrid.MouseDown += selectStaffSkillsCommonAccessGrid_MouseDown;

            _deleteMenu.Popup += deleteMenu_Popup;

            // The Popup handler decides whether the single delete item is shown each time this
            // menu opens.
            _selectStaffSkillsCommonAccessGrid.ContextMenu = _deleteMenu;
        }

        private void deleteMenu_Popup(object sender,
            EventArgs e)
        {
            // With no selected rows the delete item is hidden, so the menu offers nothing to
            // click.
            _deleteSelectedMenuItem.Visible = _selectStaffSkillsCommonAccessGrid.Selected.Rows.Count > 0;
        }

        private void selectStaffSkillsCommonAccessGrid_MouseDown(object sender,
            MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Right)
                return;

            UltraGridRow row = null;
            // Hit-tests the click point, which is already in grid coordinates because this event
            // comes from the grid.
            Infragistics.Win.UIElement element = _selectStaffSkillsCommonAccessGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (element != null)
            {
                row = (UltraGridRow) element.GetContext(typeof(UltraGridRow));
                // Right-clicking an unselected row makes it the only selection, so Delete acts on
                // the row under the pointer. Right-clicking a row that is already selected keeps a
                // multi-row selection intact.
                if ((row != null) && (!(row.Selected)))
                {
                    _selectStaffSkillsCommonAccessGrid.Selected.Rows.Clear();
                    row.Selected = true;
                }
            }
            else
                _selectStaffSkillsCommonAccessGrid.Selected.Rows.Clear();
            // The active row becomes the row under the pointer, or null when the click hits empty
            // space or an element that is not inside a row.
            _selectStaffSkillsCommonAccessGrid.ActiveRow = row;
        }

        private void selectStaffSkillsCommonAccessGrid_AfterRowUpdate(object sender,
            RowEventArgs e)
        {
            OnRowCountChanged();
        }

        private void selectStaffSkillsCommonAccessGrid_AfterRowsDeleted(object sender,
            EventArgs e)
        {
            OnRowCountChanged();
        }

        private void OnRowCountChanged()
        {
            // The null check prevents a NullReferenceException when nothing has subscribed.
            if (RowCountChanged != null)
                RowCountChanged(this,
                    EventArgs.Empty);
        }

        private void selectStaffSkillsCommonAccessGrid_BeforeRowDeactivate(object sender,
            CancelEventArgs e)
        {
            DataRow bindedRow = null;

            if (_selectStaffSkillsCommonAccessGrid.ActiveRow.ListObject is DataRowView dataRowView)
                bindedRow = dataRowView.Row;

            if (bindedRow != null)
            {
                // Using as int? turns DBNull or an empty cell into null, so a blank key counts as
                // not chosen.
                int? staffSkillAreaKey = bindedRow[StaffAreaRatingEntity.StaffSkillAreaKey] as int?;
                int? staffSkillRatingKey = bindedRow[StaffAreaRatingEntity.StaffSkillRatingKey] as int?;

                // Errors from an earlier attempt are cleared first, so a row the user has
                // corrected loses its error icons.
                bindedRow.SetColumnError(StaffAreaRatingEntity.StaffSkillRatingDescription, string.Empty);
                bindedRow.SetColumnError(StaffAreaRatingEntity.StaffSkillAreaDescription, string.Empty);

                // For example, an area key of 5 with no rating key puts the error on the rating
                // column and cancels deactivation. When both keys are set, or both are empty, the
                // row passes.
                if (staffSkillAreaKey != null && staffSkillRatingKey == null)
                {
                    bindedRow.SetColumnError(StaffAreaRatingEntity.StaffSkillRatingDescription,
                        SetupStrings.EditMultipleStaffSkills_MustSelectRatingError);

                    e.Cancel = true;
                }

                if (staffSkillRatingKey != null && staffSkillAreaKey == null)
                {
                    bindedRow.SetColumnError(StaffAreaRatingEntity.StaffSkillAreaDescription,
                        SetupStrings.EditMultipleStaffSkills_MustSelectASkillError);

                    e.Cancel = true;
                }
            }
        }

        private void EditMultipleStaffSkills_Load(object sender,
            EventArgs e)
        {
            // The set holds only the schema, with no rows. Turning off EnforceConstraints stops
            // schema constraints from being checked while rows are added and edited.
            DataSet schemaDataSet = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
            StaffAreaRatingEntity.Instance.FillSchema(schemaDataSet, false);
            schemaDataSet.EnforceConstraints = false;

            // Binding the data source fires InitializeLayout, which expects the entity's columns
            // to exist in band 0.
            _selectStaffSkillsCommonAccessGrid.DataSource = schemaDataSet;
        }

        private void selectStaffSkillsCommonAccessGrid_InitializeLayout(object sender,
            InitializeLayoutEventArgs e)
        {
            // Several of these settings replace values from InitializeComponent: row selectors
            // change from off to on, and the dotted cell and row borders change to the default.
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.ExpansionIndicator =
                Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;

            _selectStaffSkillsCommonAccessGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Appearance.BorderColor = SystemColors.ControlDark;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.BorderStyleCell =
                Infragistics.Win.UIElementBorderStyle.Default;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Default;
            // A fixed add row at the top is the only way to enter new pairs.
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;

            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Appearance.BackColor = SystemColors.Control;

            _selectStaffSkillsCommonAccessGrid.DisplayLayout.GroupByBox.Hidden = true;

            // The search editors are created only at run time, not in the designer.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                var searchTextBox = new StaffSkillAreaSearchTextBox
                {
                    DescriptionMember = StaffAreaRatingEntity.StaffSkillAreaDescription,
                    KeyMember = StaffAreaRatingEntity.StaffSkillAreaKey,
                    Visible = false
                };
                // Add, edit and delete are turned off on the editor, so the user can only pick
                // existing entries.
                searchTextBox.AllowAdd = false;
                searchTextBox.AllowDelete = false;
                searchTextBox.AllowEdit = false;

                // The box is added to the grid hidden and serves as the editor for the area
                // description cell, with its key and description members set to the entity's area
                // columns.
                _selectStaffSkillsCommonAccessGrid.Controls.Add(searchTextBox);
                _selectStaffSkillsCommonAccessGrid.DisplayLayout.Bands[0].Columns[StaffAreaRatingEntity.StaffSkillAreaDescription].EditorComponent = searchTextBox;

                var secondSearchTextBox = new StaffSkillRatingSearchTextBox
                {
                    DescriptionMember = StaffAreaRatingEntity.StaffSkillRatingDescription,
                    KeyMember = StaffAreaRatingEntity.StaffSkillRatingKey,
                    Visible = false
                };
                secondSearchTextBox.AllowAdd = false;
                secondSearchTextBox.AllowDelete = false;
                secondSearchTextBox.AllowEdit = false;

                _selectStaffSkillsCommonAccessGrid.Controls.Add(secondSearchTextBox);
                _selectStaffSkillsCommonAccessGrid.DisplayLayout.Bands[0].Columns[StaffAreaRatingEntity.StaffSkillRatingDescription].EditorComponent = secondSearchTextBox;
            }

            foreach (UltraGridColumn column in _selectStaffSkillsCommonAccessGrid.DisplayLayout.Bands[0].Columns)
            {
                if (column.Key == StaffAreaRatingEntity.StaffSkillAreaDescription)
                {
                    column.Header.Caption = SetupStrings.EditMultipleStaffSkills_SkillAreaColumnHeader;
                    column.Hidden = false;
                    // Each visible column gets half the grid width minus one. A grid 711 pixels
                    // wide gives 711 / 2 = 355 (integer division), then 355 - 1 = 354 per column.
                    column.Width = _selectStaffSkillsCommonAccessGrid.Width / 2 - 1;
                }
                else if (column.Key == StaffAreaRatingEntity.StaffSkillRatingDescription)
                {
                    column.Header.Caption = SetupStrings.EditMultipleStaffSkills_SkillRatingColumnHeader;
                    column.Hidden = false;
                    column.Width = _selectStaffSkillsCommonAccessGrid.Width / 2 - 1;
                }
                else
                    column.Hidden = true;
            }

            UltraGridBand band = _selectStaffSkillsCommonAccessGrid.DisplayLayout.Bands[0];
            // Fixes the left-to-right order as area first, then rating.
            band.Columns[StaffAreaRatingEntity.StaffSkillAreaDescription].Header.VisiblePosition = 0;
            band.Columns[StaffAreaRatingEntity.StaffSkillRatingDescription].Header.VisiblePosition = 1;
        }

        /// <summary>
        /// Only rows with both keys are returned, and rows with just one key are skipped without
        /// notice. Duplicate pairs are not removed, and the list follows the grid's row order.
        /// </summary>
        public IList<StaffSkillRatingHelper> SelectedSkillAreaRatings()
        {
            IList<StaffSkillRatingHelper> skillAreaRatings = new List<StaffSkillRatingHelper>();

            foreach (UltraGridRow row in _selectStaffSkillsCommonAccessGrid.Rows)
            {
                int? staffSkillAreaKey = row.Cells[StaffAreaRatingEntity.StaffSkillAreaKey].Value as int?;
                int? staffSkillRatingKey = row.Cells[StaffAreaRatingEntity.StaffSkillRatingKey].Value as int?;

                if (staffSkillAreaKey != null && staffSkillRatingKey != null)
                    skillAreaRatings.Add(new StaffSkillRatingHelper(staffSkillAreaKey.Value,
                        staffSkillRatingKey.Value));
            }

            return skillAreaRatings;
        }

        private void deleteSelectedMenuItem_Click(object sender,
            System.EventArgs e)
        {
            // Passing false deletes without a confirmation prompt. AfterRowsDeleted then raises
            // RowCountChanged.
            _selectStaffSkillsCommonAccessGrid.DeleteSelectedRows(false);
        }

        #region ITranslator Members

        public void PerformTranslation()
        {
            // InitializeComponent does not set this text, so the menu item has no caption until
            // this method is called.
            _deleteSelectedMenuItem.Text = SetupStrings.EditMultipleStaffSkills_DeleteMenuItemText;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The delete menu and the grid are not added to components, so they are released along
            // with the control's child controls and not through this container.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Configures the grid's base appearance and docks it to fill the control. It also hooks up
        /// InitializeLayout and Load, whose code later overrides some of these values.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            _selectStaffSkillsCommonAccessGrid = new CommonAccessGrid();
            _deleteMenu = new ContextMenu();
            _deleteSelectedMenuItem = new MenuItem();
            ((ISupportInitialize) _selectStaffSkillsCommonAccessGrid).BeginInit();
            SuspendLayout();
            //
            // _selectStaffSkillsCommonAccessGrid
            //
            appearance1.BackColor = SystemColors.Window;
            appearance1.BorderColor = SystemColors.InactiveCaption;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Appearance = appearance1;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = SystemColors.ActiveBorder;
            appearance2.BackColor2 = SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = SystemColors.Window;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = SystemColors.GrayText;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = SystemColors.ControlLightLight;
            appearance4.BackColor2 = SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = SystemColors.GrayText;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = SystemColors.Window;
            appearance5.ForeColor = SystemColors.ControlText;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = SystemColors.Highlight;
            appearance6.ForeColor = SystemColors.HighlightText;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = SystemColors.Window;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.CellAppearance = appearance8;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = SystemColors.Control;
            appearance9.BackColor2 = SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = SystemColors.Window;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = SystemColors.Window;
            appearance11.BorderColor = Color.Silver;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.RowAppearance = appearance11;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = SystemColors.ControlLight;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            _selectStaffSkillsCommonAccessGrid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            _selectStaffSkillsCommonAccessGrid.Dock = DockStyle.Fill;
            _selectStaffSkillsCommonAccessGrid.Location = new Point(0, 0);
            _selectStaffSkillsCommonAccessGrid.Name = "_selectStaffSkillsCommonAccessGrid";
            _selectStaffSkillsCommonAccessGrid.Size = new Size(711, 394);
            _selectStaffSkillsCommonAccessGrid.TabIndex = 0;
            _selectStaffSkillsCommonAccessGrid.InitializeLayout += selectStaffSkillsCommonAccessGrid_InitializeLayout;
            //
            // _deleteMenu
            //
            _deleteMenu.MenuItems.AddRange(new[] {_deleteSelectedMenuItem});
            //
            // _deleteSelectedMenuItem
            //
            _deleteSelectedMenuItem.Index = 0;
            _deleteSelectedMenuItem.Click += deleteSelectedMenuItem_Click;
            //
            // EditMultipleStaffSkills
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_selectStaffSkillsCommonAccessGrid);
            Name = "EditMultipleStaffSkills";
            Size = new Size(711, 394);
            Load += EditMultipleStaffSkills_Load;
            ((ISupportInitialize) _selectStaffSkillsCommonAccessGrid).EndInit();
            ResumeLayout(false);
        }
    }
}

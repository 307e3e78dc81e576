/*
 * Shows a read-only, two-level grid of history records, where each top row can expand into child
 * rows of field changes with old and new values. The constructor builds a CommonAccessGrid that
 * shares the designer's context menu. Setting HistoryContext binds the grid to its
 * HistoryCollection. When the grid lays out the bound data, grid_InitializeLayout hides every
 * column, shows a fixed subset in a set order and width, translates the captions and attaches
 * saved grid settings under a key built from ScreenSettingsKey. Set ScreenSettingsKey before
 * HistoryContext, because the key is only read during layout initialization.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation
{
    /// <summary>
    /// Provides a grid control for displaying history in a readable format.
    /// </summary>
    public partial class HistoryGridControl : UserControl, ITranslator
    {
        #region Fields (3)

        /// <summary>
        /// The current data source. It is stored before the grid is bound so that
        /// PerformTranslation, which runs during layout, can see it.
        /// </summary>
        private HistoryContext _historyContext;
        private CommonAccessGrid _grid;
        /// <summary>
        /// Prefix for the saved grid settings key. An empty value means no settings are attached.
        /// </summary>
        private string _screenSettingsKey = string.Empty;

        #endregion Fields

        public HistoryGridControl()
        {
            InitializeComponent();

            // Add, delete and update are all off, so the grid is display only. Synchronized column
            // sizing keeps column widths aligned across the two bands, and clicking headers sorts,
            // including on several columns at once.
            _grid = new CommonAccessGrid
                        {
                            ContextMenuStrip = contextMenuStrip,
                            DisplayLayout =
                                {
                                    CaptionVisible = DefaultableBoolean.False,
                                    Override =
                                        {
                                            AllowAddNew = AllowAddNew.No,
                                            AllowColSizing = AllowColSizing.Synchronized,
                                            AllowDelete = DefaultableBoolean.False,
                                            AllowUpdate = DefaultableBoolean.False,
                                            ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand,
                                            HeaderClickAction = HeaderClickAction.SortMulti
                                        }
                                },
                            Dock = DockStyle.Fill,
                            Name = "_grid",
                            TabIndex = 0
                        };
            // The layout handler needs the designer-created menu items and the grid itself, so it
            // is wired after both exist.
            _grid.InitializeLayout += grid_InitializeLayout;
            Controls.Add(_grid);
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The Shift test is a bitwise check of the modifier flags, so Shift combined with
            // other keys also counts.
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                expandAllToolStripMenuItem.Visible = true;
            }
        }

        #region Public Properties (2)

        /// <summary>
        /// Represents the key for the grid settings.
        /// </summary>
        [DefaultValue("")]
        [NotNull]
        public string ScreenSettingsKey
        {
            get
            {
                // The setter already turns null into empty, so this coalesce only keeps the
                // NotNull contract if the field were ever set elsewhere.
                return _screenSettingsKey ?? string.Empty;
            }
            set
            {
                _screenSettingsKey = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Contains history information for display.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        public HistoryContext HistoryContext
        {
            get
            {
                return _historyContext;
            }
            set
            {
                // This is assigned before SetDataBinding so that the layout pass triggered by
                // binding finds a non-null context and translates the captions.
                _historyContext = value;

                if (value == null)
                {
                    _grid.SetDataBinding(null, null);
                }
                else
                {
                    _grid.SetDataBinding(_historyContext.HistoryCollection, null);
                }

                // Clears the active row so that no row appears selected after the data source
                // changes.
                _grid.ActiveRow = null;
            }
        }

        #endregion Public Properties

        private void grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Detaches any previous settings before the columns are rearranged. If the key is
            // empty, the grid stays without settings.
            _grid.GridSettings = null;

            UltraGridLayout layout = e.Layout;

            // Band 0 holds the history records and band 1 their field changes. The bound
            // collection must expose a child band with the column keys used below.
            InitializeLayoutOfHistoryBand(layout.Bands[0]);
            InitializeLayoutOfFieldHistoryBand(layout.Bands[1]);

            PerformTranslation();

            string initializationScreenKey = ScreenSettingsKey;

            // For example, the key "Patient" gives settings stored under "Patient.HistoryGrid".
            if (!string.IsNullOrEmpty(initializationScreenKey))
                _grid.GridSettings = new CommonGridSettings(initializationScreenKey + ".HistoryGrid");
        }

        private static void InitializeLayoutOfHistoryBand(UltraGridBand band)
        {
            GridEffects.ApplyColumnChooserEffectToTopBandOnly(band);
            // The column chooser button in the row selector header lets the user reveal the
            // columns that are hidden below.
            band.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.ColumnChooserButton;
            band.Override.HeaderPlacement = HeaderPlacement.FixedOnTop;

            ColumnsCollection columns = band.Columns;

            foreach (UltraGridColumn column in columns)
            {
                // Every column starts hidden, so only the columns passed to ShowColumn are
                // displayed. A new column in the data therefore stays hidden by default.
                column.Hidden = true;
            }

            UltraGridColumn updateDateColumn = columns["UpdateDate"];
            DateTimeFormatInfo dateTimeFormatInfo = Formatter.CurrentCulture.DateTimeFormat;
            // Under en-US this joins "M/d/yyyy" and "h:mm:ss tt" into "M/d/yyyy h:mm:ss tt", which
            // shows both the date and the time to the second.
            updateDateColumn.Format = dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.LongTimePattern;

            int pos = 0;

            // Sorting the date column descending puts the newest change first. The positions run 0
            // to 4 in the order of these calls.
            ShowColumn(ref pos, 150, updateDateColumn).SortIndicator = SortIndicator.Descending;
            ShowColumn(ref pos, 72, columns["Staff"]);
            ShowColumn(ref pos, 60, columns["Action"]);
            ShowColumn(ref pos, 150, columns["Item"]);
            ShowColumn(ref pos, 400, columns["ItemDescription"]);
        }

        private static void InitializeLayoutOfFieldHistoryBand(UltraGridBand band)
        {
            ColumnsCollection columns = band.Columns;
            foreach (UltraGridColumn column in columns)
            {
                column.Hidden = true;
            }

            var pos = 0;
            // Field changes are listed by field name. The old and new value columns cannot be
            // sorted by clicking their headers.
            ShowColumn(ref pos, 200, columns["Field"]).SortIndicator = SortIndicator.Ascending;
            ShowColumn(ref pos, 240, columns["OldValue"]).SortIndicator = SortIndicator.Disabled;
            ShowColumn(ref pos, 240, columns["NewValue"]).SortIndicator = SortIndicator.Disabled;
        }

        private static UltraGridColumn ShowColumn(ref int position, int width, UltraGridColumn column)
        {
            column.Width = width;
            column.Hidden = false;
            // Takes the current position, then advances the shared counter. Three calls starting
            // at 0 give positions 0, 1 and 2.
            column.Header.VisiblePosition = position++;
            return column;
        }

        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Expands the top-level rows so that their field-change child rows show. The false
            // argument asks for no recursive expansion.
            _grid.Rows.ExpandAll(false);
        }

        #region ITranslator Members

        /// <summary>
        /// Perform translation of any glossary terms.
        /// </summary>
        public void PerformTranslation()
        {
            HistoryContext historyContext = HistoryContext;

            if (historyContext != null)
            {
                // The band-count check keeps Bands[1] from being read before a two-band layout
                // exists. Until then only the menu texts below are set.
                if (_grid.DisplayLayout != null && _grid.DisplayLayout.Bands.Count > 1)
                {
                    UltraGridBand band = _grid.DisplayLayout.Bands[0];
                    band.Header.Caption = ControlStrings.HistoryGridControl_ItemHistoryBandHeader;
                    band.Columns["Action"].Header.Caption = ControlStrings.HistoryGridControl_ActionColumnHeader;
                    // Computer, Program, Row, TableName and User are hidden by default but still
                    // get captions, so they read correctly if the user shows them through the
                    // column chooser.
                    band.Columns["Computer"].Header.Caption = ControlStrings.HistoryGridControl_ComputerColumnHeader;
                    band.Columns["UpdateDate"].Header.Caption = ControlStrings.HistoryGridControl_DateTimeColumnHeader;
                    band.Columns["Item"].Header.Caption = ControlStrings.HistoryGridControl_ItemColumnHeader;
                    band.Columns["ItemDescription"].Header.Caption = ControlStrings.HistoryGridControl_ItemDescriptionColumnHeader;
                    band.Columns["Program"].Header.Caption = ControlStrings.HistoryGridControl_ProgramColumnHeader;
                    band.Columns["Row"].Header.Caption = ControlStrings.HistoryGridControl_RowColumnHeader;
                    // The Staff caption follows the configured glossary term rather than a fixed
                    // resource string.
                    band.Columns["Staff"].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                    band.Columns["TableName"].Header.Caption = ControlStrings.HistoryGridControl_TableNameColumnHeader;
                    band.Columns["User"].Header.Caption = ControlStrings.HistoryGridControl_UserColumnHeader;

                    band = _grid.DisplayLayout.Bands[1];
                    band.Header.Caption = ControlStrings.HistoryGridControl_FieldHistoryBandHeader;
                    band.Columns["Field"].Header.Caption = ControlStrings.HistoryGridControl_FieldColumnHeader;
                    band.Columns["FieldName"].Header.Caption = ControlStrings.HistoryGridControl_FieldNameColumnHeader;
                    band.Columns["OldValue"].Header.Caption = ControlStrings.HistoryGridControl_OldValueColumnHeader;
                    band.Columns["NewValue"].Header.Caption = ControlStrings.HistoryGridControl_NewValueColumnHeader;
                }
            }

            // These texts are set even when there is no context or layout, so the menu is labelled
            // before any data arrives.
            printGridToolStripMenuItem.Text = ControlStrings.HistoryGridControl_PrintGridContextMenuItem;
            expandAllToolStripMenuItem.Text = ControlStrings.HistoryGridControl_ExpandAllContextMenuItem;
        }

        #endregion ITranslator Members
    }
}

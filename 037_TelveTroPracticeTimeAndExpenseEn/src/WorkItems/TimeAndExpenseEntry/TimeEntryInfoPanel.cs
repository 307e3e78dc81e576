/*
 * Shows, read-only, the client, engagement, activity and optional project descriptions of a time
 * entry beside a grid of timer rows. The grid is bound through a binding source typed to
 * AccumulatedTimerModel, and both are exposed so callers can supply the rows. The label texts and
 * the five visible grid column captions come from PerformTranslation, while the grid's look is set
 * when its layout initializes. Both paths share one column list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
public partial class TimeEntryInfoPanel : UserControl, ITranslator
{
    public TimeEntryInfoPanel()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The designer places activity in row 3 and a hidden project row in row 4. This shows the
    /// project row and swaps the two, so project sits above activity. The positions are absolute,
    /// so calling it again changes nothing.
    /// </summary>
    public void ShowProjectsBox()
    {
        _projectLabel.Visible = true;
        _projectUltraTextEditor.Visible = true;
        _tableLayoutPanelTimeEntryInfo.SetCellPosition(_activityLabel, new TableLayoutPanelCellPosition(1, 4));
        _tableLayoutPanelTimeEntryInfo.SetCellPosition(_activityUltraTextEditor, new TableLayoutPanelCellPosition(2, 4));
        _tableLayoutPanelTimeEntryInfo.SetCellPosition(_projectLabel, new TableLayoutPanelCellPosition(1, 3));
        _tableLayoutPanelTimeEntryInfo.SetCellPosition(_projectUltraTextEditor, new TableLayoutPanelCellPosition(2, 3));
    }

    /// <summary>
    /// Each description property reads the editor's displayed Text but writes its Value. This holds
    /// for all four properties.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string GalsaVelscription
    {
        get { return _clientUltraTextEditor.Text; }
        set { _clientUltraTextEditor.Value = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string EngagementDescription
    {
        get { return _engagementUltraTextEditor.Text; }
        set { _engagementUltraTextEditor.Value = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string ProjectDescription
    {
        get { return _projectUltraTextEditor.Text; }
        set { _projectUltraTextEditor.Value = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string ActivityDescription
    {
        get { return _activityUltraTextEditor.Text; }
        set { _activityUltraTextEditor.Value = value; }
    }

    /// <summary>
    /// Exposed so callers can work with the grid directly, beyond the captions and layout this
    /// panel sets.
    /// </summary>
    public Common.Controls.Grid.CommonAccessGrid TimerCommonAccessGrid
    {
        get { return _timerCommonAccessGrid; }
    }

    public BindingSource TimerBindingSource
    {
        get { return _timerBindingSource; }
    }

    /// <summary>
    /// Returns a new array on every access. It covers only the five columns the designer leaves
    /// visible; the hidden columns get no caption. Layout setup and translation both read it, so a
    /// column added here gets its caption in both places.
    /// </summary>
    static ColumnConfiguration[] ColumnConfiguration
    {
        get
        {
            return new[]
                   {
                       new ColumnConfiguration("StartDate", c => c.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_DateColumnHeader, null),
                       new ColumnConfiguration("StartTime", c => c.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_StartTimeColumnHeader, null),
                       new ColumnConfiguration("EndTime", c => c.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_EndTimeColumnHeader, null),
                       new ColumnConfiguration("ElapsedTime", c => c.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_ElapsedTimeColumnHeader, null),
                       new ColumnConfiguration("AccumulatedTime", c => c.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_AccumulatedTimeColumnHeader, null),
                   };
        }
    }

    #region ITranslator Members

    /// <summary>
    /// Changes only texts, so it can be called again whenever the language changes.
    /// </summary>
    public void PerformTranslation()
    {
        entryInformationLabel.Text = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_EntryInformationLabelText;
        headerLabel1.Text = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_TimerInfoLabelText;
        printGridToolStripMenuItem.Text = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_PrintGridContextMenuText;
        // The four field labels use the singular glossary term for each entity, not fixed strings.
        _clientLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CLIENT, null).Singular;
        _engagementLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ENGAGEMENT, null).Singular;
        _activityLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ACTIVITY, null).Singular;
        _projectLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PROJECT, null).Singular;

        // The grid uses a single-band view, so the first band holds every column named in
        // ColumnConfiguration.
        var timerGridBand = GridEffects.FirstOrDefault(_timerCommonAccessGrid.DisplayLayout.Bands);
        GridEffects.PerformTranslation(timerGridBand, ColumnConfiguration);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Runs when the grid builds its layout. It sets borders, colours and row selectors, then
    /// applies the same column configuration that translation uses.
    /// </summary>
    private void timerCommonAccessGrid_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
    {
        e.Layout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
        e.Layout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
        e.Layout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
        e.Layout.Appearance.BorderColor = SystemColors.ControlDark;
        e.Layout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsOnly;
        e.Layout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Default;
        e.Layout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Default;
        e.Layout.Appearance.BackColor = SystemColors.Control;
        e.Layout.Grid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;

        var timerBand = GridEffects.FirstOrDefault(e.Layout.Bands);
        GridEffects.InitializeLayout(timerBand, ColumnConfiguration);

        // Grid settings keyed "TimeEntry.TimerGrid" are assigned only outside the Visual Studio
        // designer.
        if (!Common.ZenlelixEnvironment.InVisualStudio)
            _timerCommonAccessGrid.GridSettings = new CommonGridSettings("TimeEntry.TimerGrid");
    }

    private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Prints the timer grid from its context menu entry.
        _timerCommonAccessGrid.PrintPreviewSafely(Infragistics.Win.UltraWinGrid.RowPropertyCategories.Actions);
    }

    #endregion
}

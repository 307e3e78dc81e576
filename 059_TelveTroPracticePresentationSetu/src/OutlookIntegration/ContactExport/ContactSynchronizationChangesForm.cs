/*
 * Shows the pending contact synchronization changes between the practice data and Outlook, and
 * lets the user confirm or cancel them. A caller assigns Changes, which binds the list to the grid
 * and recounts each change type through the count properties; each count setter rewrites its label
 * from a localized template. ShowChanges opens the form modally only when at least one change
 * exists, and otherwise may show a message and return OK. The OK button, the Cancel button and
 * clicks on grid rows do not act on the changes themselves: they raise CommitRequested,
 * CancelRequested and ViewChangeDetails for a listener, which ends the dialog through
 * Close(DialogResult). Calls from other threads are routed to the UI thread with Invoke.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Appearance = Infragistics.Win.Appearance;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;

internal partial class ContactSynchronizationChangesForm : JalsaLiaForm
{
    #region Public Events

    /// <summary>
    /// Raised by the OK button. That button has no DialogResult of its own, so the form stays open
    /// until a handler calls Close(DialogResult).
    /// </summary>
    public event EventHandler CommitRequested;

    /// <summary>
    /// Raised by the Cancel button. The designer gives that button DialogResult.Cancel, so a modal
    /// dialog also closes once the handlers return.
    /// </summary>
    public event EventHandler CancelRequested;

    #endregion

    #region Private Fields

    /// <summary>
    /// These backing counts are recalculated by SetChanges and read again by PerformTranslation,
    /// which rebuilds the label texts from them.
    /// </summary>
    private int _practiceAddedCount;
    private int _practiceModifiedCount;
    private int _outlookAddedCount;
    private int _outlookModifiedCount;
    private int _outlookDeletedCount;

    /// <summary>
    /// Used by the Changes setter to run SetChanges on the UI thread when it is called from another
    /// thread.
    /// </summary>
    private delegate void SetChangesDelegate(IList<ContactSynchronizationChange> changes);

    /// <summary>
    /// Set only through the write-only Errors property, and read only by ShowErrors.
    /// </summary>
    private IList<ContactSynchronizationApplyChangeError> _errors;
    private IList<ContactSynchronizationChange> _changes;

    /// <summary>
    /// These templates are read from resources once, in the constructor, and are reused by every
    /// count setter and by PerformTranslation. The practice templates are formatted with the count
    /// and the plural contact term; the Outlook templates are formatted with the count only.
    /// </summary>
    private readonly string _outlookAddedTextTemplate = string.Empty;
    private readonly string _outlookModifiedTextTemplate = string.Empty;
    private readonly string _outlookRemovedTextTemplate = string.Empty;
    private readonly string _practiceAddedTextTemplate = string.Empty;
    private readonly string _practiceModifiedTextTemplate = string.Empty;

    #endregion

    #region CTOR

    public ContactSynchronizationChangesForm()
    {
        InitializeComponent();
        
        _outlookAddedTextTemplate = Resources.Strings.ContactSynchronizationChangesForm__CountContactsWillAddedToOutlook;
        _outlookModifiedTextTemplate = Resources.Strings.ContactSynchronizationChangesForm__CountContactsWillChangedToOutlook;
        _outlookRemovedTextTemplate = Resources.Strings.ContactSynchronizationChangesForm__CountContactsWillDeletedToOutlook;
        _practiceAddedTextTemplate = Resources.Strings.ContactSynchronizationChangesForm__CountContactsWillAddedToPCS;
        _practiceModifiedTextTemplate = Resources.Strings.ContactSynchronizationChangesForm__CountContactsWillChangedToPCS;
    }
    #endregion

    #region Public Properties
    
    /// <summary>
    /// The setter writes the label at once. For example, assigning 3 fills the template with 3,
    /// formatted by FormatInteger for the current culture, followed by the plural glossary term for
    /// contacts.
    /// </summary>
    public int PracticeAddedCount
    {
        get => _practiceAddedCount;
        set
        {
            _practiceAddedCount = value;
            _practiceAddedCountLabel.Text = _practiceAddedTextTemplate.Format(_practiceAddedCount.FormatInteger(Formatter.CurrentCulture, true), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);
        }
    }

    /// <summary>
    /// These lines run after base.OnLoad, so the glossary translation applies to whatever text the
    /// title and the three header labels hold at that point.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Text = GlossaryTerms.Instance.Translate(Text);
        _practiceChangesSummaryLabel.Text = GlossaryTerms.Instance.Translate(_practiceChangesSummaryLabel.Text);
        _outlookChangesSummaryLabel.Text = GlossaryTerms.Instance.Translate(_outlookChangesSummaryLabel.Text);
        _modificaitonDetailsLabel.Text = GlossaryTerms.Instance.Translate(_modificaitonDetailsLabel.Text);
    }
    
    public int PracticeModifiedCount
    {
        get => _practiceModifiedCount;
        set
        {
            _practiceModifiedCount = value;
            _practiceModifiedCountLabel.Text = _practiceModifiedTextTemplate.Format(_practiceModifiedCount.FormatInteger(Formatter.CurrentCulture, true), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);
        }
    }

    /// <summary>
    /// Unlike the practice counts, the three Outlook labels pass only the formatted count to their
    /// templates.
    /// </summary>
    public int OutlookAddedCount
    {
        get => _outlookAddedCount;
        set
        {
            _outlookAddedCount = value;
            _outlookAddedCountLabel.Text = _outlookAddedTextTemplate.Format(_outlookAddedCount.FormatInteger(Formatter.CurrentCulture, true));
        }
    }

    public int OutlookModifiedCount
    {
        get => _outlookModifiedCount;
        set
        {
            _outlookModifiedCount = value;
            _outlookModifiedCountLabel.Text = _outlookModifiedTextTemplate.Format(_outlookModifiedCount.FormatInteger(Formatter.CurrentCulture, true));
        }
    }

    public int OutlookDeletedCount
    {
        get => _outlookDeletedCount;
        set
        {
            _outlookDeletedCount = value;
            _outlookRemovedCountLabel.Text = _outlookRemovedTextTemplate.Format(_outlookDeletedCount.FormatInteger(Formatter.CurrentCulture, true));
        }
    }

    /// <summary>
    /// If the same list instance is assigned again, the setter returns early, so the grid is not
    /// rebound and the counts are not recalculated. Invoke is synchronous, so a background caller
    /// waits until the UI thread has finished binding and counting.
    /// </summary>
    public IList<ContactSynchronizationChange> Changes
    {
        get => _changes;
        set
        {
            if (ReferenceEquals(value, _changes))
                return;

            if (InvokeRequired)
                Invoke(new SetChangesDelegate(SetChanges), [value]);
            else
                SetChanges(value);
        }
    }

    /// <summary>
    /// Write-only property. ShowErrors later reads the stored list when it decides whether to open
    /// the error form.
    /// </summary>
    public IList<ContactSynchronizationApplyChangeError> Errors
    {
        set => _errors = value;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Assigning DataSource binds the list to the grid, which raises InitializeLayout and sets up
    /// the columns. All five counts are then reset to zero and recounted. Each increment goes
    /// through a property setter, so the matching label is rewritten on every step. For example,
    /// two AddToOutlook changes and one ModifyInPractice change leave OutlookAddedCount at 2,
    /// PracticeModifiedCount at 1 and the other counts at 0. A change type outside the five cases
    /// is not counted. A null value fails at the foreach.
    /// </summary>
    private void SetChanges(IList<ContactSynchronizationChange> value)
    {
        _changes = value;
        _grid.DataSource = _changes;

        // Get all the counts of different types of change.
        OutlookAddedCount = 0;
        OutlookDeletedCount = 0;
        OutlookModifiedCount = 0;
        PracticeAddedCount = 0;
        PracticeModifiedCount = 0;
        foreach (ContactSynchronizationChange change in Changes)
        {
            switch (change.ChangeType)
            {
                case ContactSynchronizationChangeType.AddToOutlook:
                    OutlookAddedCount++;
                    break;

                case ContactSynchronizationChangeType.DeleteFromOutlook:
                    OutlookDeletedCount++;
                    break;

                case ContactSynchronizationChangeType.ModifyInOutlook:
                    OutlookModifiedCount++;
                    break;

                case ContactSynchronizationChangeType.AddToPractice:
                    PracticeAddedCount++;
                    break;

                case ContactSynchronizationChangeType.ModifyInPractice:
                    PracticeModifiedCount++;
                    break;
            }
        }
    }

    /// <summary>
    /// Applies the same flat, window-coloured, read-only look that the designer sets. It then hides
    /// the second band and every column except four, places those four in a fixed order with
    /// captions, and sorts the rows by the file-as column.
    /// </summary>
    private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
        Appearance appearance1 = new();
        UltraGridBand band = e.Layout.Bands[0];
        Appearance appearance2 = new();
        Appearance appearance3 = new();
        Appearance appearance4 = new();
        Appearance appearance5 = new();
        Appearance appearance6 = new();
        Appearance appearance7 = new();
        Appearance appearance8 = new();

        // This sets the cursor of the form, not the grid. Row hover sets the hand cursor on each
        // cell separately.
        Cursor = Cursors.Default;
        
        appearance1.BackColor = SystemColors.Window;
        appearance1.BorderColor = SystemColors.Window;
        e.Layout.Appearance = appearance1;

        appearance2.BackColor = SystemColors.Window;
        appearance2.BorderColor = SystemColors.Window;
        band.Header.Appearance = appearance2;

        appearance3.BackColor = SystemColors.Window;
        appearance3.BorderColor = SystemColors.Window;
        e.Layout.CaptionAppearance = appearance3;

        e.Layout.Override.AllowAddNew = AllowAddNew.No;
        e.Layout.Override.AllowColMoving = AllowColMoving.NotAllowed;
        e.Layout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
        e.Layout.Override.AllowDelete = DefaultableBoolean.False;
        e.Layout.Override.AllowGroupBy = DefaultableBoolean.False;
        e.Layout.Override.AllowGroupMoving = AllowGroupMoving.NotAllowed;
        e.Layout.Override.AllowGroupSwapping = AllowGroupSwapping.NotAllowed;
        e.Layout.Override.AllowRowFiltering = DefaultableBoolean.False;
        e.Layout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
        e.Layout.Override.AllowRowSummaries = AllowRowSummaries.False;
        e.Layout.Override.AllowUpdate = DefaultableBoolean.False;
        e.Layout.Override.BorderStyleCardArea = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleCell = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleHeader = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleRow = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleRowSelector = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleSummaryFooter = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleSummaryFooterCaption = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleSummaryValue = UIElementBorderStyle.None;
        e.Layout.Override.BorderStyleTemplateAddRow = UIElementBorderStyle.None;

        appearance4.BackColor = SystemColors.Window;
        appearance4.BorderColor = SystemColors.Window;
        e.Layout.Override.CardAreaAppearance = appearance4;

        appearance5.BackColor = SystemColors.Window;
        appearance5.BorderColor = SystemColors.Window;
        e.Layout.Override.CardCaptionAppearance = appearance5;

        appearance6.BackColor = SystemColors.Window;
        appearance6.BorderColor = SystemColors.Window;
        e.Layout.Override.CellAppearance = appearance6;

        e.Layout.Override.CellClickAction = CellClickAction.RowSelect;

        appearance7.BackColor = SystemColors.Window;
        appearance7.BorderColor = SystemColors.Window;
        e.Layout.Override.HeaderAppearance = appearance7;

        appearance8.BackColor = SystemColors.Window;
        appearance8.ForeColor = SystemColors.Window;
        e.Layout.Override.RowSelectorAppearance = appearance8;

        e.Layout.Override.RowSelectors = DefaultableBoolean.False;
        e.Layout.Override.SelectTypeCell = SelectType.None;
        e.Layout.Override.SelectTypeCol = SelectType.None;
        e.Layout.Override.SelectTypeGroupByRow = SelectType.None;
        e.Layout.Override.SelectTypeRow = SelectType.None;
        // Hides the second band, so only the top-level change rows are shown.
        e.Layout.Bands[1].Hidden = true;

        var columns = e.Layout.Bands[0].Columns;

        // Every column is hidden first, so any property of the bound items other than the four
        // named columns below stays out of view. Those four column keys must exist on the bound
        // type for the lookups to succeed.
        foreach (UltraGridColumn column in columns)
            column.Hidden = true;

        var currentCulture = Formatter.CurrentUICulture;

        // The display-name column is captioned with the change-type string. Its width is taken
        // from the visible rows, and AllRowsInBand auto-sizing is then turned on.
        var displayNameColumn = columns["DisplayName"];
        displayNameColumn.Header.VisiblePosition = 0;
        displayNameColumn.Header.Caption = Resources.Strings.ContactSynchronizationChangesForm__ChangeType;
        displayNameColumn.Width = displayNameColumn.CalculateAutoResizeWidth(PerformAutoSizeType.VisibleRows, true);
        displayNameColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
        displayNameColumn.Hidden = false;

        // The next three columns take their captions from entity captions for the current UI
        // culture. Each column is unhidden before its auto-size width is calculated.
        var contactTypeColumn = columns["PracticeContactTypeDisplayName"];
        contactTypeColumn.Header.VisiblePosition = 1;
        contactTypeColumn.Header.Caption = DesktopEntityExtensions.GetCaption(currentCulture, "Contact", "contact_type_KEY");
        contactTypeColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
        contactTypeColumn.Hidden = false;
        contactTypeColumn.Width = contactTypeColumn.CalculateAutoResizeWidth(PerformAutoSizeType.VisibleRows, true);

        var fileAsColumn = columns["PracticeContactFileAs"];
        fileAsColumn.Header.VisiblePosition = 2;
        fileAsColumn.Header.Caption = DesktopEntityExtensions.GetCaption(currentCulture, "Contact", "contact_KEY");
        fileAsColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
        fileAsColumn.Hidden = false;
        fileAsColumn.Width = fileAsColumn.CalculateAutoResizeWidth(PerformAutoSizeType.VisibleRows, true);

        var companyNameColum = columns["PracticeCompany"];
        companyNameColum.Header.VisiblePosition = 3;
        companyNameColum.Header.Caption = DesktopEntityExtensions.GetCaption(currentCulture, "Contact", "company");
        companyNameColum.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
        companyNameColum.Hidden = false;
        companyNameColum.Width = companyNameColum.CalculateAutoResizeWidth(PerformAutoSizeType.VisibleRows, true);

        //sorting
        band.SortedColumns.Add(fileAsColumn, false);

        // The grid settings are created from the form's Name.
        _grid.GridSettings = new CommonGridSettings(Name);
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// The form raises the event only when at least one handler is attached. Any closing comes from
    /// the button's designer-set DialogResult.
    /// </summary>
    private void _cancelButton_Click(object sender, EventArgs e)
    {
        if (CancelRequested is not null)
            CancelRequested(this, EventArgs.Empty);
    }

    /// <summary>
    /// Nothing happens on OK unless a handler is attached, and the form is not closed here.
    /// </summary>
    private void _okButton_Click(object sender, EventArgs e)
    {
        if (CommitRequested is not null)
            CommitRequested(this, EventArgs.Empty);
    }

    #endregion

    #region public methods

    /// <summary>
    /// Sets only DialogResult. On a modal form this ends ShowDialog and returns the result to its
    /// caller. This method does not call Form.Close.
    /// </summary>
    public void Close(DialogResult result)
    {
        DialogResult = result;
    }

    #endregion

    #region Public Events

    /// <summary>
    /// Raised by OnLinkClicked when a grid row is clicked with the left mouse button.
    /// </summary>
    public event EventHandler<ViewChangeDetailsEventArgs> ViewChangeDetails;

    #endregion

    #region Public Methods

    public void SetProgress(int percentComplete)
    {
        if (InvokeRequired)
            Invoke(new ProgressDelegate(SetProgress), [percentComplete]);
    }

    #endregion

    #region Private Delegate Declarations

    private delegate DialogResult ShowChangesDelegate(IWin32Window parent, bool displayNoChangesMessage);

    #endregion

    #region Public Methods

    /// <summary>
    /// When called off the UI thread, the method re-enters itself through Invoke and returns that
    /// result. The dialog is shown without an owner; parent is used only for the no-changes message
    /// box. When Changes is null or empty, the method returns OK whether or not the message is
    /// shown, so a caller cannot tell "nothing to apply" apart from a confirmed dialog.
    /// </summary>
    public DialogResult ShowChanges(IWin32Window parent, bool displayNoChangesMessage)
    {
        if (InvokeRequired)
            return (DialogResult)Invoke(new ShowChangesDelegate(ShowChanges), parent, displayNoChangesMessage);

        if (Changes is not null && Changes.Count > 0)
            return ShowDialog();

        if (displayNoChangesMessage)
            MessageBox.Show(parent, Resources.Strings.ContactSynchronizationChangesForm_NoContactSyncChangeDetected.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

        return DialogResult.OK;
    }

    #endregion

    #region Private Delegate Declarations

    private delegate void ShowErrorsDelegate(Form parent);

    #endregion

    #region Public Methods

    /// <summary>
    /// A null parent returns at once. Thread marshaling uses the parent's thread, but the error
    /// form is owned by this dialog and shown modally over it. A null or empty error list shows
    /// nothing.
    /// </summary>
    public void ShowErrors(Form parent)
    {
        if (parent is null)
            return;

        if (parent.InvokeRequired)
        {
            parent.Invoke(new ShowErrorsDelegate(ShowErrors), parent);
            return;
        }

        if (_errors is not null && _errors.Count > 0)
            using (ContactSynchronizationApplyChangesErrorForm form = new())
            {
                form.Owner = this;
                form.Errors = _errors;
                form.ShowDialog(this);
            }
    }

    #endregion

    #region Gird Events

    /// <summary>
    /// Handles only left clicks. The element under the pointer is hit-tested, and GetContext walks
    /// up to the cell that contains it. Clicks on headers or on empty grid space have no cell, so
    /// they are ignored.
    /// </summary>
    private void _grid_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;

        // Get the element under the mouse from the grid's display layout.
        UIElement element = _grid.DisplayLayout.UIElement.ElementFromPoint(e.Location);

        if (element is null)
            return;

        UltraGridCell cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));

        if (cell is null)
            return;

        OnLinkClicked(cell);
    }

    /// <summary>
    /// Hovering any cell styles its entire row as a link: every cell is underlined, drawn in blue
    /// and given the hand cursor.
    /// </summary>
    private void _grid_MouseEnterElement(object sender, UIElementEventArgs e)
    {
        UIElement element = e.Element;
        UltraGridCell cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));

        if (cell is null)
            return;

        foreach (UltraGridCell currentCell in cell.Row.Cells)
        {
            currentCell.Appearance.FontData.Underline = DefaultableBoolean.True;
            currentCell.Appearance.ForeColor = System.Drawing.Color.Blue;
            currentCell.Appearance.Cursor = Cursors.Hand;
        }
    }

    /// <summary>
    /// Sets fixed black text and the default cursor rather than the appearance the cells had before
    /// the hover.
    /// </summary>
    private void _grid_MouseLeaveElement(object sender, UIElementEventArgs e)
    {
        UIElement element = e.Element;
        UltraGridCell cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));

        if (cell is null)
            return;

        // Remove the underline
        foreach (UltraGridCell currentCell in cell.Row.Cells)
        {
            currentCell.Appearance.FontData.Underline = DefaultableBoolean.False;
            currentCell.Appearance.ForeColor = System.Drawing.Color.Black;
            currentCell.Appearance.Cursor = Cursors.Default;
        }
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// The as cast gives null when the row's list object is not a ContactSynchronizationChange, and
    /// the event arguments then carry null.
    /// </summary>
    protected void OnLinkClicked(UltraGridCell cell)
    {
        if (ViewChangeDetails is not null)
            ViewChangeDetails(this, new ViewChangeDetailsEventArgs(cell.Row.ListObject as ContactSynchronizationChange));
    }

    #endregion

    #region Form Localization

    /// <summary>
    /// Rebuilds every label from the current counts and the current glossary terms, so counts set
    /// before a translation remain visible afterwards. The call to base runs last, after the texts
    /// in this form are set.
    /// </summary>
    public override void PerformTranslation()
    {
        _practiceChangesSummaryLabel.Text = Resources.Strings.ContactSynchronizationChangesForm_ChangesToContactsInPcs.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural, BrandManager.GetProductName(Formatter.CurrentUICulture));
        _practiceAddedCountLabel.Text = _practiceAddedTextTemplate.Format(_practiceAddedCount.FormatInteger(Formatter.CurrentCulture, true), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);
        _practiceModifiedCountLabel.Text = _practiceModifiedTextTemplate.Format(_practiceModifiedCount.FormatInteger(Formatter.CurrentCulture, true), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);

        _outlookChangesSummaryLabel.Text = Resources.Strings.ContactSynchronizationChangesForm_ChangesToContactsInOutlook;
        _outlookAddedCountLabel.Text = _outlookAddedTextTemplate.Format(_outlookAddedCount.FormatInteger(Formatter.CurrentCulture, true));
        _outlookModifiedCountLabel.Text = _outlookModifiedTextTemplate.Format(_outlookModifiedCount.FormatInteger(Formatter.CurrentCulture, true));
        _outlookRemovedCountLabel.Text = _outlookRemovedTextTemplate.Format(_outlookDeletedCount.FormatInteger(Formatter.CurrentCulture, true));

        _modificaitonDetailsLabel.Text = Resources.Strings.ContactSynchronizationChangesForm_ContactsWillModified.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);

        _okButton.Text = Resources.Strings.OK;
        _cancelButton.Text = Resources.Strings.Cancel;
        Text = Resources.Strings.ContactSynchronizationChangesForm_PendingOutlookSyncChanges;

        base.PerformTranslation();
    }

    #endregion
}

/*
 * Hosts a dialog that edits custom portlet setups by placing a SetupView over a
 * CustomPortletSetupDetail built in the constructor. The constructor wires the view's edit
 * sequencer and sequencer list so that the form's dirty flag and the shown item name follow the
 * current row. After the first load, deferred work runs once through BeginInvoke. Closing is
 * cancelled unless the sequencer's save succeeds, and the view's Done event ends the dialog with
 * OK.
 */
namespace TelveTro.Common.Portlets.Configuration;

using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Portlets.Models;

[CLSCompliant(false)]
[ZenlelixHelp("Navigation\\csh_customportletsetupform.htm")]
public class CustomPortletSetupForm : JalsaLiaForm
{
    private readonly CustomPortletSetupDetail
        _customPortletSetupDetail;

    private bool _isPerformAfterLoadRun;

    private IContainer components;

    private SetupView _setupView;

    public CustomPortletSetupForm() : this(customPortlet: null, editSequencerAction: default)
    {
    }

    public CustomPortletSetupForm(CustomPortletModel? customPortlet, EditSequencerAction editSequencerAction)
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        try
        {
            // The detail is created before any view wiring; a PortletsException here is shown in a
            // message box and rethrown, so construction fails instead of returning a half-wired
            // form.
            _customPortletSetupDetail =
                new(customPortlet, editSequencerAction);

            _setupView.SequencerDetail =
                _customPortletSetupDetail;

            _setupView.EditSequencer.IsDirtyChanged +=
                EditSequencer_IsDirtyChanged;

            _setupView.EditSequencer.ItemTypeName =
                PortletStrings.CustomPortletSetupFormItem;

            _setupView.SequencerDetail.SequencerList.CurrentChanged +=
                SequencerList_CurrentChanged;
        }
        catch (PortletsException ex)
        {
            MessageBox.Show(ParentForm,
                ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));

            throw;
        }

        // Copies the icon from the form that owns the process's main window handle.
        var mainFormForIcon =
            (Form)Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
        Icon = mainFormForIcon.Icon;
    }

    public override void PerformTranslation()
    {
        base.PerformTranslation();

        _setupView.Text = PortletStrings.CustomPortletSetupFormTitle;

        Text = PortletStrings.CustomPortletSetupFormTitle;
    }

    private void SequencerList_CurrentChanged(object? sender, EventArgs e)
    {
        // The list items are DataRowView rows, and column 0 supplies the name shown for the item
        // being edited; a null current row, as on an empty list, leaves the name unchanged.
        var current = (DataRowView)_setupView.SequencerDetail.SequencerList.Current;
        if (current != null)
        {
            _setupView.EditSequencer.ItemName = current[0].ToString();
        }
    }

    private void EditSequencer_IsDirtyChanged(object? sender, EventArgs e)
    {
        // Mirrors the sequencer's dirty state onto the form.
        IsDirty = ((EditSequencer)sender).IsDirty;
    }

    private void _setupView_Done(object? sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Load" /> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // The flag stops PerformAfterOnLoad from being queued again if OnLoad runs more than once;
        // BeginInvoke defers the call until the current load message has been handled.
        if (!_isPerformAfterLoadRun)
        {
            _isPerformAfterLoadRun = true;
            BeginInvoke(new MethodInvoker(PerformAfterOnLoad));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Closing" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
    protected override void OnClosing(CancelEventArgs e)
    {
        // The close is cancelled whenever PerformSave(true) returns false, so the form stays open.
        e.Cancel = !_setupView.EditSequencer.PerformSave(true);

        base.OnClosing(e);
    }

    private void PerformAfterOnLoad()
    {
        _customPortletSetupDetail.PerformAfterOnLoad();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();

        _setupView = new SetupView();

        SuspendLayout();

        // 
        // _setupView
        // 
        _setupView.Dock = DockStyle.Fill;
        _setupView.Location = new Point(0, 0);
        _setupView.Name = "_setupView";
        _setupView.Size = new Size(1006, 646);
        _setupView.TabIndex = 0;
        _setupView.Done += _setupView_Done;

        // 
        // CustomPortletSetupForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(1006, 646);
        Controls.Add(_setupView);
        KeyPreview = true;
        Name = "CustomPortletSetupForm";
        StartPosition = FormStartPosition.CenterParent;
        Controls.SetChildIndex(_setupView, 0);
        ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
        // Controls such as _setupView are disposed by the base form; components holds only
        // designer-created non-control components.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion
}

/*
 * A WinForms user control for choosing a solution type, a target path, and completion and
 * extension events, laid out as a four-row table. Each public property keeps the committed value;
 * its setter pushes the value into the matching editor and raises the matching change event only
 * when the value actually differs. Editor Validating and ValueChanged handlers copy what the user
 * entered back through those setters, so edits flow from editor to property to event. OnLoad fills
 * the solution-type list and both event lists once at runtime. UpdateSolutionPanels then shows,
 * hides or disables rows according to what the selected solution key supports.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
  public class SolutionControl : UserControl, ITranslator
  {
    private System.ComponentModel.Container components;
    /// <summary>
    /// Captured in the constructor after InitializeComponent, so it holds the designer width (267).
    /// OnLayout uses it to restore the solution-type list after shrinking it.
    /// </summary>
    private readonly int _originalSolutionTypeNameWidth;
    /// <summary>
    /// Set by the list's ValueChanged handler and cleared by the SolutionTypeName setter.
    /// Validating only commits a selection while this is true.
    /// </summary>
    private bool _solutionTypeNameChanged;
    private TelveTro.Common.Controls.CaptionLabel _targetLabel;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _targetUltraTextEditor;
    private Infragistics.Win.Misc.UltraButton _targetUltraButton;
    private TelveTro.Common.Controls.Grid.CommonPreferenceCombo _completionEventDropDownList;
    private TelveTro.Common.Controls.CaptionLabel _completionEventLabel;
    private System.Windows.Forms.OpenFileDialog _targetOpenFileDialog;
    private TelveTro.Common.Controls.Grid.CommonDropDownList _solutionTypeNameDropDownList;
    private TelveTro.Common.Controls.CaptionLabel _selectSolutionLabel;
    private TelveTro.Common.Controls.Grid.CommonPreferenceCombo _extensionEventDropDownList;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private TelveTro.Common.Controls.CaptionLabel _extensionEventLabel;

    public SolutionControl()
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
      // Replaces the designer limits (such as 25 on the target editor) with the column limits, so
      // users cannot type more than the stored column holds.
      _solutionTypeNameDropDownList.MaxLength = ProjectTemplate.SolutionTypeNameColumnDescriptor.MaxLength;
      _targetUltraTextEditor.MaxLength = ProjectTemplate.TargetColumnDescriptor.MaxLength;
      _completionEventDropDownList.MaxLength = ProjectTemplate.CompletionEventColumnDescriptor.MaxLength;
      _extensionEventDropDownList.MaxLength = ProjectTemplate.ExtensionEventColumnDescriptor.MaxLength;

      _originalSolutionTypeNameWidth = _solutionTypeNameDropDownList.Width;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._targetLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._targetUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this._targetUltraButton = new Infragistics.Win.Misc.UltraButton();
      this._completionEventDropDownList = new TelveTro.Common.Controls.Grid.CommonPreferenceCombo();
      this._completionEventLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._targetOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
      this._selectSolutionLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._extensionEventLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._extensionEventDropDownList = new TelveTro.Common.Controls.Grid.CommonPreferenceCombo();
      this._solutionTypeNameDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this._targetUltraTextEditor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._completionEventDropDownList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._extensionEventDropDownList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._solutionTypeNameDropDownList)).BeginInit();
      this._tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _targetLabel
      // 
      this._targetLabel.AutoSize = true;
      this._targetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._targetLabel.Location = new System.Drawing.Point(3, 28);
      this._targetLabel.Name = "_targetLabel";
      this._targetLabel.Size = new System.Drawing.Size(118, 28);
      this._targetLabel.TabIndex = 0;
      // 
      // _targetUltraTextEditor
      // 
      this._targetUltraTextEditor.AutoSize = false;
      this._targetUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this._targetUltraTextEditor.Location = new System.Drawing.Point(127, 31);
      this._targetUltraTextEditor.MaxLength = 25;
      this._targetUltraTextEditor.Name = "_targetUltraTextEditor";
      this._targetUltraTextEditor.Size = new System.Drawing.Size(242, 22);
      this._targetUltraTextEditor.TabIndex = 1;
      this._targetUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this.TargetUltraTextEditor_Validating);
      // 
      // _targetUltraButton
      // 
      this._targetUltraButton.Location = new System.Drawing.Point(372, 31);
      this._targetUltraButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
      this._targetUltraButton.Name = "_targetUltraButton";
      this._targetUltraButton.Size = new System.Drawing.Size(22, 22);
      this._targetUltraButton.TabIndex = 2;
      this._targetUltraButton.Click += new System.EventHandler(this.TargetUltraButton_Click);
      // 
      // _completionEventDropDownList
      // 
      this._completionEventDropDownList.AutoSize = false;
      this._tableLayoutPanel.SetColumnSpan(this._completionEventDropDownList, 2);
      this._completionEventDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._completionEventDropDownList.Location = new System.Drawing.Point(127, 87);
      this._completionEventDropDownList.Name = "_completionEventDropDownList";
      this._completionEventDropDownList.Size = new System.Drawing.Size(267, 22);
      this._completionEventDropDownList.TabIndex = 1;
      this._completionEventDropDownList.Visible = false;
      this._completionEventDropDownList.Validating += new System.ComponentModel.CancelEventHandler(this.CompletionEventUltraTextEditor_Validating);
      // 
      // _completionEventLabel
      // 
      this._completionEventLabel.AutoSize = true;
      this._completionEventLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._completionEventLabel.Location = new System.Drawing.Point(3, 84);
      this._completionEventLabel.Name = "_completionEventLabel";
      this._completionEventLabel.Size = new System.Drawing.Size(118, 28);
      this._completionEventLabel.TabIndex = 0;
      this._completionEventLabel.Visible = false;
      // 
      // _targetOpenFileDialog
      // 
      this._targetOpenFileDialog.AddExtension = false;
      this._targetOpenFileDialog.DereferenceLinks = false;
      this._targetOpenFileDialog.FilterIndex = 6;
      this._targetOpenFileDialog.RestoreDirectory = true;
      // 
      // _selectSolutionLabel
      // 
      this._selectSolutionLabel.AutoSize = true;
      this._selectSolutionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._selectSolutionLabel.Location = new System.Drawing.Point(3, 0);
      this._selectSolutionLabel.Name = "_selectSolutionLabel";
      this._selectSolutionLabel.Size = new System.Drawing.Size(118, 28);
      this._selectSolutionLabel.TabIndex = 0;
      // 
      // _extensionEventLabel
      // 
      this._extensionEventLabel.AutoSize = true;
      this._extensionEventLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._extensionEventLabel.Location = new System.Drawing.Point(3, 56);
      this._extensionEventLabel.Name = "_extensionEventLabel";
      this._extensionEventLabel.Size = new System.Drawing.Size(118, 28);
      this._extensionEventLabel.TabIndex = 23;
      // 
      // _extensionEventDropDownList
      // 
      this._extensionEventDropDownList.AutoSize = false;
      this._tableLayoutPanel.SetColumnSpan(this._extensionEventDropDownList, 2);
      this._extensionEventDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._extensionEventDropDownList.Location = new System.Drawing.Point(127, 59);
      this._extensionEventDropDownList.Name = "_extensionEventDropDownList";
      this._extensionEventDropDownList.Size = new System.Drawing.Size(267, 22);
      this._extensionEventDropDownList.TabIndex = 22;
      this._extensionEventDropDownList.ValueChanged += new System.EventHandler(this._extensionEventDropDownList_ValueChanged);
      this._extensionEventDropDownList.Validating += new System.ComponentModel.CancelEventHandler(this.ExtensionEventDropDownList_Validating);
      // 
      // _solutionTypeNameDropDownList
      // 
      this._solutionTypeNameDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
      this._solutionTypeNameDropDownList.AutoSize = false;
      this._tableLayoutPanel.SetColumnSpan(this._solutionTypeNameDropDownList, 2);
      this._solutionTypeNameDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._solutionTypeNameDropDownList.Location = new System.Drawing.Point(127, 3);
      this._solutionTypeNameDropDownList.Name = "_solutionTypeNameDropDownList";
      this._solutionTypeNameDropDownList.Size = new System.Drawing.Size(267, 22);
      this._solutionTypeNameDropDownList.TabIndex = 1;
      this._solutionTypeNameDropDownList.ValueChanged += new System.EventHandler(this.SolutionTypeNameDropDownList_ValueChanged);
      this._solutionTypeNameDropDownList.Validating += new System.ComponentModel.CancelEventHandler(this.SolutionTypeNameDropDownList_Validating);
      // 
      // _tableLayoutPanel
      // 
      this._tableLayoutPanel.AutoSize = true;
      this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._tableLayoutPanel.ColumnCount = 4;
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
      this._tableLayoutPanel.Controls.Add(this._targetLabel, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._targetUltraButton, 2, 1);
      this._tableLayoutPanel.Controls.Add(this._solutionTypeNameDropDownList, 1, 0);
      this._tableLayoutPanel.Controls.Add(this._selectSolutionLabel, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._targetUltraTextEditor, 1, 1);
      this._tableLayoutPanel.Controls.Add(this._extensionEventLabel, 0, 2);
      this._tableLayoutPanel.Controls.Add(this._extensionEventDropDownList, 1, 2);
      this._tableLayoutPanel.Controls.Add(this._completionEventLabel, 0, 3);
      this._tableLayoutPanel.Controls.Add(this._completionEventDropDownList, 1, 3);
      this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      this._tableLayoutPanel.RowCount = 4;
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._tableLayoutPanel.Size = new System.Drawing.Size(409, 112);
      this._tableLayoutPanel.TabIndex = 4;
      // 
      // SolutionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this._tableLayoutPanel);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "SolutionControl";
      this.Size = new System.Drawing.Size(409, 112);
      ((System.ComponentModel.ISupportInitialize)(this._targetUltraTextEditor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._completionEventDropDownList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._extensionEventDropDownList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._solutionTypeNameDropDownList)).EndInit();
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region Events

    public event EventHandler SolutionTypeNameChanged;
    public event EventHandler TargetChanged;
    public event EventHandler CompletionEventChanged;
    public event EventHandler ExtensionEventChanged;
    public event EventHandler ReadOnlyChanged;
    #endregion

    #region Public Properties

    private string _solutionTypeName = "Other";
    [DefaultValue("Other")]
    [Browsable(true)]
    public string SolutionTypeName
    {
      get
      {
        return _solutionTypeName;
      }
      set
      {
        // Writing the list's Value below raises its ValueChanged handler, which sets
        // _solutionTypeNameChanged to true. The flag is cleared only after that write, so a
        // programmatic set leaves no pending edit for Validating to commit. The equality check
        // stops the Validating handler from re-entering and re-raising the event with the same
        // name.
        if (value != _solutionTypeName)
        {
          _solutionTypeName = value;
          _solutionTypeNameDropDownList.Value = value;
          _solutionTypeNameChanged = false;
          OnSolutionTypeNameChanged();
        }
      }
    }

    private string _target = "";
    [DefaultValue("")]
    [Browsable(true)]
    public string Target
    {
      get
      {
        return _target;
      }
      set
      {
        // Validating re-submits the editor text on every focus loss, and this check keeps
        // TargetChanged from firing when nothing changed.
        if (value != _target)
        {
          _target = value;
          _targetUltraTextEditor.Text = value;
          OnTargetChanged();
        }
      }
    }

    private string _completionEvent = "";
    [DefaultValue("")]
    [Browsable(true)]
    public string CompletionEvent
    {
      get
      {
        return _completionEvent;
      }
      set
      {
        if (value != _completionEvent)
        {
          _completionEvent = value;
          _completionEventDropDownList.Text = value;
          OnCompletionEventChanged();
        }
      }
    }

    private string _extensionEvent = "";
    [DefaultValue("")]
    [Browsable(true)]
    public string ExtensionEvent
    {
      get
      {
        return _extensionEvent;
      }
      set
      {
        if (value != _extensionEvent)
        {
          _extensionEvent = value;
          // If this assignment raises the list's ValueChanged, the handler calls back into this
          // setter with the same text, and the equality check ends the loop.
          _extensionEventDropDownList.Text = value;
          OnExtensionEventChanged();
        }
      }
    }

    private bool _readOnly;
    [DefaultValue(false)]
    [Browsable(true)]
    public bool ReadOnly
    {
      get
      {
        return _readOnly;
      }
      set
      {
        // Only a real change pushes the flag to the editors and raises ReadOnlyChanged.
        if (value != _readOnly)
        {
          _readOnly = value;
          OnReadOnlyChanged();
        }
      }
    }

    /// <summary>
    /// OnLoad reads this to choose which external processes to list, so it has to be set before the
    /// control loads.
    /// </summary>
    [DefaultValue(false)]
    public bool IsTemplate
    {
      get;
      set;
    }

    /// <summary>
    /// UpdateSolutionPanels shows the extension row only when this is true and the selected
    /// solution also supports extending projects.
    /// </summary>
    [DefaultValue(false)]
    public bool ExtensionEventVisible
    {
      get;
      set;
    }
    #endregion

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control ExtensionEventDropDownList
    {
      get { return _extensionEventDropDownList; }
    }

    #region Event Overrides
    protected override void  OnLoad(EventArgs e)
    {
 	    base.OnLoad (e);
      // Runtime setup is skipped when ZenlelixEnvironment.InVisualStudio is true.
      if (!ZenlelixEnvironment.InVisualStudio)
      {
        // Moves the completion-event row from row 3 into row 1, the target row's cells.
        // UpdateSolutionPanels then shows only one of the two in that shared row.
        _tableLayoutPanel.SetCellPosition(_completionEventLabel, _tableLayoutPanel.GetCellPosition(_targetLabel));
        _tableLayoutPanel.SetCellPosition(_completionEventDropDownList, _tableLayoutPanel.GetCellPosition(_targetUltraTextEditor));
        // The DataSource check limits the binding setup to the first load, even if OnLoad runs
        // again.
        if (_solutionTypeNameDropDownList.DataSource == null)
        {
          _solutionTypeNameDropDownList.DataSource = ExternalProcessFactory.GetExternalProcesses(IsTemplate, null);
          _solutionTypeNameDropDownList.DisplayMember = "DisplayName";
          _solutionTypeNameDropDownList.ValueMember = "Key";

          _solutionTypeNameDropDownList.RequireValidEntry = true;
          _solutionTypeNameDropDownList.AllowPopupMenu = false;
          _solutionTypeNameDropDownList.AllowShrinkingList = false;

          // Hides the Key column and the headers, so the drop-down shows only DisplayName while
          // Value still returns the key.
          UltraGridBand band = _solutionTypeNameDropDownList.DisplayLayout.Bands[0];
          band.Columns["Key"].Hidden = true;
          band.ColHeadersVisible = false;
          _solutionTypeNameDropDownList.Value = _solutionTypeName;

          // Item1 feeds the completion list and Item2 the extension list. Both use Description as
          // display and value member, so Text matches the stored property value.
          Tuple<DataTable, DataTable> events = TelveTro.Practice.Presentation.SolutionControl.GetCompletionEvents(_solutionTypeName);

          _completionEventDropDownList.DataSource = events.Item1;
          _completionEventDropDownList.DisplayMember = StatusEventEntity.Description;
          _completionEventDropDownList.ValueMember = StatusEventEntity.Description;

          _extensionEventDropDownList.DataSource = events.Item2;
          _extensionEventDropDownList.DisplayMember = StatusEventEntity.Description;
          _extensionEventDropDownList.ValueMember = StatusEventEntity.Description;

          UpdateSolutionPanels();
        }
      }
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      // With an original width of 267, the solution list shrinks to a completion list of 240 but
      // reverts to 267 when the completion list is 300. It is never widened past its original
      // width.
      if (_originalSolutionTypeNameWidth > 0)
      {
        if (_solutionTypeNameDropDownList.Width >= _completionEventDropDownList.Width)
        {
          _solutionTypeNameDropDownList.Width = _completionEventDropDownList.Width;
        }
        else
        {
          _solutionTypeNameDropDownList.Width = _originalSolutionTypeNameWidth;
        }
      }
      
      // Makes the single drop-down column as wide as its combo.
      _completionEventDropDownList.DisplayLayout.Override.DefaultColWidth = _completionEventDropDownList.Size.Width;
      _extensionEventDropDownList.DisplayLayout.Override.DefaultColWidth = _extensionEventDropDownList.Size.Width;
    }

    /// <summary>
    /// Three cases. If the key supports neither user-defined events nor a file path, the target row
    /// is hidden and the completion row is shown but disabled. If it supports user-defined events,
    /// the completion row is shown and enabled and the target row is hidden. If it supports only a
    /// file path, the target row is shown and the completion row is hidden.
    /// </summary>
    private void UpdateSolutionPanels()
    {
      string solutionKey = SelectedSolutionKey;
      bool userDefinedEvents = ExternalProcesses.SupportsUserDefinedEvents(solutionKey);
      bool filePath = ExternalProcesses.SupportsFilePath(solutionKey);
      var extensionEvent = ExtensionEventVisible && ExternalProcesses.SupportExtendingProjects(solutionKey);

      // The "Other" key keeps the solution-path caption even if it supports a file path.
      if (filePath && !solutionKey.Equals("Other", StringComparison.Ordinal))
      {
        _targetLabel.Text = Strings.Solution_FilePath;
      }
      else
      {
        _targetLabel.Text = Strings.Solution_SolutionPath;
      }

      if (!userDefinedEvents && !filePath)
      {
        _completionEventLabel.Enabled = false;
        _completionEventDropDownList.Enabled = false;
        _targetUltraTextEditor.Visible = false;
        _targetLabel.Visible = false;
        _targetUltraButton.Visible = false;
        _completionEventLabel.Visible = true;
        _completionEventDropDownList.Visible = true;
      }
      else
      {
        _targetUltraTextEditor.Visible = !userDefinedEvents;
        _targetLabel.Visible = !userDefinedEvents;
        _targetUltraButton.Visible = !userDefinedEvents;
        _completionEventLabel.Enabled = userDefinedEvents;
        _completionEventDropDownList.Enabled = userDefinedEvents;
        _completionEventLabel.Visible = userDefinedEvents;
        _completionEventDropDownList.Visible = userDefinedEvents;
      }

      _extensionEventDropDownList.Visible = extensionEvent;
      _extensionEventLabel.Visible = extensionEvent;
      _extensionEventDropDownList.TabStop = extensionEvent;
    }

    /// <summary>
    /// Yields an empty string when nothing is selected or the value is not a string, so callers
    /// never receive null.
    /// </summary>
    [NotNull]
    private string SelectedSolutionKey => _solutionTypeNameDropDownList.Value as string ?? string.Empty;

    private void OnSolutionTypeNameChanged()
    {
      UpdateSolutionPanels();
      if (SolutionTypeNameChanged != null)
      {
        SolutionTypeNameChanged(this, EventArgs.Empty);
      }
    }

    private void OnTargetChanged()
    {
      if (TargetChanged != null)
      {
        TargetChanged(this, EventArgs.Empty);
      }
    }

    private void OnExtensionEventChanged()
    {
      if (ExtensionEventChanged != null)
      {
        ExtensionEventChanged(this, EventArgs.Empty);
      }
    }

    private void OnCompletionEventChanged()
    {
      if (CompletionEventChanged != null)
      {
        CompletionEventChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// The button has no read-only mode, so it is disabled instead.
    /// </summary>
    private void OnReadOnlyChanged()
    {
      _solutionTypeNameDropDownList.ReadOnly = _readOnly;
      _targetUltraTextEditor.ReadOnly = _readOnly;
      _targetUltraButton.Enabled = !_readOnly;
      _completionEventDropDownList.ReadOnly = _readOnly;
      _extensionEventDropDownList.ReadOnly = _readOnly;
      if (ReadOnlyChanged != null)
      {
        ReadOnlyChanged(this, EventArgs.Empty);
      }
    }
    #endregion

    #region Button Handlers
    private void TargetUltraButton_Click(object sender, System.EventArgs e)
    {
      // Only OK commits the file. The Target setter then updates the editor and raises
      // TargetChanged.
      DialogResult Result = _targetOpenFileDialog.ShowDialog(this);
      if (Result == DialogResult.OK)
      {
        Target = _targetOpenFileDialog.FileName;
      }
    }
    #endregion

    #region Event Handlers

    private void SolutionTypeNameDropDownList_ValueChanged(object sender, EventArgs e)
    {
      // Runs for programmatic changes too; the SolutionTypeName setter clears the flag again
      // afterwards. Both event lists are rebound so they match the newly selected key.
      _solutionTypeNameChanged = true;
      UpdateSolutionPanels();
      var events = TelveTro.Practice.Presentation.SolutionControl.GetCompletionEvents(SelectedSolutionKey);
      _completionEventDropDownList.DataSource = events.Item1;
      _extensionEventDropDownList.DataSource = events.Item2;
    }

    private void SolutionTypeNameDropDownList_Validating(object sender, CancelEventArgs e)
    {
      if (_solutionTypeNameChanged)
      {
        // A key that is not a valid external process falls back to "Other" before it is committed
        // through the setter.
        if (!ExternalProcessFactory.IsValidExternalProcess(SelectedSolutionKey))
        {
          _solutionTypeNameDropDownList.Value = "Other";
        }
        SolutionTypeName = SelectedSolutionKey;
      }
      // Forwards to this control's own Validating event, so a host can react when inner editors
      // validate.
      OnValidating(e);
    }

    private void TargetUltraTextEditor_Validating(object sender, CancelEventArgs e)
    {
      Target = _targetUltraTextEditor.Text;
      OnValidating(e);
    }

    private void CompletionEventUltraTextEditor_Validating(object sender, CancelEventArgs e)
    {
      CompletionEvent = _completionEventDropDownList.Text;
      OnValidating(e);
    }

    /// <summary>
    /// The extension event is committed on ValueChanged instead, so this handler only forwards
    /// validation.
    /// </summary>
    private void ExtensionEventDropDownList_Validating(object sender, CancelEventArgs e)
    {
      OnValidating(e);
    }

    private void _extensionEventDropDownList_ValueChanged(object sender, EventArgs e)
    {
      ExtensionEvent = _extensionEventDropDownList.Text;
    }
    #endregion

    #region ITranslator Members

    /// <summary>
    /// Sets resource texts for the current UI culture and takes the event captions from the Project
    /// entity metadata. The target caption is reset to the solution-path text here.
    /// </summary>
    public void PerformTranslation()
    {
      _selectSolutionLabel.Text = Strings.Solution_SelectSolution;
      _targetOpenFileDialog.Filter = Strings.SolutionControl_TargetOpenFileDialogFilter;
      _targetOpenFileDialog.Title = Strings.Solution_SolutionOpenFileDialogTitle;
      _targetLabel.Text = Strings.Solution_SolutionPath;
      _targetUltraButton.Text = Strings.Ellipsis;
      _completionEventLabel.Text = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Project", ProjectEntity.CompletionEvent);
      _extensionEventLabel.Text = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Project", ProjectEntity.ExtensionEvent);
    }
    #endregion
  }
}

/*
 * Base form that keeps a dirty flag shown in the title bar, refuses use after disposal and
 * connects each window to shared services. OnLoad runs in a fixed order: it applies the theme,
 * translates, passes user preferences to direct children, docks the fill panel, loads the default
 * form settings (whose setter restores the form), and only then subscribes to LocationChanged and
 * Resize so that later moves and resizes are saved. The enter-as-tab and help providers are
 * static, so one registration serves every instance. A hidden toolbar supplies an F7 spell check,
 * which goes to the first ApplicationScreenBase found among the child controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;


namespace TelveTro.Common.Controls
{
  /// <summary>
  /// Common base class for forms used in the application. Exposes a <see cref="IsDirty" /> property which
  /// indicates that something has been changed in the form which has not yet been saved. This property appends an
  /// asterisk to the end of the form's title bar. Implements <see cref="ITranslator"/> since all controls should
  /// support this.
  /// </summary>
  /// <seealso cref="ITranslator"/>
  /// <seealso cref="ThemeManagement.ApplyThemeToControls"/>
  public class JalsaLiaForm : System.Windows.Forms.Form, ITranslator, IUserPreferencesHandler
  {
    /// <summary>
    /// Outside Visual Studio the title starts as the localized product name. ThemeChanged is a
    /// static event that holds a reference to this form until Dispose removes the handler.
    /// </summary>
    public JalsaLiaForm()
    {
      InitializeComponent();

      if (!ZenlelixEnvironment.InVisualStudio)
      {
        Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
      }
      XPThemes.ThemeChanged += XPThemes_ThemeChanged;
      
    }

    #region Disposer

    /// <summary>
    /// The _disposed check makes repeated calls no-ops. The finally block ensures base.Dispose runs
    /// and the flag is set even if an unsubscribe throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      lock (this)
      {
        if (_disposed)
        {
          return;
        }

        try
        {
          if (disposing)
          {
            this._hiddenUltraToolbarsManager.Dispose();

            XPThemes.ThemeChanged -= this.XPThemes_ThemeChanged;
            LocationChanged -= JalsaLiaForm_LocationChanged;
            Resize -= JalsaLiaForm_Resize;
          }
        }
        finally
        {
          base.Dispose(disposing);

          _disposed = true;
        }
      }

    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds an invisible toolbar whose only tool is the SpellCheck button. buttonTool2, in the
    /// manager's Tools collection, carries the F7 shortcut and buttonTool1 is its instance on the
    /// hidden toolbar, so the key works although nothing is shown. The fill panel stays hidden and
    /// 10x10 here and is docked to fill only at run time in OnLoad.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("SpellCheckToolbar");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SpellCheck");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SpellCheck");
      this._hiddenUltraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
      this.JalsaLiaForm_Fill_Panel = new System.Windows.Forms.Panel();
      this._JalsaLiaForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._JalsaLiaForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._JalsaLiaForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      ((System.ComponentModel.ISupportInitialize)(this._hiddenUltraToolbarsManager)).BeginInit();
      this.SuspendLayout();
      // 
      // _hiddenUltraToolbarsManager
      // 
      this._hiddenUltraToolbarsManager.DesignerFlags = 1;
      this._hiddenUltraToolbarsManager.DockWithinContainer = this;
      this._hiddenUltraToolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
      this._hiddenUltraToolbarsManager.ShowFullMenusDelay = 500;
      ultraToolbar1.DockedColumn = 0;
      ultraToolbar1.DockedRow = 0;
      ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1});
      ultraToolbar1.Text = "SpellCheckToolbar";
      ultraToolbar1.Visible = false;
      this._hiddenUltraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
      buttonTool2.SharedProps.Shortcut = System.Windows.Forms.Shortcut.F7;
      this._hiddenUltraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool2});
      this._hiddenUltraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.hiddenUltraToolbarsManager_ToolClick);
      // 
      // JalsaLiaForm_Fill_Panel
      // 
      this.JalsaLiaForm_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
      this.JalsaLiaForm_Fill_Panel.Location = new System.Drawing.Point(-21, 252);
      this.JalsaLiaForm_Fill_Panel.Name = "JalsaLiaForm_Fill_Panel";
      this.JalsaLiaForm_Fill_Panel.Size = new System.Drawing.Size(10, 10);
      this.JalsaLiaForm_Fill_Panel.TabIndex = 0;
      this.JalsaLiaForm_Fill_Panel.Visible = false;
      // 
      // _JalsaLiaForm_Toolbars_Dock_Area_Left
      // 
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.Name = "_JalsaLiaForm_Toolbars_Dock_Area_Left";
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 266);
      this._JalsaLiaForm_Toolbars_Dock_Area_Left.ToolbarsManager = this._hiddenUltraToolbarsManager;
      // 
      // _JalsaLiaForm_Toolbars_Dock_Area_Right
      // 
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(292, 0);
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.Name = "_JalsaLiaForm_Toolbars_Dock_Area_Right";
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 266);
      this._JalsaLiaForm_Toolbars_Dock_Area_Right.ToolbarsManager = this._hiddenUltraToolbarsManager;
      // 
      // _JalsaLiaForm_Toolbars_Dock_Area_Top
      // 
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.Name = "_JalsaLiaForm_Toolbars_Dock_Area_Top";
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(292, 0);
      this._JalsaLiaForm_Toolbars_Dock_Area_Top.ToolbarsManager = this._hiddenUltraToolbarsManager;
      // 
      // _JalsaLiaForm_Toolbars_Dock_Area_Bottom
      // 
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 266);
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.Name = "_JalsaLiaForm_Toolbars_Dock_Area_Bottom";
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(292, 0);
      this._JalsaLiaForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._hiddenUltraToolbarsManager;
      // 
      // JalsaLiaForm
      // 
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.Add(this.JalsaLiaForm_Fill_Panel);
      this.Controls.Add(this._JalsaLiaForm_Toolbars_Dock_Area_Left);
      this.Controls.Add(this._JalsaLiaForm_Toolbars_Dock_Area_Right);
      this.Controls.Add(this._JalsaLiaForm_Toolbars_Dock_Area_Top);
      this.Controls.Add(this._JalsaLiaForm_Toolbars_Dock_Area_Bottom);
      this.Name = "JalsaLiaForm";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this._hiddenUltraToolbarsManager)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised from OnIsDirtyChanged, which runs only when IsDirty actually changes value.
    /// </summary>
    [ Category("Property Changed") ]
    public event EventHandler IsDirtyChanged;

    #endregion

    /// <summary>
    /// Validation runs only when no earlier handler has cancelled the close, and a failed Validate
    /// keeps the form open. base.OnClosing then raises Closing with Cancel already set.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      if (_disposed)
      {
        throw new CSDialogDisposedException();
      }

      // if not already cancelled, validate
      if (!e.Cancel && !Validate())
      {
        // if not valid cancel the closing
        e.Cancel = true;
      }

      base.OnClosing(e);
    }

    /// <summary>
    /// Hidden to throw an exception if the form was disposed while the dialog was shown.
    /// </summary>
    public new DialogResult ShowDialog()
    {
      // The check comes after the modal loop returns, because the form can be disposed while it is
      // shown.
      DialogResult dialogResult = base.ShowDialog();

      if (_disposed)
      {
        throw new CSDialogDisposedException();
      }

      return dialogResult;
    }

    /// <summary>
    /// Hidden to throw an exception if the form was disposed while the dialog was shown.
    /// </summary>
    public new DialogResult ShowDialog(IWin32Window owner)
    {
      DialogResult dialogResult = base.ShowDialog(owner);

      if (_disposed)
      {
        throw new CSDialogDisposedException();
      }

      return dialogResult;
    }

    /// <summary>
    /// If true displays an asterisk at the end of the form's text.
    /// </summary>
    [ Category("d"), Bindable(true), Browsable(true), DefaultValue(false),
      Description("If true displays an asterisk at the end of the form's text.") ]
    public bool IsDirty
    {
      get
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }
        return _isDirty;
      }

      // Assigning the current value again does nothing: no title update and no IsDirtyChanged.
      set
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }
        if (value != _isDirty)
        {
          _isDirty = value;

          OnIsDirtyChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Sets and retrieves the form text. Appends the asterisk (dirty indicator) to the end of the title if the
    /// form's <see cref="IsDirty" /> property is true.
    /// </summary>
    /// <remarks>Overridden and uses built in support to append the &quot;dirty&quot; Indicator.</remarks>
    /// <value>The form title text</value>
    public override string Text
    {
      get
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }
        return base.Text;
      }
      set
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }
        // Callers pass the bare title and the current dirty state is applied here, so the
        // indicator still matches after the title changes.
        base.Text = ApplicationScreenBase.UpdateDirtyIndicator(value, IsDirty);
      }
    }


		/// <summary>
		/// Sets the common form settings and restores the form from them.
    /// This property is initialized in <see cref="OnLoad" />
		/// </summary>
    public ICommonFormSettings CommonFormSettings
    {
      get
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }
        return _commonFormSettings;
      }
      // The comparison is by reference: assigning the same instance again does not restore, while
      // a different instance calls Restore(this). Null is stored but restores nothing.
      set
      {
        if (_disposed)
        {
          throw new ObjectDisposedException(Name, "This object has been disposed");
        }

        if (value != _commonFormSettings)
        {
          _commonFormSettings = value;

          OnCommonFormSettingsChanged();
        }
      }
    }


    #region Helper

    /// <summary>
	  /// Since enter as tab isn't directly linked to an individual screen and we want all screens to get its benefit, we defer to a static.
	  /// </summary>
	  /// <value>The enter as tab provider.</value>
	  [CLSCompliant(false)]
	  public static void RegisterEnterAsTabProvider(IEnterAsTabProvider provider)
	  {
		  // Static and read at the time of each key press, so the last registration applies to
		  // every form, including ones already open.
		  _EnterAsTabProvider = provider;
	  }

    /// <summary>
	  /// Registers the help provider used by all forms when help is requested.
	  /// </summary>
	  /// <value>The help provider.</value>
	  public static void RegisterHelpProvider(ZenlelixHelp provider)
	  {
		  // Replaces the provider for all forms; OnHelpRequested uses whatever is registered at
		  // that moment.
		  _helpProvider = provider;
	  }


		#endregion


    /// <summary>
    /// Control with size that determines form size after translation.
    /// </summary>
    public Control PreferredSizeControl { get; set; }

    /// <summary>
    /// Grows ClientSize to fit the control's PreferredSize but never shrinks it. Example: preferred
    /// 400x200 and client 292x266 give 400x266.
    /// </summary>
    public virtual void PerformTranslation()
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(Name, "This object has been disposed");
      }

      var preferredSizeControl = PreferredSizeControl;
      if (preferredSizeControl != null)
      {
        var preferredSize = preferredSizeControl.PreferredSize;
        preferredSize = new System.Drawing.Size(Math.Max(preferredSize.Width, ClientSize.Width), Math.Max(preferredSize.Height, ClientSize.Height));
        ClientSize = preferredSize;
      }
    }

    /// <summary>
    /// Not abstract because we don't want to force inherit this.
    /// Passes the user preferences on to the direct child controls which handle them.
    /// </summary>
    public void HandleUserPreferences()
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(Name, "This object has been disposed");
      }

      // Only direct children are visited; nested handlers are reached only if their parent
      // forwards the call.
      foreach (Control control in Controls)
      {
        var handler = control as IUserPreferencesHandler;
        if (handler != null)
        {
          handler.HandleUserPreferences();
        }
      }
    }

    #region Protected methods

    /// <summary>
    /// Load handlers raised by base.OnLoad run before the settings restore. Subscribing to
    /// LocationChanged and Resize after the restore keeps the restore's own moves and resizes from
    /// being saved back.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      ApplyThemeToControls();
      ApplicationScreenBase.PerformTranslationOnThisAndChildControls(this);
      HandleUserPreferences();
      base.OnLoad(e);
      if (!this.DesignMode)
	      JalsaLiaForm_Fill_Panel.Dock = DockStyle.Fill;
      
      // Gets the default settings
      CommonFormSettings = TelveTro.Common.Controls.CommonFormSettings.Default;

      LocationChanged += JalsaLiaForm_LocationChanged;
      Resize += JalsaLiaForm_Resize;

      // The icon is replaced only when both the shell setup and its icon exist; otherwise the form
      // keeps its default icon.
      if (InstanceManagers.ApplicationShellSetupBase != null && InstanceManagers.ApplicationShellSetupBase.ApplicationIcon != null)
      {
        Icon = InstanceManagers.ApplicationShellSetupBase.ApplicationIcon;
      }
    }

    protected void ApplyThemeToControls()
    {
      ApplyThemeToControls(this, XPThemes.IsAppThemeActive);
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public static void ApplyThemeToControls(Control control, bool themesEnabled)
    {
      ThemeManagement.ApplyThemeToControls(control);
    }

    /// <summary>
    /// Reads and writes base.Text directly, so the text is not run through the override's setter a
    /// second time. The title is reassigned only when the indicator actually changes.
    /// </summary>
    protected virtual void OnIsDirtyChanged(EventArgs e)
    {
      string currentText = base.Text;
      string updatedText = ApplicationScreenBase.UpdateDirtyIndicator(currentText, IsDirty);
      if (currentText != updatedText)
      {
        base.Text = updatedText;
      }

      if (IsDirtyChanged != null)
      {
        IsDirtyChanged(this, e);
      }
    }

    /// <summary>
    /// With Enter-as-tab on, only a bare Enter key qualifies; Shift+Enter and other combinations
    /// carry modifier bits and fall through to base. The loop descends through nested container
    /// controls to the innermost focused control. Buttons keep their normal Enter click, and any
    /// other control moves focus forward among tab stops, wrapping at the end.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (EnterAsTab)
      {
        if (keyData == Keys.Enter)
        {
          Control currentControl = ActiveControl;

          while (currentControl != null && currentControl.HasChildren && currentControl is ContainerControl)
          {
            currentControl = ((ContainerControl)currentControl).ActiveControl;
          }

          if (currentControl != null)
          {
            if (!(currentControl is Button))
            {
              return SelectNextControl(currentControl, true, true, true, true);
            }
          }
        }
      }

      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Gets the enter key as tab setting from the registered provider.
    /// </summary>
    protected virtual bool EnterAsTab
    {
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      get
      {
        // With no registered provider, Enter keeps its default behaviour.
        if (_EnterAsTabProvider == null)
        {
          return false;
        }
        return _EnterAsTabProvider.EnterAsTab;
      }
    }

    /// <summary>
    /// Marking the event handled keeps the help request from also reaching parent controls.
    /// </summary>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      hevent.Handled = true;
      // The static help provider starts as ZenlelixHelp.Default; registering null would make this
      // call fail.
      _helpProvider.RequestHelp();
    }

    #endregion

    #region Private methods

    private void OnCommonFormSettingsChanged()
    {
      if (_commonFormSettings != null)
      {
        _commonFormSettings.Restore(this);
      }
    }

    /// <summary>
    /// Depth-first search in control order; returns the first ApplicationScreenBase found, or null
    /// when the tree holds none.
    /// </summary>
    private static ApplicationScreenBase FindScreen(Control.ControlCollection controls)
    {
      ApplicationScreenBase screen = null;
      foreach (Control control in controls)
      {
        screen = control as ApplicationScreenBase;
        if (screen == null)
        {
          screen = FindScreen(control.Controls);
        }

        if (screen != null)
        {
          break;
        }
      }

      return screen;
    }

    #endregion
    #region Event Handlers

    /// <summary>
    /// Saves under the "Location" key on every move once OnLoad has subscribed; with no settings
    /// object it does nothing.
    /// </summary>
    private void JalsaLiaForm_LocationChanged(Object sender, EventArgs e)
    {
      if (_commonFormSettings != null )
      {
        _commonFormSettings.Save("Location", this);
      }
    }

    /// <summary>
    /// Saves under the "Size" key on every resize; with no settings object it does nothing.
    /// </summary>
    private void JalsaLiaForm_Resize(Object sender, EventArgs e)
    {
      if (_commonFormSettings != null)
      {
        _commonFormSettings.Save("Size", this);
      }
    }

    private void XPThemes_ThemeChanged(object sender, EventArgs e)
    {
      ApplyThemeToControls();
    }

    /// <summary>
    /// Only the "SpellCheck" key is acted on; if no screen is found, the F7 press has no effect.
    /// </summary>
    private void hiddenUltraToolbarsManager_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
    {
      if (e.Tool.Key == "SpellCheck")
      {
        var screen = FindScreen(Controls);
        if (screen != null)
        {
          screen.SpellCheck();
        }
      }
    }

    #endregion

    private bool _isDirty;

    private UltraToolbarsManager _hiddenUltraToolbarsManager;

    private System.ComponentModel.IContainer components;


    // toolbar support
    private Panel JalsaLiaForm_Fill_Panel;
    private UltraToolbarsDockArea _JalsaLiaForm_Toolbars_Dock_Area_Left;
    private UltraToolbarsDockArea _JalsaLiaForm_Toolbars_Dock_Area_Right;
    private UltraToolbarsDockArea _JalsaLiaForm_Toolbars_Dock_Area_Top;
    private UltraToolbarsDockArea _JalsaLiaForm_Toolbars_Dock_Area_Bottom;
    /// <summary>
    /// Set in Dispose's finally block and checked by the public members, which throw once it is
    /// true.
    /// </summary>
    private bool _disposed = false;
    private ICommonFormSettings _commonFormSettings;
    private static IEnterAsTabProvider _EnterAsTabProvider;
    /// <summary>
    /// Starts with the default help object; RegisterHelpProvider replaces it for every form.
    /// </summary>
    private static ZenlelixHelp _helpProvider = ZenlelixHelp.Default;
  }


  /// <summary>
  /// Thrown when client attempts to use disposed dialog
  /// </summary>
  public class CSDialogDisposedException : ApplicationException
  {
    /// <summary>
    /// Message used by the constructors that take no message argument.
    /// </summary>
    private const string DefaultMessage = "Dialog was disposed.";

    public CSDialogDisposedException() : base(DefaultMessage)
    {
    }

    
    public CSDialogDisposedException(Exception innerException) : base(DefaultMessage, innerException)
    {
    }

    public CSDialogDisposedException(string message) : base(message)
    {
    }

    public CSDialogDisposedException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}

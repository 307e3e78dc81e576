using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;


namespace TelveTro.Common.Controls
{
  /// <summary>
  /// This is a read only version of a combo box.
  /// </summary>
  public class ZenlelixComboBox : ComboBox
  {
    private System.ComponentModel.Container components;

    /// <summary>
    /// Constructor that supports disposation of the object on container dispose.
    /// (can not be used with visual inheritance)
    /// </summary>
    /// <param name="container"></param>
    public ZenlelixComboBox(IContainer container)
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      container.Add(this);
      InitializeComponent();
    }

    public ZenlelixComboBox()
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      // initialize the enabled state to the opposite of the readonly state
      Enabled = !ReadOnly;
    }
	  private bool readOnly;
    /// <summary>
    /// Controls whether the text in the edit control can be changed or not.
    /// </summary>
    [Category("Appearance"), DefaultValue(false), Description("Controls whether the text in the edit control can be changed or not.")]
    public bool ReadOnly
    {
      get
      {
        return readOnly;
      }

      set
      {
        // Setting ReadOnly only changes the colour and what the key and mouse overrides block; it
        // never changes Enabled.
        readOnly = value;

        //If in read only mode, then set the background color ourselves to be Control.
        BackColor = readOnly ? SystemColors.Control : SystemColors.Window;
      }
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaceTypes"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Our KeyDown method override.  We need to override this method because this class is going to override some
    /// key behavior when in readonly mode.
    /// </summary>
    /// <param name="e">KeyEventArgs</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {

      //If we are in read only mode and this combo actually has an edit control
      //embedded in it, we need to forcibly stop the edit control from changing
      //it's text.  To do that, we will intercept/suppress certain keystrokes, preventing
      //the default behavior.  One of these behaviors is to change the text in the
      //edit buddy.  The other is to remove the selected items from the list.  We can't
      //easily prevent this without a lot of work.  We can however readd the index to
      //the list after it was removed, but this can mess us up in Reset mode, when
      //thousands of rows may be displayed at the very top of the screen when actually
      //only a small fraction should be seen.  For this simple reason, we need to overlook
      //the specific behavior that should disallow the remove.  In Reset mode, when
      //you remove too many objects, it would look like the form had scrolled with a single
      //line or so intact and the rest blank.
      //NOTE: It doesn't appear to matter whether the combo has the AutoComplete property
      //set to true or false.  This behavior exists either way.
      //The following keys can alter our data, so we will disallow them.
      if (ReadOnly)
      {
        // Up, Down, Page Up, Page Down, Delete and F4 (plus Home, End, Left and Right in a drop-down
        // list) are the keys that change the selection, delete text or open the list; other keys
        // such as Tab still pass through.
        if ((e.KeyCode == Keys.Up) ||
          (e.KeyCode == Keys.Down) ||
          (e.KeyCode == Keys.PageUp) ||
          (e.KeyCode == Keys.PageDown) ||
          (e.KeyCode == Keys.Delete) ||
          (e.KeyCode == Keys.F4) ||
          ((DropDownStyle == ComboBoxStyle.DropDownList) &&
           ((e.KeyCode == Keys.Home) ||
            (e.KeyCode == Keys.End) ||
            (e.KeyCode == Keys.Left) ||
            (e.KeyCode == Keys.Right))))
        {
          //Since the data (both textwise and listwise) can be altered with the above keys, and the
          //default implementation of this method, when not in readonly mode, doesn't handle either handle
          //either case, we can take the liberty of overriding this method without having to notify the base method of
          //base in either case.
          e.Handled = true;
        }
      }

      // The base is still called so KeyDown subscribers see the key, with Handled already set.
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Our KeyPress method override. In read only mode all key input is suppressed.
    /// </summary>
    /// <param name="e">KeyPressEventArgs</param>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (ReadOnly)
      {
        //Since the data (both textwise and listwise) can be altered with the above keys, and the
        //default implementation of this method, when not in readonly mode, doesn't handle either handle
        //either case, we can take the liberty of overriding this method without having to notify the base method of
        //base in either case.
        e.Handled = true;
        // The base is skipped, so KeyPress subscribers get no event at all in read-only mode.
        return;
      }
      base.OnKeyPress(e);
    }

    [SecurityPermissionAttribute(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
    protected override void WndProc(ref Message m)
    {
    
      //Handle the mouse events wm_lbuttondown and wm_lbuttondblclk so that we can short circuit our
      //control if we are in readonly mode.
      if (m.Msg == 0x201 || //WM_LBUTTONDOWN
        m.Msg == 0x203)//WM_LBUTTONDBLCLK
      {
        //When our control is in editable mode, a mouse click on the control
        //will allow the user to be able to edit the control.  However, because
        //we never want this to happen (since we are attempting to create a read
        //only combobox we have to short circuit this functionality from happening.
        //The best solution is to catch the event here and force the combobox control
        //into a gutted state, in which the edit portion of the combobox is disabled
        //and where the combo itself can't be expanded to produce a drop down list.
        //These are the only explicit means to change the readonly state of the combo
        //box through the UI.
        //This can be overridden by setting the ReadOnly property to false.

        if(ReadOnly)
        {
          //If we are focused and the user clicks again, the edit drop down will
          //open with options, however in either case, we don't want that to happen,
          //so we will call focus and bail in either case.
          Focus();
          // Swallowing the message keeps the list from opening, while the control still takes
          // focus so it can be tabbed from.
          return;
        }
      }
      base.WndProc(ref m);
    }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
		}
		#endregion
  }
}

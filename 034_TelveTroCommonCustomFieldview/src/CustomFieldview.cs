/*
 * Wraps a combo box whose drop-down rows come from CustomFieldviewManager.Instance.GetList, looked
 * up by the current list name. A context menu lets the user add the typed text to that list,
 * delete it from the list, or open a maintenance dialog. ListType and ListName keep each other in
 * step. Setting either can reload the combo's data source, raise change events and reset
 * ListDisplayName. Entering or leaving the control registers it as the manager's active control
 * while it is not read-only. The ISmartControl flags are combined into the control's Enabled and
 * Visible values.
 */
namespace TelveTro.Common.CustomFieldview
{
 using System;
 using System.Collections;
 using System.ComponentModel;
 using System.Drawing;
 using System.Data;
 using System.Globalization;
 using System.Windows.Forms;
 using Infragistics.Win.UltraWinGrid;
 using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Model.Controls;

	/// <summary>
	/// Summary description for CustomFieldview.
	/// </summary>
	public class CustomFieldview : System.Windows.Forms.UserControl, ISupportInitialize, ISmartControl
	{
		/// <summary>
		/// Inner combo that holds the text and the list. ItemInList expects its DataSource to be an
		/// IList of DataRowView, with the item text in column 0.
		/// </summary>
		private CommonPreferenceCombo myUltraCombo;
		private System.Windows.Forms.ContextMenu myContextMenu;
		 /// <summary>
		 /// A 2-pixel strip docked to the right edge; OnLoad gives it its colour.
		 /// </summary>
		 private System.Windows.Forms.Panel indicatorPanel;
		private System.Windows.Forms.MenuItem addMenuItem;
		private System.Windows.Forms.MenuItem editMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
	  private System.ComponentModel.Container components;
	  private bool _ignoreControl = false;
	  private bool _isEditable = false;

	  /// <summary>
	  /// The initial values City/"City"/"City" match each other, so ListType and ListName begin in
	  /// agreement.
	  /// </summary>
	  private CustomFieldviewListType _listType = CustomFieldviewListType.City;
		private string _listName = "City";
		private string _listDisplayName = "City";
		/// <summary>
		/// True by default, so the ListName setter reloads the list at once. BeginInit sets it
		/// false to hold back reloads until EndInit.
		/// </summary>
		private bool _doneInitializing = true;


	  public CustomFieldview()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
      // Adding the menu to the container means Dispose(true) disposes it along with the container.
      this.components.Add(this.myContextMenu);
		}


		 private void InitializeComponent()
		{
        this.components = new System.ComponentModel.Container();
			this.myUltraCombo = new TelveTro.Common.Controls.Grid.CommonPreferenceCombo();
			this.myContextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.editMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.indicatorPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.myUltraCombo)).BeginInit();
			this.SuspendLayout();
			// 
			// myUltraCombo
			// 
			this.myUltraCombo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.myUltraCombo.ContextMenu = this.myContextMenu;
			this.myUltraCombo.Location = new System.Drawing.Point(0, 0);
			this.myUltraCombo.Name = "myUltraCombo";
			this.myUltraCombo.Size = new System.Drawing.Size(212, 22);
			this.myUltraCombo.TabIndex = 0;
			this.myUltraCombo.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.myUltraCombo_InitializeLayout);
			this.myUltraCombo.BeforeDropDown += new System.ComponentModel.CancelEventHandler(this.myUltraCombo_BeforeDropDown);
			this.myUltraCombo.TextChanged += new System.EventHandler(this.myUltraCombo_TextChanged);
			this.myUltraCombo.Resize += new System.EventHandler(this.myUltraCombo_Resize);
			// 
			// myContextMenu
			// 
			this.myContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.addMenuItem,
																						 this.editMenuItem,
																						 this.deleteMenuItem});
			this.myContextMenu.Popup += new System.EventHandler(this.myContextMenu_Popup);
			// 
			// addMenuItem
			// 
			this.addMenuItem.Index = 0;
			this.addMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.addMenuItem.Text = "Add";
			this.addMenuItem.Click += new System.EventHandler(this.addMenuItem_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Index = 1;
			this.editMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
			this.editMenuItem.Text = "Edit";
			this.editMenuItem.Click += new System.EventHandler(this.editMenuItem_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Index = 2;
			this.deleteMenuItem.Text = "Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			// 
			// indicatorPanel
			// 
			this.indicatorPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.indicatorPanel.Location = new System.Drawing.Point(214, 0);
			this.indicatorPanel.MaximumSize = new System.Drawing.Size(2, 22);
			this.indicatorPanel.Name = "indicatorPanel";
			this.indicatorPanel.Size = new System.Drawing.Size(2, 22);
			this.indicatorPanel.TabIndex = 1;
			// 
			// CustomFieldview
			// 
			this.Controls.Add(this.myUltraCombo);
			this.Controls.Add(this.indicatorPanel);
			this.Name = "CustomFieldview";
			this.Size = new System.Drawing.Size(216, 22);
			((System.ComponentModel.ISupportInitialize)(this.myUltraCombo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Loads the list for _listName only when nothing has set a data source yet, so a list
		/// already loaded by EndInit or by the ListName setter is kept.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// if we don't have a data source yet, get a default one
			if( myUltraCombo.DataSource == null )
				myUltraCombo.DataSource = CustomFieldviewManager.Instance.GetList( _listName );

			// The indicator colour is set after base.OnLoad has raised the Load event.
			base.OnLoad (e);
			// for indicator
			this.indicatorPanel.BackColor = System.Drawing.Color.MediumSeaGreen;
		}

		protected virtual void OnListTypeChanged(EventArgs e)
		{
		    if (this.ListTypeChanged != null)
		    {
		        this.ListTypeChanged(this, e);
		    }
		}      
		protected virtual void OnListNameChanged(EventArgs e)
		{
		    if (this.ListNameChanged != null)
		    {
		        this.ListNameChanged(this, e);
		    }
		}      
		protected virtual void OnListDisplayNameChanged(EventArgs e)
		{
		    if (this.ListDisplayNameChanged != null)
		    {
		        this.ListDisplayNameChanged(this, e);
		    }
		}      

		#region ISupportInitialize Members

		/// <summary>
		/// Stops the ListName setter from fetching lists while initialization is in progress.
		/// </summary>
		public void BeginInit()
		{
			this._doneInitializing = false;
		}

		public void EndInit()
		{
			this._doneInitializing = true;
			// Loads the list once for whatever _listName ended up as, so a ListName set during
			// initialization is fetched here instead of in the setter.
			myUltraCombo.DataSource = CustomFieldviewManager.Instance.GetList( _listName );
		}

		#endregion

		/// <summary>
		/// Opens the maintenance dialog modally, owned by the containing form. The dialog receives
		/// this control and takes the parent form's icon when there is a parent form.
		/// </summary>
		public void ShowEdit()
		{
			CustomFieldviewMaintenance dlg = new CustomFieldviewMaintenance(this);

			if( this.ParentForm != null )
				dlg.Icon = this.ParentForm.Icon;

			dlg.ShowDialog(this.FindForm());
		}

		/// <summary>
		/// Replaces the display name only when it is empty or still one of the five built-in names,
		/// so custom text survives. For example, "Towns" stays when the type changes; "City"
		/// becomes "Zip Code" for ZipCode, and any built-in name becomes "" for Other.
		/// </summary>
		private void SetListDisplayName()
		{
			if( this.ListDisplayName.Length > 0 && 
				this.ListDisplayName != "City" &&
				this.ListDisplayName != "Country" &&
				this.ListDisplayName != "County" &&
				this.ListDisplayName != "Zip Code" &&
				this.ListDisplayName != "Inactive Reason"
				)
				return;

			switch( this.ListType )
			{
				case CustomFieldviewListType.City:
					this.ListDisplayName = "City";
					break;
				case CustomFieldviewListType.Country:
					this.ListDisplayName = "Country";
					break;
				case CustomFieldviewListType.County:
					this.ListDisplayName = "County";
					break;
				case CustomFieldviewListType.ZipCode:
					this.ListDisplayName = "Zip Code";
					break;
				case CustomFieldviewListType.InactiveReason:
					this.ListDisplayName = "Inactive Reason";
					break;
				case CustomFieldviewListType.Other:
					this.ListDisplayName = "";
					break;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

    /// <summary>
    /// Raises the TextChanged event declared in this class. base.OnTextChanged then raises the one
    /// inherited from Control, so handlers on either event see the change.
    /// </summary>
    protected override void OnTextChanged(EventArgs e)
		{
			if (this.TextChanged != null)
			{
			    this.TextChanged(this, e);
			}

			base.OnTextChanged(e);
		}

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);

      // If we are not in read-only mode, register ourself as the active control
      if( !this.ReadOnly )
      {
        CustomFieldviewManager manager = CustomFieldviewManager.Instance;

        // The manager keeps one active control at a time; this assignment replaces any control
        // registered before.
        manager.ActiveControlInternal = this;
      }
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);

      // If we are not in read-only mode, de-register ourself as the active control
      if( !this.ReadOnly )
      {
        CustomFieldviewManager manager = CustomFieldviewManager.Instance;

        // Clears the registration only if it still points here, so a control that registered in
        // the meantime keeps its place.
        if( manager.ActiveControlInternal == this )
          manager.ActiveControlInternal = null;
      }
    }

    private void editMenuItem_Click(object sender, System.EventArgs e)
    {
      ShowEdit();
    }

    /// <summary>
    /// Removes the combo's current text from the list named ListName. A provider error is shown in
    /// a message box titled with the product name, and focus is then put back on this control.
    /// </summary>
    private void deleteMenuItem_Click(object sender, System.EventArgs e)
    {
      CustomFieldviewManager manager = CustomFieldviewManager.Instance;

      try
      {
        manager.Remove( ListName, this.myUltraCombo.Text );
      }
      catch( CustomFieldviewProviderException providerException )
      {
        MessageBox.Show( this, providerException.Message, BrandManager.GetProductName( Formatter.CurrentUICulture ) );
        this.Focus();
      }
    }

    /// <summary>
    /// Adds the combo's current text to the list named ListName, with the same error handling as
    /// delete.
    /// </summary>
    private void addMenuItem_Click(object sender, System.EventArgs e)
    {
      CustomFieldviewManager manager = CustomFieldviewManager.Instance;

      try
      {
        manager.Add( ListName, this.myUltraCombo.Text );
      }
      catch( CustomFieldviewProviderException providerException )
      {
        MessageBox.Show( this, providerException.Message, BrandManager.GetProductName( Formatter.CurrentUICulture ) );
        this.Focus();
      }
    }

    private void myUltraCombo_TextChanged(object sender, System.EventArgs e)
		{
			// Forwards edits in the inner combo as a text change of this control.
			this.OnTextChanged(EventArgs.Empty);
		}

    /// <summary>
    /// Indexes band 0 and column 0 directly, so it relies on the bound list having at least one
    /// column. The header shows ListName.
    /// </summary>
    private void myUltraCombo_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
    {
      e.Layout.Bands[0].Columns[0].Header.Caption = this.ListName;

      // Configure the object so that it will autosize the column when the combo is opened.

      // The initial column width will match the width of the control.
      e.Layout.Bands[0].Columns[0].MinWidth = this.myUltraCombo.Width;

      // The user can not adjust the column width.
      e.Layout.Bands[0].Override.AllowColSizing = AllowColSizing.None;

      // The column will be sized when the data for it is loaded. It will be sized to the maximum possible width at this time.
      e.Layout.Bands[0].Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
    }

    private void myUltraCombo_Resize(object sender, EventArgs e)
    {
      // The layout may have no bands or columns before data is bound, so the minimum width is only
      // kept equal to the combo width once they exist.
      if( this.myUltraCombo.DisplayLayout.Bands.Count > 0 &&
        this.myUltraCombo.DisplayLayout.Bands[0].Columns.Count > 0 )
      {
        this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].MinWidth = this.myUltraCombo.Width;
      }
    }

    /// <summary>
    /// Sizes the drop-down column to fit its content, but never narrower than the combo.
    /// </summary>
    private void myUltraCombo_BeforeDropDown(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if( this.myUltraCombo.DisplayLayout.Bands.Count > 0 &&
        this.myUltraCombo.DisplayLayout.Bands[0].Columns.Count > 0 )
      {
        int minWidth = this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].MinWidth;

        // Clearing MinWidth first lets the auto-resize measure the real content width instead of
        // being held at the combo width.
        this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].MinWidth = 0;
        this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].PerformAutoResize(PerformAutoSizeType.VisibleRows);

        int width = this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].Width;

        // Adds 20 pixels of slack to the measured width. With a 212-pixel combo, a measured 150
        // gives max(212, 170) = 212, while a measured 300 gives 320. MinWidth is then restored.
        this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].Width = Math.Max( minWidth, width + 20 );
        this.myUltraCombo.DisplayLayout.Bands[0].Columns[0].MinWidth = minWidth;
      }
    }

    /// <summary>
    /// Edit is enabled whenever the control is not read-only. Add and Delete are off when it is
    /// read-only or the text is blank. Otherwise exactly one of them is on: Add when the text is
    /// not in the list yet, Delete when it is.
    /// </summary>
    private void myContextMenu_Popup(object sender, EventArgs e)
    {
      this.editMenuItem.Enabled = !this.ReadOnly;

      if( this.ReadOnly)
      {
        this.addMenuItem.Enabled = false;
        this.deleteMenuItem.Enabled = false;
      }
      else
      {
        if( this.myUltraCombo.Textbox == null || string.IsNullOrWhiteSpace( this.myUltraCombo.Textbox.Text ) )
        {
          this.addMenuItem.Enabled = false;
          this.deleteMenuItem.Enabled = false;
        }
        else
        {
          this.addMenuItem.Enabled = !ItemInList( this.myUltraCombo.Textbox.Text );
          this.deleteMenuItem.Enabled = !this.addMenuItem.Enabled;
        }
      }
    }

    /// <summary>
    /// Trims only the typed text, then compares it to column 0 of each row, ignoring case under the
    /// current culture. For example, " paris " matches a row "Paris", but it would not match a row
    /// stored as "Paris ".
    /// </summary>
    private bool ItemInList( string text )
    {
      IList dataSource = (IList) this.myUltraCombo.DataSource;
      string trimmedText = text.Trim();
      CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;

      foreach( DataRowView rowView in dataSource )
      {
        string value = (string) rowView.Row[0];

        if( compareInfo.Compare( value, trimmedText, CompareOptions.IgnoreCase ) == 0 )
          return true;
      }

      return false;
    }

    #region Properties

		/// <summary>
		/// The Description tells the user to choose Other for a custom list and then set ListName.
		/// </summary>
		[
		Browsable(true),
		Bindable(true),
		DefaultValue(CustomFieldviewListType.City),
		Description("Indicates the type of standard list you are using.  Select Other to use a " + 
		"custom list type and then set the ListName property with your custom list name."),
		]
		public CustomFieldviewListType ListType
		{  
			get
			{
				return _listType;
			}
			set
			{
				if( this._listType != value )
				{
					// _listType is assigned before ListName is set. The ListName setter then finds
					// the new enum name equal to its value, skips its enum search and leaves the
					// type as it is.
					_listType = value;
					// Convert.ToString gives the enum member's name, for example "ZipCode", and
					// that name becomes the list key.
					this.ListName = Convert.ToString(value, Formatter.CurrentCulture );
					this.OnListTypeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The Description calls ListName the key that identifies the list.
		/// </summary>
		[
		Browsable(true),
		Bindable(true),
		DefaultValue("City"),
		Description("The name of the list.  This should be used as the key value that you use to identify the type of list.")
		]
		public string ListName
		{  
			get
			{
				return _listName;
			}
			set
			{
				if( _listName != value )
				{
					// see if we're updating our list type
					string stringListType = Convert.ToString(_listType, Formatter.CurrentCulture);
					// A value matching an enum name, such as "County", sets ListType. That nested
					// call runs the whole ListName update first, then this call continues with the
					// same value.
					if( value != stringListType )
					{
						foreach( string name in System.Enum.GetNames(typeof(CustomFieldviewListType)) )
						{
							if( name == value )
								ListType = (CustomFieldviewListType) System.Enum.Parse(typeof(CustomFieldviewListType), name);
						}
					}
					// A value matching no enum name, such as "Vendors", sets ListType to Other.
					// That nested call briefly sets ListName to "Other" before this call stores
					// "Vendors".
					if( value != Convert.ToString(_listType, Formatter.CurrentCulture) )
						ListType = CustomFieldviewListType.Other;

					_listName = value;

					// The list is fetched here only when ZenlelixEnvironment.InVisualStudio is
					// false and no BeginInit is pending.
					if ( !ZenlelixEnvironment.InVisualStudio && this._doneInitializing == true )
					{
						myUltraCombo.DataSource = CustomFieldviewManager.Instance.GetList( _listName );
					}

					this.OnListNameChanged(EventArgs.Empty);
					// Runs last, so the display name follows the type that the steps above settled
					// on.
					SetListDisplayName();
				}
			}
		}

    /// <summary>
    /// The Description says this name appears in the maintenance dialog.
    /// </summary>
    [
    Browsable(true),
    Bindable(true),
    DefaultValue("City"),
    Description("The display name of the list.  This is the name that will appear the maintenance dialog.")
    ]
    public string ListDisplayName
    {
      get
      {
        return _listDisplayName;
      }
      set
      {
        if( _listDisplayName != value )
        {
          _listDisplayName = value;
          this.OnListDisplayNameChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Stored in the inner combo. While focus is inside the control, the setter updates the manager
    /// registration the same way OnEnter and OnLeave do.
    /// </summary>
    public bool ReadOnly
		{
			get
			{
				return this.myUltraCombo.ReadOnly;
			}
			set
			{
				this.myUltraCombo.ReadOnly = value;

        // If the control contains the focus, then we need to manage us being seen to the
        // manager....
        if( this.ContainsFocus )
        {
          // If we are set to be read-only, then we need to see if we are the currently registered
          // control....
          if( value )
          {
            CustomFieldviewManager manager = CustomFieldviewManager.Instance;

            if( manager.ActiveControlInternal == this )
              manager.ActiveControlInternal = null;
          }
          else
          {
            // If we are set to writeable, then we set ourself as the currently register control....
            CustomFieldviewManager.Instance.ActiveControlInternal = this;
          }
        }
			}
		}

		/// <summary>
		/// Passes straight through to the inner combo.
		/// </summary>
		public int MaxLength
		{
			get
			{
				return this.myUltraCombo.MaxLength;
			}
			set
			{
				this.myUltraCombo.MaxLength = value;
			}
		}

		/// <summary>
		/// The getter reads the combo's Text, but the setter writes the combo's Value.
		/// </summary>
		[
		Browsable(true),
		Bindable(true),
		DefaultValue("")
		]
    public override string Text
		{
			get
			{
				return this.myUltraCombo.Text;
			}
			set
			{
				this.myUltraCombo.Value = value;
			}
		}
		#endregion

    #region Events
    /// <summary>
    /// Raised once by the ListName setter for each call that changes the name.
    /// </summary>
    [
    Category("Property Changed"),
    Browsable(true),
    ]
    public event EventHandler ListNameChanged;

    [
    Category("Property Changed"),
    Browsable(true),
    ]
    public event EventHandler ListDisplayNameChanged;

    [
    Category("Property Changed"),
    Browsable(true),
    ]
    public event EventHandler ListTypeChanged;

    /// <summary>
    /// Declared here as well as on Control; OnTextChanged raises both.
    /// </summary>
    [
    Category("Property Changed"),
    Browsable(true),
    ]
    public event EventHandler TextChanged;
    #endregion

    #region ISmartControl Members

    /// <summary>
    /// Setting this also turns SupportInterface on.
    /// </summary>
    [
    Category("SmartControl"),
    Description("Tells us if common code should ignore manipulating this controls editable state."),
    DefaultValue(false),
    Browsable(true),
    MergableProperty(true)
    ]
    public bool IgnoreControl
    {
      get{ return _ignoreControl; }
      set
      {
        _ignoreControl = value;
        this.SupportInterface = true;
      }
    }
    /// <summary>
    /// Changes apply to Enabled through UpdateControlState unless IgnoreControl is set.
    /// </summary>
    [
    Category("SmartControl"),
    Description("Tells us if the view wants this control to be editable."),
    DefaultValue(false),
    Browsable(false),
    MergableProperty(true)
    ]
    public bool IsEditable
    {
      get{ return _isEditable; }
      set
      {
        _isEditable = value;
        if( !this.IgnoreControl )
          this.UpdateControlState();
      }
    }

    /// <summary>
    /// Unlike IsEditable, this setter updates the control state even when IgnoreControl is set, and
    /// it also turns SupportInterface on.
    /// </summary>
    [
    Category("SmartControl"),
    Description("Use this to disable the control even when the view is in edit/add mode."),
    DefaultValue(true),
    Browsable(true),
    MergableProperty(true)
    ]
    public bool IsChangeable
    {
      get{ return _isChangeable; }
      set
      {
        _isChangeable = value;
        this.SupportInterface = true;
        this.UpdateControlState();
      }
    }

    /// <summary>
    /// In this class only the IgnoreControl and IsChangeable setters assign this property.
    /// </summary>
    [
    Category("SmartControl"),
    Description("Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling."),
    DefaultValue(false),
    Browsable(true),
    MergableProperty(true)
    ]
    public bool SupportInterface { get; set; }
    
    [
    Category("SmartControl"),
    Description("Flag that determines if we cause the dirty flag to be set when our value is changed."),
    DefaultValue(true),
    Browsable(true),
    MergableProperty(true)
    ]
    public bool SetDirtyFlagOnValueChange
    {
      get{ return setDirtyFlagOnValueChange; }
      set{ setDirtyFlagOnValueChange = value; }
    }
    
    /// <summary>
    /// Visible is true only when both this flag and IsShownFramework are true.
    /// </summary>
    [
    Category("SmartControl"),
    Description("Use this to hide the control outside of the available services framework."),
    DefaultValue(true),
    Browsable(true),
    MergableProperty(true)
    ]
    public bool IsShown
    {
      get{ return _isShown; }
      set
      {
        _isShown = value;
        this.UpdateControlVisibility();
      }
    }
    [
    Category("SmartControl"),
    Description("Tells us if the available services framework wants this control to be visible."),
    DefaultValue(true),
    Browsable(false),
    MergableProperty(true)
    ]
    public bool IsShownFramework
    {
      get{ return _isShownFramework; }
      set
      {
        _isShownFramework = value;
        this.UpdateControlVisibility();
      }
    }

    private bool setDirtyFlagOnValueChange = true;
    private bool _isShown = true;
    private bool _isShownFramework = true;

    /// <summary>
    /// Enabled only when IsEditable and IsChangeable are both true. Enabling also clears ReadOnly,
    /// which registers the control with the manager if it holds focus; disabling leaves ReadOnly as
    /// it is.
    /// </summary>
    private void UpdateControlState()
    {
      this.Enabled = ( this.IsEditable && this.IsChangeable );
      if( this.Enabled )
        this.ReadOnly = false;
    }
    private void UpdateControlVisibility()
    {
      this.Visible = ( this.IsShown && this.IsShownFramework );
    }
    private bool _isChangeable = true;
    #endregion
  }
}

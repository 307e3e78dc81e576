/*
 * Builds the header strip for calendar screens: a title label, a right-aligned date-range label
 * painted with its own gradient, and an optional client panel holding a client search box and the
 * client's name. When the search box's key changes, a 500 ms timer is restarted. On its tick,
 * RefreshData copies the chosen client's description and id into the label and ClientId, and
 * ClientIdChanged is raised when the id differs. LoadByClientId takes the other path: it looks the
 * client up by id, fills in the key, id and name, and raises the event. PerformTranslation shows a
 * glossary-based placeholder until a client name is known.
 */
#region Namespace Imports

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarView {
  /// <summary>
  ///   Summary description for CalendarHeaderControl.
  /// </summary>
  public class CalendarHeaderControl : UserControl, ITranslator {
    #region Constructors and Destructor

    public CalendarHeaderControl() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Ok lets reset the background colors of the label.
      Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
      // The name label gets a vertical gradient from the system control colour at the top to white
      // at the bottom.
      appearance.BackColor = SystemColors.Control;
      appearance.BackColor2 = Color.White;
      appearance.BackGradientStyle = GradientStyle.Vertical;
      _clientNameLabel.Appearance = appearance;
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Raises the ClientIdChanged event
    /// </summary>
    /// <param name="e"> Event Args.</param>
    protected virtual void OnClientIdChanged( EventArgs e ) {
      if ( ClientIdChanged != null ) {
        ClientIdChanged( this, e );
      }
    }

    #endregion

    #region Events

    public event EventHandler ClientIdChanged;

    #endregion

    #region Properties

    /// <summary>
    ///   Gets the Text of the client name label.
    /// </summary>
    /// <value> The client name label text.</value>
    public string ClientNameLabelText {
      get {
        return _clientNameLabel.Text;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether a client is selected.
    /// </summary>
    public bool IsClientSelected {
      get {
        // A client counts as selected only when the key is a boxed int, so a null key or a key of
        // any other type means none.
        return _clientSearchTextBox.Key is int;
      }
    }

    public void LoadByClientId( string clientId ) {
      // A null or empty id is ignored: no query runs and no event is raised.
      if ( !string.IsNullOrEmpty( clientId ) ) {
        Expression expression = Entities.Client
          .DropAllBut( new[] {
            Fields.ClientKey,
            Fields.ClientId,
            Fields.Description
          } ).Restrict( Fields.ClientId == clientId );

        DataRow row = ServiceManager.CurrentDataService.QueryRow( expression );
        // When no client matches the id, the key, id, name and label all keep their previous
        // values.
        if ( row != null ) {
          // These fields are assigned directly rather than through the ClientId setter, so
          // ClientIdChanged fires even when the id is unchanged.
          _clientSearchTextBox.Key = row[ "client_KEY" ];
          _clientId = row[ "client_id" ].ToString();
          _clientName = row[ "description" ].ToString();
          _clientNameLabel.Text = _clientName;
          OnClientIdChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    ///   Gets and Sets Client Id on this control.
    /// </summary>
    public string ClientId {
      get {
        return _clientId;
      }
      // Null is rejected, and the event is raised only when the new id differs from the stored
      // one.
      private set {
        if ( value == null ) {
          throw new ArgumentNullException( "value" );
        }

        if ( _clientId != value ) {
          _clientId = value;
          OnClientIdChanged( EventArgs.Empty );
        }
      }
    }

    public override string Text {
      get {
        return _screenHeaderLabel.Text;
      }
      set {
        // The value is passed through a format string, so reading Text back returns the formatted
        // header, not the value that was set.
        _screenHeaderLabel.Text = StringFormatter.Format( ControlStrings.CalendarHeaderControl_Text, value );
      }
    }

    /// <summary>
    ///   Gets and Sets Client Dropdown Panel visibility.
    /// </summary>
    public bool ClientDropDownPanelVisible {
      get {
        return _clientDropDownPanel.Visible;
      }
      set {
        // Height is 25 when the client panel is hidden, which leaves just the 24-pixel top band,
        // and 60 when the panel is shown beneath it.
        Height = value ? 60 : 25;
        _clientDropDownPanel.Visible = value;
        _clientDropDownPanel.Enabled = value;
      }
    }

    /// <summary>
    ///   Gets and Sets the value of the Date Range text.
    /// </summary>
    public string DateRangeText {
      get {
        return _dateLabel.Text;
      }
      set {
        _dateLabel.Text = value;
      }
    }

    /// <summary>
    /// Starts empty rather than null, so ClientId never returns null.
    /// </summary>
    private string _clientId = string.Empty;

    #endregion

    #region Initialization

    private void Initialize() {
      // Description display is only switched on at run time, not inside the designer.
      if ( !DesignMode ) {
        _clientSearchTextBox.UseDescriptionForDisplayMember = true;
      }
    }

    public object GetClientKey {
      get {
        return _clientSearchTextBox.Key;
      }
    }

    #endregion

    #region Data Refresh

    public void RefreshData() {
      // Nothing happens while the client panel is hidden; a non-int key also leaves the previous
      // name and id in place.
      if ( !DesignMode && ClientDropDownPanelVisible ) {
        if ( _clientSearchTextBox.Key is int ) {
          _clientName = _clientSearchTextBox.Description;
          _clientNameLabel.Text = _clientName;
          ClientId = _clientSearchTextBox.Id;
        }
      }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    ///   Kick off a timer
    ///   WHEN we fire the timer event, we'll call RefreshData inside that
    /// </summary>
    /// <param name="sender"> </param>
    /// <param name="e"> </param>
    private void ClientSearchTextBoxKeyChanged( object sender, EventArgs e ) {
      // We stop the timer to not overwhelm our database
      _refreshDataTimer.Stop();
      // Every key change restarts the countdown, so a burst of changes leads to one refresh. For
      // example, three changes 100 ms apart give a single refresh 500 ms after the third.
      _refreshDataTimer.Interval = 500;
      _refreshDataTimer.Start();
    }

    #endregion

    #region Overridden Methods

    protected override void Dispose( bool disposing ) {
      // The components container owns the refresh timer, so disposing it also disposes the timer.
      if ( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Controls

    private OutlookNavPaneHeaderLabel _screenHeaderLabel;
    private Panel _panel1;
    private Panel _panel2;
    private Infragistics.Win.Misc.UltraLabel _clientNameLabel;
    private ClientSearchTextBox _clientSearchTextBox;
    private Panel _clientDropDownPanel;
    private Label _dateLabel;
    private Timer _refreshDataTimer;
    private IContainer components;
    private string _clientName;

    #region InitializeComponent

    /// <summary>
    /// The top panel docks to the top and holds the title label on the left with the date panel
    /// filling the rest. The client panel docks below it, and the search box's KeyChanged and the
    /// timer's Tick are wired here.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this._screenHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
      this._panel1 = new System.Windows.Forms.Panel();
      this._dateLabel = new System.Windows.Forms.Label();
      this._clientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
      this._clientNameLabel = new Infragistics.Win.Misc.UltraLabel();
      this._panel2 = new System.Windows.Forms.Panel();
      this._clientDropDownPanel = new System.Windows.Forms.Panel();
      this._refreshDataTimer = new System.Windows.Forms.Timer(this.components);
      this._panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).BeginInit();
      this._panel2.SuspendLayout();
      this._clientDropDownPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _screenHeaderLabel
      // 
      this._screenHeaderLabel.Dock = System.Windows.Forms.DockStyle.Left;
      this._screenHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._screenHeaderLabel.ForeColor = System.Drawing.Color.White;
      this._screenHeaderLabel.Location = new System.Drawing.Point(0, 0);
      this._screenHeaderLabel.MinimumSize = new System.Drawing.Size(264, 24);
      this._screenHeaderLabel.Name = "_screenHeaderLabel";
      this._screenHeaderLabel.Size = new System.Drawing.Size(380, 24);
      this._screenHeaderLabel.TabIndex = 0;
      // 
      // _panel1
      // 
      this._panel1.BackColor = System.Drawing.SystemColors.ControlDark;
      this._panel1.Controls.Add(this._dateLabel);
      this._panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this._panel1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._panel1.ForeColor = System.Drawing.Color.White;
      this._panel1.Location = new System.Drawing.Point(0, 0);
      this._panel1.Name = "_panel1";
      this._panel1.Size = new System.Drawing.Size(558, 24);
      this._panel1.TabIndex = 1;
      // 
      // _dateLabel
      // 
      this._dateLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this._dateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._dateLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
      this._dateLabel.ForeColor = System.Drawing.SystemColors.Window;
      this._dateLabel.Location = new System.Drawing.Point(0, 0);
      this._dateLabel.Name = "_dateLabel";
      this._dateLabel.Size = new System.Drawing.Size(558, 24);
      this._dateLabel.TabIndex = 1;
      this._dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this._dateLabel.Paint += new System.Windows.Forms.PaintEventHandler(this._dateLabel_Paint);
      // 
      // _clientSearchTextBox
      // 
      this._clientSearchTextBox.Location = new System.Drawing.Point(8, 2);
      this._clientSearchTextBox.Name = "_clientSearchTextBox";
      this._clientSearchTextBox.Size = new System.Drawing.Size(112, 21);
      this._clientSearchTextBox.TabIndex = 2;
      this._clientSearchTextBox.KeyChanged += new System.EventHandler(this.ClientSearchTextBoxKeyChanged);
      // 
      // _clientNameLabel
      // 
      this._clientNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._clientNameLabel.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._clientNameLabel.Location = new System.Drawing.Point(122, 0);
      this._clientNameLabel.Name = "_clientNameLabel";
      this._clientNameLabel.Size = new System.Drawing.Size(502, 24);
      this._clientNameLabel.TabIndex = 3;
      // 
      // _panel2
      // 
      this._panel2.Controls.Add(this._screenHeaderLabel);
      this._panel2.Controls.Add(this._panel1);
      this._panel2.Dock = System.Windows.Forms.DockStyle.Top;
      this._panel2.Location = new System.Drawing.Point(0, 0);
      this._panel2.Name = "_panel2";
      this._panel2.Size = new System.Drawing.Size(558, 24);
      this._panel2.TabIndex = 4;
      // 
      // _clientDropDownPanel
      // 
      this._clientDropDownPanel.Controls.Add(this._clientNameLabel);
      this._clientDropDownPanel.Controls.Add(this._clientSearchTextBox);
      this._clientDropDownPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this._clientDropDownPanel.Location = new System.Drawing.Point(0, 24);
      this._clientDropDownPanel.Name = "_clientDropDownPanel";
      this._clientDropDownPanel.Size = new System.Drawing.Size(558, 40);
      this._clientDropDownPanel.TabIndex = 5;
      // 
      // _refreshDataTimer
      // 
      this._refreshDataTimer.Tick += new System.EventHandler(this.TimerTick);
      // 
      // CalendarHeaderControl
      // 
      this.Controls.Add(this._clientDropDownPanel);
      this.Controls.Add(this._panel2);
      this.Name = "CalendarHeaderControl";
      this.Size = new System.Drawing.Size(558, 48);
      this.Load += new System.EventHandler(this.CalendarHeaderControl_Load);
      this._panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).EndInit();
      this._panel2.ResumeLayout(false);
      this._clientDropDownPanel.ResumeLayout(false);
      this._clientDropDownPanel.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    #endregion

    #region ITranslator Members

    public void PerformTranslation() {
      // With no client name yet, the label shows a formatted prompt built from the singular
      // glossary term for a client.
      if (string.IsNullOrEmpty(_clientName)) 
      {
        _clientNameLabel.Text = StringFormatter.Format( Strings.ClientCalendarScreen_HeaderLabel, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ClientEntity ).Singular );
      }
      else
      {
        _clientNameLabel.Text = _clientName;
      }
      _clientSearchTextBox.PerformTranslation();
    }

    /// <summary>
    /// Handles the Load event of the CalendarHeaderControl control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void CalendarHeaderControl_Load( object sender, EventArgs e ) {
      Initialize();
    }

    private void _dateLabel_Paint( object sender, PaintEventArgs e ) {
      // The gradient runs vertically from the label's top to its height. The fill covers the
      // control's full width and height, and the label clips it to its own area.
      using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(_dateLabel.Location, new Point(_dateLabel.Location.X, _dateLabel.Height), Infragistics.Win.Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight, Infragistics.Win.Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark) ) {
        e.Graphics.FillRectangle( backgroundBrush, 0, 0, Width, Height);
      }
      using (StringFormat format = new StringFormat() ){
        format.Alignment = StringAlignment.Far;
        format.LineAlignment = StringAlignment.Center;
        format.Trimming = StringTrimming.None;
        using( Brush brush = new SolidBrush(_dateLabel.ForeColor) ) {


            // The text is right-aligned and vertically centred, inset 4 pixels on each side
            // horizontally.
            e.Graphics.DrawString( _dateLabel.Text, _dateLabel.Font, brush, Rectangle.Inflate( _dateLabel.ClientRectangle, - 4, 0 ), format );
            }
      }
    }

    /// <summary>
    /// Stopping the timer first makes each debounce window produce one RefreshData call rather than
    /// a repeating one.
    /// </summary>
    private void TimerTick( object sender, EventArgs e ) {
      // Stop the Timer
      _refreshDataTimer.Stop();
      // Refresh Data
      RefreshData();
    }

    #endregion
  }
}

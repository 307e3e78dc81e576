/*
 * Shows a single borderless pop-up notification that slides up from the bottom right of the
 * primary screen's working area, waits, then slides down and closes. The static ShowToast
 * overloads store size and timing options in static fields. Under a lock on the type, they create
 * a window only while the static showing flag is false. The constructor computes the layout
 * rectangles and starts a timer whose ticks drive a small state machine: rise two pixels per tick,
 * wait the configured seconds, then sink and close. Mouse handlers hit-test screen copies of the
 * close and text rectangles to draw hover and pressed states, close the toast, or raise
 * TextClicked with the stored callback argument. Layout, colours and button flags are static, so
 * they are shared by all toasts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Carries the caller-supplied callback object from ShowToast to TextClicked subscribers when
    /// the message text is clicked.
    /// </summary>
    public class ToastSelectEventArgs : System.EventArgs
    {
        #region Members
        private readonly object _toastArgs;
        #endregion

        #region Public Properties
        public object ToastArgs { get { return _toastArgs; } }
        #endregion

        #region Constructor
        public ToastSelectEventArgs(object ToastArgs)
        {
            _toastArgs = ToastArgs;
        }
        #endregion
    }

    public class ToastWindow : Form
    {
        #region Members
        /// <summary>
        /// Win32 ShowWindow; the constructor calls it with SW_SHOWNOACTIVATE so the toast appears
        /// without taking focus from the active window.
        /// </summary>
        [DllImport("user32.dll")]
        protected static extern bool ShowWindow(IntPtr hWnd, // handle to window
                                                int flags); // window-position options

        /// <summary>
        /// Win32 SetWindowPos; used to place the window topmost at the bottom of the working area
        /// with zero height, again without activating it.
        /// </summary>
        [DllImport("user32.dll")]
        protected static extern bool SetWindowPos(IntPtr hWnd, // handle to window
                     int hWndInsertAfter, // placement-order handle
                     int X, // horizontal position
                     int Y, // vertical position
                     int cx, // width
                     int cy, // height
                     int uFlags);



        /// <summary>
        /// HWND_TOPMOST places the window above all non-topmost windows, SWP_NOACTIVATE leaves
        /// activation unchanged, and SW_SHOWNOACTIVATE shows the window without activating it.
        /// </summary>
        private static int HWND_TOPMOST = -1; private static int SWP_NOACTIVATE = 0x0010; private static int SW_SHOWNOACTIVATE = 4;
		

        /// <summary>
        /// Applied only when both gradient colours are still Color.Empty at construction.
        /// </summary>
        private static readonly Color DefaultTopGradientColor = Color.LightBlue;
        private static readonly Color DefaultBottomGradientColor = Color.WhiteSmoke;

        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
		
        /// <summary>
        /// Current animation phase; each timer tick reads it to choose the next step.
        /// </summary>
        private ToastState _toastState;
        /// <summary>
        /// Passed to TextClicked inside a ToastSelectEventArgs; ShowToast sets it only when a click
        /// handler is supplied.
        /// </summary>
        private object _callBackArgs;
        /// <summary>
        /// ShowToast creates a window only while this is false; the close paths in this class reset
        /// it.
        /// </summary>
        private static bool _isShowing = false;
        /// <summary>
        /// When true, DoToastDown does nothing, so the toast stays at full height until the close
        /// box, a text click or ForceClose closes it. It is static and is not reset, so it carries
        /// over to later toasts shown through overloads that don't set it.
        /// </summary>
        private static bool _manualCloseOnly = false;
        private readonly string _message;

        /// <summary>
        /// rClose, rText and rDisplay are client coordinates used for painting. The rGlob copies
        /// are offset to where the fully raised window sits on screen, so they can be tested
        /// against Cursor.Position. rScreen is the primary working area.
        /// </summary>
        private static Rectangle rClose, rText, rDisplay, rScreen, rGlobClose, rGlobText, rGlobDisplay;
        /// <summary>
        /// The static pressed and hot flags for the close box and the text drive both painting and
        /// click handling across mouse events.
        /// </summary>
        private static bool closePressed = false;
        private static bool textPressed = false;
        private static bool closeHot = false;
        private static bool textHot = false;
		
        /// <summary>
        /// Full target size, set by ShowToast before construction; the form's own Height animates
        /// from 0 up to ActualHeight.
        /// </summary>
        private static int ActualWidth = 0;
        private static int ActualHeight = 0;
        private static StringFormat StringFormat = null;
        private static Color PressedColor;
        private static Color TextColor;
        private static Color TopGradientColor;
        private static Color BottomGradientColor;
        private static Icon _icon = null; // Default is no image icon


        private static Font HoverFont = null;

        /// <summary>
        /// StartToastDown holds the toast up while this is set and the cursor is inside
        /// rGlobDisplay.
        /// </summary>
        private static bool WaitOnMouseOver = false;


        private static readonly int _defaultNumFinalPositionWaitSeconds = 7;
        /// <summary>
        /// Seconds the toast stays fully raised. The constructor replaces zero or less with the
        /// default, so passing 0 gives 7 seconds, which becomes a 7000 ms timer interval.
        /// </summary>
        private static int _numFinalPositionWaitSeconds = 0;

        /// <summary>
        /// The most recently created toast; the forceClose overload closes it before showing
        /// another.
        /// </summary>
        private static ToastWindow _currentToastWindow;

        /// <summary>
        /// timer1_Tick dispatches on these states: ToastUp grows the window, Visible waits, and
        /// ToastDown shrinks it and closes it.
        /// </summary>
        private enum ToastState
        {
            Nothing,
            ToastUp,
            Visible,
            ToastDown,
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised with the toast as sender and a ToastSelectEventArgs holding the callback
        /// argument. While it has no subscribers, the text neither highlights nor responds to
        /// clicks.
        /// </summary>
        public event ToastTargetClickHandler TextClicked;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Reachable only through ShowToast, which sets ActualWidth and ActualHeight before calling
        /// it; the layout below reads those statics.
        /// </summary>
        private ToastWindow(string message, int height, int width)
        {
            InitializeComponent();

            // ShowToast already holds this lock when it calls the constructor; Monitor locks are
            // re-entrant, so taking it again on the same thread succeeds.
            lock (typeof(ToastWindow))
            {
                _isShowing = true;
            }

            if (_numFinalPositionWaitSeconds <= 0)
                _numFinalPositionWaitSeconds = _defaultNumFinalPositionWaitSeconds;

            _message = message;

            this.Height = height;
            this.Width = width;

            // These styles, together with the empty OnPaintBackground, let OnPaint draw the whole
            // surface itself in one buffered pass.
            this.SetStyle(ControlStyles.UserMouse, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.BackColor = Color.SteelBlue;


            if (TopGradientColor == Color.Empty && BottomGradientColor == Color.Empty)
            {
                TopGradientColor = DefaultTopGradientColor;
                BottomGradientColor = DefaultBottomGradientColor;
            }
			
            // Starts fully collapsed at the bottom of the working area, 11 pixels in from the
            // right edge. For example, a working area 1920 wide and a width of 250 give Left =
            // 1920 - 250 - 11 = 1659.
            Width = ActualWidth;
            rScreen = Screen.GetWorkingArea(Screen.PrimaryScreen.Bounds);
            Height = 0;
            Top = rScreen.Bottom;
            Left = rScreen.Width - Width - 11;
            PressedColor = Color.Gray;	
            TextColor = SystemColors.ControlText;

            WaitOnMouseOver = true;

            // The string format and the underlined hover font are built once and kept statically
            // for all later toasts; the hover font is derived from the first toast's Font.
            if (null == StringFormat)
            {
                StringFormat = new StringFormat();
                StringFormat.Alignment = StringAlignment.Near;
                StringFormat.LineAlignment = StringAlignment.Near;
                StringFormat.Trimming = StringTrimming.EllipsisWord;
            }

            if (null == HoverFont)
                HoverFont = new Font(Font, Font.Style | FontStyle.Underline);

            rScreen = Screen.GetWorkingArea(Screen.PrimaryScreen.Bounds);
			
            // For a 250×130 toast, the close box sits at (229,10) with size 13 and its bottom at
            // 23. growY is 24, so the text area is (50,23), 175 wide and 130 - 36 = 94 high.
            rDisplay = new Rectangle(0, 0, Width, ActualHeight);
            rClose = new Rectangle(Width - 21, 10, 13, 13);
			
            int growY = rClose.Bottom + 1;
            rText = new Rectangle(50, rClose.Bottom, ActualWidth - 75, ActualHeight - (int)(growY * 1.5));

            // The offset by Left and by the working-area bottom minus ActualHeight gives the
            // screen position of each rectangle once the toast is fully raised. Hit tests use
            // these positions even while the toast is still sliding.
            rGlobClose = rClose;
            rGlobClose.Offset(Left, rScreen.Bottom - ActualHeight);
            rGlobText = rText;
            rGlobText.Offset(Left, rScreen.Bottom - ActualHeight);
            rGlobDisplay = rDisplay;
            rGlobDisplay.Offset(Left, rScreen.Bottom - ActualHeight);

            rGlobClose = rClose;
            rGlobClose.Offset(Left, rScreen.Bottom - ActualHeight);
            rGlobDisplay = rDisplay;
            rGlobDisplay.Offset(Left, rScreen.Bottom - ActualHeight);
			
            // ShowWindow with SW_SHOWNOACTIVATE and SetWindowPos with SWP_NOACTIVATE make the
            // toast visible and topmost at zero height without taking focus.
            ShowWindow(Handle, SW_SHOWNOACTIVATE);
            SetWindowPos(Handle,
            HWND_TOPMOST,
            rScreen.Width - ActualWidth - 11,
            rScreen.Bottom,
            ActualWidth,
            0,
            SWP_NOACTIVATE);
			
            // The timer starts at the 1 ms interval set in InitializeComponent, so each tick is
            // one 2-pixel step.
            _toastState = ToastState.ToastUp;
            timer1.Enabled = true;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// While another toast is showing, the request is dropped, not queued. The size is stored
        /// in the statics before the constructor reads it.
        /// </summary>
        public static void ShowToast(string msg, ToastTargetClickHandler toastClickHandler, object callBackArgs, int height, int width)
        {
            lock (typeof(ToastWindow))
            {
                if (!_isShowing)
                {
                    ActualWidth = width;
                    ActualHeight = height;
                    _currentToastWindow = new ToastWindow(msg, height, width);

                    // The callback argument is stored only together with a handler; without a
                    // handler the text is not interactive.
                    if (null != toastClickHandler)
                    {
                        _currentToastWindow.TextClicked += toastClickHandler;
                        _currentToastWindow._callBackArgs = callBackArgs;
                    }
                }
            }
        }

        /// <summary>
        /// These options are written to shared statics before ShowToast checks the showing flag.
        /// They therefore take effect even when this request is dropped, including on a toast
        /// already on screen.
        /// </summary>
        public static void ShowToast(string msg,
                                    ToastTargetClickHandler toastClickHandler,
                                    object callBackArgs,
                                    int height,
                                    int width,
                                    int numFinalPositionWaitSeconds,
                                    bool manualCloseOnly)
        {
            _manualCloseOnly = manualCloseOnly;

            _numFinalPositionWaitSeconds = numFinalPositionWaitSeconds;

            ShowToast(msg, toastClickHandler, callBackArgs, height, width);
        }

        /// <summary>
        /// Switches to manual-close mode, then collapses and closes the current toast, which clears
        /// the showing flag so the new toast can be created.
        /// </summary>
        public static void ShowToast(string msg,
                                     ToastTargetClickHandler toastClickHandler,
                                     object callBackArgs,
                                     int height,
                                     int width,
                                     bool forceClose)
        {
            _manualCloseOnly = true;
            if (null != _currentToastWindow)
                _currentToastWindow.ForceClose();

            ShowToast(msg, toastClickHandler, callBackArgs, height, width);
        }


        public static void ShowToast(string msg,
                                    ToastTargetClickHandler toastClickHandler,
                                    object callBackArgs,
                                    int height,
                                    int width,
                                    int numFinalPositionWaitSeconds)
        {
            _numFinalPositionWaitSeconds = numFinalPositionWaitSeconds;

            ShowToast(msg, toastClickHandler, callBackArgs, height, width);
        }

        /// <summary>
        /// A toast without a click handler; only the close box or the timeout dismisses it.
        /// </summary>
        public static void ShowToast(string msg, int height, int width)
        {
            ShowToast(msg, null, null, height, width);
        }

        public static bool IsShowing
        {
            get { return _isShowing; }
        }

        /// <summary>
        /// Get/set the Icon displayed on Toast window
        /// </summary>
        public static Icon ToastIcon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Passing Color.Empty for both colours makes the next toast fall back to the default
        /// gradient.
        /// </summary>
        public static void SetColors(Color topGradientColor, Color bottomGradientColor)
        {
            TopGradientColor = topGradientColor;
            BottomGradientColor = bottomGradientColor;
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// Tests Cursor.Position against the screen rectangles rather than e.Location. The text
        /// responds to presses only when TextClicked has subscribers.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (rGlobClose.Contains(Cursor.Position))
                {
                    closePressed = true;
                    Invalidate();
                }
                else if (rGlobText.Contains(Cursor.Position) && null != TextClicked)
                {
                    textPressed = true;
                    Invalidate();
                }
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// An action runs only when the button is released inside the same area that was pressed;
        /// releasing elsewhere just clears the pressed look. A text click raises TextClicked before
        /// the toast closes.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (closePressed)
                {
                    Cursor = Cursors.Default;
                    closePressed = false;
                    Invalidate();
                    if (rGlobClose.Contains(Cursor.Position))
                    {
                        _isShowing = false;
                        Close();
                    }
                }
                else if (textPressed && TextClicked != null)
                {
                    Cursor = Cursors.Default;
                    textPressed = false;
                    textHot = false;
                    Invalidate();
                    if (rGlobText.Contains(Cursor.Position))
                    {
                        if (null != TextClicked)
                        {
                            TextClicked(this, new ToastSelectEventArgs(_callBackArgs));
                            _isShowing = false;
                        }
                        Close();
                    }
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The text wins unless the close box is pressed, then the close box wins unless the text
        /// is pressed. Leaving both clears the hot state only when nothing is pressed, so the
        /// pressed look stays while dragging.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (rGlobText.Contains(Cursor.Position) && !closePressed && null != TextClicked)
            {
                Cursor = Cursors.Hand;
                textHot = true;
                closeHot = false;
                Invalidate();
            }
            else if (rGlobClose.Contains(Cursor.Position) && !textPressed)
            {
                Cursor = Cursors.Hand;
                closeHot = true;
                textHot = false;
                Invalidate();
            }
            else if (textHot || closeHot)
            {
                if (!textPressed && !closePressed)
                {
                    Cursor = Cursors.Default;
                    textHot = false;
                    closeHot = false;
                    Invalidate();
                }
            }
            
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Kept empty so the background is not erased; OnPaint covers rDisplay with the gradient.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Paints the gradient first, then the border, close box and icon, and the text last so it
        /// is drawn on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var linearGradientBrush =
                new LinearGradientBrush(rDisplay, TopGradientColor, BottomGradientColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(linearGradientBrush, rDisplay);
            }
            DrawBorder(e.Graphics);
            DrawCloseButton(e.Graphics);
            DrawIcon(e.Graphics);

            Font font;
            if (textHot)
                font = HoverFont;
            else
                font = Font;

            Color tColor;
            if (textPressed)
                tColor = PressedColor;
            else
                tColor = TextColor;

            using (var solidBrush = new SolidBrush(tColor))
            {
                e.Graphics.DrawString(_message, font, solidBrush, rText, StringFormat);
            }
        }

        /// <summary>
        /// Moving the mouse onto a sinking toast switches it back to rising.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (_toastState == ToastState.ToastDown)
			{
                StartToastUp();
            }
            base.OnMouseEnter(e);
        }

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
        #endregion

        #region Private Methods
        /// <summary>
        /// timer1 is created with components as its container, so Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            //
            // timer1
            //
            timer1.Interval = 1;
            timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // ToastWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(248, 130);
            this.Name = "ToastWindow";
        }

        /// <summary>
        /// Uses the same close sequence as the other close paths: clear the showing flag under the
        /// type lock, then close.
        /// </summary>
        private void _closeButton_Click(object sender, EventArgs e)
        {

            lock (typeof(ToastWindow))
            {
                _isShowing = false;
            }
            Close();

        }

        /// <summary>
        /// In the Visible state, a tick comes once per wait period, and each tick retries
        /// StartToastDown.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            switch(_toastState)
            {
                case ToastState.ToastUp:
                    DoToastUp();
                    break;

                case ToastState.Visible:
                    StartToastDown();
                    break;

                case ToastState.ToastDown:
                    DoToastDown();
                    break;
            }
        }

        protected virtual void DrawBorder(Graphics fx)
        {
            fx.DrawRectangle(Pens.Black, 0, 0, Width - 1, ActualHeight);
        }

        /// <summary>
        /// Draws the icon at its own size, 10 pixels from the left, aligned with the top of the
        /// text area.
        /// </summary>
        protected virtual void DrawIcon(Graphics g)
        {
            if (null != _icon)
            {
                g.DrawIconUnstretched(_icon, new Rectangle(rDisplay.X + 10, rText.Y, _icon.Width, _icon.Height));
            }
        }

        /// <summary>
        /// Always drawn in the Normal state; the pressed and hot flags do not change the close
        /// box's look.
        /// </summary>
        protected virtual void DrawCloseButton(Graphics g)
        {
            ButtonState status = ButtonState.Normal;
            ControlPaint.DrawCaptionButton(g, rClose, CaptionButton.Close, status);
        }

        /// <summary>
        /// Each tick moves the window up and grows it by 2 pixels. When the next step would reach
        /// the target top (working-area height minus ActualHeight), it snaps to full height. It
        /// then sets the timer to the wait period, for example 7 seconds as 7000 ms.
        /// </summary>
        protected virtual void DoToastUp()
        {
            if (this.Top - 2 <= (rScreen.Height - ActualHeight))
            {
                this.Top = rScreen.Height - ActualHeight;
                this.Height = ActualHeight;
                this._toastState = ToastState.Visible;
                timer1.Interval = (_numFinalPositionWaitSeconds > 0 ? _numFinalPositionWaitSeconds : _defaultNumFinalPositionWaitSeconds) * 1000;
            }
            else
            {
                this.Top -= 2;
                this.Height += 2;
            }
        }

        /// <summary>
        /// Collapses the window synchronously in 2-pixel steps without the timer, then clears the
        /// showing flag and closes.
        /// </summary>
        private void ForceClose()
        {
            timer1.Enabled = false;
            while (Top < rScreen.Height)
            {
                Top += 2;
                Height -= 2;
            }
            lock (typeof(ToastWindow))
            {
                _isShowing = false;
            }

            Close();
        }

        protected virtual void StartToastUp()
        {
            this._toastState = ToastState.ToastUp;
        }

        /// <summary>
        /// Held back while WaitOnMouseOver is set and the cursor is inside the raised toast; the
        /// next Visible tick tries again. Once sinking starts, the interval drops to 1 ms and the
        /// first step runs immediately.
        /// </summary>
        protected virtual void StartToastDown()
        {
            if (false == WaitOnMouseOver || false == rGlobDisplay.Contains(Cursor.Position))
            {
                this._toastState = ToastState.ToastDown;
                timer1.Interval = 1;
                DoToastDown();
            }
        }
		
        /// <summary>
        /// In manual-close mode this does nothing and the toast stays put. Otherwise it closes once
        /// its top reaches the working-area height; with ActualHeight 130 that takes 65 ticks.
        /// </summary>
        protected virtual void DoToastDown()
        {
            if (!_manualCloseOnly)
            {
                this.Top += 2;
                this.Height -= 2;
                if (this.Top >= rScreen.Height)
                {
                    lock (typeof(ToastWindow))
                    {
                        _isShowing = false;
                    }

                    Close();
                }
            }
        }
        #endregion
    }
}

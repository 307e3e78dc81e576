/*
 * Combines a drop-arrow button with either a text button or a label filling the rest, and shows a
 * context menu built from the Items strings. Picking a menu item sets SelectedIndex, which sets
 * Text, which refreshes the caption; Style decides whether the caption is a button that raises
 * Click or a label. Before each popup, InitializeContextMenu subscribers may edit the menu. The
 * constructor builds the child controls before ResetItems and ResetStyle because both setters use
 * them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// A special button that masquerades as a label or shows a context menu on clicking the arrow.
    /// </summary>
    [DefaultEvent("TextChanged")]
    public class ContextMenuButton : UserControl
    {
        private ContextMenuButtonStyle _style;
        private String[] _items;
        private readonly EventHandler _itemClickHandler;
        private Button dropButton;
        private Button textButton;
        private Label textLabel;
        private ContextMenu contextMenu;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Makes a second Dispose call return early.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Never negative, but may point past the end of _items, in which case the caption is
        /// empty.
        /// </summary>
        private int _selectedIndex = 0;
        private bool _useDefaultClickHandler = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        [SuppressMessage ("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ContextMenuButton ()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent ();
            _itemClickHandler = item_Click;
            ResetItems();
            ResetStyle ();
        }

        /// <summary>
        /// Occurs before the context menu is shown.
        /// </summary>
        [Browsable (true)]
        [Category ("Action")]
        public event InitializeContextMenuEventHandler InitializeContextMenu;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                dropButton.Click -= dropButton_Click;
                textButton.Click -= textButton_Click;
                if (components != null)
				{
					components.Dispose();
				}
            }
            _disposed = true;
            base.Dispose( disposing );
        }

        #region Properties

        [Browsable (true)]
        [Category("Property Changed")]
        public event EventHandler TextChanged;

        /// <summary>
        /// Gets or sets the text associated with the label.
        /// </summary>
        [Browsable (true)]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Visible)]
        public override String Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                UpdateLabelText();
            }
        }

        protected override void OnLayout (LayoutEventArgs levent)
        {
            // The drop button is square up to 24 pixels: at 100 x 23 it is 23 wide, and a control
            // only 18 wide gives 18.
            dropButton.Width = Math.Min (Math.Min (Height, Width), 24);
            base.OnLayout (levent);
        }

        protected override void OnTextChanged (EventArgs e)
        {
            base.OnTextChanged (e);
            // This class declares its own TextChanged, hiding the inherited one, so this override
            // raises both the inherited event and the local one.
            if (TextChanged != null)
                TextChanged (this, e);
        }

        protected virtual void OnInitializeContextMenu(InitializeContextMenuEventArgs e)
        {
            if (InitializeContextMenu != null)
                InitializeContextMenu(this, e);
        }

        protected void PopUp(Button button)
        {
            // Subscribers run first so any items they add or replace also receive the default
            // handler below.
            OnInitializeContextMenu(new InitializeContextMenuEventArgs(contextMenu));
            if (UseDefaultClickHandler)
            {
                foreach (MenuItem menuItem in contextMenu.MenuItems)
                {
                    // Removing before adding keeps exactly one subscription per item across
                    // repeated popups.
                    menuItem.Click -= _itemClickHandler;
                    menuItem.Click += _itemClickHandler;
                }
            }
            // An empty menu is not shown; otherwise it opens at the bottom-left corner of the
            // clicked button.
            if (contextMenu.MenuItems.Count > 0)
                contextMenu.Show(button, new Point(0, button.Height));
        }

        protected void UpdateLabelText()
        {
            // In Action style the caption gets ControlStrings.FilterSingleLine_ElipseButton
            // appended; the label always mirrors the button text.
            if (_style == ContextMenuButtonStyle.Action)
                textButton.Text = Text + ControlStrings.FilterSingleLine_ElipseButton;
            else
                textButton.Text = Text;
            textLabel.Text = textButton.Text;
        }
        #endregion

        /// <summary>
        /// Gets or sets the items shown in the context menu.
        /// </summary>
        [Browsable (true)]
        public String[] Items
        {
            get { return _items; }
            set
            {
                // The old items are copied to a list before Clear so they can still be detached
                // and disposed afterwards.
                var items = contextMenu.MenuItems.Cast<MenuItem> ().ToList ();
                contextMenu.MenuItems.Clear ();
                foreach (MenuItem item in items)
                {
                    item.Click -= _itemClickHandler;
                    item.Dispose ();
                }


                if (value != null)
                    _items = value;
                else
                    _items = new string[]{};

                var menuItems = new MenuItem[_items.Length];
                for (var i = 0; i < _items.Length; i++)
                    menuItems[i] = new MenuItem (_items[i]);

                contextMenu.MenuItems.AddRange(menuItems);

                // An out-of-range index is reset to 0, whose setter already updates Text;
                // otherwise Text is refreshed directly. Example: new items {A, B} with
                // SelectedIndex 3 give index 0 and Text A; an empty array gives index 0 and empty
                // Text.
                if (_items.Length <= SelectedIndex)
                    SelectedIndex = 0;
                else
                    UpdateText ();
            }
        }

        private void UpdateText ()
        {
            Text = _items.Length > SelectedIndex ? _items [SelectedIndex] : string.Empty;
        }

        [Browsable (true)]
        [DefaultValue (0)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Negative values clamp to 0 with no upper bound: -5 becomes 0, and 7 on a
                // two-item list gives empty Text.
                _selectedIndex = Math.Max(value, 0);
                UpdateText ();
            }
        }

        [Browsable (true)]
        [DefaultValue (true)]
        public bool UseDefaultClickHandler
        {
            get { return _useDefaultClickHandler; }
            set { _useDefaultClickHandler = value; }
        }

        /// <summary>
        /// Gets or sets the labelStyle for rendering the label.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ContextMenuButtonStyle.Action)]
        public ContextMenuButtonStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                // Label style shows only the label and makes the drop button the tab stop; Action
                // style shows the text button and makes it the tab stop instead.
                textLabel.Visible = _style == ContextMenuButtonStyle.Label;

                textButton.Visible = _style == ContextMenuButtonStyle.Action;
                textButton.TabStop = _style == ContextMenuButtonStyle.Action;

                dropButton.TabStop = _style != ContextMenuButtonStyle.Action;
                UpdateLabelText();
            }
        }

        [Browsable(true)]
        [DefaultValue(DockStyle.Right)]
        public DockStyle DropButtonDockStyle
        {
            get { return dropButton.Dock; }
            set { dropButton.Dock = value; }
        }

        [Browsable(true)]
        public Padding TextLabelPadding
        {
            get { return textLabel.Padding; }
            set { textLabel.Padding = value; }
        }

        #region DesignerSerializationVisibility manager methods
        /// <summary>
        /// Resets the items to the default.
        /// </summary>
        public void ResetItems ()
        {
            Items = new String[0];
        }

        /// <summary>
        /// Resets the style to the default.
        /// </summary>
        public void ResetStyle ()
        {
            Style = ContextMenuButtonStyle.Action;
        }
        #endregion

        /// <summary>
        /// dropButton is added last, so docking gives it its right-hand strip before the two Fill
        /// controls share the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.dropButton = new System.Windows.Forms.Button();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.textButton = new System.Windows.Forms.Button();
            this.textLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();

            //
            // dropButton
            //
            this.dropButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dropButton.Font = new System.Drawing.Font("Marlett", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dropButton.Location = new System.Drawing.Point(76, 0);
            this.dropButton.Name = "dropButton";
            this.dropButton.Size = new System.Drawing.Size(24, 23);
            this.dropButton.TabIndex = 5;
            this.dropButton.Text = "6";
            this.dropButton.Click += new System.EventHandler(this.dropButton_Click);
            //
            // textButton
            //
            this.textButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.textButton.Location = new System.Drawing.Point(0, 0);
            this.textButton.Name = "textButton";
            this.textButton.Size = new System.Drawing.Size(76, 23);
            this.textButton.TabIndex = 4;
            this.textButton.Text = "";
            this.textButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textButton.Click += new System.EventHandler(this.textButton_Click);
            //
            // textLabel
            //
            this.textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLabel.Location = new System.Drawing.Point(0, 0);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(76, 23);
            this.textLabel.TabIndex = 6;
            this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // ContextMenuButton
            //
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.textButton);
            this.Controls.Add(this.dropButton);
            this.Name = "ContextMenuButton";
            this.Size = new System.Drawing.Size(100, 23);
            this.ResumeLayout(false);
        }

        private void dropButton_Click(object sender, System.EventArgs e)
        {
            PopUp((Button)sender);
        }

        private void item_Click(object sender, EventArgs e)
        {
            // MenuItem.Index is the position in the menu, so it matches _items only while the menu
            // entries follow the Items order.
            SelectedIndex = ((MenuItem) sender).Index;
        }

        private void textButton_Click(object sender, System.EventArgs e)
        {
            // In Action style a click on the caption raises this control's Click; otherwise it
            // opens the menu under the caption.
            if (_style == ContextMenuButtonStyle.Action)
                this.OnClick(EventArgs.Empty);
            else
                PopUp((Button)sender);
        }
    }
}

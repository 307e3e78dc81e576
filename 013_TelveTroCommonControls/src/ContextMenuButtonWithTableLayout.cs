/*
 * Shows the selected item's text beside a drop button. The button opens a ContextMenu built from
 * Items, and choosing an entry sets Index. Text, Index and Items stay in step: setting Index shows
 * that item's text, and setting Text to an item's text selects that item. Style decides whether
 * the text appears as a button or a label, which font and colour it uses, and what a click on it
 * does. InitializeContextMenu is raised before every popup, and a menu left empty is not shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// A context menu button laid out in a table, so that it can size itself to its text: the
    /// text part (a label, a link or a button, by style) and the drop button sit in their own
    /// cells. The selected menu item is addressed by Index.
    /// </summary>
    [DefaultEvent("TextChanged")]
    public class ContextMenuButtonWithTableLayout : UserControl
    {
        private ContextMenuButtonStyle _style;
        /// <summary>
        /// Starts empty rather than null, and the Items setter keeps it non-null, so IndexOf and
        /// Length never meet null.
        /// </summary>
        private String[] _items = new String[0];
        private int _index;
        /// <summary>
        /// One delegate is shared by every menu item. The Items setter adds it to new items and
        /// removes it from old ones.
        /// </summary>
        private readonly EventHandler _itemClickHandler;
        private TableLayoutPanel _tableLayoutPanel;
        private Button _dropButton;
        private Button _textButton;
        private Label _textLabel;
        private ContextMenu _contextMenu;
        private DockStyle _dropButtonDockStyle = DockStyle.Right;

        public ContextMenuButtonWithTableLayout()
        {
            InitializeComponent();
            _itemClickHandler = item_Click;
            // Must follow InitializeComponent, because the Style setter touches the text button,
            // the label and the drop button.
            Style = ContextMenuButtonStyle.Action;
        }

        /// <summary>
        /// Occurs before the context menu is shown.
        /// </summary>
        [Browsable(true)]
        [Category("Action")]
        public event InitializeContextMenuEventHandler InitializeContextMenu;

        /// <summary>
        /// Gets or sets the text shown; the menu item with this text becomes the selected one.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override String Text
        {
            get { return base.Text; }
            set
            {
                // Text that matches no item keeps the old index. For example, with Items {"A","B"}
                // and Index 1, setting Text to "Z" shows "Z" while Index stays 1. When items
                // repeat, the first match is chosen.
                int i = Array.IndexOf(_items, value);
                if (i >= 0)
                    _index = i;
                base.Text = value;
                UpdateLabelText();
            }
        }

        /// <summary>
        /// Gets or sets the items shown in the context menu.
        /// </summary>
        [Browsable(true)]
        public String[] Items
        {
            get { return _items; }
            set
            {
                // The loop walks a copy, so the menu's collection can change while its items are
                // disposed.
                foreach (MenuItem item in _contextMenu.MenuItems.Cast<MenuItem>().ToList())
                {
                    item.Click -= _itemClickHandler;
                    item.Dispose();
                }
                _contextMenu.MenuItems.Clear();

                // Setting Items to null leaves the menu empty.
                _items = value ?? new String[0];
                foreach (String item in _items)
                {
                    MenuItem menuItem = new MenuItem(item);
                    menuItem.Click += _itemClickHandler;
                    _contextMenu.MenuItems.Add(menuItem);
                }

                // The index is kept while it is still in range.
                SetIndexCore(_index < _items.Length ? _index : 0);
            }
        }

        /// <summary>
        /// Gets or sets the position of the selected item in Items.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get { return _index; }
            set { SetIndexCore(value); }
        }

        /// <summary>
        /// Selects the item at <paramref name="index"/> and shows its text; an index outside Items
        /// gives empty text.
        /// </summary>
        public void SetIndexCore(int index)
        {
            // A negative index becomes 0. An index past the end keeps its value but shows empty
            // text. For example, Index 5 on {"A","B"} gives empty text, and Index still returns 5.
            _index = Math.Max(index, 0);
            Text = _index < _items.Length ? _items[_index] : string.Empty;
        }

        /// <summary>
        /// Makes the control at least wide enough to show the widest of <paramref name="items"/>
        /// in bold (the style used to mark a primary item) beside the drop button.
        /// </summary>
        public void SetMinimumSize(IEnumerable<string> items)
        {
            int width = 0;
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                foreach (string item in items ?? Enumerable.Empty<string>())
                    width = Math.Max(width, TextRenderer.MeasureText(item ?? string.Empty, bold).Width);
            }
            // For example, if the widest bold item is 80 pixels and all paddings and margins are
            // 0, the result is 80. A visible drop button 22 pixels wide makes it 102.
            width += _textLabel.Padding.Horizontal + _textLabel.Margin.Horizontal + Padding.Horizontal;
            if (_dropButton.Visible)
                width += _dropButton.Width + _dropButton.Margin.Horizontal;
            // Only the width changes; the current minimum height is kept.
            MinimumSize = new Size(width, MinimumSize.Height);
        }

        [Browsable(true)]
        [DefaultValue(ContextMenuButtonStyle.Action)]
        public ContextMenuButtonStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                // In Action and ActionCenter the text is shown as a button and the label is
                // hidden.
                bool isButton = _style == ContextMenuButtonStyle.Action || _style == ContextMenuButtonStyle.ActionCenter;
                // ButtonOnly and DropDown show neither text control, only the drop button.
                bool hasText = _style != ContextMenuButtonStyle.ButtonOnly && _style != ContextMenuButtonStyle.DropDown;

                _textButton.Visible = isButton;
                _textButton.TabStop = isButton;
                _textButton.TextAlign = _style == ContextMenuButtonStyle.ActionCenter ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
                _textLabel.Visible = hasText && !isButton;
                // Exactly one part takes tab focus: the text button in button styles, and the drop
                // button otherwise.
                _dropButton.TabStop = !isButton;

                _textLabel.Font = _style == ContextMenuButtonStyle.Bold ? new Font(Font, FontStyle.Bold) : Font;
                _textLabel.ForeColor = _style == ContextMenuButtonStyle.Link ? SystemColors.HotTrack : ForeColor;
                _textLabel.Cursor = _style == ContextMenuButtonStyle.Link ? Cursors.Hand : Cursors.Default;
                // In Link style this underlined font replaces the font chosen above.
                if (_style == ContextMenuButtonStyle.Link)
                    _textLabel.Font = new Font(Font, FontStyle.Underline);
                UpdateLabelText();
            }
        }

        /// <summary>
        /// Where the drop button sits: Left puts it before the text, anything else after it.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(DockStyle.Right)]
        public DockStyle DropButtonDockStyle
        {
            get { return _dropButtonDockStyle; }
            set
            {
                _dropButtonDockStyle = value;
                // Column 1 holds the text and takes the remaining width. The drop button goes in
                // column 0 or column 2.
                _tableLayoutPanel.SetColumn(_dropButton, value == DockStyle.Left ? 0 : 2);
            }
        }

        [Browsable(true)]
        public Padding TextLabelPadding
        {
            get { return _textLabel.Padding; }
            set { _textLabel.Padding = value; }
        }

        /// <summary>
        /// The null check lets this run only once InitializeComponent has created the label.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The bold and link fonts are derived from the control's font.
            if (_textLabel != null)
                Style = _style;
        }

        protected virtual void OnInitializeContextMenu(InitializeContextMenuEventArgs e)
        {
            if (InitializeContextMenu != null)
                InitializeContextMenu(this, e);
        }

        private void PopUp(Control control)
        {
            // The event is raised before each popup, so handlers can fill or change the menu. If
            // the menu is still empty afterwards, nothing is shown.
            OnInitializeContextMenu(new InitializeContextMenuEventArgs(_contextMenu));
            // The menu opens below the control, at its left edge.
            if (_contextMenu.MenuItems.Count > 0)
                _contextMenu.Show(control, new Point(0, control.Height));
        }

        private void UpdateLabelText()
        {
            // The ellipsis string is added to the button's text only. Text itself is unchanged.
            if (_style == ContextMenuButtonStyle.Action)
                _textButton.Text = Text + ControlStrings.FilterSingleLine_ElipseButton;
            else
                _textButton.Text = Text;
            _textLabel.Text = Text;
        }

        private void item_Click(object sender, EventArgs e)
        {
            // A menu item's position matches its position in Items, because the Items setter adds
            // the entries in that order.
            SetIndexCore(((MenuItem)sender).Index);
        }

        private void dropButton_Click(object sender, EventArgs e)
        {
            PopUp(this);
        }

        private void text_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while the control is disabled.
            if (!Enabled)
                return;
            switch (_style)
            {
                // The control's own Click event is raised, so handlers attached to this control
                // run. The drop button still opens the menu.
                case ContextMenuButtonStyle.Action:
                    OnClick(EventArgs.Empty);
                    break;
                case ContextMenuButtonStyle.Spinner:
                    // A spinner steps to the next item, wrapping round at the end.
                    if (_items.Length > 0)
                        SetIndexCore((_index + 1) % _items.Length);
                    break;
                // Every other style opens the menu when the text is clicked.
                default:
                    PopUp(this);
                    break;
            }
        }

        /// <summary>
        /// Builds a three-column table. The text button and the label share column 1, and Style
        /// keeps at most one of them visible. The drop button starts in column 2, and column 0
        /// stays empty unless DropButtonDockStyle is Left.
        /// </summary>
        private void InitializeComponent()
        {
            _tableLayoutPanel = new TableLayoutPanel();
            _dropButton = new Button();
            _textButton = new Button();
            _textLabel = new Label();
            _contextMenu = new ContextMenu();
            _tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // _tableLayoutPanel
            //
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel.ColumnCount = 3;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _tableLayoutPanel.RowCount = 1;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Margin = new Padding(0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Controls.Add(_textButton, 1, 0);
            _tableLayoutPanel.Controls.Add(_textLabel, 1, 0);
            _tableLayoutPanel.Controls.Add(_dropButton, 2, 0);
            //
            // _dropButton
            //
            _dropButton.FlatStyle = FlatStyle.System;
            _dropButton.Font = new Font("Marlett", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            _dropButton.Margin = new Padding(0);
            _dropButton.Name = "_dropButton";
            _dropButton.Size = new Size(22, 22);
            _dropButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            _dropButton.TabIndex = 2;
            _dropButton.Text = "6";
            _dropButton.Click += dropButton_Click;
            //
            // _textButton
            //
            _textButton.AutoSize = true;
            _textButton.Dock = DockStyle.Fill;
            _textButton.FlatStyle = FlatStyle.System;
            _textButton.Margin = new Padding(0);
            _textButton.Name = "_textButton";
            _textButton.TabIndex = 0;
            _textButton.TextAlign = ContentAlignment.MiddleLeft;
            _textButton.Click += text_Click;
            //
            // _textLabel
            //
            _textLabel.AutoSize = true;
            _textLabel.Dock = DockStyle.Fill;
            _textLabel.Margin = new Padding(0);
            _textLabel.Name = "_textLabel";
            _textLabel.TabIndex = 1;
            _textLabel.TextAlign = ContentAlignment.MiddleLeft;
            _textLabel.Click += text_Click;
            //
            // ContextMenuButtonWithTableLayout
            //
            Controls.Add(_tableLayoutPanel);
            Name = "ContextMenuButtonWithTableLayout";
            Size = new Size(100, 23);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

/*
 * Draws a custom-painted status strip for Digita integration: a coloured bar with a status icon
 * and text, plus a split Edit button with a drop-down menu of contacts. It shows only a disabled
 * icon until ForController attaches an IDigitaController. After that, every update arrives through
 * the controller's PropertyChanged event, which is marshalled to the UI thread. The handler then
 * sets the text, icon, button state and caption, and rebuilds the menu. Mouse events only toggle
 * hover and pressed flags, which pick the fill and text colours on the next repaint. Clicking the
 * button or a menu entry calls the controller's Edit with a contact id.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.ServiceManager;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.Integration.Digita
{
    public class DigitaUIBar : Panel
    {
        private static Color COLOR_HIGHLIGHT = Color.FromArgb(255, 238, 194);
        private static Color COLOR_CLICKED = Color.FromArgb(254, 128, 62);
        private static Color COLOR_NORMAL = Color.FromArgb(144, 153, 174);
        private static Color COLOR_BORDER = Color.FromArgb(172, 168, 153); // Normal Control Border
        /// <summary>
        /// Each icon is loaded through the Digita client service on first use and shared by every
        /// bar. DisabledIcon is read in the constructor, so the service must be reachable when the
        /// first bar is created.
        /// </summary>
        private static readonly Lazy<Image> ActionIcon = new Lazy<Image>(() =>
            DigitaServices.GetInstance<IDigitaClient>().GetIcon("Action.ico").ToBitmap());
        private static readonly Lazy<Image> DisabledIcon = new Lazy<Image>(() =>
            DigitaServices.GetInstance<IDigitaClient>().GetIcon("Disabled.ico").ToBitmap());
        private static readonly Lazy<Image> EnabledIcon = new Lazy<Image>(() =>
            DigitaServices.GetInstance<IDigitaClient>().GetIcon("Enabled.ico").ToBitmap());
        private static readonly Lazy<Image> ErrorIcon = new Lazy<Image>(() =>
            DigitaServices.GetInstance<IDigitaClient>().GetIcon("Error.ico").ToBitmap());
        private IDigitaController _Controller = null;
        private string _CurrentText = string.Empty;
        private Image _CurrentIcon = null;
        private bool _IsMouseHovered = false;
        private bool _IsMouseButtonPressed = false;
        private Infragistics.Win.Misc.UltraDropDownButton _EditButton = null;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager _PopupManager = null;
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool _PopupMenu = null;

        public DigitaUIBar()
        {
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer
                | ControlStyles.ResizeRedraw
                , true);
            Height = 26;
            _CurrentIcon = DisabledIcon.Value;
            _CurrentText = "";

            InitializeEditButton();
        }

        /// <summary>
        /// Subscribes to the controller and returns this same bar so the call can be chained after
        /// construction. Until it is called _Controller is null, and the click handlers and
        /// EditButtonEnabled depend on it.
        /// </summary>
        public DigitaUIBar ForController(IDigitaController controller)
        {
            _Controller = controller;
            _Controller.PropertyChanged += _Controller_PropertyChanged;
            return this;
        }

        private string CurrentText
        {
            get
            {
                return _CurrentText;
            }
            set
            {
                // An equal value returns early, so repeated status text does not trigger a
                // repaint; only a change invalidates the control.
                if (value == _CurrentText)
                {
                    return;
                }

                _CurrentText = value;
                this.Invalidate();
            }
        }

        private Image CurrentIcon
        {
            get
            {
                return _CurrentIcon;
            }
            set
            {
                // Compared by reference, so only a different Image instance causes a repaint; each
                // Lazy icon returns the same instance every time.
                if (value == _CurrentIcon)
                {
                    return;
                }
                _CurrentIcon = value;
                this.Invalidate();
            }
        }

        private bool EditButtonEnabled
        {
            get
            {
                // today we can only edit contacts that are connected
                var includedStatuses = new DigitaEntityStatus[]
                {
                    DigitaEntityStatus.EntityLastUpdated,
                    DigitaEntityStatus.EntityUpdated,
                    DigitaEntityStatus.UpdateAvailable,
                    DigitaEntityStatus.SynchronizationDisabled
                };

                // The button is enabled only when the controller has a non-empty contact list and
                // its status is one of the four listed; any other status, such as EntityNotLinked
                // or Error, disables it.
                return (_Controller.ClientContacts != null && _Controller.ClientContacts.List.Count > 0)
                    && includedStatuses.Contains(_Controller.Status);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (DesignMode)
            {
                return;
            }

            var rect = ClientRectangle;
            // The width shrinks by one so the right edge of the border is drawn inside the client
            // area; the height shrinks by four, leaving a strip below the bar unpainted.
            rect.Width -= 1;
            rect.Height -= 4;

            // Pressed wins over hovered. A press gives the clicked fill with black text, hover
            // alone gives the highlight fill with black text, and otherwise the normal fill is
            // used with white text.
            var fillColor = _IsMouseButtonPressed ? COLOR_CLICKED : _IsMouseHovered ? COLOR_HIGHLIGHT : COLOR_NORMAL;
            var textColor = _IsMouseButtonPressed ? Color.Black : _IsMouseHovered ? Color.Black : Color.White;

            using (var brush = new SolidBrush(fillColor))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
            using (var pen = new Pen(COLOR_BORDER))
            {
                e.Graphics.DrawRectangle(pen, rect);
            }

            e.Graphics.DrawImage(CurrentIcon, new Point(5, 4));
            // The text box starts at x 22, after the icon drawn at x 5, and is Width - 150 wide,
            // leaving room for the 120-pixel button. On a 600-pixel bar it spans x 22 to 472, and
            // WordEllipsis trims longer text.
            TextRenderer.DrawText(e.Graphics, CurrentText, Font, new Rectangle(22, 5, Width - 150, Height - 8), textColor, TextFormatFlags.WordEllipsis);
            // The button's text colour is synced on every paint so that it follows the bar's hover
            // and pressed state.
            _EditButton.Appearance.ForeColor = textColor;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _IsMouseHovered = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _IsMouseHovered = false;
            // Leaving the control also clears the pressed flag, so dragging out with the button
            // held returns the bar to its normal look.
            _IsMouseButtonPressed = false;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button counts as a press; any other button clears the pressed look.
            _IsMouseButtonPressed = (e.Button == MouseButtons.Left);
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _IsMouseButtonPressed = false;
            this.Invalidate();
        }

        /// <summary>
        /// Builds the split button. Its main part calls _EditButton_Click, and its arrow opens a
        /// popup menu owned by a separate toolbars manager; the menu starts empty until the contact
        /// list arrives.
        /// </summary>
        public void InitializeEditButton()
        {
            // Create the control instance
            _EditButton = new Infragistics.Win.Misc.UltraDropDownButton();
            _EditButton.Size = new Size(120, 23);
            // Placed against the right edge using the bar's width at this moment; the Right anchor
            // then keeps that distance as the bar resizes.
            _EditButton.Location = new Point(this.Size.Width - 120, 0);
            _EditButton.Anchor = AnchorStyles.None | AnchorStyles.Right;

            this.Controls.Add(_EditButton);

            _EditButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommandButton;
            _EditButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            _EditButton.ShowFocusRect = false;
            _EditButton.ShowOutline = false;
            _EditButton.Appearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisWithWordTrimming;
            _EditButton.WrapText = false;

            _EditButton.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.Both;
            _EditButton.Appearance.ForeColor = Color.White;
            _EditButton.Appearance.BackColor = Color.Transparent;
            _EditButton.Appearance.BorderColor = COLOR_BORDER;
            _EditButton.HotTrackAppearance.BackColor = COLOR_HIGHLIGHT;
            _EditButton.HotTrackAppearance.ForeColor = Color.Black;
            _EditButton.HotTrackAppearance.BorderColor = COLOR_BORDER;
            _EditButton.PressedAppearance.BackColor = COLOR_CLICKED;
            _EditButton.PressedAppearance.ForeColor = Color.Black;
            _EditButton.PressedAppearance.BorderColor = COLOR_BORDER;

            _PopupManager = new UltraToolbarsManager();
            _PopupMenu = new PopupMenuTool("Edit");
            _PopupManager.Tools.Add(_PopupMenu);
            _EditButton.PopupItem = _PopupMenu;

            _EditButton.Click += _EditButton_Click;
        }

        private void _RefreshEditButtonDropDownList()
        {
            // Both the menu and the manager are emptied and the menu is re-added, because each
            // contact button must be registered in the manager before the menu can reference it by
            // key.
            _PopupMenu.Tools.Clear();
            _PopupManager.Tools.Clear();
            _PopupManager.Tools.Add(_PopupMenu);

            if (_Controller.ClientContacts == null)
            {
                return;
            }

            foreach (var clientContact in _Controller.ClientContacts.List)
            {
                if (clientContact.DataSource[ContactEntity.DigitaEntityId] is DBNull)
                {
                    continue; // if there's no Digita ID, it's not part of this list to be edited
                }

                // Each tool's key is the contact id formatted with the current culture;
                // editContact_ToolClick parses it back with the same culture to get the id passed
                // to Edit.
                var button = new ButtonTool(clientContact.Id.ToString(Formatter.CurrentCulture));
                button.SharedProps.Caption = string.Format(Formatter.CurrentCulture, "Edit {0}", clientContact.Name);
                button.ToolClick += editContact_ToolClick;
                _PopupManager.Tools.Add(button);
                _PopupMenu.Tools.AddTool(button.Key);
            }
        }

        private void _EditButton_Click(object sender, EventArgs e)
        {
            // The main part of the button edits the contact currently selected in the controller's
            // list, not an entry from the menu.
            _Controller.Edit(_Controller.ClientContacts.SelectedContactId);
        }

        private void editContact_ToolClick(object sender, ToolClickEventArgs e)
        {
            _Controller.Edit(int.Parse(e.Tool.Key, Formatter.CurrentCulture));
        }

        private void _Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events may arrive on another thread. The handler re-runs itself synchronously on the
            // UI thread and the original call returns; the disposed check then stops updates to a
            // bar that has been closed.
            if (InvokeRequired)
            {
                Invoke(new PropertyChangedEventHandler(_Controller_PropertyChanged), sender, e);
                return;
            }

            if (this.IsDisposed)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(IDigitaController.StatusText):
                    CurrentText = _Controller.StatusText;
                    break;
                case nameof(IDigitaController.Status):
                    _EditButton.Enabled = EditButtonEnabled;

                    // The status picks the icon. Not linked, integration disabled and idle show
                    // the disabled icon; update available shows the action icon; deleted and error
                    // show the error icon; every other status shows the enabled icon.
                    switch (_Controller.Status)
                    {

                        case DigitaEntityStatus.EntityNotLinked:
                        case DigitaEntityStatus.IntegrationDisabled:
                        case DigitaEntityStatus.IntegrationIdle:
                            CurrentIcon = DisabledIcon.Value;
                            break;
                        case DigitaEntityStatus.UpdateAvailable:
                            CurrentIcon = ActionIcon.Value;
                            break;
                        case DigitaEntityStatus.EntityDeleted:
                        case DigitaEntityStatus.Error:
                            CurrentIcon = ErrorIcon.Value;
                            break;
                        default:
                            CurrentIcon = EnabledIcon.Value;
                            break;
                    }
                    break;
                // A change to the list, the contact collection or the selection refreshes the
                // enabled state, caption and menu. The caption uses the contact whose Id equals
                // SelectedContactId, or an empty name if none matches, which gives "Edit ".
                case "List":
                case nameof(IDigitaController.ClientContacts):
                case "SelectedContactId":
                    _EditButton.Enabled = EditButtonEnabled;

                    if (_Controller.ClientContacts != null && _Controller.ClientContacts.List.Count > 0)
                    {
                        var contact = _Controller.ClientContacts.List.FirstOrDefault(x => x.Id == _Controller.ClientContacts.SelectedContactId);
                        _EditButton.Text = string.Format(Formatter.CurrentCulture, "Edit {0}", contact?.Name ?? string.Empty);
                    }

                    _RefreshEditButtonDropDownList();

                    break;
            }
        }
    }
}

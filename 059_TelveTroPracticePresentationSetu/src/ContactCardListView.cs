/*
 * A user control that stacks rows, which are contact card views or other controls, in a one-column
 * table layout inside a scrolling panel, and tracks which card is selected. On load it reads the
 * stored card type from settings, using a key built from ParentSettingsKey plus a fixed suffix and
 * defaulting to NameCard. It applies that type to every registered card and shows its caption on
 * the toolbar popup; later toolbar clicks apply and save a new type. Row height is measured once
 * the window handle exists and pushed to each card. Bulk changes run between counted, recursive
 * helpers that suspend painting and layout.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.AppCommon;
    using TelveTro.Practice.Controls;
    using TelveTro.PracticeSchema.Enumerations;
    using Infragistics.Win.UltraWinToolbars;

    /// <summary>
    /// 	Lists contact cards and lets the user choose how they are displayed.
    /// </summary>
    public partial class ContactCardListView : UserControl, ITranslator
    {
        /// <summary>
        /// Settings entry under which the chosen card type is stored as an enumeration.
        /// </summary>
        private const string ContactCardTypeKey = "ContactCardType";


        #region Member Variables

        /// <summary>
        /// Appended to ParentSettingsKey to form the settings store key, so a parent key "Contacts"
        /// gives "ContactsContactCardListView".
        /// </summary>
        private const string StringSettingsKey = "ContactCardListView";
        /// <summary>
        /// Holds only the ContactCardView rows; other row controls live only in the table layout
        /// and get no row height or card type updates.
        /// </summary>
        private readonly List<ContactCardView> _contactCardViews = new List<ContactCardView>();

        /// <summary>
        /// Null until OnLoad runs outside the designer.
        /// </summary>
        private CommonStringKeyValueSettings _stringSettings;

        /// <summary>
        /// The one card whose Selected flag is true, or null; cleared when that card's row is
        /// removed.
        /// </summary>
        private ContactCardView _selectedView;

        #endregion

        #region Constructor

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ContactCardListView" /> class.
        /// </summary>
        public ContactCardListView()
        {
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// CreateGraphics needs a handle, so the height is measured here. Cards added before this
        /// point got a row height of zero in AddRow and are corrected by the loop below; later
        /// cards get the stored value.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Determine row height
            using (var graphics = this.CreateGraphics())
            {
                var dpiScalingFactor = graphics.DpiY / 96;
                // Height is the text height in this font plus 4 pixels scaled by DPI. At 144 DPI
                // the factor is 1.5, so 6 pixels are added.
                this._cardRowHeight = (int) (graphics.MeasureString("BLAH", this.Font).Height + (4 * dpiScalingFactor));
            }

            foreach (var contactCardView in this._contactCardViews)
            {
                contactCardView.RowHeight = this._cardRowHeight;
                contactCardView.CalculateHeight();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ParentSettingsKey { get; set; }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skips the settings store while hosted by the designer.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            this._stringSettings = new CommonStringKeyValueSettings(this.ParentSettingsKey + StringSettingsKey);

            // The null-coalescing operator supplies NameCard when no type has been stored.
            var contactCardType = this._stringSettings.GetEnumeration<ContactCardType>(ContactCardTypeKey) ?? ContactCardType.NameCard;
            this.SetModelsContactCardType(contactCardType, GetToolKey(contactCardType));
        }

        /// <summary>
        /// Keys that map to no card type, such as the label or the popup itself, are ignored.
        /// Layout and painting are suspended so all cards relayout once after every model has
        /// changed.
        /// </summary>
        private void _toolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            var contactCardType = GetContactCardType(e.Tool.Key);
            if (contactCardType.HasValue)
            {
                this.SuspendAllLayout();

                this.SetModelsContactCardType(contactCardType.Value, e.Tool.Key);

                this.ResumeAllLayout();

                //save settings
                _stringSettings.SetEnumeration(ContactCardTypeKey, GetContactCardType(e.Tool.Key));
            }
        }

        /// <summary>
        /// The key must name a tool in the manager's Tools collection. Its resolved caption is
        /// copied onto the popup, so the popup shows the current choice.
        /// </summary>
        private void SetModelsContactCardType(ContactCardType contactCardType, string key)
        {
            this.SelectedContactCardType = contactCardType;

            foreach (var contactCardView in this._contactCardViews)
            {
                contactCardView.Model.ContactCardType = contactCardType;
            }

            this._toolbarsManager.Tools["CurrentViewPopup"].SharedProps.Caption = this._toolbarsManager.Tools[key].CaptionResolved;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContactCardType SelectedContactCardType { get; private set; }

        /// <summary>
        /// Maps the four button keys to card types and returns null for any other key, for example
        /// "CurrentView".
        /// </summary>
        private static ContactCardType? GetContactCardType(string key)
        {
            switch (key)
            {
                case ("FileAsCard"):
                    return ContactCardType.FileAsCard;
                case ("NameCard"):
                    return ContactCardType.NameCard;
                case ("PrimaryCard"):
                    return ContactCardType.PrimaryCard;
                case ("BusinessCard"):
                    return ContactCardType.BusinessCard;
            }

            return null;
        }

        /// <summary>
        /// Reverse of GetContactCardType. Any type not listed, NameCard included, maps to
        /// "NameCard".
        /// </summary>
        private static string GetToolKey(ContactCardType contactCardType)
        {
            switch (contactCardType)
            {
                case ContactCardType.FileAsCard:
                    return "FileAsCard";
                case ContactCardType.PrimaryCard:
                    return "PrimaryCard";
                case ContactCardType.BusinessCard:
                    return "BusinessCard";
                default:
                    return "NameCard";
            }
        }

        /// <summary>
        /// Controls are copied to a list first because RemoveRow changes the collection being
        /// looped over. They are returned, not disposed.
        /// </summary>
        public IEnumerable<Control> RemoveAllRows()
        {
            var removedControls = this._tableLayoutPanel.Controls.Cast<Control>().ToList();
            foreach (var control in removedControls)
            {
                this.RemoveRow(control);
            }

            return removedControls;
        }

        /// <summary>
        /// For cards, this unhooks Enter, clears the data binding and drops the card from the card
        /// list.
        /// </summary>
        public void RemoveRow(Control control)
        {
            if (control is ContactCardView contactCardView)
            {
                contactCardView.Enter -= this.contactCardView_Enter;
                contactCardView.SetDataBinding(null);
                this._contactCardViews.Remove(contactCardView);
            }

            if (control == this._selectedView)
            {
                this._selectedView = null;
            }

            this._tableLayoutPanel.Controls.Remove(control);
            // The first style is removed whatever row goes, because every style is a default
            // RowStyle; only the count must keep step with RowCount.
            this._tableLayoutPanel.RowStyles.RemoveAt(0);
            this._tableLayoutPanel.RowCount--;
        }

        /// <summary>
        /// A card gets the measured row height, the Enter handler, the optional model and this
        /// control's context menu. Any control is sized to this control's width.
        /// </summary>
        public T AddRow<T>(T control, ContactCardViewModel model) where T : Control
        {
            if (control is ContactCardView contactCardView)
            {
                contactCardView.RowHeight = this._cardRowHeight;
                contactCardView.TabStop = false;
                contactCardView.Enter += this.contactCardView_Enter;
                if (model != null)
                {
                    contactCardView.SetDataBinding(model);
                }
                this._contactCardViews.Add(contactCardView);

                contactCardView.ContextMenuStrip = this.ContextMenuStrip;
            }

            control.Width = this.Width;
            control.Margin = new Padding(2, 0, 2, 2);
            // RowStyles.Add returns the new style's index. The designer already added one style,
            // so the first call returns 1 and places the control in row 0, the second uses row 1.
            // Style count and RowCount stay one above the number of rows.
            var rowId = this._tableLayoutPanel.RowStyles.Add(new RowStyle()) - 1;
            this._tableLayoutPanel.Controls.Add(control, 0, rowId);
            this._tableLayoutPanel.RowCount++;

            return control;
        }

        /// <summary>
        /// Focus entering a card selects it without forcing a refresh.
        /// </summary>
        private void contactCardView_Enter(object sender, EventArgs e)
        {
            this.ChangeSelection((ContactCardView) sender, false);
        }

        /// <summary>
        /// Returns the newly selected card, or null when it was already selected and forceRefresh
        /// is false; in that case no event is raised. The previous card is deselected first, so
        /// only one card is Selected.
        /// </summary>
        public ContactCardView ChangeSelection(ContactCardView contactCardView, bool forceRefresh)
        {
            if (forceRefresh || !contactCardView.Selected)
            {
                if (this._selectedView != null)
                {
                    this._selectedView.Selected = false;
                }

                this._selectedView = contactCardView;
                contactCardView.Selected = true;
                this.OnSelectionChanged();

                return contactCardView;
            }

            return null;
        }

        private void OnSelectionChanged()
        {
            this.SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public ContactCardView SelectedCardView => this._selectedView;

        /// <summary>
        /// Nesting depth of SuspendPaint calls; only the outermost pair calls BeginUpdate and
        /// EndUpdate on the panel.
        /// </summary>
        private int _suspendPaintCounter;
        private int _cardRowHeight;

        public void SuspendPaint()
        {
            if (this._suspendPaintCounter == 0)
            {
                WinAPI.BeginUpdate(this._panel);
            }

            this._suspendPaintCounter++;
        }

        public void ResumePaint()
        {
            // An unmatched call takes the counter to -1, skips EndUpdate, and the clamp below
            // returns it to zero.
            this._suspendPaintCounter--;

            if (this._suspendPaintCounter == 0)
            {
                WinAPI.EndUpdate(this._panel);
            }

            this._suspendPaintCounter = Math.Max(0, this._suspendPaintCounter);
        }


        /// <summary>
        /// Painting is suspended first and resumed last, so the panel redraws once after all layout
        /// resumes.
        /// </summary>
        public void SuspendAllLayout()
        {
            this.SuspendPaint();
            SuspendAllLayout(this);
        }


        /// <summary>
        /// Depth-first over every descendant; the starting control itself is not suspended.
        /// </summary>
        private static void SuspendAllLayout(Control parentControl)
        {
            foreach (Control control in parentControl.Controls)
            {
                control.SuspendLayout();

                SuspendAllLayout(control);
            }
        }

        public void ResumeAllLayout()
        {
            ResumeAllLayout(this);
            this.ResumePaint();
        }

        /// <summary>
        /// ResumeLayout(true) runs pending layout on each child before its own children are
        /// resumed.
        /// </summary>
        private static void ResumeAllLayout(Control parentControl)
        {
            foreach (Control control in parentControl.Controls)
            {
                control.ResumeLayout(true);

                ResumeAllLayout(control);
            }
        }


        /// <summary>
        /// Keeps every row as wide as this control, with one relayout for all of them.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.SuspendAllLayout();
            foreach (Control control in this._tableLayoutPanel.Controls)
            {
                control.Width = this.Width;
            }

            this.ResumeAllLayout();
        }

        #region ITranslation Members

        /// <summary>
        /// Sets captions from localized strings, then copies the caption of the tool for the
        /// current type onto the popup, as SetModelsContactCardType does.
        /// </summary>
        public void PerformTranslation()
        {
            var tools = this._toolbarsManager.Tools;
            tools["FileAsCard"].SharedPropsInternal.Caption = SetupStrings.ContactCardListView_FileAsCard;
            tools["NameCard"].SharedPropsInternal.Caption = SetupStrings.ContactCardListView_NameCard;
            tools["PrimaryCard"].SharedPropsInternal.Caption = SetupStrings.ContactCardListView_PrimaryCard;
            tools["BusinessCard"].SharedPropsInternal.Caption = SetupStrings.ContactCardListView_BusinessCard;
            tools["CurrentView"].SharedPropsInternal.Caption = SetupStrings.ContactCardListView_ViewCurrent;
            this._toolbarsManager.Tools["CurrentViewPopup"].SharedProps.Caption = tools[GetToolKey(this.SelectedContactCardType)]
                .SharedPropsInternal.Caption;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when selection changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        #endregion
    }
}

/*
 * A dialog where the user picks fields for a reference number, chooses a separator and sees a
 * read-only sample. Field selection lives in an embedded MultipleUpdateControl; the form passes
 * that control's events and its add, remove and refresh calls straight through, so an outside
 * caller drives the logic. The separator list is filled in the constructor after the controls
 * exist. Finish and Cancel raise Saving and Canceling with a CancelEventArgs, and the form closes
 * only if no handler sets Cancel. PerformTranslation supplies all visible text.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Presentation.FieldItems;
    using FieldItem = TelveTro.Practice.Presentation.FieldItems.FieldItem;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using JetBrains.Annotations;
    using Infragistics.Win.UltraWinGrid;

    public class DefaultInvoiceReferenceNumberForm : JalsaLiaForm
    {
        #region Constants And Private Enums

        public const String DefaultLayout = "<DefaultInvoiceReferenceNumberLayout>\r\n" +
                                                        "  <Item>\r\n" +
                                                        "    <Key>6</Key>\r\n" +
                                                        "  </Item>\r\n" +
                                                        "</DefaultInvoiceReferenceNumberLayout>";

        #endregion

        #region Private Fields

        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonFinish;
        private MultipleUpdateControl _multipleUpdateControl;
        private CaptionLabel _instructionsLabel;
        private Label _dividerLabel;
        private CaptionLabel _sampleLabel;
        private CaptionLabel _separatorLabel;
        private CommonDropDownList _separatorDropDownList;
        private EnhancedUltraTextEditor _sampleUltraTextEditor;
        private TableLayoutPanel _tableLayoutPanelInvoiceRefNo;
        private FlowLayoutPanel _flowLayoutPanelInvoiceRefNo;
        private CaptionLabel _noteLabel;

        #endregion

        #region Constructors


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Builds the layout: a 7-column table with 8px margin columns at both edges, an auto-sized
        /// label column, two 50% columns and two 80px columns, and 6 rows in which row 2 (the field
        /// list) takes all spare height. Cancel is added to the right-to-left flow panel first, so
        /// it sits rightmost with Finish to its left. AcceptButton and CancelButton tie Enter and
        /// Escape to these buttons.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this._buttonFinish = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._instructionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._noteLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._dividerLabel = new System.Windows.Forms.Label();
            this._sampleLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._separatorLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._separatorDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._tableLayoutPanelInvoiceRefNo = new System.Windows.Forms.TableLayoutPanel();
            this._sampleUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._multipleUpdateControl = new TelveTro.Practice.Presentation.Setup.MultipleUpdateControl();
            this._flowLayoutPanelInvoiceRefNo = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._separatorDropDownList)).BeginInit();
            this._tableLayoutPanelInvoiceRefNo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sampleUltraTextEditor)).BeginInit();
            this._flowLayoutPanelInvoiceRefNo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonFinish
            // 
            this._buttonFinish.AutoSize = true;
            this._buttonFinish.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._buttonFinish.Location = new System.Drawing.Point(3, 3);
            this._buttonFinish.MinimumSize = new System.Drawing.Size(75, 23);
            this._buttonFinish.Name = "_buttonFinish";
            this._buttonFinish.Size = new System.Drawing.Size(75, 23);
            this._buttonFinish.TabIndex = 6;
            this._buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this._buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._buttonCancel.Location = new System.Drawing.Point(84, 3);
            this._buttonCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 7;
            this._buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AddColon = false;
            this._instructionsLabel.AutoSize = true;
            this._tableLayoutPanelInvoiceRefNo.SetColumnSpan(this._instructionsLabel, 5);
            this._instructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._instructionsLabel.Location = new System.Drawing.Point(11, 8);
            this._instructionsLabel.Name = "_instructionsLabel";
            this._instructionsLabel.Size = new System.Drawing.Size(561, 28);
            this._instructionsLabel.TabIndex = 1;
            // 
            // _noteLabel
            // 
            this._noteLabel.AddColon = false;
            this._noteLabel.AutoSize = true;
            this._tableLayoutPanelInvoiceRefNo.SetColumnSpan(this._noteLabel, 4);
            this._noteLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._noteLabel.Location = new System.Drawing.Point(100, 491);
            this._noteLabel.Name = "_noteLabel";
            this._noteLabel.Size = new System.Drawing.Size(472, 28);
            this._noteLabel.TabIndex = 5;
            // 
            // _dividerLabel
            // 
            this._dividerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._dividerLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._dividerLabel.Location = new System.Drawing.Point(0, 512);
            this._dividerLabel.Name = "_dividerLabel";
            this._dividerLabel.Size = new System.Drawing.Size(582, 2);
            this._dividerLabel.TabIndex = 6;
            // 
            // _sampleLabel
            // 
            this._sampleLabel.AutoSize = true;
            this._sampleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sampleLabel.Location = new System.Drawing.Point(11, 463);
            this._sampleLabel.Name = "_sampleLabel";
            this._sampleLabel.Size = new System.Drawing.Size(83, 28);
            this._sampleLabel.TabIndex = 11;
            // 
            // _separatorLabel
            // 
            this._separatorLabel.AutoSize = true;
            this._separatorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._separatorLabel.Location = new System.Drawing.Point(11, 435);
            this._separatorLabel.Name = "_separatorLabel";
            this._separatorLabel.Size = new System.Drawing.Size(83, 28);
            this._separatorLabel.TabIndex = 9;
            // 
            // _separatorDropDownList
            // 
            this._separatorDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._tableLayoutPanelInvoiceRefNo.SetColumnSpan(this._separatorDropDownList, 2);
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._separatorDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            this._separatorDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._separatorDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._separatorDropDownList.Location = new System.Drawing.Point(100, 438);
            this._separatorDropDownList.Name = "_separatorDropDownList";
            this._separatorDropDownList.RequireValidTextForDisplay = false;
            this._separatorDropDownList.Size = new System.Drawing.Size(312, 22);
            this._separatorDropDownList.TabIndex = 3;
            this._separatorDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._separatorDropDownList_InitializeLayout);
            // 
            // _tableLayoutPanelInvoiceRefNo
            // 
            this._tableLayoutPanelInvoiceRefNo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelInvoiceRefNo.AutoSize = true;
            this._tableLayoutPanelInvoiceRefNo.ColumnCount = 7;
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanelInvoiceRefNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._noteLabel, 2, 5);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._instructionsLabel, 1, 1);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._sampleUltraTextEditor, 2, 4);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._multipleUpdateControl, 1, 2);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._sampleLabel, 1, 4);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._separatorLabel, 1, 3);
            this._tableLayoutPanelInvoiceRefNo.Controls.Add(this._separatorDropDownList, 2, 3);
            this._tableLayoutPanelInvoiceRefNo.Location = new System.Drawing.Point(0, -10);
            this._tableLayoutPanelInvoiceRefNo.Name = "_tableLayoutPanelInvoiceRefNo";
            this._tableLayoutPanelInvoiceRefNo.RowCount = 6;
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelInvoiceRefNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelInvoiceRefNo.Size = new System.Drawing.Size(583, 519);
            this._tableLayoutPanelInvoiceRefNo.TabIndex = 0;
            // 
            // _sampleUltraTextEditor
            // 
            this._tableLayoutPanelInvoiceRefNo.SetColumnSpan(this._sampleUltraTextEditor, 4);
            this._sampleUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sampleUltraTextEditor.Location = new System.Drawing.Point(100, 466);
            this._sampleUltraTextEditor.Name = "_sampleUltraTextEditor";
            this._sampleUltraTextEditor.Nullable = false;
            this._sampleUltraTextEditor.ReadOnly = true;
            this._sampleUltraTextEditor.Size = new System.Drawing.Size(472, 21);
            this._sampleUltraTextEditor.TabIndex = 4;
            // 
            // _multipleUpdateControl
            // 
            this._multipleUpdateControl.AddNewMode = TelveTro.Practice.Presentation.Setup.AddMode.Insert;
            this._multipleUpdateControl.AutoScroll = true;
            this._tableLayoutPanelInvoiceRefNo.SetColumnSpan(this._multipleUpdateControl, 5);
            this._multipleUpdateControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._multipleUpdateControl.Location = new System.Drawing.Point(11, 39);
            this._multipleUpdateControl.Name = "_multipleUpdateControl";
            this._multipleUpdateControl.Size = new System.Drawing.Size(561, 393);
            this._multipleUpdateControl.TabIndex = 2;
            // 
            // _flowLayoutPanelInvoiceRefNo
            // 
            this._flowLayoutPanelInvoiceRefNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanelInvoiceRefNo.AutoSize = true;
            this._flowLayoutPanelInvoiceRefNo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelInvoiceRefNo.Controls.Add(this._buttonCancel);
            this._flowLayoutPanelInvoiceRefNo.Controls.Add(this._buttonFinish);
            this._flowLayoutPanelInvoiceRefNo.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelInvoiceRefNo.Location = new System.Drawing.Point(414, 517);
            this._flowLayoutPanelInvoiceRefNo.Name = "_flowLayoutPanelInvoiceRefNo";
            this._flowLayoutPanelInvoiceRefNo.Size = new System.Drawing.Size(162, 29);
            this._flowLayoutPanelInvoiceRefNo.TabIndex = 5;
            // 
            // DefaultInvoiceReferenceNumberForm
            // 
            this.AcceptButton = this._buttonFinish;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(582, 550);
            this.Controls.Add(this._tableLayoutPanelInvoiceRefNo);
            this.Controls.Add(this._dividerLabel);
            this.Controls.Add(this._flowLayoutPanelInvoiceRefNo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(590, 480);
            this.Name = "DefaultInvoiceReferenceNumberForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._flowLayoutPanelInvoiceRefNo, 0);
            this.Controls.SetChildIndex(this._dividerLabel, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanelInvoiceRefNo, 0);
            ((System.ComponentModel.ISupportInitialize)(this._separatorDropDownList)).EndInit();
            this._tableLayoutPanelInvoiceRefNo.ResumeLayout(false);
            this._tableLayoutPanelInvoiceRefNo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sampleUltraTextEditor)).EndInit();
            this._flowLayoutPanelInvoiceRefNo.ResumeLayout(false);
            this._flowLayoutPanelInvoiceRefNo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Public Events

        /// <summary>
        /// Declared with new, so it hides a same-named base member. It is raised by Finish, and a
        /// handler that sets Cancel keeps the dialog open.
        /// </summary>
        public new event CancelEventHandler Saving;

        /// <summary>
        /// Raised by the Cancel button; setting Cancel in a handler skips the Close call.
        /// </summary>
        public event CancelEventHandler Canceling;

        /// <summary>
        /// Adding or removing a handler attaches it directly to the embedded control's event; the
        /// form adds no logic of its own. The three events below follow the same pattern.
        /// </summary>
        public event EventHandler<EventArgs> UpdateControlSelectionChanged
        {
            add
            {
                this._multipleUpdateControl.UpdateControlSelectionChanged += value;
            }
            remove
            {
                this._multipleUpdateControl.UpdateControlSelectionChanged -= value;
            }
        }

        public event EventHandler<EventArgs> UpdateControlAdded
        {
            add
            {
                this._multipleUpdateControl.UpdateControlAdded += value;
            }
            remove
            {
                this._multipleUpdateControl.UpdateControlAdded -= value;
            }
        }

        public event EventHandler<EventArgs> UpdateControlRemoved
        {
            add
            {
                this._multipleUpdateControl.UpdateControlRemoved += value;
            }
            remove
            {
                this._multipleUpdateControl.UpdateControlRemoved -= value;
            }
        }

        public event EventHandler<CancelEventArgs> EditControlValidating
        {
            add
            {
                this._multipleUpdateControl.EditControlValidating += value;
            }
            remove
            {
                this._multipleUpdateControl.EditControlValidating -= value;
            }
        }

        /// <summary>
        /// Maps to the dropdown's ValueChanged. It fires for user picks and for values assigned
        /// through the Separator setter.
        /// </summary>
        public event EventHandler SeparatorChanged
        {
            add
            {
                this._separatorDropDownList.ValueChanged += value;
            }
            remove
            {
                this._separatorDropDownList.ValueChanged -= value;
            }
        }

        #endregion

        #region Constructors

        public DefaultInvoiceReferenceNumberForm()
        {
            this.InitializeComponent();

            // Must run after InitializeComponent because it binds data to the dropdown created
            // there.
            this.SetSeparator();
        }

        #endregion

        #region Public Properties

        public ICollection<Object> SelectedUpdateControls
        {
            get
            {
                return this._multipleUpdateControl.SelectedUpdateControls;
            }
        }

        /// <summary>
        /// Reads the bound Value column. A null or non-string value comes back as an empty string,
        /// so "None" and no selection look the same to callers.
        /// </summary>
        public String Separator
        {
            get
            {
                return (this._separatorDropDownList.Value as String) ?? String.Empty;
            }
            set
            {
                if (this._separatorDropDownList.Value != value)
                {
                    this._separatorDropDownList.Value = value;
                }
            }
        }

        public String SampleText
        {
            get
            {
                return this._sampleUltraTextEditor.Text;
            }
            set
            {
                this._sampleUltraTextEditor.Text = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The message goes through the glossary translator, the caption is the product name for
        /// the current UI culture, and the containing form is the owner, so the box is modal to it.
        /// </summary>
        [NotNull]
        public DialogResult Prompt(String message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(this.FindForm(), 
                                   GlossaryTerms.Instance.Translate(message),
                                   BrandManager.GetProductName(Formatter.CurrentUICulture), 
                                   buttons, 
                                   icon);
        }

        /// <summary>
        /// Passes the insert position to the embedded control and returns the field control it
        /// creates, so the caller can wire it up.
        /// </summary>
        public MultipleUpdateFieldControl AddField(Int32 index)
        {
            return this._multipleUpdateControl.AddField(index);
        }

        public void RemoveField(MultipleUpdateFieldControl multipleUpdateFieldControl)
        {
            this._multipleUpdateControl.RemoveField(multipleUpdateFieldControl);
        }

        public void UpdateDisplay()
        {
            this._multipleUpdateControl.UpdateDisplay(true);
        }

        #endregion

        #region Onetime Event Handlers

        /// <summary>
        /// Runs once when the dropdown's grid layout is built. Headers and every column except Name
        /// are hidden, so users see only the label while Value still comes from the hidden Value
        /// column.
        /// </summary>
        private void _separatorDropDownList_InitializeLayout(Object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];

            band.ColHeadersVisible = false;

            foreach (UltraGridColumn column in band.Columns)
            {
                column.Hidden = column.Key != "Name";
            }
        }

        #endregion

        #region Private Load Methods

        private void SetSeparator()
        {
            // There are seven choices. "None" maps to an empty string, which is the value assigned
            // below, so "None" starts selected; for example, the getter then returns "".
            var nameValuePairs = new[]
            {
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_BackSlash, @"\"), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_Dash, "-"), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_None, String.Empty), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_Period, "."), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_Slash, "/"), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_Space, " "), 
                new NameValuePair(Strings.DefaultInvoiceReferenceNumberForm_Underscore, "_")
            };

            // DisplayMember and ValueMember are set before DataSource so the binding uses these
            // members from the start.
            this._separatorDropDownList.DisplayMember = "Name";
            this._separatorDropDownList.ValueMember = "Value";
            this._separatorDropDownList.DataSource = nameValuePairs;
            this._separatorDropDownList.Value = String.Empty;
        }

        #endregion

        #region Button Event Handlers

        /// <summary>
        /// The handler is copied to a local before the null check so that a concurrent unsubscribe
        /// cannot null it between the check and the call. With no subscribers, Cancel stays false
        /// and the form closes.
        /// </summary>
        private void buttonFinish_Click(Object sender, EventArgs e)
        {
            var cancelEventArgs = new CancelEventArgs();
            var eventHandler = this.Saving;

            if (eventHandler != null)
            {
                eventHandler(this, cancelEventArgs);
            }

            if (!cancelEventArgs.Cancel)
            {
                this.Close();
            }
        }

        private void buttonCancel_Click(Object sender, EventArgs e)
        {
            var cancelEventArgs = new CancelEventArgs();
            var eventHandler = this.Canceling;

            if (eventHandler != null)
            {
                eventHandler(this, cancelEventArgs);
            }

            if (!cancelEventArgs.Cancel)
            {
                this.Close();
            }
        }

        #endregion

        /// <summary>
        /// Replaces the field items the embedded control offers.
        /// </summary>
        public void SetFieldItems(List<FieldItem> fieldItems)
        {
            this._multipleUpdateControl.SetFieldItems(fieldItems, null);
        }

        #region JalsaLiaFormCovariant Members

        /// <summary>
        /// Sets every caption, then calls the base so its translation also runs. The note label
        /// formats the reference column's precision as an integer into the length-limit message.
        /// </summary>
        public override void PerformTranslation()
        {
            this._instructionsLabel.Text = Strings.DefaultInvoiceReferenceNumberForm_SelectFields;
            this._sampleLabel.Text = Strings.DefaultInvoiceReferenceNumberForm_Sample;
            this._separatorLabel.Text = Strings.DefaultInvoiceReferenceNumberForm_SeparatorType;
            this._noteLabel.Text = (Strings.DefaultInvoiceReferenceNumberForm_InvoiceRefNoLimited.Format(
                                   Formatter.FormatInteger(LedgerEntryEntity.ReferenceColumnDescriptor.Precision, Formatter.CurrentCulture, true)));
            this._buttonFinish.Text = Strings.OK;
            this._buttonCancel.Text = Strings.Cancel;
            this.Text = Strings.DefaultInvoiceReferenceNumberForm_DefaultInvoiceReferenceNumber;

            base.PerformTranslation();
        }

        #endregion
    }
}

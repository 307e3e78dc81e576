/*
 * Modal dialog that shows sanitized lines at the top and, when the details button is pressed,
 * grows the window to reveal the raw lines below. The static Show method builds, shows and
 * disposes one instance. A static flag makes calls arriving while a dialog is already open return
 * without showing anything. The raw text box's height is measured once at construction. The form
 * starts shorter by that amount, and each toggle adds or removes exactly that height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// This class represents a 
    /// dialog that displays sanitized data in a text box and, on demand,
    /// the raw data in a second text box.
    /// </summary>
    [ZenlelixHelp(@"AR\entering_receipts")]
    public class ShowHideDetailsForm : JalsaLiaForm
    {
        /// <summary>
        /// Shared by all instances. It is true only while ShowDialog is running inside Show.
        /// </summary>
        private static bool _isShowing;

        /// <summary>
        /// Height of the raw data box as laid out by InitializeComponent, used as the fixed amount
        /// by which the window grows and shrinks.
        /// </summary>
        int _windowExpandSize;
        bool _windowExpanded;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _detailsButton;
        private System.Windows.Forms.RichTextBox _sanitizedDataTxt;
        private System.Windows.Forms.RichTextBox _rawDataTxt;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelShowHideDetails;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Private constructor to 
        /// be used internally by the Show method.
        /// </summary>
        /// <param name="sanitizedData">The lines shown at the top of this dialog.</param>
        /// <param name="rawData">The lines shown in the details area of this dialog.</param>
        /// <param name="formName">The text to display in the title bar of this dialog.</param>
        ShowHideDetailsForm(string[] sanitizedData, string[] rawData, string formName)
        {
            //Initialize the designer defined objects
            InitializeComponent();

            Text = formName;

            // Measured before the form height is reduced, so the value reflects the designer
            // layout rather than the collapsed one.
            _windowExpandSize = _rawDataTxt.Height;
            // _windowExpanded is still false here, so the raw box starts hidden.
            _rawDataTxt.Visible = _windowExpanded;

            // For example, with a raw box 109 pixels high, the form loses 109 pixels and opens
            // collapsed.
            Height -= _windowExpandSize;
            
            // Add Sanitized Data to box(s) at top of form
            StringBuilder data = new StringBuilder();

            //Blank line at top
            data.AppendLine();

            // The text begins with a blank line, and every entry is followed by "\n". An empty
            // array therefore produces just the blank line.
            foreach (string line in sanitizedData)
            {
                data.AppendFormat("{0}\n", line);
            }

            _sanitizedDataTxt.Text = data.ToString();
            
            // Clears the builder so the raw text is assembled the same way without allocating a
            // new one.
            data.Remove( 0, data.Length );

            data.AppendLine();

            foreach (string line in rawData)
            {
                data.AppendFormat("{0}\n", line);
            }

            _rawDataTxt.Text = data.ToString();
        }

        private void _detailsButton_Click(object sender, System.EventArgs e)
        {
            // The flag still holds the state before the click, so each branch moves to the
            // opposite state.
            if (_windowExpanded)
            {
                _detailsButton.Text = ControlStrings.ShowHideDetailsForm_ViewDetailsButtonText;

                Height -= _windowExpandSize;

                // Visibility is set from the old flag negated. Collapsing hides the box, expanding
                // shows it, and the flag itself flips only at the end of the method.
                _rawDataTxt.Visible = !_windowExpanded;
                
                Refresh();
            }
            else
            {
                _detailsButton.Text = ControlStrings.ShowHideDetailsForm_HideDetailsButtonText;

                Height += _windowExpandSize;

                _rawDataTxt.Visible = !_windowExpanded;

                Refresh();
            }

            _windowExpanded = !_windowExpanded;
        }
        /// <summary>
        /// This method shows a dialog box possessing the specified parameters
        /// </summary>
        /// <param name="owner">An implementation of a System.Windows.Forms.IWin32Window that will own the modal dialog box.</param>
        /// <param name="sanitizedData">The lines to display at the top of this dialog box.</param>
        /// <param name="rawData">The lines to display in the details area of this dialog box.</param>
        /// <param name="formName">The text to display in the title bar of the dialog box.</param>
        public static void Show(
            IWin32Window owner, 
            string[] sanitizedData, 
            string[] rawData,
            string formName
        )
        {
            // A call made while a dialog is already open returns immediately.
            if (!_isShowing)
            {
                //Dispose the dialog once we return from the modal show method (below)
                using( ShowHideDetailsForm dialog = new ShowHideDetailsForm( sanitizedData, rawData, formName ) )
                {
                    _isShowing = true;
                    // Blocks until the dialog closes. The using block then disposes it.
                    dialog.ShowDialog( owner );
                    _isShowing = false;
                }
            }
        }

        /// <summary>
        /// Re-applies translated button texts. The details button text follows the current expanded
        /// state, so translating never resets it to "view".
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _cancelButton.Text = ControlStrings.ShowHideDetailsForm_CloseButtonText;

            _detailsButton.Text = _windowExpanded ? ControlStrings.ShowHideDetailsForm_HideDetailsButtonText : ControlStrings.ShowHideDetailsForm_ViewDetailsButtonText;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._sanitizedDataTxt = new System.Windows.Forms.RichTextBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._detailsButton = new System.Windows.Forms.Button();
            this._rawDataTxt = new System.Windows.Forms.RichTextBox();
            this._tableLayoutPanelShowHideDetails = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._tableLayoutPanelShowHideDetails.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _sanitizedDataTxt
            // 
            this._sanitizedDataTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sanitizedDataTxt.Location = new System.Drawing.Point(3, 3);
            this._sanitizedDataTxt.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._sanitizedDataTxt.Name = "_sanitizedDataTxt";
            this._sanitizedDataTxt.ReadOnly = true;
            this._sanitizedDataTxt.ShowSelectionMargin = true;
            this._sanitizedDataTxt.Size = new System.Drawing.Size(394, 114);
            this._sanitizedDataTxt.TabIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(323, 6);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 6, 2, 6);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _detailsButton
            // 
            this._detailsButton.AutoSize = true;
            this._detailsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._detailsButton.Location = new System.Drawing.Point(218, 6);
            this._detailsButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this._detailsButton.MinimumSize = new System.Drawing.Size(99, 23);
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Size = new System.Drawing.Size(99, 23);
            this._detailsButton.TabIndex = 9;
            this._detailsButton.UseVisualStyleBackColor = true;
            this._detailsButton.Click += new System.EventHandler(this._detailsButton_Click);
            // 
            // _rawDataTxt
            // 
            this._rawDataTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rawDataTxt.Location = new System.Drawing.Point(3, 152);
            this._rawDataTxt.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._rawDataTxt.Name = "_rawDataTxt";
            this._rawDataTxt.ReadOnly = true;
            this._rawDataTxt.ShowSelectionMargin = true;
            this._rawDataTxt.Size = new System.Drawing.Size(394, 109);
            this._rawDataTxt.TabIndex = 0;
            // 
            // _tableLayoutPanelShowHideDetails
            // 
            this._tableLayoutPanelShowHideDetails.ColumnCount = 1;
            this._tableLayoutPanelShowHideDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelShowHideDetails.Controls.Add(this._sanitizedDataTxt, 0, 0);
            this._tableLayoutPanelShowHideDetails.Controls.Add(this._rawDataTxt, 0, 2);
            this._tableLayoutPanelShowHideDetails.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this._tableLayoutPanelShowHideDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelShowHideDetails.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelShowHideDetails.Name = "_tableLayoutPanelShowHideDetails";
            this._tableLayoutPanelShowHideDetails.RowCount = 3;
            this._tableLayoutPanelShowHideDetails.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelShowHideDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelShowHideDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelShowHideDetails.Size = new System.Drawing.Size(400, 264);
            this._tableLayoutPanelShowHideDetails.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._detailsButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 117);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(400, 35);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // ShowHideDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 264);
            this.Controls.Add(this._tableLayoutPanelShowHideDetails);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ShowHideDetailsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelShowHideDetails, 0);
            this._tableLayoutPanelShowHideDetails.ResumeLayout(false);
            this._tableLayoutPanelShowHideDetails.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

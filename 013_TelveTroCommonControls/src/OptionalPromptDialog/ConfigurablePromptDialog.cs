/*
 * Shows a modal message prompt that the user can turn off for each message ID, and returns the
 * button they chose. ShowOptionalPrompt first looks for an answer stored in client settings under
 * the ID. If one exists and display is not forced, it returns that answer without building a form.
 * Otherwise it shows the dialog modally and returns the result that CloseDialog recorded. On load
 * the form sizes itself to the message, picks its buttons and centres itself; CloseDialog stores
 * the choice only when the check box is ticked and the choice is not Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls.OptionalPromptDialog
{
    public class ConfigurablePromptDialog : JalsaLiaForm
    {
        private readonly string _message;
        private readonly string _uniqueMessageID;
        private readonly string _dialogTitle;
        private readonly Boolean _forceDisplay;
        private readonly ConfigurablePromptDialogButtons _buttons;

        /// <summary>
        /// Written only by CloseDialog, so a form closed from the title bar or with Alt+F4 returns
        /// the enum's zero value.
        /// </summary>
        private ConfigurablePromptDialogResult _returnValue;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox _chkDontShowAgain;
        private System.Windows.Forms.Button _btnOK;
        private CaptionLabel _txtMessage;
        private System.Windows.Forms.Button _btnYes;
        private System.Windows.Forms.Button _btnNo;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.TableLayoutPanel _buttonTableLayoutPanel;

        public static ConfigurablePromptDialogResult ShowOptionalPrompt(string message, 
            string uniqueMessageID, 
            string dialogTitle,
            ConfigurablePromptDialogButtons buttons,
            Boolean forceDisplay)
        {
            // The setting comes back as an object; `as int?` turns a missing or non-int entry into
            // null, which shows the dialog.
            int? optionalSetting = ClientSettings.Instance.GetOptionalPromptDialogSetting(uniqueMessageID) as int?;
            if (optionalSetting != null && !forceDisplay)
            {
                // The stored int is the result cast to int in CloseDialog, so casting back
                // restores the same button choice.
                return (ConfigurablePromptDialogResult)optionalSetting.Value;
            }
            else
            {
                using (ConfigurablePromptDialog dialog = new ConfigurablePromptDialog(
                    message, uniqueMessageID, dialogTitle, buttons, forceDisplay))
                {
                    // The return value of ShowDialog is ignored; the answer is read from
                    // _returnValue, which CloseDialog sets before closing.
                    dialog.ShowDialog();

                    return dialog._returnValue;
                }
            }
        }

        public override void PerformTranslation()
        {
            // The base translation runs first, and these captions then overwrite it; they may
            // carry '&' mnemonics, which CopyToClipboard strips.
            base.PerformTranslation();

            this._chkDontShowAgain.Text = ControlStrings.ConfigurablePromptDialog_Dont_Show_This_Check_Box;
            this._btnYes.Text = ControlStrings.ConfigurablePromptDialog_Yes_Button;
            this._btnNo.Text = ControlStrings.ConfigurablePromptDialog_No_Button;
            this._btnOK.Text = ControlStrings.Dialog_OK_Button;
            this._btnCancel.Text = ControlStrings.Dialog_Cancel_Button;
        }

        private ConfigurablePromptDialog(string message, string uniqueMessageID, string dialogTitle,
            ConfigurablePromptDialogButtons buttons, Boolean forceDisplay)
        {
            // Only the message and the ID are required; an empty title keeps the form's existing
            // caption in the Load handler.
            if (String.IsNullOrEmpty(message) || String.IsNullOrEmpty(uniqueMessageID))
            {
                throw new ArgumentException("Configurable prompt dialog was not provided with appropriate message or message ID");
            }

            _message = message;
            _uniqueMessageID = uniqueMessageID;
            _dialogTitle = dialogTitle;
            _buttons = buttons;
            _forceDisplay = forceDisplay;

            InitializeComponent();
        }

        private void ConfigurablePromptDialog_Load(object sender, EventArgs e)
        {
            this._txtMessage.Text = this._message;

            if (!String.IsNullOrEmpty(_dialogTitle))
            {
                this.Text = _dialogTitle;
            }

            //expand label to accommodate message
            using (Graphics g = this._txtMessage.CreateGraphics())
            {
                // Screen width minus the space the form uses around the label, so label plus
                // margins fit on screen; e.g. screen 1920, form 235, label 194 gives 1920 - 41 =
                // 1879.
                int maxDisplayWidth = Screen.PrimaryScreen.WorkingArea.Width - 
                    (this.Width - this._txtMessage.Width);

                // Passing a width makes MeasureString wrap the text at that width, so a long
                // message grows taller instead of wider than the screen.
                SizeF stringSize = g.MeasureString(this._message, this._txtMessage.Font, maxDisplayWidth);

                // ToSize truncates the fraction, so 1 is added to stop the last character from
                // clipping; a measured 150.6 becomes 151.
                this._txtMessage.Width = stringSize.ToSize().Width + 1;
            }

            // The form grows by the label's preferred height, and the label's top and bottom
            // anchors stretch the label along with it.
            this.Height = this._txtMessage.PreferredSize.Height + this.Height;

            // Label width plus its left offset on both sides gives equal margins; a 300-wide label
            // at X 13 needs 326.
            Int32 messageMaxX = this._txtMessage.Width + this._txtMessage.Location.X * 2;

            // The form only widens, so a short message keeps the designer width.
            if (messageMaxX > this.Width)
            {
                this.Width = messageMaxX;
            }

            // Throws ArgumentException during Load for any button value other than OK, YesNo or
            // OKCancel.
            this.ShowButtons();

            if (_forceDisplay)
            {
                // A forced prompt cannot be suppressed: the box stays unchecked, so CloseDialog
                // stores nothing.
                this._chkDontShowAgain.Enabled = false;
            }

            // Centring runs last, so it uses the final, resized dimensions.
            this.CenterToParent();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            CloseDialog(ConfigurablePromptDialogResult.OK);
        }

        private void _btnYes_Click(object sender, EventArgs e)
        {
            CloseDialog(ConfigurablePromptDialogResult.Yes);
        }

        private void _btnNo_Click(object sender, EventArgs e)
        {
            CloseDialog(ConfigurablePromptDialogResult.No);
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            CloseDialog(ConfigurablePromptDialogResult.Cancel);
        }

        private void CloseDialog(ConfigurablePromptDialogResult result)
        {
            // Cancel is never stored, so cancelling leaves the prompt to appear again next time.
            if (this._chkDontShowAgain.Checked && result != ConfigurablePromptDialogResult.Cancel)
            {
                ClientSettings.Instance.SetOptionalPromptDialogSetting(this._uniqueMessageID, (int)result);
            }

            // Set before Close so ShowOptionalPrompt can read it once ShowDialog returns.
            _returnValue = result;

            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview lets the form see this even when a button has focus; Ctrl alone is
            // required, so Ctrl+Shift+C is passed on.
            if (e.Modifiers == Keys.Control
                && e.KeyCode == Keys.C)
            {
                this.CopyToClipboard();

                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        private void CopyToClipboard()
        {
            // Dashed rules separate the title, the message and the button captions.
            const string FORMAT_STRING = "---------------------------\r\n{0}\r\n---------------------------\r\n{1}\r\n---------------------------\r\n{2}\r\n---------------------------";
            string buttons = "";

            // Visible captions are joined in the order Yes, OK, No, Cancel, two spaces apart, and
            // the trailing gap is trimmed; YesNo yields "Yes  No".
            if (this._btnYes.Visible)
            {
                buttons += ControlStrings.ConfigurablePromptDialog_Yes_Button.Replace("&", "") + "  ";
            }
            if (this._btnOK.Visible)
            {
                buttons += ControlStrings.Dialog_OK_Button.Replace("&", "") + "  ";
            }
            if (this._btnNo.Visible)
            {
                buttons += ControlStrings.ConfigurablePromptDialog_No_Button.Replace("&", "") + "  ";
            }
            if (this._btnCancel.Visible)
            {
                buttons += ControlStrings.Dialog_Cancel_Button.Replace("&", "") + "  ";
            }

            Clipboard.SetText(StringFormatter.Format(FORMAT_STRING, new string[] { this.Text,
                this._txtMessage.Text, buttons.Trim() }), TextDataFormat.UnicodeText);
        }

        /// <summary>
        /// Each configuration sets all four buttons' visibility explicitly.
        /// </summary>
        private void ShowButtons()
        {
            switch (_buttons)
            {
                case ConfigurablePromptDialogButtons.OK:
                    this._btnOK.Visible = true;
                    this._btnYes.Visible = false;
                    this._btnNo.Visible = false;
                    this._btnCancel.Visible = false;
                    break;

                case ConfigurablePromptDialogButtons.YesNo:
                    this._btnOK.Visible = false;
                    this._btnYes.Visible = true;
                    this._btnNo.Visible = true;
                    this._btnCancel.Visible = false;
                    break;

                case ConfigurablePromptDialogButtons.OKCancel:
                    this._btnOK.Visible = true;
                    this._btnYes.Visible = false;
                    this._btnNo.Visible = false;
                    this._btnCancel.Visible = true;
                    break;

                default:
                    throw new ArgumentException("Configurable prompt button configuration was not valid.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The button table has six columns: the two 50% outer columns centre the Yes, OK, No and
        /// Cancel columns between them, and hidden buttons leave their auto-sized columns empty.
        /// </summary>
        private void InitializeComponent()
        {
            this._chkDontShowAgain = new System.Windows.Forms.CheckBox();
            this._btnOK = new System.Windows.Forms.Button();
            this._txtMessage = new CaptionLabel();
            this._btnYes = new System.Windows.Forms.Button();
            this._btnNo = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._buttonTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._buttonTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _chkDontShowAgain
            // 
            this._chkDontShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._chkDontShowAgain.AutoSize = true;
            this._chkDontShowAgain.Location = new System.Drawing.Point(12, 91);
            this._chkDontShowAgain.Name = "_chkDontShowAgain";
            this._chkDontShowAgain.Size = new System.Drawing.Size(15, 14);
            this._chkDontShowAgain.TabIndex = 0;
            this._chkDontShowAgain.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnOK.AutoSize = true;
            this._btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnOK.Location = new System.Drawing.Point(22, 6);
            this._btnOK.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 2;
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _txtMessage
            // 
            this._txtMessage.AddColon = false;
            this._txtMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._txtMessage.Location = new System.Drawing.Point(13, 13);
            this._txtMessage.Name = "_txtMessage";
            this._txtMessage.Size = new System.Drawing.Size(194, 14);
            this._txtMessage.TabIndex = 5;
            // 
            // _btnYes
            // 
            this._btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnYes.AutoSize = true;
            this._btnYes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnYes.Location = new System.Drawing.Point(-59, 6);
            this._btnYes.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnYes.Name = "_btnYes";
            this._btnYes.Size = new System.Drawing.Size(75, 23);
            this._btnYes.TabIndex = 6;
            this._btnYes.UseVisualStyleBackColor = true;
            this._btnYes.Click += new System.EventHandler(this._btnYes_Click);
            // 
            // _btnNo
            // 
            this._btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnNo.AutoSize = true;
            this._btnNo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnNo.Location = new System.Drawing.Point(103, 6);
            this._btnNo.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnNo.Name = "_btnNo";
            this._btnNo.Size = new System.Drawing.Size(75, 23);
            this._btnNo.TabIndex = 7;
            this._btnNo.UseVisualStyleBackColor = true;
            this._btnNo.Click += new System.EventHandler(this._btnNo_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnCancel.AutoSize = true;
            this._btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnCancel.Location = new System.Drawing.Point(184, 6);
            this._btnCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 8;
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _buttonTableLayoutPanel
            // 
            this._buttonTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonTableLayoutPanel.ColumnCount = 6;
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._buttonTableLayoutPanel.Controls.Add(this._btnCancel, 4, 0);
            this._buttonTableLayoutPanel.Controls.Add(this._btnYes, 1, 0);
            this._buttonTableLayoutPanel.Controls.Add(this._btnNo, 3, 0);
            this._buttonTableLayoutPanel.Controls.Add(this._btnOK, 2, 0);
            this._buttonTableLayoutPanel.Location = new System.Drawing.Point(7, 50);
            this._buttonTableLayoutPanel.Name = "_buttonTableLayoutPanel";
            this._buttonTableLayoutPanel.RowCount = 1;
            this._buttonTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._buttonTableLayoutPanel.Size = new System.Drawing.Size(200, 32);
            this._buttonTableLayoutPanel.TabIndex = 9;
            // 
            // ConfigurablePromptDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(219, 117);
            this.Controls.Add(this._buttonTableLayoutPanel);
            this.Controls.Add(this._txtMessage);
            this.Controls.Add(this._chkDontShowAgain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurablePromptDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ConfigurablePromptDialog";
            this.Load += new System.EventHandler(this.ConfigurablePromptDialog_Load);
            this.Controls.SetChildIndex(this._chkDontShowAgain, 0);
            this.Controls.SetChildIndex(this._txtMessage, 0);
            this.Controls.SetChildIndex(this._buttonTableLayoutPanel, 0);
            this._buttonTableLayoutPanel.ResumeLayout(false);
            this._buttonTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

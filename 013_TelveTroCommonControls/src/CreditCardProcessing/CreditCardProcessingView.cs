/*
 * Builds a Windows Forms user control with card details on the left panel, billing address on the
 * right panel, and OK and Cancel buttons below, and exposes it through ICreditCardProcessing. The
 * caller supplies both the data set and the presenter through properties. On load, the control
 * hands the stored data set to the presenter. Presenter must be assigned before the control loads,
 * because OnLoad dereferences it without a check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.CreditCardProcessing
{
    /// <summary>
    /// Summary description for CreditCardProcessingView.
    /// </summary>
    public class CreditCardProcessingView : UserControl, ICreditCardProcessing
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Set through DataSource and passed unchanged to the presenter's LoadData at load time; a
        /// null data set is passed on as null.
        /// </summary>
        private DataSet _dsCreditCard;
        private Panel panel1;
        private TextBox _txtCVVCode;
        private Label _lblCVVCode;
        private TextBox _txtAmount;
        private Label _lblAmount;
        private Label _lblCardType;
        private ComboBox _cmboCardType;
        private ComboBox _cmboExpYear;
        private Label _lblExpirationDate;
        private ComboBox _cmboExpMonth;
        private TextBox _txtCardNumber;
        private Label _lblCardNumber;
        private TextBox _txtCardholderName;
        private Label _lblCardholderName;
        private Panel panel2;
        private ComboBox _cmboZip;
        private ComboBox _cmboState;
        private ComboBox _cmboCity;
        private Label _lblBillingZip;
        private Label _lblBillingState;
        private Label _lblBillingCity;
        private TextBox _txtBillingAddress;
        private Label _lblBillingAddress;
        private TextBox _txtBillingName;
        private Label _lblBillingName;
        /// <summary>
        /// In the layout, Cancel carries DialogResult.Cancel, so clicking it inside a modal host
        /// form closes that form with Cancel. OK sets no DialogResult and closes nothing by itself.
        /// </summary>
        private Button _btnCancel;
        private Button _btnOk;

        private CreditCardProcessingPresenter _presenter;

        public CreditCardProcessingView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// base.OnLoad raises the Load event first, so Load subscribers run before the presenter
        /// receives the data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Now load the data
            this._presenter.LoadData(this._dsCreditCard);
        }

        #region ICreditCardProcessing Members

        public DataSet DataSource
        {
            get { return this._dsCreditCard; }
            set { this._dsCreditCard = value; }
        }

        public CreditCardProcessingPresenter Presenter
        {
            get { return this._presenter; }
            set { this._presenter = value; }
        }

        /// <summary>
        /// The getter is true only when both buttons are enabled; with OK enabled and Cancel
        /// disabled it returns false. The setter always switches both buttons together.
        /// </summary>
        public bool ToggleSubmitButtons
        {
            get { return this._btnCancel.Enabled && this._btnOk.Enabled; }
            set
            {
                this._btnCancel.Enabled = value;
                this._btnOk.Enabled = value;
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this._txtCVVCode = new System.Windows.Forms.TextBox();
            this._lblCVVCode = new System.Windows.Forms.Label();
            this._txtAmount = new System.Windows.Forms.TextBox();
            this._lblAmount = new System.Windows.Forms.Label();
            this._lblCardType = new System.Windows.Forms.Label();
            this._cmboCardType = new System.Windows.Forms.ComboBox();
            this._cmboExpYear = new System.Windows.Forms.ComboBox();
            this._lblExpirationDate = new System.Windows.Forms.Label();
            this._cmboExpMonth = new System.Windows.Forms.ComboBox();
            this._txtCardNumber = new System.Windows.Forms.TextBox();
            this._lblCardNumber = new System.Windows.Forms.Label();
            this._txtCardholderName = new System.Windows.Forms.TextBox();
            this._lblCardholderName = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this._cmboZip = new System.Windows.Forms.ComboBox();
            this._cmboState = new System.Windows.Forms.ComboBox();
            this._cmboCity = new System.Windows.Forms.ComboBox();
            this._lblBillingZip = new System.Windows.Forms.Label();
            this._lblBillingState = new System.Windows.Forms.Label();
            this._lblBillingCity = new System.Windows.Forms.Label();
            this._txtBillingAddress = new System.Windows.Forms.TextBox();
            this._lblBillingAddress = new System.Windows.Forms.Label();
            this._txtBillingName = new System.Windows.Forms.TextBox();
            this._lblBillingName = new System.Windows.Forms.Label();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Controls.Add(this._txtCVVCode);
            this.panel1.Controls.Add(this._lblCVVCode);
            this.panel1.Controls.Add(this._txtAmount);
            this.panel1.Controls.Add(this._lblAmount);
            this.panel1.Controls.Add(this._lblCardType);
            this.panel1.Controls.Add(this._cmboCardType);
            this.panel1.Controls.Add(this._cmboExpYear);
            this.panel1.Controls.Add(this._lblExpirationDate);
            this.panel1.Controls.Add(this._cmboExpMonth);
            this.panel1.Controls.Add(this._txtCardNumber);
            this.panel1.Controls.Add(this._lblCardNumber);
            this.panel1.Controls.Add(this._txtCardholderName);
            this.panel1.Controls.Add(this._lblCardholderName);
            this.panel1.Location = new System.Drawing.Point(3, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(296, 183);
            this.panel1.TabIndex = 0;
            //
            // _txtCVVCode
            //
            this._txtCVVCode.Location = new System.Drawing.Point(119, 127);
            this._txtCVVCode.MaxLength = 4;
            this._txtCVVCode.Name = "_txtCVVCode";
            this._txtCVVCode.Size = new System.Drawing.Size(49, 20);
            this._txtCVVCode.TabIndex = 35;
            //
            // _lblCVVCode
            //
            this._lblCVVCode.AutoSize = true;
            this._lblCVVCode.Location = new System.Drawing.Point(7, 125);
            this._lblCVVCode.Name = "_lblCVVCode";
            this._lblCVVCode.Size = new System.Drawing.Size(58, 13);
            this._lblCVVCode.TabIndex = 34;
            this._lblCVVCode.Text = "CVV code:";
            //
            // _txtAmount
            //
            this._txtAmount.Location = new System.Drawing.Point(119, 154);
            this._txtAmount.MaxLength = 15;
            this._txtAmount.Name = "_txtAmount";
            this._txtAmount.Size = new System.Drawing.Size(130, 20);
            this._txtAmount.TabIndex = 31;
            //
            // _lblAmount
            //
            this._lblAmount.AutoSize = true;
            this._lblAmount.Location = new System.Drawing.Point(7, 152);
            this._lblAmount.Name = "_lblAmount";
            this._lblAmount.Size = new System.Drawing.Size(82, 13);
            this._lblAmount.TabIndex = 27;
            this._lblAmount.Text = "Charge amount:";
            //
            // _lblCardType
            //
            this._lblCardType.AutoSize = true;
            this._lblCardType.Location = new System.Drawing.Point(7, 42);
            this._lblCardType.Name = "_lblCardType";
            this._lblCardType.Size = new System.Drawing.Size(55, 13);
            this._lblCardType.TabIndex = 33;
            this._lblCardType.Text = "Card type:";
            //
            // _cmboCardType
            //
            this._cmboCardType.FormattingEnabled = true;
            this._cmboCardType.Location = new System.Drawing.Point(119, 44);
            this._cmboCardType.Name = "_cmboCardType";
            this._cmboCardType.Size = new System.Drawing.Size(130, 21);
            this._cmboCardType.TabIndex = 32;
            //
            // _cmboExpYear
            //
            this._cmboExpYear.FormattingEnabled = true;
            this._cmboExpYear.Location = new System.Drawing.Point(171, 97);
            this._cmboExpYear.Name = "_cmboExpYear";
            this._cmboExpYear.Size = new System.Drawing.Size(78, 21);
            this._cmboExpYear.TabIndex = 26;
            //
            // _lblExpirationDate
            //
            this._lblExpirationDate.AutoSize = true;
            this._lblExpirationDate.Location = new System.Drawing.Point(7, 95);
            this._lblExpirationDate.Name = "_lblExpirationDate";
            this._lblExpirationDate.Size = new System.Drawing.Size(80, 13);
            this._lblExpirationDate.TabIndex = 30;
            this._lblExpirationDate.Text = "Expiration date:";
            //
            // _cmboExpMonth
            //
            this._cmboExpMonth.FormattingEnabled = true;
            this._cmboExpMonth.Location = new System.Drawing.Point(119, 97);
            this._cmboExpMonth.Name = "_cmboExpMonth";
            this._cmboExpMonth.Size = new System.Drawing.Size(49, 21);
            this._cmboExpMonth.TabIndex = 25;
            //
            // _txtCardNumber
            //
            this._txtCardNumber.Location = new System.Drawing.Point(119, 71);
            this._txtCardNumber.MaxLength = 22;
            this._txtCardNumber.Name = "_txtCardNumber";
            this._txtCardNumber.Size = new System.Drawing.Size(130, 20);
            this._txtCardNumber.TabIndex = 24;
            //
            // _lblCardNumber
            //
            this._lblCardNumber.AutoSize = true;
            this._lblCardNumber.Location = new System.Drawing.Point(7, 69);
            this._lblCardNumber.Name = "_lblCardNumber";
            this._lblCardNumber.Size = new System.Drawing.Size(73, 13);
            this._lblCardNumber.TabIndex = 29;
            this._lblCardNumber.Text = "Card  number:";
            //
            // _txtCardholderName
            //
            this._txtCardholderName.Location = new System.Drawing.Point(119, 18);
            this._txtCardholderName.MaxLength = 30;
            this._txtCardholderName.Name = "_txtCardholderName";
            this._txtCardholderName.Size = new System.Drawing.Size(130, 20);
            this._txtCardholderName.TabIndex = 23;
            //
            // _lblCardholderName
            //
            this._lblCardholderName.AutoSize = true;
            this._lblCardholderName.Location = new System.Drawing.Point(7, 16);
            this._lblCardholderName.Name = "_lblCardholderName";
            this._lblCardholderName.Size = new System.Drawing.Size(93, 13);
            this._lblCardholderName.TabIndex = 28;
            this._lblCardholderName.Text = "Card holder name:";
            //
            // panel2
            //
            this.panel2.Controls.Add(this._cmboZip);
            this.panel2.Controls.Add(this._cmboState);
            this.panel2.Controls.Add(this._cmboCity);
            this.panel2.Controls.Add(this._lblBillingZip);
            this.panel2.Controls.Add(this._lblBillingState);
            this.panel2.Controls.Add(this._lblBillingCity);
            this.panel2.Controls.Add(this._txtBillingAddress);
            this.panel2.Controls.Add(this._lblBillingAddress);
            this.panel2.Controls.Add(this._txtBillingName);
            this.panel2.Controls.Add(this._lblBillingName);
            this.panel2.Location = new System.Drawing.Point(314, 21);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(284, 183);
            this.panel2.TabIndex = 1;
            //
            // _cmboZip
            //
            this._cmboZip.FormattingEnabled = true;
            this._cmboZip.Location = new System.Drawing.Point(202, 120);
            this._cmboZip.Name = "_cmboZip";
            this._cmboZip.Size = new System.Drawing.Size(72, 21);
            this._cmboZip.TabIndex = 28;
            //
            // _cmboState
            //
            this._cmboState.FormattingEnabled = true;
            this._cmboState.Location = new System.Drawing.Point(148, 119);
            this._cmboState.Name = "_cmboState";
            this._cmboState.Size = new System.Drawing.Size(47, 21);
            this._cmboState.TabIndex = 27;
            //
            // _cmboCity
            //
            this._cmboCity.FormattingEnabled = true;
            this._cmboCity.Location = new System.Drawing.Point(6, 119);
            this._cmboCity.Name = "_cmboCity";
            this._cmboCity.Size = new System.Drawing.Size(135, 21);
            this._cmboCity.TabIndex = 26;
            //
            // _lblBillingZip
            //
            this._lblBillingZip.AutoSize = true;
            this._lblBillingZip.Location = new System.Drawing.Point(199, 103);
            this._lblBillingZip.Name = "_lblBillingZip";
            this._lblBillingZip.Size = new System.Drawing.Size(25, 13);
            this._lblBillingZip.TabIndex = 23;
            this._lblBillingZip.Text = "Zip:";
            //
            // _lblBillingState
            //
            this._lblBillingState.AutoSize = true;
            this._lblBillingState.Location = new System.Drawing.Point(145, 103);
            this._lblBillingState.Name = "_lblBillingState";
            this._lblBillingState.Size = new System.Drawing.Size(35, 13);
            this._lblBillingState.TabIndex = 22;
            this._lblBillingState.Text = "State:";
            //
            // _lblBillingCity
            //
            this._lblBillingCity.AutoSize = true;
            this._lblBillingCity.Location = new System.Drawing.Point(3, 103);
            this._lblBillingCity.Name = "_lblBillingCity";
            this._lblBillingCity.Size = new System.Drawing.Size(27, 13);
            this._lblBillingCity.TabIndex = 21;
            this._lblBillingCity.Text = "City:";
            //
            // _txtBillingAddress
            //
            this._txtBillingAddress.Location = new System.Drawing.Point(6, 70);
            this._txtBillingAddress.MaxLength = 40;
            this._txtBillingAddress.Name = "_txtBillingAddress";
            this._txtBillingAddress.Size = new System.Drawing.Size(268, 20);
            this._txtBillingAddress.TabIndex = 25;
            //
            // _lblBillingAddress
            //
            this._lblBillingAddress.AutoSize = true;
            this._lblBillingAddress.Location = new System.Drawing.Point(3, 51);
            this._lblBillingAddress.Name = "_lblBillingAddress";
            this._lblBillingAddress.Size = new System.Drawing.Size(78, 13);
            this._lblBillingAddress.TabIndex = 20;
            this._lblBillingAddress.Text = "Billing Address:";
            //
            // _txtBillingName
            //
            this._txtBillingName.Location = new System.Drawing.Point(6, 28);
            this._txtBillingName.MaxLength = 30;
            this._txtBillingName.Name = "_txtBillingName";
            this._txtBillingName.Size = new System.Drawing.Size(268, 20);
            this._txtBillingName.TabIndex = 24;
            //
            // _lblBillingName
            //
            this._lblBillingName.AutoSize = true;
            this._lblBillingName.Location = new System.Drawing.Point(3, 11);
            this._lblBillingName.Name = "_lblBillingName";
            this._lblBillingName.Size = new System.Drawing.Size(66, 13);
            this._lblBillingName.TabIndex = 19;
            this._lblBillingName.Text = "Billing name:";
            //
            // _btnCancel
            //
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(513, 220);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 14;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            //
            // _btnOk
            //
            this._btnOk.Location = new System.Drawing.Point(432, 220);
            this._btnOk.Name = "_btnOk";
            this._btnOk.Size = new System.Drawing.Size(75, 23);
            this._btnOk.TabIndex = 13;
            this._btnOk.Text = "OK";
            this._btnOk.UseVisualStyleBackColor = true;
            //
            // CreditCardProcessingView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "CreditCardProcessingView";
            this.Size = new System.Drawing.Size(609, 253);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

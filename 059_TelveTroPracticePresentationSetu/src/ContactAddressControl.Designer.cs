using System;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class ContactAddressControl
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( this.components != null ) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._addressOneUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._addressTwoUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._addressThreeUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._cityCustomFieldview = new TelveTro.Common.CustomFieldview.CustomFieldview();
            this._countyCustomFieldview = new TelveTro.Common.CustomFieldview.CustomFieldview();
            this._countryCustomFieldview = new TelveTro.Common.CustomFieldview.CustomFieldview();
            this._stateUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._countryUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._zipUltraLabel5 = new TelveTro.Common.Controls.CaptionLabel();
            this._stateComboBox = new TelveTro.Common.Controls.States.StateCombo( this.components );
            this._zipCustomFieldview = new TelveTro.Common.CustomFieldview.CustomFieldview();
            this._contactErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._primaryAddressUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._mailingAddressUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._directionsLinkLabel = new System.Windows.Forms.LinkLabel();
            ( (System.ComponentModel.ISupportInitialize)( this._addressOneUltraTextEditor ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._addressTwoUltraTextEditor ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._addressThreeUltraTextEditor ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._cityCustomFieldview ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._countyCustomFieldview ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._countryCustomFieldview ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._stateComboBox ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._zipCustomFieldview ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._contactErrorProvider ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._primaryAddressUltraCheckEditor ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._mailingAddressUltraCheckEditor ) ).BeginInit();
            this._tableLayoutPanel1.SuspendLayout();
            this._flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _addressOneUltraTextEditor
            // 
            this._addressOneUltraTextEditor.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._tableLayoutPanel1.SetColumnSpan( this._addressOneUltraTextEditor, 7 );
            this._addressOneUltraTextEditor.Location = new System.Drawing.Point( 3, 3 );
            this._addressOneUltraTextEditor.Name = "_addressOneUltraTextEditor";
            this._addressOneUltraTextEditor.Size = new System.Drawing.Size( 392, 21 );
            this._addressOneUltraTextEditor.TabIndex = 1;
            this._addressOneUltraTextEditor.ValueChanged += new System.EventHandler( this.Control_ValueChanged );
            this._addressOneUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _addressTwoUltraTextEditor
            // 
            this._addressTwoUltraTextEditor.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._tableLayoutPanel1.SetColumnSpan( this._addressTwoUltraTextEditor, 7 );
            this._addressTwoUltraTextEditor.Location = new System.Drawing.Point( 3, 28 );
            this._addressTwoUltraTextEditor.Name = "_addressTwoUltraTextEditor";
            this._addressTwoUltraTextEditor.Size = new System.Drawing.Size( 392, 21 );
            this._addressTwoUltraTextEditor.TabIndex = 2;
            this._addressTwoUltraTextEditor.ValueChanged += new System.EventHandler( this.Control_ValueChanged );
            this._addressTwoUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _addressThreeUltraTextEditor
            // 
            this._addressThreeUltraTextEditor.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._tableLayoutPanel1.SetColumnSpan( this._addressThreeUltraTextEditor, 7 );
            this._addressThreeUltraTextEditor.Location = new System.Drawing.Point( 3, 53 );
            this._addressThreeUltraTextEditor.Name = "_addressThreeUltraTextEditor";
            this._addressThreeUltraTextEditor.Size = new System.Drawing.Size( 392, 21 );
            this._addressThreeUltraTextEditor.TabIndex = 3;
            this._addressThreeUltraTextEditor.ValueChanged += new System.EventHandler( this.Control_ValueChanged );
            this._addressThreeUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            this._addressThreeUltraTextEditor.Visible = false;
            // 
            // _cityCustomFieldview
            // 
            this._cityCustomFieldview.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._cityCustomFieldview.AutoSize = true;
            this._cityCustomFieldview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cityCustomFieldview.Location = new System.Drawing.Point( 3, 53 );
            this._cityCustomFieldview.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this._cityCustomFieldview.MaxLength = 0;
            this._cityCustomFieldview.MinimumSize = new System.Drawing.Size( 80, 0 );
            this._cityCustomFieldview.Name = "_cityCustomFieldview";
            this._cityCustomFieldview.ReadOnly = false;
            this._cityCustomFieldview.Size = new System.Drawing.Size( 123, 22 );
            this._cityCustomFieldview.TabIndex = 3;
            this._cityCustomFieldview.TextChanged += new System.EventHandler( this.Control_ValueChanged );
            this._cityCustomFieldview.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _countyCustomFieldview
            // 
            this._countyCustomFieldview.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._countyCustomFieldview.AutoSize = true;
            this._countyCustomFieldview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._countyCustomFieldview.ListDisplayName = "";
            this._countyCustomFieldview.ListName = "County";
            this._countyCustomFieldview.ListType = TelveTro.Common.CustomFieldviewListType.County;
            this._countyCustomFieldview.Location = new System.Drawing.Point( 3, 78 );
            this._countyCustomFieldview.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this._countyCustomFieldview.MaxLength = 0;
            this._countyCustomFieldview.MinimumSize = new System.Drawing.Size( 80, 0 );
            this._countyCustomFieldview.Name = "_countyCustomFieldview";
            this._countyCustomFieldview.ReadOnly = false;
            this._countyCustomFieldview.Size = new System.Drawing.Size( 123, 22 );
            this._countyCustomFieldview.TabIndex = 8;
            this._countyCustomFieldview.TextChanged += new System.EventHandler( this.Control_ValueChanged );
            this._countyCustomFieldview.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _countryCustomFieldview
            // 
            this._countryCustomFieldview.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._countryCustomFieldview.AutoSize = true;
            this._countryCustomFieldview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel1.SetColumnSpan( this._countryCustomFieldview, 3 );
            this._countryCustomFieldview.ListDisplayName = "";
            this._countryCustomFieldview.ListName = "Country";
            this._countryCustomFieldview.ListType = TelveTro.Common.CustomFieldviewListType.Country;
            this._countryCustomFieldview.Location = new System.Drawing.Point( 205, 78 );
            this._countryCustomFieldview.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this._countryCustomFieldview.MaxLength = 0;
            this._countryCustomFieldview.Name = "_countryCustomFieldview";
            this._countryCustomFieldview.ReadOnly = false;
            this._countryCustomFieldview.Size = new System.Drawing.Size( 190, 22 );
            this._countryCustomFieldview.TabIndex = 10;
            this._countryCustomFieldview.TextChanged += new System.EventHandler( this.Control_ValueChanged );
            this._countryCustomFieldview.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _stateUltraLabel
            // 
            this._stateUltraLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._stateUltraLabel.AutoSize = true;
            this._stateUltraLabel.Location = new System.Drawing.Point( 140, 50 );
            this._stateUltraLabel.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
            this._stateUltraLabel.Name = "_stateUltraLabel";
            this._stateUltraLabel.Size = new System.Drawing.Size( 51, 22 );
            this._stateUltraLabel.TabIndex = 4;
            this._stateUltraLabel.Text = "_state:";
            // 
            // _countryUltraLabel
            // 
            this._countryUltraLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._countryUltraLabel.AutoSize = true;
            this._countryUltraLabel.Location = new System.Drawing.Point( 140, 75 );
            this._countryUltraLabel.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
            this._countryUltraLabel.Name = "_countryUltraLabel";
            this._countryUltraLabel.Size = new System.Drawing.Size( 51, 22 );
            this._countryUltraLabel.TabIndex = 9;
            this._countryUltraLabel.Text = "_country:";
            // 
            // _zipUltraLabel5
            // 
            this._zipUltraLabel5.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._zipUltraLabel5.AutoSize = true;
            this._zipUltraLabel5.Location = new System.Drawing.Point( 261, 50 );
            this._zipUltraLabel5.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
            this._zipUltraLabel5.Name = "_zipUltraLabel5";
            this._zipUltraLabel5.Size = new System.Drawing.Size( 29, 22 );
            this._zipUltraLabel5.TabIndex = 6;
            this._zipUltraLabel5.Text = "_zip:";
            // 
            // _stateComboBox
            // 
            this._stateComboBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._stateComboBox.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._stateComboBox.Location = new System.Drawing.Point( 205, 53 );
            this._stateComboBox.MinimumSize = new System.Drawing.Size( 50, 0 );
            this._stateComboBox.Name = "_stateComboBox";
            this._stateComboBox.Size = new System.Drawing.Size( 50, 21 );
            this._stateComboBox.TabIndex = 5;
            this._stateComboBox.ValueChanged += new System.EventHandler( this.Control_ValueChanged );
            this._stateComboBox.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _zipCustomFieldview
            // 
            this._zipCustomFieldview.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._zipCustomFieldview.AutoSize = true;
            this._zipCustomFieldview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._zipCustomFieldview.ListDisplayName = "";
            this._zipCustomFieldview.ListName = "ZipCode";
            this._zipCustomFieldview.ListType = TelveTro.Common.CustomFieldviewListType.ZipCode;
            this._zipCustomFieldview.Location = new System.Drawing.Point( 296, 53 );
            this._zipCustomFieldview.Margin = new System.Windows.Forms.Padding( 3, 3, 3, 0 );
            this._zipCustomFieldview.MaxLength = 0;
            this._zipCustomFieldview.Name = "_zipCustomFieldview";
            this._zipCustomFieldview.ReadOnly = false;
            this._zipCustomFieldview.Size = new System.Drawing.Size( 99, 22 );
            this._zipCustomFieldview.TabIndex = 7;
            this._zipCustomFieldview.TextChanged += new System.EventHandler( this.Control_ValueChanged );
            this._zipCustomFieldview.Validating += new System.ComponentModel.CancelEventHandler( this.ValidateAddressFieldChange );
            // 
            // _contactErrorProvider
            // 
            this._contactErrorProvider.ContainerControl = this;
            // 
            // _primaryAddressUltraCheckEditor
            // 
            this._primaryAddressUltraCheckEditor.AutoSize = true;
            this._primaryAddressUltraCheckEditor.Location = new System.Drawing.Point( 3, 3 );
            this._primaryAddressUltraCheckEditor.Name = "_primaryAddressUltraCheckEditor";
            this._primaryAddressUltraCheckEditor.Size = new System.Drawing.Size( 101, 17 );
            this._primaryAddressUltraCheckEditor.TabIndex = 1;
            this._primaryAddressUltraCheckEditor.Text = "_primryAddress";
            this._primaryAddressUltraCheckEditor.CheckedValueChanged += new System.EventHandler( this._primaryAddressUltraCheckEditor_CheckedValueChanged );
            // 
            // _mailingAddressUltraCheckEditor
            // 
            this._mailingAddressUltraCheckEditor.AutoSize = true;
            this._mailingAddressUltraCheckEditor.Location = new System.Drawing.Point( 110, 3 );
            this._mailingAddressUltraCheckEditor.Name = "_mailingAddressUltraCheckEditor";
            this._mailingAddressUltraCheckEditor.Size = new System.Drawing.Size( 105, 17 );
            this._mailingAddressUltraCheckEditor.TabIndex = 12;
            this._mailingAddressUltraCheckEditor.Text = "_mailingAddress";
            this._mailingAddressUltraCheckEditor.CheckedValueChanged += new System.EventHandler( this._mailingAddressUltraCheckEditor_CheckedValueChanged );
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.AutoSize = true;
            this._tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel1.ColumnCount = 8;
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 8F ) );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 8F ) );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 56F ) );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 105F ) );
            this._tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 12F ) );
            this._tableLayoutPanel1.Controls.Add( this._cityCustomFieldview, 0, 2 );
            this._tableLayoutPanel1.Controls.Add( this._zipCustomFieldview, 6, 2 );
            this._tableLayoutPanel1.Controls.Add( this._flowLayoutPanel1, 0, 4 );
            this._tableLayoutPanel1.Controls.Add( this._addressOneUltraTextEditor, 0, 0 );
            this._tableLayoutPanel1.Controls.Add( this._countyCustomFieldview, 0, 3 );
            this._tableLayoutPanel1.Controls.Add( this._stateComboBox, 4, 2 );
            this._tableLayoutPanel1.Controls.Add( this._countryCustomFieldview, 4, 3 );
            this._tableLayoutPanel1.Controls.Add( this._addressTwoUltraTextEditor, 0, 1 );
            this._tableLayoutPanel1.Controls.Add( this._addressThreeUltraTextEditor, 0, 2 );
            this._tableLayoutPanel1.Controls.Add( this._countryUltraLabel, 2, 3 );
            this._tableLayoutPanel1.Controls.Add( this._stateUltraLabel, 2, 2 );
            this._tableLayoutPanel1.Controls.Add( this._zipUltraLabel5, 5, 2 );
            this._tableLayoutPanel1.Controls.Add( this._directionsLinkLabel, 0, 5 );
            this._tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
            this._tableLayoutPanel1.Margin = new System.Windows.Forms.Padding( 0 );
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 6;
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 25F ) );
            this._tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this._tableLayoutPanel1.Size = new System.Drawing.Size( 410, 127 );
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ) );
            this._flowLayoutPanel1.AutoSize = true;
            this._flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel1.SetColumnSpan( this._flowLayoutPanel1, 7 );
            this._flowLayoutPanel1.Controls.Add( this._primaryAddressUltraCheckEditor );
            this._flowLayoutPanel1.Controls.Add( this._mailingAddressUltraCheckEditor );
            this._flowLayoutPanel1.Location = new System.Drawing.Point( 0, 103 );
            this._flowLayoutPanel1.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
            this._flowLayoutPanel1.MinimumSize = new System.Drawing.Size( 200, 0 );
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size( 395, 19 );
            this._flowLayoutPanel1.TabIndex = 11;
            this._flowLayoutPanel1.WrapContents = false;
            // 
            // _directionsLinkLabel
            // 
            this._directionsLinkLabel.AutoSize = true;
            this._tableLayoutPanel1.SetColumnSpan( this._directionsLinkLabel, 7 );
            this._directionsLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._directionsLinkLabel.Location = new System.Drawing.Point( 0, 125 );
            this._directionsLinkLabel.Margin = new System.Windows.Forms.Padding( 0, 0, 3, 0 );
            this._directionsLinkLabel.Name = "_directionsLinkLabel";
            this._directionsLinkLabel.Size = new System.Drawing.Size( 395, 20 );
            this._directionsLinkLabel.TabIndex = 12;
            this._directionsLinkLabel.Click += new System.EventHandler( this._directionsLinkLabel_Click );
            // 
            // ContactAddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this._tableLayoutPanel1 );
            this.Margin = new System.Windows.Forms.Padding( 0 );
            this.Name = "ContactAddressControl";
            this.Size = new System.Drawing.Size( 410, 127 );
            ( (System.ComponentModel.ISupportInitialize)( this._addressOneUltraTextEditor ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._addressTwoUltraTextEditor ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._addressThreeUltraTextEditor ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._cityCustomFieldview ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._countyCustomFieldview ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._countryCustomFieldview ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._stateComboBox ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._zipCustomFieldview ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._contactErrorProvider ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._primaryAddressUltraCheckEditor ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._mailingAddressUltraCheckEditor ) ).EndInit();
            this._tableLayoutPanel1.ResumeLayout( false );
            this._tableLayoutPanel1.PerformLayout();
            this._flowLayoutPanel1.ResumeLayout( false );
            this._flowLayoutPanel1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        
        

        #endregion
        
        private System.ComponentModel.IContainer components;

        private const string DefaultAddressPositions = "1;";

        private System.Data.DataSet _datasource;
        private int _contactKey;
        private bool _intializing;
        private bool _enabled;
        private System.Data.DataRow _contactRow;

        private TelveTro.Common.Controls.CaptionLabel _stateUltraLabel;
        private TelveTro.Common.Controls.CaptionLabel _countryUltraLabel;
        private TelveTro.Common.Controls.CaptionLabel _zipUltraLabel5;
        private TelveTro.Common.Controls.States.StateCombo _stateComboBox;
        private TelveTro.Common.CustomFieldview.CustomFieldview _zipCustomFieldview;
        private TelveTro.Common.CustomFieldview.CustomFieldview _cityCustomFieldview;
        private TelveTro.Common.CustomFieldview.CustomFieldview _countyCustomFieldview;
        private TelveTro.Common.CustomFieldview.CustomFieldview _countryCustomFieldview;

        private Infragistics.Win.UltraWinEditors.UltraTextEditor _addressOneUltraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _addressTwoUltraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _addressThreeUltraTextEditor;

        private TelveTro.Practice.Controls.PracticeErrorProvider _contactErrorProvider;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _primaryAddressUltraCheckEditor;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _mailingAddressUltraCheckEditor;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;
        private System.Windows.Forms.LinkLabel _directionsLinkLabel;
        private TelveTro.Common.Controls.ContextMenuButtonWithTableLayout _picker;
    }
}

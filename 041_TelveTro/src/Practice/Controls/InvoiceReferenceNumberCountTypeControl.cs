/*
 * Shows the invoice reference number counting options as six check boxes and converts them to and
 * from a flags value of InvoiceReferenceNumberCountTypes. Firm year, period and calendar year are
 * mutually exclusive: the setter rejects combinations of them, and their CheckedChanged handlers
 * disable the other two while one is checked. Each check box change raises
 * InvoiceReferenceNumberCountTypeChanged, and PerformTranslation fills the captions from resource
 * strings and glossary terms.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema.Enumerations;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Controls
{
    public class InvoiceReferenceNumberCountTypeControl : UserControl, ITranslator
    {
        private System.ComponentModel.IContainer components;
        private CaptionUltraCheckEditor _associateUltraCheckEditor;
        private CaptionLabel _basedOnLabel;
        private CaptionUltraCheckEditor _firmYearUltraCheckEditor;
        private CaptionUltraCheckEditor _partnerUltraCheckEditor;
        private CaptionUltraCheckEditor _officeUltraCheckEditor;
        private CaptionUltraCheckEditor _yearUltraCheckEditor;
        private CaptionUltraCheckEditor _periodUltraCheckEditor;
        private TableLayoutPanel _tableLayoutPanelInvoiceRef;

        public InvoiceReferenceNumberCountTypeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by every check box's CheckedChanged handler, so one setter call can raise it once
        /// for each box whose state changes.
        /// </summary>
        public event EventHandler InvoiceReferenceNumberCountTypeChanged;

        /// <summary>
        /// The getter never returns null despite the nullable type; with nothing checked it returns
        /// None. For example, with Associate and calendar year checked it returns Associate |
        /// CalendarYear.
        /// </summary>
        [DefaultValue(0)]
        public InvoiceReferenceNumberCountTypes? InvoiceReferenceNumberCountType
        {
            get
            {
                InvoiceReferenceNumberCountTypes value = InvoiceReferenceNumberCountTypes.None;
                if ( _associateUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.Associate;
                }
                if ( _firmYearUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.FirmYear;
                }
                if ( _officeUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.Office;
                }
                if ( _partnerUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.Partner;
                }
                if ( _periodUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.Period;
                }
                if ( _yearUltraCheckEditor.Checked )
                {
                    value |= InvoiceReferenceNumberCountTypes.CalendarYear;
                }
                return value;
            }
            set
            {
                // The three exclusive flags are read up front so the check below can run before
                // any box is touched.
                bool isFirmYear = IsSet( value, InvoiceReferenceNumberCountTypes.FirmYear );
                bool isPeriod = IsSet( value, InvoiceReferenceNumberCountTypes.Period );
                bool isYear = IsSet( value, InvoiceReferenceNumberCountTypes.CalendarYear );

                // Throws if two or more of FirmYear, Period and CalendarYear are set, for example
                // FirmYear | Period, leaving every check box unchanged. A null value passes and
                // clears all six boxes.
                if ( ( isFirmYear && ( isPeriod || isYear ) ) || ( isPeriod && isYear ) )
                {
                    throw new InvalidOperationException( Strings.InvoiceReferenceNumberCountTypeControl_OnlySingleSelection );
                }

                _associateUltraCheckEditor.Checked = IsSet( value, InvoiceReferenceNumberCountTypes.Associate );
                _firmYearUltraCheckEditor.Checked = isFirmYear;
                _officeUltraCheckEditor.Checked = IsSet( value, InvoiceReferenceNumberCountTypes.Office );
                _partnerUltraCheckEditor.Checked = IsSet( value, InvoiceReferenceNumberCountTypes.Partner );
                _periodUltraCheckEditor.Checked = isPeriod;
                _yearUltraCheckEditor.Checked = isYear;
            }
        }

        private void OnInvoiceReferenceNumberCountTypeChanged()
        {
            EventHandler handler = this.InvoiceReferenceNumberCountTypeChanged;
            handler?.Invoke( this, EventArgs.Empty );
        }

        /// <summary>
        /// Returns false for null. Otherwise the lifted AND keeps only the tested bit, so Associate
        /// | Office tested for Office gives a non-zero result and returns true.
        /// </summary>
        private static bool IsSet( InvoiceReferenceNumberCountTypes? value, InvoiceReferenceNumberCountTypes invoiceReferenceNumberCountType )
        {
            return ( value != null && ( ( value & invoiceReferenceNumberCountType ) > 0 ) );
        }

        private void _associateUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        /// <summary>
        /// Checking firm year disables period and calendar year. Unchecking it re-enables each of
        /// them only if the other is still unchecked. The period and year handlers below follow the
        /// same pattern for their own pair, so at most one of the three stays enabled once one is
        /// checked.
        /// </summary>
        private void _firmYearUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            bool enabled = !_firmYearUltraCheckEditor.Checked;
            _periodUltraCheckEditor.Enabled = enabled && !_yearUltraCheckEditor.Checked;
            _yearUltraCheckEditor.Enabled = enabled && !_periodUltraCheckEditor.Checked;
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        private void _partnerUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        private void _periodUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            bool enabled = !_periodUltraCheckEditor.Checked;
            _firmYearUltraCheckEditor.Enabled = enabled && !_yearUltraCheckEditor.Checked;
            _yearUltraCheckEditor.Enabled = enabled && !_firmYearUltraCheckEditor.Checked;
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        private void _officeUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        private void _yearUltraCheckEditor_CheckedChanged( object sender, EventArgs e )
        {
            bool enabled = !_yearUltraCheckEditor.Checked;
            _firmYearUltraCheckEditor.Enabled = enabled && !_periodUltraCheckEditor.Checked;
            _periodUltraCheckEditor.Enabled = enabled && !_firmYearUltraCheckEditor.Checked;
            OnInvoiceReferenceNumberCountTypeChanged();
        }

        #region ITranslator Members

        /// <summary>
        /// The captions come from the glossary, so firm-specific names for associate, firm year,
        /// partner and office appear in the labels. The firm year and office captions wrap the
        /// glossary term in a formatted resource string.
        /// </summary>
        public void PerformTranslation()
        {
            _basedOnLabel.Text = Strings.InvoiceReferenceNumberCountTypeControl_BasedOn;
            _associateUltraCheckEditor.Text = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Associate ).Singular;
            _firmYearUltraCheckEditor.Text = Strings.InvoiceReferenceNumberCountTypeControl_FirmYear.Format( GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.FirmYear ).Singular );
            _partnerUltraCheckEditor.Text = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Partner ).Singular;
            _officeUltraCheckEditor.Text = Strings.InvoiceReferenceNumberCountTypeControl_InvoiceOffice.Format( GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Office ).Singular );
            _yearUltraCheckEditor.Text = Strings.InvoiceReferenceNumberCountTypeControl_CalendarYear;
            _periodUltraCheckEditor.Text = Strings.InvoiceReferenceNumberCountTypeControl_Period;
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _associateUltraCheckEditor = new CaptionUltraCheckEditor();
            _basedOnLabel = new CaptionLabel();
            _firmYearUltraCheckEditor = new CaptionUltraCheckEditor();
            _partnerUltraCheckEditor = new CaptionUltraCheckEditor();
            _officeUltraCheckEditor = new CaptionUltraCheckEditor();
            _yearUltraCheckEditor = new CaptionUltraCheckEditor();
            _periodUltraCheckEditor = new CaptionUltraCheckEditor();
            _tableLayoutPanelInvoiceRef = new TableLayoutPanel();
            ((ISupportInitialize)(_associateUltraCheckEditor)).BeginInit();
            ((ISupportInitialize)(_firmYearUltraCheckEditor)).BeginInit();
            ((ISupportInitialize)(_partnerUltraCheckEditor)).BeginInit();
            ((ISupportInitialize)(_officeUltraCheckEditor)).BeginInit();
            ((ISupportInitialize)(_yearUltraCheckEditor)).BeginInit();
            ((ISupportInitialize)(_periodUltraCheckEditor)).BeginInit();
            _tableLayoutPanelInvoiceRef.SuspendLayout();
            this.SuspendLayout();
            // 
            // _associateUltraCheckEditor
            // 
            this._associateUltraCheckEditor.AutoSize = true;
            this._associateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._associateUltraCheckEditor.Location = new System.Drawing.Point( 3, 25 );
            this._associateUltraCheckEditor.Name = "_associateUltraCheckEditor";
            this._associateUltraCheckEditor.Size = new System.Drawing.Size( 14, 16 );
            this._associateUltraCheckEditor.TabIndex = 1;
            this._associateUltraCheckEditor.CheckedChanged += new System.EventHandler( this._associateUltraCheckEditor_CheckedChanged );
            // 
            // _basedOnLabel
            // 
            this._basedOnLabel.AutoSize = true;
            this._tableLayoutPanelInvoiceRef.SetColumnSpan( this._basedOnLabel, 3 );
            this._basedOnLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._basedOnLabel.Location = new System.Drawing.Point( 3, 0 );
            this._basedOnLabel.Name = "_basedOnLabel";
            this._basedOnLabel.Size = new System.Drawing.Size( 328, 22 );
            this._basedOnLabel.TabIndex = 0;
            // 
            // _firmYearUltraCheckEditor
            // 
            this._firmYearUltraCheckEditor.AutoSize = true;
            this._firmYearUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmYearUltraCheckEditor.Location = new System.Drawing.Point( 43, 25 );
            this._firmYearUltraCheckEditor.Name = "_firmYearUltraCheckEditor";
            this._firmYearUltraCheckEditor.Size = new System.Drawing.Size( 288, 16 );
            this._firmYearUltraCheckEditor.TabIndex = 3;
            this._firmYearUltraCheckEditor.CheckedChanged += new System.EventHandler( this._firmYearUltraCheckEditor_CheckedChanged );
            // 
            // _partnerUltraCheckEditor
            // 
            this._partnerUltraCheckEditor.AutoSize = true;
            this._partnerUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._partnerUltraCheckEditor.Location = new System.Drawing.Point( 23, 47 );
            this._partnerUltraCheckEditor.Name = "_partnerUltraCheckEditor";
            this._partnerUltraCheckEditor.Size = new System.Drawing.Size( 14, 16 );
            this._partnerUltraCheckEditor.TabIndex = 5;
            this._partnerUltraCheckEditor.CheckedChanged += new System.EventHandler( this._partnerUltraCheckEditor_CheckedChanged );
            // 
            // _officeUltraCheckEditor
            // 
            this._officeUltraCheckEditor.AutoSize = true;
            this._officeUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._officeUltraCheckEditor.Location = new System.Drawing.Point( 3, 47 );
            this._officeUltraCheckEditor.Name = "_officeUltraCheckEditor";
            this._officeUltraCheckEditor.Size = new System.Drawing.Size( 14, 16 );
            this._officeUltraCheckEditor.TabIndex = 4;
            this._officeUltraCheckEditor.CheckedChanged += new System.EventHandler( this._officeUltraCheckEditor_CheckedChanged );
            // 
            // _yearUltraCheckEditor
            // 
            this._yearUltraCheckEditor.AutoSize = true;
            this._yearUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._yearUltraCheckEditor.Location = new System.Drawing.Point( 23, 25 );
            this._yearUltraCheckEditor.Name = "_yearUltraCheckEditor";
            this._yearUltraCheckEditor.Size = new System.Drawing.Size( 14, 16 );
            this._yearUltraCheckEditor.TabIndex = 2;
            this._yearUltraCheckEditor.CheckedChanged += new System.EventHandler( this._yearUltraCheckEditor_CheckedChanged );
            // 
            // _periodUltraCheckEditor
            // 
            this._periodUltraCheckEditor.AutoSize = true;
            this._periodUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._periodUltraCheckEditor.Location = new System.Drawing.Point( 43, 47 );
            this._periodUltraCheckEditor.Name = "_periodUltraCheckEditor";
            this._periodUltraCheckEditor.Size = new System.Drawing.Size( 288, 16 );
            this._periodUltraCheckEditor.TabIndex = 6;
            this._periodUltraCheckEditor.CheckedChanged += new System.EventHandler( this._periodUltraCheckEditor_CheckedChanged );
            // 
            // _tableLayoutPanelInvoiceRef
            // 
            this._tableLayoutPanelInvoiceRef.AutoSize = true;
            this._tableLayoutPanelInvoiceRef.ColumnCount = 3;
            this._tableLayoutPanelInvoiceRef.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this._tableLayoutPanelInvoiceRef.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this._tableLayoutPanelInvoiceRef.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._basedOnLabel, 0, 0 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._periodUltraCheckEditor, 2, 2 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._yearUltraCheckEditor, 1, 1 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._partnerUltraCheckEditor, 1, 2 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._associateUltraCheckEditor, 0, 1 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._officeUltraCheckEditor, 0, 2 );
            this._tableLayoutPanelInvoiceRef.Controls.Add( this._firmYearUltraCheckEditor, 2, 1 );
            this._tableLayoutPanelInvoiceRef.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelInvoiceRef.Location = new System.Drawing.Point( 0, 0 );
            this._tableLayoutPanelInvoiceRef.Name = "_tableLayoutPanelInvoiceRef";
            this._tableLayoutPanelInvoiceRef.RowCount = 3;
            this._tableLayoutPanelInvoiceRef.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 22F ) );
            this._tableLayoutPanelInvoiceRef.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 22F ) );
            this._tableLayoutPanelInvoiceRef.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 22F ) );
            this._tableLayoutPanelInvoiceRef.Size = new System.Drawing.Size( 334, 64 );
            this._tableLayoutPanelInvoiceRef.TabIndex = 7;
            // 
            // InvoiceReferenceNumberCountTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this._tableLayoutPanelInvoiceRef );
            this.Name = "InvoiceReferenceNumberCountTypeControl";
            this.Size = new System.Drawing.Size( 334, 64 );
            ((ISupportInitialize)(_associateUltraCheckEditor)).EndInit();
            ((ISupportInitialize)(_firmYearUltraCheckEditor)).EndInit();
            ((ISupportInitialize)(_partnerUltraCheckEditor)).EndInit();
            ((ISupportInitialize)(_officeUltraCheckEditor)).EndInit();
            ((ISupportInitialize)(_yearUltraCheckEditor)).EndInit();
            ((ISupportInitialize)(_periodUltraCheckEditor)).EndInit();
            this._tableLayoutPanelInvoiceRef.ResumeLayout( false );
            this._tableLayoutPanelInvoiceRef.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}

/*
 * Shows a read-only summary of a time or expense entry: staff, client, engagement, activity and,
 * on request, project descriptions in a labelled grid under a header. Callers set and read the
 * text through the description properties, which go straight to the editors. Captions are filled
 * in when the control is built. ShowProjectsBox reveals the hidden project row by trading grid
 * cells with the engagement pair.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class TimeExpenseStandardInfoPanel : UserControl, ITranslator
    {
        private IContainer components = null;
        /// <summary>
        /// Set by ShowProjectsBox so the cell swap happens only once; a second swap would move the
        /// two pairs back.
        /// </summary>
        private bool projectBoxVisible;

        private UltraTextEditor _projectUltraTextEditor;
        private CaptionLabel _projectLabel;
        private CaptionHeaderLabel _entryInformationHeaderLabel;
        private CaptionLabel _staffLabel;
        private UltraTextEditor _staffUltraTextEditor;
        private CaptionLabel _activityLabel;
        private CaptionLabel _engagementLabel;
        private CaptionLabel _clientLabel;
        private UltraTextEditor _activityUltraTextEditor;
        private UltraTextEditor _engagementUltraTextEditor;
        private UltraTextEditor _clientUltraTextEditor;
        /// <summary>
        /// Seven columns: 8px margin, auto-sized label, 48% editor, 4% gap, auto-sized label, 48%
        /// editor, 15px margin. Row 1 holds staff and engagement, row 2 client and activity, row 3
        /// the project pair.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        public TimeExpenseStandardInfoPanel()
        {
            InitializeComponent();

            // Captions are looked up only when DesignMode reports false.
            if (!DesignMode)
                PerformTranslation();
        }

        public void ShowProjectsBox()
        {
            if (!projectBoxVisible)
            {
                projectBoxVisible = true;
                _projectLabel.Visible = true;
                _projectUltraTextEditor.Visible = true;

                // Both project cells are saved before any SetCellPosition call, because the swap
                // overwrites them.
                TableLayoutPanelCellPosition position = tableLayoutPanel1.GetCellPosition(_projectLabel);
                TableLayoutPanelCellPosition ultraTextEditorPosition = tableLayoutPanel1.GetCellPosition(_projectUltraTextEditor);

                // The project pair takes the engagement cells (columns 4 and 5, row 1), placing it
                // beside staff, and engagement moves down to the old project cells (columns 1 and
                // 2, row 3).
                tableLayoutPanel1.SetCellPosition(_projectLabel, tableLayoutPanel1.GetCellPosition(_engagementLabel));
                tableLayoutPanel1.SetCellPosition(_projectUltraTextEditor, tableLayoutPanel1.GetCellPosition(_engagementUltraTextEditor));

                tableLayoutPanel1.SetCellPosition(_engagementLabel, position);
                tableLayoutPanel1.SetCellPosition(_engagementUltraTextEditor, ultraTextEditorPosition);
            }
        }

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("")]
        public string GalsaVelscription
        {
            // Each description property reads the editor's Text but writes its Value.
            get { return _clientUltraTextEditor.Text; }
            set { _clientUltraTextEditor.Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("")]
        public string EngagementDescription
        {
            get { return _engagementUltraTextEditor.Text; }
            set { _engagementUltraTextEditor.Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("")]
        public string ProjectDescription
        {
            get { return _projectUltraTextEditor.Text; }
            set { _projectUltraTextEditor.Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("")]
        public string ActivityDescription
        {
            get { return _activityUltraTextEditor.Text; }
            set { _activityUltraTextEditor.Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),DefaultValue("")]
        public string StaffDescription
        {
            get { return _staffUltraTextEditor.Text; }
            set { _staffUltraTextEditor.Value = value; }
        }

        #endregion

        #region Glossary
        /// <summary>
        /// Each label shows the singular glossary term for its entity, so renamed terms appear
        /// here; calling this again reassigns every caption.
        /// </summary>
        public void PerformTranslation()
        {
            _entryInformationHeaderLabel.Text =  TimeAndExpenseEntryStrings.ExpenseEntryInfoPanel_EntryInformationHeaderText;
            _clientLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            _engagementLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            _activityLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
            _projectLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
            _staffLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are released by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Every editor is read-only and keeps ControlText as its disabled fore colour; the project
        /// label and editor start hidden until ShowProjectsBox runs.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this._projectUltraTextEditor = new UltraTextEditor();
            this._projectLabel = new CaptionLabel();
            this._entryInformationHeaderLabel = new CaptionHeaderLabel();
            this._staffLabel = new CaptionLabel();
            this._staffUltraTextEditor = new UltraTextEditor();
            this._activityLabel = new CaptionLabel();
            this._engagementLabel = new CaptionLabel();
            this._clientLabel = new CaptionLabel();
            this._activityUltraTextEditor = new UltraTextEditor();
            this._engagementUltraTextEditor = new UltraTextEditor();
            this._clientUltraTextEditor = new UltraTextEditor();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this._projectUltraTextEditor)).BeginInit();
            ((ISupportInitialize)(this._staffUltraTextEditor)).BeginInit();
            ((ISupportInitialize)(this._activityUltraTextEditor)).BeginInit();
            ((ISupportInitialize)(this._engagementUltraTextEditor)).BeginInit();
            ((ISupportInitialize)(this._clientUltraTextEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _projectUltraTextEditor
            // 
            appearance1.ForeColorDisabled = SystemColors.ControlText;
            this._projectUltraTextEditor.Appearance = appearance1;
            this._projectUltraTextEditor.Dock = DockStyle.Fill;
            this._projectUltraTextEditor.Location = new Point(60, 75);
            this._projectUltraTextEditor.Name = "_projectUltraTextEditor";
            this._projectUltraTextEditor.ReadOnly = true;
            this._projectUltraTextEditor.Size = new Size(222, 21);
            this._projectUltraTextEditor.TabIndex = 8;
            this._projectUltraTextEditor.Visible = false;
            // 
            // _projectLabel
            // 
            this._projectLabel.AutoSize = true;
            this._projectLabel.Dock = DockStyle.Fill;
            this._projectLabel.Location = new Point(11, 75);
            this._projectLabel.Name = "_projectLabel";
            this._projectLabel.Size = new Size(43, 21);
            this._projectLabel.TabIndex = 7;
            this._projectLabel.Visible = false;
            // 
            // _entryInformationHeaderLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._entryInformationHeaderLabel, 7);
            this._entryInformationHeaderLabel.Dock = DockStyle.Fill;
            this._entryInformationHeaderLabel.Location = new Point(3, 3);
            this._entryInformationHeaderLabel.Margin = new Padding(3);
            this._entryInformationHeaderLabel.Name = "_entryInformationHeaderLabel";
            this._entryInformationHeaderLabel.Size = new Size(619, 16);
            this._entryInformationHeaderLabel.TabIndex = 0;
            this._entryInformationHeaderLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _staffLabel
            // 
            this._staffLabel.AutoSize = true;
            this._staffLabel.Dock = DockStyle.Fill;
            this._staffLabel.Location = new Point(11, 25);
            this._staffLabel.Name = "_staffLabel";
            this._staffLabel.Size = new Size(43, 19);
            this._staffLabel.TabIndex = 1;
            // 
            // _staffUltraTextEditor
            // 
            appearance2.ForeColorDisabled = SystemColors.ControlText;
            this._staffUltraTextEditor.Appearance = appearance2;
            this._staffUltraTextEditor.Dock = DockStyle.Fill;
            this._staffUltraTextEditor.Location = new Point(60, 25);
            this._staffUltraTextEditor.Name = "_staffUltraTextEditor";
            this._staffUltraTextEditor.ReadOnly = true;
            this._staffUltraTextEditor.Size = new Size(222, 21);
            this._staffUltraTextEditor.TabIndex = 2;
            // 
            // _activityLabel
            // 
            this._activityLabel.AutoSize = true;
            this._activityLabel.Dock = DockStyle.Fill;
            this._activityLabel.Location = new Point(307, 50);
            this._activityLabel.Name = "_activityLabel";
            this._activityLabel.Size = new Size(72, 19);
            this._activityLabel.TabIndex = 9;
            // 
            // _engagementLabel
            // 
            this._engagementLabel.AutoSize = true;
            this._engagementLabel.Dock = DockStyle.Fill;
            this._engagementLabel.Location = new Point(307, 25);
            this._engagementLabel.Name = "_engagementLabel";
            this._engagementLabel.Size = new Size(72, 19);
            this._engagementLabel.TabIndex = 5;
            // 
            // _clientLabel
            // 
            this._clientLabel.AutoSize = true;
            this._clientLabel.Dock = DockStyle.Fill;
            this._clientLabel.Location = new Point(11, 50);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new Size(43, 19);
            this._clientLabel.TabIndex = 3;
            // 
            // _activityUltraTextEditor
            // 
            appearance3.ForeColorDisabled = SystemColors.ControlText;
            this._activityUltraTextEditor.Appearance = appearance3;
            this._activityUltraTextEditor.Dock = DockStyle.Fill;
            this._activityUltraTextEditor.Location = new Point(385, 50);
            this._activityUltraTextEditor.Name = "_activityUltraTextEditor";
            this._activityUltraTextEditor.ReadOnly = true;
            this._activityUltraTextEditor.Size = new Size(222, 21);
            this._activityUltraTextEditor.TabIndex = 10;
            // 
            // _engagementUltraTextEditor
            // 
            appearance4.ForeColorDisabled = SystemColors.ControlText;
            this._engagementUltraTextEditor.Appearance = appearance4;
            this._engagementUltraTextEditor.Dock = DockStyle.Fill;
            this._engagementUltraTextEditor.Location = new Point(385, 25);
            this._engagementUltraTextEditor.Name = "_engagementUltraTextEditor";
            this._engagementUltraTextEditor.ReadOnly = true;
            this._engagementUltraTextEditor.Size = new Size(222, 21);
            this._engagementUltraTextEditor.TabIndex = 6;
            // 
            // _clientUltraTextEditor
            // 
            appearance5.ForeColorDisabled = SystemColors.ControlText;
            this._clientUltraTextEditor.Appearance = appearance5;
            this._clientUltraTextEditor.Dock = DockStyle.Fill;
            this._clientUltraTextEditor.Location = new Point(60, 50);
            this._clientUltraTextEditor.Name = "_clientUltraTextEditor";
            this._clientUltraTextEditor.ReadOnly = true;
            this._clientUltraTextEditor.Size = new Size(222, 21);
            this._clientUltraTextEditor.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
            this.tableLayoutPanel1.Controls.Add(this._entryInformationHeaderLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._activityUltraTextEditor, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this._activityLabel, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this._staffLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._clientLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._clientUltraTextEditor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._staffUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._projectLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._projectUltraTextEditor, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._engagementLabel, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this._engagementUltraTextEditor, 5, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.MinimumSize = new Size(400, 100);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new Size(625, 108);
            this.tableLayoutPanel1.TabIndex = 27;
            // 
            // TimeExpenseStandardInfoPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "TimeExpenseStandardInfoPanel";
            this.Size = new Size(625, 108);
            ((ISupportInitialize)(this._projectUltraTextEditor)).EndInit();
            ((ISupportInitialize)(this._staffUltraTextEditor)).EndInit();
            ((ISupportInitialize)(this._activityUltraTextEditor)).EndInit();
            ((ISupportInitialize)(this._engagementUltraTextEditor)).EndInit();
            ((ISupportInitialize)(this._clientUltraTextEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

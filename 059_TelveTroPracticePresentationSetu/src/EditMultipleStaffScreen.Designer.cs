using System;
using System.ComponentModel;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinTabControl;
using Caption = TelveTro.Common.Controls.CaptionRadioButton;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Summary description for EditMultipleStaffScreen.
	/// </summary>
	[NoZenlelixHelp("Handled by the associated Form class")]
	public class EditMultipleStaffScreen : System.Windows.Forms.UserControl, ITranslator
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl editStaffUltraTabControl;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl chooseActionUltraTabPageControl;
		private CaptionRadioButton editStaffRadioButton;
		private CaptionLabel _chooseActionLabel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _finishButton;
		private System.Windows.Forms.Button _nextButton;
		private System.Windows.Forms.Button _backButton;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl selectStaffUltraTabPageControl;
		private DoubleSelectionPaged _staffDoubleSelection;
		private CaptionLabel _selectStaffLabel;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private MultipleUpdateWithPreview multipleUpdateWithPreview1;
		private CaptionRadioButton copyStaffRatesRadioButton;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl selectRateTableUltraTabPageControl;
		private CopyStaffRateView copyStaffRateView;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private DoubleSelectionPaged securityGroupDoubleSelection;
		private CaptionRadioButton securityGroupRadioButton;
		private CaptionLabel staffSecurityGroupDescriptionLabel;
		private CaptionRadioButton copyTargetsRadioButton;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
		private CopyTargetsScreen copyTargetsScreen;
		private CaptionLabel copyTargetInstructionLabel;
		private CaptionRadioButton staffBenefitsRadioButton;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl selectBenefitsUltraTabPage;
		private DoubleSelectionPaged benefitDoubleSelection;
		private CaptionLabel _benefitsMainLabel;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
		private EditMultipleStaffSkills editMultipleStaffSkills1;
		private CaptionRadioButton addStaffSkillsRadioButton;
		private CaptionLabel _skillInstructionLabel;
		private System.Windows.Forms.FlowLayoutPanel _buttonFlowLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel _mainPageTableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;

		public event EventHandler<EventArgs> BackButtonClicked;

		public event EventHandler<EventArgs> NextButtonClicked;

		public event EventHandler<EventArgs> FinishButtonClicked;

		public event EventHandler<EventArgs> CancelButtonClicked;

		public event EventHandler<EventArgs> SecuritySelectionChanged;

		public event EventHandler<EventArgs> BenefitSelectionChanged;

		public EditMultipleStaffScreen()
		{
			InitializeComponent();

			if (!ZenlelixEnvironment.InVisualStudio)
			{
                var authorization = ServiceManager.CurrentDataService.Authorization;
                var privileges = authorization.Privileges;

                _staffDoubleSelection.Initialize(
                    ServiceManager.CurrentDataService,
                    StaffEntity.Instance,
                    "Staff",
                    Expression.IsNull(Fields.DateLeft)
                    & TableModules.Staff.OfficeSecurityRestriction(authorization,
                        Privileges.CSP_Data_Staff_Edit_Others_MOSO,
                        Fields.OfficeKey,
                        selfRestriction =>
                        {
                            if (privileges.HasRole(
                                    Privileges.CSP_Data_Staff_Edit_Self)
                                && !privileges.HasRole(
                                    Privileges.CSP_Data_Staff_Edit_Others))
                            {
                                selfRestriction = Fields.StaffKey == authorization.StaffKey;
                            }

                            return selfRestriction;
                        }),
                    null,
                    null,
                    new[]
				        {
				            new GridColumnDescriptor(StaffEntity.StaffKeyColumnDescriptor) { IsKeyValue =true},
                            new GridColumnDescriptor(StaffEntity.StaffIdColumnDescriptor)
                                {LabelGetter= ()=>DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "staff_id"), SortOption = GridColumnSortOption.Normal},
                            new GridColumnDescriptor(StaffEntity.DescriptionColumnDescriptor) {LabelGetter=()=>DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description"), Width= 2},
				        },
                    "EditMultipleStaffScreen.StaffDoubleSelectionPaged.Left",
                    "EditMultipleStaffScreen.StaffDoubleSelectionPaged.Right");

                securityGroupDoubleSelection.Initialize(
                    ServiceManager.CurrentDataService,
                    SecurityGroupEntity.Instance,
                    "Security_Group",
                    null,
                    null,
                    null,
                    new[]
				        {
				            new GridColumnDescriptor(SecurityGroupEntity.SecurityGroupKey) { IsKeyValue =true},
                            new GridColumnDescriptor(SecurityGroupEntity.Description) {LabelGetter=()=>Strings.EditMultipleStaffScreen_SelectSecurityGroup_DescriptionColumnHeader, },
				        },
                    "EditMultipleStaffScreen.SecurityGroupDoubleSelection.Left",
                    "EditMultipleStaffScreen.SecurityGroupDoubleSelection.Right");

                benefitDoubleSelection.Initialize(
                    ServiceManager.CurrentDataService,
                    BenefitEntity.Instance,
                    "Benefit",
                    null,
                    null,
                    null,
                    new[]
				        {
				            new GridColumnDescriptor(BenefitEntity.BenefitKey) { IsKeyValue =true},
                            new GridColumnDescriptor(BenefitEntity.Description) {LabelGetter=()=>Strings.EditMultipleStaffScreen_SelectBenefits_DescriptionColumnHeader, },
				        },
                    "EditMultipleStaffScreen.BenefitDoubleSelectionPaged.Left",
                    "EditMultipleStaffScreen.BenefitDoubleSelectionPaged.Right",
                    Entities.Benefit.Redefine(Fields.Description, Expression.Constant(
                        Expression.IfThenElse(Fields.BenefitTypeKey == (Enum)BenefitType.CompTime, Strings.EditMultipleStaffScreen_CompTime, Fields.Description))));
			}
		}

		private void EditMultipleStaffScreen_Load(object sender, EventArgs e)
		{
			AlignRadioSelections();
			editStaffRadioButton.Checked = true;
		}

		private void _nextButton_Click(object sender, EventArgs e)
		{
			OnNextButtonClicked();
		}

		protected virtual void OnBackButtonClicked()
		{
			if (BackButtonClicked != null)
			{
				BackButtonClicked(this, EventArgs.Empty);
			}
		}

		protected virtual void OnNextButtonClicked()
		{
			if (NextButtonClicked != null)
			{
				NextButtonClicked(this, EventArgs.Empty);
			}
		}

		protected virtual void OnFinishButtonClicked()
		{
			if (FinishButtonClicked != null)
			{
				FinishButtonClicked(this, EventArgs.Empty);
			}
		}

		protected virtual void OnCancelButtonClicked()
		{
			if (CancelButtonClicked != null)
			{
				CancelButtonClicked(this, EventArgs.Empty);
			}
		}

		private void _backButton_Click(object sender, EventArgs e)
		{
			OnBackButtonClicked();
		}

		private void _finishButton_Click(object sender, EventArgs e)
		{
			OnFinishButtonClicked();
		}

		private void _cancelButton_Click(object sender, EventArgs e)
		{
			OnCancelButtonClicked();
		}

		private void _staffDoubleSelection_SelectionChanged(object sender, EventArgs e)
		{
			_nextButton.Enabled = _staffDoubleSelection.SelectionCount > 0;
		}

		public string ActiveTabKey
		{
			get { return editStaffUltraTabControl.SelectedTab.Key; }
		}


		public bool EditStaffChecked
		{
			get { return editStaffRadioButton.Checked; }
		}

		public bool CopyStaffRatesChecked
		{
			get { return copyStaffRatesRadioButton.Checked; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CopyStaffSecurityGroupsVisible
		{
			get { return securityGroupRadioButton.Visible; }
			set
			{
				if (value)
				{
					securityGroupRadioButton.Show();
				}
				else
				{
					securityGroupRadioButton.Hide();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ChangeStaffBenefitsVisible
		{
			get { return staffBenefitsRadioButton.Visible; }
			set { staffBenefitsRadioButton.Visible = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CopyStaffRatesVisible
		{
			get { return copyStaffRatesRadioButton.Visible; }
			set { copyStaffRatesRadioButton.Visible = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CopyStaffTargetsVisible
		{
			get { return copyTargetsRadioButton.Visible; }
			set { copyTargetsRadioButton.Visible = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AddStaffSkillsVisible
		{
			get { return addStaffSkillsRadioButton.Visible; }
			set { addStaffSkillsRadioButton.Visible = value; }
		}

		public void AlignRadioSelections()
		{
			int y = editStaffRadioButton.Location.Y;
			if (staffBenefitsRadioButton.Visible)
			{
				y = y + 50;
				staffBenefitsRadioButton.Location = new System.Drawing.Point(copyStaffRatesRadioButton.Location.X,
					y);
			}

			if (copyStaffRatesRadioButton.Visible)
			{
				y = y + 50;
				copyStaffRatesRadioButton.Location = new System.Drawing.Point(copyStaffRatesRadioButton.Location.X,
					y);
			}

			if (securityGroupRadioButton.Visible)
			{
				y = y + 50;
				securityGroupRadioButton.Location = new System.Drawing.Point(securityGroupRadioButton.Location.X,
					y);
			}

			if (copyTargetsRadioButton.Visible)
			{
				y = y + 50;
				copyTargetsRadioButton.Location = new System.Drawing.Point(copyTargetsRadioButton.Location.X,
					y);
			}

			if (addStaffSkillsRadioButton.Visible)
			{
				y = y + 50;
				addStaffSkillsRadioButton.Location = new System.Drawing.Point(copyTargetsRadioButton.Location.X,
					y);
			}
		}

		public bool CopyStaffSecurityGroupsChecked
		{
			get { return securityGroupRadioButton.Checked; }
		}

		public bool CopyStaffTargetsChecked
		{
			get { return copyTargetsRadioButton.Checked; }
		}

		public bool ChangeStaffBenefitsChecked
		{
			get { return staffBenefitsRadioButton.Checked; }
		}

		public bool AddStaffSkills
		{
			get { return addStaffSkillsRadioButton.Checked; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool NextButtonEnabled
		{
			get { return _nextButton.Enabled; }
			set { _nextButton.Enabled = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BackButtonEnabled
		{
			get { return _backButton.Enabled; }
			set { _backButton.Enabled = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FinishButtonEnabled
		{
			get { return _finishButton.Enabled; }
			set { _finishButton.Enabled = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CancelButtonEnabled
		{
			get { return _cancelButton.Enabled; }
			set { _cancelButton.Enabled = value; }
		}

		public int StaffSelectionCount
		{
			get { return _staffDoubleSelection.SelectionCount; }
		}

		public System.Collections.IEnumerable StaffKeySelection
		{
			get { return _staffDoubleSelection.GetSelectionKeyEnumerator(); }
		}

		public int SecurityGroupSelectionCount
		{
			get { return securityGroupDoubleSelection.SelectionCount; }
		}

		public int BenefitSelectionCount
		{
			get { return benefitDoubleSelection.SelectionCount; }
		}

		public System.Collections.IEnumerable BenefitKeySelection
		{
			get { return benefitDoubleSelection.GetSelectionKeyEnumerator(); }
		}

		public System.Collections.IEnumerable SecurityGroupKeySelection
		{
			get { return securityGroupDoubleSelection.GetSelectionKeyEnumerator(); }
		}

		public MultipleUpdateWithPreview StaffUpdateView { get { return multipleUpdateWithPreview1; } }

		public CopyStaffRateView CopyStaffRateView { get { return copyStaffRateView; } }

		public CopyTargetsScreen CopyTargetsScreen { get { return copyTargetsScreen; } }

		public EditMultipleStaffSkills EditMultipleStaffSkills
		{
			get { return editMultipleStaffSkills1; }
		}

		public void SetActiveTab(string tabKey)
		{
			editStaffUltraTabControl.SelectedTab = editStaffUltraTabControl.Tabs[tabKey];
		}

		public void PerformTranslation()
		{
			var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
			var benefitTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit);

			_chooseActionLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_ChooseActionLabel, staffTerm.Singular);
			addStaffSkillsRadioButton.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_AddStaffSkillsRadioButton, staffTerm.Singular);
			editStaffRadioButton.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_EditStaffRadioButton, staffTerm.Singular);
			copyTargetsRadioButton.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_CopyTargetsRadioButton, staffTerm.Singular);
			staffBenefitsRadioButton.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_ChangeStaffBenefitsRadioButton, staffTerm.Singular,  benefitTerm.Plural);
			securityGroupRadioButton.Text = Strings.EditMultipleStaffScreen_AddSecurityGroupsRadioButton;
			copyStaffRatesRadioButton.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_CopyStaffRatesRadioButton, staffTerm.Singular);
			_selectStaffLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_SelectStaffLabel, staffTerm.Plural);
			staffSecurityGroupDescriptionLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_StaffSecurityGroupMainLabel, staffTerm.Plural);
			copyTargetInstructionLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_CopyTargetsMainLabel, staffTerm.Singular, staffTerm.Plural);
			_benefitsMainLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_BenefitsMainLabel, benefitTerm.Plural);
			_skillInstructionLabel.Text = string.Format(Formatter.CurrentCulture, Strings.EditMultipleStaffScreen_SkillInstructionsMainLabel, staffTerm.Plural);
			_cancelButton.Text = Strings.Cancel;
			_finishButton.Text = Strings.Finish;
			_nextButton.Text = Strings.Next;
			_backButton.Text = Strings.Back;
			copyStaffRateView.PerformTranslation();
			copyTargetsScreen.PerformTranslation();
		}

		private void securityGroupDoubleSelection_SelectionChanged(object sender, EventArgs e)
		{
			OnSecurityGroupSelectionChanged();
		}

		protected void OnSecurityGroupSelectionChanged()
		{
			if (SecuritySelectionChanged != null)
			{
				SecuritySelectionChanged(this, EventArgs.Empty);
			}
		}

		private void benefitDoubleSelection_SelectionChanged(object sender, EventArgs e)
		{
			OnBenefitSelectionChanged();
		}

		protected void OnBenefitSelectionChanged()
		{
			if (BenefitSelectionChanged != null)
			{
				BenefitSelectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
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
            Infragistics.Win.UltraWinTabControl.UltraTab chooseActionUltraTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab selectStaffUltraTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.chooseActionUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this._mainPageTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._chooseActionLabel = new CaptionLabel();
            this.addStaffSkillsRadioButton = new CaptionRadioButton();
            this.editStaffRadioButton = new CaptionRadioButton();
            this.copyTargetsRadioButton = new CaptionRadioButton();
            this.staffBenefitsRadioButton = new CaptionRadioButton();
            this.securityGroupRadioButton = new CaptionRadioButton();
            this.copyStaffRatesRadioButton = new CaptionRadioButton();
            this.selectStaffUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._staffDoubleSelection = new DoubleSelectionPaged();
            this._selectStaffLabel = new CaptionLabel();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.selectRateTableUltraTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.staffSecurityGroupDescriptionLabel = new CaptionLabel();
            this.securityGroupDoubleSelection = new DoubleSelectionPaged();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.copyTargetInstructionLabel = new CaptionLabel();
            this.selectBenefitsUltraTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._benefitsMainLabel = new CaptionLabel();
            this.benefitDoubleSelection = new DoubleSelectionPaged();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._skillInstructionLabel = new CaptionLabel();
            this.editStaffUltraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this._cancelButton = new System.Windows.Forms.Button();
            this._finishButton = new System.Windows.Forms.Button();
            this._nextButton = new System.Windows.Forms.Button();
            this._backButton = new System.Windows.Forms.Button();
            this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.multipleUpdateWithPreview1 = new MultipleUpdateWithPreview();
            this.copyStaffRateView = new CopyStaffRateView();
            this.copyTargetsScreen = new CopyTargetsScreen();
            this.editMultipleStaffSkills1 = new EditMultipleStaffSkills();
            this.chooseActionUltraTabPageControl.SuspendLayout();
            this._mainPageTableLayoutPanel.SuspendLayout();
            this.selectStaffUltraTabPageControl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.ultraTabPageControl1.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.selectRateTableUltraTabPageControl.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.ultraTabPageControl2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.ultraTabPageControl3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.selectBenefitsUltraTabPage.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.ultraTabPageControl4.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editStaffUltraTabControl)).BeginInit();
            this.editStaffUltraTabControl.SuspendLayout();
            this._buttonFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chooseActionUltraTabPageControl
            // 
            this.chooseActionUltraTabPageControl.Controls.Add(this._mainPageTableLayoutPanel);
            this.chooseActionUltraTabPageControl.Location = new System.Drawing.Point(-10000, -10000);
            this.chooseActionUltraTabPageControl.Name = "chooseActionUltraTabPageControl";
            this.chooseActionUltraTabPageControl.Size = new System.Drawing.Size(730, 380);
            // 
            // _mainPageTableLayoutPanel
            // 
            this._mainPageTableLayoutPanel.ColumnCount = 4;
            this._mainPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._mainPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._mainPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainPageTableLayoutPanel.Controls.Add(this._chooseActionLabel, 1, 1);
            this._mainPageTableLayoutPanel.Controls.Add(this.addStaffSkillsRadioButton, 2, 8);
            this._mainPageTableLayoutPanel.Controls.Add(this.editStaffRadioButton, 2, 3);
            this._mainPageTableLayoutPanel.Controls.Add(this.copyTargetsRadioButton, 2, 7);
            this._mainPageTableLayoutPanel.Controls.Add(this.staffBenefitsRadioButton, 2, 4);
            this._mainPageTableLayoutPanel.Controls.Add(this.securityGroupRadioButton, 2, 6);
            this._mainPageTableLayoutPanel.Controls.Add(this.copyStaffRatesRadioButton, 2, 5);
            this._mainPageTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPageTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._mainPageTableLayoutPanel.Name = "_mainPageTableLayoutPanel";
            this._mainPageTableLayoutPanel.RowCount = 10;
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._mainPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainPageTableLayoutPanel.Size = new System.Drawing.Size(730, 380);
            this._mainPageTableLayoutPanel.TabIndex = 13;
            // 
            // _chooseActionLabel
            // 
            this._chooseActionLabel.AutoSize = true;
            this._mainPageTableLayoutPanel.SetColumnSpan(this._chooseActionLabel, 2);
            this._chooseActionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._chooseActionLabel.Location = new System.Drawing.Point(8, 8);
            this._chooseActionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._chooseActionLabel.Name = "_chooseActionLabel";
            this._chooseActionLabel.Size = new System.Drawing.Size(711, 28);
            this._chooseActionLabel.TabIndex = 7;
            // 
            // addStaffSkillsRadioButton
            // 
            this.addStaffSkillsRadioButton.AutoSize = true;
            this.addStaffSkillsRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addStaffSkillsRadioButton.Location = new System.Drawing.Point(31, 312);
            this.addStaffSkillsRadioButton.Name = "addStaffSkillsRadioButton";
            this.addStaffSkillsRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.addStaffSkillsRadioButton.Size = new System.Drawing.Size(688, 47);
            this.addStaffSkillsRadioButton.TabIndex = 12;
            this.addStaffSkillsRadioButton.TabStop = true;
            this.addStaffSkillsRadioButton.UseVisualStyleBackColor = true;
            // 
            // editStaffRadioButton
            // 
            this.editStaffRadioButton.AutoSize = true;
            this.editStaffRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editStaffRadioButton.Location = new System.Drawing.Point(31, 47);
            this.editStaffRadioButton.Name = "editStaffRadioButton";
            this.editStaffRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.editStaffRadioButton.Size = new System.Drawing.Size(688, 47);
            this.editStaffRadioButton.TabIndex = 0;
            this.editStaffRadioButton.TabStop = true;
            this.editStaffRadioButton.UseVisualStyleBackColor = true;
            // 
            // copyTargetsRadioButton
            // 
            this.copyTargetsRadioButton.AutoSize = true;
            this.copyTargetsRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyTargetsRadioButton.Location = new System.Drawing.Point(31, 259);
            this.copyTargetsRadioButton.Name = "copyTargetsRadioButton";
            this.copyTargetsRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.copyTargetsRadioButton.Size = new System.Drawing.Size(688, 47);
            this.copyTargetsRadioButton.TabIndex = 10;
            this.copyTargetsRadioButton.TabStop = true;
            this.copyTargetsRadioButton.UseVisualStyleBackColor = true;
            // 
            // staffBenefitsRadioButton
            // 
            this.staffBenefitsRadioButton.AutoSize = true;
            this.staffBenefitsRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffBenefitsRadioButton.Location = new System.Drawing.Point(31, 100);
            this.staffBenefitsRadioButton.Name = "staffBenefitsRadioButton";
            this.staffBenefitsRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.staffBenefitsRadioButton.Size = new System.Drawing.Size(688, 47);
            this.staffBenefitsRadioButton.TabIndex = 11;
            this.staffBenefitsRadioButton.TabStop = true;
            this.staffBenefitsRadioButton.UseVisualStyleBackColor = true;
            // 
            // securityGroupRadioButton
            // 
            this.securityGroupRadioButton.AutoSize = true;
            this.securityGroupRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.securityGroupRadioButton.Location = new System.Drawing.Point(31, 206);
            this.securityGroupRadioButton.Name = "securityGroupRadioButton";
            this.securityGroupRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.securityGroupRadioButton.Size = new System.Drawing.Size(688, 47);
            this.securityGroupRadioButton.TabIndex = 9;
            this.securityGroupRadioButton.TabStop = true;
            this.securityGroupRadioButton.UseVisualStyleBackColor = true;
            // 
            // copyStaffRatesRadioButton
            // 
            this.copyStaffRatesRadioButton.AutoSize = true;
            this.copyStaffRatesRadioButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyStaffRatesRadioButton.Location = new System.Drawing.Point(31, 153);
            this.copyStaffRatesRadioButton.Name = "copyStaffRatesRadioButton";
            this.copyStaffRatesRadioButton.Padding = new System.Windows.Forms.Padding(0, 15, 0, 15);
            this.copyStaffRatesRadioButton.Size = new System.Drawing.Size(688, 47);
            this.copyStaffRatesRadioButton.TabIndex = 8;
            this.copyStaffRatesRadioButton.TabStop = true;
            this.copyStaffRatesRadioButton.UseVisualStyleBackColor = true;
            // 
            // selectStaffUltraTabPageControl
            // 
            this.selectStaffUltraTabPageControl.Controls.Add(this.tableLayoutPanel1);
            this.selectStaffUltraTabPageControl.Location = new System.Drawing.Point(-10000, -10000);
            this.selectStaffUltraTabPageControl.Name = "selectStaffUltraTabPageControl";
            this.selectStaffUltraTabPageControl.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Controls.Add(this._staffDoubleSelection, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._selectStaffLabel, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // _staffDoubleSelection
            // 
            this._staffDoubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffDoubleSelection.Location = new System.Drawing.Point(11, 47);
            this._staffDoubleSelection.Name = "_staffDoubleSelection";
            this._staffDoubleSelection.ReadOnly = false;
            this._staffDoubleSelection.Size = new System.Drawing.Size(708, 322);
            this._staffDoubleSelection.TabIndex = 3;
            this._staffDoubleSelection.SelectionChanged += new System.EventHandler(this._staffDoubleSelection_SelectionChanged);
            // 
            // _selectStaffLabel
            // 
            this._selectStaffLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectStaffLabel.Location = new System.Drawing.Point(8, 8);
            this._selectStaffLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._selectStaffLabel.Name = "_selectStaffLabel";
            this._selectStaffLabel.Size = new System.Drawing.Size(711, 28);
            this._selectStaffLabel.TabIndex = 2;
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.tableLayoutPanel5);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 3;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel5.Controls.Add(this.multipleUpdateWithPreview1, 1, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel5.TabIndex = 1;
            // 
            // selectRateTableUltraTabPageControl
            // 
            this.selectRateTableUltraTabPageControl.Controls.Add(this.tableLayoutPanel6);
            this.selectRateTableUltraTabPageControl.Location = new System.Drawing.Point(0, 0);
            this.selectRateTableUltraTabPageControl.Name = "selectRateTableUltraTabPageControl";
            this.selectRateTableUltraTabPageControl.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 3;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel6.Controls.Add(this.copyStaffRateView, 1, 1);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 3;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel6.TabIndex = 1;
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.tableLayoutPanel7);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel7.Controls.Add(this.staffSecurityGroupDescriptionLabel, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.securityGroupDoubleSelection, 1, 3);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 5;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel7.TabIndex = 6;
            // 
            // staffSecurityGroupDescriptionLabel
            // 
            this.staffSecurityGroupDescriptionLabel.AddColon = false;
            this.staffSecurityGroupDescriptionLabel.AutoSize = true;
            this.staffSecurityGroupDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffSecurityGroupDescriptionLabel.Location = new System.Drawing.Point(8, 8);
            this.staffSecurityGroupDescriptionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.staffSecurityGroupDescriptionLabel.Name = "staffSecurityGroupDescriptionLabel";
            this.staffSecurityGroupDescriptionLabel.Size = new System.Drawing.Size(711, 28);
            this.staffSecurityGroupDescriptionLabel.TabIndex = 5;
            // 
            // securityGroupDoubleSelection
            // 
            this.securityGroupDoubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.securityGroupDoubleSelection.Location = new System.Drawing.Point(11, 47);
            this.securityGroupDoubleSelection.Name = "securityGroupDoubleSelection";
            this.securityGroupDoubleSelection.ReadOnly = false;
            this.securityGroupDoubleSelection.Size = new System.Drawing.Size(708, 322);
            this.securityGroupDoubleSelection.TabIndex = 4;
            this.securityGroupDoubleSelection.SelectionChanged += new System.EventHandler(this.securityGroupDoubleSelection_SelectionChanged);
            // 
            // ultraTabPageControl3
            // 
            this.ultraTabPageControl3.Controls.Add(this.tableLayoutPanel4);
            this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            this.ultraTabPageControl3.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.copyTargetInstructionLabel, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.copyTargetsScreen, 0, 3);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel4.TabIndex = 7;
            // 
            // copyTargetInstructionLabel
            // 
            this.copyTargetInstructionLabel.AutoSize = true;
            this.copyTargetInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyTargetInstructionLabel.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.copyTargetInstructionLabel.Location = new System.Drawing.Point(8, 8);
            this.copyTargetInstructionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.copyTargetInstructionLabel.Name = "copyTargetInstructionLabel";
            this.copyTargetInstructionLabel.Size = new System.Drawing.Size(719, 28);
            this.copyTargetInstructionLabel.TabIndex = 6;
            // 
            // selectBenefitsUltraTabPage
            // 
            this.selectBenefitsUltraTabPage.Controls.Add(this.tableLayoutPanel3);
            this.selectBenefitsUltraTabPage.Location = new System.Drawing.Point(-10000, -10000);
            this.selectBenefitsUltraTabPage.Name = "selectBenefitsUltraTabPage";
            this.selectBenefitsUltraTabPage.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel3.Controls.Add(this._benefitsMainLabel, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.benefitDoubleSelection, 1, 3);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel3.TabIndex = 6;
            // 
            // _benefitsMainLabel
            // 
            this._benefitsMainLabel.AutoSize = true;
            this._benefitsMainLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitsMainLabel.Location = new System.Drawing.Point(8, 8);
            this._benefitsMainLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._benefitsMainLabel.Name = "_benefitsMainLabel";
            this._benefitsMainLabel.Size = new System.Drawing.Size(711, 28);
            this._benefitsMainLabel.TabIndex = 4;
            // 
            // benefitDoubleSelection
            // 
            this.benefitDoubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.benefitDoubleSelection.Location = new System.Drawing.Point(11, 47);
            this.benefitDoubleSelection.Name = "benefitDoubleSelection";
            this.benefitDoubleSelection.ReadOnly = false;
            this.benefitDoubleSelection.Size = new System.Drawing.Size(708, 322);
            this.benefitDoubleSelection.TabIndex = 5;
            this.benefitDoubleSelection.SelectionChanged += new System.EventHandler(this.benefitDoubleSelection_SelectionChanged);
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.tableLayoutPanel2);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(730, 380);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel2.Controls.Add(this._skillInstructionLabel, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.editMultipleStaffSkills1, 1, 3);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 5;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(730, 380);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // _skillInstructionLabel
            // 
            this._skillInstructionLabel.AutoSize = true;
            this._skillInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._skillInstructionLabel.Location = new System.Drawing.Point(8, 8);
            this._skillInstructionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._skillInstructionLabel.Name = "_skillInstructionLabel";
            this._skillInstructionLabel.Size = new System.Drawing.Size(711, 28);
            this._skillInstructionLabel.TabIndex = 1;
            // 
            // editStaffUltraTabControl
            // 
            this.editStaffUltraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.editStaffUltraTabControl.Controls.Add(this.chooseActionUltraTabPageControl);
            this.editStaffUltraTabControl.Controls.Add(this.selectStaffUltraTabPageControl);
            this.editStaffUltraTabControl.Controls.Add(this.ultraTabPageControl1);
            this.editStaffUltraTabControl.Controls.Add(this.selectRateTableUltraTabPageControl);
            this.editStaffUltraTabControl.Controls.Add(this.ultraTabPageControl2);
            this.editStaffUltraTabControl.Controls.Add(this.ultraTabPageControl3);
            this.editStaffUltraTabControl.Controls.Add(this.selectBenefitsUltraTabPage);
            this.editStaffUltraTabControl.Controls.Add(this.ultraTabPageControl4);
            this.editStaffUltraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editStaffUltraTabControl.Location = new System.Drawing.Point(0, 0);
            this.editStaffUltraTabControl.Name = "editStaffUltraTabControl";
            this.editStaffUltraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.editStaffUltraTabControl.Size = new System.Drawing.Size(730, 380);
            this.editStaffUltraTabControl.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.WindowsXPTaskbarGradient;
            this.editStaffUltraTabControl.TabIndex = 0;
            chooseActionUltraTab.Key = "chooseAction";
            chooseActionUltraTab.TabPage = this.chooseActionUltraTabPageControl;
            chooseActionUltraTab.Text = "tab1";
            selectStaffUltraTab.Key = "selectStaff";
            selectStaffUltraTab.TabPage = this.selectStaffUltraTabPageControl;
            selectStaffUltraTab.Text = "tab2";
            ultraTab4.Key = "editStaff";
            ultraTab4.TabPage = this.ultraTabPageControl1;
            ultraTab4.Text = "tab3";
            ultraTab5.Key = "selectRateTable";
            ultraTab5.TabPage = this.selectRateTableUltraTabPageControl;
            ultraTab5.Text = "tab4";
            ultraTab1.Key = "securitySelection";
            ultraTab1.TabPage = this.ultraTabPageControl2;
            ultraTab1.Text = "tab5";
            ultraTab6.Key = "copyTargets";
            ultraTab6.TabPage = this.ultraTabPageControl3;
            ultraTab6.Text = "tab6";
            ultraTab3.Key = "benefitSelection";
            ultraTab3.TabPage = this.selectBenefitsUltraTabPage;
            ultraTab3.Text = "tab7";
            ultraTab2.Key = "addStaffSkillAreas";
            ultraTab2.TabPage = this.ultraTabPageControl4;
            ultraTab2.Text = "tab8";
            this.editStaffUltraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            chooseActionUltraTab,
            selectStaffUltraTab,
            ultraTab4,
            ultraTab5,
            ultraTab1,
            ultraTab6,
            ultraTab3,
            ultraTab2});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(730, 380);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(645, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _finishButton
            // 
            this._finishButton.AutoSize = true;
            this._finishButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._finishButton.Enabled = false;
            this._finishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._finishButton.Location = new System.Drawing.Point(564, 3);
            this._finishButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._finishButton.Name = "_finishButton";
            this._finishButton.Size = new System.Drawing.Size(75, 23);
            this._finishButton.TabIndex = 6;
            this._finishButton.Click += new System.EventHandler(this._finishButton_Click);
            // 
            // _nextButton
            // 
            this._nextButton.AutoSize = true;
            this._nextButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._nextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._nextButton.Location = new System.Drawing.Point(483, 3);
            this._nextButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._nextButton.Name = "_nextButton";
            this._nextButton.Size = new System.Drawing.Size(75, 23);
            this._nextButton.TabIndex = 5;
            this._nextButton.Click += new System.EventHandler(this._nextButton_Click);
            // 
            // _backButton
            // 
            this._backButton.AutoSize = true;
            this._backButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._backButton.Enabled = false;
            this._backButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._backButton.Location = new System.Drawing.Point(402, 3);
            this._backButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._backButton.Name = "_backButton";
            this._backButton.Size = new System.Drawing.Size(75, 23);
            this._backButton.TabIndex = 4;
            this._backButton.Click += new System.EventHandler(this._backButton_Click);
            // 
            // _buttonFlowLayoutPanel
            // 
            this._buttonFlowLayoutPanel.AutoSize = true;
            this._buttonFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonFlowLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._finishButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._nextButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._backButton);
            this._buttonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(0, 380);
            this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            this._buttonFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 7, 8);
            this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(730, 37);
            this._buttonFlowLayoutPanel.TabIndex = 8;
            // 
            // multipleUpdateWithPreview1
            // 
            this.multipleUpdateWithPreview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multipleUpdateWithPreview1.Location = new System.Drawing.Point(8, 8);
            this.multipleUpdateWithPreview1.Margin = new System.Windows.Forms.Padding(0);
            this.multipleUpdateWithPreview1.Name = "multipleUpdateWithPreview1";
            this.multipleUpdateWithPreview1.Size = new System.Drawing.Size(714, 364);
            this.multipleUpdateWithPreview1.TabIndex = 0;
            this.multipleUpdateWithPreview1.UserPrivileges = null;
            // 
            // copyStaffRateView
            // 
            this.copyStaffRateView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyStaffRateView.Location = new System.Drawing.Point(8, 11);
            this.copyStaffRateView.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.copyStaffRateView.Name = "copyStaffRateView";
            this.copyStaffRateView.Size = new System.Drawing.Size(714, 361);
            this.copyStaffRateView.TabIndex = 0;
            // 
            // copyTargetsScreen
            // 
            this.copyTargetsScreen.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel4.SetColumnSpan(this.copyTargetsScreen, 2);
            this.copyTargetsScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyTargetsScreen.Location = new System.Drawing.Point(3, 47);
            this.copyTargetsScreen.Name = "copyTargetsScreen";
            this.copyTargetsScreen.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.copyTargetsScreen.Size = new System.Drawing.Size(724, 330);
            this.copyTargetsScreen.TabIndex = 0;
            // 
            // editMultipleStaffSkills1
            // 
            this.editMultipleStaffSkills1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editMultipleStaffSkills1.Location = new System.Drawing.Point(11, 47);
            this.editMultipleStaffSkills1.Name = "editMultipleStaffSkills1";
            this.editMultipleStaffSkills1.Size = new System.Drawing.Size(708, 322);
            this.editMultipleStaffSkills1.TabIndex = 0;
            // 
            // EditMultipleStaffScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editStaffUltraTabControl);
            this.Controls.Add(this._buttonFlowLayoutPanel);
            this.Name = "EditMultipleStaffScreen";
            this.Size = new System.Drawing.Size(730, 417);
            this.Load += new System.EventHandler(this.EditMultipleStaffScreen_Load);
            this.chooseActionUltraTabPageControl.ResumeLayout(false);
            this._mainPageTableLayoutPanel.ResumeLayout(false);
            this._mainPageTableLayoutPanel.PerformLayout();
            this.selectStaffUltraTabPageControl.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.selectRateTableUltraTabPageControl.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.ultraTabPageControl2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.ultraTabPageControl3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.selectBenefitsUltraTabPage.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ultraTabPageControl4.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editStaffUltraTabControl)).EndInit();
            this.editStaffUltraTabControl.ResumeLayout(false);
            this._buttonFlowLayoutPanel.ResumeLayout(false);
            this._buttonFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}

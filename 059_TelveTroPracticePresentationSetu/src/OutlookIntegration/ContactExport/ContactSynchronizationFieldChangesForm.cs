/*
 * A dialog that lists the field-level differences of one contact synchronization change. The grid
 * has three visible columns: field name, Outlook value and product value. The side that will be
 * overwritten is shown in red. The host configures the form through properties, and assigning
 * SynchronizationChange drives everything: it binds the grid, which triggers layout and row setup,
 * and it fills the description, instruction and contact labels. The OK and Cancel buttons only
 * raise CommitRequested and CancelRequested, so the host acts on them and can set the result
 * through Close. The "do not show" checkbox reads and writes a per-staff setting held in _data.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;

using SR = TelveTro.Practice.Resources.Strings;

#endregion

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	internal class ContactSynchronizationFieldChangesForm : JalsaLiaForm
	{
		/// <summary>
		/// Foreground colour marking the column whose values will be replaced.
		/// </summary>
		private static readonly Color _red = Color.FromArgb(255, 51, 51);

		private ContactSynchronizationChange _change = null;
		private int _currentStaffKey = 0;
		private IDataService _dataService = null;
		private IOutlookManager _outlookManager = null;
		/// <summary>
		/// Setup data for the staff member in CurrentStaffKey. It is reloaded on each read of
		/// ShowConfirmChangedDialog and saved on each write.
		/// </summary>
		private readonly ContactSynchronizationSetupData _data = new ContactSynchronizationSetupData();
		private bool _disposed = false;
		/// <summary>
		/// Defaults to showing the checkbox. OnLoad applies it, so it must be set before the form
		/// is shown.
		/// </summary>
		private bool _displayDoNotShowCheckbox = true;

		private IContainer components;
		private CommonAccessGrid _grid;
		private Button _okButton;
		private CaptionLabel _fileAsStaticDescriptionLabel;
		private CaptionLabel _fileAsContactNameLabel;
		private CaptionLabel _descriptionLabel;
		private Button _cancelButton;
		private CaptionUltraCheckEditor _doNotShowCheckBox;
		private CaptionLabel _instructionLabel;
		private CaptionLabel _companyStaticDescriptionLabel;
		private CaptionLabel _companyLabel;
		private TableLayoutPanel tableLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel1;

		public ContactSynchronizationFieldChangesForm()
		{
			this.InitializeComponent();

			// Both handlers run when OnChangeChanged assigns the grid's DataSource. The layout
			// handler reads _change, which has already been assigned by then.
			this._grid.InitializeLayout += this._grid_InitializeLayout;
			this._grid.InitializeRow += _grid_InitializeRow;
			this._fileAsContactNameLabel.Text = String.Empty;
			this._companyLabel.Text = String.Empty;
		}

		public override void PerformTranslation()
		{
			this._okButton.Text = SR.OK;
			this._fileAsStaticDescriptionLabel.Text = SetupStrings.ContactSync_ContactSynchronizationFieldChangesForm_FileAs;
			this._cancelButton.Text = SR.Cancel;
			this._doNotShowCheckBox.Text = SetupStrings.ContactSynchronizationFieldChangesForm_DoNotDisplay;
			this._instructionLabel.Text = SetupStrings.ContactSynchronizationFieldChangesForm_ContactWillBeModified;
			this._companyStaticDescriptionLabel.Text = SetupStrings.ContactSynchronizationFieldChangesForm_Company;
			this.Text = StringFormatter.Format(
				SetupStrings.ContactSynchronizationFieldChangesForm_DialogTitle,
				(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null)).Singular);
			// Re-applies the localized headers for the bound Field and Outlook columns. The
			// product column takes its caption from the brand name in _grid_InitializeLayout.
			this._grid.DisplayLayout.Bands[0].Columns["PracticeName"].Header.Caption = SetupStrings.ContactSynchronizationFieldChangesForm_Field;
			this._grid.DisplayLayout.Bands[0].Columns["OutlookValue"].Header.Caption = SetupStrings.ContactSynchronizationFieldChangesForm_Outlook;

			base.PerformTranslation();
		}

		/// <summary>
		/// Replaces each row's PracticeName with the DisplayName of the PracticeContact property
		/// named by the row's PropertyName. It returns early when the row is not a field change or
		/// the property has no DisplayNameAttribute. The UniqueIdentifier row is hidden only after
		/// that attribute check has passed.
		/// </summary>
		private static void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			var change = e.Row.ListObject as ContactSynchronizationFieldChange;
			if (change == null)
			{
				return;
			}

			var persistableObjectType = typeof(PracticeContact);
			var property = persistableObjectType.GetProperty(change.PropertyName);
			var attributes = property.GetCustomAttributes(typeof(DisplayNameAttribute), false);
			if (attributes.Length == 0)
			{
				return;
			}

			var displayNameAttribute = attributes[0] as DisplayNameAttribute;
			if (displayNameAttribute == null)
			{
				return;
			}

			e.Row.Cells["PracticeName"].Value = displayNameAttribute.DisplayName;
			if (e.Row.Cells["PropertyName"].Value.Equals("UniqueIdentifier"))
			{
				e.Row.Hidden = true;
			}
		}

		/// <summary>
		/// Hides every bound column, then shows exactly three in a fixed order: Field (0), Outlook
		/// (1) and product value (2). Each of these is sized to fit all rows in the band.
		/// </summary>
		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			var columns = e.Layout.Bands[0].Columns;
			foreach (var column in columns)
			{
				column.Hidden = true;
			}

			columns["PracticeName"].Header.VisiblePosition = 0;
			columns["PracticeName"].Header.Caption = SetupStrings.ContactSynchronizationFieldChangesForm_Field;
			columns["PracticeName"].Hidden = false;
			columns["PracticeName"].AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;

			columns["OutlookValue"].Header.VisiblePosition = 1;
			columns["OutlookValue"].Header.Caption = SetupStrings.ContactSynchronizationFieldChangesForm_Outlook;
			columns["OutlookValue"].Hidden = false;
			columns["OutlookValue"].AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;

			columns["PracticeValue"].Header.VisiblePosition = 2;
			columns["PracticeValue"].Header.Caption = BrandManager.GetProductName(Formatter.CurrentUICulture);
			columns["PracticeValue"].Hidden = false;
			columns["PracticeValue"].AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;

			// Depends on _change being set, because SetupColumnBackColor reads its ChangeType.
			this.SetupColumnBackColor(columns);
			this.SetupGrid();

			// Adds a display filter that converts PracticeName values through
			// PracticeContact.PropertyNameToDisplayName.
			GridEffects.SetTranslationDataFilter<string>(
				columns["PracticeName"],
				PracticeContact.PropertyNameToDisplayName);

			this._grid.GridSettings = new CommonGridSettings(this.Name);
		}

		/// <summary>
		/// Colours the destination side red. For AddToOutlook, ModifyInOutlook and
		/// DeleteFromOutlook that is the Outlook column; every other change type colours the
		/// product column.
		/// </summary>
		private void SetupColumnBackColor(ColumnsCollection columns)
		{
			if (this._change.ChangeType == ContactSynchronizationChangeType.AddToOutlook
				|| this._change.ChangeType == ContactSynchronizationChangeType.ModifyInOutlook
				|| this._change.ChangeType == ContactSynchronizationChangeType.DeleteFromOutlook)
			{
				columns["OutlookValue"].CellAppearance.ForeColor = _red;
			}
			else
			{
				columns["PracticeValue"].CellAppearance.ForeColor = _red;
			}
		}

		/// <summary>
		/// Keeps the bound grid read-only and non-selectable, with multi-column sorting by header
		/// click.
		/// </summary>
		private void SetupGrid()
		{
			this._grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			this._grid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
			this._grid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			this._grid.DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
			this._grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
			this._grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
			this._grid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
			this._grid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
		}

		public ContactSynchronizationChange SynchronizationChange
		{
			get
			{
				return this._change;
			}
			set
			{
				// Assigning the same instance again does nothing. Any different value, including
				// null, rebuilds the grid and labels through OnChangeChanged.
				if (value != this._change)
				{
					this._change = value;
					this.OnChangeChanged();
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The checkbox is inverted: checked means the confirmation dialog is suppressed.
			// Setting Checked here can raise CheckedChanged, which saves the just-loaded value
			// back through the setter.
			this._doNotShowCheckBox.Visible = this.DisplayDoNotShowCheckbox;
			this._doNotShowCheckBox.Checked = !this.ShowConfirmChangedDialog;
			this.Text = GlossaryTerms.Instance.Translate(this.Text);
		}

		public bool DisplayDoNotShowCheckbox
		{
			get
			{
				return this._displayDoNotShowCheckbox;
			}
			set
			{
				this._displayDoNotShowCheckbox = value;
			}
		}

		/// <summary>
		/// Binds FieldChanges and sets the description text. DisplayErrorText wins over every
		/// change type, so it must be assigned before SynchronizationChange. Otherwise the label
		/// stays unchanged until the change is reassigned.
		/// </summary>
		private void OnChangeChanged()
		{
			this._grid.DataSource = this._change.FieldChanges;

			var brandProductName = BrandManager.GetProductName(Formatter.CurrentUICulture);
			if (this.DisplayErrorText)
			{
				this._descriptionLabel.Text = StringFormatter.Format(
					SetupStrings.ContactSynchronizationFieldChangesForm_SyncError,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null).Singular,
					brandProductName);
			}
			else if (this._change.ChangeType == ContactSynchronizationChangeType.ModifyInOutlook
				|| this._change.ChangeType == ContactSynchronizationChangeType.AddToOutlook)
			{
				this._descriptionLabel.Text = StringFormatter.Format(
					SetupStrings.ContactSynchronizationFieldChangesForm_OverwriteMessage,
					brandProductName,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null).Singular);
			}
			else if (this._change.ChangeType == ContactSynchronizationChangeType.DeleteFromOutlook)
			{
				this._descriptionLabel.Text = StringFormatter.Format(
					SetupStrings.ContactSynchronizationFieldChangesForm_ContactWillBeDeleted,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null).Singular, brandProductName);
			}
			else if (this._change.ChangeType == ContactSynchronizationChangeType.ModifyInPractice
				|| this._change.ChangeType == ContactSynchronizationChangeType.AddToPractice)
			{
				// Shares the overwrite message with the Outlook-bound branch but swaps the first
				// argument. Here the word Outlook is passed where that branch passes the product
				// name.
				this._descriptionLabel.Text = StringFormatter.Format(
					SetupStrings.ContactSynchronizationFieldChangesForm_OverwriteMessage,
					SetupStrings.ContactSynchronizationFieldChangesForm_Outlook,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null).Singular);
			}
			else
			{
				// Change types not listed above get an empty description.
				this._descriptionLabel.Text = String.Empty;
			}

			this.SetInstructionLabelText();
			this.SetContactInfoLabels();
		}

		/// <summary>
		/// Write-only from outside. It is read only in OnChangeChanged and SetInstructionLabelText.
		/// </summary>
		public bool DisplayErrorText { private get; set; }

		private void SetInstructionLabelText()
		{
			var contactNoun = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact, null).Singular;

			if (this.DisplayErrorText)
			{
				this._instructionLabel.Text = StringFormatter.Format(
					SetupStrings.ContactSynchronizationFieldChangesForm_CouldNotBeUpdated,
					contactNoun);

				return;
			}

			// There is no default case. A change type not listed keeps whatever text the label
			// already has, such as the one set in PerformTranslation.
			switch (this._change.ChangeType)
			{
				case ContactSynchronizationChangeType.ModifyInOutlook:
					this._instructionLabel.Text = SetupStrings.ContactSynchronizationFieldChangesForm_ContactModifiedInOutlook;
					break;
				case ContactSynchronizationChangeType.AddToOutlook:
					this._instructionLabel.Text = StringFormatter.Format(
						SetupStrings.ContactSynchronizationFieldChangesForm_ContactAddToOutlook,
						contactNoun);
					break;
				case ContactSynchronizationChangeType.AddToPractice:
					this._instructionLabel.Text = StringFormatter.Format(
						SetupStrings.ContactSynchronizationFieldChangesForm_AddToPractice,
						contactNoun,
						BrandManager.GetProductName(Formatter.CurrentUICulture));
					break;
				case ContactSynchronizationChangeType.DeleteFromOutlook:
					this._instructionLabel.Text = SetupStrings.ContactSynchronizationFieldChangesForm_OutlookContactDelete;
					break;
				case ContactSynchronizationChangeType.ModifyInPractice:
					this._instructionLabel.Text = StringFormatter.Format(
						SetupStrings.ContactSynchronizationFieldChangesForm_ModifiedInPractice,
						contactNoun,
						BrandManager.GetProductName(Formatter.CurrentUICulture));
					break;
			}
		}

		/// <summary>
		/// Fills the contact name and company only when DataService and OutlookManager have been
		/// supplied. Both must be assigned before SynchronizationChange, or the labels keep the
		/// empty text set in the constructor.
		/// </summary>
		private void SetContactInfoLabels()
		{
			if (this.DesignMode || this._change == null
				|| this._dataService == null || this._outlookManager == null)
			{
				return;
			}

			this._fileAsContactNameLabel.Text = this._change.PracticeContactFileAs;
			this._companyLabel.Text = this._change.PracticeCompany;
		}

		/// <summary>
		/// Raises the event with the form as sender, leaving any commit work and the dialog result
		/// to subscribers.
		/// </summary>
		private void _okButton_Click(object sender, EventArgs e)
		{
			if (this.CommitRequested != null)
			{
				this.CommitRequested(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Setting DialogResult on a modally shown form closes it with that result.
		/// </summary>
		public void Close(DialogResult result)
		{
			this.DialogResult = result;
		}

		public event EventHandler CommitRequested;

		public event EventHandler CancelRequested;

		/// <summary>
		/// Passes the clicked button, not the form, as sender to subscribers.
		/// </summary>
		private void _cancelButton_Click(object sender, EventArgs e)
		{
			if (this.CancelRequested != null)
			{
				this.CancelRequested(sender, EventArgs.Empty);
			}
		}

		public int CurrentStaffKey
		{
			get
			{
				return this._currentStaffKey;
			}
			set
			{
				this._currentStaffKey = value;
			}
		}

		/// <summary>
		/// Write-only. Within this form the service is used only as a non-null gate in
		/// SetContactInfoLabels.
		/// </summary>
		public IDataService DataService
		{
			set
			{
				this._dataService = value;
			}
		}

		public IOutlookManager OutlookManager
		{
			set
			{
				this._outlookManager = value;
			}
		}

		/// <summary>
		/// The getter reloads setup data for CurrentStaffKey on every read, and the setter stores
		/// the flag and saves immediately. CurrentStaffKey must therefore be set before OnLoad
		/// runs.
		/// </summary>
		private bool ShowConfirmChangedDialog
		{
			get
			{
				this._data.SelectedStaffKey = this.CurrentStaffKey;
				this._data.Load(this.CurrentStaffKey);
				return this._data.ShowConfirmChangesDialog;
			}
			set
			{
				this._data.SelectedStaffKey = this.CurrentStaffKey;
				this._data.ShowConfirmChangesDialog = value;
				this._data.Save(false);
			}
		}

		/// <summary>
		/// Checked = true stores false, so the confirmation dialog is not shown next time.
		/// </summary>
		private void _doNotShowCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.ShowConfirmChangedDialog = !this._doNotShowCheckBox.Checked;
		}

		/// <summary>
		/// The _disposed flag makes repeated Dispose calls return early, so designer components and
		/// the base form are released only once.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}

			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
			this._disposed = true;
		}

		/// <summary>
		/// Designer layout: a two-column table holds the instruction, "file as" and company rows,
		/// then the description, the grid in the stretching row and the checkbox. A right-to-left
		/// flow panel docked at the bottom places Cancel at the far right with OK to its left.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance layoutAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance groupByBoxAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance bandLabelAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance promptAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance activeCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance activeRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance cardAreaAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance cellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance groupByRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance headerAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance templateAddRowAppearance = new Infragistics.Win.Appearance();
			this._grid = new CommonAccessGrid();
			this._okButton = new Button();
			this._fileAsStaticDescriptionLabel = new CaptionLabel();
			this._fileAsContactNameLabel = new CaptionLabel();
			this._descriptionLabel = new CaptionLabel();
			this._cancelButton = new Button();
			this._doNotShowCheckBox = new CaptionUltraCheckEditor();
			this._instructionLabel = new CaptionLabel();
			this._companyStaticDescriptionLabel = new CaptionLabel();
			this._companyLabel = new CaptionLabel();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			((ISupportInitialize)this._grid).BeginInit();
			((ISupportInitialize)this._doNotShowCheckBox).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();

			// _grid
			this._grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel1.SetColumnSpan(this._grid, 2);
			layoutAppearance.BackColor = SystemColors.Window;
			layoutAppearance.BorderColor = SystemColors.InactiveCaption;
			this._grid.DisplayLayout.Appearance = layoutAppearance;
			this._grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			this._grid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
			this._grid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
			groupByBoxAppearance.BackColor = SystemColors.ActiveBorder;
			groupByBoxAppearance.BackColor2 = SystemColors.ControlDark;
			groupByBoxAppearance.BackGradientStyle = GradientStyle.Vertical;
			groupByBoxAppearance.BorderColor = SystemColors.Window;
			this._grid.DisplayLayout.GroupByBox.Appearance = groupByBoxAppearance;
			bandLabelAppearance.ForeColor = SystemColors.GrayText;
			this._grid.DisplayLayout.GroupByBox.BandLabelAppearance = bandLabelAppearance;
			this._grid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.Solid;
			this._grid.DisplayLayout.GroupByBox.Hidden = true;
			promptAppearance.BackColor = SystemColors.ControlLightLight;
			promptAppearance.BackColor2 = SystemColors.Control;
			promptAppearance.BackGradientStyle = GradientStyle.Horizontal;
			promptAppearance.ForeColor = SystemColors.GrayText;
			this._grid.DisplayLayout.GroupByBox.PromptAppearance = promptAppearance;
			this._grid.DisplayLayout.MaxColScrollRegions = 1;
			this._grid.DisplayLayout.MaxRowScrollRegions = 1;
			activeCellAppearance.BackColor = SystemColors.Window;
			activeCellAppearance.ForeColor = SystemColors.ControlText;
			this._grid.DisplayLayout.Override.ActiveCellAppearance = activeCellAppearance;
			activeRowAppearance.BackColor = SystemColors.Highlight;
			activeRowAppearance.ForeColor = SystemColors.HighlightText;
			this._grid.DisplayLayout.Override.ActiveRowAppearance = activeRowAppearance;
			this._grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			this._grid.DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
			this._grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Dotted;
			this._grid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Dotted;
			cardAreaAppearance.BackColor = SystemColors.Window;
			this._grid.DisplayLayout.Override.CardAreaAppearance = cardAreaAppearance;
			cellAppearance.BorderColor = Color.Silver;
			cellAppearance.TextTrimming = TextTrimming.EllipsisCharacter;
			this._grid.DisplayLayout.Override.CellAppearance = cellAppearance;
			this._grid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
			this._grid.DisplayLayout.Override.CellPadding = 0;
			groupByRowAppearance.BackColor = SystemColors.Control;
			groupByRowAppearance.BackColor2 = SystemColors.ControlDark;
			groupByRowAppearance.BackGradientAlignment = GradientAlignment.Element;
			groupByRowAppearance.BackGradientStyle = GradientStyle.Horizontal;
			groupByRowAppearance.BorderColor = SystemColors.Window;
			this._grid.DisplayLayout.Override.GroupByRowAppearance = groupByRowAppearance;
			headerAppearance.TextHAlignAsString = "Left";
			this._grid.DisplayLayout.Override.HeaderAppearance = headerAppearance;
			this._grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
			this._grid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
			rowAppearance.BackColor = SystemColors.Window;
			rowAppearance.BorderColor = Color.Silver;
			this._grid.DisplayLayout.Override.RowAppearance = rowAppearance;
			this._grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
			templateAddRowAppearance.BackColor = SystemColors.ControlLight;
			this._grid.DisplayLayout.Override.TemplateAddRowAppearance = templateAddRowAppearance;
			this._grid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
			this._grid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
			this._grid.Location = new Point(3, 118);
			this._grid.Name = "_grid";
			this._grid.ReadOnlyTemplateOnBottom = true;
			this._grid.Size = new Size(517, 297);
			this._grid.TabIndex = 5;

			// _okButton
			this._okButton.AutoSize = true;
			this._okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._okButton.DialogResult = DialogResult.Cancel;
			this._okButton.Location = new Point(364, 3);
			this._okButton.MinimumSize = new Size(75, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new Size(75, 23);
			this._okButton.TabIndex = 6;
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += this._okButton_Click;

			// _fileAsStaticDescriptionLabel
			this._fileAsStaticDescriptionLabel.AutoSize = true;
			this._fileAsStaticDescriptionLabel.Dock = DockStyle.Fill;
			this._fileAsStaticDescriptionLabel.Location = new Point(3, 34);
			this._fileAsStaticDescriptionLabel.Name = "_fileAsStaticDescriptionLabel";
			this._fileAsStaticDescriptionLabel.Size = new Size(162, 28);
			this._fileAsStaticDescriptionLabel.TabIndex = 8;

			// _fileAsContactNameLabel
			this._fileAsContactNameLabel.AddColon = false;
			this._fileAsContactNameLabel.Dock = DockStyle.Fill;
			this._fileAsContactNameLabel.Location = new Point(171, 34);
			this._fileAsContactNameLabel.Name = "_fileAsContactNameLabel";
			this._fileAsContactNameLabel.Size = new Size(349, 28);
			this._fileAsContactNameLabel.TabIndex = 9;

			// _descriptionLabel
			this._descriptionLabel.AddColon = false;
			this._descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._descriptionLabel.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this._descriptionLabel, 2);
			this._descriptionLabel.Location = new Point(3, 96);
			this._descriptionLabel.Name = "_descriptionLabel";
			this._descriptionLabel.Size = new Size(517, 13);
			this._descriptionLabel.TabIndex = 10;

			// _cancelButton
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Location = new Point(445, 3);
			this._cancelButton.MinimumSize = new Size(75, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new Size(75, 23);
			this._cancelButton.TabIndex = 11;
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += this._cancelButton_Click;

			// _doNotShowCheckBox
			this._doNotShowCheckBox.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this._doNotShowCheckBox, 2);
			this._doNotShowCheckBox.Dock = DockStyle.Fill;
			this._doNotShowCheckBox.Location = new Point(3, 421);
			this._doNotShowCheckBox.Name = "_doNotShowCheckBox";
			this._doNotShowCheckBox.Size = new Size(517, 17);
			this._doNotShowCheckBox.TabIndex = 12;
			this._doNotShowCheckBox.CheckedChanged += this._doNotShowCheckBox_CheckedChanged;

			// _instructionLabel
			this._instructionLabel.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this._instructionLabel, 2);
			this._instructionLabel.Dock = DockStyle.Fill;
			this._instructionLabel.Location = new Point(3, 0);
			this._instructionLabel.Name = "_instructionLabel";
			this._instructionLabel.Size = new Size(517, 28);
			this._instructionLabel.TabIndex = 13;

			// _companyStaticDescriptionLabel
			this._companyStaticDescriptionLabel.AutoSize = true;
			this._companyStaticDescriptionLabel.Dock = DockStyle.Fill;
			this._companyStaticDescriptionLabel.Location = new Point(3, 62);
			this._companyStaticDescriptionLabel.Name = "_companyStaticDescriptionLabel";
			this._companyStaticDescriptionLabel.Size = new Size(162, 28);
			this._companyStaticDescriptionLabel.TabIndex = 14;

			// _companyLabel
			this._companyLabel.AddColon = false;
			this._companyLabel.Dock = DockStyle.Fill;
			this._companyLabel.Location = new Point(171, 62);
			this._companyLabel.Name = "_companyLabel";
			this._companyLabel.Size = new Size(349, 28);
			this._companyLabel.TabIndex = 15;

			// tableLayoutPanel1
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this._instructionLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._doNotShowCheckBox, 0, 8);
			this.tableLayoutPanel1.Controls.Add(this._companyLabel, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this._companyStaticDescriptionLabel, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this._grid, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this._fileAsContactNameLabel, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this._fileAsStaticDescriptionLabel, 0, 2);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(8, 8);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 10;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new Size(523, 473);
			this.tableLayoutPanel1.TabIndex = 16;

			// flowLayoutPanel1
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this._cancelButton);
			this.flowLayoutPanel1.Controls.Add(this._okButton);
			this.flowLayoutPanel1.Dock = DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new Point(8, 452);
			this.flowLayoutPanel1.Margin = new Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new Size(523, 29);
			this.flowLayoutPanel1.TabIndex = 16;

			// ContactSynchronizationFieldChangesForm
			this.AcceptButton = this._okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new Size(539, 489);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.tableLayoutPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(453, 394);
			this.Name = "ContactSynchronizationFieldChangesForm";
			this.Padding = new Padding(8);
			this.RightToLeftLayout = true;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
			this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
			((ISupportInitialize)this._grid).EndInit();
			((ISupportInitialize)this._doNotShowCheckBox).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

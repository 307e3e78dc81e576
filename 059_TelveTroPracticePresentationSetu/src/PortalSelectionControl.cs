/*
 * A WinForms control that links a contact to a portal user and shows status labels for that link.
 * SetDataBinding must be called first. It stores the data service, binds the search text box's Key
 * to the contact's portal_user_KEY column, and rebuilds the menu presenter, which exists only when
 * a contact card view model is given. Picking a portal through the find form or the presenter's
 * LoadData event writes the key through PortalUserKey. That setter re-syncs the text box, reloads
 * the presenter's portal user view model and recomputes the labels in RefreshData. A flag stops
 * the text box's KeyChanged handler from repeating that work while the setter runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class PortalSelectionControl : UserControl, ITranslator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PortalSelectionControl"/> class.
		/// </summary>
		public PortalSelectionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// When set, controls cannot be changed.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			// Both buttons start disabled in InitializeComponent, so they become usable only after
			// ReadOnly is set to false.
			get => _portalUserSearchTextEditor.ReadOnly;
			set
			{
				_portalUserSearchTextEditor.ReadOnly = value;
				bool enableButtons = !value;
				_findButton.Enabled = enableButtons;
				_portalMenuView.Enabled = enableButtons;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The presenter is disposed only inside this check, which passes on a disposing call
			// because InitializeComponent always creates components.
			if (disposing && (components != null))
			{
				components.Dispose();
				if (_portalMenuPresenter != null)
				{
					_portalMenuPresenter.Dispose();
					_portalMenuPresenter = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// OnLoad
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// When InVisualStudio is true the labels keep their InitializeComponent state;
			// otherwise they are computed from the bound data at load.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				RefreshData();
			}
		}

		/// <summary>
		/// Sets the data binding.
		/// </summary>
		/// <param name="dataService">The data service to use for all data loading</param>
		/// <param name="dataSource">The data source configured in the SetupForm</param>
		/// <param name="contactCardViewModel">The contact card view model</param>
		public void SetDataBinding([NotNull] IDataService dataService, [CanBeNull] DataSet dataSource, [CanBeNull] ContactCardViewModel contactCardViewModel)
		{
			_dataService = dataService;
			_portalUserSearchTextEditor.ContactCardViewModel = contactCardViewModel;

			// Clearing first lets SetDataBinding be called again for another contact without
			// adding a second binding on Key.
			_portalUserSearchTextEditor.DataBindings.Clear();
			if (dataSource != null)
			{
				_portalUserSearchTextEditor.DataBindings.Add("Key", dataSource, "Contact.portal_user_KEY");
			}

			// The old presenter is unsubscribed before disposal, so its LoadData no longer writes
			// a key into the newly bound contact.
			if (_portalMenuPresenter != null)
			{
				_portalMenuPresenter.LoadData -= _portalMenuPresenter_LoadData;
				_portalMenuPresenter.Dispose();
				_portalMenuPresenter = null;
			}

			if (contactCardViewModel != null)
			{
				_portalMenuPresenter = new PortalMenuPresenter(_dataService, _portalMenuView, contactCardViewModel);
				_portalMenuPresenter.LoadData += _portalMenuPresenter_LoadData;
				// Loads the presenter's portal user view model from the just-bound key before
				// RefreshData reads it.
				UpdateSelectPortalUserInfo();
			}

			// With no presenter, RefreshData leaves every flag false and hides all four labels.
			RefreshData();
		}

		/// <summary>
		/// Pops up the portal search form to allow the user to select the Portal.
		/// </summary>
		public void PromptForPortal()
		{
			// A null result leaves the key unchanged but still reloads the view model and labels.
			PortalUserViewModel selectedPortal = FindPortalForm.ShowForm(FindForm(), _dataService, _portalUserSearchTextEditor.ContactCardViewModel);

			if (selectedPortal != null)
			{
				PortalUserKey = selectedPortal.PortalUserKey;
			}
			else
			{
				UpdateSelectPortalUserInfo();
				RefreshData();
			}
		}

		/// <summary>
		/// Reloads the portal user view model of the menu presenter.
		/// </summary>
		private void UpdateSelectPortalUserInfo()
		{
			if (_portalMenuPresenter != null)
			{
				// A Key that is null or not an int reaches GetPortalUserViewModel as null.
				_portalMenuPresenter.PortalUserViewModel = PortalUserPresenter.GetPortalUserViewModel(_dataService, _portalUserSearchTextEditor.Key as int?);
			}
		}

		/// <summary>
		/// Refresh the data if needed.
		/// </summary>
		private void RefreshData()
		{
			bool showPrintInvoicesStatus = false;
			bool showMobileCSStatus = false;
			bool showNoStatus = false;
			bool isExpired = false;
			bool isDeleted = false;

			// A contact row that is Deleted or Detached skips this block, so every status label is
			// hidden. Example: a MobileCS user that is neither expired nor deleted shows only the
			// mobile label. The same user when expired shows only the expired label.
			if (_portalMenuPresenter != null && _portalMenuPresenter.ContactCardViewModel.ContactRow.RowState != DataRowState.Deleted && _portalMenuPresenter.ContactCardViewModel.ContactRow.RowState != DataRowState.Detached)
			{
				var portalUserViewModel = _portalMenuPresenter.PortalUserViewModel;

				if (portalUserViewModel != null)
				{
					isExpired = portalUserViewModel.IsExpired;
					isDeleted = portalUserViewModel.IsDeleted;

					showPrintInvoicesStatus = !isExpired && !isDeleted && (portalUserViewModel.PortalUserType == PortalUserType.NetClientCSPortal);
					bool hasOnlineBillPay = portalUserViewModel.OnlineBillPay;

					showMobileCSStatus = !isExpired && !isDeleted && (portalUserViewModel.PortalUserType == PortalUserType.MobileCS);
					bool hasMobileCS = portalUserViewModel.MobileCS;
					_mobileCSEnabledUltraLabel.Text = hasMobileCS
						? Strings.ContactSetup_PortalMobileCSEnabledLabelText
						: Strings.ContactSetup_PortalMobileCSDisabledLabelText;

					// The invoice text is set for every portal user, but it is visible only for a
					// NetClientCSPortal user that is neither expired nor deleted.
					if (hasOnlineBillPay)
					{
						_printInvoicesEnabledUltraLabel.Text = StringFormatter
							.Format(Strings.ContactSetup_PrintingInvoicesLabelText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
					}
					else
					{
						_printInvoicesEnabledUltraLabel.Text = StringFormatter
							.Format(Strings.ContactSetup_PrintingInvoicesDisabledLabelText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
					}

					// Deleted wins over expired when both are set; the label shows if either is
					// true.
					if (isDeleted)
					{
						_portalExpiredUltraLabel.Text = Strings.ContactSetup_PortaDeletedLabelText;
					}
					else if (isExpired)
					{
						_portalExpiredUltraLabel.Text = Strings.ContactSetup_PortalExpiredLabelText;
					}
				}
				else
				{
					// With no portal user, the no-status label appears only when
					// GetNullPortalStatusText returns text.
					string text = GetNullPortalStatusText();
					if (text != null)
					{
						_noPortalStatusUltraLabel.Text = text;
						showNoStatus = true;
					}
				}
			}

			WinAPI.BeginUpdate(_labelPanel);
			// All four labels dock to the top of the panel, so hidden ones collapse and the
			// visible ones stack without gaps.
			_noPortalStatusUltraLabel.Visible = showNoStatus;
			_portalExpiredUltraLabel.Visible = (isExpired || isDeleted);
			_mobileCSEnabledUltraLabel.Visible = showMobileCSStatus;
			_printInvoicesEnabledUltraLabel.Visible = showPrintInvoicesStatus;
			WinAPI.EndUpdate(_labelPanel);
		}

		/// <summary>
		/// Gets the null portal status text.
		/// </summary>
		/// <returns>The text</returns>
		[CanBeNull]
		private string GetNullPortalStatusText()
		{
			// Relies on _portalMenuPresenter being non-null, which RefreshData checks before
			// calling this. Example: a Client contact gets null text when the firm's
			// OnlineBillPayEnabled is false.
			FirmSettings settings = FirmSettings.Instance;
			string text = null;

			// Staff and Office contacts always get the staff text; other contacts get text only
			// when online bill pay is enabled for the firm.
			bool forNetStaff = _portalMenuPresenter.ContactCardViewModel.ContactType == ContactType.Staff ||
				_portalMenuPresenter.ContactCardViewModel.ContactType == ContactType.Office;

			if (forNetStaff)
			{
				text = StringFormatter
					.Format(Strings.ContactSetup_NullNetStaffCSPortalText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff_Singular).Singular, BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture));
			}
			else if (settings.OnlineBillPayEnabled)
			{
				text = StringFormatter
					.Format(Strings.ContactSetup_NullNetClientfCSPortalText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff_Singular).Singular);
			}

			return text;
		}

		/// <summary>
		/// Gets or sets the user portal key.
		/// </summary>
		/// <value>The user portal key.</value>
		private int? PortalUserKey
		{
			// Reads the contact row itself rather than the text box Key, and needs a non-null
			// ContactCardViewModel on the editor.
			get => _portalUserSearchTextEditor.ContactCardViewModel.ContactRow.Field<int?>("portal_user_KEY");
			set
			{
				// While this block runs the flag is true, so the KeyChanged events raised below
				// skip their own refresh. The setter then refreshes once at its end.
				using (_inUserPortalKeySet.BoundTo(true))
				{
					// When the row already holds this value, the write is skipped.
					if (PortalUserKey != value)
					{
						_portalUserSearchTextEditor.ContactCardViewModel.ContactRow.SetField("portal_user_KEY", value);
					}

					_portalUserSearchTextEditor.Key = null; //force event to update fields
					_portalUserSearchTextEditor.Key = value;
					UpdateSelectPortalUserInfo();
					RefreshData();
				}
			}
		}

		/// <summary>
		/// Handles the LoadData event of the _portalMenuPresenter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void _portalMenuPresenter_LoadData(object sender, EventArgs e)
		{
			// Assumes the presenter's PortalUserViewModel is set when it raises LoadData.
			PortalUserKey = _portalMenuPresenter.PortalUserViewModel.PortalUserKey;
		}

		/// <summary>
		/// Handles the KeyChanged event of the _portalUserSearchTextEditor control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void _portalUserSearchTextEditor_KeyChanged(object sender, EventArgs e)
		{
			// Refreshes only for key changes made outside the PortalUserKey setter that differ
			// from the presenter's current user. Example: if the presenter holds key 42 and the
			// editor's Key becomes 42, nothing is reloaded.
			if (!_inUserPortalKeySet.Value &&
				(_portalMenuPresenter == null || _portalMenuPresenter.PortalUserViewModel == null || !_portalMenuPresenter.PortalUserViewModel.PortalUserKey.Equals(_portalUserSearchTextEditor.Key)))
			{
				UpdateSelectPortalUserInfo();
				RefreshData();
			}
		}

		/// <summary>
		/// On Find Button Click.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _findButton_Click(object sender, EventArgs e)
		{
			PromptForPortal();
		}

		/// <summary>
		/// Applies the current culture to the texts of the control.
		/// </summary>
		public void PerformTranslation()
		{
			_portalUserSearchTextEditor.PerformTranslation();
			// Rebuilds the status texts, because RefreshData assigns them from Strings in the
			// current culture.
			RefreshData();
			_findButton.Text = Strings.ContactSetup_PortalFindButtonText;
			_portalMenuView.Text = Strings.ContactSetup_PortalActionsButtonText;
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance label1Value = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance label2Value = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance label3Value = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance label4Value = new Infragistics.Win.Appearance();
			_findButton = new Infragistics.Win.Misc.UltraButton();
			tableLayoutPanel1 = new TableLayoutPanel();
			_portalUserSearchTextEditor = new PortalUserSearchTextBox();
			_labelPanel = new Panel();
			_noPortalStatusUltraLabel = new Infragistics.Win.Misc.UltraLabel();
			_portalExpiredUltraLabel = new Infragistics.Win.Misc.UltraLabel();
			_mobileCSEnabledUltraLabel = new Infragistics.Win.Misc.UltraLabel();
			_printInvoicesEnabledUltraLabel = new Infragistics.Win.Misc.UltraLabel();
			_portalMenuView = new PortalActionsButton();
			tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_portalUserSearchTextEditor).BeginInit();
			_labelPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _findButton
			// 
			_findButton.AutoSize = true;
			_findButton.Dock = DockStyle.Fill;
			_findButton.Enabled = false;
			_findButton.Location = new System.Drawing.Point(171, 3);
			_findButton.Margin = new Padding(3, 3, 3, 2);
			_findButton.MinimumSize = new System.Drawing.Size(64, 0);
			_findButton.Name = "_findButton";
			_findButton.Size = new System.Drawing.Size(36, 22);
			_findButton.TabIndex = 1;
			_findButton.Click += _findButton_Click;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 14F));
			tableLayoutPanel1.Controls.Add(_portalUserSearchTextEditor, 0, 0);
			tableLayoutPanel1.Controls.Add(_labelPanel, 0, 1);
			tableLayoutPanel1.Controls.Add(_findButton, 1, 0);
			tableLayoutPanel1.Controls.Add(_portalMenuView, 2, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new System.Drawing.Size(295, 75);
			tableLayoutPanel1.TabIndex = 7;
			// 
			// _portalUserSearchTextEditor
			// 
			_portalUserSearchTextEditor.Dock = DockStyle.Fill;
			_portalUserSearchTextEditor.Location = new System.Drawing.Point(3, 3);
			_portalUserSearchTextEditor.Name = "_portalUserSearchTextEditor";
			_portalUserSearchTextEditor.Size = new System.Drawing.Size(162, 21);
			_portalUserSearchTextEditor.TabIndex = 0;
			_portalUserSearchTextEditor.KeyChanged += _portalUserSearchTextEditor_KeyChanged;
			// 
			// _labelPanel
			// 
			_labelPanel.AutoSize = true;
			tableLayoutPanel1.SetColumnSpan(_labelPanel, 3);
			_labelPanel.Controls.Add(_noPortalStatusUltraLabel);
			_labelPanel.Controls.Add(_portalExpiredUltraLabel);
			_labelPanel.Controls.Add(_mobileCSEnabledUltraLabel);
			_labelPanel.Controls.Add(_printInvoicesEnabledUltraLabel);
			_labelPanel.Dock = DockStyle.Fill;
			_labelPanel.Location = new System.Drawing.Point(3, 30);
			_labelPanel.Margin = new Padding(3, 3, 3, 0);
			_labelPanel.Name = "_labelPanel";
			_labelPanel.Size = new System.Drawing.Size(274, 45);
			_labelPanel.TabIndex = 6;
			// 
			// _noPortalStatusUltraLabel
			// 
			label1Value.TextVAlignAsString = "Top";
			_noPortalStatusUltraLabel.Appearance = label1Value;
			_noPortalStatusUltraLabel.AutoSize = true;
			_noPortalStatusUltraLabel.Dock = DockStyle.Top;
			_noPortalStatusUltraLabel.Location = new System.Drawing.Point(0, 42);
			_noPortalStatusUltraLabel.Name = "_noPortalStatusUltraLabel";
			_noPortalStatusUltraLabel.Size = new System.Drawing.Size(274, 0);
			_noPortalStatusUltraLabel.TabIndex = 3;
			// 
			// _portalExpiredUltraLabel
			// 
			label2Value.TextVAlignAsString = "Top";
			_portalExpiredUltraLabel.Appearance = label2Value;
			_portalExpiredUltraLabel.AutoSize = true;
			_portalExpiredUltraLabel.Dock = DockStyle.Top;
			_portalExpiredUltraLabel.Location = new System.Drawing.Point(0, 28);
			_portalExpiredUltraLabel.Margin = new Padding(0, 3, 3, 3);
			_portalExpiredUltraLabel.Name = "_portalExpiredUltraLabel";
			_portalExpiredUltraLabel.Size = new System.Drawing.Size(274, 14);
			_portalExpiredUltraLabel.TabIndex = 2;
			// 
			// _mobileCSEnabledUltraLabel
			// 
			label3Value.TextVAlignAsString = "Top";
			_mobileCSEnabledUltraLabel.Appearance = label3Value;
			_mobileCSEnabledUltraLabel.AutoSize = true;
			_mobileCSEnabledUltraLabel.Dock = DockStyle.Top;
			_mobileCSEnabledUltraLabel.Location = new System.Drawing.Point(0, 14);
			_mobileCSEnabledUltraLabel.Margin = new Padding(0, 3, 3, 3);
			_mobileCSEnabledUltraLabel.Name = "_mobileCSEnabledUltraLabel";
			_mobileCSEnabledUltraLabel.Size = new System.Drawing.Size(274, 14);
			_mobileCSEnabledUltraLabel.TabIndex = 1;
			// 
			// _printInvoicesEnabledUltraLabel
			// 
			label4Value.TextVAlignAsString = "Top";
			_printInvoicesEnabledUltraLabel.Appearance = label4Value;
			_printInvoicesEnabledUltraLabel.AutoSize = true;
			_printInvoicesEnabledUltraLabel.Dock = DockStyle.Top;
			_printInvoicesEnabledUltraLabel.Location = new System.Drawing.Point(0, 0);
			_printInvoicesEnabledUltraLabel.Margin = new Padding(0, 3, 3, 3);
			_printInvoicesEnabledUltraLabel.Name = "_printInvoicesEnabledUltraLabel";
			_printInvoicesEnabledUltraLabel.Size = new System.Drawing.Size(274, 14);
			_printInvoicesEnabledUltraLabel.TabIndex = 0;
			// 
			// _portalMenuView
			// 
			_portalMenuView.AutoSize = true;
			_portalMenuView.BackColorInternal = System.Drawing.Color.Transparent;
			_portalMenuView.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsVistaButton;
			_portalMenuView.Dock = DockStyle.Fill;
			_portalMenuView.Enabled = false;
			_portalMenuView.Location = new System.Drawing.Point(213, 3);
			_portalMenuView.Margin = new Padding(3, 3, 3, 2);
			_portalMenuView.Name = "_portalMenuView";
			_portalMenuView.PopupItemKey = "FindPortalButtonMenu";
			_portalMenuView.Size = new System.Drawing.Size(64, 22);
			_portalMenuView.TabIndex = 2;
			// 
			// PortalSelectionControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			Margin = new Padding(0);
			Name = "PortalSelectionControl";
			Size = new System.Drawing.Size(295, 75);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_portalUserSearchTextEditor).EndInit();
			_labelPanel.ResumeLayout(false);
			_labelPanel.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Its Key is bound to the contact row's portal_user_KEY, and its KeyChanged event drives
		/// refreshes.
		/// </summary>
		private PortalUserSearchTextBox _portalUserSearchTextEditor;
		private IDataService _dataService;
		private PortalActionsButton _portalMenuView;
		/// <summary>
		/// Null until SetDataBinding receives a contact card view model, and again after disposal
		/// or rebinding without one.
		/// </summary>
		private PortalMenuPresenter _portalMenuPresenter;
		/// <summary>
		/// Created in InitializeComponent; disposing it also triggers disposal of the presenter.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.Misc.UltraButton _findButton;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel _labelPanel;
		private Infragistics.Win.Misc.UltraLabel _noPortalStatusUltraLabel;
		private Infragistics.Win.Misc.UltraLabel _portalExpiredUltraLabel;
		private Infragistics.Win.Misc.UltraLabel _mobileCSEnabledUltraLabel;
		private Infragistics.Win.Misc.UltraLabel _printInvoicesEnabledUltraLabel;

		/// <summary>
		/// Indicates whether the Key has been set in response to the user portal key being set from the datarow.
		/// </summary>
		private readonly DynamicallyBindable<bool> _inUserPortalKeySet = new DynamicallyBindable<bool>(false);
	}
}

/*
 * Edits one contact in a dialog. ContactOnTheFlyForm hosts ContactOnTheFlyScreen, which adds OK
 * and Cancel buttons around ContactOnTheFlyControl, and that control binds a ContactSetupControl
 * to a StandaloneContactSetupFacade dataset. The form loads its key through LoadItem when it
 * opens. Dirty changes pass from the facade to the control through SetDirty, and the form mirrors
 * the screen's IsDirtyChanged. View rights are checked when a record loads and edit rights on each
 * edit-state change. When ServiceManager.IsDigita is set, a controller panel is built on the bound
 * contact row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.Digita;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class ContactOnTheFlyControl : SetupControl, IOnTheFlyControl, ISetupScreenControl, ITranslator
	{
		#region Member variables
		/// <summary>
		/// Created in InitializeComponent and disposed explicitly in Dispose, not through
		/// components.
		/// </summary>
		private ContactSetupControl _contactSetupControl;
		/// <summary>
		/// Tables["Contact"] is searched by key with Rows.Find, so that table must have a primary
		/// key.
		/// </summary>
		private readonly StandaloneContactSetupFacade _facade;
		/// <summary>
		/// Set only while AddItem runs Add, for OnAdd to pass to AddNewContact; plain Add calls see
		/// null.
		/// </summary>
		private string _fileAs;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		// ReSharper disable once InconsistentNaming
		private Container components;
		#endregion

		#region Properties

		/// <summary>
		/// Rebuilt by each SetupDigitaPanel call, null outside Digita mode, and disposed in
		/// Dispose.
		/// </summary>
		DigitaContactSetupController DigitaController { get; set; }
		#endregion

		public ContactOnTheFlyControl()
		{
			InitializeComponent();
			
			_facade = new StandaloneContactSetupFacade
			{
				DataSetName = "NewDataSet",
				IsDirtySuspended = false,
				Locale = System.Globalization.CultureInfo.InvariantCulture
			};
			// Mirrors every change in the facade's dirty flag onto this control.
			_facade.IsDirtyChanged += Facade_IsDirtyChanged;
		}

		#region Events/Methods
		// ReSharper disable once InconsistentNaming
		[Category("Action")]
		public event EventHandler Close;

		///<summary>
		///Show the Done button when the List is visible.
		///</summary>
		[Category("Appearance"),
		DefaultValue(true),
		Bindable(true),
		Browsable(true),
		Description("Show the Done button when the List is visible.")]
		public bool DoneButtonVisible { get { return false; } set { } }

		[Browsable(false)]
		[Bindable(false)]
		public bool HasList { get { return false; } }

		/// <summary>
		/// The setter casts to int, so assigning any non-int object throws InvalidCastException.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ContactKey
		{
			get { return _contactSetupControl.ContactKey; }
			set { _contactSetupControl.ContactKey = (int)value; }
		}

		/// <summary>
		/// Prompts use the glossary's singular term for a contact, so their wording follows custom
		/// terminology.
		/// </summary>
		protected override string OnGetDeletePrompt()
		{
			return StringFormatter.Format(SetupStrings.ContactOnTheFlyControl_DeletePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
		}

		protected override string OnGetDeleteFailurePrompt()
		{
			return StringFormatter.Format(SetupStrings.ContactOnTheFlyControl_DeleteFailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
		}

		protected override string OnGetSavePrompt()
		{
			return StringFormatter.Format(SetupStrings.ContactOnTheFlyControl_SavePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
		}


		protected override bool OnAdd()
		{
			// Dirty tracking is suspended so creating the blank row does not count as a user edit;
			// the finally block restores it even if AddNewContact throws.
			_facade.IsDirtySuspended = true;
			try
			{
				var contactKey = _contactSetupControl.AddNewContact(ContactType.Standalone, _fileAs);
				ContactKey = contactKey;
			}
			finally
			{
				_facade.IsDirtySuspended = false;
			}

			if (ServiceManager.IsDigita)
			{
				// If the Digita controller's New fails, the host dialog is set to Cancel and the
				// add reports failure.
				if (!AddViaDigita())
				{
					var form = FindForm();
					if (form != null)
						form.DialogResult = DialogResult.Cancel;
					return false;
				}
			}

			return true;
		}

		protected virtual void OnClose(EventArgs e)
		{
			// The null check skips raising the event when no handler is attached.
			if (Close != null)
				Close(this, e);
		}

		protected override bool OnBeforeDelete()
		{
			// The result is set to OK before the check below, so a modal host closes even when the
			// delete is refused.
			var form = FindForm();
			if (form != null)
				form.DialogResult = DialogResult.OK;

			var contactRow = _facade.Tables["Contact"].Rows.Find(ContactKey);
			// No row means the contact was never loaded or was cleared by LoadItem for lack of
			// view rights.
			if (contactRow == null)
			{
				MessageBox.Show(form,
					StringFormatter.Format(SetupStrings.ContactOnTheFlyControl_SecurityError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular),
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

			return base.OnBeforeDelete();
		}

		protected override bool OnDelete()
		{
			var success = false;
			var contactKey = _contactSetupControl.ContactKey;
			// A key of 0 means no contact, so the facade is not called and false is returned.
			if (contactKey != 0)
				success = _facade.Delete(contactKey, null);
			return success;
		}

		protected override void OnEditStateChanged(bool enabled)
		{
			var securityAllowed = false;
			// With no row loaded, securityAllowed stays false and the editor is disabled whatever
			// enabled is.
			var row = _facade.Tables["Contact"].Rows.Find(_contactSetupControl.ContactKey);
			if (row != null)
				securityAllowed = ContactMultipleSelectionScreen.HasEditRole(ServiceManager.CurrentDataService, row);
			_contactSetupControl.Enabled = securityAllowed && enabled;
			base.OnEditStateChanged(enabled);
		}

		protected override bool OnCancelCurrentEdit()
		{
			// The inner control discards its pending bound edits before the base logic runs.
			_contactSetupControl.CancelCurrentEdit();
			return base.OnCancelCurrentEdit();
		}

		protected override bool OnEndCurrentEdit()
		{
			// The inner control commits its pending bound edits before the base logic runs.
			_contactSetupControl.EndCurrentEdit();
			return base.OnEndCurrentEdit();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Initialize is skipped when this control or any parent is in design mode.
			if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
			{
				Initialize();
			}
		}

		protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			// Returns the facade's first row error, or an empty string when there is none.
			var error = DataSetTools.GetFirstRowError(_facade);
			if (!string.IsNullOrEmpty(error))
				return error;
			return string.Empty;
		}

		protected override bool OnSave()
		{
			// The inner control can veto the save; on a facade failure SetErrors shows the errors
			// on it.
			if (!_contactSetupControl.OnSaving(null))
				return false;

			var success = _facade.Save();
			if (!success)
				_contactSetupControl.SetErrors();
			return success;
		}

		protected override bool OnUndo()
		{
			// The dirty state is read before Undo, so the reset and refresh only run when there
			// were changes.
			var wasDirty = IsDirty;
			_facade.Undo();
			if (wasDirty)
			{
				SetDirty(false);
				_contactSetupControl.RefreshData();
			}
			return base.OnUndo();
		}

		public bool AddItem(string newItem)
		{
			// Always returns true, whatever Add achieves.
			_fileAs = newItem;
			Add();
			_fileAs = null;
			return true;
		}

		public void AddAssociation(int associationContactKey)
		{
			// Links the association to the current contact; the cast needs ContactKey to hold an
			// int.
			_facade.AddAdditionalContact(associationContactKey, (int) ContactKey );
			_contactSetupControl.RefreshData();
		}

		public bool LoadItem(string primaryKeyColumn, int primaryKey)
		{
			// Initialize binds the facade only on its first call, so LoadItem works even before
			// OnLoad has run.
			Initialize();

			_facade.Load(primaryKey, false);
			var contactRow = _facade.Tables["Contact"].Rows.Find(primaryKey);
			var realContact = contactRow != null;
			// The result reflects whether a row existed. It stays true when the data is cleared
			// for lack of view rights. primaryKeyColumn is not used.
			if (realContact && !ContactMultipleSelectionScreen.HasViewRole(ServiceManager.CurrentDataService, contactRow))
			{
				// we loaded an old record but we're lacking view rights to it
				_facade.ClearData();
			}
			

			// The key is set even when no row was found, which leaves the editor with nothing to
			// edit.
			ContactKey = primaryKey;

			if (ServiceManager.IsDigita)
			{
				SetupDigitaPanel();
				DigitaController.BeginSynchronize();
			}
			
			return realContact;
		}

		private bool AddViaDigita()
		{
			// Outside Digita mode the add goes ahead as successful.
			if (ServiceManager.IsDigita)
			{
				SetupDigitaPanel();
				return DigitaController.New();
			}

			return true;
		}

		private void SetupDigitaPanel()
		{
			if (ServiceManager.IsDigita)
			{
				// The current row view is captured once, so WithLocalData keeps returning that
				// same row even if the binding position moves later.
				var currentDataRowView = (DataRowView)BindingContext[_facade, "Contact"].Current;
				DigitaController = new DigitaContactSetupController(ServiceManager.DigitaServices)
					.WithParentDialog(() => FindForm())
					.WhenDataIsModified(RefreshData)
					.WithLocalData(() => currentDataRowView)
					.WithClientContacts(new ClientContacts(currentDataRowView.Row));
				// A 34-pixel panel with 4-pixel padding is docked at the top to hold the
				// controller's view.
				var panel = new Panel();
				panel.Padding = new Padding(4);
				panel.Height = 34;
				panel.Dock = DockStyle.Top;
				DigitaController.View.Dock = DockStyle.Top;
				Controls.Add(panel);
				panel.Controls.Add(DigitaController.View);
			}
			else
			{
				DigitaController = null;
			}
		}

		public object GetCurrentValueFromList(string columnName)
		{
			// columnName is ignored; the current contact key is always returned.
			return _contactSetupControl.ContactKey;
		}

		public bool SetData(IAddOnTheFlyData addDataProvider)
		{
			// Supplying data from an external provider is not supported here, so this always
			// returns false.
			return false;
		}

		public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
		{

		}

		public void RefreshData()
		{
			// A key of 0 skips reloading from the facade; the inner control is still refreshed.
			// This is also the handler Digita calls after modifying data.
			if (_contactSetupControl.ContactKey != 0)
				_facade.Load(_contactSetupControl.ContactKey, IsDirty);
			_contactSetupControl.RefreshData();
		}


		public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
		}

		public void SetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
		}
		#endregion

		#region Translation

		public void PerformTranslation()
		{
			// Setting Text raises TextChanged, which the screen copies into its own title.
			Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
			_contactSetupControl.PerformTranslation(_facade);
		}
		#endregion

		#region Internal Methods

		#region Util Methods
		private void Initialize()
		{
			// A non-null Datasource marks binding as done. BindingContext is shared first, so
			// SetupDigitaPanel can read the Contact position from this control's context.
			if (_contactSetupControl.Datasource == null)
			{
				_facade.Initialize();
				_contactSetupControl.BindingContext = BindingContext;
				_contactSetupControl.Datasource = _facade;
			}
		}

		private void Facade_IsDirtyChanged(object sender, EventArgs e)
		{
			SetDirty(_facade.IsDirty);
		}

		private void ContactSetupControl_ReloadData(object sender, EventArgs e)
		{
			// Pending edits are committed first, and the reload runs with dirty tracking suspended
			// so reloaded values are not counted as changes.
			EndCurrentEdit();
			_facade.IsDirtySuspended = true;
			RefreshData();
			_facade.IsDirtySuspended = false;
		}

		public bool HasContactRow()
		{
			// The screen calls this after its form activates to detect a contact that could not be
			// loaded.
			var contactRow = _facade.Tables["Contact"].Rows.Find(ContactKey);
			return contactRow != null;
		}
		#endregion
		#endregion

		#region Component Designer generated code
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// The inner control, the facade and any Digita controller are disposed here, since
				// none of them is held in components.
				_contactSetupControl.Dispose();
				_facade.Dispose();
				if (DigitaController != null)
				{
					DigitaController.Dispose();
					DigitaController = null;
				}
			}
			base.Dispose(disposing);
		}

		// ReSharper disable once InconsistentNaming
		private void InitializeComponent()
		{
			_contactSetupControl = new ContactSetupControl();
			SuspendLayout();
			// 
			// _contactSetupControl
			// 
			_contactSetupControl.BackColor = System.Drawing.SystemColors.Control;
			_contactSetupControl.Dock = DockStyle.Fill;
			_contactSetupControl.Enabled = true;
			_contactSetupControl.Location = new System.Drawing.Point(0, 0);
			_contactSetupControl.Margin = new Padding(0);
			_contactSetupControl.Name = "_contactSetupControl";
			_contactSetupControl.Size = new System.Drawing.Size(517, 703);
			_contactSetupControl.TabIndex = 0;
			_contactSetupControl.ReloadData += ContactSetupControl_ReloadData;
			// 
			// ContactOnTheFlyControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_contactSetupControl);
			Name = "ContactOnTheFlyControl";
			Size = new System.Drawing.Size(517, 703);
			ResumeLayout(false);
		}
		#endregion

		#region ISetupScreenControl Impelmentation

		Form IOnTheFlyControl.FindForm()
		{
			return FindForm();
		}

		System.Drawing.Size ISetupScreenControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		#endregion
	}

	/// <summary>
	/// Dialog shell around ContactOnTheFlyScreen; set ContactKey to an int before showing it to
	/// edit an existing contact.
	/// </summary>
	[NoZenlelixHelp("Handled by screen")]
	public class ContactOnTheFlyForm : JalsaLiaForm
	{
		private ContactOnTheFlyScreen _contactOnTheFlyScreen;
		/// <summary>
		/// Acted on only when it holds an int; any other value opens an empty editor.
		/// </summary>
		private object _contactKey;
		// ReSharper disable once InconsistentNaming
		private System.ComponentModel.IContainer components;

		public ContactOnTheFlyForm()
		{
			InitializeComponent();
			Icon = null;
		}

		[Browsable(false)]
		public object ContactKey
		{
			get { return _contactKey; }
			set { _contactKey = value; }
		}

		public override void PerformTranslation()
		{
			Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
			base.PerformTranslation();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			// Any non-OK close, including Cancel, calls Save(true). The OK button has already
			// saved before it sets OK.
			if (!e.Cancel)
			{
				if (DialogResult != DialogResult.OK)
				{
					var setupControl = OnTheFlyStarter.FindSetupControl(_contactOnTheFlyScreen);
					if (setupControl != null)
						setupControl.Save(true);
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The result is reset so leftover state does not close the form.
			DialogResult = DialogResult.None;

			if (_contactKey is int)
			{
				var setupControl = OnTheFlyStarter.FindSetupControl(_contactOnTheFlyScreen);
				if (setupControl != null)
					setupControl.LoadItem("contact_KEY", (int) _contactKey);
			}

			// Cleared last, so loading the record is not counted as a change.
			IsDirty = false;
		}

		private void ContactOnTheFlyScreen_IsDirtyChanged(object sender, EventArgs e)
		{
			IsDirty = _contactOnTheFlyScreen.IsDirty;
		}

		#region Component Designer generated code

        
		// ReSharper disable once InconsistentNaming
		private void InitializeComponent()
		{
			_contactOnTheFlyScreen = new ContactOnTheFlyScreen();
			SuspendLayout();
			// 
			// _contactOnTheFlyScreen
			// 
			_contactOnTheFlyScreen.BackColor = System.Drawing.SystemColors.Control;
			_contactOnTheFlyScreen.Dock = DockStyle.Fill;
			_contactOnTheFlyScreen.Location = new System.Drawing.Point(0, 0);
			_contactOnTheFlyScreen.Name = "_contactOnTheFlyScreen";
			_contactOnTheFlyScreen.Size = new System.Drawing.Size(545, 536);
			_contactOnTheFlyScreen.TabIndex = 0;
			_contactOnTheFlyScreen.IsDirtyChanged += ContactOnTheFlyScreen_IsDirtyChanged;
			// 
			// ContactOnTheFlyForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(545, 536);
			Controls.Add(_contactOnTheFlyScreen);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ContactOnTheFlyForm";
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		#endregion Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_contactOnTheFlyScreen.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Lays out the contact control above a right-to-left button row, with OK next to Cancel.
	/// </summary>
	[TelveTro.Common.Controls.IUI.Screen("Contact On The Fly Screen", typeof (SetupLinkInfo), "tbd", false, true, true)]
	public class ContactOnTheFlyScreen : PracticeSetupScreen
	{
		private ContactOnTheFlyControl _contactOnTheFlyControl;
		private Button _cancelButton;
		private FlowLayoutPanel _buttonFlowLayoutPanel;
		private Button _okButton;
		// ReSharper disable once InconsistentNaming
		private System.ComponentModel.IContainer components;

		public ContactOnTheFlyScreen()
		{
			InitializeComponent();

			// make sure the control has a min size set or scroll bars won't appear
			// if we have bigger fonts set on the screen when 4k monitor used
			double dpiXFactor = 0, dpiYFactor = 0;
			using (var g = CreateGraphics())
			{
				// Factors are relative to 96 DPI; at 144 DPI both are 1.5, so the 576x825 minimum
				// scroll size applies.
				dpiXFactor = g.DpiX / 96d;
				dpiYFactor = g.DpiY / 96d;
			}

			if (dpiXFactor > 1 && dpiYFactor > 1)
				_contactOnTheFlyControl.AutoScrollMinSize = new System.Drawing.Size(576, 825);

			// make sure we don't go taller than the screen
			int screenHeight = Screen.FromControl(this).WorkingArea.Height;
			// Keeps the screen no taller than the working area of the monitor it is on.
			if (Height > screenHeight)
				Height = screenHeight;

			_contactOnTheFlyControl.TextChanged += ContactOnTheFlyControl_TextChanged;
		}

		public override void PerformTranslation()
		{
			Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
			base.PerformTranslation();
			_okButton.Text = Resources.Strings.OK;
			_cancelButton.Text = Resources.Strings.Cancel;
		}

		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return null;
		}

		/// <summary>
		/// The base screen drives save, undo and dirty state through this control.
		/// </summary>
		protected override ISetupScreenControl SetupScreenControl => _contactOnTheFlyControl;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				var form = FindForm();
				if (form != null)
				{
					// Escape triggers the Cancel button and Enter triggers the OK button.
					form.CancelButton = _cancelButton;
					form.AcceptButton = _okButton;
				}
			}
		}

		private void ContactOnTheFlyControl_TextChanged(object sender, EventArgs e)
		{
			Text = _contactOnTheFlyControl.Text;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// The OK result is set only after a successful save, so the form's OnClosing does not
			// save again.
			if (_contactOnTheFlyControl.Save(false))
			{
				var form = FindForm();
				if (form != null)
					form.DialogResult = DialogResult.OK;
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// After a successful undo, the Cancel result still passes through the form's
			// OnClosing, which calls Save(true).
			if (_contactOnTheFlyControl.Undo())
			{
				var form = FindForm();
				if (form != null)
					form.DialogResult = DialogResult.Cancel;
			}
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (ParentForm != null)
			{
				// Removing the handler before adding it prevents duplicate handlers when the
				// parent changes repeatedly.
				ParentForm.Activated -= ParentForm_Activated;
				ParentForm.Activated += ParentForm_Activated;
			}
		}

		private void ParentForm_Activated(object sender, EventArgs e)
		{
			var form = (Form)sender;
			// The check runs only once, on the first activation.
			form.Activated -= ParentForm_Activated;
			// BeginInvoke defers the check until activation has finished. The form is then closed
			// with OK only if it is still open and no contact row was loaded; because the result
			// is OK, OnClosing skips its save.
			form.BeginInvoke((Action)(() =>
			{
				if (!form.IsDisposed && form.DialogResult == DialogResult.None && !_contactOnTheFlyControl.HasContactRow())
				{
					MessageBox.Show(form,
						StringFormatter.Format(SetupStrings.ContactOnTheFlyScreen_SecurityError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular),
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					form.DialogResult = DialogResult.OK;
				}
			}));
		}


		#region Component Designer generated code

		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// ReSharper disable once InconsistentNaming
		private void InitializeComponent()
		{
			_contactOnTheFlyControl = new ContactOnTheFlyControl();
			_cancelButton = new Button();
			_okButton = new Button();
			_buttonFlowLayoutPanel = new FlowLayoutPanel();
			_buttonFlowLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _contactOnTheFlyControl
			// 
			_contactOnTheFlyControl.Dock = DockStyle.Fill;
			_contactOnTheFlyControl.DoneButtonVisible = false;
			_contactOnTheFlyControl.Location = new System.Drawing.Point(0, 0);
			_contactOnTheFlyControl.Name = "_contactOnTheFlyControl";
			_contactOnTheFlyControl.Size = new System.Drawing.Size(576, 671);
			_contactOnTheFlyControl.TabIndex = 0;
			// 
			// _cancelButton
			// 
			_cancelButton.AutoSize = true;
			_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_cancelButton.FlatStyle = FlatStyle.System;
			_cancelButton.Location = new System.Drawing.Point(497, 2);
			_cancelButton.Margin = new Padding(4, 2, 4, 5);
			_cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(75, 23);
			_cancelButton.TabIndex = 13;
			_cancelButton.Click += CancelButton_Click;
			// 
			// _okButton
			// 
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.FlatStyle = FlatStyle.System;
			_okButton.Location = new System.Drawing.Point(414, 2);
			_okButton.Margin = new Padding(4, 2, 4, 5);
			_okButton.MinimumSize = new System.Drawing.Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(75, 23);
			_okButton.TabIndex = 12;
			_okButton.Click += OkButton_Click;
			// 
			// _buttonFlowLayoutPanel
			// 
			_buttonFlowLayoutPanel.Controls.Add(_cancelButton);
			_buttonFlowLayoutPanel.Controls.Add(_okButton);
			_buttonFlowLayoutPanel.Dock = DockStyle.Bottom;
			_buttonFlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			_buttonFlowLayoutPanel.Location = new System.Drawing.Point(0, 671);
			_buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
			_buttonFlowLayoutPanel.Size = new System.Drawing.Size(576, 32);
			_buttonFlowLayoutPanel.TabIndex = 14;
			// 
			// ContactOnTheFlyScreen
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_contactOnTheFlyControl);
			Controls.Add(_buttonFlowLayoutPanel);
			Name = "ContactOnTheFlyScreen";
			Size = new System.Drawing.Size(534, 750);
			_buttonFlowLayoutPanel.ResumeLayout(false);
			_buttonFlowLayoutPanel.PerformLayout();
			ResumeLayout(false);
		}

		#endregion Component Designer generated code

	}
}

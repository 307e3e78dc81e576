/*
 * Edits one interaction record, shown as a note, a phone call or a phone message, by binding its
 * controls to an InteractionModel held in interactionModelBindingSource. Record work (load, add,
 * edit, save, delete, undo, calls) goes to an InteractionSetupPresenter that LoadItem creates on
 * first use. LoadItem also picks the interaction type from the parent screen's type, and that
 * choice relabels, hides and moves controls. SetBinding swaps the bound model and keeps the
 * contact search filters in step with the model's key arrays. Dirty state flows from the
 * presenter's IsDirtyChanged into the base SetDirty, and EditState switches the fields between
 * read-only and editable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	/// <summary>
	/// Summary description for InteractionSetupView.
	/// </summary>
	[NoZenlelixHelp("Has custom error handling")]
	public partial class InteractionSetupView : ApplicationScreenBase, IOnTheFlyControl, ISetupScreenControl, IInteractionSetupView, IAddOnTheFlyData
	{
		#region Private Members

		/// <summary>
		/// Assign this only through the InteractionSetupPresenter property, which moves the
		/// IsDirtyChanged subscription along with it. The Dispose method disposes the presenter
		/// with the view.
		/// </summary>
		private InteractionSetupPresenter _interactionSetupPresenter;
		// We must track this value before spinning.  The original created for a shift click,
		// where it sets the time to the minimum of the shifted day.  This is not a good result,
		// so we set the time back to what it was.
		private DateTime? _previousDateTimeValue;
		/// <summary>
		/// Changing this value through the InteractionType property lays the screen out again.
		/// Assigning the value it already holds does nothing.
		/// </summary>
		private InteractionType _interactionType;

		#endregion Private Members

		#region Constructor

		public InteractionSetupView()
		{
			InitializeComponent();
            // Replaces the designer's enum list with every ContactPhoneType value, with duplicate
            // values removed and sorted by numeric value. The ascending order matters because the
            // phone type menu handler maps a type key k to menu item index k - 1.
            _phoneTypeContextMenuButton.EnumItems = Enum.GetValues(typeof(ContactPhoneType)).Cast<ContactPhoneType>().Distinct().OrderBy(t => (int) t).Cast<Enum>();
            InteractionDataSet interactionDataSet = new InteractionDataSet();
			// The length limits come from the typed dataset's column schema, so the editors never
			// accept more text than the subject and body columns can store.
			_subjectUltraTextEditor.MaxLength = interactionDataSet.Interaction.subjectColumn.MaxLength;
			_messageUltraTextEditor.MaxLength = interactionDataSet.Interaction.bodyColumn.MaxLength;

			_customValueGrid.EnableOnTheFlyEditing = true;
		}

		#endregion Constructor

		#region Base Overrides

		/// <summary>
		/// Sets strings readable by the user, in the language they speak.
		/// </summary>
		public override void PerformTranslation()
		{
			// The base translation runs first, and then this view's captions are set on top of it.
			base.PerformTranslation();
			this._dateTimeLabel.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Date_Time;
			this._subjectLabel.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Subject;
			this._ofLable.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Of;
			this._takenByLabel.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Taken_by;
			this._sourceLabel.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Source;
			this._returnCallButton.Text = Resources.Strings.InteractionSetupView_InteractionSetupView__Return_Call;
			this._scheduleCallButton.Text = Resources.Strings.InteractionSetupView_InteractionSetupView__Schedule_Call;

			this._linksTabPage.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Links;
			this._customValueTabPage.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Custom_Fields;
			this._mainTabPage.Text = Resources.Strings.InteractionSetupView_InteractionSetupView_Main;

			// Caption labels auto-size, so new text can change the table's preferred size. The
			// scroll area is rebuilt from that new size.
			Tools.SetAutoScroll(_tableLayoutPanel, _tableLayoutPanel.PreferredSize);
		} //PerformTranslation

		/// <summary>
		/// Allows a container control to override the GetPreferredSize
		/// method to adjust the size.  Make sure to add on whatever extra
		/// size is there from the current container size.
		/// </summary>
		/// <param name="proposedSize">The suggested size of the children</param>
		/// <returns></returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size proposedContentSize = this._tableLayoutPanel.PreferredSize;
			// The gap is the space the view adds around the table. For example, a view of 480x500
			// around a table of 462x431 leaves 18x69.
			Size containerSpace = Size - this._tableLayoutPanel.Size; //Subtract the distance between us and our child to see how much extra there is
			// Continuing the example, a table preferred size of 500x450 becomes 518x519 once the
			// gap is added back.
			proposedContentSize = proposedContentSize + containerSpace; //Add that extra room back in.

			int width = proposedContentSize.Width;
			int height = proposedContentSize.Height;

			//Below we need to verify that we won't be larger than the proposed size.
			if (proposedSize.Width != 0 && proposedSize.Width < width)
				width = proposedSize.Width;
			// A proposed dimension of 0 means no limit. With a proposed size of 0x400, the result
			// is 518x400: the width stays unbounded and the height is clipped.
			if (proposedSize.Height != 0 && proposedSize.Height < height)
				height = proposedSize.Height;

			Size returnval = new System.Drawing.Size(width, height);

			return returnval;
		} //GetPreferredSize

		#endregion Base Overrides

		#region Events

		/// <summary>
		/// Handlers on this event are called only through OnClose.
		/// </summary>
		[Category("Action")]
		public event EventHandler Close;

		#endregion Events

		#region Properties

		/// <summary>
		/// Gets or sets the InteractionSetupPresenter.
		/// </summary>
		/// <value>The InteractionSetupPresenter.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public InteractionSetupPresenter InteractionSetupPresenter
		{
			get
			{
				return _interactionSetupPresenter;
			}

			set
			{
				// Setting the same presenter again is a no-op, so the handler is never attached
				// twice.
				if (_interactionSetupPresenter != value)
				{
					if (_interactionSetupPresenter != null)
					{
						// The old presenter is detached first so it can no longer change this
						// view's dirty flag.
						_interactionSetupPresenter.IsDirtyChanged -= InteractionSetupPresenter_IsDirtyChanged;
					}

					_interactionSetupPresenter = value;

					if (_interactionSetupPresenter != null)
					{
						_interactionSetupPresenter.IsDirtyChanged += InteractionSetupPresenter_IsDirtyChanged;
					}
				}
			}
		} //InteractionSetupPresenter

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public InteractionType InteractionType
		{
			get { return _interactionType; }
			set
			{
				// Layout runs only on an actual change, so setting the current type again does not
				// rebuild the screen.
				if (_interactionType != value)
				{
					_interactionType = value;
					OnInteractionTypeChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the Done button shows when the there is a list
		/// that is visible, or always.
		/// </summary>
		/// <value>Is Done button visible.</value>
		[Category("Appearance")]
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Show the Done button when the List is visible.")]
		public bool DoneButtonVisible
		{
			get
			{
				// The getter returns false whatever value is assigned, because the setter stores
				// nothing.
				return false;
			}

			set
			{
			}
		} // DoneButtonVisible

		/// <summary>
		/// Gets a boolean value if the current view has a list or not.
		/// </summary>
		[Bindable(false), Browsable(false)]
		public bool HasList
		{
			get
			{
				return false;
			}
		} // bool HasList {get;}

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Returns whether current screen has any errors.
		/// </summary>
		public bool HasErrors()
		{
			// The error provider is refreshed from the bindings before HasErrors is read.
			_errorProvider.UpdateBinding();

			return _errorProvider.HasErrors;
		}

		/// <summary>
		/// Floats a new Interaction.
		/// </summary>
		/// <param name="newItem"></param>
		/// <returns></returns>
		public bool AddItem(string newItem)
		{
			// The newItem text is not used. The presenter must already exist, which LoadItem
			// ensures through Initialize; before that, this property is null.
			return this.InteractionSetupPresenter.Add();
		}

		/// <summary>
		/// Deletes the current Interaction from the database.
		/// </summary>
		/// <param name="showConfirmationPrompt">If true asks if they are sure.</param>
		/// <returns>Flag indicating success or failure of the delete.</returns>
		public bool Delete(bool showConfirmationPrompt)
		{
			return this.InteractionSetupPresenter.Delete(showConfirmationPrompt);
		}

		/// <summary>
		/// Opens the current Interaction for edit.
		/// </summary>
		/// <returns>Flag indicating success or failure of readying the record for edit.</returns>
		public bool Edit()
		{
			return this.InteractionSetupPresenter.Edit();
		}

		public void EditState(bool enabled)
		{
			// Most inputs become read-only. The phone type button and the phone editors are
			// disabled instead, as the inline note says.
			bool readonlyValue = !enabled;

			_takenBySearchTextBox.ReadOnly = readonlyValue;
			_dateTimeDropDownCalendar.ReadOnly = readonlyValue;
			_toSearchTextBox.ReadOnly = readonlyValue;

			_phoneTypeContextMenuButton.Enabled = enabled; // these contextmenubuttons don't support readonly
			_phoneNumberUltraTextEditor.Enabled = enabled;
			_extensionUltraTextEditor.Enabled = enabled;

			_ofSearchTextBox.ReadOnly = readonlyValue;
			_fromSearchTextBox.ReadOnly = readonlyValue;
			_priorityDropDownList.ReadOnly = readonlyValue;
			_actionDropDownList.ReadOnly = readonlyValue;
			_subjectUltraTextEditor.ReadOnly = readonlyValue;
			_messageUltraTextEditor.ReadOnly = readonlyValue;
			_returnCallButton.Enabled = enabled;
			
			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
			// The custom field grid and the links control stay read-only even in edit mode when
			// the user lacks the matching edit role.
			_customValueGrid.ReadOnly = readonlyValue || !privileges.HasRole(Privileges.CSP_Data_Interact_CustFields_Edit);
			_linksControl.ReadOnly = readonlyValue || !privileges.HasRole(Privileges.CSP_Data_Interact_Links_Edit);
			// Focus moves only when the From box has just become editable; see SelectFirstControl.
			SelectFirstControl();
		}

		/// <summary>
		/// Loads the item.
		/// </summary>
		/// <param name="primaryKeyColumn">The primary key column.</param>
		/// <param name="primaryKey">The primary key.</param>
		public bool LoadItem(string primaryKeyColumn, int primaryKey)
		{
			// This creates the presenter only on the first load. Later loads reuse the same
			// presenter.
			Initialize();

			// The parent screen's type decides the layout. A parent that is none of these three
			// screen types leaves the current InteractionType unchanged.
			if (this.Parent is NoteSetupScreen)
			{
				this.InteractionType = InteractionType.Note;
			}
			else if (this.Parent is PhoneCallSetupScreen)
			{
				this.InteractionType = InteractionType.PhoneCall;
			}
			else if (this.Parent is PhoneMessageSetupScreen)
			{
				this.InteractionType = InteractionType.PhoneMessage;
			}

			return this.InteractionSetupPresenter.LoadItem(primaryKeyColumn, primaryKey);
		}

		/// <summary>
		/// Get the current values for the listed columns Needed for the OnTheFly.cs
		/// </summary>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public object GetCurrentValueFromList(string columnName)
		{
			// This view has no list, so this always returns null.
			return null;
		}

		/// <summary>
		/// Sets the specified add data provider.
		/// </summary>
		/// <param name="addDataProvider">The add data provider.</param>
		public bool SetData(IAddOnTheFlyData addDataProvider)
		{
			// The provider writes its values straight into the presenter's model. Focus moves only
			// when that succeeds.
			bool retVal = addDataProvider.GetData(_interactionSetupPresenter.InteractionModel);
			if (retVal)
			{
				SelectFirstControl();
			}
			// The dirty flag is cleared whether or not the provider succeeded, so prefilled values
			// do not count as user edits.
			_interactionSetupPresenter.SetDirty(false);
			
			return retVal;
		}

		public bool Save(bool showConfirmationPrompt)
		{
			return this.InteractionSetupPresenter.Save(showConfirmationPrompt);
		}

		/// <summary>
		/// Undo out of an edit via the presenter.
		/// </summary>
		public bool Undo()
		{
			return this.InteractionSetupPresenter.Undo();
		}

		/// <summary>
		/// Not used by this view.
		/// </summary>
		/// <param name="setupLinkInfo"></param>
		public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			//Do nothing
		}

		/// <summary>
		/// Not used by this view.
		/// </summary>
		/// <param name="setupLinkInfo"></param>
		public void SetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			//Do nothing
		}

		public DialogResult ShowMessageBox( string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options )
		{
			// Passing this view as the owner ties the message box to the view's window.
			return MessageBox.Show( this, text, caption, buttons, icon, defaultButton );
		} //-- ShowMessageBox

		public void SetBinding(InteractionModel interactionModel)
		{
			// On the first call, the binding source still holds the designer's
			// typeof(InteractionModel), so this cast gives null and the one-time setup branch
			// runs.
			InteractionModel prevInteractionModel = interactionModelBindingSource.DataSource as InteractionModel;
			if (prevInteractionModel != null)
			{
				// The previous model's handlers are removed before the new model is bound, so an
				// old model can no longer rewrite these filters. Binding the same model twice
				// still leaves exactly one subscription, because the handlers are removed and then
				// added again.
				prevInteractionModel.ContactContactKEYArrayChanged -= interactionModel_ContactContactKeyArrayChanged;
				prevInteractionModel.OfContactKEYArrayChanged -= interactionModel_OfContactKeyArrayChanged;
			}
			else
			{
				_takenBySearchTextBox.UseDescriptionForDisplayMember = true;
				_toSearchTextBox.UseDescriptionForDisplayMember = true;
				_fromSearchTextBox.UseDescriptionForDisplayMember = false;
				_ofSearchTextBox.UseDescriptionForDisplayMember = true;
				// The priority and action lists are configured once, on the first binding only;
				// later models reuse that setup.
				DropDownListManagerBase ddlManager = DropDownListManagerBase.Instance;
				ddlManager.Configure(_priorityDropDownList, "Priority", true);
				ddlManager.Configure(_actionDropDownList, "Interaction_Subtype", true);
			}

			interactionModelBindingSource.DataSource = interactionModel;

			// The error provider watches the binding source rather than the model, so it follows
			// any later model swap.
			_errorProvider.DataSource = interactionModelBindingSource;
			// This seeds the contact filters from the new model now. The handlers subscribed below
			// keep them current when the model's key arrays change.
			_fromSearchTextBox.FilterByAdditionalContactKeyArray = interactionModel.ContactContactKEYArray;
			UpdateOfContactDropDown(interactionModel.OfContactKEYArray);
			interactionModel.ContactContactKEYArrayChanged += interactionModel_ContactContactKeyArrayChanged;
			interactionModel.OfContactKEYArrayChanged += interactionModel_OfContactKeyArrayChanged;

			// Custom fields and links are loaded only when the model is backed by a DataRow. Both
			// read from that row's DataSet and are keyed by InteractionKEY.
			if (interactionModel.DataSourceRow != null)
			{
				DataSet dataSet = interactionModel.DataSourceRow.Table.DataSet;
				_customValueGrid.SetDataBinding(dataSet, "Interaction", interactionModel.InteractionKEY);
				_linksControl.LinkedTableName = "Interaction";
				_linksControl.SetDataSource(dataSet, interactionModel.InteractionKEY);
			}
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			//overridden to prevent ZENLELIX Help until status bar focus issue is fixed. such as creating a popup when you are not on the control.
		}

		/// <summary>
		/// Raises the Close event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnClose(EventArgs e)
		{
			// The event is raised only when at least one handler is attached.
			if (Close != null)
			{
				Close(this, e);
			}
		}

		/// <summary>
		/// Applies the user's privileges to the custom field grid and removes the
		/// custom field and link tabs the user may not view.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// All of this is skipped when running inside the designer, where no authorization
			// service is available to query.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
				_customValueGrid.ReadOnly = !privileges.HasRole(Privileges.CSP_Data_Interact_CustFields_Edit);
				if (!privileges.HasRole(Privileges.CSP_Data_Interact_CustFields_View))
				{
					// Tabs the user may not view are removed from the tab control entirely, not
					// just hidden.
					_tabControl.TabPages.Remove(_customValueTabPage);
				}

				if (!privileges.HasRole(Privileges.CSP_Data_Interact_Links_View))
				{
					_tabControl.TabPages.Remove(_linksTabPage);
				}

				// The screen opens read-only. It becomes editable only when something calls
				// EditState(true).
				EditState(false);
			}
		} //-- OnLoad

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Initialize() method which sets up the Presenter.
		/// </summary>
		private void Initialize()
		{
			// A presenter is built only when none exists yet. It is given this view before being
			// stored, so the property setter then hooks its IsDirtyChanged event.
			if (this.InteractionSetupPresenter == null)
			{
				// Construct our presenter and set the required View properties.
				InteractionSetupPresenter interactionSetupPresenter = new InteractionSetupPresenter()
				{
					InteractionSetupView = this
				};

				// Set our InteractionSetupPresenter property.
				this.InteractionSetupPresenter = interactionSetupPresenter;
			}
		} //Initialize

		private void SelectFirstControl()
		{
			// A read-only From box means the screen is not in edit mode, so focus is left where it
			// is.
			if (_fromSearchTextBox.ReadOnly == false)
			{
				switch (_interactionType)
				{
					// Any type without its own case falls through to the Note case and focuses the
					// From box, with its text selected.
					default:
					case InteractionType.Note:
						_fromSearchTextBox.Select();
						_fromSearchTextBox.SelectAll();
						break;

					case InteractionType.PhoneCall:
						_fromSearchTextBox.Select();
						_fromSearchTextBox.SelectAll();
						break;

					case InteractionType.PhoneMessage:
						// A phone message starts at the To box instead.
						_toSearchTextBox.Select();
						_toSearchTextBox.Focus();
						break;
				}
			}
		}

		private void UpdateOfContactDropDown(int[] ofContactKeyArray)
		{
			// The second argument is true only when the From box holds an int key, meaning a
			// contact has been chosen there.
			this._ofSearchTextBox.FilterByAdditionalContactKeys(ofContactKeyArray, _fromSearchTextBox.Key is int);
		} //UpdateOfContactDropDown

		private void InitializeScreenForNote()
		{
			string noteTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Note).Singular;

			// The menu texts are lambdas, so the glossary term is looked up each time a text is
			// needed, not once here.
			_customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_AddInteractionNoteCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Note).Singular);
			_customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_EditInteractionNoteCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Note).Singular);
			_customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_DeleteInteractionNoteCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Note).Singular);
			_customValueGrid.OwnerTableName = "Interaction";
			// The category tag keeps custom fields for notes apart from those for phone calls and
			// phone messages, although all three use the Interaction table.
			_customValueGrid.Category = "<InteractionNote>";

			this.Text = noteTerm;
			this._toLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.To ).Singular;
			this._fromLabel.Text = StringFormatter.Format( Strings.InteractionSetupView_Regarding_Contact, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Contact ).Singular );
			this._priorityLabel.Text = Strings.InteractionSetupView_Importance;
			this._messageLabel.Text = noteTerm;
			// A note hides the Taken-by row, the Return Call button, the phone controls, the
			// action list and the Schedule Call button, and shows the source row. No rows are
			// moved.
			ChangeTakenByVisibility( false );
			ChangePhoneVisibility( false );
			ChangeActionVisibility( false );
			ChangeIntegrationApplicationVisibility( true );
			ChangeScheduleCallVisibility( false );
		} //InitializeScreenForNote

		private void InitializeScreenForPhoneCall()
		{
			string phoneCallTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCall).Singular;

			this.Text = phoneCallTerm;
			_customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_AddInteractionPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCall).Singular);
			_customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_EditInteractionPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCall).Singular);
			_customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_DeleteInteractionPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCall).Singular);
			_customValueGrid.OwnerTableName = "Interaction";
			_customValueGrid.Category = "<InteractionPhoneCall>";

			this._toLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.To).Singular;
			this._fromLabel.Text = StringFormatter.Format(Strings.InteractionSetupView_With_Contact, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Contact ).Singular );
			this._priorityLabel.Text = Strings.InteractionSetupView_Importance;
			this._actionLabel.Text = Strings.InteractionSetupView_Call_type;
			this._messageLabel.Text = phoneCallTerm;
			ChangeTakenByVisibility( false );
			ChangePhoneVisibility( true );
			ChangeActionVisibility( true );
			ChangeIntegrationApplicationVisibility( false );
			ChangeScheduleCallVisibility( true );

			// In the designer layout, To is row 2 and From is row 4. The date stays in row 2, and
			// the phone type and number move from row 3 to row 4, beside the contact.
			int toRow = _tableLayoutPanel.GetRow(_toLabel);
			int fromRow = _tableLayoutPanel.GetRow(_fromLabel);

			_tableLayoutPanel.SetRow( this._dateTimeLabel, toRow );
			_tableLayoutPanel.SetRow( this._dateTimeDropDownCalendar, toRow );
			_tableLayoutPanel.SetRow( this._phoneTypeContextMenuButton, fromRow );
			_tableLayoutPanel.SetRow( this._rightContactPhonePanel, fromRow );
		} //InitializeScreenForPhoneCall

		private void InitializeScreenForPhoneMessage()
		{
			string phoneMessageTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular;

			this.Text = phoneMessageTerm;
			_customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_AddInteractionPhoneMsgCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular);
			_customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_EditInteractionPhoneMsgCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular);
			_customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.InteractionSetupView_DeleteInteractionPhoneMsgCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular);
			_customValueGrid.OwnerTableName = "Interaction";
			_customValueGrid.Category = "<InteractionPhoneMessage>";

			this._toLabel.Text = Strings.InteractionSetupView_To;
			this._fromLabel.Text = StringFormatter.Format(Strings.InteractionSetupView_From_Contact, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Contact ).Singular );
			this._priorityLabel.Text = Strings.InteractionSetupView_Priority;
			this._actionLabel.Text = Strings.InteractionSetupView_Action;
			this._messageLabel.Text = phoneMessageTerm;
			ChangeTakenByVisibility( true );
			ChangePhoneVisibility( true );
			ChangeActionVisibility( true );
			ChangeIntegrationApplicationVisibility( false );
			ChangeScheduleCallVisibility( true );

			// Taken-by is row 1, so the date moves up from row 2 to row 1. The phone controls move
			// to the From row, row 4.
			int takenByRow = _tableLayoutPanel.GetRow(_takenByLabel);
			int fromRow = _tableLayoutPanel.GetRow(_fromLabel);

			_tableLayoutPanel.SetRow( this._dateTimeLabel, takenByRow );
			_tableLayoutPanel.SetRow( this._dateTimeDropDownCalendar, takenByRow );
			_tableLayoutPanel.SetRow( this._phoneTypeContextMenuButton, fromRow );
			_tableLayoutPanel.SetRow( this._rightContactPhonePanel, fromRow );
		} //InitializeScreenForPhoneMessage

		/// <summary>
		/// Lays the screen out for the new interaction type; a type without its own layout gets the
		/// Note layout, as in SelectFirstControl.
		/// </summary>
		private void OnInteractionTypeChanged()
		{
			// A type without its own layout gets the Note layout, matching SelectFirstControl.
			switch (_interactionType)
			{
				default:
				case InteractionType.Note:
					InitializeScreenForNote();
					break;

				case InteractionType.PhoneCall:
					InitializeScreenForPhoneCall();
					break;

				case InteractionType.PhoneMessage:
					InitializeScreenForPhoneMessage();
					break;
			}
		} //OnInteractionTypeChanged

		private void ChangeIntegrationApplicationVisibility( bool visible )
		{
			this._sourceLabel.Visible = visible;
			this._integrationApplicationLabel.Visible = visible;
		} //ChangeIntegrationApplicationVisibility

		private void ChangeTakenByVisibility( bool visible )
		{
			this._takenByLabel.Visible = visible;
			this._takenBySearchTextBox.Visible = visible;
			// Hidden controls also leave the tab order, so tabbing skips them.
			this._takenBySearchTextBox.TabStop = visible;
			this._returnCallButton.Visible = visible;
			this._returnCallButton.TabStop = visible;
		} //ChangeTakenByVisibility

		private void ChangePhoneVisibility( bool visible )
		{
			this._phoneTypeContextMenuButton.Visible = visible;
			this._phoneTypeContextMenuButton.TabStop = visible;
			this._phoneNumberUltraTextEditor.Visible = visible;
			this._phoneNumberUltraTextEditor.TabStop = visible;
			this._extensionUltraTextEditor.Visible = visible;
			this._extensionUltraTextEditor.TabStop = visible;
		} //ChangePhoneVisibility

		private void ChangeScheduleCallVisibility( bool visible )
		{
			// The Schedule Call button appears only if the layout asks for it, the user holds the
			// staff scheduling add role and the license enables staff management.
			bool isStaffModeEnabled = ServiceManager.CurrentAuthorization.Privileges.HasRole( Privileges.CSP_Data_SchItem_StaffMan_Add ) && ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
			_scheduleCallButton.Visible = visible && isStaffModeEnabled;
		} // ChangeScheduleCallVisibility

		private void ChangeActionVisibility( bool visible )
		{
			this._actionLabel.Visible = visible;
			this._actionLabel.TabStop = visible;
			this._actionDropDownList.Visible = visible;
			this._actionDropDownList.TabStop = visible;
		} //ChangeActionVisibility

		/// <summary>
		/// Ensures the value is valid when you spin the Date-Year object.
		/// The Time Component is lost when scrolling/spinning or shift-clicking the
		/// Date-Year.  Therefore we need to find the previous value, and reset the
		/// time portion to that value.  It seems to create a calendar date with no
		/// time information at all, which isn't useful.
		/// </summary>
		private void FixTime()
		{
			// This adds the pre-spin time of day to the new value. For example, if the value was
			// 18 Dec 14:30 and a spin yields 19 Dec 00:00, the result is 19 Dec 14:30. Nothing
			// happens when no earlier value was captured.
			if (_dateTimeDropDownCalendar.Value is DateTime && _previousDateTimeValue.HasValue)
			{
				var newValue = (DateTime)_dateTimeDropDownCalendar.Value;
				var oldTime = _previousDateTimeValue.Value.TimeOfDay;
				// The stored value is cleared before Value is assigned. Assigning Value can raise
				// ValueChanged, whose handler calls FixTime again, and the cleared field makes
				// that nested call do nothing instead of adding the time a second time.
				_previousDateTimeValue = null;
				_dateTimeDropDownCalendar.Value = newValue.Add(oldTime);
			}
		}

		/// <summary>
		/// Handles setting the Dirty flag when the InteractionSetupPresenter
		/// fires the IsDirtyChanged event.
		/// </summary>
		private void InteractionSetupPresenter_IsDirtyChanged(object sender, EventArgs e)
		{
			this.SetDirty(this.InteractionSetupPresenter.IsDirty);
		} //InteractionSetupPresenter_IsDirtyChanged

		private void ForceValidate()
		{
			this.Validate();
		}
		#endregion Private Methods

		private void _returnCallButton_Click(object sender, EventArgs e)
		{
			this._interactionSetupPresenter.Call();
		} //-- _returnCallButton_Click

		private void interactionModel_ContactContactKeyArrayChanged(object sender, EventArgs e)
		{
			InteractionModel interactionModel = sender as InteractionModel;
			if (interactionModel != null)
			{
				this._fromSearchTextBox.FilterByAdditionalContactKeyArray = interactionModel.ContactContactKEYArray;
			}
		} //interactionModel_ContactContactKeyArrayChanged

		private void interactionModel_OfContactKeyArrayChanged(object sender, EventArgs e)
		{
			InteractionModel interactionModel = sender as InteractionModel;
			if (interactionModel != null)
			{
				UpdateOfContactDropDown(interactionModel.OfContactKEYArray);
			}
		} //interactionModel_OfContactKeyArrayChanged

		private void _dateTimeDropDownCalendar_BeforeSpin(object sender, BeforeSpinEventArgs e)
		{
			// This captures the value before the spin so FixTime can restore its time of day
			// afterwards.
			_previousDateTimeValue = (DateTime?)_dateTimeDropDownCalendar.Value;
		}

		private void _dateTimeDropDownCalendar_AfterSpin(object sender, AfterSpinEventArgs e)
		{
			FixTime();
			// Clearing here ensures a later, unrelated value change is never adjusted with a stale
			// time.
			_previousDateTimeValue = null;
		}

		private void _dateTimeDropDownCalendar_ValueChanged(object sender, EventArgs e)
		{
			// ValueChanged may run either before or after AfterSpin. Whichever runs first applies
			// the fix and clears the field, so the time is restored only once.
			FixTime();
			_previousDateTimeValue = null;
		}

		private void _phoneTypeContextMenuButton_InitializeContextMenu( object sender, InitializeContextMenuEventArgs e )
		{
			// The menu is marked up only when the From box holds a contact key. Otherwise the
			// items keep their earlier marks.
			if ( _fromSearchTextBox.Key is int)
			{
				// Menu item indexes are type keys minus one. For example, a primary type key of 2
				// makes item 1 the default item.
				int checkedItemIndex = unchecked((int)InteractionSetupPresenter.GetPrimaryContactPhoneTypeKey(this._fromSearchTextBox.Key as int?)) - 1;

				foreach (MenuItem menuItem in e.ContextMenu.MenuItems)
				{
					menuItem.Checked = false;
					menuItem.DefaultItem = menuItem.Index == checkedItemIndex;
				}

				foreach ( DataRow contactPhoneTypeRow in InteractionSetupPresenter.GetContactPhoneTypesWithData( _fromSearchTextBox.Key as int? ) )
				{
					int contactPhoneTypeKey = (int)contactPhoneTypeRow[ContactPhoneTypeEntity.ContactPhoneTypeKey];
					// Every phone type with stored data for the contact is checked. For example,
					// keys 1 and 3 check items 0 and 2.
					e.ContextMenu.MenuItems[contactPhoneTypeKey - 1].Checked = true;
				}
			}
		}

		private void _phoneTypeContextMenuButton_TextChanged(object sender, EventArgs e)
		{
			// Nothing is posted before a presenter exists, for example while the button's value is
			// first set during construction.
			if (_interactionSetupPresenter != null)
			{
				// BeginInvoke posts validation to run after the current event finishes, once the
				// button's text change has completed.
				this.BeginInvoke(new MethodInvoker(ForceValidate));
			}
		}

		private void _phoneNumberUltraTextEditor_Leave(object sender, EventArgs e)
		{
			string phoneNumberFormat = FirmSettings.Instance.PhoneNumberFormat;
			string phoneNumber = _phoneNumberUltraTextEditor.Text;
			// The typed number is reformatted with the firm's phone format and the column's
			// precision when the editor loses focus.
			_phoneNumberUltraTextEditor.Text = ContactPhone.GetFormattedNumber(phoneNumber, phoneNumberFormat, InteractionPhoneNumberEntity.PhoneNumber.Precision);
		}

		private void _scheduleCallButton_Click(object sender, EventArgs e)
		{
			_interactionSetupPresenter.SchedulePhoneCall();
		}

		#region IAddOnTheFlyData Members

		public bool GetData(object data)
		{
			// This fills a scheduled call from the bound interaction. It returns false for any
			// other data type, or when no model has been bound yet.
			ScheduledPhoneCallModel scheduledPhoneCallModel = data as ScheduledPhoneCallModel;
			InteractionModel interactionModel = interactionModelBindingSource.DataSource as InteractionModel;

			if (scheduledPhoneCallModel != null && interactionModel != null)
			{
				scheduledPhoneCallModel.WithContactKey = interactionModel.ContactContactKEY;
				scheduledPhoneCallModel.OfContactKey = interactionModel.OfContactKEY;
				scheduledPhoneCallModel.PriorityKey = interactionModel.PriorityKEY.Value;

				if ( interactionModel.StaffContactKEY.HasValue )
				{
					// The staff row is looked up by the interaction's staff contact key to obtain
					// that contact's staff key.
					DataRow staffRow = ServiceManager.CurrentDataService.QueryRow( Entities.Staff.DropAllBut( PracticeSchema.Fields.StaffKey, PracticeSchema.Fields.ContactKey ).Restrict(PracticeSchema.Fields.ContactKey==interactionModel.StaffContactKEY.Value) );

					// Only the first staff assignment is updated, and only when one exists and a
					// staff row was found. Other assignments are left as they are.
					if ((scheduledPhoneCallModel.StaffAssignments.Count > 0) && staffRow != null)
					{
						ScheduleItemAssignmentModel scheduleItemAssignmentModel = scheduledPhoneCallModel.StaffAssignments[0];
						scheduleItemAssignmentModel.StaffKey = (int)staffRow["staff_KEY"];
						scheduleItemAssignmentModel.EndEdit();
					}
				}

				return true;
			} //if

			return false;
		} //GetData

		#endregion IAddOnTheFlyData Members

		#region IOnTheFlyControl Members

		event EventHandler IOnTheFlyControl.TextChanged
		{
			// The interface events forward to the base control's events, so subscribers reach the
			// same handlers whether they go through the interface or the control.
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		Form IOnTheFlyControl.FindForm()
		{
			return this.FindForm();
		}

		#endregion IOnTheFlyControl Members

		#region ISetupScreenControl Members

		event EventHandler ISetupScreenControl.TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		event EventHandler ISetupScreenControl.IsDirtyChanged
		{
			add { base.IsDirtyChanged += value; }
			remove { base.IsDirtyChanged -= value; }
		}

		Size ISetupScreenControl.Size
		{
			get
			{
				// The interface size reads and writes the control's own Size.
				return this.Size;
			}
			set
			{
				this.Size = value;
			}
		}

		#endregion ISetupScreenControl Members

		#region IInteractionSetupView Members

		Form IInteractionSetupView.FindForm()
		{
			return this.FindForm();
		}

		#endregion
	} //class InteractionSetupView
}

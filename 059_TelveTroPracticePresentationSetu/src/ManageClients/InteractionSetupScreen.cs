/*
 * Hosts an interaction editing view with OK and Cancel buttons inside a setup screen, and offers
 * static entry points that add, view, edit or delete interactions by type. Non-email types go
 * through OnTheFlyStarter, using the screen type that GetInteractionScreenType picks. Email
 * interactions go through the Outlook wrapper instead, using the entry and store identifiers
 * stored for an interaction key. On load the screen binds its buttons to the parent form, attaches
 * to the view's presenter (creating one if needed) and relays the presenter's DataUpdated as a
 * static event. OK saves and Cancel undoes, and only a successful save or undo sets the parent
 * form's result and closes it.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using Schema = TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    /// <summary>
    /// This class wraps the interaction view and provides save and undo capabilities.
    /// </summary>
    [NoZenlelixHelp("Handled by derived classes")]
    public class InteractionSetupScreen : PracticeSetupScreen
    {
        #region Class Attributes

        /// <summary>
        /// Presenter this screen listens to for DataUpdated. Stays null until the first OnLoad
        /// outside design mode, then is disposed together with the screen.
        /// </summary>
        private InteractionSetupPresenter _interactionSetupPresenter;

        #endregion

        /// <summary>
        /// Handles disposing this user control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose call, not when the
            // finalizer runs.
            if (disposing)
            {
                // Dispose of any managed resources

                if (components != null)
                    components.Dispose();

                // Clearing the field after disposing means a repeated Dispose call skips the
                // presenter.
                if (_interactionSetupPresenter != null)
                {
                    _interactionSetupPresenter.Dispose();
                    _interactionSetupPresenter = null;
                }
            }

            base.Dispose(disposing);
        }

        #region Initialization

        /// <summary>
        /// Initializes this user control.
        /// </summary>
        private void InitializeComponent()
        {
            _interactionSetupView = new InteractionSetupView();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _interactionSetupView
            // 
            _interactionSetupView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                   | System.Windows.Forms.AnchorStyles.Left)
                                                                                  | System.Windows.Forms.AnchorStyles.Right)));
            _interactionSetupView.AutoSize = true;
            _interactionSetupView.BackColor = System.Drawing.SystemColors.Control;
            _interactionSetupView.DoneButtonVisible = false;
            _interactionSetupView.Location = new System.Drawing.Point(0, 0);
            _interactionSetupView.MinimumSize = new System.Drawing.Size(0, 461);
            _interactionSetupView.Name = "_interactionSetupView";
            _interactionSetupView.Padding = new Padding(3, 3, 1, 2);
            _interactionSetupView.Size = new System.Drawing.Size(593, 532);
            _interactionSetupView.TabIndex = 0;
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _cancelButton.Location = new System.Drawing.Point(207, 3);
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 13;
            _cancelButton.Click += CancelButton_Click;
            // 
            // _okButton
            // 
            _okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _okButton.Location = new System.Drawing.Point(126, 3);
            _okButton.MinimumSize = new System.Drawing.Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 12;
            _okButton.Click += OkButton_Click;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.BackColor = System.Drawing.Color.White;
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_okButton);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(292, 495);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(285, 29);
            flowLayoutPanel1.TabIndex = 14;
            // 
            // InteractionSetupScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel1);
            Controls.Add(_interactionSetupView);
            Name = "InteractionSetupScreen";
            Size = new System.Drawing.Size(593, 532);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public InteractionSetupScreen()
        {
            // InitializeComponent must run first because it creates the view that the next line
            // subscribes to.
            InitializeComponent();

            // Keeps this screen's Text in step with the view's caption, so a hosting form can read
            // the title from the screen.
            _interactionSetupView.TextChanged += InteractionSetupView_TextChanged;
        }

        #endregion

        #region Events

        /// <summary>
        /// Implements the Data Updated event.
        /// </summary>
        public static event System.EventHandler DataUpdated;

        #endregion

        #region Static Methods

        /// <summary>
        /// Sets up the correct screen class to display for the Interaction type.
        /// </summary>
        /// <param name="interactionType"></param>
        /// <returns></returns>
        public static System.Type GetInteractionScreenType(Schema.Enumerations.InteractionType interactionType)
        {
            // Note and PhoneCall map to their own screens. Every other value, Email included,
            // falls to PhoneMessageSetupScreen, so each caller in this class branches off Email
            // before calling here.
            switch (interactionType)
            {
                case Schema.Enumerations.InteractionType.Note:
                    return typeof(NoteSetupScreen);
                case Schema.Enumerations.InteractionType.PhoneCall:
                    return typeof(PhoneCallSetupScreen);
                default:
                    return typeof(PhoneMessageSetupScreen);
            }
        }

        /// <summary>
        /// Adds a new Interaction.
        /// </summary>
        /// <remarks>
        /// Currently used to add an Interaction from the Contact Interaction Calendar.
        /// </remarks>
        /// <param name="owner"></param>
        /// <param name="interactionType"></param>
        /// <param name="newItem"></param>
        /// <param name="addOnTheFlyData"></param>
        public static void AddOnTheFly(
            IWin32Window owner,
            Schema.Enumerations.InteractionType interactionType,
            string newItem,
            IAddOnTheFlyData addOnTheFlyData)
        {
            // Email skips the privilege and license checks below and goes straight to composing a
            // message.
            if (interactionType == Schema.Enumerations.InteractionType.Email)
            {
                AddEmail(owner, addOnTheFlyData);
            }
            else
            {
                // Other types need the add privilege and a client management license that has not
                // expired. If either is missing, the call returns without any message.
                if (Schema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Schema.Privileges
                                                                                       .CSP_Data_Interact_Add) &&
                    !Schema.ServiceManager.CurrentDataService.License.IsClientManagementExpired)
                {
                    // The starter opens the setup screen type chosen for this interaction type.
                    OnTheFlyStarter starter = new OnTheFlyStarter(false, GetInteractionScreenType(interactionType));
                    starter.AddOnTheFly(owner, string.Empty, newItem, addOnTheFlyData);
                }
            }
        }

        /// <summary>
        /// Edits a email Interaction.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="interactionKey"></param>
        public static void EditEmail(IWin32Window owner, int interactionKey)
        {
            try
            {
                // Together these two strings locate one message in one mail store.
                string entryId;
                string storeId;

                // If no stored Outlook link exists for the key, the user sees the not-found
                // message instead.
                if (GetOutlookItemInfo(interactionKey, out entryId, out storeId))
                {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'MapiNamespace' is unsupported on: 'windows5.0'
                    // GetItemFromID can return something other than a mail item. The as-cast then
                    // yields null and nothing is shown. Display(false) opens the message without
                    // blocking, and the using block disposes the wrapper afterwards.
                    object item = OutlookManager.Instance.MapiNamespace.GetItemFromID(entryId, storeId);
                    using (MailItem email = item as MailItem)
                    {
                        if (email != null )
                        {
                            email.Display(false);
                        }
                    }
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'MapiNamespace' is unsupported on: 'windows5.0'
                }
                else
                {
                    ShowEmailNotFoundMessageBox(owner);
                }
            }
            catch (OutlookComWrapperException ex)
            {
                // This one COM error code gets the same not-found message as a missing database
                // link. Any other wrapper error is shown in OutlookErrorForm.
                if (ex.ErrorCode == -2147221233)
                {
                    ShowEmailNotFoundMessageBox(owner);
                }
                else
                {
                    OutlookErrorForm.Show(owner, ex);
                }
            }
        }

        /// <summary>
        /// Views an Interaction.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="interactionType"></param>
        /// <param name="valueMember"></param>
        /// <param name="itemValue"></param>
        public static void ViewOnTheFly(IWin32Window owner, Schema.Enumerations.InteractionType interactionType, string valueMember,
                                        object itemValue)
        {
            // Viewing needs only the view privilege. Unlike add and delete, it does not check the
            // license, so viewing still works after expiry.
            if (Schema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Schema.Privileges.CSP_Data_Interact_View))
            {
                if (interactionType == Schema.Enumerations.InteractionType.Email)
                {
                    // An email can only be opened by its interaction key. itemValue must be a
                    // boxed int and valueMember must equal the key column name. For example, an
                    // int 42 opens key 42, but the string "42" or any other column is ignored.
                    if (itemValue is int && valueMember.Equals((string) Schema.InteractionEntity.InteractionKey))
                    {
                        int interactionKey = (int) itemValue;

                        EditEmail(owner, interactionKey);
                    }

                    // Returning here keeps email interactions out of OnTheFlyStarter.
                    return;
                }
                else
                {
                    OnTheFlyStarter starter = new OnTheFlyStarter(false, GetInteractionScreenType(interactionType));
                    starter.ViewOnTheFly(owner, valueMember, itemValue);
                }
            }
        }

        /// <summary>
        /// Deletes an Interaction.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="interactionType"></param>
        /// <param name="valueMember"></param>
        /// <param name="itemValue"></param>
        public static void DeleteOnTheFly(IWin32Window owner, Schema.Enumerations.InteractionType interactionType, string valueMember,
                                          object itemValue)
        {
            // Deleting needs both the delete privilege and a client management license that has
            // not expired.
            if (Schema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Schema.Privileges.CSP_Data_Interact_Delete) &&
                !Schema.ServiceManager.CurrentDataService.License.IsClientManagementExpired)
            {
                if (interactionType == Schema.Enumerations.InteractionType.Email)
                {
                    // Same boxed-int and key-column gate as in ViewOnTheFly.
                    if (itemValue is int && valueMember.Equals((string) Schema.InteractionEntity.InteractionKey))
                    {
                        int interactionKey = (int) itemValue;

                        DeleteEmail(owner, interactionKey);
                    }

                    return;
                }
                else
                {
                    // Non-email deletes are handed to the starter, which works with the matching
                    // screen type.
                    OnTheFlyStarter starter = new OnTheFlyStarter(false, GetInteractionScreenType(interactionType));
                    starter.DeleteOnTheFly(owner, valueMember, itemValue);
                }
            }
        }

        #endregion

        #region Abstract/Virtual Overrides

        /// <summary>
        /// Returns null as there is no DoubleSetupControl.
        /// </summary>
        /// <returns></returns>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            // Null tells the base class that this screen has no DoubleSetupControl.
            return null;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// The child control of this user control.
        /// </summary>
        protected override ISetupScreenControl SetupScreenControl
        {
            // The base class reaches the hosted view through this property.
            get { return _interactionSetupView; }
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Sets the parent form's accept and cancel buttons and connects the presenter.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(System.EventArgs e)
        {
            // The base load logic runs before the form and presenter wiring below.
            base.OnLoad(e);

            // In the designer there is no real form or data service, so all the wiring is skipped.
            if (!DesignMode)
            {
                // Set the Cancel and Accept buttons of this user control's Form (its parent window).
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    // Escape and Enter now raise the same click handlers, so the keyboard also
                    // goes through undo and save.
                    parentForm.CancelButton = _cancelButton;
                    parentForm.AcceptButton = _okButton;
                }

                // This guard stops a second subscription to DataUpdated if OnLoad runs again.
                if (_interactionSetupPresenter == null)
                {
                    InteractionSetupView view = SetupScreenControl as InteractionSetupView;

                    if (view != null)
                    {
                        // A presenter already attached to the view is reused. Only when there is
                        // none is a new one created and linked both ways, view to presenter and
                        // presenter to view.
                        InteractionSetupPresenter presenter = view.InteractionSetupPresenter;

                        if (presenter == null)
                        {
                            presenter = new InteractionSetupPresenter();
                            presenter.InteractionSetupView = view;
                            view.InteractionSetupPresenter = presenter;
                        }

                        // The presenter's update is relayed through this screen's static
                        // DataUpdated event.
                        presenter.DataUpdated += interactionSetupPresenter_DataUpdated;
                        _interactionSetupPresenter = presenter;
                    }
                }
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Opens outlook to add an email.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="addOnTheFlyData"></param>
        private static void AddEmail(IWin32Window owner, IAddOnTheFlyData addOnTheFlyData)
        {
            try
            {
                // We return the data in the form of a dataset row.
                if (addOnTheFlyData != null)
                {
                    // A detached new row from a fresh InteractionDataSet serves as a scratch model
                    // for addOnTheFlyData to fill.
                    InteractionModel interactionModel = new InteractionModel(new Schema.InteractionDataSet().Interaction.NewRow());

                    // Fill the new DataSet row with the data.
                    addOnTheFlyData.GetData(interactionModel);

                    string toAddress = null;

                    // The recipient comes from the contact key first, then from the of-contact
                    // key. If neither key is set, or the lookup gives null or empty, the To list
                    // is left empty.
                    if (interactionModel.ContactContactKEY.HasValue)
                    {
                        toAddress = Schema.TableModules.Contact.GetPrimaryEmailAddress(Schema.ServiceManager.CurrentDataService, interactionModel.ContactContactKEY.Value);
                    }
                    else if (interactionModel.OfContactKEY.HasValue)
                    {
                        toAddress = Schema.TableModules.Contact.GetPrimaryEmailAddress(Schema.ServiceManager.CurrentDataService, interactionModel.OfContactKEY.Value);
                    }

                    // A null subject becomes empty and the body is empty. Display opens the draft
                    // for the user rather than sending it.
                    Mail.CreateNewItem(string.IsNullOrEmpty(toAddress) ? new string[] { } : new string[] { toAddress }, new string[]{}, interactionModel.Subject ?? string.Empty, string.Empty, MailActionTypes.Display);
                }
                else
                {
                    // With no add data, a blank new message is opened.
                    try
                    {
                        Mail.CreateNewItem();
                    }
                    catch (OutlookComWrapperException ex)
                    {
                        OutlookErrorForm.Show(owner, ex);
                    }
                }
            }
            catch (OutlookComWrapperException ex)
            {
                // Wrapper failures while building the message are shown in OutlookErrorForm rather
                // than being thrown to the caller.
                OutlookErrorForm.Show(owner, ex);
            }
        }

        /// <summary>
        /// Fires the data updated event for the dialog to register we should close.
        /// </summary>
        private void OnDataUpdated()
        {
            // DataUpdated is static, so every subscriber hears updates from any instance, with
            // this screen as the sender. The null check avoids invoking the event when nobody has
            // subscribed.
            if (DataUpdated != null)
                DataUpdated(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Gets the associated entry for the interaction
        /// </summary>
        /// <param name="interactionKey"></param>
        /// <param name="entryId"></param>
        /// <param name="storeId"></param>
        /// <returns></returns>
        private static bool GetOutlookItemInfo(int interactionKey, out string entryId, out string storeId)
        {
            // http://support.microsoft.com/kb/220908
            Expression select = new TableReference("Outlook_Item")
                .Restrict(new FieldReference("interaction_KEY") == interactionKey)
                .DropAllBut(new FieldReference("outlook_store_KEY"),
                            new FieldReference("entry_id"))
                .Join(new TableReference("Outlook_Store")
                          .DropAllBut(new FieldReference("outlook_store_KEY"),
                                      new FieldReference("store_id")),
                      new FieldReference("outlook_store_KEY"));
            // The query keeps Outlook_Item rows for the given interaction key and joins them to
            // Outlook_Store on the store key, keeping only entry_id and store_id. QueryRow returns
            // one row, or null when no link exists.
            DataRow row = Schema.ServiceManager.CurrentDataService.QueryRow(select);

            if (row != null)
            {
                // Both identifiers are stored as binary and turned into strings by
                // OutlookUtilities.ToString. The as-cast gives null if a column does not hold a
                // byte array.
                byte[] entryIdBytes = row["entry_id"] as byte[];
                byte[] storeIdBytes = row["store_id"] as byte[];

                entryId = Schema.OutlookUtilities.ToString(entryIdBytes);
                storeId = Schema.OutlookUtilities.ToString(storeIdBytes);

                return true;
            }

            // Out parameters must be assigned on every path, so the not-found path returns empty
            // strings together with false.
            entryId = string.Empty;
            storeId = string.Empty;
            return false;
        }

        /// <summary>
        /// Shows that the system is unable to locate this email.
        /// </summary>
        /// <param name="owner"></param>
        private static void ShowEmailNotFoundMessageBox(IWin32Window owner)
        {
            // The caption is the product name for the current UI culture.
            MessageBox.Show(owner,
                            SetupStrings.InteractionSetupScreen_ItemNotFound,
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Delete an email from outlook.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="interactionKey"></param>
        private static void DeleteEmail(IWin32Window owner, int interactionKey)
        {
            // no-op
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Delegate for the TextChanged event of the Interaction Setup associated with this screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InteractionSetupView_TextChanged(object sender, System.EventArgs e)
        {
            // Copies the view's caption onto the screen whenever the view's Text changes.
            Text = _interactionSetupView.Text;
        }

        #region Buttons

        /// <summary>
        /// Delegate for clicking the OK button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // If the control saves, close the window.
            if (_interactionSetupView.Save(false))
            {
                // The window closes only if the save succeeded. Otherwise the screen stays open so
                // the user can correct the data.
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    // Setting DialogResult is enough to end a modal dialog. A non-modal form is
                    // closed through BeginInvoke, which queues the close to run after this click
                    // handler returns.
                    parentForm.DialogResult = DialogResult.OK;

                    if (!parentForm.Modal)
                        BeginInvoke(new MethodInvoker(parentForm.Close));
                }
            }
        }

        /// <summary>
        /// Delegate for clicking the Cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // If the control undoed, close the window.
            if (_interactionSetupView.Undo())
            {
                // The window closes only if the undo succeeded. Otherwise the screen stays open.
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    // Same closing rule as OK, but the form's result is Cancel.
                    parentForm.DialogResult = DialogResult.Cancel;

                    if (!parentForm.Modal)
                        BeginInvoke(new MethodInvoker(parentForm.Close));
                }
            }
        }

        #endregion

        /// <summary>
        /// Fires data updated event to register with the dialog that we need to close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void interactionSetupPresenter_DataUpdated(object sender, System.EventArgs e)
        {
            // Forwards the presenter's notification to the static event so listening dialogs learn
            // they should close.
            OnDataUpdated();
        }

        #endregion

        /// <summary>
        /// Gets the preferred size of this screen.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            // The difference between the screen size and the view size is treated as fixed
            // decoration. For example, a 600x560 screen around a 593x532 view gives 7x28. A
            // proposed size of 800x600 then asks the view for 793x572 and adds the 7x28 back.
            System.Drawing.Size decorationSize = Size - _interactionSetupView.Size;
            System.Drawing.Size preferredSize =
                _interactionSetupView.GetPreferredSize(proposedSize - decorationSize) + decorationSize;

            return preferredSize;
        }

        #region ISetupScreenControl Members

        /// <summary>
        /// Performs the translation to other languages. This is called by the base
        /// class after it is already done the common translation.
        /// </summary>
        public override void PerformTranslation()
        {
            // The base translation runs first, then the button captions are set from the resource
            // strings.
            base.PerformTranslation();

            _okButton.Text = Practice.Resources.Strings.OK;
            _cancelButton.Text = Practice.Resources.Strings.Cancel;
        }

        #endregion

        #region Data Elements

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Designer-created view, which also serves as SetupScreenControl for the base class.
        /// </summary>
        private InteractionSetupView _interactionSetupView;

        #endregion  
    }
}

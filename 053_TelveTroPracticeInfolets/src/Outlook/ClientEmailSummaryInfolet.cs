/*
 * Shows a client's e-mails from Outlook in a grid on the client dashboard. A refresh clears the
 * grid, looks up the client's contact name and e-mail addresses, and hands them to a background
 * operation run through an operation limiter. When that operation completes, its rows are copied
 * into the grid table. If e-mail indexing is enabled, interactions stored in the data service are
 * then queried and merged in as shared e-mail. Clicking a row opens the matching Outlook item.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.Outlook
{
    [Portlet]
    public class ClientEmailSummaryInfolet : ClientPortletBase
    {
        /// <summary>
        /// Grid bound to _emailGridTable; its EmailClicked event opens the item in Outlook.
        /// </summary>
        private EmailGrid _emailGrid;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Contact key resolved from the dashboard's client key on each refresh; -1 means no
        /// contact was found.
        /// </summary>
        private int _contactKey;
        /// <summary>
        /// E-mail rows for the contact, each with Email and DisplayAs columns; null or empty stops
        /// a fetch from starting.
        /// </summary>
        private DataRow[] _clientEmailAddresses;
        private bool _disposed;
        /// <summary>
        /// Runs _operation; its Cancelled, Completed and Failed events are handled below and
        /// unhooked in Dispose.
        /// </summary>
        private readonly AsyncOperationLimiter _limiter;
        /// <summary>
        /// Carries the name and address inputs to the background fetch and exposes its result
        /// through Emails.
        /// </summary>
        private readonly ClientEmailAsyncOperation _operation;

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. Limiter handlers are removed before
        /// the limiter is disposed, so they can no longer run on this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (components != null)
                        components.Dispose();
                    _limiter.Cancelled -= _limiter_Cancelled;
                    _limiter.Completed -= _limiter_Completed;
                    _limiter.Failed -= _limiter_Failed;
                    _limiter.Dispose();
                }
                base.Dispose(disposing);
                _disposed = true;
            }
        }

		private void InitializeComponent()
		{
            this._emailGrid = new TelveTro.Practice.Infolets.Outlook.EmailGrid();
            this.SuspendLayout();
            // 
            // _emailGrid
            // 
            this._emailGrid.DataMember = "";
            this._emailGrid.DataSource = null;
            this._emailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailGrid.HideToAddress = true;
            this._emailGrid.Location = new System.Drawing.Point(0, 0);
            this._emailGrid.Name = "_emailGrid";
            this._emailGrid.Size = new System.Drawing.Size(344, 280);
            this._emailGrid.TabIndex = 0;
            this._emailGrid.EmailClicked += new System.EventHandler<EmailClickedEventArgs>(this._emailGrid_EmailClicked);
            // 
            // ClientEmailSummaryInfolet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._emailGrid);
            this.Name = "ClientEmailSummaryInfolet";
            this.Size = new System.Drawing.Size(344, 280);
            this.ResumeLayout(false);

		}

        private string _clientName = string.Empty;
	    private string _clientFileAsName = string.Empty;
        private DataTable _emailGridTable;
        
        /// <summary>
        /// In design mode the grid table is not built. OnInitialized attaches it later if the grid
        /// still has no data source.
        /// </summary>
        public ClientEmailSummaryInfolet()
            : base()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                InitEmailGridTable();
                _emailGrid.DataSource = _emailGridTable;
            }
            _operation = new ClientEmailAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_operation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;
        }
        
        /// <summary>
        /// Hides the base PortletName with this infolet's localized title.
        /// </summary>
        public static new string PortletName => TelveTro.Practice.Resources.Strings.ClientEmailSummaryInfolet_PortletName;

        /// <summary>
        /// The column order here must match the value order in _limiter_Completed, which adds rows
        /// as positional arrays: To, From, Subject, Unread, Received, EntryID, StoreID,
        /// SharedEmail. The invariant locale keeps sorting and formatting the same on every
        /// machine.
        /// </summary>
        private void InitEmailGridTable()
        {
            _emailGridTable = new DataTable()
                              {
                                  Locale = System.Globalization.CultureInfo.InvariantCulture
                              };
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.To);
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.From);
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.Subject);
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.Unread, typeof(bool));
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.Received, typeof (DateTime));
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.EntryID);
            _emailGridTable.Columns.Add(MailSchema.AllMailTable.StoreID);
            _emailGridTable.Columns.Add("SharedEmail", typeof (bool));
        }
        
		/// <summary>
		/// Allowed only on a ClientDashboardScreen, where the To column is shown; any other
		/// dashboard throws.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();
		    if (DesignMode)
		        return;

		    if (Dashboard is Presentation.View.ClientDashboardScreen)
		    {
                _emailGrid.HideToAddress = false;
                if (_emailGrid.DataSource == null)
                {
                    _emailGrid.DataSource = _emailGridTable;
                }
            }
            else
            {
                throw new InvalidOperationException("The Client E-mail Summary Infolet can only be on the Client Dashboard");
            }
            
		}

        /// <summary>
        /// Every failure is logged and the throbber is hidden. Only Outlook COM wrapper exceptions
        /// also show the Outlook error form.
        /// </summary>
        void _limiter_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Logger.Warning(e.Exception);
            ThrobberVisible = false;
            if(e.Exception is OutlookComWrapperException comWrapperException)
                OutlookErrorForm.Show(this, comWrapperException);
        }

        /// <summary>
        /// Copies each fetched row into the grid table. Null fields become empty strings, and a
        /// null Received becomes DateTime.MinValue. Unread and SharedEmail are always set to false
        /// here, whatever the source held.
        /// </summary>
        void _limiter_Completed(object sender, EventArgs e)
        {
            foreach (DataRow row in _operation.Emails.Tables[MailSchema.AllMailTable.TableName].Rows)
            {
                _emailGridTable.Rows.Add(new object[] { row[MailSchema.AllMailTable.To] == DBNull.Value ? string.Empty : row[MailSchema.AllMailTable.To],
                                                        row[MailSchema.AllMailTable.From] == DBNull.Value ? string.Empty : row[MailSchema.AllMailTable.From],
                                                        row[MailSchema.AllMailTable.Subject] == DBNull.Value ? string.Empty : row[MailSchema.AllMailTable.Subject],
                                                        false, 
                                                        row[MailSchema.AllMailTable.Received] == DBNull.Value ? DateTime.MinValue : (DateTime)row[MailSchema.AllMailTable.Received],
                                                        row[MailSchema.AllMailTable.EntryID] == DBNull.Value ? string.Empty : row[MailSchema.AllMailTable.EntryID], 
                                                        row[MailSchema.AllMailTable.StoreID] == DBNull.Value ? string.Empty : row[MailSchema.AllMailTable.StoreID], false });
            }

            // Shared e-mail is added only after the private rows, so both end up in the same table
            // before the sort is applied.
            if (OutlookUtilities.IndexEmailEnabled(ServiceManager.CurrentDataService))
            {
                GetSharedEmail();
            }
            // Sorts only the default view, newest first; row order in the table itself is
            // unchanged.
            _emailGridTable.DefaultView.Sort = "Received DESC";
            
            ThrobberVisible = false;
        }

        void _limiter_Cancelled(object sender, EventArgs e)
        {
            ThrobberVisible = false;
        }

		/// <summary>
		/// The infolet counts as available only when Outlook is installed.
		/// </summary>
		public static bool IsAvailable => OutlookManager.IsOutlookInstalled;

	    /// <summary>
	    /// Maps the "Client" context to the privilege needed to view client dashboard e-mails. A
	    /// new table is built on each read.
	    /// </summary>
	    public static new Hashtable ContextPrivileges
        {
            get
            {
                var privs = new Hashtable();
                privs["Client"] = Privileges.CSP_View_ClientDash_Emails;
                return privs;
            }
        }

        /// <summary>
        /// Queries interactions linked to the current client and merges them into the grid table.
        /// Each query column is renamed or added to match a grid column name, because Merge matches
        /// columns by name.
        /// </summary>
        private void GetSharedEmail()
        {
            base.RefreshData();

            if (DesignMode)
                return;

            if(ClientDashboard == null || !ClientDashboard.ClientKey.HasValue)
                return;


            FieldReference receivedDateUtcColumn = new FieldReference("Received");

            // Joins interactions to their Outlook item, store and the address with the "From"
            // role. It keeps subject, the IDs, client key, address and entry date, then renames
            // them. It adds constant columns: receiver = "To", Unread = false, SharedEmail = true.
            // Finally it filters to this client and drops the key.
            Common.DataService.Expression interactionTable = Entities.InteractionClient
                .Join(Entities.Interaction.Drop(Fields.EntryDateUtc).Join(Entities.OutlookItem.Join(Entities.OutlookStore, Fields.OutlookStoreKey).Join(Entities.InteractionEmailAddress.Join(Entities.EmailAddress, Fields.EmailAddressKey).Restrict(Fields.EmailAddressField == (Common.DataService.Expression)"From").DropAllBut(Fields.InteractionKey, Fields.EmailAddress), Fields.InteractionKey), Fields.InteractionKey), Fields.InteractionKey).DropAllBut(Fields.Subject, Fields.EntryId, Fields.StoreId, Fields.ClientKey, Fields.EmailAddress, Fields.EntryDateUtc)
                .Rename(Fields.EntryId, new FieldReference("EntryID_bytes"))
                .Rename(Fields.StoreId, new FieldReference("StoreID_bytes"))
                .Rename(Fields.Subject, new FieldReference("Subject"))
                .Rename(Fields.EntryDateUtc, receivedDateUtcColumn)
                .Rename(Fields.EmailAddress, new FieldReference("Fromm"))
                .Extend(new FieldReference("receiver"), "To")
                .Extend(new FieldReference("Unread"), false)
                .Extend(new FieldReference("SharedEmail"), true) 
                .Restrict(Fields.ClientKey == (Common.DataService.Expression)ClientKey)
                .Drop(Fields.ClientKey);
            
            // Ordered by the received date column, which holds UTC values at this point.
            DataTable table = ServiceManager.CurrentDataService.QueryTable("SharedEmail", interactionTable, new[] { (Common.DataService.OrderingListElement)receivedDateUtcColumn });

            // "Fromm" and "receiver" are renamed after the query so they match the grid's From and
            // To columns.
            table.Columns["Fromm"].ColumnName = "From";
            table.Columns["receiver"].ColumnName = "To";
            // String ID columns are added empty and filled per row from the byte columns, which
            // are then removed.
            table.Columns.Add("StoreID");
            table.Columns.Add("EntryID");

            foreach (DataRow row in table.Rows)
            {
                ConvertBytesToString(row);
                var dateColumn = row.Field<DateTime?>(receivedDateUtcColumn.Name);
                if (dateColumn.HasValue)
                {
                    // The stored value is treated as UTC and shown in local time. For example,
                    // 12:00 UTC becomes 14:00 in a UTC+2 zone.
                    row[receivedDateUtcColumn.Name] = DateTime.SpecifyKind(dateColumn.Value, DateTimeKind.Utc).ToLocalTime();
                }
            }

            table.Columns.Remove("EntryID_bytes");
            table.Columns.Remove("StoreID_bytes");
            
            // The grid table has no primary key, so Merge appends these rows rather than matching
            // them to existing ones.
            _emailGridTable.Merge(table);
        }

        /// <summary>
        /// Converts the byte-array IDs to strings. A missing or non-byte value is passed on as
        /// null.
        /// </summary>
        private  static void ConvertBytesToString(DataRow row)
        {
            row["StoreID"] = OutlookUtilities.ToString(row["StoreID_bytes"] as byte[]);
            row["EntryID"] = OutlookUtilities.ToString(row["EntryID_bytes"] as byte[]);
        }

		/// <summary>
		/// Translation runs before the early returns, so labels update even when no data is loaded.
		/// </summary>
		public override void RefreshData()
        {
            base.RefreshData();
            PerformTranslation();

            //Check for Design mode.
		    if (DesignMode)
                return;

            //Check for IsDisposed or if a handle has been created because data grid needs it.
            if (!IsDisposed && Handle == IntPtr.Zero)
                return;

            //Check if context has not been set.
		    if(ClientDashboard == null || !ClientDashboard.ClientKey.HasValue)
                return;

            //Check if Outlook is installed, cant get email if it's not.
            if (!OutlookManager.IsOutlookInstalled)
                return;

            // Rows are cleared before the fetch starts, so _limiter_Completed fills an empty
            // table.
            _emailGridTable.Rows.Clear();
            GetPrivateEmailAsync();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _emailGrid.PerformTranslation();
        }

	    /// <summary>
	    /// Opens the Outlook inbox. An Outlook COM failure is logged and shown instead of being
	    /// thrown.
	    /// </summary>
	    public override  void HeaderClickAction()
	    {
            base.HeaderClickAction();

            try
            {
                OutlookManager.Instance.ShowOutlookInbox();
            }
            catch(OutlookComWrapperException ex)
            {
                Logger.Warning(ex);
                OutlookErrorForm.Show(this, ex);
            }
	    }

        /// <summary>
        /// Nothing starts when there is no contact, no name or file-as name, or no address. In that
        /// case the throbber stays hidden and the grid stays empty.
        /// </summary>
        private void GetPrivateEmailAsync()
        {
            var clientDashboard = ClientDashboard;

            if (clientDashboard != null && clientDashboard.ClientKey.HasValue)
            {
                _contactKey = Presentation.View.ClientDashboardScreen.GetContactKey(ServiceManager.CurrentDataService, clientDashboard.ClientKey.Value);
                if (_contactKey == -1)
                    return;
                LoadClientEmailAddress();
                
                if ((string.IsNullOrEmpty(_clientName) && string.IsNullOrEmpty(_clientFileAsName))
                    || _clientEmailAddresses == null || _clientEmailAddresses.Length == 0)
                    return;

                // The throbber is hidden again by the limiter's Completed, Failed or Cancelled
                // handler.
                ThrobberVisible = true;
                _operation.SetValues(_clientFileAsName, _clientName, _clientEmailAddresses);
                _limiter.Start();
            }
        }

        /// <summary>
        /// Loads the contact's name, file-as name and non-empty e-mail addresses in one call. It
        /// returns early with no addresses when there are no e-mail rows, or when the contact
        /// lookup does not give exactly one row.
        /// </summary>
        void LoadClientEmailAddress()
        {
            _clientEmailAddresses = null;
            _clientName = string.Empty;

            Common.DataService.TableQuery contactTable = new Common.DataService.TableQuery("Contact", Entities.Contact
                .Restrict(Fields.ContactKey == _contactKey )
                .DropAllBut(Fields.Name, Fields.FileAs));

            Common.DataService.TableQuery contactEmailTable = new Common.DataService.TableQuery("Contact_Email", Entities.ContactEmail
                .Restrict(Fields.ContactKey == _contactKey & Fields.Email != string.Empty)
                .DropAllBut(Fields.Email, Fields.DisplayAs));

            DataSet clientContactDataSet = ServiceManager.CurrentDataService.QueryTables(new[] { contactTable, contactEmailTable });

            var contactDataTable = clientContactDataSet.Tables["Contact"];
            var contactEmailDataTable = clientContactDataSet.Tables["Contact_Email"];

            if (contactEmailDataTable.Rows.Count <= 0)
                return;

            if(contactDataTable.Rows.Count != 1)
            {
                Logger.Warning("Client E-mail Summary portlet LoadClientEmailAddress() did not find exactly one ContactEntity row.");
                return;
            }

            // Fields are read by their lower-case column names; a null value becomes an empty
            // string.
            _clientName = contactDataTable.Rows[0].IsNull("name") ? string.Empty : (string)contactDataTable.Rows[0]["name"];
            _clientFileAsName = contactDataTable.Rows[0].IsNull("file_as") ? string.Empty : (string)contactDataTable.Rows[0]["file_as"];
            _clientEmailAddresses = contactEmailDataTable.AsEnumerable().ToArray();
        }

        /// <summary>
        /// Looks up the item by entry and store ID and displays it without blocking. Items that are
        /// not mail items are ignored.
        /// </summary>
        private void _emailGrid_EmailClicked(object sender, EmailClickedEventArgs args)
        {
            try
            {
                var olItem = OutlookManager.Instance.MapiNamespace.GetItemFromID(args.EmailRow[MailSchema.AllMailTable.EntryID] as string, args.EmailRow[MailSchema.AllMailTable.StoreID] as string);
                if(olItem is MailItem olMailItem)
                    olMailItem.Display(false);
            }
            catch(OutlookComWrapperException ex)
            {
                // This one COM error code gets a stop message box titled with the product name.
                // Every other code is logged and shown in the Outlook error form.
                if (ex.ErrorCode == -2147221233)
                {
                    MessageBox.Show(this, PortletStrings.ClientEmailSummaryInfolet_Open_Email_Error, Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);

                }
                else
                {
                    Logger.Warning(ex);
                    OutlookErrorForm.Show(this, ex);
                }
            }
        }
    }
}
